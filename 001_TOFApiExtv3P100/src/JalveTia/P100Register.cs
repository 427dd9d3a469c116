using System;
using System.Collections.Generic;

namespace JalveTia
{
    /// <summary>
	///	This class provides access to the registers distance sensors with 'Pxxx' architecture (e.g. P100).
	/// </summary>
	/// <remarks>
	///	A list of supported registers can be retrieved by using the 'getRegisterList()' function.
	/// </remarks>
	public class P100Register : LorvedorTofRegister
    {
        /// <summary>
        ///	Register addresses of Pxxx architecture
        /// </summary>
        private enum RegisterAddress
        {
            // see LorvedorTofRegister for safe way of retrieving the register name (mapping address->name obtained from enumeration) 

            // General register
            Status = 00,
            /// <summary>
            /// A member added to this enum needs a RegisterName with the same spelling (any case)
            /// or a case in registerNameToRegisterAddress; otherwise the static constructor throws.
            /// </summary>
            SerialNumber = 01,
            ReleaseDate = 02,
            FrameSize = 03,
            NumRows = 04,
            NumColumns = 05,
            SequenceLength = 11,
            TempMainboard = 16,
            TempIllumination = 17,
            ChipsizeColumns = 22,
            ChipsizeRows = 23,
            TimestampIncrement = 24,
            TriggerMode = 25,
            TempIlluminationGain1 = 27,
            TempIlluminationGain2 = 28,
            TempIlluminationGain3 = 29,
            TempMainboardGain1 = 30,
            TempMainboardGain2 = 31,
            TempMainboardGain3 = 32,
            TempLimit = 33,
            SoftwareTrigger = 34,
            ModLedEnable = 48,
            StatusLedEnable = 49,

            AdvancedFunctions = 54,
            DataInterfaceType = 55,
            FirmwareInfo = 56,

            // Default register values
            ModulationFrequency0 = 118,
            ModulationFrequency1 = 119,
            /// <summary>
            /// These count from ModulationFrequency1 (119), so the seven offsets take 120 to 126;
            /// moving ModulationFrequency1 also moves FramesPerSecond and all sequence blocks
            /// chained after it.
            /// </summary>
            DistOffset5000kHz = (ModulationFrequency1 + 1),                //  120
            DistOffset7500kHz = (ModulationFrequency1 + 2),                //  121
            DistOffset10000kHz = (ModulationFrequency1 + 3),               //  122
            DistOffset15000kHz = (ModulationFrequency1 + 4),               //  123
            DistOffset20000kHz = (ModulationFrequency1 + 5),               //  124
            DistOffset25000kHz = (ModulationFrequency1 + 6),               //  125
            DistOffset30000kHz = (ModulationFrequency1 + 7),               //  126

            FramesPerSecond = (DistOffset30000kHz + 1),                     // 127

            // sequences
            Seq00PllSelect = (FramesPerSecond + 1),              // 128
            /// <summary>
            /// Each sequence block spans 10 addresses from its PllSelect: integration time +1,
            /// modulation frequency +2, distance offset +6, amplitude minimum +7, and +3 to +5, +8
            /// and +9 have no member. For example, Seq10AmplitudeMin = 128 + 10 * 10 + 7 = 235.
            /// </summary>
            Seq00IntegrationTime = (Seq00PllSelect + 1),         // 129
            Seq00ModulationFreq = (Seq00PllSelect + 2),          // 130
            Seq00DistOffset = (Seq00PllSelect + 6),              // 134
            Seq00AmplitudeMin = (Seq00PllSelect + 7),            // 135

            /// <summary>
            /// Each PllSelect is derived from the one before it, so changing one block's start
            /// shifts every later sequence.
            /// </summary>
            Seq01PllSelect = (Seq00PllSelect + 10),              // 138
            Seq01IntegrationTime = (Seq01PllSelect + 1),             // 139
            Seq01ModulationFreq = (Seq01PllSelect + 2),              // 140
            Seq01DistOffset = (Seq01PllSelect + 6),                  // 144
            Seq01AmplitudeMin = (Seq01PllSelect + 7),                // 145

