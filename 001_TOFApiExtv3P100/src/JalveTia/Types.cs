/*
 * Declares the shared enumerations for device kinds, program modes, events, flash targets, sample
 * formats, frame and queue modes, units, channels and status codes, plus a window configuration
 * record and a one-method window interface. Explicit values fix each member's integer, so casts to
 * and from int keep those codes.
 */
using System;

namespace JalveTia {
    /// <summary>
    /// Each member has an explicit code; none is 0, so an uninitialised field of this type reads as
    /// none.
    /// </summary>
    public enum DeviceType {
        none = 0,
        BtaEthLibDevice = 0x220000,
        BtaP100LibDevice = 0x220001,
        BtaUartLibDevice = 0x220002,
        BtaUvcLibDevice = 0x220003,
        BtaStreamLib = 0x220004,
        Argos3dP310 = 0x9BA6,
        Argos3dP320 = 0xB320,
        SentisTofP510 = 0x5032,
        SentisTofM100 = 0xA9C1,
        TimUp19kS3Eth = 0x795C,
        SentisTofP509EvalKit = 0x4859,
        Argos3dP510SKT = 0xB510,
        ValviviaGrabberBoard = 0x4762,
        MLX75023TofEval = 0x7502,
        P320S = 0x3DE4,
        Argos3dP100 = 0xA3C4,
        TimUp19kS3Spartan6 = 0x13AB,
        EPC610TofModule = 0x7A3D,
        TimUpOPT8140 = 0x5A2B,
    }

    /// <summary>
    /// Members are numbered from 0 implicitly, so none is the default ProgramMode.
    /// </summary>
    public enum ProgramMode {
        none,
        demo,
        simple,
        expert
    }

    /// <summary>
    /// Non-error events are positive and error events negative, so a sign test separates them; an
    /// integer between named codes casts to an unnamed EventId rather than failing.
    /// </summary>
    public enum EventId {
        none = 0,
        ConnectionEstablished = 0x3,
        OverTemperature = 0x6,
        CalibrationError = 0x7,
        Information = 0x8,
        Success = 0x9,
        GenericError = -1,
        FatalError = -2,
        DataInterfaceError = -3,
        ControlInterfaceError = -5,
        ConnectionError = -7,
        OutOfMemoryError = -10,
    }
    public enum FlashId {
        Spi = 0x00,
        Parallel = 0x01,
        Emmc = 0x02,
        Sd = 0x03,
        Tim = 0x04,
        Lim = 0x05
    }
    public enum FlashUpdateTarget {
        Bootloader = 0,
        Application = 1,
        Generic = 2,
        PixelList = 3,
        LensCalibration = 4,
        Otp = 5,
        FactoryConfig = 6,
        WigglingCalibration = 7
    }
    /// <summary>
    /// The high hex digit groups the kind (1 unsigned, 2 signed, 3 float) and the low digit grows
    /// with width, e.g. UInt8 is 0x11 and UInt32 is 0x14.
    /// </summary>
    public enum DataFormat {
        UInt8 = 0x11,
        UInt16 = 0x12,
        UInt24 = 0x13,
        UInt32 = 0x14,
        SInt8 = 0x21,
        SInt16 = 0x22,
        SInt24 = 0x23,
        SInt32 = 0x24,
        Float8 = 0x31,
        Float16 = 0x32,
        Float24 = 0x33,
        Float32 = 0x34,
        Rgb565 = 0x42
    }

    public enum FrameMode {
        CurrentConfig = 0,
        DistAmp = 1,
        DistAmpFlags = 2,
        XYZ = 3,
        XYZAmp = 4,
        DistAmpColor = 5,
        XYZAmpFlags = 6,
        RawPhases = 7,
        Intensities = 8
    }

    public enum QueueMode {
        DoNotQueue = 0,
        DropOldest = 1,
        DropCurrent = 2
    }

    public enum Unit {
        UnitLess = 0,
        Meter = 1,
        Centimeter = 2,
        Millimeter = 3,
        Percent = 4,
    }

    /// <summary>
    /// Each member is a single bit, so channels combine with |, e.g. Distance | Amplitude = 3;
    /// without a Flags attribute such a combination prints as a number.
    /// </summary>
    public enum ChannelId {
        Distance = 1 << 0,
        Amplitude = 1 << 1,
        X = 1 << 2,
        Y = 1 << 3,
        Z = 1 << 4,
        Confidence = 1 << 5,
        Flags = 1 << 6,
        Phase0 = 1 << 7,
        Phase90 = 1 << 8,
        Phase180 = 1 << 9,
        Phase270 = 1 << 10,
        Test = 1 << 11,
        Rgb565 = 1 << 12,
        Ambient = 1 << 13,
        Phase = 1 << 14,
        GrayScale = 1 << 15,
    }

    public enum Status
    {
        /// <summary>
        /// Ok is the only zero value and every failure code is negative.
        /// </summary>
        Ok = 0,
        InvalidParameter = -1,
        IllegalOperation = -2,
        ProtocolViolation = -4,
        TimeOut = -5,
        DeviceUnreachable = -6,
        InvalidAddress = -10,
        NotConnected = -12,
        IllegalProtocolVersion = -14,
        IllegalImageMode = -15,
        RuntimeError = -16,
        OutOfMemory = -17,
        NotSupported = -21,
        FlashingFailed = -22,
        InvalidConfiguration = -23,
        CommunicationError = -24,
        InvalidFile = -25,
        UnexpectedDataFormat = -26,
        Unknown = -1024
    }

    /// <summary>
    /// As a struct it is copied on assignment, so changing a copy leaves the original unchanged.
    /// </summary>
    public struct WindowConfig {
        public ProgramMode programMode;
        public int windowState;
        public int windowPosX;
        public int windowPosY;
        public float openGlPosX;
        public float openGlPosY;
        public float openGlPosZ;
        public float openGlAngleX;
        public float openGlAngleY;
        public JalveTia jalveTia;
    }
    public interface WindowInterface
    {
        void setProgramMode(ProgramMode programMode);
    }
}
