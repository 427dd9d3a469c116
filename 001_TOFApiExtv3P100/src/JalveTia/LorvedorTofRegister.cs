/*
 * Defines the base for device registers whose raw word, up to 64 bits, packs one or more fields.
 * Each field is picked out by a bit mask and has its own description, scale factor and signedness,
 * held in parallel arrays that deriving types must fill. The indexer converts between a field's
 * scaled double and its bits. On read it masks, shifts, sign-extends within the field width if
 * signed, and multiplies by the factor. On write it range-checks, divides, encodes two's
 * complement and merges the result without touching other fields. parse and ToString are the text
 * counterparts, listing fields from highest index to lowest, and their hex forms read or set the
 * whole raw word. Equality and hashing rest only on the register address.
 */
using System;
using System.Linq;

using System.Globalization;

namespace JalveTia
{
    /// <summary>
    ///
    /// A register holding one or more values, each selected by a mask
    /// and having its own description, factor and sign.
    ///
    /// </summary>
    public abstract class LorvedorTofRegister
    {
        public const UInt16 REG_ENABLE_PASSWORD_REG_MAP_FLASH = 18551;
        public const UInt16 REG_CMD_EXEC_CLEAR_USER_REG_MAP   = 49838;
        public const UInt16 REG_CMD_EXEC_SAVE_USER_REG_MAP    = 56734;
        public const UInt16 REG_CMD_EXEC_SAVE_FACTORY         = 41334;

