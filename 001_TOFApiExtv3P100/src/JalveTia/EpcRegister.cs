/*
 * Describes the registers of one device family: each register's address, its name in the shared
 * register-name enumeration, and how its 16-bit word is split into named fields. Each instance is
 * built from an address or a name, gets its field layout from init(RegisterAddress), and only then
 * takes a raw value or parses text, because init resets the raw value to zero. The static
 * constructor inverts registerNameToRegisterAddress into the shared registerAddressToName table,
 * which later serves both getRegisterName overloads. Name-based constructors reject names that map
 * to no address; address-based constructors accept any integer.
 */
using System;
using System.Collections.Generic;

namespace JalveTia
{
    /// <summary>
    /// EPC specific register definition
    /// </summary>
    public class EpcRegister : LorvedorTofRegister
    {
        /// <summary>
        /// Device addresses for this register set, not contiguous (0x07 and 0x0B are absent, for
        /// example). Every member must be reachable from some RegisterName through
        /// registerNameToRegisterAddress, or the static constructor throws. isSupported(int),
        /// getRegisterList and registerAddressToString all read this enum directly.
        /// </summary>
        private enum RegisterAddress
        {
            Mode0 = 0x01,
            Madr = 0x02,
            Status = 0x03,
            ImageDataFormat = 0x04,
            IntegrationTime = 0x05,
            DeviceType = 0x06,
            FirmwareInfo = 0x08,
            ModulationFrequency = 0x09,
            Framerate = 0x0A,
            SerialNrLowWord = 0x0C,
            SerialNrHighWord = 0x0D,
            FrameCounter = 0x0E,
            CalibCmd = 0x0F,
            ConfidenceThresLow = 0x10,
            CalculationTime = 0x1A,
            LedBoardTemp = 0x1B,
            MainBoardTemp = 0x1C,
            LinAmplitude = 0x1D,
            LinPhaseShift = 0x1E,
            FrameTime = 0x1F,
            CalibExtReg = 0x21,
            CmdEnablePassword = 0x22,
            MaxLedTemp = 0x24,
            TriggerDelay = 0x2B,
            BootloaderStatus = 0x2C,
            TempCompGradient = 0x2D,
            ApplicationVersion = 0x2E,
            DistCalibGradient = 0x2F,
            TempCompGradient2 = 0x30,
            CmdExec = 0x33,
            CmdExecResult = 0x34,
            FactoryYear = 0x38,
            FactoryMonthDay = 0x39,
            FactoryHourMinute = 0x3A,
            FactoryTimezone = 0x3B,
            TempCompGradient3 = 0x3C,
            BuildYearMonth = 0x3D,
            BuildDayHour = 0x3E,
            BuildMinuteSecond = 0x3F,
            AkfPlausibilityCheckAmpLimit = 0x42,
            /// <summary>
            /// From here on the addresses jump past 0xFF; since the enum's underlying type is int,
            /// these still convert to int without loss.
            /// </summary>
            DistAvg = 0xA0,
            DistOffset0 = 0xC1,
            DistOffset1 = 0xC2,
            DistOffset2 = 0xC3,
            DistOffset3 = 0xC4,
            DistOffset4 = 0xC5,
            DistOffset5 = 0xC6,
            DistOffset6 = 0xC7,
            DistOffset7 = 0xC8,
            DistOffset8 = 0xC9,
            DistOffset9 = 0xCA,
            IOState = 0xD0,
            /// <summary>
            /// AecAvgWeight0 at 0x1A9 is split into four 4-bit fields in init.
            /// </summary>
            AecAvgWeight0 = 0x1A9,
            AecAmpTarget = 0x1B0,
            AecTintStepMax = 0x1B1,
            AecTintMax = 0x1B2,
            AecKp = 0x1B3,
            AecKi = 0x1B4,
            AecKd = 0x1B5,
            ImgProcConfig = 0x1E0,
            FilterMedianConfig = 0x1E1,
            FilterSlafConfig = 0x1E5,
            FilterFavConfig = 0x1E6,
            FilterLavConfig = 0x1E7,
            SwitchConfig = 0x260,
            SwitchState = 0x261,
            SwitchThreshold1 = 0x262,
            SwitchThreshold2 = 0x263,
            HdrIntegrationTimeStart = 0x270,
            HdrIntegrationTimeStop = 0x271,
            HdrAmpThreshold = 0x272,
            DistCorrConfig = 0x280,
        }
        /// <summary>
        /// Address of this instance. It is set only by init (or the copy constructor) and returned
        /// by getRegisterAddress. It also keys the lookup in the instance getRegisterName.
        /// </summary>
        private RegisterAddress registerAddress_;

        /// <summary>
        /// static dictionary for lookup of register address names
        /// </summary>
        static SortedList<RegisterAddress, LorvedorTofRegister.RegisterName> registerAddressToName;

