/*
 * Models one device register whose fields all lie in the low 16 bits, splitting its raw value into
 * named bit fields that each carry a mask, a signed flag and a scale factor. Each constructor
 * first resolves an address, either cast straight from an int or looked up from a RegisterName,
 * where -1 is rejected with NotSupportedException. It then calls init, whose switch picks the
 * layout and whose second overload checks it, stores it in base-class members and zeroes
 * rawValue_; only then is the raw number or string applied. A static address-to-name table, built
 * and cross-checked once on first use of the type, backs the name lookups.
 */
using System;

namespace JalveTia
{    
    /// <summary>
    /// Adds this device's address map to the base register class. An instance stores one address in
    /// registerAddress_, while the field layout and raw value live in inherited members that init
    /// fills. A RegisterName that cannot be resolved fails at construction. An integer address is
    /// accepted without a check and gets whatever layout the switch in init gives it.
    /// </summary>
    public class CommonRegister : LorvedorTofRegister
    {
        /// <summary>
        /// Each member's value is a register address. The static constructor throws unless every
        /// member is reached by some RegisterName, matched by name ignoring case; Mode1 is also
        /// reached through AecEnable. Adding a member therefore needs a matching RegisterName. The
        /// values have gaps, for example 0x058 to 0x05e and 0x0cb to 0x0cf, and casting an int in
        /// such a gap still yields an enum value that no member names.
        /// </summary>
        public enum RegisterAddress
        {
            Mode0                           = 0x001,    ///< Mode register for operating modes, 3x debug inputs/outputs
            Madr                            = 0x002,    ///< 16 bit output register
            Status                          = 0x003,    ///< Status register
            ImageDataFormat                 = 0x004,    ///< Image data register
            IntegrationTime                 = 0x005,    ///< LED pulse width (integration time)
            DeviceType                      = 0x006,    ///< Device identification
            DeviceInfo                      = 0x007,    ///< PCB revision of Tof-Main board
            FirmwareInfo                    = 0x008,    ///< Version of loaded firmware
            ModulationFrequency             = 0x009,    ///< Set through flash
            FrameRate                       = 0x00a,    ///< Set through flash
            HardwareConfig                  = 0x00b,    ///< TOF hardware configuration bits
            /// <summary>
            /// Each half of the serial number is a separate register with the default full-width
            /// unsigned layout, and nothing in this class joins the two words. The same holds for
            /// the Uptime, TimSerial and File size, address and CRC Low/High pairs.
            /// </summary>
            SerialNrLowWord                 = 0x00c,    ///< Serial number low WORD
            SerialNrHighWord                = 0x00d,    ///< Serial number high WORD
            FrameCounter                    = 0x00e,    ///< Number of captured frames
            CalibrationCommand              = 0x00f,    ///< Calibration control register
            ConfidenceThresLow              = 0x010,    ///< Lower boundary of the confidence band
            ConfidenceThresHigh             = 0x011,    ///< Upper boundary for confidence band
            StartRow                        = 0x012,
            EndRow                          = 0x013,
            StartColumn                     = 0x014,
            EndColumn                       = 0x015,
            CamHeight                       = 0x016,    ///< for real world transformation only
            CamRoll                         = 0x017,    ///< for real world transformation only
            CamTilt                         = 0x018,    ///< for real world transformation only
            Mode1                           = 0x019,    ///< Additional configuration register
            CalculationTime                 = 0x01a,    ///< Time the last distance calculation took
            LedBoardTemp                    = 0x01b,    ///< Temperature of LED PCB - negative values as Celsius/100
            MainBoardTemp                   = 0x01c,    ///< Temperature of Main PCB - negative values as Celsius/100
            LinearizationAmplitude          = 0x01d,
            LinearizationPhaseShift         = 0x01e,
            FrameTime                       = 0x01f,    ///< Measured time between frame pulses
            RealWorldXcoordinate            = 0x020,    ///< Only for debugging
            CalibExtReg                     = 0x021,    ///< Returns additional information
            CmdEnablePassword               = 0x022,    ///< Enable password protected commands
            AGNDconfidenceThreshold         = 0x023,
            MaxLedTemp                      = 0x024,    ///< Temperature threshold to trigger slowdown of LEDs
            PatternStepSize                 = 0x025,
            HorizontalFOV                   = 0x026,    ///< Horizontal Field of View /factory setting
            VerticalFOV                     = 0x027,    ///< Vertical Field of View /factory setting
            ConfidencePhase270_90           = 0x028,
            ConfidencePhase180_0            = 0x029,
            ConfidencePhaseThresholdForFrameFaulty = 0x02a,
            TriggerDelay                    = 0x02b,    ///< Delay after trigger in multiple of 5 us
            BootloaderStatus                = 0x02c,
            TempCompGradient1Lim            = 0x02d,
            ApplicationVersion              = 0x02e,
            DistCalibGradient               = 0x02f,
            TempCompGradient2Lim            = 0x030,
            CalibrationTemperature          = 0x031,
            CPLDversion                     = 0x032,
            CmdExec                         = 0x033,    ///< Command interpreter register for password protected commands
            CmdExecResult                   = 0x034,
            /// <summary>
            /// These three registers and Eth0Mac0 to Eth0Mac2 share one layout in init: a field
            /// named LowWord over bits 0–7 and a field named HighWord over bits 8–15, so each
            /// register holds two byte-wide fields.
            /// </summary>
            FactoryMacAddr_5_4              = 0x035,
            FactoryMacAddr_3_2              = 0x036,
            FactoryMacAddr_1_0              = 0x037,
            FactoryYear                     = 0x038,
            FactoryMonthDay                 = 0x039,
            FactoryHourMinute               = 0x03a,
            FactoryTimezone                 = 0x03b,
            TempCompGradient3Lim            = 0x03c,
            BuildYearMonth                  = 0x03d,
            BuildDayHour                    = 0x03e,
            BuildMinuteSecond               = 0x03f,
            UptimeLow                       = 0x040,    ///< Counter starts when card is powered on. Not resetted by reboot.
            UptimeHigh                      = 0x041,    ///< Counter starts when card is powered on. Not resetted by reboot.
            AkfPlausibilityCheckAmpLimit    = 0x042,
            TimSerialLow                    = 0x043,    ///< Reads serial number low-word of Tof Illumination Module (TIM)
            TimSerialHigh                   = 0x044,    ///< Reads serial number high-word of Tof Illumination Module (TIM)
            AxisOrientation                 = 0x045,
            ProcessorStatus                 = 0x046,    ///< CPU load and temperature
            RgbLedColor                     = 0x047,
            Lim1Status                      = 0x048,    ///< Status bitfield of LIM1 module
            Lim2Status                      = 0x049,    ///< Status bitfield of LIM2 module
            TempCompGradient1Tim            = 0x04a,
            TempCompGradient2Tim            = 0x04b,
            TempCompGradient3Tim            = 0x04c,
            TriggerOutDelay                 = 0x04d,    ///< Delay until an output is triggered in multiple of 5 us
            CommKeepAliveTimeout            = 0x04e,
            CommKeepAliveReset              = 0x04f,    ///< Apply factory defaults, restart LEDs and kill external script
            MacrocellCount                  = 0x050,