        /// <summary>
        /// Invalid is -1, so AGNDconfidenceThreshold gets 0 and each later name counts up by one.
        /// Inserting or reordering names shifts the numeric value of every name after that point.
        /// </summary>
        public enum RegisterName { Invalid=-1, AGNDconfidenceThreshold, AecAmpTarget, AecAvgWeight0, AecAvgWeight1, AecAvgWeight2, AecAvgWeight3, AecAvgWeight4, AecAvgWeight5, AecAvgWeight6, AecKd, AecKi, AecKp, AecTintMax, AecTintStepMax, AkfPlausibilityCheckAmpLimit, AnglePerSeg, ApplicationVersion, AxisOrientation, BootloaderStatus, BottomOpeningAngle, BottomRow, BuildDayHour, BuildMinuteSecond, BuildYearMonth, CPLDversion, CalculationTime, CalibExtReg, CalibrationCommand, CalibrationTemperature, CamHeight, CamRoll, CamTilt, CmdEnablePassword, CmdExec, CmdExecResult, ConfidencePhase180_0, ConfidencePhase270_90, ConfidencePhaseThresholdForFrameFaulty, ConfidenceThresHigh, ConfidenceThresLow, DeviceInfo, DeviceType, DistCalibGradient, DistCorrConfig, DistOffset0, DistOffset1, DistOffset2, DistOffset3, DistOffset4, DistOffset5, DistOffset6, DistOffset7, DistOffset8, DistOffset9, Eth0Gateway0, Eth0Gateway1, Eth0Ip0, Eth0Ip1, Eth0Mac0, Eth0Mac1, Eth0Mac2, Eth0Snm0, Eth0Snm1, Eth0Config, Eth0TcpCtrlPort, Eth0TcpStreamPort, Eth0UdpFrameStride, Eth0UdpStreamIp0, Eth0UdpStreamIp1, Eth0UdpStreamPort, EndColumn, EndRow, Eth0Udp2dStreamIp0, Eth0Udp2dStreamIp1, Eth0Udp2dStreamPort, FactoryHourMinute, FactoryMacAddr_1_0, FactoryMacAddr_3_2, FactoryMacAddr_5_4, FactoryMonthDay, FactoryTimezone, FactoryYear, FileCRChigh, FileCRClow, FileFlashStartAddrHigh, FileFlashStartAddrLow, FileLastPacketNr, FileSizeHigh, FileSizeLow, FileUpdateConfig, FileUpdateStatus, FilterAverageConfig, FilterBilateralConfig, FilterBilateralConfig2, FilterFrameAverageConfig, FilterGaussConfig, FilterMedianConfig, FilterSlafConfig, FirmwareInfo, FrameCounter, FrameTime, FrameRate, HardwareConfig, HdrIntegrationTimeStart, HorizontalFOV, ImageDataFormat, ImgProcConfig, IntegrationTime, IoState0, LedBoardTemp, Lim1Status, Lim2Status, LinearizationAmplitude, LinearizationPhaseShift, MacrocellCount, Madr, MainBoardTemp, MaxLedTemp, Mode0, Mode1, ModulationFrequency, PatternStepSize, PecoControlFrameTime, PecoCountIn, PecoCountOut, PecoDetectorFrameTime, PecoFlags, PecoFrameCount, PecoFrameMissing1, PecoFrameMissingLocal, PecoHeightMeasured, PecoHeightMounted, PecoHeightThreshold, PecoImgXend, PecoImgXstart, PecoImgYend, PecoImgYstart, PecoLastDeadPointsCount, PecoMinAvgMotionPts, PecoObjCurrTracking, PecoObjMaxWidth, PecoObjMinArea, PecoObjMinVisible, PecoObjMinWidth, PecoPointTimeToDie, PecoQueueLength, PecoSlaveConfig, PecoTrackerFrameTime, PoeOverride, PoeStatus, ProcessorStatus, RealWorldXcoordinate, RgbLedColor, SegAvgDistance00, SegAvgDistance01, SegAvgDistance02, SegAvgDistance03, SegAvgDistance04, SegAvgDistance05, SegAvgDistance06, SegAvgDistance07, SegAvgDistance08, SegAvgDistance09, SegAvgDistance10, SegAvgDistance11, SegAvgDistance12, SegAvgDistance13, SegAvgDistance14, SegAvgDistance15, SegAvgDistance16, SegAvgDistance17, SegAvgDistance18, SegAvgDistance19, SegAvgDistance20, SegAvgDistance21, SegAvgDistance22, SegAvgDistance23, SegAvgDistance24, SegAvgDistance25, SegAvgDistance26, SegAvgDistance27, SegAvgDistance28, SegAvgDistance29, SegAvgDistance30, SegAvgDistance31, SegError, SegMaxCountThresh, SegMaxDistance00, SegMaxDistance01, SegMaxDistance02, SegMaxDistance03, SegMaxDistance04, SegMaxDistance05, SegMaxDistance06, SegMaxDistance07, SegMaxDistance08, SegMaxDistance09, SegMaxDistance10, SegMaxDistance11, SegMaxDistance12, SegMaxDistance13, SegMaxDistance14, SegMaxDistance15, SegMaxDistance16, SegMaxDistance17, SegMaxDistance18, SegMaxDistance19, SegMaxDistance20, SegMaxDistance21, SegMaxDistance22, SegMaxDistance23, SegMaxDistance24, SegMaxDistance25, SegMaxDistance26, SegMaxDistance27, SegMaxDistance28, SegMaxDistance29, SegMaxDistance30, SegMaxDistance31, SegMinCountThresh, SegMinDistance00, SegMinDistance01, SegMinDistance02, SegMinDistance03, SegMinDistance04, SegMinDistance05, SegMinDistance06, SegMinDistance07, SegMinDistance08, SegMinDistance09, SegMinDistance10, SegMinDistance11, SegMinDistance12, SegMinDistance13, SegMinDistance14, SegMinDistance15, SegMinDistance16, SegMinDistance17, SegMinDistance18, SegMinDistance19, SegMinDistance20, SegMinDistance21, SegMinDistance22, SegMinDistance23, SegMinDistance24, SegMinDistance25, SegMinDistance26, SegMinDistance27, SegMinDistance28, SegMinDistance29, SegMinDistance30, SegMinDistance31, SegMinSlidingMedianWindowSize, SerialNrHighWord, SerialNrLowWord, StartColumn, StartRow, Status, StreamParams2D, TempCompGradient1Lim, TempCompGradient2Lim, TempCompGradient3Lim, TestConfig, TimSerialHigh, TimSerialLow, TopOpeningAngle, TopRow, TriggerDelay, UptimeHigh, UptimeLow, UserDefined0, UserDefined1, UserDefined2, UserDefined3, UserDefined4, UserDefined5, UserDefined6, UserDefined7, UserDefined8, UserDefined9, VerticalFOV, Eth0UdpConfigPort, SwitchConfig, SwitchState, SwitchThreshold1, SwitchThreshold2, HdrIntegrationTimeStop, HdrAmplitudeThreshold, TempDevMaxIllTempOffset, TempDevBusConfig0, TempDevCompConfig0, TempDevConfig0, TempDevSysStatus0, TempDevBusConfig1, TempDevCompConfig1, TempDevConfig1, TempDevSysStatus1, TempDevBusConfig2, TempDevCompConfig2, TempDevConfig2, TempDevSysStatus2, TempDevBusConfig3, TempDevCompConfig3, TempDevConfig3, TempDevSysStatus3, TempDevBusConfig4, TempDevCompConfig4, TempDevConfig4, TempDevSysStatus4, TempDevBusConfig5, TempDevCompConfig5, TempDevConfig5, TempDevSysStatus5, TempDevBusConfig6, TempDevCompConfig6, TempDevConfig6, TempDevSysStatus6, TempDevBusConfig7, TempDevCompConfig7, TempDevConfig7, TempDevSysStatus7, TempDevBusConfig8, TempDevCompConfig8, TempDevConfig8, TempDevSysStatus8, TempDevBusConfig9, TempDevCompConfig9, TempDevConfig9, TempDevSysStatus9, TempDevBusConfig10, TempDevCompConfig10, TempDevConfig10, TempDevSysStatus10, TempDevBusConfig11, TempDevCompConfig11, TempDevConfig11, TempDevSysStatus11, TempDevBusConfig12, TempDevCompConfig12, TempDevConfig12, TempDevSysStatus12, TempDevBusConfig13, TempDevCompConfig13, TempDevConfig13, TempDevSysStatus13, TempDevBusConfig14, TempDevCompConfig14, TempDevConfig14, TempDevSysStatus14, TempDevBusConfig15, TempDevCompConfig15, TempDevConfig15, TempDevSysStatus15, TempDevTemperature0, TempDevTemperature1, TempDevTemperature2, TempDevTemperature3, TempDevTemperature4, TempDevTemperature5, TempDevTemperature6, TempDevTemperature7, TempDevTemperature8, TempDevTemperature9, TempDevTemperature10, TempDevTemperature11, TempDevTemperature12, TempDevTemperature13, TempDevTemperature14, TempDevTemperature15, TempDevStatus0, TempDevStatus1, TempDevStatus2, TempDevStatus3, TempDevStatus4, TempDevStatus5, TempDevStatus6, TempDevStatus7, TempDevStatus8, TempDevStatus9, TempDevStatus10, TempDevStatus11, TempDevStatus12, TempDevStatus13, TempDevStatus14, TempDevStatus15, TempCompGradient1BaseBoard, TempCompGradient2BaseBoard, TempCompGradient3BaseBoard, BaseBoardTemp, TempCompGradient1Tim, TempCompGradient2Tim, TempCompGradient3Tim, TriggerOutDelay, CommKeepAliveTimeout, CommKeepAliveReset, AdvancedFunctions, ChipsizeColumns, ChipsizeRows, DataInterfaceType, FrameSize, ModLedEnable, ModulationFrequency0, ModulationFrequency1, NumColumns, NumRows, ReleaseDate, Seq00AmplitudeMin, Seq00DistOffset, Seq00IntegrationTime, Seq00ModulationFreq, Seq00PllSelect, Seq01AmplitudeMin, Seq01DistOffset, Seq01IntegrationTime, Seq01ModulationFreq, Seq01PllSelect, Seq02AmplitudeMin, Seq02DistOffset, Seq02IntegrationTime, Seq02ModulationFreq, Seq02PllSelect, Seq03AmplitudeMin, Seq03DistOffset, Seq03IntegrationTime, Seq03ModulationFreq, Seq03PllSelect, Seq04AmplitudeMin, Seq04DistOffset, Seq04IntegrationTime, Seq04ModulationFreq, Seq04PllSelect, Seq05AmplitudeMin, Seq05DistOffset, Seq05IntegrationTime, Seq05ModulationFreq, Seq05PllSelect, Seq06AmplitudeMin, Seq06DistOffset, Seq06IntegrationTime, Seq06ModulationFreq, Seq06PllSelect, Seq07AmplitudeMin, Seq07DistOffset, Seq07IntegrationTime, Seq07ModulationFreq, Seq07PllSelect, Seq08AmplitudeMin, Seq08DistOffset, Seq08IntegrationTime, Seq08ModulationFreq, Seq08PllSelect, Seq09AmplitudeMin, Seq09DistOffset, Seq09IntegrationTime, Seq09ModulationFreq, Seq09PllSelect, Seq10AmplitudeMin, Seq10DistOffset, Seq10IntegrationTime, Seq10ModulationFreq, Seq10PllSelect, Seq11AmplitudeMin, Seq11DistOffset, Seq11IntegrationTime, Seq11ModulationFreq, Seq11PllSelect, SequenceLength, SoftwareTrigger, StatusLedEnable, TimestampIncrement, TriggerMode, WriteWigglingDataToFlash, IOState, FilterFavConfig, FilterLavConfig, Reg02, DealiasedPhMask, SinArray0Q0Coef, SinArray0Q1Coef, SinArray0Q2Coef, SinArray0Q3Coef, SinArray0Q4Coef, SinArray0Q5Coef, CosArray0Q0Coef, CosArray0Q1Coef, CosArray0Q2Coef, CosArray0Q3Coef, CosArray0Q4Coef, CosArray0Q5Coef, SinArray1Q0Coef, SinArray1Q1Coef, SinArray1Q2Coef, SinArray1Q3Coef, SinArray1Q4Coef, SinArray1Q5Coef, CosArray1Q0Coef, CosArray1Q1Coef, CosArray1Q2Coef, CosArray1Q3Coef, CosArray1Q4Coef, CosArray1Q5Coef, EvenQuadMap, OddQuadMap, ConfigIqScale, OutputMode, PixelDataSize, IndFreqDataSel, TempSlvAddr1, TempSlvAddr2, BinningRows, BinningCols, Reg31, Reg32, Reg33, Modulation, Reg35, Threshold, Reg39, Reg3C, Reg3D, Reg3E, Reg3F, Reg40, CoeffIllum1, CoeffSensor1, CoeffIllum2, CoeffSensor2, IntgDutyCycle, Reg51, ConfidencePostScale, TempOut1, TempOut2, Reg63, RowStartEnd, ColStart, ColEnd, ReadOutDir, TgEn, Reg181, PixCntMax, Reg183, FrameSyncDelay, AecEnable };