        /// <summary>
        /// Static constructor.
        /// Creates register address name dictionary.
        /// </summary>
        static EpcRegister()
        {
            // The table is filled in two passes: first the forward mapping is inverted, then it is
            // checked to be complete.
            registerAddressToName = new SortedList<RegisterAddress, LorvedorTofRegister.RegisterName>();
            RegisterAddress ra;

            // Every value of the name enumeration is tried, so the table holds each name that has
            // an address here.
            foreach (LorvedorTofRegister.RegisterName name in Enum.GetValues(typeof(LorvedorTofRegister.RegisterName)))
            {
                // -1 means no EPC address. Casting it to RegisterAddress still gives a value,
                // which the test below filters out.
                ra = (RegisterAddress)registerNameToRegisterAddress(name);
                // Skips names without an EPC address. For example, if
                // registerNameToRegisterAddress returns -1, nothing is stored.
                if ((int)ra >= 0)
                {
                    // Indexer assignment, not Add: if two names resolve to the same address, the
                    // later one in Enum.GetValues order overwrites the earlier instead of
                    // throwing.
                    registerAddressToName[ra] = name;
                }
            }

            // Completeness check: each declared address must have received a name in the first
            // pass. Otherwise getRegisterName(int) would return Invalid for a supported address.
            foreach (RegisterAddress address in Enum.GetValues(typeof(RegisterAddress)))
            {
                if (!registerAddressToName.ContainsKey(address))
                {
                    // An exception here fails the static constructor, so the type cannot be used
                    // at all (the runtime wraps it in a TypeInitializationException on first
                    // access).
                    throw new Exception("missing in LorvedorTofRegister: " + address);
                }
            }
        }


        /// <summary>
        /// Protected copy constructor
        /// </summary>
        protected EpcRegister(EpcRegister register): base(register)
        {
            // The base constructor handles the inherited state; only the address, which lives in
            // this subclass, is copied here.
            registerAddress_ = register.registerAddress_;
        }

        /// <summary>
        /// Constructor for register with a provided value
        /// </summary>
        /// <param name="registerAddress">register address</param>
        /// <param name="rawValue">register raw value</param>
        public EpcRegister(int registerAddress, ulong rawValue)
        {
            // Any int is accepted without checking. An undefined address falls to the default
            // layout in init, with a description such as "7" for address 7.
            init((RegisterAddress)registerAddress);
            // Assigned after init because init sets rawValue_ to 0; the reverse order would lose
            // the value.
            rawValue_ = rawValue;
        }

        /// <summary>
        /// Constructor for register with a provided value
        /// </summary>
        /// <param name="registerName">register name</param>
        /// <param name="rawValue">register raw value</param>
        public EpcRegister(LorvedorTofRegister.RegisterName registerName, ulong rawValue)
        {
            // Names without an EPC address come back as -1 and are rejected just below, rather
            // than producing a register with a meaningless address.
            RegisterAddress ra = (RegisterAddress)registerNameToRegisterAddress(registerName);
            // Compares against -1 cast to the enum, the same sentinel
            // registerNameToRegisterAddress returns.
            if (ra == (RegisterAddress)(-1))
            {
                throw new NotSupportedException("Register " + registerName + " is not supported by 'EpcRegister'");
            }
            // Layout first, value second, for the same reset-to-zero reason as in the address
            // constructor.
            init(ra);
            rawValue_ = rawValue;
        }

        /// <summary>
        /// creates a EPC specific copy of this register object
        /// </summary>
        /// <returns>cloned register object</returns>
        public override LorvedorTofRegister Clone()
        {
            // Goes through the protected copy constructor so the copy keeps the EPC address as
            // well as the base state.
            return new EpcRegister(this);
        }

        /// <summary>
        /// Constructor for register with a provided textual  value
        /// </summary>
        /// <param name="registerAddress">the register address</param>
        /// <param name="value">the value as string</param>
        public EpcRegister(int registerAddress, String value)
        {
            // Unvalidated address, as in the other int constructors. The field layout must exist
            // before parse runs, since parse fills this register's value.
            init((RegisterAddress)registerAddress);
            // parse is inherited, and it must follow init, which would otherwise reset rawValue_
            // to 0 afterwards.
            parse(value);
        }

        /// <summary>
        /// Constructor for register with a provided textual value
        /// </summary>
        /// <param name="registerName">the register name</param>
        /// <param name="value">the value as string</param>
        public EpcRegister(LorvedorTofRegister.RegisterName registerName, String value)
        {
            // Same -1 rejection as the raw-value name constructor, so an unsupported name never
            // reaches init.
            RegisterAddress ra = (RegisterAddress)registerNameToRegisterAddress(registerName);
            if (ra == (RegisterAddress)(-1))
            {
                throw new NotSupportedException("Register " + registerName + " is not supported by 'EpcRegister'");
            }

            // Order matters: init before parse, so the parsed value is not wiped by init's reset.
            init(ra);
            parse(value);
        }