            TopOpeningAngle                 = 0x051,
            TopRow                          = 0x052,
            BottomOpeningAngle              = 0x053,
            BottomRow                       = 0x054,
            SegMinCountThresh               = 0x055,    ///< Remove single random distances before finding minimum distances
            SegMaxCountThresh               = 0x056,    ///< Remove random distances before finding maximum distances
            SegMinSlidingMedianWindowSize   = 0x057,    ///< Sliding median filter of consecutive pixels in a macrocell
            /// <summary>
            /// No member uses addresses 0x058 to 0x05e. An int in that range still constructs
            /// through the int constructors and falls to the default layout.
            /// </summary>
            SegError                        = 0x05f,    ///< Read sector error code
            /// <summary>
            /// SegMinDistanceNN sits at 0x060 + NN, so NN = 31 lands on 0x07f. The SegMax and
            /// SegAvg blocks repeat this pattern from 0x080 and 0x0a0, 32 slots each. None of the
            /// three blocks has a case in init, so every slot uses the default layout.
            /// </summary>
            SegMinDistance00                = 0x060,
            SegMinDistance01                = 0x061,
            SegMinDistance02                = 0x062,
            SegMinDistance03                = 0x063,
            SegMinDistance04                = 0x064,
            SegMinDistance05                = 0x065,
            SegMinDistance06                = 0x066,
            SegMinDistance07                = 0x067,
            SegMinDistance08                = 0x068,
            SegMinDistance09                = 0x069,
            SegMinDistance10                = 0x06a,
            SegMinDistance11                = 0x06b,
            SegMinDistance12                = 0x06c,
            SegMinDistance13                = 0x06d,
            SegMinDistance14                = 0x06e,
            SegMinDistance15                = 0x06f,
            SegMinDistance16                = 0x070,
            SegMinDistance17                = 0x071,
            SegMinDistance18                = 0x072,
            SegMinDistance19                = 0x073,
            SegMinDistance20                = 0x074,
            SegMinDistance21                = 0x075,
            SegMinDistance22                = 0x076,
            SegMinDistance23                = 0x077,
            SegMinDistance24                = 0x078,
            SegMinDistance25                = 0x079,
            SegMinDistance26                = 0x07a,
            SegMinDistance27                = 0x07b,
            SegMinDistance28                = 0x07c,
            SegMinDistance29                = 0x07d,
            SegMinDistance30                = 0x07e,
            SegMinDistance31                = 0x07f,
            SegMaxDistance00                = 0x080,
            SegMaxDistance01                = 0x081,
            SegMaxDistance02                = 0x082,
            SegMaxDistance03                = 0x083,
            SegMaxDistance04                = 0x084,
            SegMaxDistance05                = 0x085,
            SegMaxDistance06                = 0x086,
            SegMaxDistance07                = 0x087,
            SegMaxDistance08                = 0x088,
            SegMaxDistance09                = 0x089,
            SegMaxDistance10                = 0x08a,
            SegMaxDistance11                = 0x08b,
            SegMaxDistance12                = 0x08c,
            SegMaxDistance13                = 0x08d,
            SegMaxDistance14                = 0x08e,
            SegMaxDistance15                = 0x08f,
            SegMaxDistance16                = 0x090,
            SegMaxDistance17                = 0x091,
            SegMaxDistance18                = 0x092,
            SegMaxDistance19                = 0x093,
            SegMaxDistance20                = 0x094,
            SegMaxDistance21                = 0x095,
            SegMaxDistance22                = 0x096,
            SegMaxDistance23                = 0x097,
            SegMaxDistance24                = 0x098,
            SegMaxDistance25                = 0x099,
            SegMaxDistance26                = 0x09a,
            SegMaxDistance27                = 0x09b,
            SegMaxDistance28                = 0x09c,
            SegMaxDistance29                = 0x09d,
            SegMaxDistance30                = 0x09e,
            SegMaxDistance31                = 0x09f,
            SegAvgDistance00                = 0x0a0,
            SegAvgDistance01                = 0x0a1,
            SegAvgDistance02                = 0x0a2,
            SegAvgDistance03                = 0x0a3,
            SegAvgDistance04                = 0x0a4,
            SegAvgDistance05                = 0x0a5,
            SegAvgDistance06                = 0x0a6,
            SegAvgDistance07                = 0x0a7,
            SegAvgDistance08                = 0x0a8,
            SegAvgDistance09                = 0x0a9,
            SegAvgDistance10                = 0x0aa,
            SegAvgDistance11                = 0x0ab,
            SegAvgDistance12                = 0x0ac,
            SegAvgDistance13                = 0x0ad,
            SegAvgDistance14                = 0x0ae,
            SegAvgDistance15                = 0x0af,
            SegAvgDistance16                = 0x0b0,
            SegAvgDistance17                = 0x0b1,
            SegAvgDistance18                = 0x0b2,
            SegAvgDistance19                = 0x0b3,
            SegAvgDistance20                = 0x0b4,
            SegAvgDistance21                = 0x0b5,
            SegAvgDistance22                = 0x0b6,
            SegAvgDistance23                = 0x0b7,
            SegAvgDistance24                = 0x0b8,
            SegAvgDistance25                = 0x0b9,
            SegAvgDistance26                = 0x0ba,
            SegAvgDistance27                = 0x0bb,
            SegAvgDistance28                = 0x0bc,
            SegAvgDistance29                = 0x0bd,
            SegAvgDistance30                = 0x0be,
            SegAvgDistance31                = 0x0bf,

            /// <summary>
            /// AnglePerSeg has no case in init, so it is a single unsigned field with factor 1.0.
            /// </summary>
            AnglePerSeg                     = 0x0c0,

            /// <summary>
            /// These ten offsets sit at 0x0c1 to 0x0ca. init marks each one signed with factor 1.0,
            /// while most single-field registers are unsigned.
            /// </summary>
            DistOffset0                     = 0x0c1,
            DistOffset1                     = 0x0c2,
            DistOffset2                     = 0x0c3,
            DistOffset3                     = 0x0c4,
            DistOffset4                     = 0x0c5,
            DistOffset5                     = 0x0c6,
            DistOffset6                     = 0x0c7,
            DistOffset7                     = 0x0c8,
            DistOffset8                     = 0x0c9,
            DistOffset9                     = 0x0ca,

            IoState0                        = 0x0d0,    ///< Flash trigger-in / trigger-out, ?LED?, FAN
            StreamParams2D                  = 0x0e0,    ///< 2D video stream control

            /// <summary>
            /// These ten registers at 0x100 to 0x109 have no case in init, so each keeps the full
            /// 16-bit unsigned layout with factor 1.0.
            /// </summary>
            UserDefined0                    = 0x100,
            UserDefined1                    = 0x101,
            UserDefined2                    = 0x102,
            UserDefined3                    = 0x103,
            UserDefined4                    = 0x104,
            UserDefined5                    = 0x105,
            UserDefined6                    = 0x106,
            UserDefined7                    = 0x107,
            UserDefined8                    = 0x108,
            UserDefined9                    = 0x109,

            /// <summary>
            /// For each of the Lim, Tim and BaseBoard sets, init gives gradient 1 a signed layout
            /// with factor 1e-3 and gradient 2 a signed layout with factor 1e-4. Gradient 3 of each
            /// set has no case, so it stays unsigned with factor 1.0.
            /// </summary>
            TempCompGradient1BaseBoard      = 0x10a,
            TempCompGradient2BaseBoard      = 0x10b,
            TempCompGradient3BaseBoard      = 0x10c,
            BaseBoardTemp                   = 0x10d,
                
            /// <summary>
            /// These seven registers sit at 0x1a9 to 0x1af. Each one shares the four-nibble Area
            /// layout set up further down in init.
            /// </summary>
            AecAvgWeight0                   = 0x1a9,
            AecAvgWeight1                   = 0x1aa,
            AecAvgWeight2                   = 0x1ab,
            AecAvgWeight3                   = 0x1ac,
            AecAvgWeight4                   = 0x1ad,
            AecAvgWeight5                   = 0x1ae,
            AecAvgWeight6                   = 0x1af,
            AecAmpTarget                    = 0x1b0,
            AecTintStepMax                  = 0x1b1,
            AecTintMax                      = 0x1b2,
            AecKp                           = 0x1b3,
            AecKi                           = 0x1b4,
            AecKd                           = 0x1b5,

            PecoHeightThreshold             = 0x1b6,
            PecoCountIn                     = 0x1b7,
            PecoCountOut                    = 0x1b8,
            PecoHeightMounted               = 0x1b9,
            PecoHeightMeasured              = 0x1ba,
            PecoFlags                       = 0x1bb, 
            PecoPointTimeToDie              = 0x1bc,
            PecoObjMinVisible               = 0x1bd,
            PecoObjMinWidth                 = 0x1be,
            PecoObjMinArea                  = 0x1bf,
            
            TestConfig                      = 0x1c0,