        /// <summary>
        ///
        /// Description of each value. This array member variable has same size as masks_
        /// and factors_.
        ///
        /// </summary>
        protected string[] description_;

        /// <summary>
        ///
        /// signed_ and masks_ and factors_  have thesame size.
        /// If true, the value at this index is signed.
        ///
        /// </summary>
        protected bool[] signed_;

        /// <summary>
        ///
        /// signed_ and masks_ and factors_ have thesame size.
        /// Bit mask selecting each value within the raw register value.
        ///
        /// </summary>
        protected ulong[] masks_;

        /// <summary>
        ///
        /// arrays: signed_, masks_ and factors_ have thesame size.
        /// </summary>
        protected double[] factors_;

        /// <summary>
        ///
        /// Raw register value, up to 64 bits.
        /// </summary>
        protected ulong rawValue_;


        /// <summary>
        /// Get this register name.
        /// </summary>
        public abstract RegisterName getRegisterName();

        /// <summary>
        /// Get the address of this register.
        /// </summary>
        public abstract int getRegisterAddress();


        /// <summary>
        /// Abstract. The protected copy constructor below duplicates the four per-field arrays and
        /// the raw value for a deriving type.
        /// </summary>
        public abstract LorvedorTofRegister Clone();


        /// <summary>
        ///
        /// Default constructor with default member values.
        ///
        /// </summary>
        protected LorvedorTofRegister()
        {

        }