        /// <summary>
        /// Constructor for register with only address specified
        /// </summary>
        /// <param name="registerName">the register address</param>
        public EpcRegister(LorvedorTofRegister.RegisterName registerName)
        {
            // Only the layout is set up; the raw value stays at the 0 that init writes.
            RegisterAddress ra = (RegisterAddress)registerNameToRegisterAddress(registerName);
            if (ra == (RegisterAddress)(-1))
            {
                throw new NotSupportedException("Register " + registerName + " is not supported by 'EpcRegister'");
            }

            init(ra);
        }

        /// <summary>
        /// Constructor for register with only address specified
        /// </summary>
        /// <param name="registerAddress">the register address</param>
        public EpcRegister(int registerAddress)
        {
            // Creates a zeroed register for any integer address. isSupported(int) can be called
            // first when the caller needs to know whether the address is defined.
            init((RegisterAddress)registerAddress);
        }


        /// <summary>
        /// Initializes the register
        /// </summary>
        /// <param name="ra">the register address</param>
        private void init(RegisterAddress ra)
        {
            // Chooses the field layout per address. Each branch passes parallel arrays of field
            // names, bit masks, signed flags and factors, with one entry per field at the same
            // index. Addresses not listed get the default single 16-bit unsigned field with factor
            // 1.
            switch (ra)
            {
                // Sixteen one-bit fields, one per bit from 0x0001 (VideoMode) up to 0x8000. Bits
                // without a name are labelled "x", so the index of each entry matches its bit
                // position.
                case RegisterAddress.Mode0:
                    init(ra,
                        new String[] { "VideoMode", "HDR", "Sleep", "PowerDown", 
                            "ManualTrigger", "HDRautoLimits", "ClearStatus", "x", 
                            "RunBootloader", "x", "x", "x", "x", "x", "x", "x" },
                        new ulong[] { 0x0001, 0x0002, 0x0004, 0x0008, 
                            0x0010, 0x0020, 0x0040, 0x0080,0x0100, 0x0200, 0x0400, 0x0800,
                            0x1000, 0x2000, 0x4000, 0x8000},
                        new bool[] { false, false, false, false,
                            false, false, false, false, false, false, false, false,
                            false, false, false, false },
                        new double[] { 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1 } 
                        );
                    break;

                // Same one-bit-per-field layout as Mode0. For example, bit 0x1000 is labelled
                // FrameFaulty and bit 0x0002 FrameReady.
                case RegisterAddress.Status:
                    init(ra,
                        new String[] { "BootloaderMode", "FrameReady", "OngoingCalib", "LedTempSensorError", 
                            "MainTempSensorError", "CalibrationError", "LoadedFactoryRegMap", "WDogRegMapRecovered", "x", "x", 
                            "x", "x", "FrameFaulty", "x", "x", "x" },
                        new ulong[] { 0x0001, 0x0002, 0x0004, 0x0008, 
                            0x0010, 0x0020, 0x0040, 0x0080,0x0100, 0x0200, 0x0400, 0x0800,
                            0x1000, 0x2000, 0x4000, 0x8000},
                        new bool[] { false, false, false, false,
                            false, false, false, false, false, false, false, false,
                            false, false, false, false },
                        new double[] { 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1 }
                        );
                    break;

                // Three multi-bit fields: 0x0007 covers bits 0–2, 0x07F8 covers bits 3–10
                // (OutputMode) and 0xF800 covers bits 11–15. Together they span the whole 16-bit
                // word with no overlap.
                case RegisterAddress.ImageDataFormat:
                    init(ra,
                        new String[] { "x", "OutputMode", "x" },
                        new ulong[] { 0x0007, 0x07F8, 0xF800},
                        new bool[] { false, false, false },
                        new double[] { 1, 1, 1 }
                        );
                    break;

                // Bits 0–5 (0x003F) NonFunctional, bits 6–10 (0x07C0) Minor and bits 11–15
                // (0xF800) Major. For example, raw 0x0841 has Major bits 00001, Minor bits 00001
                // and NonFunctional bits 000001.
                case RegisterAddress.FirmwareInfo:
                    init(ra,
                        new String[] { "NonFunctional", "Minor", "Major" },
                        new ulong[] { 0x003F, 0x07C0, 0xF800},
                        new bool[] { false, false, false},
                        new double[] { 1, 1, 1 }
                        );
                    break;

                // Both addresses share one layout: low byte 0x00FF and high byte 0xFF00, as two
                // unsigned fields.
                case RegisterAddress.FactoryMonthDay:
                case RegisterAddress.FactoryHourMinute:
                    init(ra,
                        new String[] { "LowWord", "HighWord" },
                        new ulong[] { 0x00FF, 0xFF00 },
                        new bool[] { false, false },
                        new double[] { 1, 1 }
                        );
                    break;

                // Uneven split: 0x000F is bits 0–3 and 0x7FF0 is bits 4–14, so bit 15 is outside
                // both fields.
                case RegisterAddress.BuildYearMonth:
                    init(ra,
                        new String[] { "LowWord", "HighWord" },
                        new ulong[] { 0x000F, 0x7FF0 },
                        new bool[] { false, false },
                        new double[] { 1, 1 }
                        );
                    break;

                // Bits 0–4 (0x001F) and bits 5–9 (0x03E0). Bits 10–15 are covered by no field
                // here.
                case RegisterAddress.BuildDayHour:
                    init(ra,
                        new String[] { "LowWord", "HighWord" },
                        new ulong[] { 0x001F, 0x03E0 },
                        new bool[] { false, false },
                        new double[] { 1, 1 }
                        );
                    break;

                // Bits 0–5 (0x003F) and bits 6–11 (0x0FC0). Bits 12–15 are covered by no field.
                case RegisterAddress.BuildMinuteSecond:
                    init(ra,
                        new String[] { "LowWord", "HighWord" },
                        new ulong[] { 0x003F, 0x0FC0 },
                        new bool[] { false, false },
                        new double[] { 1, 1 }
                        );
                    break;

                // One full-word field flagged signed, with factor 1/1000. The two later gradient
                // registers use 1/10000 instead, so the three are not interchangeable.
                case RegisterAddress.TempCompGradient:
                    init(ra,
                        new String[] { ra.ToString() },
                        new ulong[] { 0xFFFF },
                        new bool[] { true },
                        new double[] { 1.0/1000 }
                        );
                    break;

                // Same shape as TempCompGradient, but with factor 1/10000 rather than 1/1000.
                case RegisterAddress.TempCompGradient2:
                    init(ra,
                        new String[] { ra.ToString() },
                        new ulong[] { 0xFFFF },
                        new bool[] { true },
                        new double[] { 1.0 / 10000 }
                        );
                    break;

                case RegisterAddress.TempCompGradient3:
                    init(ra,
                        new String[] { ra.ToString() },
                        new ulong[] { 0xFFFF },
                        new bool[] { true },
                        new double[] { 1.0 / 10000 }
                        );
                    break;

                // Full-word signed field with factor 0.01, the same configuration used for
                // MainBoardTemp and MaxLedTemp.
                case RegisterAddress.LedBoardTemp:
                    init(ra,
                        new String[] { ra.ToString() },
                        new ulong[] { 0xFFFF },
                        new bool[] { true },
                        new double[] { 1.0 / 100 }
                        );
                    break;

                case RegisterAddress.MainBoardTemp:
                    init(ra,
                        new String[] { ra.ToString() },
                        new ulong[] { 0xFFFF },
                        new bool[] { true },
                        new double[] { 1.0 / 100 }
                        );
                    break;

                // Unlike the board temperatures, this factor-0.01 field is unsigned. The same
                // holds for ModulationFrequency.
                case RegisterAddress.CalculationTime:
                    init(ra,
                        new String[] { ra.ToString() },
                        new ulong[] { 0xFFFF },
                        new bool[] { false },
                        new double[] { 1.0 / 100 }
                        );
                    break;

                case RegisterAddress.ModulationFrequency:
                    init(ra,
                        new String[] { ra.ToString() },
                        new ulong[] { 0xFFFF },
                        new bool[] { false },
                        new double[] { 1.0 / 100 }
                        );
                    break;

                // Full-word unsigned field with factor 0.1.
                case RegisterAddress.FrameTime:
                    init(ra,
                        new String[] { ra.ToString() },
                        new ulong[] { 0xFFFF },
                        new bool[] { false },
                        new double[] { 1.0 / 10 }
                        );
                    break;

                // Eight fields of uneven width: 0xFF is bits 0–7 (Status), 0x300 is bits 8–9
                // (ImgNr), and bits 10–15 are single flags from Error up to TempCompError.
                case RegisterAddress.CalibExtReg:
                    init(ra,
                        new String[] { 
                            "Status", "ImgNr", "Error", "NoFPNcalib", 
                            "NoFPPNcalib", "NoDistCalib", "NoLensCalib", "TempCompError" },
                        new ulong[] { 
                            0xFF, 0x300, 0x400, 0x800, 0x1000, 0x2000, 0x4000, 0x8000 },
                        new bool[] { false, false, false, false, false, false, false, false },
                        new double[] { 1, 1, 1, 1, 1, 1, 1, 1});
                    break;

                // Signed full word with factor 0.01, the same as LedBoardTemp.
                case RegisterAddress.MaxLedTemp:
                    init(ra,
                        new String[] { ra.ToString() },
                        new ulong[] { 0xFFFF },
                        new bool[] { true },
                        new double[] { 1.0 / 100 }
                        );
                    break;

                // The factor 1.0/(1 << 14) equals 1/16384, about 0.000061. The shift is on an int
                // and the division is in double, so no integer truncation occurs.
                case RegisterAddress.DistCalibGradient:
                    init(ra,
                        new String[] { ra.ToString() },
                        new ulong[] { 0xFFFF },
                        new bool[] { false },
                        new double[] { 1.0 / (1 << 14) }
                        );
                    break;

                // All ten offsets share one layout: a signed full word with factor 1, which
                // differs from the default only in the signed flag.
                case RegisterAddress.DistOffset0:
                case RegisterAddress.DistOffset1:
                case RegisterAddress.DistOffset2:
                case RegisterAddress.DistOffset3:
                case RegisterAddress.DistOffset4:
                case RegisterAddress.DistOffset5:
                case RegisterAddress.DistOffset6:
                case RegisterAddress.DistOffset7:
                case RegisterAddress.DistOffset8:
                case RegisterAddress.DistOffset9:
                    init(ra,
                        new String[] { ra.ToString() },
                        new ulong[] { 0xFFFF },
                        new bool[] { true },
                        new double[] { 1.0 }
                        );
                    break;

                // Four 4-bit fields, one per nibble: Area1 is the lowest nibble (0x000F) and Area4
                // the highest (0xF000).
                case RegisterAddress.AecAvgWeight0:
                    init(ra,
                        new String[] { "Area1", "Area2", "Area3", "Area4" },
                        new ulong[] { 0x000F, 0x00F0, 0x0F00, 0xF000 },
                        new bool[] { false, false, false, false },
                        new double[] { 1, 1, 1, 1 }
                        );
                    break;

                // Bit 0 is LedOutput; the remaining bits 1–15 (0xfffe) form one field labelled
                // "x".
                case RegisterAddress.SwitchConfig:
                    init(ra,
                        new String[] { "LedOutput", "x" },
                        new ulong[] { 0x0001, 0xfffe },
                        new bool[] { false, false },
                        new double[] { 1, 1 }
                        );
                    break;

                // Sixteen one-bit flags in the order Median (0x0001) through PlausCheck (0x4000),
                // with bits 0x0400 and 0x8000 labelled "x".
                case RegisterAddress.ImgProcConfig:
                    init(ra,
                        new String[] { "Median", "AVG", "Gauss", "Bilateral", 
                            "SLAF", "LUT", "Wiggling", "FPPN", 
                            "ScaleModFreq", "ScaleMm", "x", "TempComp", 
                            "ScaleCustom", "AddOffset", "PlausCheck", "x" },
                        new ulong[] { 0x0001, 0x0002, 0x0004, 0x0008, 
                            0x0010, 0x0020, 0x0040, 0x0080,0x0100, 0x0200, 0x0400, 0x0800,
                            0x1000, 0x2000, 0x4000, 0x8000},
                        new bool[] { false, false, false, false,
                            false, false, false, false, false, false, false, false,
                            false, false, false, false },
                        new double[] { 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1 }
                        );
                    break;

                // Listed explicitly, but its layout is identical to the default branch.
                case RegisterAddress.AkfPlausibilityCheckAmpLimit:
                    init(ra,
                        new String[] { ra.ToString() },
                        new ulong[] { 0xFFFF },
                        new bool[] { false },
                        new double[] { 1.0 }
                        );
                    break;
                // Reached for every other defined address and for any undefined int passed to the
                // address constructors. The description is ra.ToString(), which for an undefined
                // value is its decimal number.
                default:
                    init(ra,
                        new String[] { ra.ToString() },
                        new ulong[] { 0xFFFF },
                        new bool[] { false },
                        new double[] { 1.0 }
                        );
                    break;
            }

        }