            /// <summary>
            /// The file update size, flash start address and CRC are each spread over a Low and a
            /// High register, and every half is handled on its own with the default layout.
            /// </summary>
            FileUpdateConfig                = 0x1d0,
            FileUpdateStatus                = 0x1d1,
            FileSizeLow                     = 0x1d2,
            FileSizeHigh                    = 0x1d3,
            FileFlashStartAddrLow           = 0x1d4,
            FileFlashStartAddrHigh          = 0x1d5,
            FileCRClow                      = 0x1d6,
            FileCRChigh                     = 0x1d7,
            FileLastPacketNr                = 0x1d8,

            /// <summary>
            /// Of the filter registers below, only the Average, Gauss and Bilateral configs get
            /// multi-field layouts in init. FilterMedianConfig, FilterSlafConfig,
            /// FilterBilateralConfig2 and FilterFrameAverageConfig fall to the default.
            /// </summary>
            ImgProcConfig                   = 0x1e0,
            FilterMedianConfig              = 0x1e1,
            FilterAverageConfig             = 0x1e2,
            FilterGaussConfig               = 0x1e3,
            FilterBilateralConfig           = 0x1e4,
            FilterSlafConfig                = 0x1e5,
            FilterBilateralConfig2          = 0x1e6,
            FilterFrameAverageConfig        = 0x1e7,

            PecoObjCurrTracking             = 0x230,
            PecoLastDeadPointsCount         = 0x231,
            PecoImgXstart                   = 0x232,
            PecoImgXend                     = 0x233,
            PecoImgYstart                   = 0x234,
            PecoImgYend                     = 0x235,
            PecoSlaveConfig                 = 0x236,
            PecoFrameCount                  = 0x237,
            PecoQueueLength                 = 0x238,
            PecoDetectorFrameTime           = 0x239,
            PecoControlFrameTime            = 0x23A,
            PecoTrackerFrameTime            = 0x23B,
            PecoFrameMissingLocal           = 0x23C,
            PecoFrameMissing1               = 0x23D,
            PecoMinAvgMotionPts             = 0x23E,
            PecoObjMaxWidth                 = 0x23F,

            Eth0Config                      = 0x240,    ///< Config of ETH_0-DHCP, UDP, Packetfiltering, TCP-Stream
            Eth0Mac2                        = 0x241,    ///< ETH_0-MAC-5-4
            Eth0Mac1                        = 0x242,    ///< ETH_0-MAC-3-2
            Eth0Mac0                        = 0x243,    ///< ETH_0-MAC-1-0
            Eth0Ip0                         = 0x244,    ///< Write only
            Eth0Ip1                         = 0x245,    ///< Write only
            Eth0Snm0                        = 0x246,    ///< Write only
            Eth0Snm1                        = 0x247,    ///< Write only
            Eth0Gateway0                    = 0x248,    ///< Write only
            Eth0Gateway1                    = 0x249,    ///< Write only
            Eth0TcpStreamPort               = 0x24a,    ///< Port for unreliable TCP communication
            Eth0TcpCtrlPort                 = 0x24b,    ///< Port for control of TCP port
            Eth0UdpStreamIp0                = 0x24c,    ///< Write only
            Eth0UdpStreamIp1                = 0x24d,    ///< Write only
            Eth0UdpStreamPort               = 0x24e,    ///< Port for unreliable UDP communication
            Eth0UdpFrameStride              = 0x24f,    ///< Generate multiple UDP packages from one frame

            PoeStatus                       = 0x250,    ///< Provide input power status
            PoeOverride                     = 0x251,    ///< Override PoE limiter

            Eth0Udp2dStreamIp0              = 0x252,    ///< Write only
            Eth0Udp2dStreamIp1              = 0x253,    ///< Write only
            Eth0Udp2dStreamPort             = 0x254,    ///< Port for unreliable UDP communication
            Eth0UdpConfigPort               = 0x255,    ///< Port for unreliable UDP communication

            SwitchConfig                    = 0x260,    ///< Specifies functionality of digital switches
            SwitchState                     = 0x261,    ///< Read value of analog/digital input
            SwitchThreshold1                = 0x262,    ///< Digital threshold 1 for analog input reading (SwitchState)
            SwitchThreshold2                = 0x263,    ///< Digital threshold 2 for analog input reading (SwitchState)

            HdrIntegrationTimeStart         = 0x270,
            HdrIntegrationTimeStop          = 0x271,
            HdrAmplitudeThreshold           = 0x272,

            DistCorrConfig                  = 0x280,
            /// <summary>
            /// This register shares the signed 0.01 layout that init gives to the board
            /// temperatures and the TempDevTemperature registers.
            /// </summary>
            TempDevMaxIllTempOffset         = 0x28F,

            /// <summary>
            /// Temperature device N owns four consecutive addresses starting at 0x290 + 4N, in the
            /// order bus config, compensation config, config and system status. For N = 10 the
            /// block starts at 0x2B8, and for N = 15 at 0x2CC. init gives these four layouts only
            /// for N = 0 to 9, so devices 10 to 15 use the default single-field layout.
            /// </summary>
            TempDevBusConfig0               = 0x290,
            TempDevCompConfig0              = 0x291,
            TempDevConfig0                  = 0x292,
            TempDevSysStatus0               = 0x293,
            TempDevBusConfig1               = 0x294,
            TempDevCompConfig1              = 0x295,
            TempDevConfig1                  = 0x296,
            TempDevSysStatus1               = 0x297,
            TempDevBusConfig2               = 0x298,
            TempDevCompConfig2              = 0x299,
            TempDevConfig2                  = 0x29A,
            TempDevSysStatus2               = 0x29B,
            TempDevBusConfig3               = 0x29C,
            TempDevCompConfig3              = 0x29D,
            TempDevConfig3                  = 0x29E,
            TempDevSysStatus3               = 0x29F,
            TempDevBusConfig4               = 0x2A0,
            TempDevCompConfig4              = 0x2A1,
            TempDevConfig4                  = 0x2A2,
            TempDevSysStatus4               = 0x2A3,
            TempDevBusConfig5               = 0x2A4,
            TempDevCompConfig5              = 0x2A5,
            TempDevConfig5                  = 0x2A6,
            TempDevSysStatus5               = 0x2A7,
            TempDevBusConfig6               = 0x2A8,
            TempDevCompConfig6              = 0x2A9,
            TempDevConfig6                  = 0x2AA,
            TempDevSysStatus6               = 0x2AB,
            TempDevBusConfig7               = 0x2AC,
            TempDevCompConfig7              = 0x2AD,
            TempDevConfig7                  = 0x2AE,
            TempDevSysStatus7               = 0x2AF,
            TempDevBusConfig8               = 0x2B0,
            TempDevCompConfig8              = 0x2B1,
            TempDevConfig8                  = 0x2B2,
            TempDevSysStatus8               = 0x2B3,
            TempDevBusConfig9               = 0x2B4,
            TempDevCompConfig9              = 0x2B5,
            TempDevConfig9                  = 0x2B6,
            TempDevSysStatus9               = 0x2B7,

            TempDevBusConfig10              = 0x2B8,
            TempDevCompConfig10             = 0x2B9,
            TempDevConfig10                 = 0x2BA,
            TempDevSysStatus10              = 0x2BB,
            TempDevBusConfig11              = 0x2BC,
            TempDevCompConfig11             = 0x2BD,
            TempDevConfig11                 = 0x2BE,
            TempDevSysStatus11              = 0x2BF,
            TempDevBusConfig12              = 0x2C0,
            TempDevCompConfig12             = 0x2C1,
            TempDevConfig12                 = 0x2C2,
            TempDevSysStatus12              = 0x2C3,
            TempDevBusConfig13              = 0x2C4,
            TempDevCompConfig13             = 0x2C5,
            TempDevConfig13                 = 0x2C6,
            TempDevSysStatus13              = 0x2C7,
            TempDevBusConfig14              = 0x2C8,
            TempDevCompConfig14             = 0x2C9,
            TempDevConfig14                 = 0x2CA,
            TempDevSysStatus14              = 0x2CB,
            TempDevBusConfig15              = 0x2CC,
            TempDevCompConfig15             = 0x2CD,
            TempDevConfig15                 = 0x2CE,
            TempDevSysStatus15              = 0x2CF,