            Seq02PllSelect = (Seq01PllSelect + 10),                      // 148
            Seq02IntegrationTime = (Seq02PllSelect + 1),                 // 149
            Seq02ModulationFreq = (Seq02PllSelect + 2),                  // 150
            Seq02DistOffset = (Seq02PllSelect + 6),                      // 154
            Seq02AmplitudeMin = (Seq02PllSelect + 7),                    // 155

            Seq03PllSelect = (Seq02PllSelect + 10),                          // 158
            Seq03IntegrationTime = (Seq03PllSelect + 1),                     // 159
            Seq03ModulationFreq = (Seq03PllSelect + 2),                      // 160
            Seq03DistOffset = (Seq03PllSelect + 6),                          // 164
            Seq03AmplitudeMin = (Seq03PllSelect + 7),                        // 165

            Seq04PllSelect = (Seq03PllSelect + 10),                                  // 168
            Seq04IntegrationTime = (Seq04PllSelect + 1),                             // 169
            Seq04ModulationFreq = (Seq04PllSelect + 2),                              // 170
            Seq04DistOffset = (Seq04PllSelect + 6),                                  // 174
            Seq04AmplitudeMin = (Seq04PllSelect + 7),                                // 175

            Seq05PllSelect = (Seq04PllSelect + 10),                                      // 178
            Seq05IntegrationTime = (Seq05PllSelect + 1),                                 // 179
            Seq05ModulationFreq = (Seq05PllSelect + 2),                                  // 180
            Seq05DistOffset = (Seq05PllSelect + 6),                                      // 184
            Seq05AmplitudeMin = (Seq05PllSelect + 7),                                    // 185

            Seq06PllSelect = (Seq05PllSelect + 10),                                              // 188
            Seq06IntegrationTime = (Seq06PllSelect + 1),                                         // 189
            Seq06ModulationFreq = (Seq06PllSelect + 2),                                          // 190
            Seq06DistOffset = (Seq06PllSelect + 6),                                              // 194
            Seq06AmplitudeMin = (Seq06PllSelect + 7),                                            // 195

            Seq07PllSelect = (Seq06PllSelect + 10),                                                  // 198
            Seq07IntegrationTime = (Seq07PllSelect + 1),                                             // 199
            Seq07ModulationFreq = (Seq07PllSelect + 2),                                              // 200
            Seq07DistOffset = (Seq07PllSelect + 6),                                                  // 204
            Seq07AmplitudeMin = (Seq07PllSelect + 7),                                                // 205

            Seq08PllSelect = (Seq07PllSelect + 10),                                                      // 208
            Seq08IntegrationTime = (Seq08PllSelect + 1),                                                 // 209
            Seq08ModulationFreq = (Seq08PllSelect + 2),                                                  // 210
            Seq08DistOffset = (Seq08PllSelect + 6),                                                      // 214
            Seq08AmplitudeMin = (Seq08PllSelect + 7),                                                    // 215

            Seq09PllSelect = (Seq08PllSelect + 10),                                                          // 218
            Seq09IntegrationTime = (Seq09PllSelect + 1),                                                     // 219
            Seq09ModulationFreq = (Seq09PllSelect + 2),                                                      // 220
            Seq09DistOffset = (Seq09PllSelect + 6),                                                          // 224
            Seq09AmplitudeMin = (Seq09PllSelect + 7),                                                        // 225

            Seq10PllSelect = (Seq09PllSelect + 10),                                                              // 228
            Seq10IntegrationTime = (Seq10PllSelect + 1),                                                         // 229
            Seq10ModulationFreq = (Seq10PllSelect + 2),                                                          // 230
            Seq10DistOffset = (Seq10PllSelect + 6),                                                              // 234
            Seq10AmplitudeMin = (Seq10PllSelect + 7),                                                            // 235