        /// <summary>
        ///
        /// Basic copy constructor
        /// Note: All registers must duplicate these members:
        /// description, masks, signed, factors.
        ///
        /// </summary>
        /// <param name="register"></param>
        protected LorvedorTofRegister(LorvedorTofRegister register)
        {
            // Every array is freshly allocated, so the copy and the source never share a mask,
            // factor or description array. The description array takes the length of masks_, so
            // the source's description_ must not be longer than its masks_, or Array.Copy throws.
            description_ = new string[register.masks_.Length];
            System.Array.Copy(register.description_, description_, register.description_.Length);
            masks_ = new ulong[register.masks_.Length];
            System.Array.Copy(register.masks_, masks_, register.masks_.Length);
            signed_ = new bool[register.signed_.Length];
            System.Array.Copy(register.signed_, signed_, register.signed_.Length);
            factors_ = new double[register.factors_.Length];
            System.Array.Copy(register.factors_, factors_, register.factors_.Length);

            // The raw value is copied through the source's public property. All fields therefore
            // arrive with the same bits they had in the source.
            rawValue_ = register.rawValue;
        }

        /// <summary>
        ///
        /// How many values can be hosted by this register?
        ///
        /// </summary>
        public uint nofValuesInReg
        {
            get
            {
                // The field count is taken from masks_ alone. A deriving type must assign masks_
                // before any member here runs, because the default constructor leaves every array
                // null.
                return (uint)masks_.Length;
            }
        }