            /// <summary>
            /// TempDevTemperatureN sits at 0x2D0 + N, and all sixteen take the signed 0.01 layout
            /// in init.
            /// </summary>
            TempDevTemperature0             = 0x2D0,
            TempDevTemperature1             = 0x2D1,
            TempDevTemperature2             = 0x2D2,
            TempDevTemperature3             = 0x2D3,
            TempDevTemperature4             = 0x2D4,
            TempDevTemperature5             = 0x2D5,
            TempDevTemperature6             = 0x2D6,
            TempDevTemperature7             = 0x2D7,
            TempDevTemperature8             = 0x2D8,
            TempDevTemperature9             = 0x2D9,
            TempDevTemperature10            = 0x2DA,
            TempDevTemperature11            = 0x2DB,
            TempDevTemperature12            = 0x2DC,
            TempDevTemperature13            = 0x2DD,
            TempDevTemperature14            = 0x2DE,
            TempDevTemperature15            = 0x2DF,

            /// <summary>
            /// TempDevStatusN sits at 0x2E0 + N. None has a case in init, so each uses the default
            /// layout.
            /// </summary>
            TempDevStatus0                  = 0x2E0,
            TempDevStatus1                  = 0x2E1,
            TempDevStatus2                  = 0x2E2,
            TempDevStatus3                  = 0x2E3,
            TempDevStatus4                  = 0x2E4,
            TempDevStatus5                  = 0x2E5,
            TempDevStatus6                  = 0x2E6,
            TempDevStatus7                  = 0x2E7,
            TempDevStatus8                  = 0x2E8,
            TempDevStatus9                  = 0x2E9,
            TempDevStatus10                 = 0x2EA,
            TempDevStatus11                 = 0x2EB,
            TempDevStatus12                 = 0x2EC,
            TempDevStatus13                 = 0x2ED,
            TempDevStatus14                 = 0x2EE,
            TempDevStatus15                 = 0x2EF,
        }


        /// <summary>
        /// Only init and the copy constructor set this field. When the object was built from an
        /// unchecked int, it may hold a value that no enum member names, and getRegisterName() then
        /// returns RegisterName.Invalid.
        /// </summary>
        RegisterAddress registerAddress_;

        /// <summary>
        /// Clone relies on this constructor. base(register) receives the source first, then the
        /// address is taken over, because only this class knows about registerAddress_.
        /// </summary>
        protected CommonRegister(CommonRegister register) : base(register)
        {            
            registerAddress_ = register.registerAddress_;
        }

        /// <summary>
        /// The address is not range-checked: for example 0x058 has no member, so it falls to the
        /// default layout and is named "88" by ToString. The value is assigned after init, because
        /// init resets rawValue_ to 0. This constructor applies no mask to the value.
        /// </summary>
        public CommonRegister(int registerAddress, ulong value)
        {
            init((RegisterAddress)registerAddress);
            rawValue_ = value;
        }

        public CommonRegister(RegisterName registerName, ulong value)
        {
            // registerNameToRegisterAddress returns -1 for a name it cannot resolve, and the cast
            // keeps -1. The check below turns it into NotSupportedException before any layout is
            // stored.
            RegisterAddress registerAddress = (RegisterAddress)registerNameToRegisterAddress(registerName);
            if ((int)registerAddress == -1)
                throw new NotSupportedException("Register " + registerName + " is not supported by this device");

            // init has to run first: it zeroes rawValue_, so a value assigned before it would be
            // lost.
            init(registerAddress);
            rawValue_ = value;
        }

        /// <summary>
        /// As with the numeric form, the address is not checked. parse runs after init, so whatever
        /// it writes is not wiped by the reset of rawValue_ inside init.
        /// </summary>
        public CommonRegister(int registerAddress, string value)
        {
            init((RegisterAddress)registerAddress);
            parse(value);
        }

        public CommonRegister(RegisterName registerName, string value)
        {
            RegisterAddress registerAddress = (RegisterAddress)registerNameToRegisterAddress(registerName);
            if ((int)registerAddress == -1)
                throw new NotSupportedException("Register " + registerName + " is not supported by this device");

            init(registerAddress);
            parse(value);
        }

        /// <summary>
        /// The raw value is left at the 0 that init sets.
        /// </summary>
        public CommonRegister(RegisterName registerName)
        {
            RegisterAddress registerAddress = (RegisterAddress)registerNameToRegisterAddress(registerName);
            if ((int)registerAddress == -1)
                throw new NotSupportedException("Register " + registerName + " is not supported by this device");

            init(registerAddress);
        }

        /// <summary>
        /// The address is not checked and the raw value stays 0. isSupported(int) lets a caller
        /// test the address beforehand.
        /// </summary>
        public CommonRegister(int registerAddress)
        {
            init((RegisterAddress)registerAddress);
        }

        /// <summary>
        /// Builds the copy through the protected copy constructor, so it keeps this address and
        /// whatever state base(register) carries over. The result is typed as the base register
        /// class.
        /// </summary>
        public override LorvedorTofRegister Clone()
        {
            return new CommonRegister(this);
        }