            Seq11PllSelect = (Seq10PllSelect + 10),                                                                  // 238
            Seq11IntegrationTime = (Seq11PllSelect + 1),                                                             // 239
            Seq11ModulationFreq = (Seq11PllSelect + 2),                                                              // 240
            Seq11DistOffset = (Seq11PllSelect + 6),                                                                  // 244
            Seq11AmplitudeMin = (Seq11PllSelect + 7),                                                                // 245

            // System command
            WriteWigglingDataToFlash = 257,

            // Image processing register
            ImgProcConfig = (WriteWigglingDataToFlash + 223),
            /// <summary>
            /// ImgProcConfig resolves to 257 + 223 = 480, so this is 486.
            /// </summary>
            FilterBilateralConfig2 = (ImgProcConfig + 6)
        }

        #region member variables

        /// <summary>
        ///	Register address
        /// </summary>        
        private RegisterAddress registerAddress_;

        /// <summary>
        ///	Mapping register address to register name (to be filled once)
        /// </summary>
        private static SortedList<RegisterAddress, LorvedorTofRegister.RegisterName> registerAddressToName = new SortedList<RegisterAddress, RegisterName>();

        #endregion

        #region static constructor
        /// <summary>
        /// Runs once, before first use of the class; the field initializer has already created the
        /// list. Every RegisterName value is looked up, names that map to -1 are skipped, and if
        /// two names map to the same address, the one Enum.GetValues returns later (the higher
        /// RegisterName value) replaces the earlier one. Then every RegisterAddress member must
        /// have a name.
        /// </summary>
        static P100Register()
        {
            // static constructor being called once to initialize mapping
            // of register names to addresses and vice versa

            // go through all known register names in enumeration of base class
            // and find equivalent in P100Register enumeration
            foreach (LorvedorTofRegister.RegisterName name in Enum.GetValues(typeof(LorvedorTofRegister.RegisterName)))
            {
                // get register address of enumeration name 
                RegisterAddress address = (RegisterAddress)registerNameToRegisterAddress(name); // convert
                // is a valid address defined for enumeration name (address not used for functions meant for P100 class only)
                if ((int)address >= 0)
                {
                    // add item
                    registerAddressToName[address] = name;
                }
            }

            // consistency check when all items are checked:
            foreach (RegisterAddress address in Enum.GetValues(typeof(RegisterAddress)))
            {
                // does item exist?
                if (registerAddressToName.ContainsKey(address) == false)
                {
                    // An exception here is thrown from the type initializer, so it surfaces as
                    // TypeInitializationException and every later use of P100Register fails for
                    // the life of the process.
                    throw new Exception("missing in LorvedorTofRegister: " + address);
                }
            }
        }
        #endregion

        #region constructor

        /// <summary>
        /// Used by Clone. The base constructor takes the rest of the state; only the address is
        /// copied here.
        /// </summary>
        protected P100Register(P100Register register)
            : base(register)
        {
            // copy register address information
            this.registerAddress_ = register.registerAddress_;
        }

        /// <summary>
        /// Any int is accepted without a check. An address outside the enum gets the default
        /// layout, a single unsigned 32-bit field, and getRegisterName returns Invalid for it. The
        /// value is assigned after init because init resets rawValue_ to 0.
        /// </summary>
        public P100Register(int registerAddress, ulong value)
        {
            // init register
            init((RegisterAddress)registerAddress);

            // set value
            rawValue_ = value;
        }

        /// <summary>
        /// An unsupported name throws instead of building a register at address -1.
        /// </summary>
        public P100Register(RegisterName registerName, ulong value)
        {
            // convert register name into register address first
            RegisterAddress registerAddress = (RegisterAddress)registerNameToRegisterAddress(registerName);

            // check if address is supported
            if ((int)registerAddress == -1)
            {
                throw new NotSupportedException("Register " + registerName + " is not supported by 'PxxRegister'");
            }

            // construct using register address
            init(registerAddress);

            // set value
            this.rawValue_ = value;
        }