        /// <summary>
        /// initializes the detailed description of the register content
        /// </summary>
        /// <param name="registerAddress"></param>
        /// <param name="description"></param>
        /// <param name="masks"></param>
        /// <param name="signed"></param>
        /// <param name="factors"></param>
        private void init(RegisterAddress registerAddress,
                string[] description,
                ulong[] masks,
                bool[] signed,
                double[] factors)
        {
            // Only the masks, signed and factors arrays are checked against each other;
            // description may differ in length. For example, Mode0 passes 16 masks, 16 flags and
            // 16 factors and so passes this check.
            if ((masks.Length != signed.Length) ||
                (masks.Length != factors.Length))
            {
                throw new Exception("Not a valid register configuration: " +
                    description);
            }
            // The arrays are stored as passed, and each branch above creates fresh arrays, so
            // instances do not share them.
            registerAddress_ = registerAddress;
            description_ = description;
            signed_ = signed;
            masks_ = masks;
            factors_ = factors;
            // Resets the value so a freshly laid-out register reads as 0. This is why every
            // constructor assigns rawValue_ or calls parse only after init.
            rawValue_ = 0;
        }

        // *******************************************************************
        /// <summary>
        /// Is the given device register supported by the EPC register?
        /// </summary>
        /// <param name="registerName"></param>
        /// <returns></returns>
        public static bool isSupported(LorvedorTofRegister.RegisterName registerName)
        {
            // True exactly when the name resolves to an address, using the same -1 sentinel the
            // name constructors reject.
            return registerNameToRegisterAddress(registerName) >= 0;
        }