        /// <summary>
        /// Chooses the bit-field layout for an address and passes four parallel arrays, one entry
        /// per field: names, masks, signed flags and factors. Fields named x mark bits without a
        /// meaningful name. Any address without a case, including ints with no enum member, gets
        /// the default below. Adding a case means keeping all four arrays the same length, or the
        /// second init throws.
        /// </summary>
        private void init(RegisterAddress ra)
        {
            switch (ra)
            {
                // Sixteen one-bit masks from 0x1 to 0x8000 cover bits 0 to 15. Six of them are
                // named, from VideoMode at bit 0 to RunBootloader at bit 8; the rest are x.
                case RegisterAddress.Mode0:                         init(ra, new[] { "VideoMode", "x", "Sleep", "PowerDown", "SoftwareTrigger", "x", "ClearStatus", "x", "RunBootloader", "x", "x", "x", "x", "x", "x", "x" },
                                                                         new[] { 0x1ul, 0x2ul, 0x4ul, 0x8ul, 0x10ul, 0x20ul, 0x40ul, 0x80ul, 0x100ul, 0x200ul, 0x400ul, 0x800ul, 0x1000ul, 0x2000ul, 0x4000ul, 0x8000ul },
                                                                         new[] { false, false, false, false, false, false, false, false, false, false, false, false, false, false, false, false },
                                                                         new[] { 1.0, 1.0, 1.0, 1.0, 1.0, 1.0, 1.0, 1.0, 1.0, 1.0, 1.0, 1.0, 1.0, 1.0, 1.0, 1.0 }); break;
                // Fifteen named one-bit flags are followed by x for bit 15. For example, raw
                // 0x0201 has BootloaderMode (bit 0) and LedOverTemp (bit 9) set.
                case RegisterAddress.Status:                        init(ra, new[] { "BootloaderMode", "FrameReady", "OngoingCalib", "LedTempSensorError", "MainTempSensorError", "CalibrationError", "LoadedFactoryRegMap", "WDogRegMapRecovered", "PrevFwVersionRestored", "LedOverTemp", "PoeLimitedOp", "LimError", "FrameFaulty", "RgbStreamError", "BaseTempSensorError", "x" },
                                                                         new[] { 0x1ul, 0x2ul, 0x4ul, 0x8ul, 0x10ul, 0x20ul, 0x40ul, 0x80ul, 0x100ul, 0x200ul, 0x400ul, 0x800ul, 0x1000ul, 0x2000ul, 0x4000ul, 0x8000ul },
                                                                         new[] { false, false, false, false, false, false, false, false, false, false, false, false, false, false, false, false },
                                                                         new[] { 1.0, 1.0, 1.0, 1.0, 1.0, 1.0, 1.0, 1.0, 1.0, 1.0, 1.0, 1.0, 1.0, 1.0, 1.0, 1.0 }); break;
                // Three flags occupy bits 0–2, then Format covers the eight bits 3–10 (0x7f8), and
                // bits 11–15 belong to no field. For raw 0x0015, LsbFirst and Progressive are set
                // and the Format bits hold 0x010, which is 2 when counted from bit 3.
                case RegisterAddress.ImageDataFormat:               init(ra, new[] { "LsbFirst", "Unsigned", "Progressive", "Format" },
                                                                         new[] { 0x1ul, 0x2ul, 0x4ul, 0x7f8ul },
                                                                         new[] { false, false, false, false },
                                                                         new[] { 1.0, 1.0, 1.0, 1.0 }); break;
                // One unsigned 16-bit field carries factor 0.01, so a raw count of 2000 times 0.01
                // gives 20.00.
                case RegisterAddress.ModulationFrequency:           init(ra, new[] { ra.ToString() },
                                                                         new[] { 0xfffful },
                                                                         new[] { false },
                                                                         new[] { 0.01 }); break;
                // CmdCode takes the low byte (0–255), bit 8 is x and bit 9 is ImgOutput. Bits
                // 10–15 belong to no field.
                case RegisterAddress.CalibrationCommand:            init(ra, new[] { "CmdCode", "x", "ImgOutput" },
                                                                         new[] { 0xfful, 0x100ul, 0x200ul },
                                                                         new[] { false, false, false },
                                                                         new[] { 1.0, 1.0, 1.0 }); break;
                // All these temperature registers share one layout: a single signed full-width
                // field with factor 0.01. For example, a raw reading of 2345 times 0.01 gives
                // 23.45, and the signed flag marks the field as able to hold negative readings.
                case RegisterAddress.LedBoardTemp:
                case RegisterAddress.MainBoardTemp:
                case RegisterAddress.BaseBoardTemp:
                case RegisterAddress.TempDevMaxIllTempOffset:
                case RegisterAddress.TempDevTemperature0:
                case RegisterAddress.TempDevTemperature1:
                case RegisterAddress.TempDevTemperature2:
                case RegisterAddress.TempDevTemperature3:
                case RegisterAddress.TempDevTemperature4:
                case RegisterAddress.TempDevTemperature5:
                case RegisterAddress.TempDevTemperature6:
                case RegisterAddress.TempDevTemperature7:
                case RegisterAddress.TempDevTemperature8:
                case RegisterAddress.TempDevTemperature9:
                case RegisterAddress.TempDevTemperature10:
                case RegisterAddress.TempDevTemperature11:
                case RegisterAddress.TempDevTemperature12:
                case RegisterAddress.TempDevTemperature13:
                case RegisterAddress.TempDevTemperature14:
                case RegisterAddress.TempDevTemperature15:          init(ra, new[] { ra.ToString() },
                                                                         new[] { 0xfffful },
                                                                         new[] { true },
                                                                         new[] { 0.01 }); break;
                // PCBrevision is the low byte and BOMrevision the high byte. For raw 0x0203,
                // PCBrevision is 3 and the BOMrevision bits hold 0x0200, which is 2 counted from
                // bit 8.
                case RegisterAddress.DeviceInfo:                    init(ra, new[] { "PCBrevision", "BOMrevision" },
                                                                         new[] { 0xfful, 0xff00ul },
                                                                         new[] { false, false },
                                                                         new[] { 1.0, 1.0 }); break;
                // The firmware and CPLD versions share this packing: NonFunctional in bits 0–5,
                // Minor in bits 6–10 and Major in bits 11–15. For raw 0x0843, NonFunctional holds
                // 3, Minor holds 1 and Major holds 1.
                case RegisterAddress.FirmwareInfo:
                case RegisterAddress.CPLDversion:                   init(ra, new[] { "NonFunctional", "Minor", "Major" },
                                                                         new[] { 0x3ful, 0x7c0ul, 0xf800ul },
                                                                         new[] { false, false, false },
                                                                         new[] { 1.0, 1.0, 1.0 }); break;
                // Bit 3 (mask 0x8) is named AEC. registerNameToRegisterAddress maps AecEnable to
                // this register.
                case RegisterAddress.Mode1:                         init(ra, new[] { "Macrocell", "OHD", "HDR", "AEC", "UARTout", "x", "x", "MinMax", "NoAliveLed", "x", "CalibFloorLevel", "MinMaxMedian", "x", "x", "x", "x" },
                                                                         new[] { 0x1ul, 0x2ul, 0x4ul, 0x8ul, 0x10ul, 0x20ul, 0x40ul, 0x80ul, 0x100ul, 0x200ul, 0x400ul, 0x800ul, 0x1000ul, 0x2000ul, 0x4000ul, 0x8000ul },
                                                                         new[] { false, false, false, false, false, false, false, false, false, false, false, false, false, false, false, false },
                                                                         new[] { 1.0, 1.0, 1.0, 1.0, 1.0, 1.0, 1.0, 1.0, 1.0, 1.0, 1.0, 1.0, 1.0, 1.0, 1.0, 1.0 }); break;
                // This is one unsigned field with factor 0.01, so a raw 150 gives 1.50.
                case RegisterAddress.CalculationTime:               init(ra, new[] { ra.ToString() },
                                                                         new[] { 0xfffful },
                                                                         new[] { false },
                                                                         new[] { 0.01 }); break;
                // This is one unsigned field with factor 1e-4, so a raw 12345 gives 1.2345.
                case RegisterAddress.LinearizationAmplitude:        init(ra, new[] { ra.ToString() },
                                                                         new[] { 0xfffful },
                                                                         new[] { false },
                                                                         new[] { 1.0e-4 }); break;
                // This uses the same 1e-4 scale as the amplitude, but the field is flagged signed.
                case RegisterAddress.LinearizationPhaseShift:       init(ra, new[] { ra.ToString() },
                                                                         new[] { 0xfffful },
                                                                         new[] { true },
                                                                         new[] { 1.0e-4 }); break;
                // This is unsigned with factor 0.1, so a raw 335 gives 33.5.
                case RegisterAddress.FrameTime:                     init(ra, new[] { ra.ToString() },
                                                                         new[] { 0xfffful },
                                                                         new[] { false },
                                                                         new[] { 0.1 }); break;
                // Status takes the low byte, ImgNr the two bits 8–9 (values 0–3), and Error plus
                // five calibration flags take one bit each, from bit 10 to bit 15.
                case RegisterAddress.CalibExtReg:                   init(ra, new[] { "Status", "ImgNr", "Error", "NoFPNcalib", "NoFPPNcalib", "NoDistCalib", "NoLensCalib", "TempCompError" },
                                                                         new[] { 0xfful, 0x300ul, 0x400ul, 0x800ul, 0x1000ul, 0x2000ul, 0x4000ul, 0x8000ul },
                                                                         new[] { false, false, false, false, false, false, false, false },
                                                                         new[] { 1.0, 1.0, 1.0, 1.0, 1.0, 1.0, 1.0, 1.0 }); break;
                // This is the same signed 0.01 layout as the temperature group above, but it has
                // its own case.
                case RegisterAddress.MaxLedTemp:                    init(ra, new[] { ra.ToString() },
                                                                         new[] { 0xfffful },
                                                                         new[] { true },
                                                                         new[] { 0.01 }); break;
                // This is signed with factor 0.01, so a raw 9000 gives 90.00. VerticalFOV below
                // uses the same layout.
                case RegisterAddress.HorizontalFOV:                 init(ra, new[] { ra.ToString() },
                                                                         new[] { 0xfffful },
                                                                         new[] { true },
                                                                         new[] { 0.01 }); break;
                case RegisterAddress.VerticalFOV:                   init(ra, new[] { ra.ToString() },
                                                                         new[] { 0xfffful },
                                                                         new[] { true },
                                                                         new[] { 0.01 }); break;
                // Gradient 1 of each set is signed with factor 1e-3, so a raw 1500 gives 1.500.
                case RegisterAddress.TempCompGradient1Lim:
                case RegisterAddress.TempCompGradient1Tim:
                case RegisterAddress.TempCompGradient1BaseBoard: init(ra, new[] { ra.ToString() },
                                                                         new[] { 0xfffful },
                                                                         new[] { true },
                                                                         new[] { 1.0e-3 }); break;
                // Gradient 2 of each set is signed with factor 1e-4, so a raw 1500 gives 0.1500.
                case RegisterAddress.TempCompGradient2Lim:
                case RegisterAddress.TempCompGradient2Tim:
                case RegisterAddress.TempCompGradient2BaseBoard: init(ra, new[] { ra.ToString() },
                                                                         new[] { 0xfffful },
                                                                         new[] { true },
                                                                         new[] { 1.0e-4 }); break;
                // The factor is 1/(1 << 14) = 1/16384, so a raw 16384 gives 1.0 and a raw 8192
                // gives 0.5. The field is unsigned.
                case RegisterAddress.DistCalibGradient:             init(ra, new[] { ra.ToString() },
                                                                         new[] { 0xfffful },
                                                                         new[] { false },
                                                                         new[] { 1.0 / (1 << 14) }); break;
                // This is signed with factor 0.01, so a raw 2500 gives 25.00.
                case RegisterAddress.CalibrationTemperature:        init(ra, new[] { ra.ToString() },
                                                                         new[] { 0xfffful },
                                                                         new[] { true },
                                                                         new[] { 1.0e-2 }); break;
                // All ten offsets are signed with factor 1.0, so a raw value keeps its magnitude.
                case RegisterAddress.DistOffset0:
                case RegisterAddress.DistOffset1:
                case RegisterAddress.DistOffset2:
                case RegisterAddress.DistOffset3:
                case RegisterAddress.DistOffset4:
                case RegisterAddress.DistOffset5:
                case RegisterAddress.DistOffset6:
                case RegisterAddress.DistOffset7:
                case RegisterAddress.DistOffset8:
                case RegisterAddress.DistOffset9:                   init(ra, new[] { ra.ToString() },
                                                                         new[] { 0xfffful },
                                                                         new[] { true },
                                                                         new[] { 1.0 }); break;
                // The six MAC registers share this layout. LowWord covers bits 0–7 and HighWord
                // bits 8–15, despite their names.
                case RegisterAddress.FactoryMacAddr_5_4:
                case RegisterAddress.FactoryMacAddr_3_2:
                case RegisterAddress.FactoryMacAddr_1_0:
                case RegisterAddress.Eth0Mac2:
                case RegisterAddress.Eth0Mac1:
                case RegisterAddress.Eth0Mac0: init(ra, new[] { "LowWord", "HighWord" },
                                                                         new[] { 0xfful, 0xff00ul },
                                                                         new[] { false, false },
                                                                         new[] { 1.0, 1.0 }); break;
                // Day is the low byte and Month the high byte. For raw 0x0C1F, Day holds 31 and
                // the Month bits hold 0x0C00, which is 12 counted from bit 8.
                case RegisterAddress.FactoryMonthDay: init(ra, new[] { "Day", "Month" },
                                                                         new[] { 0xfful, 0xff00ul },
                                                                         new[] { false, false },
                                                                         new[] { 1.0, 1.0 }); break;
                // Minute is the low byte and Hour the high byte, in the same order as the day and
                // month register.
                case RegisterAddress.FactoryHourMinute: init(ra, new[] { "Minute", "Hour" },
                                                                         new[] { 0xfful, 0xff00ul },
                                                                         new[] { false, false },
                                                                         new[] { 1.0, 1.0 }); break;
                // Month takes bits 0–3 and Year takes the eleven bits 4–14, leaving bit 15 in no
                // field. For raw 0x0123, Month holds 3 and the Year bits hold 0x120, which is 18
                // counted from bit 4.
                case RegisterAddress.BuildYearMonth: init(ra, new[] { "Month", "Year" },
                                                                         new[] { 0xful, 0x7ff0ul },
                                                                         new[] { false, false },
                                                                         new[] { 1.0, 1.0 }); break;
                // Hour takes bits 0–4 and Day takes bits 5–9, leaving bits 10–15 in no field. For
                // raw 0x0145, Hour holds 5 and Day holds 10 counted from bit 5.
                case RegisterAddress.BuildDayHour: init(ra, new[] { "Hour", "Day" },
                                                                         new[] { 0x1ful, 0x3e0ul },
                                                                         new[] { false, false },
                                                                         new[] { 1.0, 1.0 }); break;
                // Second takes bits 0–5 and Minute takes bits 6–11, leaving bits 12–15 in no
                // field. For raw 0x0C8F, Second holds 15 and Minute holds 50 counted from bit 6.
                case RegisterAddress.BuildMinuteSecond: init(ra, new[] { "Second", "Minute" },
                                                                         new[] { 0x3ful, 0xfc0ul },
                                                                         new[] { false, false },
                                                                         new[] { 1.0, 1.0 }); break;
                // Sixteen one-bit fields cover bits 0 to 15. For example, Median is 0x1, TempComp
                // 0x800 and PlausCheck 0x4000, and bits 10 and 15 are x.
                case RegisterAddress.ImgProcConfig: init(ra, new[] { "Median", "AVG", "Gauss", "Bilateral", "SLAF", "LUT", "Wiggling", "FPPN", "ScaleModFreq", "ScaleMm", "x", "TempComp", "ScaleCustom", "AddOffset", "PlausCheck", "x" },
                                                                         new[] { 0x1ul, 0x2ul, 0x4ul, 0x8ul, 0x10ul, 0x20ul, 0x40ul, 0x80ul, 0x100ul, 0x200ul, 0x400ul, 0x800ul, 0x1000ul, 0x2000ul, 0x4000ul, 0x8000ul },
                                                                         new[] { false, false, false, false, false, false, false, false, false, false, false, false, false, false, false, false },
                                                                         new[] { 1.0, 1.0, 1.0, 1.0, 1.0, 1.0, 1.0, 1.0, 1.0, 1.0, 1.0, 1.0, 1.0, 1.0, 1.0, 1.0 }); break;
                // Size is the low byte and Iterations the high byte. The Gauss config below has
                // the identical layout.
                case RegisterAddress.FilterAverageConfig: init(ra, new[] { "Size", "Iterations" },
                                                                         new[] { 0xfful, 0xff00ul },
                                                                         new[] { false, false },
                                                                         new[] { 1.0, 1.0 }); break;
                case RegisterAddress.FilterGaussConfig: init(ra, new[] { "Size", "Iterations" },
                                                                         new[] { 0xfful, 0xff00ul },
                                                                         new[] { false, false },
                                                                         new[] { 1.0, 1.0 }); break;
                // SigmaR takes bits 0–5, SigmaD bits 6–11 and Iterations bits 12–15. For raw
                // 0x3185, SigmaR holds 5, SigmaD holds 6 and Iterations holds 3.
                case RegisterAddress.FilterBilateralConfig: init(ra, new[] { "SigmaR", "SigmaD", "Iterations" },
                                                                         new[] { 0x3ful, 0xfc0ul, 0xf000ul },
                                                                         new[] { false, false, false },
                                                                         new[] { 1.0, 1.0, 1.0 }); break;
                // The low seven bits are named, from DeathMatrixOn (0x1) to DoGroundMeasurement
                // (0x40), and bits 7–15 are x.
                case RegisterAddress.PecoFlags: init(ra, new[] { "DeathMatrixOn", "ResetCounters", "DoMedian", "ColoredOutput", "BlobQueueFull", "UnderexposedIsObject", "DoGroundMeasurement", "x", "x", "x", "x", "x", "x", "x", "x", "x" },
                                                                         new[] { 0x1ul, 0x2ul, 0x4ul, 0x8ul, 0x10ul, 0x20ul, 0x40ul, 0x80ul, 0x100ul, 0x200ul, 0x400ul, 0x800ul, 0x1000ul, 0x2000ul, 0x4000ul, 0x8000ul },
                                                                         new[] { false, false, false, false, false, false, false, false, false, false, false, false, false, false, false, false },
                                                                         new[] { 1.0, 1.0, 1.0, 1.0, 1.0, 1.0, 1.0, 1.0, 1.0, 1.0, 1.0, 1.0, 1.0, 1.0, 1.0, 1.0 }); break;
                // SlaveID takes bits 0–3 and SlaveCount bits 4–7, and the high byte is x. For raw
                // 0x0032, SlaveID holds 2 and SlaveCount holds 3 counted from bit 4.
                case RegisterAddress.PecoSlaveConfig: init(ra, new[] { "SlaveID", "SlaveCount", "x" },
                                                                         new[] { 0xful, 0xf0ul, 0xff00ul },
                                                                         new[] { false, false, false },
                                                                         new[] { 1.0, 1.0, 1.0 }); break;
                // Both fields are byte-wide, but the high byte carries factor 10.0 while the low
                // byte keeps 1.0.
                case RegisterAddress.ProcessorStatus: init(ra, new[] { "LowWord", "HighWord" },
                                                                         new[] { 0xfful, 0xff00ul },
                                                                         new[] { false, false },
                                                                         new[] { 1.0, 10.0 }); break;
                // This is a 5-6-5 colour packing. B takes bits 0–4 (0–31), G bits 5–10 (0–63) and
                // R bits 11–15 (0–31), so pure red is 0xF800, pure green 0x07E0 and pure blue
                // 0x001F.
                case RegisterAddress.RgbLedColor: init(ra, new[] { "B", "G", "R" },
                                                                         new[] { 0x1ful, 0x7e0ul, 0xf800ul },
                                                                         new[] { false, false, false },
                                                                         new[] { 1.0, 1.0, 1.0 }); break;
                // Each of the four fields is one nibble: Enable in bits 0–3, Resolution in 4–7,
                // FrameRate in 8–11 and Rotate in 12–15.
                case RegisterAddress.StreamParams2D: init(ra, new[] { "Enable", "Resolution", "FrameRate", "Rotate" },
                                                                         new[] { 0xful, 0xf0ul, 0xf00ul, 0xf000ul },
                                                                         new[] { false, false, false, false },
                                                                         new[] { 1.0, 1.0, 1.0, 1.0 }); break;
                // In0 and In1 are bits 0 and 1, Out0 to Out3 are bits 8 to 11, and two separate
                // fields both named x cover bits 2–7 and 12–15.
                case RegisterAddress.IoState0: init(ra, new[] { "In0", "In1", "x", "Out0", "Out1", "Out2", "Out3", "x" },
                                                                         new[] { 0x1ul, 0x2ul, 0xfcul, 0x100ul, 0x200ul, 0x400ul, 0x800ul, 0xf000ul },
                                                                         new[] { false, false, false, false, false, false, false, false },
                                                                         new[] { 1.0, 1.0, 1.0, 1.0, 1.0, 1.0, 1.0, 1.0 }); break;
                // Each weight register splits into four nibbles. For raw 0x4321, Area1 holds 1,
                // Area2 holds 2, Area3 holds 3 and Area4 holds 4, each counted from its own
                // nibble.
                case RegisterAddress.AecAvgWeight0:
                case RegisterAddress.AecAvgWeight1:
                case RegisterAddress.AecAvgWeight2:
                case RegisterAddress.AecAvgWeight3:
                case RegisterAddress.AecAvgWeight4:
                case RegisterAddress.AecAvgWeight5:
                case RegisterAddress.AecAvgWeight6: init(ra, new[] { "Area1", "Area2", "Area3", "Area4" },
                                                                         new[] { 0xful, 0xf0ul, 0xf00ul, 0xf000ul },
                                                                         new[] { false, false, false, false },
                                                                         new[] { 1.0, 1.0, 1.0, 1.0 }); break;
                // This is signed with factor 1/100, so a raw -1500 gives -15.00.
                // BottomOpeningAngle below is identical.
                case RegisterAddress.TopOpeningAngle: init(ra, new[] { ra.ToString() },
                                                                         new[] { 0xfffful },
                                                                         new[] { true },
                                                                         new[] { 1.0 / 100 }); break;
                case RegisterAddress.BottomOpeningAngle: init(ra, new[] { ra.ToString() },
                                                                         new[] { 0xfffful },
                                                                         new[] { true },
                                                                         new[] { 1.0 / 100 }); break;
                // CPLDtest is bit 0 and WatchdogTest is bit 1, and every other bit falls in x
                // (0xfffc).
                case RegisterAddress.TestConfig: init(ra, new[] { "CPLDtest", "WatchdogTest", "x" },
                                                                         new[] { 0x1ul, 0x2ul, 0xfffcul },
                                                                         new[] { false, false, false },
                                                                         new[] { 1.0, 1.0, 1.0 }); break;
                // The status takes the low byte and Initialized is bit 8, leaving bits 9–15 in no
                // field.
                case RegisterAddress.FileUpdateStatus: init(ra, new[] { "FileUpdateStatus", "Initialized" },
                                                                         new[] { 0xfful, 0x100ul },
                                                                         new[] { false, false },
                                                                         new[] { 1.0, 1.0 }); break;
                // Bits 0–2 hold the three Ethernet switches, and x covers bits 3–15.
                case RegisterAddress.Eth0Config: init(ra, new[] { "EnableDHCP", "EnableUdpStream", "UdpStreamIgnoreCRC", "x" },
                                                                         new[] { 0x1ul, 0x2ul, 0x4ul, 0xfff8ul },
                                                                         new[] { false, false, false, false },
                                                                         new[] { 1.0, 1.0, 1.0, 1.0 }); break;
                // Bits 0–2 hold the three correction switches, and x covers bits 3–15.
                case RegisterAddress.DistCorrConfig: init(ra, new[] { "EnableOutput", "EnableTempCorr", "EnableWigglingCorr", "x" },
                                                                         new[] { 0x1ul, 0x2ul, 0x4ul, 0xfff8ul },
                                                                         new[] { false, false, false, false },
                                                                         new[] { 1.0, 1.0, 1.0, 1.0 }); break;
                // Address takes seven bits 0–6 (0–127), DeviceType seven bits 7–13 and BusNr bits
                // 14–15 (0–3). Only devices 0 to 9 are listed, so the bus config of devices 10 to
                // 15 uses the default layout.
                case RegisterAddress.TempDevBusConfig0:
                case RegisterAddress.TempDevBusConfig1:
                case RegisterAddress.TempDevBusConfig2:
                case RegisterAddress.TempDevBusConfig3:
                case RegisterAddress.TempDevBusConfig4:
                case RegisterAddress.TempDevBusConfig5:
                case RegisterAddress.TempDevBusConfig6:
                case RegisterAddress.TempDevBusConfig7:
                case RegisterAddress.TempDevBusConfig8:
                case RegisterAddress.TempDevBusConfig9: init(ra, new[] { "Address", "DeviceType", "BusNr" },
                                                                         new[] { 0x7ful, 0x3f80ul, 0xc000ul },
                                                                         new[] { false, false, false },
                                                                         new[] { 1.0, 1.0, 1.0 }); break;
                // CompGroup is the low byte with factor 1.0, and Factor is the high byte with
                // factor 0.01. This also covers only devices 0 to 9.
                case RegisterAddress.TempDevCompConfig0:
                case RegisterAddress.TempDevCompConfig1:
                case RegisterAddress.TempDevCompConfig2:
                case RegisterAddress.TempDevCompConfig3:
                case RegisterAddress.TempDevCompConfig4:
                case RegisterAddress.TempDevCompConfig5:
                case RegisterAddress.TempDevCompConfig6:
                case RegisterAddress.TempDevCompConfig7:
                case RegisterAddress.TempDevCompConfig8:
                case RegisterAddress.TempDevCompConfig9: init(ra, new[] { "CompGroup", "Factor" },
                                                                         new[] { 0xfful, 0xff00ul },
                                                                         new[] { false, false },
                                                                         new[] { 1.0, 0.01 }); break;
                // Six one-bit switches fill bits 0–5, and x covers bits 6–15. This covers only
                // devices 0 to 9.
                case RegisterAddress.TempDevConfig0:
                case RegisterAddress.TempDevConfig1:
                case RegisterAddress.TempDevConfig2:
                case RegisterAddress.TempDevConfig3:
                case RegisterAddress.TempDevConfig4:
                case RegisterAddress.TempDevConfig5:
                case RegisterAddress.TempDevConfig6:
                case RegisterAddress.TempDevConfig7:
                case RegisterAddress.TempDevConfig8:
                case RegisterAddress.TempDevConfig9: init(ra, new[] { "enablePen", "EnableLedSegment1", "EnableLedSegment2", "EnableLedSegment3", "EnableLedSegment4", "FanOverride", "x" },
                                                                         new[] { 0x1ul, 0x2ul, 0x4ul, 0x8ul, 0x10ul, 0x20ul, 0xffc0ul },
                                                                         new[] { false, false, false, false, false, false, false },
                                                                         new[] { 1.0, 1.0, 1.0, 1.0, 1.0, 1.0, 1.0 }); break;
                // Error is bit 0, x spans bits 1–11, and four error flags take bits 12 to 15. This
                // covers only devices 0 to 9.
                case RegisterAddress.TempDevSysStatus0:
                case RegisterAddress.TempDevSysStatus1:
                case RegisterAddress.TempDevSysStatus2:
                case RegisterAddress.TempDevSysStatus3:
                case RegisterAddress.TempDevSysStatus4:
                case RegisterAddress.TempDevSysStatus5:
                case RegisterAddress.TempDevSysStatus6:
                case RegisterAddress.TempDevSysStatus7:
                case RegisterAddress.TempDevSysStatus8:
                case RegisterAddress.TempDevSysStatus9: init(ra, new[] { "Error", "x", "TempDiffError", "TempPlausError", "SensorError", "InitError" },
                                                                         new[] { 0x1ul, 0xffeul, 0x1000ul, 0x2000ul, 0x4000ul, 0x8000ul },
                                                                         new[] { false, false, false, false, false, false },
                                                                         new[] { 1.0, 1.0, 1.0, 1.0, 1.0, 1.0 }); break;
                // This is the fallback for any address without a case: one unsigned full-width
                // field with factor 1.0, named after the address. For an int with no member, the
                // name is its decimal digits, so 0x058 is named "88".
                default:                                            init(ra, new[] { ra.ToString() },
                                                                         new[] { 0xfffful },
                                                                         new[] { false },
                                                                         new[] { 1.0 }); break;
            }
        }