        /// <summary>
        /// parse runs after init, because init installs the field layout and sets rawValue_ to 0.
        /// </summary>
        public P100Register(int registerAddress, string value)
        {
            // init register
            init((RegisterAddress)registerAddress);

            // set value
            parse(value);
        }

        /// <summary>
        /// Same order as above: the layout first, then parse.
        /// </summary>
        public P100Register(RegisterName registerName, string value)
        {
            // convert register name into register address first
            RegisterAddress registerAddress = (RegisterAddress)registerNameToRegisterAddress(registerName);

            // check if address is supported
            if ((int)registerAddress == -1)
            {
                throw new NotSupportedException("Register " + registerName + " is not supported by 'PxxRegister'");
            }

            // construct using register address
            init(registerAddress);

            // set value
            parse(value);
        }

        /// <summary>
        /// The value stays at 0, as set by init.
        /// </summary>
        public P100Register(RegisterName registerName)
        {
            // convert register name into register address first
            RegisterAddress registerAddress = (RegisterAddress)registerNameToRegisterAddress(registerName);

            // check if address is supported
            if ((int)registerAddress == -1)
            {
                throw new NotSupportedException("Register " + registerName + " is not supported by 'PxxRegister'");
            }

            // construct using register address
            init(registerAddress);
        }

        /// <summary>
        /// There is no address check here; undefined addresses take the default layout, and the
        /// value is 0.
        /// </summary>
        public P100Register(int registerAddress)
        {
            // init register
            init((RegisterAddress)registerAddress);
        }

        #endregion

        /// <summary>
        /// Returns a separate instance built with the copy constructor.
        /// </summary>
        public override LorvedorTofRegister Clone()
        {
            return new P100Register(this);
        }

        #region private functions