        /// <summary>
        ///
        /// Register description as a string.
        ///
        /// </summary>

        public string description
        {
            get
            {
                // Joins the field descriptions in index order with single spaces, so
                // {"Low","High"} gives "Low High". This order is the reverse of getDescription()
                // and ToString.
                string desc = "";
                for (int i = 0; i < nofValuesInReg; i++)
                    desc += description_[i]+" ";
                return desc.Trim();
            }
        }
        ///
        /// Get the description of this index within the register.
        ///
        public string getDescription(uint index)
        {
            // An out-of-range index yields an empty string here, while the indexer and
            // getValueWidth throw for the same index.
            if (index >= nofValuesInReg)
                return "";
            else
                return description_[index];
        }

        ///
        /// Get the descriptions of all values within the register.
        ///
        public string getDescription()
        {
            // Builds the text from index 0 upward but prepends each entry, so the highest index
            // ends up first. This is the same order ToString writes and parse reads.
            string desc = "";
            uint charCount = 0;
            for (uint i = 0; i < nofValuesInReg; i++)
            {
                desc = getDescription(i) + " " + desc;
                // charCount is a running sum of field bit widths, not of characters. It marks
                // where the fields cross a 4-bit boundary.
                charCount = charCount + getValueWidth(i);
                // At each nibble boundary, two extra spaces go in front. For masks 0x0F (A) and
                // 0xF0 (B), both steps reach a multiple of 4, and the trimmed result is "B   A". A
                // zero-width field also counts as a boundary, since 0 % 4 is 0.
                if (charCount % 4 == 0)
                    desc = "  " + desc;
            }
            return desc.Trim();
        }

        /// <summary>
        ///
        /// The raw register value, up to 64 bits.
        ///
        /// </summary>
        public ulong rawValue
        {
            get
            {
                return rawValue_;
            }

            // The setter stores the word unchecked. Bits outside every mask are kept, and the
            // indexer ignores them on read. Only parse's hex path limits the value first, against
            // getMaxValueRaw.
            set
            {
                rawValue_ = value;
            }
        }