        /// <summary>
        /// Checks if a device register according to its register address is
        /// supported by the EPC register
        /// </summary>
        /// <param name="registerAddress">the register address</param>
        /// <returns>is it supported?</returns>
        public static bool isSupported(int registerAddress)
        {
            // Checks against the declared addresses only. For example, 0x1A9 is true while 0x07 is
            // false, even though the int constructors accept 0x07.
            return Enum.IsDefined(typeof(RegisterAddress), registerAddress);
        }

        /// <summary>
        /// Returns the register address
        /// </summary>
        /// <returns>the register address</returns>
        public override int getRegisterAddress()
        {
            // Returns the enum value as an int, including values outside the enum for registers
            // built from an undefined address.
            return (int)registerAddress_;
        }

        /// <summary>
        /// Determines the register name for a given register address
        /// </summary>
        /// <param name="registerAddress"></param>
        /// <returns>the register name or Invalid</returns>
        public static LorvedorTofRegister.RegisterName getRegisterName(int registerAddress)
        {
            // Looks up the table built by the static constructor. Addresses without an entry,
            // including undefined ones, give Invalid rather than an exception.
            if (registerAddressToName.ContainsKey((RegisterAddress)registerAddress))
            {
                return registerAddressToName[(RegisterAddress)registerAddress];
            }
            // Invalid is the not-found result; callers must test for it, since no exception is
            // thrown.
            return RegisterName.Invalid;
        }