        /// <summary>
        /// Initializes register based on architecture and register address
        /// </summary>
        private void init(RegisterAddress ra)
        {
            // from register address we can deduce the list of contained masked values,
            // being either bit fields or numeric fields
            //
            // The lists below are in order of the LSB: the first entry of the list
            // contains the least significant bits to be masked out.

            switch (ra)
            {
                // The four arrays are parallel: index i of description, masks, signed and factors
                // describes the same field, and their lengths must match or the second init
                // throws.
                case RegisterAddress.Status:
                    init(ra,                                                    // register address
                        new string[] { "CalcFifoOverflow",                      // description
                            "FrameDropped", 
                            "WatchdogCausedReset", 
                            "x", 
                            "FPNverified", 
                            "FPPNverified", 
                            "StoredRegisterMapLoaded",
                            "MainboardTempSensorFound", 
                            "LedboardTempSensorFound" },
                        new ulong[] { 1, 2, 4, 0xF8, 0x100, 0x200, 0x400, 0x800, 0x1000 },    // bit masks
                        new bool[] { false, false, false, false, false, false, false, false, false },   // signed
                        new double[] { 1, 1, 1, 1, 1, 1, 1, 1, 1 });   // factors
                    break;

                // Five one-bit fields for bits 0-4; bits 5-31 belong to no field.
                case RegisterAddress.ModLedEnable:
                    init(ra,
                         new string[] {"x",
                             "EnableDifferentialLedModSignal",
                             "EnableSingleEndedLedModSignal",
                             "x",
                             "x"
                         },              
                         new ulong[] { 0x0001, 0x0002, 0x0004, 0x0008, 0x0010 },     // bit masks
                         new bool[] { false, false, false, false, false },           // signed
                         new double[] { 1, 1, 1, 1, 1 });                      // factors
                    break;

                // Bit 0 is the flag; the remaining 31 bits form one field.
                case RegisterAddress.StatusLedEnable:
                    init(ra,
                        new string[] { "StatusLedEnabled",
                             "x",
                        },
                        new ulong[] { 0x00000001,
                                      0xFFFFFFFE, },
                        new bool[] { false,
                                       false, },
                        new double[] { 1,
                                       1, });
                    break;

                // Bits 0-3, 4-23, 24-27 and 28-31, so the four fields cover all 32 bits.
                case RegisterAddress.AdvancedFunctions:
                    init(ra,
                         new string[] { "WatchdogEnabled", "x", "ResetToFactoryRegisters", "ResetModule" },
                                         new ulong[] { 0xF, 0xFFFFF0, 0xF000000, 0xF0000000 },
                                         new bool[] { false, false, false, false },
                                         new double[] { 1, 1, 1, 1 });

                    break;
                // Bit 0 is the flag; bits 1-31 form one field.
                case RegisterAddress.DataInterfaceType:
                    init(ra,
                         new string[] { "IsmNotUsbDataInterface", "x" },
                                         new ulong[] { 0x01, 0xFFFFFFFE },
                                         new bool[] { false, false },
                                         new double[] { 1, 1 });

                    break;
                // The lower 16 bits split into 6, 5 and 5 bit fields (bits 0-5, 6-10, 11-15), and
                // the upper 16 bits form one field. For example, raw 0x0843 masks to 0x0003,
                // 0x0040 and 0x0800.
                case RegisterAddress.FirmwareInfo:
                    init(ra,
                         new string[] { "NonFunctional", "Minor", "Major", "x" },
                         new ulong[] { 0x003f, 0x07C0, 0xF800, 0xFFFF0000 },
                         new bool[] { false, false, false, false },
                         new double[] { 1, 1, 1, 1 });

                    break;
                // All distance offsets, the defaults and each sequence's, are a single 32-bit
                // field marked signed. This is the only signed layout in the switch.
                case RegisterAddress.DistOffset5000kHz:
                case RegisterAddress.DistOffset7500kHz:
                case RegisterAddress.DistOffset10000kHz:
                case RegisterAddress.DistOffset15000kHz:
                case RegisterAddress.DistOffset20000kHz:
                case RegisterAddress.DistOffset25000kHz:
                case RegisterAddress.DistOffset30000kHz:
                case RegisterAddress.Seq00DistOffset:
                case RegisterAddress.Seq01DistOffset:
                case RegisterAddress.Seq02DistOffset:
                case RegisterAddress.Seq03DistOffset:
                case RegisterAddress.Seq04DistOffset:
                case RegisterAddress.Seq05DistOffset:
                case RegisterAddress.Seq06DistOffset:
                case RegisterAddress.Seq07DistOffset:
                case RegisterAddress.Seq08DistOffset:
                case RegisterAddress.Seq09DistOffset:
                case RegisterAddress.Seq10DistOffset:
                case RegisterAddress.Seq11DistOffset:

                    init(ra,
                                         new string[] { ra.ToString() },
                                         new ulong[] { 0xFFFFFFFF },
                                         new bool[] { true },
                                         new double[] { 1 });

                    break;

                // Bits 0-2, bit 3 (Bilateral) and bits 4-31.
                case RegisterAddress.ImgProcConfig:
                    init(ra,
                         new string[] { "x", "Bilateral", "x" },
                         new ulong[] { 0x7, 0x8, 0xFFFFFFF0 },
                         new bool[] { false, false, false },
                         new double[] { 1, 1, 1 });
                    break;

                // Bits 0-5 are SquareSize; the rest form one field.
                case RegisterAddress.FilterBilateralConfig2:
                    init(ra,
                         new string[] { "SquareSize", "x" },
                         new ulong[] { 0x3F, 0xFFFFFFC0 },
                         new bool[] { false, false },
                         new double[] { 1, 1 });
                    break;

                // This also catches ints cast from addresses outside the enum.
                default:
                    // all not explicitly defined registers are identified as single values:
                    init(ra,
                         new string[] { ra.ToString() },
                         new ulong[] { 0xFFFFFFFF },
                         new bool[] { false },
                         new double[] { 1 });
                    break;
            }
        }