        /// <summary>
        /// Stores the layout chosen by the switch. All four arrays must have one entry per field; a
        /// null array would already fail on .Length before the check.
        /// </summary>
        private void init(RegisterAddress registerAddress, string[] description, ulong[] masks, bool[] signed, double[] factors)
        {
            // A length mismatch throws a plain Exception naming the address. Because this happens
            // before any assignment, the object's layout is left untouched.
            if (masks.Length != signed.Length || masks.Length != factors.Length || masks.Length != description.Length)
                throw new Exception("Not a valid register configuration: " + registerAddress);

            registerAddress_ = registerAddress;
            // The arrays are stored by reference, not copied. This is harmless here because every
            // caller passes freshly created arrays.
            description_ = description;
            signed_ = signed;
            masks_ = masks;
            factors_ = factors;
            // This zeroes the raw value for every layout, which is why each constructor applies
            // its value or string only after init.
            rawValue_ = 0;
        }

        /// <summary>
        /// Runs once before the first use of the type and builds registerAddressToName. Any
        /// exception thrown here surfaces as TypeInitializationException, and the class stays
        /// unusable for the rest of the process.
        /// </summary>
        static CommonRegister()
        {
            // validate all register addresses and register names
            registerAddressToName = new System.Collections.Generic.SortedList<RegisterAddress, RegisterName>();
            // Names are visited in the order Enum.GetValues returns them. When two names resolve
            // to one address, the first one keeps the slot and later ones are skipped by the
            // ContainsKey test.
            foreach (RegisterName regName in Enum.GetValues(typeof(RegisterName)))
            {
                // The static method is used here because the table is still being built and
                // registerNameToRegisterAddress does not depend on it.
                RegisterAddress regAdr = (RegisterAddress)registerNameToRegisterAddress(regName);
                // Names that resolve to -1 are unsupported on this device and are left out of the
                // table.
                if (regAdr >= 0 && !registerAddressToName.ContainsKey(regAdr))
                    registerAddressToName[regAdr] = regName;
            }
            // This second pass ensures every address is reachable from at least one RegisterName.
            // An enum member without a matching name aborts type initialization, and the message
            // names that address.
            foreach(RegisterAddress regAdr in Enum.GetValues(typeof(RegisterAddress)))
            {
                if (!registerAddressToName.ContainsKey(regAdr))
                    throw new Exception("missing in LorvedorTofRegister: " + regAdr);
            }
        }