        /// <summary>
        /// Translates the register address to a register name
        /// </summary>
        public override LorvedorTofRegister.RegisterName getRegisterName()
        {
            // Same lookup as the static overload, but keyed by this instance's address.
            if (registerAddressToName.ContainsKey(registerAddress_))
            {
                return registerAddressToName[registerAddress_];                
            }
            return RegisterName.Invalid;
        }

        /// <summary>
        /// Translates the register address to a human readable identifier
        /// </summary>
        /// <param name="registerAddress"></param>
        /// <returns>identifier as string</returns>
        public static string registerAddressToString(int registerAddress)
        {
            // For a declared address this is the member name, e.g. 0x0A gives "Framerate". For an
            // undefined address it is the decimal number, e.g. 7 gives "7".
            return ((RegisterAddress)registerAddress).ToString();
        }

        /// <summary>
        /// Returns the declared addresses as ints. Enum.GetValues sorts by value, so the list runs
        /// upward from 0x01 to 0x280. A new list is built on each call, so callers may change it.
        /// </summary>
        public static List<int> getRegisterList()
        {
            List<int> list = new List<int>();

            // Iterates the enum itself, so only declared addresses appear; addresses reachable
            // only through the int constructors are never listed.
            foreach (RegisterAddress ra in Enum.GetValues(typeof(RegisterAddress)))
	        {
                list.Add((int)ra);
	        }

            // Callers get one entry per RegisterAddress member and never -1.
            return list;
        }


