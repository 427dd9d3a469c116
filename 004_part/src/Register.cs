/*
 * Wraps one 16-bit-style device register as a set of bit fields, each described by an entry in
 * three parallel arrays: a mask, a signedness flag and a scale factor. A constructor or init
 * chooses the field layout for an address through a switch. After that, the register word is set
 * whole through raw, field by field through the indexer, or from text by parse. The indexer
 * converts between scaled doubles and two's-complement field bits, using getShift to move each
 * mask down to bit 0. ToString in its default format lists fields highest index first, which is
 * the order parse reads them. Equality and hashing look only at the address.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;

namespace FenvoNo
{
    // This class represents a device register.
    // It is used to assist with reading and writing device registers.
    // 
    // The register wrapper takes care of conversion from raw values to valid values.
    // A register may contain one ore more values. Obviously, these values must have
    // the same offset in the device (that is they all belong to the same register).
    // The values are of type double and are stored as the raw register values.
    //
    // Usage:
    // 
    // Register LedBoardTemperature = new Register(RegisterAddress.LedBoardTemp);
    // device.ReadRegister(LedBoardTemperature);
    // double ledTemp = LedBoardTemperature[0];  // ledTemp is in degree C
    //
    // Register TemperatureCompationGradient = new Register(RegisterAddress.TempCompGradient);
    // TemperatureCompationGradient[0] = 0.1;
    // device.WriteRegister(TemperatureCompationGradient);
    //
    // Register HorizontalFOV = new Register(Register.RegisterAddress.HorizontalFOV);
    // HorizontalFOV[0] = -75.01;
    // device.WriteRegister(HorizontalFOV);

    public class Register
    {
        /// <summary>
        /// Per-field flag: true means the field's bits are read and written as a two's-complement
        /// number as wide as its mask.
        /// </summary>
        private bool[] signed_;
        /// <summary>
        /// Per-field bit masks within the register word. Their count defines nofValuesInReg, and
        /// each value index selects one mask.
        /// </summary>
        private ulong[] masks_;
        /// <summary>
        /// Per-field scale: a value equals the field's integer contents times this factor, so 0.01
        /// gives two decimal places.
        /// </summary>
        private double[] factors_;
        /// <summary>
        /// The combined bits of all fields. The raw setter and the indexer keep it limited to bits
        /// covered by some mask.
        /// </summary>
        private ulong valueRaw_;

        /// <summary>
        /// Device register addresses. init gives the listed cases their own field layouts, and
        /// every other address, including unnamed integers in the gaps such as 64 to 79, falls to
        /// the default layout.
        /// </summary>
        public enum RegisterAddress
        {
            Mode0 = 1,
            Madr = 2,
            Status = 3,
            ImageDataFormat = 4,
            IntegrationTime = 5,
            DeviceType = 6,
            DeviceInfo = 7,
            FirmwareInfo = 8,
            ModulationFrequency = 9,
            Framerate = 10,
            HardwareConfig = 11,
            SerialNrLowWord = 12,
            SerialNrHighWord = 13,
            FrameCounter = 14,
            CalibrationCommand = 15,
            ConfidenceThresLow = 16,
            ConfidenceThresHigh = 17,
            StartRow = 18,
            EndRow = 19,
            StartColumn = 20,
            EndColumn = 21,
            CamHeight = 22,
            CamRoll = 23,
            CamTilt = 24,
            Mode1 = 25,
            CalculationTime = 26,
            LedBoardTemp = 27,
            MainBoardTemp = 28,
            LinearizationAmplitude = 29,
            LinearizationPhaseShift = 30,
            FrameTime = 31,
            RealWorldXcoordinate = 32,
            CalibExtReg = 33,
            CmdEnablePassword = 34,
            AGNDconfidenceThreshold = 35,
            MaxLedTemp = 36,
            PatternStepSize = 37,
            HorizontalFOV = 38,
            VerticalFOV = 39,
            ConfidencePhase270_90 = 40,
            ConfidencePhase180_0 = 41,
            ConfidencePhaseThresholdForFrameFaulty = 42,
            TriggerDelay = 43,
            BootloaderStatus = 44,
            TempCompGradient = 45,
            ApplicationVersion = 46,
            DistCalibGradient = 47,
            TempCompGradient2 = 48,
            CalibrationTemperature = 49,
            CPLDversion = 50,
            CmdExec = 51,
            CmdExecResult = 52,
            FactoryMacAddr_5_4 = 53,
            FactoryMacAddr_3_2 = 54,
            FactoryMacAddr_1_0 = 55,
            FactoryYear = 56,
            FactoryMonthDay = 57,
            FactoryHourMinute = 58,
            FactoryTimezone = 59,
            TempCompGradient3 = 60,
            BuildYearMonth = 61,
            BuildDayHour = 62,
            BuildMinuteSecond = 63,

            MacrocellCount = 80,
            TopOpeningAngle = 81,
            TopRow = 82,
            BottomOpeningAngle = 83,
            BottomRow = 84,
            SegMinCountThresh = 85,
            SegMaxCountThresh = 86,
            SegMinSlidingMedianWindowSize = 87,

            SegError = 95,
            SegMinDistance00 = 96,
            SegMinDistance01 = 97,
            SegMinDistance02 = 98,
            SegMinDistance03 = 99,
            SegMinDistance04 = 100,
            SegMinDistance05 = 101,
            SegMinDistance06 = 102,
            SegMinDistance07 = 103,
            SegMinDistance08 = 104,
            SegMinDistance09 = 105,
            SegMinDistance10 = 106,
            SegMinDistance11 = 107,
            SegMinDistance12 = 108,
            SegMinDistance13 = 109,
            SegMinDistance14 = 110,
            SegMinDistance15 = 111,
            SegMinDistance16 = 112,
            SegMinDistance17 = 113,
            SegMinDistance18 = 114,
            SegMinDistance19 = 115,
            SegMinDistance20 = 116,
            SegMinDistance21 = 117,
            SegMinDistance22 = 118,
            SegMinDistance23 = 119,
            SegMinDistance24 = 120,
            SegMinDistance25 = 121,
            SegMinDistance26 = 122,
            SegMinDistance27 = 123,
            SegMinDistance28 = 124,
            SegMinDistance29 = 125,
            SegMinDistance30 = 126,
            SegMinDistance31 = 127,
            SegMaxDistance00 = 128,
            SegMaxDistance01 = 129,
            SegMaxDistance02 = 130,
            SegMaxDistance03 = 131,
            SegMaxDistance04 = 132,
            SegMaxDistance05 = 133,
            SegMaxDistance06 = 134,
            SegMaxDistance07 = 135,
            SegMaxDistance08 = 136,
            SegMaxDistance09 = 137,
            SegMaxDistance10 = 138,
            SegMaxDistance11 = 139,
            SegMaxDistance12 = 140,
            SegMaxDistance13 = 141,
            SegMaxDistance14 = 142,
            SegMaxDistance15 = 143,
            SegMaxDistance16 = 144,
            SegMaxDistance17 = 145,
            SegMaxDistance18 = 146,
            SegMaxDistance19 = 147,
            SegMaxDistance20 = 148,
            SegMaxDistance21 = 149,
            SegMaxDistance22 = 150,
            SegMaxDistance23 = 151,
            SegMaxDistance24 = 152,
            SegMaxDistance25 = 153,
            SegMaxDistance26 = 154,
            SegMaxDistance27 = 155,
            SegMaxDistance28 = 156,
            SegMaxDistance29 = 157,
            SegMaxDistance30 = 158,
            SegMaxDistance31 = 159,
            SegAvgDistance00 = 160,
            SegAvgDistance01 = 161,
            SegAvgDistance02 = 162,
            SegAvgDistance03 = 163,
            SegAvgDistance04 = 164,
            SegAvgDistance05 = 165,
            SegAvgDistance06 = 166,
            SegAvgDistance07 = 167,
            SegAvgDistance08 = 168,
            SegAvgDistance09 = 169,
            SegAvgDistance10 = 170,
            SegAvgDistance11 = 171,
            SegAvgDistance12 = 172,
            SegAvgDistance13 = 173,
            SegAvgDistance14 = 174,
            SegAvgDistance15 = 175,
            SegAvgDistance16 = 176,
            SegAvgDistance17 = 177,
            SegAvgDistance18 = 178,
            SegAvgDistance19 = 179,
            SegAvgDistance20 = 180,
            SegAvgDistance21 = 181,
            SegAvgDistance22 = 182,
            SegAvgDistance23 = 183,
            SegAvgDistance24 = 184,
            SegAvgDistance25 = 185,
            SegAvgDistance26 = 186,
            SegAvgDistance27 = 187,
            SegAvgDistance28 = 188,
            SegAvgDistance29 = 189,
            SegAvgDistance30 = 190,
            SegAvgDistance31 = 191,
            AnglePerSeg = 192,
            DistOffset0 = 193,
            DistOffset1 = 194,
            DistOffset2 = 195,
            DistOffset3 = 196,
            DistOffset4 = 197,
            DistOffset5 = 198,
            DistOffset6 = 199,
            DistOffset7 = 200,
            DistOffset8 = 201,
            DistOffset9 = 202,
            UserDefined0 = 256,
            UserDefined1 = 257,
            UserDefined2 = 258,
            UserDefined3 = 259,
            UserDefined4 = 260,
            UserDefined5 = 261,
            UserDefined6 = 262,
            UserDefined7 = 263,
            UserDefined8 = 264,
            UserDefined9 = 265,
            AecAvgWeight0 = 425,
            AecAvgWeight1 = 426,
            AecAvgWeight2 = 427,
            AecAvgWeight3 = 428,
            AecAvgWeight4 = 429,
            AecAvgWeight5 = 430,
            AecAvgWeight6 = 431,
            AecAmpTarget = 432,
            AecTintStepMax = 433,
            AecTintMax = 434,
            AecKp = 435,
            AecKi = 436,
            AecKd = 437,
            PecoHeightThreshold = 438,
            PecoCountIn = 439,
            PecoCountOut = 440,
            PecoHeightMounted = 441,
            PecoHeightMeasured = 442,
            PecoFlags = 443,
            PecoPointTimeToDie = 444,
            PecoObjMinVisible = 445,
            PecoObjMinWidth = 446,
            PecoObjMinArea = 447,
            TestConfig = 448,
            FileUpdateConfig = 464,
            FileUpdateStatus = 465,
            FileSizeLow = 466,
            FileSizeHigh = 467,
            FileFlashStartAddrLow = 468,
            FileFlashStartAddrHigh = 469,
            FileCRClow = 470,
            FileCRChigh = 471,
            FileLastPacketNr = 472,
            ImgProcConfig = 480,
            FilterMedianConfig = 481,
            FilterAverageConfig = 482,
            FilterGaussConfig = 483,
            FilterBilateralConfig = 484,
            FilterSlafConfig = 485,
            OHDconfiguration = 512,
            OHDobjectCount = 513,
            OHDobjectList = 514,
            ObjectThreshold = 515,
            OHDcalibConfig = 516,
            OHDsacThreshold = 517,
            OHDsacInlier = 518,
            OHDsacMaxIterations = 519,
            OHDsacMaxRandIterations = 520,
            OHDsacMaxFailedIterations = 521,
            OHDsacDownsamplingRate = 522,
            OHDsacFloorPlainConfidence = 523,
            OHDerror = 527,
            PecoObjCurrTracking = 560,
            PecoLastDeadPointsCount = 561,
            PecoImgXstart = 562,
            PecoImgXend = 563,
            PecoImgYstart = 564,
            PecoImgYend = 565,
            PecoSlaveConfig = 566,
            PecoFrameCount = 567,
            PecoQueueLength = 568,
            PecoDetectorFrameTime = 569,
            PecoControlFrameTime = 570,
            PecoTrackerFrameTime = 571,
            PecoFrameMissingLocal = 572,
            PecoFrameMissing1 = 573,
            PecoMinAvgMotionPts = 574,
            PecoObjMaxWidth = 575,

            ETH0config = 576,
            ETH0MAC2 = 577,
            ETH0MAC1 = 578,
            ETH0MAC0 = 579,
            ETH0IP0 = 580,
            ETH0IP1 = 581,
            ETH0SNM0 = 582,
            ETH0SNM1 = 583,
            ETH0Gateway0 = 584,
            ETH0Gateway1 = 585,
            ETH0tcpStreamPort = 586,
            ETH0tcpCtrlPort = 587,
            ETH0udpStreamIP0 = 588,
            ETH0udpStreamIP1 = 589,
            ETH0udpStreamPort = 590,
            ETH0udpFrameStride = 591,

        };


        /// <summary>
        /// Scans every enum member by reflection on each call and returns the highest one, which is
        /// ETH0udpFrameStride (591) in this enum. Callers in loops should cache it, as
        /// getEmptyRegisters does.
        /// </summary>
        public static RegisterAddress maxRegisterAddress
        {
            get { return Enum.GetValues(typeof(RegisterAddress)).Cast<RegisterAddress>().Max(); }
        }

        /// <summary>
        /// Set only by init, so it always matches the layout the arrays were built for.
        /// </summary>
        public RegisterAddress regAddr { get; private set; }

        /// <summary>
        /// Number of fields, taken from the mask array. Valid indexes for the indexer, getRaw and
        /// the range getters run from 0 to this minus one.
        /// </summary>
        public uint nofValuesInReg
        {
            get { return (uint)masks_.Length; }
        }

        /// <summary>
        /// Filled with the enum name by init, and overwritten by any later init call. It appears
        /// only in exception messages.
        /// </summary>
        public string description { get; set; }

        #region Constructors

        /// <summary>
        /// Copy data from another register into this.
        /// </summary>
        public Register(Register register)
        {
            // Layout arrays are copied element by element, so the new register holds its own
            // arrays. Address and description are taken as they are.
            regAddr = register.regAddr;
            description = register.description;
            masks_ = new ulong[register.masks_.Length];
            Array.Copy(register.masks_, masks_, register.masks_.Length);
            signed_ = new bool[register.signed_.Length];
            Array.Copy(register.signed_, signed_, register.signed_.Length);
            factors_ = new double[register.factors_.Length];
            Array.Copy(register.factors_, factors_, register.factors_.Length);
            // Copies the source word straight into the field, bypassing the raw setter. The source
            // value already fits its masks.
            this.valueRaw_ = register.raw;
        }

        /// <summary>
        /// Initialize a register and set its raw value to <paramref name="value"/>.
        /// </summary>
        /// <param name="regAddr"></param>
        /// <param name="value"></param>
        public Register(RegisterAddress regAddr, ulong value)
        {
            // init must run first: it builds the masks that the raw setter uses to drop bits
            // belonging to no field, and it zeroes the word.
            init(regAddr);
            // Bits outside every mask are discarded. For example, ImageDataFormat masks combine to
            // 0x7ff, so 0xffff is stored as 0x7ff.
            raw = value;
        }


        /// <summary>
        /// Initialize a register that holds a single value and set it to <paramref name="value"/>.
        /// Throws an ArgumentOutOfRangeException if <paramref name="value"/> 
        /// is not within the valid value range.
        /// </summary>
        /// <param name="regAddr"></param>
        /// <param name="value"></param>
        public Register(RegisterAddress regAddr, double value)
        {
            init(regAddr);
            // Single-value form only: a register with several fields throws rather than set just
            // field 0. A value outside the field's range throws from the indexer.
            if (nofValuesInReg != 1)
            {
                throw new Exception("This register (" + regAddr + ") consists of more than one value. Please provide " + nofValuesInReg +" init values");
            }
            this[0] = value;
        }

        /// <summary>
        /// Initialize a register and set all values to <paramref name="values"/>.
        /// Throws an ArgumentOutOfRangeException if a value 
        /// is not within the valid value range.
        /// </summary>
        /// <param name="regAddr"></param>
        /// <param name="values"></param>
        public Register(RegisterAddress regAddr, double[] values)
        {
            // Values are assigned by index starting at 0. Extra array entries are ignored, and
            // fields with no matching entry stay 0 from init. Each assignment is range-checked by
            // the indexer, so a bad entry throws after earlier fields are already set.
            init(regAddr);
            uint i = 0;
            foreach (double value in values)
            {
                // Stops at the field count so a longer array never reaches the indexer's
                // out-of-range throw.
                if (i >= nofValuesInReg)
                {
                    break;
                }
                this[i++] = value;
            }
        }

        /// <summary>
        /// Initialize the register and set the value of the register by parsing
        /// from string <paramref name="value"/>.
        /// </summary>
        /// <param name="regAddr"></param>
        /// <param name="value"></param>
        public Register(RegisterAddress regAddr, string value)
        {
            // The word starts at 0 from init before parse fills it. A parse failure leaves any
            // fields written so far in place.
            init(regAddr);
            parse(value);
        }

        /// <summary>
        /// Initialize the register and set its raw value to 0;
        /// </summary>
        /// <param name="regAddr"></param>
        public Register(RegisterAddress regAddr)
        {
            // Leaves the word at 0, giving a blank register of the right layout, ready to be
            // filled by a device read.
            init(regAddr);
        }

        #endregion

        #region Init

        /// <summary>
        /// Resets the register to the layout for the given address: it replaces the arrays and
        /// description and clears the raw word. This makes it usable to re-target an existing
        /// instance as well as from constructors.
        /// </summary>
        public void init(RegisterAddress regAddr)
        {
            // Each case passes masks, signedness and factors of equal length. Masks are contiguous
            // bit runs, so getShift and the width and range math treat each as one number.
            switch (regAddr)
            {
                case RegisterAddress.Mode0:
                    // Sixteen independent single-bit flags, bits 0 to 15, each read as 0 or 1.
                    init(regAddr,
                        new ulong[16] { 1 << 0, 1 << 1, 1 << 2, 1 << 3, 1 << 4, 1 << 5, 1 << 6, 1 << 7, 1 << 8, 1 << 9, 1 << 10, 1 << 11, 1 << 12, 1 << 13, 1 << 14, 1 << 15 },
                        new bool[16] { false, false, false, false, false, false, false, false, false, false, false, false, false, false, false, false, },
                        new double[16] { 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1 });
                    break;
                case RegisterAddress.Status:
                    init(regAddr,
                        new ulong[16] { 1 << 0, 1 << 1, 1 << 2, 1 << 3, 1 << 4, 1 << 5, 1 << 6, 1 << 7, 1 << 8, 1 << 9, 1 << 10, 1 << 11, 1 << 12, 1 << 13, 1 << 14, 1 << 15 },
                        new bool[16] { false, false, false, false, false, false, false, false, false, false, false, false, false, false, false, false, },
                        new double[16] { 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1 });
                    break;
                case RegisterAddress.ImageDataFormat:
                    // Three single-bit flags plus an 8-bit field at bits 3 to 10. For that field,
                    // getShift gives 3 and getMaxValue gives 255.
                    init(regAddr,
                        new ulong[4] { 0x01, 0x02, 0x04, 0x7f8 },
                        new bool[4] { false, false, false, false },
                        new double[4] { 1, 1, 1, 1 });
                    break;
                case RegisterAddress.ModulationFrequency:
                    // Unsigned with factor 10, so the value is ten times the raw count. Raw 50
                    // reads as 500, and the maximum is 65535 * 10 = 655350.
                    init(regAddr,
                        new ulong[1] { 0xffff },
                        new bool[1] { false },
                        new double[1] { 10 });
                    break;
                case RegisterAddress.CalibrationCommand:
                    // An 8-bit field in the low byte and two single flags at bits 8 and 9. Bits 10
                    // to 15 are dropped by the raw setter.
                    init(regAddr,
                        new ulong[3] { 0xff, 0x100, 0x200 },
                        new bool[3] { false, false, false },
                        new double[3] { 1, 1, 1 });
                    break;
                case RegisterAddress.LedBoardTemp:
                    // Signed 16-bit field in hundredths, with a range of -327.68 to 327.67. Raw
                    // 0xFF38 (65336) is above 32767, so it reads as -(65536 - 65336) * 0.01 =
                    // -2.00.
                    init(regAddr,
                        new ulong[1] { 0xffff },
                        new bool[1] { true },
                        new double[1] { 0.01 });
                    break;
                case RegisterAddress.MainBoardTemp:
                    init(regAddr,
                        new ulong[1] { 0xffff },
                        new bool[1] { true },
                        new double[1] { 0.01 });
                    break;
                case RegisterAddress.DeviceInfo:
                    // Two unsigned bytes: index 0 is the low byte and index 1 is the high byte,
                    // shifted down by 8 when read.
                    init(regAddr,
                        new ulong[2] { 0x00ff, 0xff00 },
                        new bool[2] { false, false },
                        new double[2] { 1, 1 });
                    break;
                case RegisterAddress.FirmwareInfo:
                    // Fields of 6, 5 and 5 bits. The middle mask 0x7c0 shifts down by 6, giving 0
                    // to 31, and 0xf800 shifts down by 11.
                    init(regAddr,
                        new ulong[3] { 0x3f, 0x7c0, 0xf800 },
                        new bool[3] { false, false, false },
                        new double[3] { 1, 1, 1 });
                    break;
                case RegisterAddress.CPLDversion:
                    init(regAddr,
                        new ulong[3] { 0x3f, 0x7c0, 0xf800 },
                        new bool[3] { false, false, false },
                        new double[3] { 1, 1, 1 });
                    break;
                case RegisterAddress.Mode1:
                    init(regAddr,
                        new ulong[16] { 1 << 0, 1 << 1, 1 << 2, 1 << 3, 1 << 4, 1 << 5, 1 << 6, 1 << 7, 1 << 8, 1 << 9, 1 << 10, 1 << 11, 1 << 12, 1 << 13, 1 << 14, 1 << 15 },
                        new bool[16] { false, false, false, false, false, false, false, false, false, false, false, false, false, false, false, false, },
                        new double[16] { 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1 });
                    break;
                case RegisterAddress.CalculationTime:
                    // Unsigned hundredths, with a range of 0 to 655.35.
                    init(regAddr,
                        new ulong[1] { 0xffff },
                        new bool[1] { false },
                        new double[1] { 0.01 });
                    break;
                case RegisterAddress.LinearizationAmplitude:
                    // Unsigned with factor 1e-4, so the range is 0 to 6.5535.
                    init(regAddr,
                        new ulong[1] { 0xffff },
                        new bool[1] { false },
                        new double[1] { 1e-4 });
                    break;
                case RegisterAddress.LinearizationPhaseShift:
                    // Same scale as LinearizationAmplitude but signed, so the range is -3.2768 to
                    // 3.2767.
                    init(regAddr,
                       new ulong[1] { 0xffff },
                       new bool[1] { true },
                       new double[1] { 1e-4 });
                    break;
                case RegisterAddress.FrameTime:
                    // Unsigned tenths, with a range of 0 to 6553.5.
                    init(regAddr,
                        new ulong[1] { 0xffff },
                        new bool[1] { false },
                        new double[1] { 0.1 });
                    break;
                case RegisterAddress.CalibExtReg:
                    // An 8-bit field, a 2-bit field at bits 8 and 9 (range 0 to 3), then six
                    // single-bit flags.
                    init(regAddr,
                        new ulong[8] { 0xff, 0x300, 0x400, 0x800, 0x1000, 0x2000, 0x4000, 0x8000 },
                        new bool[8] { false, false, false, false, false, false, false, false },
                        new double[8] { 1, 1, 1, 1, 1, 1, 1, 1 });
                    break;
                case RegisterAddress.MaxLedTemp:
                    init(regAddr,
                        new ulong[1] { 0xffff },
                        new bool[1] { true },
                        new double[1] { 0.01 });
                    break;
                case RegisterAddress.HorizontalFOV:
                    init(regAddr,
                        new ulong[1] { 0xffff },
                        new bool[1] { true },
                        new double[1] { 0.01 });
                    break;
                case RegisterAddress.VerticalFOV:
                    init(regAddr,
                        new ulong[1] { 0xffff },
                        new bool[1] { true },
                        new double[1] { 0.01 });
                    break;
                case RegisterAddress.CalibrationTemperature:
                    init(regAddr,
                        new ulong[1] { 0xffff },
                        new bool[1] { true },
                        new double[1] { 0.01 });
                    break;
                case RegisterAddress.TempCompGradient:
                    // Signed thousandths: writing 0.1 divides to 100 and stores raw 0x0064. The
                    // range is -32.768 to 32.767.
                    init(regAddr,
                        new ulong[1] { 0xffff },
                        new bool[1] { true },
                        new double[1] { 0.001 });
                    break;
                case RegisterAddress.TempCompGradient2:
                    // Signed with factor 0.0001, giving a range of -3.2768 to 3.2767.
                    init(regAddr,
                        new ulong[1] { 0xffff },
                        new bool[1] { true },
                        new double[1] { 0.0001 });
                    break;
                case RegisterAddress.TempCompGradient3:
                    init(regAddr,
                        new ulong[1] { 0xffff },
                        new bool[1] { true },
                        new double[1] { 0.0001 });
                    break;
                case RegisterAddress.DistCalibGradient:
                    // Unsigned fixed point with 14 fractional bits. Raw 16384 reads as 1.0, and
                    // the maximum is 65535 / 16384, about 3.99994.
                    init(regAddr,
                        new ulong[1] { 0xffff },
                        new bool[1] { false },
                        new double[1] { 1.0 / (1 << 14) });
                    break;
                case RegisterAddress.TopOpeningAngle:
                    init(regAddr,
                        new ulong[1] { 0xffff },
                        new bool[1] { true },
                        new double[1] { 0.01 });
                    break;
                case RegisterAddress.BottomOpeningAngle:
                    init(regAddr,
                        new ulong[1] { 0xffff },
                        new bool[1] { true },
                        new double[1] { 0.01 });
                    break;
                // Five addresses share one layout: two unsigned bytes, low byte at index 0 and
                // high byte at index 1.
                case RegisterAddress.FactoryMacAddr_5_4:
                case RegisterAddress.FactoryMacAddr_3_2:
                case RegisterAddress.FactoryMacAddr_1_0:
                case RegisterAddress.FactoryMonthDay:
                case RegisterAddress.FactoryHourMinute:
                    init(regAddr,
                        new ulong[2] { 0x00ff, 0xff00 },
                        new bool[2] { false, false },
                        new double[2] { 1, 1 });
                    break;
                case RegisterAddress.BuildYearMonth:
                    // A 4-bit field at bits 0 to 3 (0 to 15) and an 11-bit field at bits 4 to 14
                    // (0 to 2047). Bit 15 belongs to neither and is dropped.
                    init(regAddr,
                        new ulong[2] { 0x0f, 0x7ff0 },
                        new bool[2] { false, false },
                        new double[2] { 1, 1 });
                    break;
                case RegisterAddress.BuildDayHour:
                    // Two 5-bit fields, at bits 0 to 4 and bits 5 to 9, each 0 to 31.
                    init(regAddr,
                        new ulong[2] { 0x1f, 0x3e0 },
                        new bool[2] { false, false },
                        new double[2] { 1, 1 });
                    break;
                case RegisterAddress.BuildMinuteSecond:
                    // Two 6-bit fields, at bits 0 to 5 and bits 6 to 11, each 0 to 63.
                    init(regAddr,
                        new ulong[2] { 0x3f, 0xfc0 },
                        new bool[2] { false, false },
                        new double[2] { 1, 1 });
                    break;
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
                    // Signed whole numbers, with a range of -32768 to 32767.
                    init(regAddr, new ulong[1] { 0xffff }, new bool[1] { true }, new double[1] { 1.0 });
                    break;
                case RegisterAddress.AecAvgWeight0:
                case RegisterAddress.AecAvgWeight1:
                case RegisterAddress.AecAvgWeight2:
                case RegisterAddress.AecAvgWeight3:
                case RegisterAddress.AecAvgWeight4:
                case RegisterAddress.AecAvgWeight5:
                case RegisterAddress.AecAvgWeight6:
                    // Four unsigned nibbles, index 0 lowest, each 0 to 15.
                    init(regAddr, new ulong[4]{ 0x000f, 0x00f0, 0x0f00, 0xf000 }, new bool[4]{false, false, false, false }, new double[4]{1, 1, 1, 1});
                    break;
                case RegisterAddress.PecoFlags:
                    init(regAddr, new ulong[16] { 1 << 0, 1 << 1, 1 << 2, 1 << 3, 1 << 4, 1 << 5, 1 << 6, 1 << 7, 1 << 8, 1 << 9, 1 << 10, 1 << 11, 1 << 12, 1 << 13, 1 << 14, 1 << 15 },
                                 new bool[16] { false, false, false, false, false, false, false, false, false, false, false, false, false, false, false, false, },
                                 new double[16] { 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1 });
                    break;

                case RegisterAddress.TestConfig:
                    init(regAddr, new ulong[3] { 0x01, 0x02, 0x04 }, new bool[3] { false, false, false }, new double[3] { 1, 1, 1 });
                    break;
                case RegisterAddress.FileUpdateStatus:
                    // An 8-bit field and a single flag at bit 8. Higher bits are dropped.
                    init(regAddr, new ulong[2] { 0x00ff, 0x0100 }, new bool[2] { false, false }, new double[2] { 1, 1 });
                    break;
                case RegisterAddress.ImgProcConfig:
                    init(regAddr, new ulong[16] { 1 << 0, 1 << 1, 1 << 2, 1 << 3, 1 << 4, 1 << 5, 1 << 6, 1 << 7, 1 << 8, 1 << 9, 1 << 10, 1 << 11, 1 << 12, 1 << 13, 1 << 14, 1 << 15 },
                                 new bool[16] { false, false, false, false, false, false, false, false, false, false, false, false, false, false, false, false, },
                                 new double[16] { 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1 });
                    break;
                case RegisterAddress.FilterAverageConfig:
                    init(regAddr, new ulong[2] { 0x00ff, 0xff00 }, new bool[2] { false, false }, new double[2] { 1, 1 });
                    break;
                case RegisterAddress.FilterGaussConfig:
                    init(regAddr, new ulong[2] { 0x00ff, 0xff00 }, new bool[2] { false, false }, new double[2] { 1, 1 });
                    break;
                case RegisterAddress.FilterBilateralConfig:
                    // Fields of 6, 6 and 4 bits at shifts 0, 6 and 12.
                    init(regAddr, new ulong[3] { 0x3f, 0xfc0, 0xf000 }, new bool[3] { false, false, false}, new double[3] { 1, 1, 1 });
                    break;
                case RegisterAddress.ETH0config:
                    // Three single-bit flags and a 13-bit field at bits 3 to 15, with a range of 0
                    // to 8191.
                    init(regAddr, new ulong[4]{ 0x01, 0x02, 0x04, 0xfff8 }, new bool[4] { false, false, false, false}, new double[4]{ 1, 1, 1, 1 });
                    break;
                case RegisterAddress.PecoSlaveConfig:
                    // Two nibbles and a byte at shifts 0, 4 and 8.
                    init(regAddr, new ulong[3] { 0x000f, 0x00f0, 0xff00 }, new bool[3] { false, false, false }, new double[3] { 1, 1, 1 });
                    break;

                // Every address not listed above, including unnamed integers, is one unsigned
                // 16-bit field with factor 1, so its value equals its raw word.
                default:
                    init(regAddr, new ulong[1] { 0xffff }, new bool[1] { false }, new double[1] { 1 });
                    break;
            }
        }

        /// <summary>
        /// Rejects layouts whose three arrays differ in length, since every getter indexes all
        /// three with the same index. Arrays are stored as passed, not copied.
        /// </summary>
        private void init(RegisterAddress registerAddress, ulong[] masks, bool[] signed, double[] factors)
        {
            if (masks.Length != signed.Length || masks.Length != factors.Length)
            {
                throw new Exception("Not a valid register configuration: " + description);
            }
            // State is replaced only after the length check passes, so a rejected layout leaves
            // the previous one in place.
            this.regAddr = registerAddress;
            description = registerAddress.ToString();
            signed_ = signed;
            masks_ = masks;
            factors_ = factors;
            // Clearing the word ensures no bits from an earlier layout remain under the new masks.
            valueRaw_ = 0;
        }



        /// <summary>
        /// Create a list with up to <paramref name="count"/> consecutive registers starting at address <paramref name="regAddr"/>.
        /// </summary>
        /// <param name="regAddr"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public static List<Register> getEmptyRegisters(RegisterAddress regAddr, int count)
        {
            // Returns an empty list when count is 0 or negative, because the loop condition fails
            // at once.
            List<Register> list = new List<Register>();
            // Read once, since the property scans the enum by reflection.
            RegisterAddress maxReg = maxRegisterAddress;
            while (list.Count < count)
            {
                // Each register starts with a zeroed word and its address's layout. Unnamed
                // addresses get the default single-field layout and a numeric description.
                Register reg = new Register(regAddr);
                if (reg == null)
                {
                    break; // reached max address
                }
                list.Add(reg);
                // Ends the list at the highest enum member even when fewer than count registers
                // were made. For example, starting at 590 with count 5 returns only 590 and 591.
                if (regAddr == maxReg)
                {
                    break; // reached max address
                }
                // Steps the underlying integer, not the named members, so gaps in the enum still
                // produce registers.
                regAddr++;
            }
            return list;
        }
        #endregion

        /// <summary>
        /// Accepts either one token per field, listed from the highest index down, or a single
        /// token taken as the whole raw word. A single-field register always takes the per-field
        /// path, so its lone token is a scaled value, not raw bits.
        /// </summary>
        public void parse(string value)
        {
            // A null string throws here. An empty or all-space string becomes one empty token and
            // fails in the numeric conversion below.
            if (value == null) throw new ArgumentNullException();
            // Only runs of spaces are collapsed, so tokens must be separated by spaces. Tabs stay
            // inside tokens.
            value = value.Trim();
            while (value.Contains("  "))
            {
                value = value.Replace("  ", " "); // remove duplicated spaces
            }
            string[] values = value.Split(' ');
            if (values.Length == nofValuesInReg)
            {
                for (uint i = 0; i < values.Length; ++i)
                {
                    // Both numeric forms in this branch are field values that pass through the
                    // indexer's range check and scaling. For DeviceInfo, "3 4" sets index 1 to 3
                    // and index 0 to 4, which gives raw 0x0304.
                    if (values[i].StartsWith("0x"))
                    {
                        // A hex token is read as a signed 64-bit integer and then used as a scaled
                        // value, so for a factor-10 field "0x32" means 50, not 50 counts.
                        this[nofValuesInReg - i - 1] = Convert.ToInt64(values[i], 16);
                    }
                    else
                    {
                        // Uses the current culture, matching how ToString formats values, so the
                        // decimal separator follows the same setting on both sides.
                        this[nofValuesInReg - i - 1] = Convert.ToDouble(values[i]);
                    }
                }
            }
            else if (values.Length == 1)
            {
                // Whole-word form for multi-field registers. For example, "0x1234" on DeviceInfo
                // sets the low byte to 0x34 and the high byte to 0x12.
                if (values[0].StartsWith("0x"))
                {
                    // The raw setter drops bits outside all masks rather than rejecting them.
                    raw = Convert.ToUInt64(values[0], 16);
                }
                else
                {
                    // Decimal raw words must be unsigned integers. A fractional or negative token
                    // throws a FormatException or OverflowException from Convert.
                    raw = Convert.ToUInt64(values[0]);
                }
            }
            else
            {
                // Any count other than 1 or the field count throws, for example two tokens for a
                // three-field register.
                throw new ArgumentException("You provided " + values.Length + " values for Register " + description + ". Please pass 1 or " + nofValuesInReg + " values.");
            }
        }


        public override string ToString()
        {
            // An empty format string gives the general numeric format for each field value.
            return ToString("");
        }

        public string ToString(string format)
        {
            // The string is built by prepending, so the highest index ends up first, the same
            // order parse reads per-field tokens.
            string result = "";
            UInt32 num_bits = 0;
            for (uint i = 0; i < this.nofValuesInReg; i++)
            {
                // "x" or "X" prints each field's unscaled, unsigned bits in hex, without a 0x
                // prefix. Any other format prints the scaled, signed value.
                if (format == "x" || format == "X")
                {
                    result = getRaw(i).ToString(format) + " " + result;
                }
                else
                {
                    result = this[i].ToString(format, CultureInfo.CurrentCulture) + " " + result;
                }
                // Tracks the running bit total so fields can be grouped by whole nibbles.
                num_bits += this.getValueWidth(i);
                // Adds an extra space whenever the fields so far end on a multiple of 4 bits. For
                // Mode0's sixteen flags this gives groups of four, such as "0 0 0 1  0 0 0 0 ...".
                // parse collapses the doubled spaces again.
                if (num_bits % 4 == 0)
                    result = " " + result;
            }
            // Trim removes the leading space left by the last prepend or group break.
            return result.Trim();
        }

        #region ImplementedOperators
        /// <summary>
        /// Compares only addresses, so two registers with different values are equal. It can also
        /// compare against a boxed RegisterAddress.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            // Exact type checks, so an instance of a class derived from Register falls through to
            // the base comparison.
            if (obj.GetType() == typeof(Register))
            {
                return this.regAddr == ((Register)obj).regAddr;
            }
            else if (obj.GetType() == typeof(RegisterAddress))
            {
                return this.regAddr == (RegisterAddress)obj;
            }
            else
            {
                // Any other type uses the base equality, which for Register is reference equality.
                return base.Equals(obj);
            }
        }

        /// <summary>
        /// Hashes the address alone, consistent with Equals between registers, so registers can key
        /// a dictionary or set by address.
        /// </summary>
        public override int GetHashCode()
        {
            return (int)regAddr;
        }
        #endregion ImplementedOperators



        #region Getters
        /// <summary>
        /// Counts the set bits of the field's mask, which is the field width because masks are
        /// contiguous. For example, 0x7f8 gives 8 and 0xf800 gives 5.
        /// </summary>
        public uint getValueWidth(uint index)
        {
            if (index >= this.masks_.Length)
            {
                throw new IndexOutOfRangeException("Index out of bounds: " + index + "(" + description + " has " + masks_.Length + " values)");
            }
            ulong mask = masks_[index];
            uint bits = 0;
            while (mask != 0)
            {
                if ((mask & 0x01) > 0)
                {
                    bits++;
                }
                mask >>= 1;
            }
            return bits;
        }

        /// <summary>
        /// The maximum value the value at <paramref name="index"/> can take.
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public double getMaxValue(uint index)
        {
            // The same bounds check appears in every per-index member, so the parallel arrays are
            // never indexed past their end.
            if (index >= this.masks_.Length)
            {
                throw new IndexOutOfRangeException("Index out of bounds: " + index + "(" + description + " has " + masks_.Length + " values)");
            }
            // The mask moved to bit 0 is the largest unsigned integer the field holds. For
            // example, 0x7c0 becomes 0x1f.
            ulong mask = masks_[index] >> getShift(index);
            if (!this.signed_[index])
            {
                // An unsigned maximum is all ones times the factor. ModulationFrequency gives
                // 0xffff * 10 = 655350.
                return mask * this.factors_[index];
            }
            else
            {
                // A signed maximum drops the sign bit. A 16-bit field gives 32767, times 0.01 =
                // 327.67.
                return (mask >> 1) * this.factors_[index];
            }
        }

        /// <summary>
        /// The minimum value the value at <paramref name="index"/> can take.
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public double getMinValue(uint index)
        {
            if (index >= this.masks_.Length)
            {
                throw new IndexOutOfRangeException("Index out of bounds: " + index + "(" + description + " has " + masks_.Length + " values)");
            }
            // Unsigned fields cannot go below zero, whatever the factor.
            if (!this.signed_[index])
            {
                return 0;
            }
            else
            {
                ulong mask = masks_[index] >> getShift(index);
                // A two's-complement minimum is one more than the positive maximum, negated. For a
                // 16-bit field, (32767 + 1) * -0.01 = -327.68.
                return ((mask >> 1) + 1) * -this.factors_[index];
            }
        }
        #endregion Getters

        #region Setters and Getters
        /// <summary>
        /// Gets or sets the raw value of the register.
        /// Changing the bits of the register changes the values the register represents.
        /// </summary>
        public ulong raw
        {
            get
            {
                return this.valueRaw_;
            }

            // Combines every mask to find the bits that belong to some field, and keeps only
            // those. Bits between or above fields are discarded silently rather than rejected.
            set
            {
                ulong valid_bits = 0;
                foreach (ulong mask in masks_)
                {
                    valid_bits |= mask;
                }
                this.valueRaw_ = value & valid_bits;
            }
        }

        /// <summary>
        /// Calculate the number of bytes the register can hold
        /// </summary>
        public int nofBytes
        {
            get
            {
                // Combines all masks so the highest field bit decides the register's byte length.
                ulong max_mask = 0;
                foreach (ulong mask in masks_)
                {
                    max_mask |= mask;
                }
                if (max_mask == 0)
                {
                    return 0;
                }
                // ld ends as the position of the highest set bit plus one. For 0xffff it is 16,
                // and for 0x7ff it is 11.
                int ld = 0;
                while (max_mask != 0)
                {
                    max_mask >>= 1;
                    ld++; // ld(n) <=> lg(n)(2) <=> log_2(n) <=> log(n) / log(2)
                }
                // Throws unless the layout rounds up to exactly two bytes. A layout whose highest
                // bit is below bit 8, such as TestConfig's 0x07, makes this property throw rather
                // than return 1.
                if (Math.Ceiling(ld / 8.0) != 2)
                {
                    throw new Exception("This exception is thrown to ensure you only use standard-length registers of 2 bytes. Sentis related");
                }
                // Rounds the bit count up to whole bytes. For example, 11 bits gives ceil(1.375) =
                // 2.
                return (int)Math.Ceiling(ld / 8.0);
            }
        }

        /// <summary>
        /// Gets or sets the value at <paramref name="index"/>.
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public double this[uint index]
        {
            get
            {
                if (index >= this.masks_.Length)
                {
                    throw new IndexOutOfRangeException("Index out of bounds: " + index + "(" + description + " has " + masks_.Length + " values)");
                }
                // Isolates the field, then moves it to bit 0 to get its unsigned integer.
                ulong value = valueRaw_ & masks_[index];
                value >>= getShift(index);
                if (this.signed_[index])
                {
                    // Convert unsigned value to signed value, 2's complement.
                    ulong mask = this.masks_[index] >> getShift(index);
                    // Field contents above half the field's range have the sign bit set, and are
                    // negative by the field's own width rather than 64 bits.
                    if (value > (mask >> 1))
                    {
                        // mask + 1 is 2 to the power of the field width. For a 16-bit field,
                        // contents 0xFF38 give -(65536 - 65336) = -200 before scaling.
                        return -((mask + 1 - value) * this.factors_[index]);
                    }
                }
                // Unsigned fields, and signed fields with the sign bit clear, are simply scaled.
                return value * this.factors_[index];
            }

            set
            {
                // Checks the range in scaled units before dividing, so an out-of-range value
                // throws and leaves the word unchanged.
                if (index >= this.masks_.Length)
                {
                    throw new IndexOutOfRangeException("Index out of bounds: " + index + "(" + description + " has " + masks_.Length + " values)");
                }
                if (value > this.getMaxValue(index))
                {
                    throw new ArgumentOutOfRangeException("Value " + value + " too big for register " + description + ", index " + index);
                }
                if (value < this.getMinValue(index))
                {
                    throw new ArgumentOutOfRangeException("Value " + value + " too small for register " + description + ", index " + index);
                }
                // Turns the scaled value back into field counts. For HorizontalFOV, -75.01 / 0.01
                // gives about -7501.
                value /= this.factors_[index];
                bool negative = value < 0;
                // Convert.ToUInt64 rounds to the nearest integer, so a quotient such as 7500.9999
                // still becomes 7501 and a value between steps snaps to the closest one.
                ulong temp = Convert.ToUInt64(Math.Abs(value));
                // Negatives are encoded across all 64 bits here. The mask below cuts that down to
                // the field width: -7501 ends as 65536 - 7501 = 58035, or 0xE2B3.
                if (negative)
                {
                    // Convert positive value to signed, 2's complement
                    temp = ulong.MaxValue - temp + 1;
                }
                // Shifts first and masks afterwards, so the 64-bit sign extension is trimmed to
                // exactly the field's bits at its position.
                temp <<= getShift(index);
                temp &= masks_[index];
                // Clear actual segment
                valueRaw_ &= ~masks_[index];
                // The field is cleared before the OR, so old bits cannot merge with the new ones.
                // Bits of the other fields are kept.
                valueRaw_ |= temp;
            }
        }

        /// <summary>
        /// Reads a value from a register given its index in the register.
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public ulong getRaw(uint index)
        {
            // Returns the field's unsigned, unscaled bits, ignoring the signedness flag and
            // factor. ToString uses this for hex output.
            if (index >= this.masks_.Length)
            {
                throw new IndexOutOfRangeException("Index out of bounds: " + index + "(" + description + " has " + masks_.Length + " values)");
            }
            // For DeviceInfo with word 0x1234, index 1 gives (0x1234 & 0xff00) >> 8 = 0x12.
            return (valueRaw_ & masks_[index]) >> getShift(index);
        }
        #endregion Setters and Getters

        #region Bit-Twiddling-Helpers
        /// <summary>
        /// Get the number of right bitshifts necessary to move the mask at <paramref name="index"/> to bit 0
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        private int getShift(uint index)
        {
            // Counts trailing zero bits of the mask. For example, 0xf800 gives 11 and 0x01 gives
            // 0.
            ulong mask = masks_[index];
            // A zero mask would never reach a set bit and the loop would not end, so it reports no
            // shift.
            if (mask == 0)
            {
                return 0;
            }
            int shift = 0;
            while ((mask & 0x01) == 0)
            {
                mask >>= 1;
                shift++;
            }
            return shift;
        }
        #endregion Bit-Twiddling-Helpers
    }
}