        /// <summary>
        ///
        /// Return number of bytes.
        ///
        /// </summary>
        public int nofBytes
        {
            get
            {
                 // All masks are ORed together to get the footprint of the whole register.
                 ulong mask = 0;
                  foreach (ulong i in masks_)
                     mask |= i;
                  if (mask == 0) return 0;
                  int bits = 0;
                  // Counts the position of the highest set bit, not the number of set bits, so
                  // unused gaps between fields still count.
                  while (mask != 0) { mask >>= 1; bits++; }

                 // Rounds bits up to whole bytes. Masks 0x0F and 0x0F00 OR to 0x0F0F, whose top
                 // bit is bit 11, so bits is 12 and the result is 2. If every mask is zero, the
                 // result is 0 through the early return.
                 return Convert.ToInt32(Math.Ceiling((double)bits / 8));
            }
        }



        /// <summary>
        ///
        /// Gets or sets the scaled value at this index of the register.
        ///
        /// </summary>
        public double this[uint index]
        {
            get
            {
                if (index >= masks_.Length)
                    throw new IndexOutOfRangeException("Index out of bounds: "
                        + index + "(" + description + " has " + masks_.Length + " values)");
                // Isolates the field's bits and moves them down to bit 0. With mask 0x0F00 and raw
                // 0x0E34, tmp becomes 0x0E, which is 14.
                ulong tmp = rawValue_ & masks_[index];
                tmp >>= getShift(index);
                if (signed_[index])
                {
                    // maxValue is the all-ones field value, such as 15 for mask 0x0F00. maxValue +
                    // 1 equals 2 to the field width only when the mask bits are contiguous.
                    var maxValue = masks_[index] >> getShift(index);
                    // Values above half the field range are negative in two's complement. For 14
                    // in a 4-bit field, the result is (16 - 14) * -factor, which is -2 * factor.
                    if (tmp > (maxValue >> 1))
                        return (maxValue + 1 - tmp) * - factors_[index];
                }
                // Unsigned fields, and signed fields in their upper non-negative half, are simply
                // scaled. For example, 14 with factor 0.5 gives 7.
                return tmp * factors_[index];
            }
            set
            {
                if (index >= masks_.Length)
                    throw new IndexOutOfRangeException("Index out of bounds: "
                        + index + "(" + description + " has " + masks_.Length + " values)");
                // The limits are in scaled units, from getMaxValue and getMinValue. They are
                // checked before the division by the factor, so an out-of-range value leaves
                // rawValue_ untouched.
                if (value > getMaxValue(index))
                    throw new ArgumentOutOfRangeException("Value "
                      + value + " too big for register " + description + ", index " + index);
                if (value < getMinValue(index))
                    throw new ArgumentOutOfRangeException("Value "
                      + value + " too small for register " + description + ", index " + index);
                // Converts the scaled value back to a count of field steps. With factor 0.1, the
                // value 2.5 becomes 25.
                value /= factors_[index];
                bool neg = value < 0;
                // Convert.ToUInt64 rounds a fractional count to the nearest integer, with halves
                // going to the even one. Only the magnitude is taken here, and the sign is
                // reapplied below.
                ulong tmp = Convert.ToUInt64(Math.Abs(value));
                // Forms the 64-bit two's complement of a negative count, so -2 becomes
                // 0xFFFFFFFFFFFFFFFE. The shift and mask below keep only the field's low bits,
                // leaving 0x0E00 for mask 0x0F00. The getter turns that back into -2.
                if (neg)
                    tmp = ulong.MaxValue - tmp + 1;
                tmp <<= getShift(index);
                tmp &= masks_[index];
                // Clears only this field's bits before ORing in the new ones. The other fields
                // sharing the word keep their values.
                rawValue_ &= ~masks_[index];
                rawValue_ |= tmp;
            }
        }