        /// <summary>
        /// Returns true when the name resolves to an address, which includes AecEnable through its
        /// Mode1 mapping.
        /// </summary>
        public static bool isSupported(RegisterName registerName)
        {
            return (registerNameToRegisterAddress(registerName) >= 0);
        }

        /// <summary>
        /// Enum.IsDefined accepts an int here because RegisterAddress is backed by int. It returns
        /// true only for exact member values, so 0x058 and 0 both return false.
        /// </summary>
        public static bool isSupported(int registerAddress)
        {
            return Enum.IsDefined(typeof(RegisterAddress), registerAddress);
        }

        /// <summary>
        /// This may return an int that has no enum member, as the int constructors do not validate
        /// it.
        /// </summary>
        public override int getRegisterAddress()
        {
            return (int)registerAddress_;
        }

        /// <summary>
        /// Looks up the address in the static table and returns RegisterName.Invalid for any
        /// address no name reached. The table holds one name per address, so for a shared address
        /// the first name visited is returned.
        /// </summary>
        public static RegisterName getRegisterName(int registerAddress)
        {
            if (registerAddressToName.ContainsKey((RegisterAddress)registerAddress))
                return registerAddressToName[(RegisterAddress)registerAddress];

                return RegisterName.Invalid;
        }

        /// <summary>
        /// This is the same lookup as the static overload, but it uses this instance's address.
        /// </summary>
        public override RegisterName getRegisterName()
        {
            if (registerAddressToName.ContainsKey(registerAddress_))
                return registerAddressToName[registerAddress_];

            return RegisterName.Invalid;
        }

