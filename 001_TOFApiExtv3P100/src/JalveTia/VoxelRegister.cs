/*
 * Describes the bit-field layout of registers in a 24-bit register map, and translates between
 * numeric addresses, a private address enum and the shared LorvedorTofRegister.RegisterName enum.
 * A static constructor builds an address-to-name table by running every RegisterName through
 * registerNameToRegisterAddress. It then refuses to load the type if any declared address has no
 * name. Each constructor picks an address and calls init to install the field names, masks, signed
 * flags and scale factors for that address; only then does it store or parse a value, because init
 * zeroes rawValue_. The static helpers answer support checks, name lookups and address listings
 * without building an instance.
 */
using System;
using System.Collections.Generic;

namespace JalveTia
{
    /// <summary>
    /// Register class represents a register in VoxelSDK.
    /// </summary>
    public class VoxelRegister : LorvedorTofRegister
    {
        #region constants

        /// <summary>
        /// Address this instance describes. It is set by init or copied by the protected copy
        /// constructor, returned as a plain int by getRegisterAddress, and used as the lookup key
        /// by the instance getRegisterName.
        /// </summary>
        private RegisterAddress registerAddress_;

        /// <summary>
        /// Reverse map from address to RegisterName. The static constructor fills it once and the
        /// members below only read it. Keys are kept ordered by their enum value.
        /// </summary>
        private static SortedList<VoxelRegister.RegisterAddress, LorvedorTofRegister.RegisterName> registerAddressToName;

        /// <summary>
        /// Runs once, before the type is first used. A throw here reaches callers as a
        /// TypeInitializationException, and the type stays unusable for the rest of the application
        /// domain.
        /// </summary>
        static VoxelRegister()
        {
            registerAddressToName = new SortedList<VoxelRegister.RegisterAddress, LorvedorTofRegister.RegisterName>();

            // Every RegisterName is tried. Names with no address here come back as -1 and are
            // skipped. If several names resolve to the same address, the indexer overwrites, so
            // the name enumerated last keeps the entry.
            foreach (LorvedorTofRegister.RegisterName name in Enum.GetValues(typeof(LorvedorTofRegister.RegisterName)))
            {
                VoxelRegister.RegisterAddress registerAddress = (VoxelRegister.RegisterAddress)registerNameToRegisterAddress(name);
                // Comparing the enum with 0 compares its underlying int, so this test filters out
                // the -1 sentinel for unsupported names.
                if (registerAddress >= 0)
                {
                    registerAddressToName[registerAddress] = name;
                }
            }

            // Consistency pass: every member of RegisterAddress must be reachable from some
            // RegisterName. For example, if an address is added to the enum without a matching
            // RegisterName member or an alias case in registerNameToRegisterAddress, the type
            // fails to load with this message.
            foreach (VoxelRegister.RegisterAddress registerAddress in Enum.GetValues(typeof(VoxelRegister.RegisterAddress)))
            {
                if (!registerAddressToName.ContainsKey(registerAddress))
                {
                    throw new Exception("missing in LorvedorTofRegister: " + registerAddress);
                }
            }
        }

        #endregion

        #region constructors

        /// <summary>
        /// Copy constructor used by Clone. base(register) deals with the inherited state, and only
        /// the address is copied here. init is not re-run.
        /// </summary>
        protected VoxelRegister(VoxelRegister register)
            : base(register)
        {
            this.registerAddress_      = register.registerAddress_;
        }