        /// <summary>
        ///
        /// User friendly set function of a register. Advantage: user does not
        /// need to deal with string splits and number conversion.
        ///
        /// </summary>
        /// <param name="value"></param>
        public void parse(string value)
        {
            if (value == null)
                throw new ArgumentNullException();


            // Trims the text and collapses runs of spaces to one, so Split yields no empty tokens.
            // Only space characters are treated as separators, so other whitespace stays inside a
            // token.
            value = value.Trim();
            while (value.Contains("  "))
                value = value.Replace("  ", " ");
            string[] tmp = value.Split(' ');
            if (nofValuesInReg == 1 && tmp.Length == 1)
            {
                if(tmp[0].StartsWith("0x"))
                {
                    // Hex Number
                    var value_to_set = Convert.ToUInt64(tmp[0], 16);
                    if (value_to_set > getMaxValueRaw())
                        throw new ArgumentOutOfRangeException("Value " + tmp[0] +
                                           " too big for register " + description);
                    this.rawValue = value_to_set;
                } else
                {
                    // Dec Number
                    this[0] = Convert.ToDouble(tmp[0]);
                }
            }
            else
            {
                // A multi-field register takes exactly one token per field, unless a single hex
                // token is given for the whole word.
                if (tmp.Length == nofValuesInReg)
                {
                    // Fields are assigned one at a time. If a later token fails to parse or is out
                    // of range, the fields already assigned keep their new values.
                    for (uint i = 0; i < tmp.Length; i++)
                    {
                        if (tmp[i].StartsWith("0x"))
                        {
                            // Token i goes to index nofValuesInReg - i - 1, so for "1 2 3" index 2
                            // gets 1 and index 0 gets 3. A hex token here is a scaled value, not
                            // raw bits: "0x10" with factor 0.5 stores a raw count of 32.
                            this[nofValuesInReg - i - 1] = Convert.ToInt64(tmp[i], 16);
                        }
                        else
                        {
                            // A decimal token is read in the current culture, the same culture
                            // ToString writes with, so text from ToString can be parsed back.
                            this[nofValuesInReg - i - 1] = Convert.ToDouble(tmp[i]);
                        }
                    }
                }
                else if(tmp.Length == 1 && tmp[0].StartsWith("0x"))
                {
                    // Hex Number
                    var value_to_set = Convert.ToUInt64(tmp[0], 16);
                    // A single hex token on a multi-field register replaces all fields at once. It
                    // is compared numerically against the OR of every mask.
                    if (value_to_set > getMaxValueRaw())
                        throw new ArgumentOutOfRangeException("Value " + tmp[0] +
                                           " too big for register " + description);
                    this.rawValue = value_to_set;
                } else
                {
                    // Any other token count, including a single decimal token for a multi-field
                    // register, is rejected. The message names the register and the expected
                    // count.
                    throw new ArgumentException(
                        "You provided " + tmp.Length +
                        " values for Register " + getRegisterName() + "." + Environment.NewLine +
                        "Please provided a hexadecimal raw value (0x...) or " + nofValuesInReg + " values.");
                }
            }



        }

        /// <summary>
        ///
        /// Returns the current values of this register as a string.
        ///
        /// </summary>
        public override string ToString()
        {
            // The empty format gives each field's default double text, in the current culture.
            return ToString("");
        }

        public string ToString(string format)
        {
            string value = "";
            uint charCount = 0;
            // A format starting with x or X prints the whole raw word in hex, ignoring fields and
            // factors. "X4" prints raw 0x0F0E as "0F0E".
            if(format.StartsWith("x") || format.StartsWith("X"))
            {
                return this.rawValue.ToString(format);
            }
            for (uint i = 0; i < nofValuesInReg; i++)
            {
                // Each field's scaled value is prepended, so the highest index is written first.
                // This is the token order parse maps back to indices.
                value = this[i].ToString(format, CultureInfo.CurrentCulture) + " " + value;
                charCount = charCount+getValueWidth(i);
                // One extra space marks each 4-bit boundary, as in getDescription(), which uses
                // two. parse collapses these repeated spaces, so the output parses back as long as
                // the format itself adds no spaces.
                if (charCount % 4 == 0)
                    value = " " + value;
            }
            return value.Trim();
        }