        /// <summary>
        /// Initializes register based on architecture and register address
        /// </summary>
        /// <param name="registerAddress">Register address</param>
        /// <param name="description">Description of masked fields or values</param>
        /// <param name="masks">Array of masks right shifted to fit raw value</param>
        /// <param name="signed">Array of boolean values indicating if masked fields are signed or not</param>
        /// <param name="factors">Array of factors with which the masked field has to be multiplied to get the physical value</param>
        private void init(RegisterAddress registerAddress,
                     string[] description,
                     ulong[] masks,
                     bool[] signed,
                     double[] factors)
        {
            // all arrays need to be of the same size (same number of fields defined by each of the arrays)
            if (!((masks.Length == signed.Length)
                        && (masks.Length == factors.Length)
                        && (masks.Length == description.Length)))
            {
                // Thrown when the layout arrays differ in length. A null array fails earlier, with
                // NullReferenceException on .Length.
                throw new Exception("Not a valid register configuration: " + registerAddress.ToString());

            }

            // copy register description into object
            registerAddress_ = registerAddress;
            // The arrays are stored by reference, not copied; every call in this class passes
            // freshly built arrays, so instances do not share them.
            description_ = description;
            signed_ = signed;
            masks_ = masks;
            factors_ = factors;
            // Because of this reset, every constructor applies its value only after init.
            rawValue_ = 0;
        }

        #endregion

        #region public functions

        /// <summary>
        ///	Return if certain named register is supported 
        /// </summary>
        /// <param name="registerName">Register name</param>
        public static bool isSupported(RegisterName registerName)
        {
            // True for a name that matches an address member by spelling or through a switch case
            // below.
            return registerNameToRegisterAddress(registerName) >= 0;
        }

        /// <summary>
        ///	Return if certain register address is supported
        /// </summary>
        /// <param name="registerAddress">Register address</param>
        public static bool isSupported(int registerAddress)
        {
            // Enum.IsDefined is true only for exact member values. For example, 131, a gap inside
            // the Seq00 block, is reported unsupported even though the int constructors accept it.
            return Enum.IsDefined(typeof(RegisterAddress), registerAddress);
        }

        /// <summary>
        /// Return object's register address
        /// </summary>
        /// <returns>Register address</returns>
        public override int getRegisterAddress()
        {
            return (int)registerAddress_;
        }

        /// <summary>
        ///	Return object's register name
        /// </summary>
        /// <param name="registerAddress">Register address</param>
        /// <returns>Register name</returns>
        public static RegisterName getRegisterName(int registerAddress)
        {
            // find name in list
            if (registerAddressToName.ContainsKey((RegisterAddress)registerAddress))
            {                
                // After the static constructor's check every defined address has an entry, so
                // Invalid is returned only for ints outside the enum.
                return registerAddressToName[(RegisterAddress)registerAddress];                
            }

            return RegisterName.Invalid; // not found
        }

        /// <summary>
        ///	Return object's register name
        /// </summary>
        /// <returns>Register name</returns>
        public override RegisterName getRegisterName()
        {
            // find name in list
            if (registerAddressToName.ContainsKey(registerAddress_))
            {
                // Invalid is returned only when this object was built from an address outside the
                // enum.
                return registerAddressToName[registerAddress_];                
            }

            return RegisterName.Invalid; // not found            
        }


        /// <summary>
        /// Converts register address into string representation
        /// </summary>
        /// <param name="registerAddress">Register address</param>
        /// <returns>Register name as string</returns>
        public static string registerAddressToString(int registerAddress)
        {
            // An address outside the enum prints as its number, e.g. "131".
            return ((RegisterAddress)registerAddress).ToString();
        }