        #region public constructors
        /// <summary>
        /// Constructor.
        /// </summary>
        public VoxelRegister(int registerAddress, ulong rawValue)
        {
            // The int is cast without validation. A number not declared in the enum falls to
            // init's default case, which gives one full 24-bit field named by the number's decimal
            // text. Call isSupported(int) first to reject such numbers.
            init((VoxelRegister.RegisterAddress)registerAddress);
            // Assigned after init because init resets rawValue_ to 0. Swapping these two lines
            // would silently drop the value.
            rawValue_ = rawValue;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public VoxelRegister(RegisterName registerName, ulong rawValue)
        {
            // Name-based constructors resolve the address through registerNameToRegisterAddress,
            // which returns -1 for a name with no address in this register map.
            VoxelRegister.RegisterAddress registerAddress = (VoxelRegister.RegisterAddress)registerNameToRegisterAddress(registerName);
            // The -1 sentinel is turned into a NotSupportedException before init runs, so no
            // instance is built for an unsupported name.
            if (registerAddress == (RegisterAddress)(-1))
            {
                throw new NotSupportedException("Register " + registerName + " is not supported by 'VoxelRegister'");
            }
            init(registerAddress);
            // As in the address overload, the raw value is stored only after init has zeroed it.
            rawValue_ = rawValue;
        }

        /// <summary>
        /// Clone a register
        /// </summary>
        public override LorvedorTofRegister Clone()
        {
            // Goes through the protected copy constructor, so the clone keeps this register's
            // address and whatever state the base copy constructor carries over.
            return new VoxelRegister(this);
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public VoxelRegister(int registerAddress, string value)
        {
            // init runs first: it installs this address's layout and zeroes the raw value. parse
            // from the base class is called only afterwards, so the reset cannot follow it.
            init((VoxelRegister.RegisterAddress)registerAddress);
            parse(value);
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public VoxelRegister(RegisterName registerName, string value)
        {
            VoxelRegister.RegisterAddress registerAddress = (VoxelRegister.RegisterAddress)registerNameToRegisterAddress(registerName);
            // Same check as the ulong overload: an unresolvable name throws before any layout is
            // installed.
            if (registerAddress == (VoxelRegister.RegisterAddress)(-1))
            {
                throw new NotSupportedException("Register " + registerName + " is not supported by 'VoxelRegister'");
            }
            // Same order as the int overload: validate the name, install the layout, then parse.
            init(registerAddress);
            parse(value);
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public VoxelRegister(RegisterName registerName)
        {
            VoxelRegister.RegisterAddress registerAddress = (VoxelRegister.RegisterAddress)registerNameToRegisterAddress(registerName);
            if (registerAddress == (VoxelRegister.RegisterAddress)(-1))
            {
                throw new NotSupportedException("Register " + registerName + " is not supported by 'VoxelRegister'");
            }
            // With no value given, the register keeps the zero that init stores.
            init(registerAddress);
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public VoxelRegister(int registerAddress)
        {
            // Like the other int overloads, this accepts any int, including undeclared ones. The
            // raw value stays 0.
            init((VoxelRegister.RegisterAddress)registerAddress);
        }
        #endregion

        #region initialization data

        /// <summary>
        /// Picks the field layout for one address. Each call passes four parallel arrays with one
        /// entry per field: a name, a bit mask within the 24-bit word, a signed flag and a scale
        /// factor. Several entries share the name "x" and cover bit ranges between named fields.
        /// Addresses with no case, including numbers not declared in the enum, take the default
        /// single-field layout.
        /// </summary>
        private void init(RegisterAddress ra)
        {
            switch (ra)
            {
                // Minor is in bits 0-4 (31), Major in bits 5-7 (224), and x in bits 8-23 (16776960
                // = 0xFFFF00). The three masks sum to 16777215, the full 24-bit word.
                case RegisterAddress.FirmwareInfo:
                    init(ra,
                        new string[]     { "Minor", "Major", "x" },
                        new ulong[]      { 31, 224, 16776960 },
                        new bool[]       {  false,  false, false },
                        new double[]     {  1,  1,  1 });
                    break;

                // Ten fields. For example, K0 is bits 0-3 (15), Ma is 480 = bits 5-8, FixedWt is
                // 1966080 = bits 17-20, and DealiasEn is the single top bit 23 (8388608).
                case RegisterAddress.Reg02:
                    init(ra,
                         new string[]    { "K0", "x", "Ma", "x", "Mb", "x", "FixedWt", "x", "IndFreqDataEn", "DealiasEn" },
                         new ulong[]     { 15, 16, 480, 512, 15360, 114688, 1966080, 2097152, 4194304, 8388608 },
                         new bool[]      {  false,  false,  false,  false,  false,  false,  false,  false,  false,  false },
                         new double[]    {  1,  1,  1,  1,  1,  1,  1,  1,  1,  1 });
                    break;

                // x is bits 0-10 (2047), dealiased_ph_mask is bits 11-14 (30720 = 0x7800), and x
                // is bits 15-23 (16744448 = 0xFF8000).
                case RegisterAddress.DealiasedPhMask:
                    init(ra,
                         new string[]    { "x", "dealiased_ph_mask", "x" },
                         new ulong[]     { 2047, 30720, 16744448 },
                         new bool[]      {  false,  false,  false },
                         new double[]    {  1,  1,  1 });
                    break;

                // All 23 coefficient addresses listed here share one layout. A 16-bit field in
                // bits 0-15 (65535) is named after the address itself via ra.ToString(), and x
                // takes bits 16-23 (16711680). CosArray1Q5Coef has its own case because its upper
                // byte holds more fields.
                case RegisterAddress.SinArray0Q0Coef:
                case RegisterAddress.SinArray0Q1Coef:
                case RegisterAddress.SinArray0Q2Coef:
                case RegisterAddress.SinArray0Q3Coef:
                case RegisterAddress.SinArray0Q4Coef:
                case RegisterAddress.SinArray0Q5Coef:
                case RegisterAddress.CosArray0Q0Coef:
                case RegisterAddress.CosArray0Q1Coef:
                case RegisterAddress.CosArray0Q2Coef:
                case RegisterAddress.CosArray0Q3Coef:
                case RegisterAddress.CosArray0Q4Coef:
                case RegisterAddress.CosArray0Q5Coef:
                case RegisterAddress.SinArray1Q0Coef:
                case RegisterAddress.SinArray1Q1Coef:
                case RegisterAddress.SinArray1Q2Coef:
                case RegisterAddress.SinArray1Q3Coef:
                case RegisterAddress.SinArray1Q4Coef:
                case RegisterAddress.SinArray1Q5Coef:
                case RegisterAddress.CosArray1Q0Coef:
                case RegisterAddress.CosArray1Q1Coef:
                case RegisterAddress.CosArray1Q2Coef:
                case RegisterAddress.CosArray1Q3Coef:
                case RegisterAddress.CosArray1Q4Coef:
                    init(ra,
                         new string[]    { ra.ToString(), "x" },
                         new ulong[]     { 65535, 16711680 },
                         new bool[]      {  false, false },
                         new double[]    {  1, 1 });
                    break;

                // Same 16-bit coefficient in bits 0-15. Above it come x at bit 16 (65536),
                // EvenQuadMap0 in bits 17-19 (917504 = 7 << 17) and x in bits 20-23 (15728640).
                case RegisterAddress.CosArray1Q5Coef:
                    init(ra,
                         new string[]    { ra.ToString(), "x", "EvenQuadMap0", "x" },
                         new ulong[]     { 65535, 65536, 917504, 15728640 },
                         new bool[]      {  false, false, false, false },
                         new double[]    {  1, 1, 1, 1 });
                    break;

                // Holds 3-bit fields separated by 1-bit gaps. For example, EvenQuadMap1 = 7 (bits
                // 0-2), gap 8 (bit 3), EvenQuadMap2 = 112 (bits 4-6). The pattern repeats every 4
                // bits up to OddQuadMap0 in bits 20-22 (7340032), with bit 23 last.
                case RegisterAddress.EvenQuadMap:
                    init(ra,
                         new string[]    { "EvenQuadMap1", "x", "EvenQuadMap2", "x", "EvenQuadMap3", "x", "EvenQuadMap4", "x", "EvenQuadMap5", "x", "OddQuadMap0", "x" },
                         new ulong[]     { 7, 8, 112, 128, 1792, 2048, 28672, 32768, 458752, 524288, 7340032, 8388608 },
                         new bool[]      {  false, false, false, false, false, false, false, false, false, false, false, false },
                         new double[]    {  1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1 });
                    break;

                // OddQuadMap1 to OddQuadMap5 use the same 3-bit-plus-gap pattern. OddQuadMap5 ends
                // at bit 18 (458752 = 7 << 16).
                case RegisterAddress.OddQuadMap:
                    init(ra,
                         new string[]    { "OddQuadMap1", "x", "OddQuadMap2", "x", "OddQuadMap3", "x", "OddQuadMap4", "x", "OddQuadMap5", "x" },
                         new ulong[]     { 7, 8, 112, 128, 1792, 2048, 28672, 32768, 458752, 267911168 },
                         new bool[]      {  false, false, false, false, false, false, false, false, false, false },
                         new double[]    {  1, 1, 1, 1, 1, 1, 1, 1, 1, 1 });
                    break;

                // x covers bits 0-19 (1048575), the named field bits 20-22 (7340032), and x bit
                // 23.
                case RegisterAddress.ConfigIqScale:
                    init(ra,
                         new string[]    { "x", ra.ToString(), "x" },
                         new ulong[]     { 1048575, 7340032, 8388608 },
                         new bool[]      {  false, false, false },
                         new double[]    {  1, 1, 1 });
                    break;


                // x is bits 0-7 (255), OutputMode bits 8-11 (3840), x bits 12-17 (258048),
                // OpDataArrangeMode bits 18-19 (786432), and x bits 20-23.
                case RegisterAddress.OutputMode:
                    init(ra,
                         new string[]    { "x", ra.ToString(), "x", "OpDataArrangeMode", "x" },
                         new ulong[]     { 255, 3840, 258048, 786432, 15728640 },
                         new bool[]      {  false, false, false, false, false },
                         new double[]    {  1, 1, 1, 1, 1 });
                    break;

                // Same masks as DealiasedPhMask, so the named field is bits 11-14.
                case RegisterAddress.PixelDataSize:
                    init(ra,
                         new string[]    { "x", ra.ToString(), "x" },
                         new ulong[]     { 2047, 30720, 16744448 },
                         new bool[]      {  false, false, false },
                         new double[]    {  1, 1, 1 });
                    break;

                // The named field is the single bit 3 (8), between x in bits 0-2 and x in bits
                // 4-23 (16777200).
                case RegisterAddress.IndFreqDataSel:
                    init(ra,
                         new string[]    { "x", ra.ToString(), "x" },
                         new ulong[]     { 7, 8, 16777200 },
                         new bool[]      {  false, false, false },
                         new double[]    {  1, 1, 1 });
                    break;

                // A 7-bit field in bits 0-6 (127), with x in bits 7-23 (16777088 = 0xFFFF80).
                case RegisterAddress.TempSlvAddr1:
                case RegisterAddress.TempSlvAddr2:
                    init(ra,
                         new string[]    { ra.ToString(), "x" },
                         new ulong[]     { 127, 16777088 },
                         new bool[]      {  false, false },
                         new double[]    {  1, 1 });
                    break;

                // RowsToMerge is bits 0-9 (1023), x bits 10-11, BinningEn bit 12 (4096), x bit 13,
                // and BinRowCount bits 14-23 (16760832 = 0xFFC000).
                case RegisterAddress.BinningRows:
                    init(ra,
                         new string[]    { "RowsToMerge", "x", "BinningEn", "x", "BinRowCount" },
                         new ulong[]     { 1023, 3072, 4096, 8192, 16760832 },
                         new bool[]      {  false, false, false, false, false },
                         new double[]    {  1, 1, 1, 1, 1 });
                    break;


                // Same masks as BinningRows, with column names and HistogramEn in bit 12.
                case RegisterAddress.BinningCols:
                    init(ra,
                         new string[]    { "ColsToMerge", "x", "HistogramEn", "x", "BinColCount" },
                         new ulong[]     { 1023, 3072, 4096, 8192, 16760832 },
                         new bool[]      {  false, false, false, false, false },
                         new double[]    {  1, 1, 1, 1, 1 });
                    break;

                // x is bit 0, RampPat bits 1-3 (14), AmpScale bits 4-8 (496), FreqScale bits 9-13
                // (15872), and x bits 14-23.
                case RegisterAddress.Reg31:
                    init(ra,
                         new string[]    { "x", "RampPat", "AmpScale", "FreqScale", "x" },
                         new ulong[]     { 1, 14, 496, 15872, 16760832 },
                         new bool[]      {  false, false, false, false, false },
                         new double[]    {  1, 1, 1, 1, 1 });
                    break;

                // AdcInputSel is bits 1-2 (6), between x at bit 0 and x in bits 3-23 (16777208).
                case RegisterAddress.Reg32:
                    init(ra,
                         new string[]    { "x", "AdcInputSel", "x" },
                         new ulong[]     { 1, 6, 16777208 },
                         new bool[]      {  false, false, false},
                         new double[]    {  1, 1, 1 });
                    break;

                // SysClkFreq is bits 0-5 (63), IllumDutyCycle1 bits 6-9 (960 = 0x3C0), and x bits
                // 10-23.
                case RegisterAddress.Reg33:
                    init(ra,
                         new string[]    { "SysClkFreq", "IllumDutyCycle1","x" },
                         new ulong[]     { 63, 960, 16776192 },
                         new bool[]      {  false, false,false },
                         new double[]    {  1, 1, 1 });
                    break;

                // ModPllUpdate is bit 0, ModM bits 1-9 (1022), x bit 10, ModN bits 11-19 (1046528
                // = 0xFF800), and x bits 20-23.
                case RegisterAddress.Modulation:
                    init(ra,
                         new string[]    { "ModPllUpdate", "ModM", "x", "ModN", "x" },
                         new ulong[]     { 1, 1022, 1024, 1046528, 15728640 },
                         new bool[]      {  false, false, false, false, false },
                         new double[]    {  1, 1, 1, 1, 1 });
                    break;

                // ModPs1 is bits 0-4 (31) and ModPs2 bits 5-9 (992). After x in bits 10-13 come
                // single-bit fields at bits 14, 15, 17 and 18, with x at bit 16 and in bits 19-23.
                case RegisterAddress.Reg35:
                    init(ra,
                         new string[]    { "ModPs1", "ModPs2", "x", "IllumPDisPol", "IllumNDisPol", "x", "IllumDisable", "MxDisable", "x" },
                         new ulong[]     { 31, 992, 15360, 16384, 32768, 65536, 131072, 262144, 16252928 },
                         new bool[]      {  false, false, false, false, false, false, false, false, false },
                         new double[]    {  1, 1, 1, 1, 1, 1, 1, 1, 1 });
                    break;

                // No x entries. Two 12-bit fields: ConfidenceThreshold in bits 0-11 (4095) and
                // AmbientThreshold in bits 12-23 (16773120 = 0xFFF000).
                case RegisterAddress.Threshold:
                    init(ra,
                         new string[]    { "ConfidenceThreshold", "AmbientThreshold" },
                         new ulong[]     { 4095, 16773120 },
                         new bool[]      {  false, false },
                         new double[]    {  1, 1 });
                    break;

                // The named field is bits 4-15 (65520 = 0xFFF0), between x in bits 0-3 and x in
                // bits 16-23. The DistOffset1 and DistOffset2 names resolve to these two
                // addresses.
                case RegisterAddress.PhaseCorr1:
                case RegisterAddress.PhaseCorr2:
                    init(ra,
                         new string[]    { "x", ra.ToString(), "x" },
                         new ulong[]     { 15, 65520, 16711680 },
                         new bool[]      {  false, false, false },
                         new double[]    {  1, 1, 1 });
                    break;

                // Mixes small fields with x gaps: OpClkFreq bits 1-2 (6), OpClkEdge bit 5 (32),
                // OpMode bits 8-9 (768), OpSerialWidth bit 10, DebugFrameNumberEn bit 12 (4096),
                // and x bits 13-23.
                case RegisterAddress.Reg39:
                    init(ra,
                         new string[]    { "x", "OpClkFreq", "x", "OpClkEdge", "x", "OpMode", "OpSerialWidth", "x", "DebugFrameNumberEn", "x"},
                         new ulong[]     { 1, 6, 24, 32, 192, 768, 1024, 2048, 4096, 16769024 },
                         new bool[]      {  false, false, false, false, false, false, false, false, false, false },
                         new double[]    {  1, 1, 1, 1, 1, 1, 1, 1, 1, 1 });
                    break;

                // Four single-bit flags in bits 0-3 (1, 2, 4, 8), then BlkSize in bits 4-23
                // (16777200).
                case RegisterAddress.Reg3C:
                    init(ra,
                         new string[]    { "PaddingEn", "FrmHeaderEn", "BlkHeaderEn", "FrmTrailerEn", "BlkSize" },
                         new ulong[]     { 1, 2, 4, 8, 16777200 },
                         new bool[]      {  false, false, false, false, false },
                         new double[]    {  1, 1, 1, 1, 1 });
                    break;

                // BlkBlankSkip is bits 0-3 (15) and BlkBlankSize bits 4-23.
                case RegisterAddress.Reg3D:
                    init(ra,
                         new string[]    { "BlkBlankSkip", "BlkBlankSize" },
                         new ulong[]     { 15, 16777200 },
                         new bool[]      {  false, false },
                         new double[]    {  1, 1 });
                    break;

                // Same split as the case above, with x in the low nibble and VdActive in bits
                // 4-23.
                case RegisterAddress.Reg3E:
                    init(ra,
                         new string[]    { "x", "VdActive" },
                         new ulong[]     { 15, 16777200 },
                         new bool[]      {  false, false },
                         new double[]    {  1, 1 });
                    break;

                // FbReadyEn is bit 0, FbReadyPol bit 1, x bits 2-3 (12), and FrmBlankSize bits
                // 4-23.
                case RegisterAddress.Reg3F:
                    init(ra,
                         new string[]    { "FbReadyEn", "FbReadyPol", "x", "FrmBlankSize" },
                         new ulong[]     { 1, 2, 12, 16777200 },
                         new bool[]      {  false, false, false, false },
                         new double[]    {  1, 1, 1, 1 });
                    break;

                // Fifteen entries alternating x ranges with single-bit fields: HdPol bit 2 (4),
                // VdPol bit 6 (64), PhaseAuxEn bit 8, PhaseAuxPol bit 10, OpCsPol bit 14 (16384),
                // FePol bit 18 (262144) and FeLastCycle bit 20 (1048576).
                case RegisterAddress.Reg40:
                    init(ra,
                         new string[]    { "x", "HdPol", "x", "VdPol", "x", "PhaseAuxEn", "x", "PhaseAuxPol", "x", "OpCsPol", "x", "FePol", "x", "FeLastCycle", "x" },
                         new ulong[]     { 3, 4, 56, 64, 128, 256, 512, 1024, 14336, 16384, 229376, 262144, 524288, 1048576, 14680064 },
                         new bool[]      {  false, false, false, false, false, false, false, false, false, false, false, false, false, false, false },
                         new double[]    {  1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1 });
                    break;

                // x covers bits 0-12 (8191) and the named field bits 17-23 (16646144 = 0xFE0000).
                case RegisterAddress.CoeffIllum1:
                case RegisterAddress.CoeffSensor1:
                case RegisterAddress.CoeffIllum2:
                case RegisterAddress.CoeffSensor2:
                    init(ra,
                         new string[]    { "x", ra.ToString() },
                         new ulong[]     { 8191, 16646144 },
                         new bool[]      {  false, false },
                         new double[]    {  1, 1 });
                    break;

                // IntgDutyCycle is bits 0-5 (63) and x bits 6-19 (1048512). StandbyPinPol,
                // StandbyPinEn, LumpedDeadTime and EasyConfEn are bits 20 to 23.
                case RegisterAddress.IntgDutyCycle:
                    init(ra,
                         new string[]    { "IntgDutyCycle", "x", "StandbyPinPol", "StandbyPinEn", "LumpedDeadTime", "EasyConfEn"},
                         new ulong[]     { 63, 1048512, 1048576, 2097152, 4194304, 8388608 },
                         new bool[]      {  false, false, false, false, false, false },
                         new double[]    {  1, 1, 1, 1, 1, 1 });
                    break;

                // TillumCalib is bits 0-7 and TsensorCalib bits 8-15 (65280). Single-bit fields
                // follow at bits 16, 17 and 19, with x at bit 18 and in bits 20-23.
                case RegisterAddress.Reg51:
                    init(ra,
                         new string[]    { "TillumCalib", "TsensorCalib", "DisableOffsetCorr", "DisableTempCorr", "x", "SubframeScaleDisable", "x" },
                         new ulong[]     { 255, 65280, 65536, 131072, 262144, 524288, 15728640 },
                         new bool[]      {  false, false, false, false, false, false, false },
                         new double[]    {  1, 1, 1, 1, 1, 1, 1 });
                    break;

                // x is bits 0-16 (131071), the named field bits 17-20 (1966080), and x bits 21-23
                // (14680064).
                case RegisterAddress.ConfidencePostScale:
                    init(ra,
                         new string[]    { "x", ra.ToString(), "x" },
                         new ulong[]     { 131071, 1966080, 14680064 },
                         new bool[]      {  false, false, false },
                         new double[]    {  1, 1, 1 });
                    break;

                // x is bits 0-7, and the named field takes the upper 16 bits, 8-23 (16776960).
                case RegisterAddress.TempOut1:
                case RegisterAddress.TempOut2:
                    init(ra,
                         new string[]    { "x", ra.ToString() },
                         new ulong[]     { 255, 16776960 },
                         new bool[]      {  false, false },
                         new double[]    {  1, 1 });
                    break;

                // Six single-bit flags in bits 0-5, x in bits 6-20 (2097088), then three more
                // flags in bits 21, 22 and 23.
                case RegisterAddress.Reg63:
                    init(ra,
                         new string[]    { "AdcTestFail", "DdrControllerFlag", "DdrCalibrationFlag", "LvdsPllLock", "MasterPllLock", "ModuladionPllLock", "x", "OpUnderflow", "PixCntMaxSetFailed", "IntgDutyCycleSetFailed"},
                         new ulong[]     { 1, 2, 4, 8, 16, 32, 2097088, 2097152, 4194304, 8388608 },
                         new bool[]      {  false, false, false, false, false, false, false, false, false, false },
                         new double[]    {  1, 1, 1, 1, 1, 1, 1, 1, 1, 1 });
                    break;

                // RowStart is bits 0-7, x bits 8-15 (65280), and RowEnd bits 16-23 (16711680).
                case RegisterAddress.RowStartEnd:
                    init(ra,
                         new string[]    { "RowStart", "x", "RowEnd" },
                         new ulong[]     { 255, 65280, 16711680 },
                         new bool[]      {  false, false, false },
                         new double[]    {  1, 1, 1 });
                    break;

                // An 8-bit field in bits 0-7, with x in bits 8-23.
                case RegisterAddress.ColStart:
                case RegisterAddress.ColEnd:
                    init(ra,
                         new string[]    { ra.ToString(), "x" },
                         new ulong[]     { 255, 16776960 },
                         new bool[]      {  false, false },
                         new double[]    {  1, 1 });
                    break;

                // x is bits 0-15, ColRdOutDir bit 16, RowRdOutDir bit 17, and x bits 18-23
                // (16515072 = 0xFC0000).
                case RegisterAddress.ReadOutDir:
                    init(ra,
                         new string[]    { "x", "ColRdOutDir", "RowRdOutDir", "x" },
                         new ulong[]     { 65535, 65536, 131072, 16515072 },
                         new bool[]      {  false, false, false, false},
                         new double[]    {  1, 1, 1, 1 });
                    break;

                // A single enable bit at bit 0, with x in bits 1-23 (16777214).
                case RegisterAddress.TgEn:
                    init(ra,
                         new string[]    { ra.ToString(), "x" },
                         new ulong[]     { 1, 16777214 },
                         new bool[]      {  false, false },
                         new double[]    {  1, 1 });
                    break;

                // SlaveMode is bit 0, x bits 1-11 (4094), SyncMode bit 12 (4096), and x bits
                // 13-23.
                case RegisterAddress.Reg181:
                    init(ra,
                         new string[]    { "SlaveMode", "x", "SyncMode", "x" },
                         new ulong[]     { 1, 4094, 4096, 16769024 },
                         new bool[]      {  false, false, false, false },
                         new double[]    {  1, 1, 1, 1 });
                    break;

                // A 22-bit field in bits 0-21 (4194303), with x in the top two bits 22-23
                // (12582912).
                case RegisterAddress.PixCntMax:
                case RegisterAddress.FrameSyncDelay:
                    init(ra,
                         new string[]    { ra.ToString(), "x" },
                         new ulong[]     { 4194303, 12582912 },
                         new bool[]      {  false, false },
                         new double[]    {  1, 1 });
                    break;

                // QuadCntMax is bits 0-3 and SubFrameCntMax bits 4-7 (240), with x in bits 8-23.
                case RegisterAddress.Reg183:
                    init(ra,
                         new string[]    { "QuadCntMax", "SubFrameCntMax", "x" },
                         new ulong[]     { 15, 240, 16776960 },
                         new bool[]      {  false, false, false },
                         new double[]    {  1, 1, 1 });
                    break;

                // One field over the full 24-bit word. It is the only case in this switch whose
                // factor is 1e-3 instead of 1.
                case RegisterAddress.ModulationFrequency:
                    init(ra,
                         new string[]    { ra.ToString() },
                         new ulong[]     { 16777215 },
                         new bool[]      {  false },
                         new double[]    {  1e-3 });
                    break;

                // Used for IntegrationTime, FrameRate and DeviceType, and for any undeclared
                // number passed to an int constructor. For an undeclared number, ra.ToString()
                // yields its decimal digits as the field name.
                default:
                    init(ra,
                         new string[]    { ra.ToString() },
                         new ulong[]     { 16777215 },
                         new bool[]      {  false },
                         new double[]    {  1 });
                    break;
            }
        }

        /// <summary>
        /// Installs a layout into the inherited fields. Only masks, signed and factors are checked
        /// for equal length; description is stored as given. rawValue_ is reset to 0 on every call,
        /// which is why the constructors set or parse the value afterwards.
        /// </summary>
        private void init(RegisterAddress registerAddress,
                          string[]        description,
                          ulong[]         masks,
                          bool[]          signed,
                          double[]        factors)
        {
            // A length mismatch throws before any field is assigned, so a failed call leaves the
            // previous layout untouched.
            if (masks.Length != signed.Length || masks.Length != factors.Length)
            {
                throw new Exception("Not a valid register configuration: " + description);
            }

            this.registerAddress_      = registerAddress;
            this.description_          = description;
            this.signed_               = signed;
            this.masks_                = masks;
            this.factors_              = factors;
            rawValue_                  = 0;
        }
        #endregion

        #endregion

        #region implementation

        /// <summary>
        /// Check if a register is supported.
        /// </summary>
        public static bool isSupported(RegisterName registerName)
        {
            // A name counts as supported when it resolves to an address, either by a
            // case-insensitive match with a RegisterAddress member or through the alias switch.
            // The -1 result means it does not.
            return registerNameToRegisterAddress(registerName) >= 0;
        }

        /// <summary>
        /// Check if a register is supported.
        /// </summary>
        public static bool isSupported(int registerAddress)
        {
            // Only values declared in the enum pass. For example, 30 (a gap between 29 and 31)
            // returns false. The int constructors still accept such numbers and give them the
            // default layout.
            return Enum.IsDefined(typeof(VoxelRegister.RegisterAddress), registerAddress);
        }

        /// <summary>
        /// Get the register address of the register.
        /// </summary>
        public override int getRegisterAddress()
        {
            // Returns the stored enum value as its plain number, e.g. 55 for PhaseCorr1.
            return (int)registerAddress_;
        }

        /// <summary>
        /// Get the register name to a register address.
        /// </summary>
        public static LorvedorTofRegister.RegisterName getRegisterName(int registerAddress)
        {
            // The static constructor guarantees an entry for every declared address, so
            // RegisterName.Invalid comes back only for undeclared numbers, never as an exception.
            if (registerAddressToName.ContainsKey((VoxelRegister.RegisterAddress)registerAddress))
            {
                return registerAddressToName[(VoxelRegister.RegisterAddress)registerAddress];
            }
            else
            {
                return RegisterName.Invalid;
            }
        }

        /// <summary>
        /// Get the name of the register.
        /// </summary>
        public override RegisterName getRegisterName()
        {
            // Same lookup for this instance's address. An instance built from an undeclared int
            // reports Invalid.
            if (registerAddressToName.ContainsKey(registerAddress_))
            {
                return registerAddressToName[registerAddress_];
            }
            else
            {
                return RegisterName.Invalid;
            }
        }

        /// <summary>
        /// Convert a register address to a string.
        /// </summary>
        public static string registerAddressToString(int registerAddress)
        {
            // Enum.ToString gives the member name for declared values and the decimal number
            // otherwise, e.g. 30 becomes "30".
            return ((VoxelRegister.RegisterAddress) registerAddress).ToString();
        }

        /// <summary>
        /// Get a list of all register addresses.
        /// </summary>
        public static List<int> getRegisterList()
        {
            List<int> registerListOut = new List<int>();

            // Enum.GetValues returns members ordered by value, so the list runs from 1
            // (FirmwareInfo) to 4099 (DeviceType).
            foreach (VoxelRegister.RegisterAddress registerAddress in Enum.GetValues(typeof(VoxelRegister.RegisterAddress)))
            {
                registerListOut.Add((int)registerAddress);
            }

            return registerListOut;
        }

        /// <summary>
        /// Get the register address to a register name.
        /// </summary>
        public static int registerNameToRegisterAddress(RegisterName name)
        {
            // Resolution has two steps: first a case-insensitive match of the name text against
            // RegisterAddress members, then a switch for names spelled differently.
            RegisterAddress registerAddress;
            // For example, RegisterName.ModulationFrequency matches the address member of the same
            // name and returns 4098 here.
            if (Enum.TryParse<RegisterAddress>(name.ToString(), true, out registerAddress)) {
                return (int)registerAddress;
            }

            // Reached only when no RegisterAddress member carries the same name. DistOffset1 and
            // DistOffset2 map to PhaseCorr1 (55) and PhaseCorr2 (56).
            switch (name)
            {
                case RegisterName.FirmwareInfo:
                    return (int)VoxelRegister.RegisterAddress.FirmwareInfo;
                case RegisterName.DeviceType:
                    return (int)VoxelRegister.RegisterAddress.DeviceType;
                case RegisterName.ModulationFrequency:
                    return (int)VoxelRegister.RegisterAddress.ModulationFrequency;
                case RegisterName.IntegrationTime:
                    return (int)VoxelRegister.RegisterAddress.IntegrationTime;
                case RegisterName.FrameRate:
                    return (int)VoxelRegister.RegisterAddress.FrameRate;
                case RegisterName.DistOffset1:
                    return (int)VoxelRegister.RegisterAddress.PhaseCorr1;
                case RegisterName.DistOffset2:
                    return (int)VoxelRegister.RegisterAddress.PhaseCorr2;
            }
            // -1 is the sentinel tested by the constructors, isSupported and the static
            // constructor.
            return -1;
        }

        #endregion

        #region enum RegisterAddress
        /// <summary>
        /// Private address enum; the public members expose addresses only as int or RegisterName.
        /// The values are not contiguous: for example, 30 and 32 to 36 are absent. Each value must
        /// be reachable from some RegisterName, or the static constructor throws.
        /// </summary>
        private enum RegisterAddress
        {
            FirmwareInfo                               = 1,
            Reg02                                      = 2,
            DealiasedPhMask                            = 3,
            SinArray0Q0Coef                            = 4,
            SinArray0Q1Coef                            = 5,
            SinArray0Q2Coef                            = 6,
            SinArray0Q3Coef                            = 7,
            SinArray0Q4Coef                            = 8,
            SinArray0Q5Coef                            = 9,
            CosArray0Q0Coef                            = 10,
            CosArray0Q1Coef                            = 11,
            CosArray0Q2Coef                            = 12,
            CosArray0Q3Coef                            = 13,
            CosArray0Q4Coef                            = 14,
            CosArray0Q5Coef                            = 15,
            SinArray1Q0Coef                            = 16,
            SinArray1Q1Coef                            = 17,
            SinArray1Q2Coef                            = 18,
            SinArray1Q3Coef                            = 19,
            SinArray1Q4Coef                            = 20,
            SinArray1Q5Coef                            = 21,
            CosArray1Q0Coef                            = 22,
            CosArray1Q1Coef                            = 23,
            CosArray1Q2Coef                            = 24,
            CosArray1Q3Coef                            = 25,
            CosArray1Q4Coef                            = 26,
            CosArray1Q5Coef                            = 27,
            EvenQuadMap                                = 28,
            OddQuadMap                                 = 29,
            ConfigIqScale                              = 31,
            OutputMode                                 = 37,
            PixelDataSize                              = 39,
            IndFreqDataSel                             = 41,
            TempSlvAddr1                               = 45,
            TempSlvAddr2                               = 46,
            BinningRows                                = 47,
            BinningCols                                = 48,
            Reg31                                      = 49,
            Reg32                                      = 50,
            Reg33                                      = 51,
            Modulation                                 = 52,
            Reg35                                      = 53,
            Threshold                                  = 54,
            /// <summary>
            /// PhaseCorr1 and PhaseCorr2 are also the targets of the DistOffset1 and DistOffset2
            /// aliases in registerNameToRegisterAddress.
            /// </summary>
            PhaseCorr1                                 = 55,
            PhaseCorr2                                 = 56,
            Reg39                                      = 57,
            Reg3C                                      = 60,
            Reg3D                                      = 61,
            Reg3E                                      = 62,
            Reg3F                                      = 63,
            Reg40                                      = 64,
            CoeffIllum1                                = 71,
            CoeffSensor1                               = 72,
            CoeffIllum2                                = 73,
            CoeffSensor2                               = 74,
            IntgDutyCycle                              = 76,
            Reg51                                      = 81,
            ConfidencePostScale                        = 82,
            TempOut1                                   = 97,
            TempOut2                                   = 98,
            Reg63                                      = 99,
            RowStartEnd                                = 287,
            ColStart                                   = 288,
            ColEnd                                     = 289,
            ReadOutDir                                 = 290,

            TgEn                                       = 384,
            Reg181                                     = 385,
            PixCntMax                                  = 386,
            Reg183                                     = 387,
            FrameSyncDelay                             = 470,

            /// <summary>
            /// Of this block, only ModulationFrequency has its own case in init. IntegrationTime,
            /// FrameRate and DeviceType get the default single 24-bit field with factor 1.
            /// </summary>
            IntegrationTime                            = 4096,
            FrameRate                                  = 4097,
            ModulationFrequency                        = 4098,
            DeviceType                                 = 4099,
        }
        #endregion
    }
}