        ///
        /// Equalble comparision.
        ///
        public override bool Equals(Object obj)
        {
            // Only the address is compared. Two registers with different values, or of different
            // deriving types, are equal if they share an address.
            LorvedorTofRegister other = obj as LorvedorTofRegister;
            return other != null && this.getRegisterAddress() == other.getRegisterAddress();
        }


        ///
        /// Return address
        ///
        public override int GetHashCode()
        {
            // Hashing by address matches Equals, so a HashSet or Dictionary keyed by registers
            // holds at most one entry per address.
            return getRegisterAddress();
        }
        /// <summary>
        ///
        /// Returns the length of each register value in bits, ex: 0x0F gives 4
        ///
        /// </summary>
        public uint getValueWidth(uint index)
        {
            if (index >= masks_.Length)
                throw new IndexOutOfRangeException("Index out of bounds: "
                  + index + "(" + description + " has " + masks_.Length + " values)");
            // Counts the set bits in the mask, so 0x0F0 gives 4 and mask 0 gives 0. Unlike
            // nofBytes, zero gaps inside the mask do not count.
            ulong tmp = masks_[index];
            uint i = 0;
            for (; tmp != 0; tmp >>= 1)
            {
                if ((tmp & 1) > 0)
                    i++;
            }
            return i;
        }

        /// <summary>
        ///
        /// Returns the maximum value capacity by this register!
        ///
        /// </summary>
        public double getMaxValueRaw()
        {
            // ORs every field mask, so masks 0x00FF and 0xFF00 give 65535. The largest raw word
            // parse's hex paths accept is compared against this value.
            ulong ret = 0;
            for (uint index = 0; index < masks_.Length; index++)
            {
                ret |= masks_[index];
            }
            return ret;
        }


        /// <summary>
        ///
        /// Returns the maximum value capacity by this register index!
        ///
        /// </summary>
        public double getMaxValue(uint index)
        {
            if (index >= masks_.Length)
                throw new IndexOutOfRangeException("Index out of bounds: "
                  + index + "(" + description + " has " + masks_.Length + " values)");
            // The mask is shifted down to the all-ones field value. For mask 0x0F00 that is 15, so
            // an unsigned field with factor 0.5 can reach 7.5.
            ulong tmp = masks_[index] >> getShift(index);
            // A signed field's top half is negative, so its maximum is half the range. For 4 bits
            // that is 7 * factor.
            if (signed_[index])
                return (tmp >> 1) * factors_[index];
            return tmp * factors_[index];
        }


        /// <summary>
        ///
        /// Returns the minimum value capacity by this register index!
        ///
        /// </summary>
        public double getMinValue(uint index)
        {
            if (index >= masks_.Length)
                throw new IndexOutOfRangeException("Index out of bounds: "
                  + index + "(" + description + " has " + masks_.Length + " values)");
            if (signed_[index])
            {
                ulong tmp = masks_[index] >> getShift(index);
                // A signed field's minimum is one step past its maximum on the negative side. For
                // 4 bits that is -8 * factor. Unsigned fields bottom out at 0.
                return ((tmp >> 1) + 1) * -factors_[index];
            }
            return 0;
        }


        ///
        /// Returns the shift for this register index, i.e. the number of
        /// trailing zero bits of its mask. For mask 0x0800 the shift is 11.
        ///
        private int getShift(uint index)
        {
            ulong mask = masks_[index];

            // A zero mask must return early, because shifting zero never sets bit 0 and the loop
            // below would never end.
            if (mask == 0)
                return 0;

            int shift = 0;
            // Counts trailing zero bits until the lowest set mask bit reaches bit 0. For mask
            // 0x0F00 this gives 8.
            while ((mask & 1) == 0)
            {
                mask >>= 1;
                shift++;
            }
            return shift;
        }
    }


}