        /// <summary>
        /// Converts a register name to a register address
        /// </summary>
        /// <param name="name"></param>
        /// <returns>register address or -1</returns>
        public static int registerNameToRegisterAddress(LorvedorTofRegister.RegisterName name)
        {
            RegisterAddress ra;

            // First attempt: if the name's text matches an address member, ignoring case, that
            // address is returned directly. For example, Mode0 maps to 0x01, and FrameRate already
            // matches Framerate here.
            if (Enum.TryParse(name.ToString(), true, out ra))
                return (int) ra;

            // Fallback for names whose text matches no address member. For example,
            // CalibrationCommand resolves to CalibCmd and SegAvgDistance00 to DistAvg; cases whose
            // names do match are answered by TryParse before this switch is reached.
            switch (name)
            {
                case LorvedorTofRegister.RegisterName.AecAmpTarget:
                    return (int)RegisterAddress.AecAmpTarget;
                case LorvedorTofRegister.RegisterName.AecAvgWeight0:
                    return (int)RegisterAddress.AecAvgWeight0;
                case LorvedorTofRegister.RegisterName.AecKd:
                    return (int)RegisterAddress.AecKd;
                case LorvedorTofRegister.RegisterName.AecKi:
                    return (int)RegisterAddress.AecKi;
                case LorvedorTofRegister.RegisterName.AecKp:
                    return (int)RegisterAddress.AecKp;
                case LorvedorTofRegister.RegisterName.AecTintMax:
                    return (int)RegisterAddress.AecTintMax;
                case LorvedorTofRegister.RegisterName.AecTintStepMax:
                    return (int)RegisterAddress.AecTintStepMax;
                case LorvedorTofRegister.RegisterName.AkfPlausibilityCheckAmpLimit:
                    return (int)RegisterAddress.AkfPlausibilityCheckAmpLimit;
                case LorvedorTofRegister.RegisterName.ApplicationVersion:
                    return (int)RegisterAddress.ApplicationVersion;
                case LorvedorTofRegister.RegisterName.BootloaderStatus:
                    return (int)RegisterAddress.BootloaderStatus;
                case LorvedorTofRegister.RegisterName.BuildDayHour:
                    return (int)RegisterAddress.BuildDayHour;
                case LorvedorTofRegister.RegisterName.BuildMinuteSecond:
                    return (int)RegisterAddress.BuildMinuteSecond;
                case LorvedorTofRegister.RegisterName.BuildYearMonth:
                    return (int)RegisterAddress.BuildYearMonth;
                case LorvedorTofRegister.RegisterName.CalculationTime:
                    return (int)RegisterAddress.CalculationTime;
                case LorvedorTofRegister.RegisterName.CalibExtReg:
                    return (int)RegisterAddress.CalibExtReg;
                // One of the names that differ from the address member, so only this case resolves
                // it to CalibCmd (0x0F).
                case LorvedorTofRegister.RegisterName.CalibrationCommand:
                    return (int)RegisterAddress.CalibCmd;
                case LorvedorTofRegister.RegisterName.CmdEnablePassword:
                    return (int)RegisterAddress.CmdEnablePassword;
                case LorvedorTofRegister.RegisterName.CmdExec:
                    return (int)RegisterAddress.CmdExec;
                case LorvedorTofRegister.RegisterName.CmdExecResult:
                    return (int)RegisterAddress.CmdExecResult;
                case LorvedorTofRegister.RegisterName.ConfidenceThresLow:
                    return (int)RegisterAddress.ConfidenceThresLow;
                case LorvedorTofRegister.RegisterName.DeviceType:
                    return (int)RegisterAddress.DeviceType;
                case LorvedorTofRegister.RegisterName.DistCalibGradient:
                    return (int)RegisterAddress.DistCalibGradient;
                case LorvedorTofRegister.RegisterName.DistOffset0:
                    return (int)RegisterAddress.DistOffset0;
                case LorvedorTofRegister.RegisterName.DistOffset1:
                    return (int)RegisterAddress.DistOffset1;
                case LorvedorTofRegister.RegisterName.DistOffset2:
                    return (int)RegisterAddress.DistOffset2;
                case LorvedorTofRegister.RegisterName.DistOffset3:
                    return (int)RegisterAddress.DistOffset3;
                case LorvedorTofRegister.RegisterName.DistOffset4:
                    return (int)RegisterAddress.DistOffset4;
                case LorvedorTofRegister.RegisterName.DistOffset5:
                    return (int)RegisterAddress.DistOffset5;
                case LorvedorTofRegister.RegisterName.DistOffset6:
                    return (int)RegisterAddress.DistOffset6;
                case LorvedorTofRegister.RegisterName.DistOffset7:
                    return (int)RegisterAddress.DistOffset7;
                case LorvedorTofRegister.RegisterName.DistOffset8:
                    return (int)RegisterAddress.DistOffset8;
                case LorvedorTofRegister.RegisterName.DistOffset9:
                    return (int)RegisterAddress.DistOffset9;
                case LorvedorTofRegister.RegisterName.FactoryHourMinute:
                    return (int)RegisterAddress.FactoryHourMinute;
                case LorvedorTofRegister.RegisterName.FactoryMonthDay:
                    return (int)RegisterAddress.FactoryMonthDay;
                case LorvedorTofRegister.RegisterName.FactoryTimezone:
                    return (int)RegisterAddress.FactoryTimezone;
                case LorvedorTofRegister.RegisterName.FactoryYear:
                    return (int)RegisterAddress.FactoryYear;
                case LorvedorTofRegister.RegisterName.FilterMedianConfig:
                    return (int)RegisterAddress.FilterMedianConfig;
                case LorvedorTofRegister.RegisterName.FilterSlafConfig:
                    return (int)RegisterAddress.FilterSlafConfig;
                case LorvedorTofRegister.RegisterName.FirmwareInfo:
                    return (int)RegisterAddress.FirmwareInfo;
                case LorvedorTofRegister.RegisterName.FrameCounter:
                    return (int)RegisterAddress.FrameCounter;
                // FrameRate and Framerate differ only in letter case, which the case-insensitive
                // TryParse above already handles.
                case LorvedorTofRegister.RegisterName.FrameRate:
                    return (int)RegisterAddress.Framerate;
                case LorvedorTofRegister.RegisterName.FrameTime:
                    return (int)RegisterAddress.FrameTime;
                case LorvedorTofRegister.RegisterName.ImageDataFormat:
                    return (int)RegisterAddress.ImageDataFormat;
                case LorvedorTofRegister.RegisterName.ImgProcConfig:
                    return (int)RegisterAddress.ImgProcConfig;
                case LorvedorTofRegister.RegisterName.IntegrationTime:
                    return (int)RegisterAddress.IntegrationTime;
                case LorvedorTofRegister.RegisterName.LedBoardTemp:
                    return (int)RegisterAddress.LedBoardTemp;
                // The two linearization names are the long forms of LinAmplitude (0x1D) and
                // LinPhaseShift (0x1E), which TryParse cannot match.
                case LorvedorTofRegister.RegisterName.LinearizationAmplitude:
                    return (int)RegisterAddress.LinAmplitude;
                case LorvedorTofRegister.RegisterName.LinearizationPhaseShift:
                    return (int)RegisterAddress.LinPhaseShift;
                case LorvedorTofRegister.RegisterName.Madr:
                    return (int)RegisterAddress.Madr;
                case LorvedorTofRegister.RegisterName.MainBoardTemp:
                    return (int)RegisterAddress.MainBoardTemp;
                case LorvedorTofRegister.RegisterName.MaxLedTemp:
                    return (int)RegisterAddress.MaxLedTemp;
                case LorvedorTofRegister.RegisterName.Mode0:
                    return (int)RegisterAddress.Mode0;
                case LorvedorTofRegister.RegisterName.ModulationFrequency:
                    return (int)RegisterAddress.ModulationFrequency;
                // The name SegAvgDistance00 maps to the single DistAvg address 0xA0.
                case LorvedorTofRegister.RegisterName.SegAvgDistance00:
                    return (int)RegisterAddress.DistAvg;
                case LorvedorTofRegister.RegisterName.SerialNrHighWord:
                    return (int)RegisterAddress.SerialNrHighWord;
                case LorvedorTofRegister.RegisterName.SerialNrLowWord:
                    return (int)RegisterAddress.SerialNrLowWord;
                case LorvedorTofRegister.RegisterName.Status:
                    return (int)RegisterAddress.Status;
                // The three gradient names end in "Lim" and map onto TempCompGradient,
                // TempCompGradient2 and TempCompGradient3, whose different factors are set in
                // init.
                case LorvedorTofRegister.RegisterName.TempCompGradient1Lim:
                    return (int)RegisterAddress.TempCompGradient;
                case LorvedorTofRegister.RegisterName.TempCompGradient2Lim:
                    return (int)RegisterAddress.TempCompGradient2;
                case LorvedorTofRegister.RegisterName.TempCompGradient3Lim:
                    return (int)RegisterAddress.TempCompGradient3;
                case LorvedorTofRegister.RegisterName.TriggerDelay:
                    return (int)RegisterAddress.TriggerDelay;

                // switch config EPC specific registers
                case LorvedorTofRegister.RegisterName.SwitchConfig:
                    // The switch registers occupy 0x260–0x263 in the enum, outside the low address
                    // range.
                    return (int)RegisterAddress.SwitchConfig;
                case LorvedorTofRegister.RegisterName.SwitchState:
                    return (int)RegisterAddress.SwitchState;
                case LorvedorTofRegister.RegisterName.SwitchThreshold1:
                    return (int)RegisterAddress.SwitchThreshold1;
                case LorvedorTofRegister.RegisterName.SwitchThreshold2:
                    return (int)RegisterAddress.SwitchThreshold2;

                // HDR config EPC specific registers
                case LorvedorTofRegister.RegisterName.HdrIntegrationTimeStart:
                    // The HDR registers sit at 0x270–0x272. HdrAmplitudeThreshold is the
                    // spelled-out form of HdrAmpThreshold.
                    return(int)RegisterAddress.HdrIntegrationTimeStart;
                case LorvedorTofRegister.RegisterName.HdrIntegrationTimeStop:
                    return (int)RegisterAddress.HdrIntegrationTimeStop;
                case LorvedorTofRegister.RegisterName.HdrAmplitudeThreshold:
                    return (int)RegisterAddress.HdrAmpThreshold;

                // distance correction EPC specific registers
                case LorvedorTofRegister.RegisterName.DistCorrConfig:
                    // DistCorrConfig at 0x280 is the highest declared address.
                    return (int)RegisterAddress.DistCorrConfig;

                // Any other name falls out of the switch to the -1 result.
                default:
                    break;
            }
            // -1 is the only "no address" signal. The static constructor, isSupported and the name
            // constructors all test for it, so it must never be a real address.
            return -1;
        }
    }
}