        /// <summary>
        /// Returns list of supported register addresses
        /// </summary>
        /// <returns>List of supported register addresses</returns>
        public static List<int> getRegisterList()
        {
            List<int> ret = new List<int>();

            // Enum.GetValues returns members sorted by value, so the list is in ascending address
            // order.
            foreach (RegisterAddress ra in Enum.GetValues(typeof(RegisterAddress)))
            {
                ret.Add((int)ra);
            }

            return ret;
        }

        /// <summary>
        /// Convert registername into registeraddress (only for P100 devices)
        /// </summary>
        /// <param name="name">Register name</param>
        /// <returns>Register address (-1 -> not supported)</returns>
        public static int registerNameToRegisterAddress(RegisterName name)
        {
            // try to parse into register address enumeration first
            RegisterAddress pxxAddress;
            // With ignoreCase set, a RegisterName spelled like an address member maps directly and
            // takes precedence over the switch below; the switch is only consulted when no member
            // matches.
            if (Enum.TryParse(name.ToString(), true, out pxxAddress))
            {
                return (int)pxxAddress;
            }

            // Aliases for RegisterName members whose spelling differs from the address member they
            // refer to.
            switch (name)
            {
                case RegisterName.Status:
                    return (int)RegisterAddress.Status;
                case RegisterName.SerialNrLowWord:
                    return (int)RegisterAddress.SerialNumber;
                case RegisterName.MainBoardTemp:
                    return (int)RegisterAddress.TempMainboard;
                case RegisterName.LedBoardTemp:
                    return (int)RegisterAddress.TempIllumination;                
                case RegisterName.TempCompGradient1Lim:
                    return (int)RegisterAddress.TempIlluminationGain1;
                case RegisterName.TempCompGradient2Lim:
                    return (int)RegisterAddress.TempIlluminationGain2;
                case RegisterName.TempCompGradient3Lim:
                    return (int)RegisterAddress.TempIlluminationGain3;
                case RegisterName.TempCompGradient1Tim:
                    return (int)RegisterAddress.TempMainboardGain1;
                case RegisterName.TempCompGradient2Tim:
                    return (int)RegisterAddress.TempMainboardGain2;
                case RegisterName.TempCompGradient3Tim:
                    return (int)RegisterAddress.TempMainboardGain3;
                case RegisterName.MaxLedTemp:
                    return (int)RegisterAddress.TempLimit;                
                case RegisterName.FrameRate:
                    return (int)RegisterAddress.FramesPerSecond;
                case RegisterName.DistOffset0:
                    return (int)RegisterAddress.DistOffset5000kHz;
                case RegisterName.DistOffset1:
                    return (int)RegisterAddress.DistOffset7500kHz;
                case RegisterName.DistOffset2:
                    return (int)RegisterAddress.DistOffset10000kHz;
                case RegisterName.DistOffset3:
                    return (int)RegisterAddress.DistOffset15000kHz;
                case RegisterName.DistOffset4:
                    return (int)RegisterAddress.DistOffset20000kHz;
                case RegisterName.DistOffset5:
                    return (int)RegisterAddress.DistOffset25000kHz;
                case RegisterName.DistOffset6:
                    return (int)RegisterAddress.DistOffset30000kHz;
                case RegisterName.FirmwareInfo:
                    return (int)RegisterAddress.FirmwareInfo;
                case RegisterName.ConfidenceThresLow:
                    // This maps only to sequence 10's amplitude minimum (235).
                    return (int)RegisterAddress.Seq10AmplitudeMin;
                case RegisterName.ImgProcConfig:
                    return (int)RegisterAddress.ImgProcConfig;
                case RegisterName.FilterBilateralConfig2:
                    return (int)RegisterAddress.FilterBilateralConfig2;
                // entries obviously used on P100, but not used for other devices      
                // since we do not know which new registers are added for future used, 
                // we have to add the register addressthese here explicitly:
                case RegisterName.StartColumn:
                // These fall through to -1 like any unmatched name.
                case RegisterName.StartRow:
                case RegisterName.StreamParams2D:
                default:
                    break;
            }
            // no valid P100 register

            return -1;

        }

        #endregion
    }
}