        /// <summary>
        /// Keys are addresses kept in ascending order and each maps to exactly one name. The table
        /// is filled only by the static constructor and read-only afterwards.
        /// </summary>
        static System.Collections.Generic.SortedList<RegisterAddress, RegisterName> registerAddressToName;

        /// <summary>
        /// Uses the enum's own ToString. For an int with no member the result is its decimal
        /// digits, so 0x058 becomes "88".
        /// </summary>
        public static string registerAddressToString(int registerAddress)
        {
            return ((RegisterAddress)registerAddress).ToString();
        }

        /// <summary>
        /// Returns every defined address in ascending numeric order, as Enum.GetValues orders them,
        /// starting at 0x001 (Mode0). A new list is built on each call, so callers may change it
        /// freely.
        /// </summary>
        public static System.Collections.Generic.List<int> getRegisterList()
        {
            System.Collections.Generic.List<int> list = new System.Collections.Generic.List<int>();
            foreach (RegisterAddress ra in Enum.GetValues(typeof(RegisterAddress)))
                list.Add((int)ra);
            return list;
        }

        /// <summary>
        /// Resolves a name to an address, returning -1 when the name is unsupported on this device.
        /// The static constructor calls this method, so it must not read registerAddressToName.
        /// </summary>
        public static int registerNameToRegisterAddress(RegisterName name)
        {
            // RegisterAddress has no member spelled AecEnable, so without this case the lookup
            // below would return -1.
            if (name == RegisterName.AecEnable)
                return (int)RegisterAddress.Mode1;  // AEC is a bit field of Mode1
            RegisterAddress ra;
            // The name's text is matched against RegisterAddress members ignoring case, so a
            // RegisterName spelled in different case still finds its address.
            if(Enum.TryParse(name.ToString(), true, out ra))
                return (int)ra;

            return -1;
        }
    }
}
