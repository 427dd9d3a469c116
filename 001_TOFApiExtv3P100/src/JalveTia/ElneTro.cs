/*
 * Routes device calls to one of five native camera libraries, chosen by file name, and converts
 * configuration, device and frame data between the managed JalveTia types and the native memory
 * layouts. Each import block binds the same BTA entry points from one library. Every public
 * dispatch method compares its libName argument with the five name constants and forwards to the
 * matching import. The static constructor probes each library's version call once to fill the
 * per-library lists of supported device types. The to...Config helpers allocate unmanaged memory
 * that has to be released with the paired free... helper and the same library name, while
 * toJalveTiaDeviceInfo and toElneTroFrameExt copy native results into managed objects, the latter
 * also deriving phase and amplitude channels from four raw phase channels.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Runtime.InteropServices;
using JalveTia;

namespace JalveTia {
  /// <summary>
  /// Holds no instance state: every method is static, and the supported-device lists are filled by
  /// the static constructor before any member of the class is first used, so a dispatch call never
  /// sees them unset.
  /// </summary>
  public class ElneTro {

    #region Definitions
    /// <summary>
    /// Each file name is both the DllImport target of one block below and the key every dispatch
    /// method compares with ==, an ordinal, case-sensitive string match. Callers must pass one of
    /// these constants or an identical string; "btaeth.dll" or a full path reaches no library and
    /// gets the fallback result.
    /// </summary>
    public const String BTA_ETH_LIB_NAME  = "BtaEth.dll";
    public const String BTA_P100_LIB_NAME = "BtaP100.dll";
    public const String BTA_UART_LIB_NAME = "BtaUart.dll";
    public const String BTA_UVC_LIB_NAME  = "BtaUvc.dll";
    /// <summary>
    /// The stream block is the one whose supported list starts with DeviceType.BtaStreamLib rather
    /// than a value ending in LibDevice.
    /// </summary>
    public const String BTA_STREAM_LIB_NAME = "BtaStream.dll";

    /// <summary>
    /// Managed mirror of the record that BTAgetDeviceInfo hands back. toJalveTiaDeviceInfo copies
    /// it with Marshal.PtrToStructure in declaration order, so field order and widths here must
    /// match the native layout; changing the type of one field shifts every field after it.
    /// </summary>
    public struct DeviceInfo {
      /// <summary>
      /// Read straight from native memory as the enum's underlying value; no range check is made,
      /// so a value unknown to DeviceType passes through as a plain number.
      /// </summary>
      public DeviceType deviceType;
      [MarshalAs(UnmanagedType.SysUInt)]
      public IntPtr productOrderNumber;
      public uint serialNumber;
      public uint firmwareVersionMajor;
      public uint firmwareVersionMinor;
      public uint firmwareVersionNonFunc;
      [MarshalAs(UnmanagedType.SysUInt)]
      public IntPtr deviceIpAddr;
      /// <summary>
      /// Byte count for the buffer at deviceIpAddr; it is read only when that pointer is nonzero.
      /// </summary>
      public uint deviceIpAddrLen;
      [MarshalAs(UnmanagedType.SysUInt)]
      public IntPtr subnetMask;
      public uint subnetMaskLen;
      public ushort tcpControlPort;
      public ushort tcpDataPort;
      [MarshalAs(UnmanagedType.SysUInt)]
      public IntPtr udpDataIpAddr;
      public uint udpDataIpAddrLen;
      public ushort udpDataPort;
      [MarshalAs(UnmanagedType.SysUInt)]
      public IntPtr udpControlIpAddr;
      public uint udpControlIpAddrLen;
      public ushort udpControlPort;
    }

    /// <summary>
    /// One list per native library, created by the static constructor. The properties further down
    /// return these objects themselves, so a caller that adds to or clears a returned list changes
    /// what getSupportedDeviceTypes reports afterwards.
    /// </summary>
    private static List<DeviceType> btaEthSupportedDeviceTypes_;
    private static List<DeviceType> btaP100SupportedDeviceTypes_;
    private static List<DeviceType> btaUartSupportedDeviceTypes_;
    private static List<DeviceType> btaUvcSupportedDeviceTypes_;
    private static List<DeviceType> btaStreamSupportedDeviceTypes_;
    #endregion


    #region Import BtaApi dll library

    #region BtaEth.dll
    /// <summary>
    /// Binds BTAgetConfigStructOrg from BtaEth.dll. toElneTroConfig and freeElneTroConfig read the
    /// returned pointer as an array of fieldCount ConfigStructOrg entries and use bytesPerField as
    /// the width of each slot in the config block.
    /// </summary>
    [DllImport(BTA_ETH_LIB_NAME, EntryPoint = "BTAgetConfigStructOrg", CallingConvention = CallingConvention.StdCall)]
    private static extern IntPtr BTAETHgetConfigStructOrg(ref uint fieldCount, ref byte bytesPerField);

    /// <summary>
    /// Writes the three version numbers and fills supportedDeviceTypes. supportedDeviceTypesLen
    /// goes in as the array's capacity and, as the static constructor reads it, comes back as the
    /// number of entries written. buildDateTime is a raw buffer pointer with its length; the static
    /// constructor passes IntPtr.Zero and 0.
    /// </summary>
    [DllImport(BTA_ETH_LIB_NAME, EntryPoint = "BTAgetVersion", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAETHgetVersion(ref uint verMaj, ref uint verMin, ref uint verNonFun, [MarshalAs(UnmanagedType.SysUInt)]IntPtr buildDateTime, uint buildDateTimeLen, [MarshalAs(UnmanagedType.LPArray)]UInt16[] supportedDeviceTypes, ref uint supportedDeviceTypesLen);

    /// <summary>
    /// Fills a config block the caller has already allocated, sized from getConfigStructOrg's count
    /// times width. toElneTroConfig calls it before writing its own values, so a field the switch
    /// there skips keeps the value written here.
    /// </summary>
    [DllImport(BTA_ETH_LIB_NAME, EntryPoint = "BTAinitConfig", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAETHinitConfig([MarshalAs(UnmanagedType.SysUInt)]IntPtr config);

    /// <summary>
    /// Takes the config block built by toElneTroConfig and writes the handle that every later call
    /// of this library takes as its first argument.
    /// </summary>
    [DllImport(BTA_ETH_LIB_NAME, EntryPoint = "BTAopen", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAETHopen([MarshalAs(UnmanagedType.SysUInt)]IntPtr config, ref uint handle);

    /// <summary>
    /// Takes the handle by reference, which lets the library write back to the caller's variable.
    /// </summary>
    [DllImport(BTA_ETH_LIB_NAME, EntryPoint = "BTAclose", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAETHclose(ref uint handle);

    /// <summary>
    /// Writes a pointer to a native record laid out as DeviceInfo; toJalveTiaDeviceInfo copies it,
    /// and BTAfreeDeviceInfo of the same library takes that pointer back.
    /// </summary>
    [DllImport(BTA_ETH_LIB_NAME, EntryPoint = "BTAgetDeviceInfo", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAETHgetDeviceInfo(uint handle, [MarshalAs(UnmanagedType.SysUInt)] ref IntPtr deviceInfo);

    [DllImport(BTA_ETH_LIB_NAME, EntryPoint = "BTAfreeDeviceInfo", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAETHfreeDeviceInfo([MarshalAs(UnmanagedType.SysUInt)]IntPtr deviceInfo);

    /// <summary>
    /// Returns one raw byte instead of a bool, so the value crosses the boundary without bool
    /// marshalling and reaches the caller unchanged.
    /// </summary>
    [DllImport(BTA_ETH_LIB_NAME, EntryPoint = "BTAisRunning", CallingConvention = CallingConvention.StdCall)]
    private static extern byte BTAETHisRunning(uint handle);

    [DllImport(BTA_ETH_LIB_NAME, EntryPoint = "BTAisConnected", CallingConvention = CallingConvention.StdCall)]
    private static extern byte BTAETHisConnected(uint handle);

    [DllImport(BTA_ETH_LIB_NAME, EntryPoint = "BTAsetKeepAliveMsgInterval", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAETHsetKeepAliveMsgInterval(uint handle, float interval);

    /// <summary>
    /// The flag crosses as a single byte, forwarded from the caller without conversion.
    /// </summary>
    [DllImport(BTA_ETH_LIB_NAME, EntryPoint = "BTAsetControlCrcEnabled", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAETHsetControlCrcEnabled(uint handle, byte enabled);

    /// <summary>
    /// The FrameMode value is passed by value as its underlying integer.
    /// </summary>
    [DllImport(BTA_ETH_LIB_NAME, EntryPoint = "BTAsetFrameMode", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAETHsetFrameMode(uint handle, FrameMode frameMode);

    /// <summary>
    /// integrationTime is written through the reference; the library's Status reports whether it
    /// was.
    /// </summary>
    [DllImport(BTA_ETH_LIB_NAME, EntryPoint = "BTAgetIntegrationTime", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAETHgetIntegrationTime(uint handle, ref uint integrationTime);

    [DllImport(BTA_ETH_LIB_NAME, EntryPoint = "BTAsetIntegrationTime", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAETHsetIntegrationTime(uint handle, uint integrationTime);

    [DllImport(BTA_ETH_LIB_NAME, EntryPoint = "BTAgetFrameRate", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAETHgetFrameRate(uint handle, ref float frameRate);

    [DllImport(BTA_ETH_LIB_NAME, EntryPoint = "BTAsetFrameRate", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAETHsetFrameRate(uint handle, float frameRate);

    [DllImport(BTA_ETH_LIB_NAME, EntryPoint = "BTAgetModulationFrequency", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAETHgetModulationFrequency(uint handle, ref uint modulationFrequency);

    [DllImport(BTA_ETH_LIB_NAME, EntryPoint = "BTAsetModulationFrequency", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAETHsetModulationFrequency(uint handle, uint modulationFrequency);

    [DllImport(BTA_ETH_LIB_NAME, EntryPoint = "BTAgetGlobalOffset", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAETHgetGlobalOffset(uint handle, ref float offset);

    [DllImport(BTA_ETH_LIB_NAME, EntryPoint = "BTAsetGlobalOffset", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAETHsetGlobalOffset(uint handle, float offset);

    /// <summary>
    /// data is marshalled as a pointer to the array's first element (LPArray), so the library
    /// receives no array length and works from length instead, which goes in and can come back by
    /// reference. uint is blittable, so the array is pinned and values the library writes land
    /// directly in it.
    /// </summary>
    [DllImport(BTA_ETH_LIB_NAME, EntryPoint = "BTAreadRegister", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAETHreadRegister(uint handle, uint address, [MarshalAs(UnmanagedType.LPArray)] uint[] data, ref uint length);

    /// <summary>
    /// Same marshalling as the read call: the array's memory is passed as a pointer and length
    /// travels separately by reference.
    /// </summary>
    [DllImport(BTA_ETH_LIB_NAME, EntryPoint = "BTAwriteRegister", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAETHwriteRegister(uint handle, uint address, [MarshalAs(UnmanagedType.LPArray)] uint[] data, ref uint length);

    [DllImport(BTA_ETH_LIB_NAME, EntryPoint = "BTAsendReset", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAETHsendReset(uint handle);

    /// <summary>
    /// config is passed by reference; its data field must point at unmanaged memory such as
    /// toElneTroFlashConfig allocates. The progress delegate becomes a StdCall function pointer
    /// that the marshaller keeps valid only for the duration of this call.
    /// </summary>
    [DllImport(BTA_ETH_LIB_NAME, EntryPoint = "BTAflashUpdate", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAETHflashUpdate(uint handle, ref FlashUpdateConfig config, ProgressReportFunctionPointer progressReport);

    /// <summary>
    /// filename is a raw pointer rather than a string, so the caller provides the unmanaged string
    /// memory and releases it after the call returns.
    /// </summary>
    [DllImport(BTA_ETH_LIB_NAME, EntryPoint = "BTAfirmwareUpdate", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAETHfirmwareUpdate(uint handle, [MarshalAs(UnmanagedType.SysUInt)] IntPtr filename, ProgressReportFunctionPointer progressReport);

    /// <summary>
    /// Writes a pointer to a native frame laid out as Frame, with timeout forwarded unchanged; the
    /// pointer is released through BTAfreeFrame of the same library after toElneTroFrameExt has
    /// copied the data out.
    /// </summary>
    [DllImport(BTA_ETH_LIB_NAME, EntryPoint = "BTAgetFrame", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAETHgetFrame(uint handle, [MarshalAs(UnmanagedType.SysUInt)] ref IntPtr frame, uint timeout);

    [DllImport(BTA_ETH_LIB_NAME, EntryPoint = "BTAwriteCurrentConfigToNvm", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAETHwriteCurrentConfigToNvm(uint handle);

    [DllImport(BTA_ETH_LIB_NAME, EntryPoint = "BTArestoreDefaultConfig", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAETHrestoreDefaultConfig(uint handle);

    /// <summary>
    /// Takes the frame pointer by reference, which lets the library write back to the caller's
    /// variable.
    /// </summary>
    [DllImport(BTA_ETH_LIB_NAME, EntryPoint = "BTAfreeFrame", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAETHfreeFrame([MarshalAs(UnmanagedType.SysUInt)] ref IntPtr frame);

    /// <summary>
    /// The source frame goes in as a managed Frame struct by reference, and the library writes a
    /// new frame pointer into frameDst.
    /// </summary>
    [DllImport(BTA_ETH_LIB_NAME, EntryPoint = "BTAcloneFrame", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAETHcloneFrame(ref Frame frameSrc, ref IntPtr frameDst);

    /// <summary>
    /// Writes into frameSerializedLen the byte count the library reports for the given frame, the
    /// figure used to size the array handed to BTAserializeFrame.
    /// </summary>
    [DllImport(BTA_ETH_LIB_NAME, EntryPoint = "BTAgetSerializedFrameLen", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAETHgetSerializedLength(ref Frame frame, ref uint frameSerializedLen);

    /// <summary>
    /// The byte array is passed as a pointer to its pinned contents, so bytes the library writes
    /// appear in it; frameSerializedLen carries the buffer length by reference.
    /// </summary>
    [DllImport(BTA_ETH_LIB_NAME, EntryPoint = "BTAserializeFrame", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAETHserializeFrame(ref Frame frame, Byte[] frameSerialized, ref uint frameSerializedLen);

    /// <summary>
    /// The reverse direction: reads the bytes and writes a new native frame pointer into frame.
    /// </summary>
    [DllImport(BTA_ETH_LIB_NAME, EntryPoint = "BTAdeserializeFrame", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAETHdeserializeFrame(ref IntPtr frame, Byte[] frameSerialized, ref uint frameSerializedLen);

    /// <summary>
    /// Takes the grabbing config as a struct by reference.
    /// </summary>
    [DllImport(BTA_ETH_LIB_NAME, EntryPoint = "BTAstartGrabbing", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAETHstartGrabbing(uint handle, ref GrabbingConfig config);

    /// <summary>
    /// A second binding of the same BTAstartGrabbing entry point, taking the config as a raw
    /// pointer. stopGrabbing uses it to pass IntPtr.Zero; overload resolution picks this one
    /// whenever the argument is an IntPtr.
    /// </summary>
    [DllImport(BTA_ETH_LIB_NAME, EntryPoint = "BTAstartGrabbing", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAETHstartGrabbing(uint handle, IntPtr config);

    /// <summary>
    /// Fills a GrabbingConfig in place; toElneTroGrabbingConfig calls it before setting the file
    /// name.
    /// </summary>
    [DllImport(BTA_ETH_LIB_NAME, EntryPoint = "BTAinitGrabbingConfig", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAETHinitGrabbingConfig(ref GrabbingConfig config);
    #endregion

    #region BtaP100.dll
    /// <summary>
    /// BtaP100.dll block: the same entry points and signatures as the BtaEth.dll block, bound under
    /// BTAP100 names so the dispatch methods can pick the library at run time. DllImport loads a
    /// library on its first call, so a library that cannot be found fails only then, with
    /// DllNotFoundException.
    /// </summary>
    [DllImport(BTA_P100_LIB_NAME, EntryPoint = "BTAgetConfigStructOrg", CallingConvention = CallingConvention.StdCall)]
    private static extern IntPtr BTAP100getConfigStructOrg(ref uint fieldCount, ref byte bytesPerField);

    /// <summary>
    /// The static constructor calls this once to learn the device types BtaP100.dll reports.
    /// </summary>
    [DllImport(BTA_P100_LIB_NAME, EntryPoint = "BTAgetVersion", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAP100getVersion(ref uint verMaj, ref uint verMin, ref uint verNonFun, [MarshalAs(UnmanagedType.SysUInt)]IntPtr buildDateTime, uint buildDateTimeLen, [MarshalAs(UnmanagedType.LPArray)]UInt16[] supportedDeviceTypes, ref uint supportedDeviceTypesLen);

    [DllImport(BTA_P100_LIB_NAME, EntryPoint = "BTAinitConfig", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAP100initConfig([MarshalAs(UnmanagedType.SysUInt)]IntPtr config);

    [DllImport(BTA_P100_LIB_NAME, EntryPoint = "BTAopen", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAP100open([MarshalAs(UnmanagedType.SysUInt)]IntPtr config, ref uint handle);

    [DllImport(BTA_P100_LIB_NAME, EntryPoint = "BTAclose", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAP100close(ref uint handle);

    [DllImport(BTA_P100_LIB_NAME, EntryPoint = "BTAgetDeviceInfo", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAP100getDeviceInfo(uint handle, [MarshalAs(UnmanagedType.SysUInt)] ref IntPtr deviceInfo);

    [DllImport(BTA_P100_LIB_NAME, EntryPoint = "BTAfreeDeviceInfo", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAP100freeDeviceInfo([MarshalAs(UnmanagedType.SysUInt)]IntPtr deviceInfo);

    [DllImport(BTA_P100_LIB_NAME, EntryPoint = "BTAisRunning", CallingConvention = CallingConvention.StdCall)]
    private static extern byte BTAP100isRunning(uint handle);

    [DllImport(BTA_P100_LIB_NAME, EntryPoint = "BTAisConnected", CallingConvention = CallingConvention.StdCall)]
    private static extern byte BTAP100isConnected(uint handle);

    [DllImport(BTA_P100_LIB_NAME, EntryPoint = "BTAsetKeepAliveMsgInterval", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAP100setKeepAliveMsgInterval(uint handle, float interval);

    [DllImport(BTA_P100_LIB_NAME, EntryPoint = "BTAsetControlCrcEnabled", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAP100setControlCrcEnabled(uint handle, byte enabled);

    [DllImport(BTA_P100_LIB_NAME, EntryPoint = "BTAsetFrameMode", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAP100setFrameMode(uint handle, FrameMode frameMode);

    [DllImport(BTA_P100_LIB_NAME, EntryPoint = "BTAgetIntegrationTime", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAP100getIntegrationTime(uint handle, ref uint integrationTime);

    [DllImport(BTA_P100_LIB_NAME, EntryPoint = "BTAsetIntegrationTime", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAP100setIntegrationTime(uint handle, uint integrationTime);

    [DllImport(BTA_P100_LIB_NAME, EntryPoint = "BTAgetFrameRate", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAP100getFrameRate(uint handle, ref float frameRate);

    [DllImport(BTA_P100_LIB_NAME, EntryPoint = "BTAsetFrameRate", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAP100setFrameRate(uint handle, float frameRate);

    [DllImport(BTA_P100_LIB_NAME, EntryPoint = "BTAgetModulationFrequency", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAP100getModulationFrequency(uint handle, ref uint modulationFrequency);

    [DllImport(BTA_P100_LIB_NAME, EntryPoint = "BTAsetModulationFrequency", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAP100setModulationFrequency(uint handle, uint modulationFrequency);

    [DllImport(BTA_P100_LIB_NAME, EntryPoint = "BTAgetGlobalOffset", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAP100getGlobalOffset(uint handle, ref float offset);

    [DllImport(BTA_P100_LIB_NAME, EntryPoint = "BTAsetGlobalOffset", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAP100setGlobalOffset(uint handle, float offset);

    [DllImport(BTA_P100_LIB_NAME, EntryPoint = "BTAreadRegister", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAP100readRegister(uint handle, uint address, [MarshalAs(UnmanagedType.LPArray)] uint[] data, ref uint length);

    [DllImport(BTA_P100_LIB_NAME, EntryPoint = "BTAwriteRegister", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAP100writeRegister(uint handle, uint address, [MarshalAs(UnmanagedType.LPArray)] uint[] data, ref uint length);

    [DllImport(BTA_P100_LIB_NAME, EntryPoint = "BTAsendReset", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAP100sendReset(uint handle);

    [DllImport(BTA_P100_LIB_NAME, EntryPoint = "BTAflashUpdate", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAP100flashUpdate(uint handle, ref FlashUpdateConfig config, ProgressReportFunctionPointer progressReport);

    [DllImport(BTA_P100_LIB_NAME, EntryPoint = "BTAfirmwareUpdate", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAP100firmwareUpdate(uint handle, [MarshalAs(UnmanagedType.SysUInt)] IntPtr filename, ProgressReportFunctionPointer progressReport);

    /// <summary>
    /// Frames from this library are released through BTAP100freeFrame, never through another
    /// library's free call.
    /// </summary>
    [DllImport(BTA_P100_LIB_NAME, EntryPoint = "BTAgetFrame", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAP100getFrame(uint handle, [MarshalAs(UnmanagedType.SysUInt)] ref IntPtr frame, uint timeout);

    [DllImport(BTA_P100_LIB_NAME, EntryPoint = "BTAwriteCurrentConfigToNvm", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAP100writeCurrentConfigToNvm(uint handle);

    [DllImport(BTA_P100_LIB_NAME, EntryPoint = "BTArestoreDefaultConfig", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAP100restoreDefaultConfig(uint handle);

    [DllImport(BTA_P100_LIB_NAME, EntryPoint = "BTAfreeFrame", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAP100freeFrame([MarshalAs(UnmanagedType.SysUInt)] ref IntPtr frame);

    [DllImport(BTA_P100_LIB_NAME, EntryPoint = "BTAcloneFrame", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAP100cloneFrame(ref Frame frameSrc, ref IntPtr frameDst);

    [DllImport(BTA_P100_LIB_NAME, EntryPoint = "BTAgetSerializedFrameLen", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAP100getSerializedLength(ref Frame frame, ref uint frameSerializedLen);

    [DllImport(BTA_P100_LIB_NAME, EntryPoint = "BTAserializeFrame", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAP100serializeFrame(ref Frame frame, Byte[] frameSerialized, ref uint frameSerializedLen);

    [DllImport(BTA_P100_LIB_NAME, EntryPoint = "BTAdeserializeFrame", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAP100deserializeFrame(ref IntPtr frame, Byte[] frameSerialized, ref uint frameSerializedLen);

    [DllImport(BTA_P100_LIB_NAME, EntryPoint = "BTAstartGrabbing", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAP100startGrabbing(uint handle, ref GrabbingConfig config);

    [DllImport(BTA_P100_LIB_NAME, EntryPoint = "BTAstartGrabbing", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAP100startGrabbing(uint handle, IntPtr config);

    [DllImport(BTA_P100_LIB_NAME, EntryPoint = "BTAinitGrabbingConfig", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAP100initGrabbingConfig(ref GrabbingConfig config);
    #endregion

    #region BtaUart.dll
    /// <summary>
    /// BtaUart.dll block with the same entry points. The IntPtr overload of BTAstartGrabbing is
    /// declared before the by-reference one here; the two are told apart only by parameter type, so
    /// the order has no effect.
    /// </summary>
    [DllImport(BTA_UART_LIB_NAME, EntryPoint = "BTAgetConfigStructOrg", CallingConvention = CallingConvention.StdCall)]
    private static extern IntPtr BTAUARTgetConfigStructOrg(ref uint fieldCount, ref byte bytesPerField);

    [DllImport(BTA_UART_LIB_NAME, EntryPoint = "BTAgetVersion", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAUARTgetVersion(ref uint verMaj, ref uint verMin, ref uint verNonFun, [MarshalAs(UnmanagedType.SysUInt)]IntPtr buildDateTime, uint buildDateTimeLen, [MarshalAs(UnmanagedType.LPArray)]UInt16[] supportedDeviceTypes, ref uint supportedDeviceTypesLen);

    [DllImport(BTA_UART_LIB_NAME, EntryPoint = "BTAinitConfig", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAUARTinitConfig([MarshalAs(UnmanagedType.SysUInt)]IntPtr config);

    [DllImport(BTA_UART_LIB_NAME, EntryPoint = "BTAopen", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAUARTopen([MarshalAs(UnmanagedType.SysUInt)]IntPtr config, ref uint handle);

    [DllImport(BTA_UART_LIB_NAME, EntryPoint = "BTAclose", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAUARTclose(ref uint handle);

    [DllImport(BTA_UART_LIB_NAME, EntryPoint = "BTAgetDeviceInfo", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAUARTgetDeviceInfo(uint handle, [MarshalAs(UnmanagedType.SysUInt)] ref IntPtr deviceInfo);

    [DllImport(BTA_UART_LIB_NAME, EntryPoint = "BTAfreeDeviceInfo", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAUARTfreeDeviceInfo([MarshalAs(UnmanagedType.SysUInt)]IntPtr deviceInfo);

    [DllImport(BTA_UART_LIB_NAME, EntryPoint = "BTAisRunning", CallingConvention = CallingConvention.StdCall)]
    private static extern byte BTAUARTisRunning(uint handle);

    [DllImport(BTA_UART_LIB_NAME, EntryPoint = "BTAisConnected", CallingConvention = CallingConvention.StdCall)]
    private static extern byte BTAUARTisConnected(uint handle);

    [DllImport(BTA_UART_LIB_NAME, EntryPoint = "BTAsetKeepAliveMsgInterval", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAUARTsetKeepAliveMsgInterval(uint handle, float interval);

    [DllImport(BTA_UART_LIB_NAME, EntryPoint = "BTAsetControlCrcEnabled", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAUARTsetControlCrcEnabled(uint handle, byte enabled);

    [DllImport(BTA_UART_LIB_NAME, EntryPoint = "BTAsetFrameMode", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAUARTsetFrameMode(uint handle, FrameMode frameMode);

    [DllImport(BTA_UART_LIB_NAME, EntryPoint = "BTAgetIntegrationTime", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAUARTgetIntegrationTime(uint handle, ref uint integrationTime);

    [DllImport(BTA_UART_LIB_NAME, EntryPoint = "BTAsetIntegrationTime", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAUARTsetIntegrationTime(uint handle, uint integrationTime);

    [DllImport(BTA_UART_LIB_NAME, EntryPoint = "BTAgetFrameRate", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAUARTgetFrameRate(uint handle, ref float frameRate);

    [DllImport(BTA_UART_LIB_NAME, EntryPoint = "BTAsetFrameRate", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAUARTsetFrameRate(uint handle, float frameRate);

    [DllImport(BTA_UART_LIB_NAME, EntryPoint = "BTAgetModulationFrequency", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAUARTgetModulationFrequency(uint handle, ref uint modulationFrequency);

    [DllImport(BTA_UART_LIB_NAME, EntryPoint = "BTAsetModulationFrequency", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAUARTsetModulationFrequency(uint handle, uint modulationFrequency);

    [DllImport(BTA_UART_LIB_NAME, EntryPoint = "BTAgetGlobalOffset", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAUARTgetGlobalOffset(uint handle, ref float offset);

    [DllImport(BTA_UART_LIB_NAME, EntryPoint = "BTAsetGlobalOffset", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAUARTsetGlobalOffset(uint handle, float offset);

    [DllImport(BTA_UART_LIB_NAME, EntryPoint = "BTAreadRegister", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAUARTreadRegister(uint handle, uint address, [MarshalAs(UnmanagedType.LPArray)] uint[] data, ref uint length);

    [DllImport(BTA_UART_LIB_NAME, EntryPoint = "BTAwriteRegister", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAUARTwriteRegister(uint handle, uint address, [MarshalAs(UnmanagedType.LPArray)] uint[] data, ref uint length);

    [DllImport(BTA_UART_LIB_NAME, EntryPoint = "BTAsendReset", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAUARTsendReset(uint handle);

    [DllImport(BTA_UART_LIB_NAME, EntryPoint = "BTAflashUpdate", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAUARTflashUpdate(uint handle, ref FlashUpdateConfig config, ProgressReportFunctionPointer progressReport);

    [DllImport(BTA_UART_LIB_NAME, EntryPoint = "BTAfirmwareUpdate", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAUARTfirmwareUpdate(uint handle, [MarshalAs(UnmanagedType.SysUInt)] IntPtr filename, ProgressReportFunctionPointer progressReport);

    [DllImport(BTA_UART_LIB_NAME, EntryPoint = "BTAgetFrame", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAUARTgetFrame(uint handle, [MarshalAs(UnmanagedType.SysUInt)] ref IntPtr frame, uint timeout);

    [DllImport(BTA_UART_LIB_NAME, EntryPoint = "BTAwriteCurrentConfigToNvm", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAUARTwriteCurrentConfigToNvm(uint handle);

    [DllImport(BTA_UART_LIB_NAME, EntryPoint = "BTArestoreDefaultConfig", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAUARTrestoreDefaultConfig(uint handle);

    [DllImport(BTA_UART_LIB_NAME, EntryPoint = "BTAfreeFrame", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAUARTfreeFrame([MarshalAs(UnmanagedType.SysUInt)] ref IntPtr frame);

    [DllImport(BTA_UART_LIB_NAME, EntryPoint = "BTAcloneFrame", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAUARTcloneFrame(ref Frame frameSrc, ref IntPtr frameDst);

    [DllImport(BTA_UART_LIB_NAME, EntryPoint = "BTAgetSerializedFrameLen", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAUARTgetSerializedLength(ref Frame frame, ref uint frameSerializedLen);

    [DllImport(BTA_UART_LIB_NAME, EntryPoint = "BTAserializeFrame", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAUARTserializeFrame(ref Frame frame, Byte[] frameSerialized, ref uint frameSerializedLen);

    [DllImport(BTA_UART_LIB_NAME, EntryPoint = "BTAdeserializeFrame", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAUARTdeserializeFrame(ref IntPtr frame, Byte[] frameSerialized, ref uint frameSerializedLen);

    [DllImport(BTA_UART_LIB_NAME, EntryPoint = "BTAstartGrabbing", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAUARTstartGrabbing(uint handle, IntPtr config);

    [DllImport(BTA_UART_LIB_NAME, EntryPoint = "BTAstartGrabbing", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAUARTstartGrabbing(uint handle, ref GrabbingConfig config);

    [DllImport(BTA_UART_LIB_NAME, EntryPoint = "BTAinitGrabbingConfig", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAUARTinitGrabbingConfig(ref GrabbingConfig config);
    #endregion

    #region BtaUvc.dll
    /// <summary>
    /// BtaUvc.dll block, again the same entry points and signatures under BTAUVC names.
    /// </summary>
    [DllImport(BTA_UVC_LIB_NAME, EntryPoint = "BTAgetConfigStructOrg", CallingConvention = CallingConvention.StdCall)]
    private static extern IntPtr BTAUVCgetConfigStructOrg(ref uint fieldCount, ref byte bytesPerField);

    [DllImport(BTA_UVC_LIB_NAME, EntryPoint = "BTAgetVersion", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAUVCgetVersion(ref uint verMaj, ref uint verMin, ref uint verNonFun, [MarshalAs(UnmanagedType.SysUInt)]IntPtr buildDateTime, uint buildDateTimeLen, [MarshalAs(UnmanagedType.LPArray)]UInt16[] supportedDeviceTypes, ref uint supportedDeviceTypesLen);

    [DllImport(BTA_UVC_LIB_NAME, EntryPoint = "BTAinitConfig", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAUVCinitConfig([MarshalAs(UnmanagedType.SysUInt)]IntPtr config);

    [DllImport(BTA_UVC_LIB_NAME, EntryPoint = "BTAopen", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAUVCopen([MarshalAs(UnmanagedType.SysUInt)]IntPtr config, ref uint handle);

    [DllImport(BTA_UVC_LIB_NAME, EntryPoint = "BTAclose", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAUVCclose(ref uint handle);

    [DllImport(BTA_UVC_LIB_NAME, EntryPoint = "BTAgetDeviceInfo", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAUVCgetDeviceInfo(uint handle, [MarshalAs(UnmanagedType.SysUInt)] ref IntPtr deviceInfo);

    [DllImport(BTA_UVC_LIB_NAME, EntryPoint = "BTAfreeDeviceInfo", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAUVCfreeDeviceInfo([MarshalAs(UnmanagedType.SysUInt)]IntPtr deviceInfo);

    [DllImport(BTA_UVC_LIB_NAME, EntryPoint = "BTAisRunning", CallingConvention = CallingConvention.StdCall)]
    private static extern byte BTAUVCisRunning(uint handle);

    [DllImport(BTA_UVC_LIB_NAME, EntryPoint = "BTAisConnected", CallingConvention = CallingConvention.StdCall)]
    private static extern byte BTAUVCisConnected(uint handle);

    [DllImport(BTA_UVC_LIB_NAME, EntryPoint = "BTAsetKeepAliveMsgInterval", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAUVCsetKeepAliveMsgInterval(uint handle, float interval);

    [DllImport(BTA_UVC_LIB_NAME, EntryPoint = "BTAsetControlCrcEnabled", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAUVCsetControlCrcEnabled(uint handle, byte enabled);

    [DllImport(BTA_UVC_LIB_NAME, EntryPoint = "BTAsetFrameMode", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAUVCsetFrameMode(uint handle, FrameMode frameMode);

    [DllImport(BTA_UVC_LIB_NAME, EntryPoint = "BTAgetIntegrationTime", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAUVCgetIntegrationTime(uint handle, ref uint integrationTime);

    [DllImport(BTA_UVC_LIB_NAME, EntryPoint = "BTAsetIntegrationTime", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAUVCsetIntegrationTime(uint handle, uint integrationTime);

    [DllImport(BTA_UVC_LIB_NAME, EntryPoint = "BTAgetFrameRate", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAUVCgetFrameRate(uint handle, ref float frameRate);

    [DllImport(BTA_UVC_LIB_NAME, EntryPoint = "BTAsetFrameRate", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAUVCsetFrameRate(uint handle, float frameRate);

    [DllImport(BTA_UVC_LIB_NAME, EntryPoint = "BTAgetModulationFrequency", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAUVCgetModulationFrequency(uint handle, ref uint modulationFrequency);

    [DllImport(BTA_UVC_LIB_NAME, EntryPoint = "BTAsetModulationFrequency", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAUVCsetModulationFrequency(uint handle, uint modulationFrequency);

    [DllImport(BTA_UVC_LIB_NAME, EntryPoint = "BTAgetGlobalOffset", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAUVCgetGlobalOffset(uint handle, ref float offset);

    [DllImport(BTA_UVC_LIB_NAME, EntryPoint = "BTAsetGlobalOffset", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAUVCsetGlobalOffset(uint handle, float offset);

    [DllImport(BTA_UVC_LIB_NAME, EntryPoint = "BTAreadRegister", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAUVCreadRegister(uint handle, uint address, [MarshalAs(UnmanagedType.LPArray)] uint[] data, ref uint length);

    [DllImport(BTA_UVC_LIB_NAME, EntryPoint = "BTAwriteRegister", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAUVCwriteRegister(uint handle, uint address, [MarshalAs(UnmanagedType.LPArray)] uint[] data, ref uint length);

    [DllImport(BTA_UVC_LIB_NAME, EntryPoint = "BTAsendReset", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAUVCsendReset(uint handle);

    [DllImport(BTA_UVC_LIB_NAME, EntryPoint = "BTAflashUpdate", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAUVCflashUpdate(uint handle, ref FlashUpdateConfig config, ProgressReportFunctionPointer progressReport);

    [DllImport(BTA_UVC_LIB_NAME, EntryPoint = "BTAfirmwareUpdate", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAUVCfirmwareUpdate(uint handle, [MarshalAs(UnmanagedType.SysUInt)] IntPtr filename, ProgressReportFunctionPointer progressReport);

    [DllImport(BTA_UVC_LIB_NAME, EntryPoint = "BTAgetFrame", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAUVCgetFrame(uint handle, [MarshalAs(UnmanagedType.SysUInt)] ref IntPtr frame, uint timeout);

    [DllImport(BTA_UVC_LIB_NAME, EntryPoint = "BTAwriteCurrentConfigToNvm", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAUVCwriteCurrentConfigToNvm(uint handle);

    [DllImport(BTA_UVC_LIB_NAME, EntryPoint = "BTArestoreDefaultConfig", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAUVCrestoreDefaultConfig(uint handle);

    [DllImport(BTA_UVC_LIB_NAME, EntryPoint = "BTAfreeFrame", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAUVCfreeFrame([MarshalAs(UnmanagedType.SysUInt)] ref IntPtr frame);

    [DllImport(BTA_UVC_LIB_NAME, EntryPoint = "BTAcloneFrame", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAUVCcloneFrame(ref Frame frameSrc, ref IntPtr frameDst);

    [DllImport(BTA_UVC_LIB_NAME, EntryPoint = "BTAgetSerializedFrameLen", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAUVCgetSerializedLength(ref Frame frame, ref uint frameSerializedLen);

    [DllImport(BTA_UVC_LIB_NAME, EntryPoint = "BTAserializeFrame", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAUVCserializeFrame(ref Frame frame, Byte[] frameSerialized, ref uint frameSerializedLen);

    [DllImport(BTA_UVC_LIB_NAME, EntryPoint = "BTAdeserializeFrame", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAUVCdeserializeFrame(ref IntPtr frame, Byte[] frameSerialized, ref uint frameSerializedLen);

    [DllImport(BTA_UVC_LIB_NAME, EntryPoint = "BTAstartGrabbing", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAUVCstartGrabbing(uint handle, IntPtr config);

    [DllImport(BTA_UVC_LIB_NAME, EntryPoint = "BTAstartGrabbing", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAUVCstartGrabbing(uint handle, ref GrabbingConfig config);

    [DllImport(BTA_UVC_LIB_NAME, EntryPoint = "BTAinitGrabbingConfig", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTAUVCinitGrabbingConfig(ref GrabbingConfig config);
    #endregion

    #region BtaStream.dll
    /// <summary>
    /// BtaStream.dll block, the last of the five, under BTASTREAM names.
    /// </summary>
    [DllImport(BTA_STREAM_LIB_NAME, EntryPoint = "BTAgetConfigStructOrg", CallingConvention = CallingConvention.StdCall)]
    private static extern IntPtr BTASTREAMgetConfigStructOrg(ref uint fieldCount, ref byte bytesPerField);

    [DllImport(BTA_STREAM_LIB_NAME, EntryPoint = "BTAgetVersion", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTASTREAMgetVersion(ref uint verMaj, ref uint verMin, ref uint verNonFun, [MarshalAs(UnmanagedType.SysUInt)]IntPtr buildDateTime, uint buildDateTimeLen, [MarshalAs(UnmanagedType.LPArray)]UInt16[] supportedDeviceTypes, ref uint supportedDeviceTypesLen);

    [DllImport(BTA_STREAM_LIB_NAME, EntryPoint = "BTAinitConfig", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTASTREAMinitConfig([MarshalAs(UnmanagedType.SysUInt)]IntPtr config);

    [DllImport(BTA_STREAM_LIB_NAME, EntryPoint = "BTAopen", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTASTREAMopen([MarshalAs(UnmanagedType.SysUInt)]IntPtr config, ref uint handle);

    [DllImport(BTA_STREAM_LIB_NAME, EntryPoint = "BTAclose", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTASTREAMclose(ref uint handle);

    [DllImport(BTA_STREAM_LIB_NAME, EntryPoint = "BTAgetDeviceInfo", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTASTREAMgetDeviceInfo(uint handle, [MarshalAs(UnmanagedType.SysUInt)] ref IntPtr deviceInfo);

    [DllImport(BTA_STREAM_LIB_NAME, EntryPoint = "BTAfreeDeviceInfo", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTASTREAMfreeDeviceInfo([MarshalAs(UnmanagedType.SysUInt)]IntPtr deviceInfo);

    [DllImport(BTA_STREAM_LIB_NAME, EntryPoint = "BTAisRunning", CallingConvention = CallingConvention.StdCall)]
    private static extern byte BTASTREAMisRunning(uint handle);

    [DllImport(BTA_STREAM_LIB_NAME, EntryPoint = "BTAisConnected", CallingConvention = CallingConvention.StdCall)]
    private static extern byte BTASTREAMisConnected(uint handle);

    [DllImport(BTA_STREAM_LIB_NAME, EntryPoint = "BTAsetKeepAliveMsgInterval", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTASTREAMsetKeepAliveMsgInterval(uint handle, float interval);

    [DllImport(BTA_STREAM_LIB_NAME, EntryPoint = "BTAsetControlCrcEnabled", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTASTREAMsetControlCrcEnabled(uint handle, byte enabled);

    [DllImport(BTA_STREAM_LIB_NAME, EntryPoint = "BTAsetFrameMode", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTASTREAMsetFrameMode(uint handle, FrameMode frameMode);

    [DllImport(BTA_STREAM_LIB_NAME, EntryPoint = "BTAgetIntegrationTime", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTASTREAMgetIntegrationTime(uint handle, ref uint integrationTime);

    [DllImport(BTA_STREAM_LIB_NAME, EntryPoint = "BTAsetIntegrationTime", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTASTREAMsetIntegrationTime(uint handle, uint integrationTime);

    [DllImport(BTA_STREAM_LIB_NAME, EntryPoint = "BTAgetFrameRate", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTASTREAMgetFrameRate(uint handle, ref float frameRate);

    [DllImport(BTA_STREAM_LIB_NAME, EntryPoint = "BTAsetFrameRate", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTASTREAMsetFrameRate(uint handle, float frameRate);

    [DllImport(BTA_STREAM_LIB_NAME, EntryPoint = "BTAgetModulationFrequency", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTASTREAMgetModulationFrequency(uint handle, ref uint modulationFrequency);

    [DllImport(BTA_STREAM_LIB_NAME, EntryPoint = "BTAsetModulationFrequency", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTASTREAMsetModulationFrequency(uint handle, uint modulationFrequency);

    [DllImport(BTA_STREAM_LIB_NAME, EntryPoint = "BTAgetGlobalOffset", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTASTREAMgetGlobalOffset(uint handle, ref float offset);

    [DllImport(BTA_STREAM_LIB_NAME, EntryPoint = "BTAsetGlobalOffset", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTASTREAMsetGlobalOffset(uint handle, float offset);

    [DllImport(BTA_STREAM_LIB_NAME, EntryPoint = "BTAreadRegister", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTASTREAMreadRegister(uint handle, uint address, [MarshalAs(UnmanagedType.LPArray)] uint[] data, ref uint length);

    [DllImport(BTA_STREAM_LIB_NAME, EntryPoint = "BTAwriteRegister", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTASTREAMwriteRegister(uint handle, uint address, [MarshalAs(UnmanagedType.LPArray)] uint[] data, ref uint length);

    [DllImport(BTA_STREAM_LIB_NAME, EntryPoint = "BTAsendReset", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTASTREAMsendReset(uint handle);

    [DllImport(BTA_STREAM_LIB_NAME, EntryPoint = "BTAflashUpdate", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTASTREAMflashUpdate(uint handle, ref FlashUpdateConfig config, ProgressReportFunctionPointer progressReport);

    [DllImport(BTA_STREAM_LIB_NAME, EntryPoint = "BTAfirmwareUpdate", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTASTREAMfirmwareUpdate(uint handle, [MarshalAs(UnmanagedType.SysUInt)] IntPtr filename, ProgressReportFunctionPointer progressReport);

    [DllImport(BTA_STREAM_LIB_NAME, EntryPoint = "BTAgetFrame", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTASTREAMgetFrame(uint handle, [MarshalAs(UnmanagedType.SysUInt)] ref IntPtr frame, uint timeout);

    [DllImport(BTA_STREAM_LIB_NAME, EntryPoint = "BTAwriteCurrentConfigToNvm", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTASTREAMwriteCurrentConfigToNvm(uint handle);

    [DllImport(BTA_STREAM_LIB_NAME, EntryPoint = "BTArestoreDefaultConfig", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTASTREAMrestoreDefaultConfig(uint handle);

    [DllImport(BTA_STREAM_LIB_NAME, EntryPoint = "BTAfreeFrame", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTASTREAMfreeFrame([MarshalAs(UnmanagedType.SysUInt)] ref IntPtr frame);

    [DllImport(BTA_STREAM_LIB_NAME, EntryPoint = "BTAcloneFrame", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTASTREAMcloneFrame(ref Frame frameSrc, ref IntPtr frameDst);

    [DllImport(BTA_STREAM_LIB_NAME, EntryPoint = "BTAgetSerializedFrameLen", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTASTREAMgetSerializedLength(ref Frame frame, ref uint frameSerializedLen);

    [DllImport(BTA_STREAM_LIB_NAME, EntryPoint = "BTAserializeFrame", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTASTREAMserializeFrame(ref Frame frame, Byte[] frameSerialized, ref uint frameSerializedLen);

    [DllImport(BTA_STREAM_LIB_NAME, EntryPoint = "BTAdeserializeFrame", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTASTREAMdeserializeFrame(ref IntPtr frame, Byte[] frameSerialized, ref uint frameSerializedLen);

    [DllImport(BTA_STREAM_LIB_NAME, EntryPoint = "BTAstartGrabbing", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTASTREAMstartGrabbing(uint handle, IntPtr config);

    [DllImport(BTA_STREAM_LIB_NAME, EntryPoint = "BTAstartGrabbing", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTASTREAMstartGrabbing(uint handle, ref GrabbingConfig config);

    [DllImport(BTA_STREAM_LIB_NAME, EntryPoint = "BTAinitGrabbingConfig", CallingConvention = CallingConvention.StdCall)]
    private static extern Status BTASTREAMinitGrabbingConfig(ref GrabbingConfig config);
    #endregion

    #region Cross library call
    /// <summary>
    /// Returns IntPtr.Zero for a name that matches none of the five constants, which
    /// toElneTroConfig and freeElneTroConfig treat like a library with no table.
    /// </summary>
    public static IntPtr getConfigStructOrg(String libName, ref uint fieldCount, ref byte bytesPerField)
    {
      // Every dispatch method below uses this same if-else chain; a null libName or any other
      // string falls through to the fallback value after the chain.
      if (libName == BTA_ETH_LIB_NAME)
      {
        return BTAETHgetConfigStructOrg(ref fieldCount, ref bytesPerField);
      }
      else if (libName == BTA_P100_LIB_NAME)
      {
        return BTAP100getConfigStructOrg(ref fieldCount, ref bytesPerField);
      }
      else if (libName == BTA_UART_LIB_NAME)
      {
        return BTAUARTgetConfigStructOrg(ref fieldCount, ref bytesPerField);
      }
      else if (libName == BTA_UVC_LIB_NAME)
      {
        return BTAUVCgetConfigStructOrg(ref fieldCount, ref bytesPerField);
      }
      else if (libName == BTA_STREAM_LIB_NAME)
      {
        return BTASTREAMgetConfigStructOrg(ref fieldCount, ref bytesPerField);
      }
      return IntPtr.Zero;
    }

    /// <summary>
    /// Forwards to the chosen library's version call. On Status.IllegalOperation nothing is called,
    /// so every ref argument keeps the value it came in with.
    /// </summary>
    public static Status getVersion(String libName, ref uint verMaj, ref uint verMin, ref uint verNonFun, IntPtr buildDateTime, uint buildDateTimeLen, UInt16[] supportedDeviceTypes, ref uint supportedDeviceTypesLen)
    {
      if (libName == BTA_ETH_LIB_NAME)
      {
        return BTAETHgetVersion(ref verMaj, ref verMin, ref verNonFun, buildDateTime, buildDateTimeLen, supportedDeviceTypes, ref supportedDeviceTypesLen);
      }
      else if (libName == BTA_P100_LIB_NAME)
      {
        return BTAP100getVersion(ref verMaj, ref verMin, ref verNonFun, buildDateTime, buildDateTimeLen, supportedDeviceTypes, ref supportedDeviceTypesLen);
      }
      else if (libName == BTA_UART_LIB_NAME)
      {
        return BTAUARTgetVersion(ref verMaj, ref verMin, ref verNonFun, buildDateTime, buildDateTimeLen, supportedDeviceTypes, ref supportedDeviceTypesLen);
      }
      else if (libName == BTA_UVC_LIB_NAME)
      {
        return BTAUVCgetVersion(ref verMaj, ref verMin, ref verNonFun, buildDateTime, buildDateTimeLen, supportedDeviceTypes, ref supportedDeviceTypesLen);
      }
      else if (libName == BTA_STREAM_LIB_NAME)
      {
        return BTASTREAMgetVersion(ref verMaj, ref verMin, ref verNonFun, buildDateTime, buildDateTimeLen, supportedDeviceTypes, ref supportedDeviceTypesLen);
      }
      return Status.IllegalOperation;
    }

    /// <summary>
    /// config must be a block sized from the same library's getConfigStructOrg count times width,
    /// because the library fills that many slots.
    /// </summary>
    public static Status initConfig(String libName, IntPtr config)
    {
      if (libName == BTA_ETH_LIB_NAME)
      {
        return BTAETHinitConfig(config);
      }
      else if (libName == BTA_P100_LIB_NAME)
      {
        return BTAP100initConfig(config);
      }
      else if (libName == BTA_UART_LIB_NAME)
      {
        return BTAUARTinitConfig(config);
      }
      else if (libName == BTA_UVC_LIB_NAME)
      {
        return BTAUVCinitConfig(config);
      }
      else if (libName == BTA_STREAM_LIB_NAME)
      {
        return BTASTREAMinitConfig(config);
      }
      return Status.IllegalOperation;
    }

    /// <summary>
    /// handle is written only when the name matches a library; on IllegalOperation it keeps its
    /// incoming value.
    /// </summary>
    public static Status open(String libName, IntPtr config, ref uint handle)
    {
      if (libName == BTA_ETH_LIB_NAME)
      {
        return BTAETHopen(config, ref handle);
      }
      else if (libName == BTA_P100_LIB_NAME)
      {
        return BTAP100open(config, ref handle);
      }
      else if (libName == BTA_UART_LIB_NAME)
      {
        return BTAUARTopen(config, ref handle);
      }
      else if (libName == BTA_UVC_LIB_NAME)
      {
        return BTAUVCopen(config, ref handle);
      }
      else if (libName == BTA_STREAM_LIB_NAME)
      {
        return BTASTREAMopen(config, ref handle);
      }
      return Status.IllegalOperation;
    }

    /// <summary>
    /// Must be given the libName that opened the handle, since each library has its own handle
    /// values.
    /// </summary>
    public static Status close(String libName, ref uint handle)
    {
      if (libName == BTA_ETH_LIB_NAME)
      {
        return BTAETHclose(ref handle);
      }
      else if (libName == BTA_P100_LIB_NAME)
      {
        return BTAP100close(ref handle);
      }
      else if (libName == BTA_UART_LIB_NAME)
      {
        return BTAUARTclose(ref handle);
      }
      else if (libName == BTA_UVC_LIB_NAME)
      {
        return BTAUVCclose(ref handle);
      }
      else if (libName == BTA_STREAM_LIB_NAME)
      {
        return BTASTREAMclose(ref handle);
      }
      return Status.IllegalOperation;
    }

    /// <summary>
    /// On IllegalOperation deviceInfo keeps its incoming value, so the status needs checking before
    /// the pointer goes to toJalveTiaDeviceInfo.
    /// </summary>
    public static Status getDeviceInfo(String libName, uint handle, ref IntPtr deviceInfo)
    {
      if (libName == BTA_ETH_LIB_NAME)
      {
        return BTAETHgetDeviceInfo(handle, ref deviceInfo);
      }
      else if (libName == BTA_P100_LIB_NAME)
      {
        return BTAP100getDeviceInfo(handle, ref deviceInfo);
      }
      else if (libName == BTA_UART_LIB_NAME)
      {
        return BTAUARTgetDeviceInfo(handle, ref deviceInfo);
      }
      else if (libName == BTA_UVC_LIB_NAME)
      {
        return BTAUVCgetDeviceInfo(handle, ref deviceInfo);
      }
      else if (libName == BTA_STREAM_LIB_NAME)
      {
        return BTASTREAMgetDeviceInfo(handle, ref deviceInfo);
      }
      return Status.IllegalOperation;
    }

    /// <summary>
    /// Pairs with getDeviceInfo: the pointer goes back to the library named by libName, which has
    /// to be the one that produced it.
    /// </summary>
    public static Status freeDeviceInfo(String libName, [MarshalAs(UnmanagedType.SysUInt)] IntPtr deviceInfo)
    {
      if (libName == BTA_ETH_LIB_NAME)
      {
        return BTAETHfreeDeviceInfo(deviceInfo);
      }
      else if (libName == BTA_P100_LIB_NAME)
      {
        return BTAP100freeDeviceInfo(deviceInfo);
      }
      else if (libName == BTA_UART_LIB_NAME)
      {
        return BTAUARTfreeDeviceInfo(deviceInfo);
      }
      else if (libName == BTA_UVC_LIB_NAME)
      {
        return BTAUVCfreeDeviceInfo(deviceInfo);
      }
      else if (libName == BTA_STREAM_LIB_NAME)
      {
        return BTASTREAMfreeDeviceInfo(deviceInfo);
      }
      return Status.IllegalOperation;
    }

    /// <summary>
    /// Unlike the Status methods, an unknown name gives 0 here, the same value a library can return
    /// itself, so the result does not show whether a library was reached.
    /// </summary>
    public static byte isRunning(String libName, uint handle)
    {
      if (libName == BTA_ETH_LIB_NAME)
      {
        return BTAETHisRunning(handle);
      }
      else if (libName == BTA_P100_LIB_NAME)
      {
        return BTAP100isRunning(handle);
      }
      else if (libName == BTA_UART_LIB_NAME)
      {
        return BTAUARTisRunning(handle);
      }
      else if (libName == BTA_UVC_LIB_NAME)
      {
        return BTAUVCisRunning(handle);
      }
      else if (libName == BTA_STREAM_LIB_NAME)
      {
        return BTASTREAMisRunning(handle);
      }
      return 0;
    }

    /// <summary>
    /// Same fallback as isRunning: 0 for an unknown name.
    /// </summary>
    public static byte isConnected(String libName, uint handle)
    {
      if (libName == BTA_ETH_LIB_NAME)
      {
        return BTAETHisConnected(handle);
      }
      else if (libName == BTA_P100_LIB_NAME)
      {
        return BTAP100isConnected(handle);
      }
      else if (libName == BTA_UART_LIB_NAME)
      {
        return BTAUARTisConnected(handle);
      }
      else if (libName == BTA_UVC_LIB_NAME)
      {
        return BTAUVCisConnected(handle);
      }
      else if (libName == BTA_STREAM_LIB_NAME)
      {
        return BTASTREAMisConnected(handle);
      }
      return 0;
    }

    /// <summary>
    /// interval is forwarded as a float without any range check.
    /// </summary>
    public static Status setKeepAliveMsgInterval(String libName, uint handle, float interval)
    {
      if (libName == BTA_ETH_LIB_NAME)
      {
        return BTAETHsetKeepAliveMsgInterval(handle, interval);
      }
      else if (libName == BTA_P100_LIB_NAME)
      {
        return BTAP100setKeepAliveMsgInterval(handle, interval);
      }
      else if (libName == BTA_UART_LIB_NAME)
      {
        return BTAUARTsetKeepAliveMsgInterval(handle, interval);
      }
      else if (libName == BTA_UVC_LIB_NAME)
      {
        return BTAUVCsetKeepAliveMsgInterval(handle, interval);
      }
      else if (libName == BTA_STREAM_LIB_NAME)
      {
        return BTASTREAMsetKeepAliveMsgInterval(handle, interval);
      }
      return Status.IllegalOperation;
    }

    /// <summary>
    /// enabled reaches the library as the caller's byte, with no conversion to 0 or 1.
    /// </summary>
    public static Status setControlCrcEnabled(String libName, uint handle, byte enabled)
    {
      if (libName == BTA_ETH_LIB_NAME)
      {
        return BTAETHsetControlCrcEnabled(handle, enabled);
      }
      else if (libName == BTA_P100_LIB_NAME)
      {
        return BTAP100setControlCrcEnabled(handle, enabled);
      }
      else if (libName == BTA_UART_LIB_NAME)
      {
        return BTAUARTsetControlCrcEnabled(handle, enabled);
      }
      else if (libName == BTA_UVC_LIB_NAME)
      {
        return BTAUVCsetControlCrcEnabled(handle, enabled);
      }
      else if (libName == BTA_STREAM_LIB_NAME)
      {
        return BTASTREAMsetControlCrcEnabled(handle, enabled);
      }
      return Status.IllegalOperation;
    }

    /// <summary>
    /// The frame mode is forwarded as is; the library's Status reports whether it was accepted.
    /// </summary>
    public static Status setFrameMode(String libName, uint handle, FrameMode frameMode)
    {
      if (libName == BTA_ETH_LIB_NAME)
      {
        return BTAETHsetFrameMode(handle, frameMode);
      }
      else if (libName == BTA_P100_LIB_NAME)
      {
        return BTAP100setFrameMode(handle, frameMode);
      }
      else if (libName == BTA_UART_LIB_NAME)
      {
        return BTAUARTsetFrameMode(handle, frameMode);
      }
      else if (libName == BTA_UVC_LIB_NAME)
      {
        return BTAUVCsetFrameMode(handle, frameMode);
      }
      else if (libName == BTA_STREAM_LIB_NAME)
      {
        return BTASTREAMsetFrameMode(handle, frameMode);
      }
      return Status.IllegalOperation;
    }

    /// <summary>
    /// integrationTime keeps its incoming value when the name matches no library.
    /// </summary>
    public static Status getIntegrationTime(String libName, uint handle, ref uint integrationTime)
    {
      if (libName == BTA_ETH_LIB_NAME)
      {
        return BTAETHgetIntegrationTime(handle, ref integrationTime);
      }
      else if (libName == BTA_P100_LIB_NAME)
      {
        return BTAP100getIntegrationTime(handle, ref integrationTime);
      }
      else if (libName == BTA_UART_LIB_NAME)
      {
        return BTAUARTgetIntegrationTime(handle, ref integrationTime);
      }
      else if (libName == BTA_UVC_LIB_NAME)
      {
        return BTAUVCgetIntegrationTime(handle, ref integrationTime);
      }
      else if (libName == BTA_STREAM_LIB_NAME)
      {
        return BTASTREAMgetIntegrationTime(handle, ref integrationTime);
      }
      return Status.IllegalOperation;
    }

    /// <summary>
    /// Forwarded without a range check on integrationTime.
    /// </summary>
    public static Status setIntegrationTime(String libName, uint handle, uint integrationTime)
    {
      if (libName == BTA_ETH_LIB_NAME)
      {
        return BTAETHsetIntegrationTime(handle, integrationTime);
      }
      else if (libName == BTA_P100_LIB_NAME)
      {
        return BTAP100setIntegrationTime(handle, integrationTime);
      }
      else if (libName == BTA_UART_LIB_NAME)
      {
        return BTAUARTsetIntegrationTime(handle, integrationTime);
      }
      else if (libName == BTA_UVC_LIB_NAME)
      {
        return BTAUVCsetIntegrationTime(handle, integrationTime);
      }
      else if (libName == BTA_STREAM_LIB_NAME)
      {
        return BTASTREAMsetIntegrationTime(handle, integrationTime);
      }
      return Status.IllegalOperation;
    }

    /// <summary>
    /// frameRate keeps its incoming value on IllegalOperation.
    /// </summary>
    public static Status getFrameRate(String libName, uint handle, ref float frameRate)
    {
      if (libName == BTA_ETH_LIB_NAME)
      {
        return BTAETHgetFrameRate(handle, ref frameRate);
      }
      else if (libName == BTA_P100_LIB_NAME)
      {
        return BTAP100getFrameRate(handle, ref frameRate);
      }
      else if (libName == BTA_UART_LIB_NAME)
      {
        return BTAUARTgetFrameRate(handle, ref frameRate);
      }
      else if (libName == BTA_UVC_LIB_NAME)
      {
        return BTAUVCgetFrameRate(handle, ref frameRate);
      }
      else if (libName == BTA_STREAM_LIB_NAME)
      {
        return BTASTREAMgetFrameRate(handle, ref frameRate);
      }
      return Status.IllegalOperation;
    }

    /// <summary>
    /// The float rate is forwarded unchanged.
    /// </summary>
    public static Status setFrameRate(String libName, uint handle, float frameRate)
    {
      if (libName == BTA_ETH_LIB_NAME)
      {
        return BTAETHsetFrameRate(handle, frameRate);
      }
      else if (libName == BTA_P100_LIB_NAME)
      {
        return BTAP100setFrameRate(handle, frameRate);
      }
      else if (libName == BTA_UART_LIB_NAME)
      {
        return BTAUARTsetFrameRate(handle, frameRate);
      }
      else if (libName == BTA_UVC_LIB_NAME)
      {
        return BTAUVCsetFrameRate(handle, frameRate);
      }
      else if (libName == BTA_STREAM_LIB_NAME)
      {
        return BTASTREAMsetFrameRate(handle, frameRate);
      }
      return Status.IllegalOperation;
    }

    /// <summary>
    /// modulationFrequency is written only by a matched library.
    /// </summary>
    public static Status getModulationFrequency(String libName, uint handle, ref uint modulationFrequency)
    {
      if (libName == BTA_ETH_LIB_NAME)
      {
        return BTAETHgetModulationFrequency(handle, ref modulationFrequency);
      }
      else if (libName == BTA_P100_LIB_NAME)
      {
        return BTAP100getModulationFrequency(handle, ref modulationFrequency);
      }
      else if (libName == BTA_UART_LIB_NAME)
      {
        return BTAUARTgetModulationFrequency(handle, ref modulationFrequency);
      }
      else if (libName == BTA_UVC_LIB_NAME)
      {
        return BTAUVCgetModulationFrequency(handle, ref modulationFrequency);
      }
      else if (libName == BTA_STREAM_LIB_NAME)
      {
        return BTASTREAMgetModulationFrequency(handle, ref modulationFrequency);
      }
      return Status.IllegalOperation;
    }

    /// <summary>
    /// Forwarded unchanged; toElneTroFrameExt later reads each channel's own modulationFrequency to
    /// scale distances.
    /// </summary>
    public static Status setModulationFrequency(String libName, uint handle, uint modulationFrequency)
    {
      if (libName == BTA_ETH_LIB_NAME)
      {
        return BTAETHsetModulationFrequency(handle, modulationFrequency);
      }
      else if (libName == BTA_P100_LIB_NAME)
      {
        return BTAP100setModulationFrequency(handle, modulationFrequency);
      }
      else if (libName == BTA_UART_LIB_NAME)
      {
        return BTAUARTsetModulationFrequency(handle, modulationFrequency);
      }
      else if (libName == BTA_UVC_LIB_NAME)
      {
        return BTAUVCsetModulationFrequency(handle, modulationFrequency);
      }
      else if (libName == BTA_STREAM_LIB_NAME)
      {
        return BTASTREAMsetModulationFrequency(handle, modulationFrequency);
      }
      return Status.IllegalOperation;
    }

    /// <summary>
    /// offset keeps its incoming value on IllegalOperation.
    /// </summary>
    public static Status getGlobalOffset(String libName, uint handle, ref float offset)
    {
      if (libName == BTA_ETH_LIB_NAME)
      {
        return BTAETHgetGlobalOffset(handle, ref offset);
      }
      else if (libName == BTA_P100_LIB_NAME)
      {
        return BTAP100getGlobalOffset(handle, ref offset);
      }
      else if (libName == BTA_UART_LIB_NAME)
      {
        return BTAUARTgetGlobalOffset(handle, ref offset);
      }
      else if (libName == BTA_UVC_LIB_NAME)
      {
        return BTAUVCgetGlobalOffset(handle, ref offset);
      }
      else if (libName == BTA_STREAM_LIB_NAME)
      {
        return BTASTREAMgetGlobalOffset(handle, ref offset);
      }
      return Status.IllegalOperation;
    }

    /// <summary>
    /// The offset is forwarded as a float.
    /// </summary>
    public static Status setGlobalOffset(String libName, uint handle, float offset)
    {
      if (libName == BTA_ETH_LIB_NAME)
      {
        return BTAETHsetGlobalOffset(handle, offset);
      }
      else if (libName == BTA_P100_LIB_NAME)
      {
        return BTAP100setGlobalOffset(handle, offset);
      }
      else if (libName == BTA_UART_LIB_NAME)
      {
        return BTAUARTsetGlobalOffset(handle, offset);
      }
      else if (libName == BTA_UVC_LIB_NAME)
      {
        return BTAUVCsetGlobalOffset(handle, offset);
      }
      else if (libName == BTA_STREAM_LIB_NAME)
      {
        return BTASTREAMsetGlobalOffset(handle, offset);
      }
      return Status.IllegalOperation;
    }

    /// <summary>
    /// data must already be allocated by the caller; this method forwards the array reference and
    /// length and allocates nothing.
    /// </summary>
    public static Status readRegister(String libName, uint handle, uint address, uint[] data, ref uint length)
    {
      if (libName == BTA_ETH_LIB_NAME)
      {
        return BTAETHreadRegister(handle, address, data, ref length);
      }
      else if (libName == BTA_P100_LIB_NAME)
      {
        return BTAP100readRegister(handle, address, data, ref length);
      }
      else if (libName == BTA_UART_LIB_NAME)
      {
        return BTAUARTreadRegister(handle, address, data, ref length);
      }
      else if (libName == BTA_UVC_LIB_NAME)
      {
        return BTAUVCreadRegister(handle, address, data, ref length);
      }
      else if (libName == BTA_STREAM_LIB_NAME)
      {
        return BTASTREAMreadRegister(handle, address, data, ref length);
      }
      return Status.IllegalOperation;
    }

    /// <summary>
    /// Forwards address, data and length unchanged; length stays a reference so a value written by
    /// the library reaches the caller.
    /// </summary>
    public static Status writeRegister(String libName, uint handle, uint address, uint[] data, ref uint length)
    {
      if (libName == BTA_ETH_LIB_NAME)
      {
        return BTAETHwriteRegister(handle, address, data, ref length);
      }
      else if (libName == BTA_P100_LIB_NAME)
      {
        return BTAP100writeRegister(handle, address, data, ref length);
      }
      else if (libName == BTA_UART_LIB_NAME)
      {
        return BTAUARTwriteRegister(handle, address, data, ref length);
      }
      else if (libName == BTA_UVC_LIB_NAME)
      {
        return BTAUVCwriteRegister(handle, address, data, ref length);
      }
      else if (libName == BTA_STREAM_LIB_NAME)
      {
        return BTASTREAMwriteRegister(handle, address, data, ref length);
      }
      return Status.IllegalOperation;
    }

    /// <summary>
    /// Takes only the handle.
    /// </summary>
    public static Status sendReset(String libName, uint handle)
    {
      if (libName == BTA_ETH_LIB_NAME)
      {
        return BTAETHsendReset(handle);
      }
      else if (libName == BTA_P100_LIB_NAME)
      {
        return BTAP100sendReset(handle);
      }
      else if (libName == BTA_UART_LIB_NAME)
      {
        return BTAUARTsendReset(handle);
      }
      else if (libName == BTA_UVC_LIB_NAME)
      {
        return BTAUVCsendReset(handle);
      }
      else if (libName == BTA_STREAM_LIB_NAME)
      {
        return BTASTREAMsendReset(handle);
      }
      return Status.IllegalOperation;
    }

    /// <summary>
    /// Takes only the handle and returns the library's Status.
    /// </summary>
    public static Status writeCurrentConfigToNvm(String libName, uint handle)
    {
      if (libName == BTA_ETH_LIB_NAME)
      {
        return BTAETHwriteCurrentConfigToNvm(handle);
      }
      else if (libName == BTA_P100_LIB_NAME)
      {
        return BTAP100writeCurrentConfigToNvm(handle);
      }
      else if (libName == BTA_UART_LIB_NAME)
      {
        return BTAUARTwriteCurrentConfigToNvm(handle);
      }
      else if (libName == BTA_UVC_LIB_NAME)
      {
        return BTAUVCwriteCurrentConfigToNvm(handle);
      }
      else if (libName == BTA_STREAM_LIB_NAME)
      {
        return BTASTREAMwriteCurrentConfigToNvm(handle);
      }
      return Status.IllegalOperation;
    }

    /// <summary>
    /// Takes only the handle and returns the library's Status.
    /// </summary>
    public static Status restoreDefaultConfig(String libName, uint handle)
    {
      if (libName == BTA_ETH_LIB_NAME)
      {
        return BTAETHrestoreDefaultConfig(handle);
      }
      else if (libName == BTA_P100_LIB_NAME)
      {
        return BTAP100restoreDefaultConfig(handle);
      }
      else if (libName == BTA_UART_LIB_NAME)
      {
        return BTAUARTrestoreDefaultConfig(handle);
      }
      else if (libName == BTA_UVC_LIB_NAME)
      {
        return BTAUVCrestoreDefaultConfig(handle);
      }
      else if (libName == BTA_STREAM_LIB_NAME)
      {
        return BTASTREAMrestoreDefaultConfig(handle);
      }
      return Status.IllegalOperation;
    }

    /// <summary>
    /// config normally comes from toElneTroFlashConfig; its data block is released afterwards with
    /// freeElneTroFlashConfig, not by this method.
    /// </summary>
    public static Status flashUpdate(String libName, uint handle, ref FlashUpdateConfig config, ProgressReportFunctionPointer progressReport)
    {
      if (libName == BTA_ETH_LIB_NAME)
      {
        return BTAETHflashUpdate(handle, ref config, progressReport);
      }
      else if (libName == BTA_P100_LIB_NAME)
      {
        return BTAP100flashUpdate(handle, ref config, progressReport);
      }
      else if (libName == BTA_UART_LIB_NAME)
      {
        return BTAUARTflashUpdate(handle, ref config, progressReport);
      }
      else if (libName == BTA_UVC_LIB_NAME)
      {
        return BTAUVCflashUpdate(handle, ref config, progressReport);
      }
      else if (libName == BTA_STREAM_LIB_NAME)
      {
        return BTASTREAMflashUpdate(handle, ref config, progressReport);
      }
      return Status.IllegalOperation;
    }

    /// <summary>
    /// filename has to be unmanaged memory owned by the caller, for instance from
    /// Marshal.StringToHGlobalAnsi, and freed after the call.
    /// </summary>
    public static Status firmwareUpdate(String libName, uint handle, IntPtr filename, ProgressReportFunctionPointer progressReport)
    {
      if (libName == BTA_ETH_LIB_NAME)
      {
        return BTAETHfirmwareUpdate(handle, filename, progressReport);
      }
      else if (libName == BTA_P100_LIB_NAME)
      {
        return BTAP100firmwareUpdate(handle, filename, progressReport);
      }
      else if (libName == BTA_UART_LIB_NAME)
      {
        return BTAUARTfirmwareUpdate(handle, filename, progressReport);
      }
      else if (libName == BTA_UVC_LIB_NAME)
      {
        return BTAUVCfirmwareUpdate(handle, filename, progressReport);
      }
      else if (libName == BTA_STREAM_LIB_NAME)
      {
        return BTASTREAMfirmwareUpdate(handle, filename, progressReport);
      }
      return Status.IllegalOperation;
    }

    /// <summary>
    /// On success frame holds a native pointer that must later go to freeFrame with the same
    /// libName.
    /// </summary>
    public static Status getFrame(String libName, uint handle, ref IntPtr frame, uint timeout)
    {
      if (libName == BTA_ETH_LIB_NAME)
      {
        return BTAETHgetFrame(handle, ref frame, timeout);
      }
      else if (libName == BTA_P100_LIB_NAME)
      {
        return BTAP100getFrame(handle, ref frame, timeout);
      }
      else if (libName == BTA_UART_LIB_NAME)
      {
        return BTAUARTgetFrame(handle, ref frame, timeout);
      }
      else if (libName == BTA_UVC_LIB_NAME)
      {
        return BTAUVCgetFrame(handle, ref frame, timeout);
      }
      else if (libName == BTA_STREAM_LIB_NAME)
      {
        return BTASTREAMgetFrame(handle, ref frame, timeout);
      }
      return Status.IllegalOperation;
    }

    /// <summary>
    /// Must be given the libName whose getFrame, cloneFrame or deserializeFrame produced the
    /// pointer.
    /// </summary>
    public static Status freeFrame(String libName, ref IntPtr frame)
    {
      if (libName == BTA_ETH_LIB_NAME)
      {
        return BTAETHfreeFrame(ref frame);
      }
      else if (libName == BTA_P100_LIB_NAME)
      {
        return BTAP100freeFrame(ref frame);
      }
      else if (libName == BTA_UART_LIB_NAME)
      {
        return BTAUARTfreeFrame(ref frame);
      }
      else if (libName == BTA_UVC_LIB_NAME)
      {
        return BTAUVCfreeFrame(ref frame);
      }
      else if (libName == BTA_STREAM_LIB_NAME)
      {
        return BTASTREAMfreeFrame(ref frame);
      }
      return Status.IllegalOperation;
    }

    /// <summary>
    /// frameSrc is a managed copy of a Frame; its channels pointer still refers to native memory,
    /// which the library reads while cloning.
    /// </summary>
    public static Status cloneFrame(String libName, ref ElneTro.Frame frameSrc, ref IntPtr frameDst)
    {
      if (libName == BTA_ETH_LIB_NAME)
      {
        return BTAETHcloneFrame(ref frameSrc, ref frameDst);
      }
      else if (libName == BTA_P100_LIB_NAME)
      {
        return BTAP100cloneFrame(ref frameSrc, ref frameDst);
      }
      else if (libName == BTA_UART_LIB_NAME)
      {
        return BTAUARTcloneFrame(ref frameSrc, ref frameDst);
      }
      else if (libName == BTA_UVC_LIB_NAME)
      {
        return BTAUVCcloneFrame(ref frameSrc, ref frameDst);
      }
      else if (libName == BTA_STREAM_LIB_NAME)
      {
        return BTASTREAMcloneFrame(ref frameSrc, ref frameDst);
      }
      return Status.IllegalOperation;
    }

    /// <summary>
    /// Reports the length the library needs, used to size the array for serializeFrame.
    /// </summary>
    public static Status getSerializedLength(String libName, ref ElneTro.Frame frame, ref uint frameSerializedLen)
    {
      if (libName == BTA_ETH_LIB_NAME)
      {
        return BTAETHgetSerializedLength(ref frame, ref frameSerializedLen);
      }
      else if (libName == BTA_P100_LIB_NAME)
      {
        return BTAP100getSerializedLength(ref frame, ref frameSerializedLen);
      }
      else if (libName == BTA_UART_LIB_NAME)
      {
        return BTAUARTgetSerializedLength(ref frame, ref frameSerializedLen);
      }
      else if (libName == BTA_UVC_LIB_NAME)
      {
        return BTAUVCgetSerializedLength(ref frame, ref frameSerializedLen);
      }
      else if (libName == BTA_STREAM_LIB_NAME)
      {
        return BTASTREAMgetSerializedLength(ref frame, ref frameSerializedLen);
      }
      return Status.IllegalOperation;
    }

    /// <summary>
    /// frameSerialized must be at least frameSerializedLen bytes long, as getSerializedLength
    /// reported.
    /// </summary>
    public static Status serializeFrame(String libName, ref ElneTro.Frame frame, Byte[] frameSerialized, ref uint frameSerializedLen)
    {
      if (libName == BTA_ETH_LIB_NAME)
      {
        return BTAETHserializeFrame(ref frame, frameSerialized, ref frameSerializedLen);
      }
      else if (libName == BTA_P100_LIB_NAME)
      {
        return BTAP100serializeFrame(ref frame, frameSerialized, ref frameSerializedLen);
      }
      else if (libName == BTA_UART_LIB_NAME)
      {
        return BTAUARTserializeFrame(ref frame, frameSerialized, ref frameSerializedLen);
      }
      else if (libName == BTA_UVC_LIB_NAME)
      {
        return BTAUVCserializeFrame(ref frame, frameSerialized, ref frameSerializedLen);
      }
      else if (libName == BTA_STREAM_LIB_NAME)
      {
        return BTASTREAMserializeFrame(ref frame, frameSerialized, ref frameSerializedLen);
      }
      return Status.IllegalOperation;
    }

    /// <summary>
    /// Produces a native frame pointer that is released through freeFrame of the same library.
    /// </summary>
    public static Status deserializeFrame(String libName, ref IntPtr frame, Byte[] frameSerialized, ref uint frameSerializedLen)
    {
      if (libName == BTA_ETH_LIB_NAME)
      {
        return BTAETHdeserializeFrame(ref frame, frameSerialized, ref frameSerializedLen);
      }
      else if (libName == BTA_P100_LIB_NAME)
      {
        return BTAP100deserializeFrame(ref frame, frameSerialized, ref frameSerializedLen);
      }
      else if (libName == BTA_UART_LIB_NAME)
      {
        return BTAUARTdeserializeFrame(ref frame, frameSerialized, ref frameSerializedLen);
      }
      else if (libName == BTA_UVC_LIB_NAME)
      {
        return BTAUVCdeserializeFrame(ref frame, frameSerialized, ref frameSerializedLen);
      }
      else if (libName == BTA_STREAM_LIB_NAME)
      {
        return BTASTREAMdeserializeFrame(ref frame, frameSerialized, ref frameSerializedLen);
      }
      return Status.IllegalOperation;
    }

    /// <summary>
    /// Filled in place; on IllegalOperation config is left as the caller passed it.
    /// </summary>
    public static Status initGrabbingConfig(String libName, ref GrabbingConfig config)
    {
      if (libName == BTA_ETH_LIB_NAME)
      {
        return BTAETHinitGrabbingConfig(ref config);
      }
      else if (libName == BTA_P100_LIB_NAME)
      {
        return BTAP100initGrabbingConfig(ref config);
      }
      else if (libName == BTA_UART_LIB_NAME)
      {
        return BTAUARTinitGrabbingConfig(ref config);
      }
      else if (libName == BTA_UVC_LIB_NAME)
      {
        return BTAUVCinitGrabbingConfig(ref config);
      }
      else if (libName == BTA_STREAM_LIB_NAME)
      {
        return BTASTREAMinitGrabbingConfig(ref config);
      }
      return Status.IllegalOperation;
    }

    /// <summary>
    /// Passes the struct by reference through the by-reference BTAstartGrabbing binding.
    /// </summary>
    public static Status startGrabbing(String libName, uint handle, ref GrabbingConfig config)
    {
      if (libName == BTA_ETH_LIB_NAME)
      {
        return BTAETHstartGrabbing(handle, ref config);
      }
      else if (libName == BTA_P100_LIB_NAME)
      {
        return BTAP100startGrabbing(handle, ref config);
      }
      else if (libName == BTA_UART_LIB_NAME)
      {
        return BTAUARTstartGrabbing(handle, ref config);
      }
      else if (libName == BTA_UVC_LIB_NAME)
      {
        return BTAUVCstartGrabbing(handle, ref config);
      }
      else if (libName == BTA_STREAM_LIB_NAME)
      {
        return BTASTREAMstartGrabbing(handle, ref config);
      }
      return Status.IllegalOperation;
    }

    /// <summary>
    /// Uses the same BTAstartGrabbing entry point as startGrabbing, selecting the IntPtr overload
    /// to pass a null pointer in place of a config.
    /// </summary>
    public static Status stopGrabbing(String libName, uint handle)
    {
      if (libName == BTA_ETH_LIB_NAME)
      {
        return BTAETHstartGrabbing(handle, IntPtr.Zero);
      }
      else if (libName == BTA_P100_LIB_NAME)
      {
        return BTAP100startGrabbing(handle, IntPtr.Zero);
      }
      else if (libName == BTA_UART_LIB_NAME)
      {
        return BTAUARTstartGrabbing(handle, IntPtr.Zero);
      }
      else if (libName == BTA_UVC_LIB_NAME)
      {
        return BTAUVCstartGrabbing(handle, IntPtr.Zero);
      }
      else if (libName == BTA_STREAM_LIB_NAME)
      {
        return BTASTREAMstartGrabbing(handle, IntPtr.Zero);
      }
      return Status.IllegalOperation;
    }

    #endregion
    #endregion

    #region Self defined library
    /// <summary>
    /// Returns the list object itself, so changes to it are seen by every later caller and by
    /// getSupportedDeviceTypes.
    /// </summary>
    public static List<DeviceType> supportedDeviceTypesEth {
      get { return btaEthSupportedDeviceTypes_; }
    }

    public static List<DeviceType> supportedDeviceTypesP100 {
      get { return btaP100SupportedDeviceTypes_; }
    }

    public static List<DeviceType> supportedDeviceTypesUart {
      get { return btaUartSupportedDeviceTypes_; }
    }

    public static List<DeviceType> supportedDeviceTypesUvc {
      get { return btaUvcSupportedDeviceTypes_; }
    }

    public static List<DeviceType> supportedDeviceTypesStream {
      get { return btaStreamSupportedDeviceTypes_; }
    }

    /// <summary>
    /// Builds a new list on each call in the fixed order BtaEth, BtaP100, BtaUart, BtaUvc,
    /// BtaStream. Duplicates across libraries are kept, and a library whose probe threw adds
    /// nothing because its list was cleared. For example, a BtaEth probe reporting two types adds
    /// three entries, the marker first.
    /// </summary>
    public static List<DeviceType> getSupportedDeviceTypes()
    {
      var allList = new List<DeviceType>();
      allList.AddRange(btaEthSupportedDeviceTypes_);
      allList.AddRange(btaP100SupportedDeviceTypes_);
      allList.AddRange(btaUartSupportedDeviceTypes_);
      allList.AddRange(btaUvcSupportedDeviceTypes_);
      allList.AddRange(btaStreamSupportedDeviceTypes_);
      return allList;
    }

    /// <summary>
    /// Runs once, before the first use of any ElneTro member. For each of the five libraries in
    /// turn it creates the list, adds that library's marker type, calls the library's version
    /// function and appends each reported device type. Each library is probed separately, so one
    /// that cannot be loaded does not stop the others.
    /// </summary>
    static ElneTro()
    {
      // Holds each probe's result only long enough for the Ok check.
      Status status;
      // The version numbers are written by each probe and not read afterwards.
      uint verMaj = 0;
      uint verMin = 0;
      uint verNonFun = 0;
      // One 30-entry buffer is shared by all five probes. Only the first deviceTypesLen entries of
      // each result are read, so values left over from an earlier library do not reach a later
      // list.
      UInt16[] deviceTypes = new UInt16[30];
      // Serves as capacity going in and count coming out, which is why it is reset to the buffer
      // length before every later probe; without the reset, a library reporting 3 types would
      // limit the next one to 3.
      uint deviceTypesLen = (uint)deviceTypes.Length;

      btaEthSupportedDeviceTypes_ = new List<DeviceType>();
      // The library's own marker type goes first, so a successful probe reporting types A and B
      // yields the list BtaEthLibDevice, A, B.
      btaEthSupportedDeviceTypes_.Add(DeviceType.BtaEthLibDevice);
      // A library or entry point that cannot be loaded throws from inside the call
      // (DllNotFoundException or EntryPointNotFoundException); the bare catch turns that into an
      // empty list, marker included.
      try {
        status = BTAETHgetVersion(ref verMaj, ref verMin, ref verNonFun, IntPtr.Zero, 0, deviceTypes, ref deviceTypesLen);
        // A non-Ok status keeps the list at just the marker, whereas an exception empties it.
        if (status == Status.Ok) {
          // If a library reports more than 30 entries, index 30 is outside the buffer,
          // IndexOutOfRangeException is thrown, and the catch clears the list.
          for (int i = 0; i < deviceTypesLen; i++) {
            // The UInt16 code is cast to DeviceType without checking that the enum defines it.
            btaEthSupportedDeviceTypes_.Add((DeviceType)deviceTypes[i]);
          }
        }
      } catch {
        btaEthSupportedDeviceTypes_.Clear();
      }

      // BtaP100.dll probe, same steps as the BtaEth.dll probe above.
      btaP100SupportedDeviceTypes_ = new List<DeviceType>();
      btaP100SupportedDeviceTypes_.Add(DeviceType.BtaP100LibDevice);
      // Reset to 30 so the previous probe's count does not cap this one.
      deviceTypesLen = (uint)deviceTypes.Length;
      try {
        status = BTAP100getVersion(ref verMaj, ref verMin, ref verNonFun, IntPtr.Zero, 0, deviceTypes, ref deviceTypesLen);
        if (status == Status.Ok) {
          for (int i = 0; i < deviceTypesLen; i++) {
            btaP100SupportedDeviceTypes_.Add((DeviceType)deviceTypes[i]);
          }
        }
      } catch {
        // Clears the marker as well, so getSupportedDeviceTypes shows no BtaP100 entry at all.
        btaP100SupportedDeviceTypes_.Clear();
      }

      // BtaUart.dll probe, same steps.
      btaUartSupportedDeviceTypes_ = new List<DeviceType>();
      btaUartSupportedDeviceTypes_.Add(DeviceType.BtaUartLibDevice);
      deviceTypesLen = (uint)deviceTypes.Length;
      try {
        status = BTAUARTgetVersion(ref verMaj, ref verMin, ref verNonFun, IntPtr.Zero, 0, deviceTypes, ref deviceTypesLen);
        if (status == Status.Ok) {
          for (int i = 0; i < deviceTypesLen; i++) {
            btaUartSupportedDeviceTypes_.Add((DeviceType)deviceTypes[i]);
          }
        }
      } catch {
        btaUartSupportedDeviceTypes_.Clear();
      }

      // BtaUvc.dll probe, same steps.
      btaUvcSupportedDeviceTypes_ = new List<DeviceType>();
      btaUvcSupportedDeviceTypes_.Add(DeviceType.BtaUvcLibDevice);
      deviceTypesLen = (uint)deviceTypes.Length;
      try {
        status = BTAUVCgetVersion(ref verMaj, ref verMin, ref verNonFun, IntPtr.Zero, 0, deviceTypes, ref deviceTypesLen);
        if (status == Status.Ok) {
          for (int i = 0; i < deviceTypesLen; i++) {
            btaUvcSupportedDeviceTypes_.Add((DeviceType)deviceTypes[i]);
          }
        }
      } catch {
        btaUvcSupportedDeviceTypes_.Clear();
      }

      // The capacity of 1 is only the initial size; the list grows as probe results are appended.
      btaStreamSupportedDeviceTypes_ = new List<DeviceType>(1);
      btaStreamSupportedDeviceTypes_.Add(DeviceType.BtaStreamLib);
      // Reset before the last probe, as before every other.
      deviceTypesLen = (uint)deviceTypes.Length;
      try {
        status = BTASTREAMgetVersion(ref verMaj, ref verMin, ref verNonFun, IntPtr.Zero, 0, deviceTypes, ref deviceTypesLen);
        if (status == Status.Ok) {
          for (int i = 0; i < deviceTypesLen; i++) {
            btaStreamSupportedDeviceTypes_.Add((DeviceType)deviceTypes[i]);
          }
        }
      } catch {
        btaStreamSupportedDeviceTypes_.Clear();
      }
    }

    /// <summary>
    /// StdCall delegate whose function pointer toElneTroConfig writes into the infoEventEx slot; on
    /// each callback msg is marshalled from a native ANSI string into a managed string.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate void InfoEventExFunctionPointer(uint handle, EventId eventId, [MarshalAs(UnmanagedType.LPStr)] string msg);

    /// <summary>
    /// Receives the frame as a Frame struct by reference, which toElneTroFrameExt(Frame) can turn
    /// into managed channels during the callback.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate void FrameArrivedExFunctionPointer(uint handle, ref Frame frame);

    /// <summary>
    /// Native-layout flash request; data points to unmanaged bytes allocated by
    /// toElneTroFlashConfig and dataLen holds their count.
    /// </summary>
    public struct FlashUpdateConfig {
      public FlashUpdateTarget target;
      public FlashId flashId;
      public uint address;
      [MarshalAs(UnmanagedType.SysUInt)]
      public IntPtr data;
      public uint dataLen;
    }

    /// <summary>
    /// Layout of one channel record, reached through a pointer in Frame.channels. data points at
    /// xRes times yRes samples stored in dataFormat, which toElneTroFrameExt reads pixel by pixel.
    /// </summary>
    public struct Channel 
    {
      /// <summary>
      /// Compared against the Phase0 to Phase270 ids when toElneTroFrameExt looks for raw phase
      /// channels.
      /// </summary>
      public ChannelId id;
      public ushort xRes;
      public ushort yRes;
      public DataFormat dataFormat;
      /// <summary>
      /// Meter and Centimeter here make toElneTroFrameExt rescale the samples to millimetres.
      /// </summary>
      public Unit unit;
      public uint integrationTime;
      public uint modulationFrequency;
      [MarshalAs(UnmanagedType.SysUInt)]
      public IntPtr data;
    };

    /// <summary>
    /// Field order and widths mirror the native frame record that Marshal.PtrToStructure reads.
    /// channels points to an array of channelsLen channel pointers, not to channel records
    /// directly.
    /// </summary>
    public struct Frame
    {
      public byte firmwareVersionMinor;
      public byte firmwareVersionMajor;
      public byte firmwareVersionNonFunc;
      public float mainTemp;
      public float ledTemp;
      public float genericTemp;
      public uint frameCounter;
      public uint timeStamp;
      [MarshalAs(UnmanagedType.SysUInt)]
      public IntPtr channels;
      /// <summary>
      /// A byte, so a frame carries at most 255 channels.
      /// </summary>
      public byte channelsLen;
    };

    /// <summary>
    /// filename is an unmanaged string pointer set by toElneTroGrabbingConfig, or the value
    /// initGrabbingConfig left in place when no name is given.
    /// </summary>
    public struct GrabbingConfig
    {
      [MarshalAs(UnmanagedType.SysUInt)]
      public IntPtr filename;
    };


    /// <summary>
    /// Callback passed to flashUpdate and firmwareUpdate, receiving a Status and a percentage as a
    /// byte.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate void ProgressReportFunctionPointer(
      Status status,
      byte percentage);


    /// <summary>
    /// Builds a native config block for the named library from a JalveTia.Config, guided by the
    /// library's own table of field names. The result, or IntPtr.Zero, is owned by the caller and
    /// passed to open, then released with freeElneTroConfig and the same libName.
    /// </summary>
    public static IntPtr toElneTroConfig(String libName, JalveTia.Config configExt)
    {
      // Filled by getConfigStructOrg; both stay 0 for an unknown library name.
      UInt32 fieldCount = 0;
      Byte bytesPerField = 0;
      // get the config struct related data
      IntPtr configStructPtr = getConfigStructOrg(libName, ref fieldCount, ref bytesPerField);
      // Returns IntPtr.Zero without allocating when the name is unknown or the table is empty, so
      // callers need to check before calling open.
      if (configStructPtr == IntPtr.Zero || fieldCount == 0)
      {
        return IntPtr.Zero;
      }
      // The block holds fieldCount slots of bytesPerField bytes each; 40 fields of 8 bytes, for
      // example, give 320 bytes. The product is computed as uint and cast to int for AllocHGlobal.
      IntPtr btaConfigPtr = Marshal.AllocHGlobal((int)(fieldCount * bytesPerField));
      // Library defaults are written first, so fields the switch skips keep them; its Status is
      // not read.
      initConfig(libName, btaConfigPtr);
      // Walking cursor over the slots; btaConfigPtr stays at the start and is what gets returned.
      IntPtr btaConfigStructPtr = btaConfigPtr;

      // Two cursors move in step, one by bytesPerField across the native block and one by the size
      // of ConfigStructOrg across the table, so table entry i always names slot i.
      for (int i = 0; i < fieldCount; ++i, btaConfigStructPtr += bytesPerField, configStructPtr += Marshal.SizeOf(typeof(JalveTia.ConfigStructOrg)))
      {
        JalveTia.ConfigStructOrg configStruct =
          (JalveTia.ConfigStructOrg)Marshal.PtrToStructure(configStructPtr, typeof(JalveTia.ConfigStructOrg));
        // The slot's name from the table picks the case below; names are matched exactly, case
        // included.
        string varName = Marshal.PtrToStringAnsi(configStruct.variableName);
        // Every case ends in continue, so each slot is written at most once per pass.
        switch (varName)
        {
          // The plain callback slots keep their initConfig values; only the Ex variants get
          // delegates below.
          case "infoEvent":
            continue;
          case "frameArrived":
            continue;
          case "udpDataIpAddr":
            // A null address leaves both this slot and its length slot at their defaults, so the
            // pointer and length stay consistent.
            if (configExt.udpDataIpAddr == null) continue;
            // The address bytes go into their own unmanaged block, and the slot stores its
            // pointer; freeElneTroConfig releases it when the table entry's pointer field is above
            // zero.
            IntPtr udpDataIpAddrPtr_ = Marshal.AllocHGlobal(configExt.udpDataIpAddr.GetAddressBytes().Length);
            Marshal.Copy(configExt.udpDataIpAddr.GetAddressBytes(), 0, udpDataIpAddrPtr_, configExt.udpDataIpAddr.GetAddressBytes().Length);
            Marshal.WriteIntPtr(btaConfigStructPtr, udpDataIpAddrPtr_);
            continue;
          case "udpDataIpAddrLen":
            if (configExt.udpDataIpAddr == null) continue;
            // The length slot receives the byte count of the address, 4 for IPv4 and 16 for IPv6.
            Marshal.WriteIntPtr(btaConfigStructPtr, (IntPtr)configExt.udpDataIpAddr.GetAddressBytes().Length);
            continue;
          case "udpDataPort":
            // Every scalar, whatever its native width, is written with WriteIntPtr, which fills
            // IntPtr.Size bytes, so bytesPerField needs to be at least that wide or the write
            // reaches into the next slot.
            Marshal.WriteIntPtr(btaConfigStructPtr, (IntPtr)configExt.udpDataPort);
            continue;
          case "udpControlOutIpAddr":
            // Same pointer-then-length handling as udpDataIpAddr.
            if (configExt.udpControlOutIpAddr == null) continue;
            IntPtr udpControlOutIpAddrPtr_ = Marshal.AllocHGlobal(configExt.udpControlOutIpAddr.GetAddressBytes().Length);
            Marshal.Copy(configExt.udpControlOutIpAddr.GetAddressBytes(), 0, udpControlOutIpAddrPtr_, configExt.udpControlOutIpAddr.GetAddressBytes().Length);
            Marshal.WriteIntPtr(btaConfigStructPtr, udpControlOutIpAddrPtr_);
            continue;
          case "udpControlOutIpAddrLen":
            // Skipped together with the address, so a null address changes neither slot.
            if (configExt.udpControlOutIpAddr == null) continue;
            Marshal.WriteIntPtr(btaConfigStructPtr, (IntPtr)configExt.udpControlOutIpAddr.GetAddressBytes().Length);
            continue;
          case "udpControlOutPort":
            Marshal.WriteIntPtr(btaConfigStructPtr, (IntPtr)configExt.udpControlOutPort);
            continue;
          case "udpControlInIpAddr":
            // Same pointer-then-length handling as udpDataIpAddr.
            if (configExt.udpControlInIpAddr == null) continue;
            IntPtr udpControlInIpAddrPtr_ = Marshal.AllocHGlobal(configExt.udpControlInIpAddr.GetAddressBytes().Length);
            Marshal.Copy(configExt.udpControlInIpAddr.GetAddressBytes(), 0, udpControlInIpAddrPtr_, configExt.udpControlInIpAddr.GetAddressBytes().Length);
            Marshal.WriteIntPtr(btaConfigStructPtr, udpControlInIpAddrPtr_);
            continue;
          case "udpControlInIpAddrLen":
            if (configExt.udpControlInIpAddr == null) continue;
            Marshal.WriteIntPtr(btaConfigStructPtr, (IntPtr)configExt.udpControlInIpAddr.GetAddressBytes().Length);
            continue;
          case "udpControlInPort":
            Marshal.WriteIntPtr(btaConfigStructPtr, (IntPtr)configExt.udpControlInPort);
            continue;
          case "tcpDeviceIpAddr":
            // Same pointer-then-length handling as udpDataIpAddr.
            if (configExt.tcpDeviceIpAddr == null) continue;
            IntPtr tcpDeviceIpAddrPtr_ = Marshal.AllocHGlobal(configExt.tcpDeviceIpAddr.GetAddressBytes().Length);
            Marshal.Copy(configExt.tcpDeviceIpAddr.GetAddressBytes(), 0, tcpDeviceIpAddrPtr_, configExt.tcpDeviceIpAddr.GetAddressBytes().Length);
            Marshal.WriteIntPtr(btaConfigStructPtr, tcpDeviceIpAddrPtr_);
            continue;
          case "tcpDeviceIpAddrLen":
            if (configExt.tcpDeviceIpAddr == null) continue;
            Marshal.WriteIntPtr(btaConfigStructPtr, (IntPtr)configExt.tcpDeviceIpAddr.GetAddressBytes().Length);
            continue;
          case "tcpDataPort":
            // Ports are written even when zero; no null check applies to value types.
            Marshal.WriteIntPtr(btaConfigStructPtr, (IntPtr)configExt.tcpDataPort);
            continue;
          case "tcpControlPort":
            Marshal.WriteIntPtr(btaConfigStructPtr, (IntPtr)configExt.tcpControlPort);
            continue;
          case "uartPortName":
            // A null or empty port name keeps the library default; otherwise an unmanaged ANSI
            // copy is stored, which FreeHGlobal can release later.
            if (string.IsNullOrEmpty(configExt.uartPortName)) continue;
            Marshal.WriteIntPtr(btaConfigStructPtr, Marshal.StringToHGlobalAnsi(configExt.uartPortName));
            continue;
          case "uartBaudRate":
            Marshal.WriteIntPtr(btaConfigStructPtr, (IntPtr)configExt.uartBaudRate);
            continue;
          case "uartDataBits":
            Marshal.WriteIntPtr(btaConfigStructPtr, (IntPtr)configExt.uartDataBits);
            continue;
          case "uartStopBits":
            // Enums are cast to int first because C# has no direct conversion from an enum to
            // IntPtr.
            Marshal.WriteIntPtr(btaConfigStructPtr, (IntPtr)(int)configExt.uartStopBits);
            continue;
          case "uartParity":
            Marshal.WriteIntPtr(btaConfigStructPtr, (IntPtr)(int)configExt.uartParity);
            continue;
          case "uartTransmitterAddress":
            Marshal.WriteIntPtr(btaConfigStructPtr, (IntPtr)configExt.uartTransmitterAddress);
            continue;
          case "uartReceiverAddress":
            Marshal.WriteIntPtr(btaConfigStructPtr, (IntPtr)configExt.uartReceiverAddress);
            continue;
          case "pon":
            // Same string handling as uartPortName: empty means default, otherwise an unmanaged
            // ANSI copy.
            if (string.IsNullOrEmpty(configExt.pon)) continue;
            Marshal.WriteIntPtr(btaConfigStructPtr, Marshal.StringToHGlobalAnsi(configExt.pon));
            continue;
          case "serialNumber":
            Marshal.WriteIntPtr(btaConfigStructPtr, (IntPtr)configExt.serialNumber);
            continue;
          case "calibFileName":
            // The file name strings below all follow the uartPortName rule.
            if (string.IsNullOrEmpty(configExt.calibFileName)) continue;
            Marshal.WriteIntPtr(btaConfigStructPtr, Marshal.StringToHGlobalAnsi(configExt.calibFileName));
            continue;
          case "zFactorsFileName":
            if (string.IsNullOrEmpty(configExt.zFactorsFileName)) continue;
            Marshal.WriteIntPtr(btaConfigStructPtr, Marshal.StringToHGlobalAnsi(configExt.zFactorsFileName));
            continue;
          case "wigglingFileName":
            if (string.IsNullOrEmpty(configExt.wigglingFileName)) continue;
            Marshal.WriteIntPtr(btaConfigStructPtr, Marshal.StringToHGlobalAnsi(configExt.wigglingFileName));
            continue;
          case "frameMode":
            // Written as the enum's int value.
            Marshal.WriteIntPtr(btaConfigStructPtr, (IntPtr)(int)configExt.frameMode);
            continue;
          case "infoEventEx":
            // Written even when empty of intent: GetFunctionPointerForDelegate throws
            // ArgumentNullException for a null delegate. The pointer does not keep the delegate
            // alive, so configExt.infoEventEx must stay referenced for as long as the library can
            // call it.
            Marshal.WriteIntPtr(btaConfigStructPtr, Marshal.GetFunctionPointerForDelegate(configExt.infoEventEx));
            continue;
          case "verbosity":
            Marshal.WriteIntPtr(btaConfigStructPtr, (IntPtr)configExt.verbosity);
            continue;
          case "frameArrivedEx":
            // Set only when useFrameArrived is true; otherwise the slot keeps its initConfig
            // value. The same keep-alive rule as infoEventEx applies.
            if (configExt.useFrameArrived == false) continue;
            Marshal.WriteIntPtr(btaConfigStructPtr, Marshal.GetFunctionPointerForDelegate(configExt.frameArrivedEx));
            continue;
          case "frameQueueLength":
            // Scalars from here on are written unconditionally.
            Marshal.WriteIntPtr(btaConfigStructPtr, (IntPtr)configExt.frameQueueLength);
            continue;
          case "frameQueueMode":
            Marshal.WriteIntPtr(btaConfigStructPtr, (IntPtr)(int)configExt.frameQueueMode);
            continue;
          case "averageWindowLength":
            Marshal.WriteIntPtr(btaConfigStructPtr, (IntPtr)configExt.averageWindowLength);
            continue;
          case "bltstreamFilename":
            // Same string rule as uartPortName.
            if (string.IsNullOrEmpty(configExt.bltstreamFilename)) continue;
            Marshal.WriteIntPtr(btaConfigStructPtr, Marshal.StringToHGlobalAnsi(configExt.bltstreamFilename));
            continue;
          // Any field not named above is set to zero, replacing its initConfig default; a new
          // native field therefore needs its own case here to keep a nonzero default.
          default:
            Marshal.WriteIntPtr(btaConfigStructPtr, IntPtr.Zero);
            continue;
        }
      }
      // Ownership of the block and of every string or address block it points to passes to the
      // caller.
      return btaConfigPtr;
    }

    /// <summary>
    /// Releases a block built by toElneTroConfig. It re-reads the same library's table, frees the
    /// unmanaged memory held in each slot whose entry is marked as a pointer, then frees the block
    /// itself, so libName must be the one used to build it.
    /// </summary>
    public static void freeElneTroConfig(String libName, IntPtr config)
    {
      UInt32 fieldCount = 0;
      Byte bytesPerField = 0;
      // get the config struct related data
      IntPtr configStructPtr = getConfigStructOrg(libName, ref fieldCount, ref bytesPerField);
      // On an unknown name or an empty table nothing is released, config included.
      if (configStructPtr == IntPtr.Zero || fieldCount == 0)
      {
        return;
      }
      // Slot cursor starting at the block's first field.
      IntPtr btaConfigStructPtr = config;

      for (int i = 0; i < fieldCount; ++i)
      {
        JalveTia.ConfigStructOrg configStruct =
          (JalveTia.ConfigStructOrg)Marshal.PtrToStructure(configStructPtr, typeof(JalveTia.ConfigStructOrg));
        string varName = Marshal.PtrToStringAnsi(configStruct.variableName);
        // The name is read only for this null check; a nameless entry ends the walk with
        // ArgumentNullException before config is freed.
        if (varName == null) {
          throw new ArgumentNullException("just 'cause of compiler warning");
        }
        // The slot's contents are released when the entry's pointer field is above zero;
        // FreeHGlobal does nothing for IntPtr.Zero, so a pointer slot left at zero passes through.
        if (configStruct.pointer > 0) { 
          Marshal.FreeHGlobal(Marshal.ReadIntPtr(btaConfigStructPtr));
        }
        // Both cursors advance by the same strides as in toElneTroConfig, keeping table entry i
        // matched with slot i.
        btaConfigStructPtr += bytesPerField;
        configStructPtr += Marshal.SizeOf(typeof(JalveTia.ConfigStructOrg));
      }
      // The block is freed last, after its slots have been read.
      Marshal.FreeHGlobal(config);
    }

    /// <summary>
    /// Copies configExt.data into a fresh unmanaged block; a null data array throws
    /// NullReferenceException before anything is allocated. The result is released with
    /// freeElneTroFlashConfig once flashUpdate has returned.
    /// </summary>
    public static ElneTro.FlashUpdateConfig toElneTroFlashConfig(JalveTia.FlashUpdateConfig configExt) {
      var config = new ElneTro.FlashUpdateConfig();
      config.data = Marshal.AllocHGlobal(configExt.data.Length);
      Marshal.Copy(configExt.data, 0, config.data, configExt.data.Length);
      // Equals the managed array length; a 1024-byte image gives dataLen 1024.
      config.dataLen = (uint)configExt.data.Length;
      config.target = configExt.target;
      config.flashId = configExt.flashId;
      config.address = configExt.address;
      return config;
    }

    /// <summary>
    /// The struct arrives by value, but the copy carries the same data pointer, so this frees the
    /// block the caller's copy also points to; that copy's data pointer is not to be used
    /// afterwards.
    /// </summary>
    public static void freeElneTroFlashConfig(ElneTro.FlashUpdateConfig config) {
      Marshal.FreeHGlobal(config.data);
    }

    /// <summary>
    /// initGrabbingConfig fills defaults first; filename is replaced by an unmanaged ANSI copy only
    /// when configExt.filename is non-empty.
    /// </summary>
    public static ElneTro.GrabbingConfig toElneTroGrabbingConfig(String libName, JalveTia.GrabbingConfig configExt) {
      var config = new ElneTro.GrabbingConfig();
      initGrabbingConfig(libName, ref config);
      if (!String.IsNullOrEmpty(configExt.filename))
        config.filename = Marshal.StringToHGlobalAnsi(configExt.filename);
      return config;
    }

    /// <summary>
    /// FreeHGlobal does nothing for IntPtr.Zero, so a config whose filename is zero passes through.
    /// </summary>
    public static void freeElneTroGrabbingConfig(ElneTro.GrabbingConfig config) {
      Marshal.FreeHGlobal(config.filename);
    }


    /// <summary>
    /// Copies the native DeviceInfo record into managed values and objects, so the record can go
    /// back through freeDeviceInfo right afterwards; deviceInfoPtr must point at a record.
    /// </summary>
    public static JalveTia.DeviceInfo toJalveTiaDeviceInfo(IntPtr deviceInfoPtr)
    {
      var deviceInfoExt = new JalveTia.DeviceInfo();
      var deviceInfo = (ElneTro.DeviceInfo)Marshal.PtrToStructure(deviceInfoPtr, typeof(ElneTro.DeviceInfo));
      // A zero pointer leaves the managed address null. Otherwise exactly deviceIpAddrLen bytes
      // are copied: 4 bytes make an IPv4 address, 16 an IPv6 one, and any other count makes the
      // IPAddress constructor throw ArgumentException.
      if (deviceInfo.deviceIpAddr != IntPtr.Zero) {
        byte[] bytes = new byte[deviceInfo.deviceIpAddrLen];
        for (int i = 0; i < deviceInfo.deviceIpAddrLen; ++i) {
          bytes[i] = Marshal.ReadByte(deviceInfo.deviceIpAddr, i);
        }
        deviceInfoExt.deviceIpAddr = new IPAddress(bytes);
      }
      // Plain scalar fields are copied one to one.
      deviceInfoExt.deviceType = deviceInfo.deviceType;
      deviceInfoExt.firmwareVersionMajor = deviceInfo.firmwareVersionMajor;
      deviceInfoExt.firmwareVersionMinor = deviceInfo.firmwareVersionMinor;
      deviceInfoExt.firmwareVersionNonFunc = deviceInfo.firmwareVersionNonFunc;
      // PtrToStringAnsi returns null for a zero pointer, so an absent order number becomes null.
      deviceInfoExt.productOrderNumber = Marshal.PtrToStringAnsi(deviceInfo.productOrderNumber);
      deviceInfoExt.serialNumber = deviceInfo.serialNumber;
      // Same byte-copy rule as deviceIpAddr, with subnetMaskLen bytes.
      if (deviceInfo.subnetMask != IntPtr.Zero)
      {
        byte[] bytes = new byte[deviceInfo.subnetMaskLen];
        for (int i = 0; i < deviceInfo.subnetMaskLen; ++i) {
          bytes[i] = Marshal.ReadByte(deviceInfo.subnetMask, i);
        }
        deviceInfoExt.subnetMask = new IPAddress(bytes);
      }
      deviceInfoExt.tcpControlPort = deviceInfo.tcpControlPort;
      deviceInfoExt.tcpDataPort = deviceInfo.tcpDataPort;
      // Same byte-copy rule, with udpControlIpAddrLen bytes.
      if (deviceInfo.udpControlIpAddr != IntPtr.Zero)
      {
        byte[] bytes = new byte[deviceInfo.udpControlIpAddrLen];
        for (int i = 0; i < deviceInfo.udpControlIpAddrLen; ++i) {
          bytes[i] = Marshal.ReadByte(deviceInfo.udpControlIpAddr, i);
        }
        deviceInfoExt.udpControlIpAddr = new IPAddress(bytes);
      }
      deviceInfoExt.udpControlPort = deviceInfo.udpControlPort;
      // Same byte-copy rule, with udpDataIpAddrLen bytes.
      if (deviceInfo.udpDataIpAddr != IntPtr.Zero)
      {
        byte[] bytes = new byte[deviceInfo.udpDataIpAddrLen];
        for (int i = 0; i < deviceInfo.udpDataIpAddrLen; ++i) {
          bytes[i] = Marshal.ReadByte(deviceInfo.udpDataIpAddr, i);
        }
        deviceInfoExt.udpDataIpAddr = new IPAddress(bytes);
      }
      deviceInfoExt.udpDataPort = deviceInfo.udpDataPort;
      return deviceInfoExt;
    }

    /// <summary>
    /// Reads the Frame struct from native memory and converts it with the overload below; the
    /// native frame is neither changed nor freed here.
    /// </summary>
    public static ElneTroFrameExt toElneTroFrameExt(IntPtr framePtr) {
      var frame = (ElneTro.Frame)Marshal.PtrToStructure(framePtr, typeof(ElneTro.Frame));
      return toElneTroFrameExt(frame);
    }

    /// <summary>
    /// Copies a frame's header and channels into managed objects, turning each sample into a float
    /// scaled to millimetres where the unit is metres or centimetres. It returns null for an
    /// unknown data format or when memory runs out; formats marked unsupported throw
    /// NotSupportedException, which is not caught here. When all four raw phase channels are
    /// present, phase and amplitude channels are computed and appended.
    /// </summary>
    public static ElneTroFrameExt toElneTroFrameExt(ElneTro.Frame frame) {
      try {
        var frameExt = new ElneTroFrameExt();
        frameExt.firmwareVersionMajor = frame.firmwareVersionMajor;
        frameExt.firmwareVersionMinor = frame.firmwareVersionMinor;
        frameExt.firmwareVersionNonFunc = frame.firmwareVersionNonFunc;
        frameExt.mainTemp = frame.mainTemp;
        frameExt.ledTemp = frame.ledTemp;
        frameExt.genericTemp = frame.genericTemp;
        frameExt.frameCounter = frame.frameCounter;
        frameExt.timeStamp = frame.timeStamp;

        // read the channels and the data within
        frameExt.channelExts = new List<ElneTroFrameExt.Channel>();
        // channelsLen of 0 gives a frame with no channels. frame.channels is an array of pointers
        // IntPtr.Size apart, so on a 64-bit process channel 2's pointer is read at offset 16.
        for (int ch = 0; ch < frame.channelsLen; ch++)
        {
          // Scale applied to every numeric sample of this channel; it stays 1 unless the unit is
          // converted below.
          float factor = 1f;
          // get the channel pointer
          IntPtr chPtr = (IntPtr) Marshal.PtrToStructure(frame.channels + ch*Marshal.SizeOf(frame.channels),typeof(IntPtr));
          // get the channel structured data
          ElneTro.Channel channel = (ElneTro.Channel)Marshal.PtrToStructure(chPtr, typeof(ElneTro.Channel));
          // A new managed channel per native one, appended only after all its samples are read.
          var channelExt = new ElneTroFrameExt.Channel();
          channelExt.id = channel.id;
          channelExt.xRes = channel.xRes;
          channelExt.yRes = channel.yRes;
          // Metre and centimetre channels are rescaled to millimetres: a raw 3 in metres is stored
          // as 3000, a raw 3 in centimetres as 30, and both report Unit.Millimeter. Other units
          // keep raw values and their own unit.
          if (channel.unit == Unit.Meter) {
            factor = 1000;
            channelExt.unit = Unit.Millimeter;
          } else if (channel.unit == Unit.Centimeter) {
            factor = 10;
            channelExt.unit = Unit.Millimeter;
          } else {
            channelExt.unit = channel.unit;
          }
          // Integration time and modulation frequency are copied unchanged; the phase step later
          // reads the frequency from channel 0.
          channelExt.integrationTime = channel.integrationTime;
          channelExt.modulationFrequency = channel.modulationFrequency;

          // convert pointer on first data element
          IntPtr dataPtr = channel.data;

          // Capacity is xRes times yRes, both ushort multiplied as int; 160 by 120, for example,
          // gives 19200 slots.
          channelExt.data = new List<float>(channelExt.xRes * channelExt.yRes);
          // iterate all pixel
          int byteCnt = 0;
          // Rows outer, columns inner, so samples are appended in the order they lie in memory,
          // row after row.
          for (int j = 0; j < channelExt.yRes; j++)
          {
            for (int i = 0; i < channelExt.xRes; i++)
            {
              // The format is checked for every sample, but it stays the same across one channel.
              switch (channel.dataFormat) {
                case DataFormat.UInt8:
                  // byteCnt is the offset from dataPtr of the next sample and grows by the
                  // sample's width.
                  channelExt.data.Add(factor*Marshal.ReadByte(dataPtr, byteCnt));
                  ++byteCnt;
                  break;
                case DataFormat.SInt8:
                  // The unchecked cast reinterprets the byte as signed, so 255 reads as -1 and
                  // becomes -1000 in a metre channel.
                  channelExt.data.Add(factor*unchecked((sbyte)Marshal.ReadByte(dataPtr, byteCnt)));
                  ++byteCnt;
                  break;
                case DataFormat.Float8:
                  // Float8 and the other formats that throw here propagate NotSupportedException
                  // to the caller, since only OutOfMemoryException is caught.
                  throw new NotSupportedException();
                case DataFormat.UInt16:
                  // ReadInt16 returns a signed value; the ushort cast restores the unsigned range,
                  // so stored bits for 65535 are not read as -1.
                  channelExt.data.Add(factor*(ushort) Marshal.ReadInt16(dataPtr, byteCnt));
                  byteCnt += 2;
                  break;
                case DataFormat.SInt16:
                  // Kept signed: stored bits for 65535 read as -1.
                  channelExt.data.Add(factor*Marshal.ReadInt16(dataPtr, byteCnt));
                  byteCnt += 2;
                  break;
                case DataFormat.Float16:
                  throw new NotSupportedException();
                case DataFormat.UInt24:
                  throw new NotSupportedException();
                case DataFormat.SInt24:
                  throw new NotSupportedException();
                case DataFormat.Float24:
                  throw new NotSupportedException();
                case DataFormat.UInt32:
                  channelExt.data.Add(factor * (UInt32)Marshal.PtrToStructure(dataPtr, typeof(UInt32)));
                  dataPtr = dataPtr + 4;
                  break;
                case DataFormat.SInt32:
                  channelExt.data.Add(factor*Marshal.ReadInt32(dataPtr, byteCnt));
                  byteCnt += 4;
                  break;
                case DataFormat.Float32:
                  channelExt.data.Add(factor * (Single)Marshal.PtrToStructure(dataPtr, typeof(Single)));
                  dataPtr = dataPtr + 4;
                  byteCnt += 4;
                  break;
                case DataFormat.Rgb565:
                  // Rgb565 samples keep their 16-bit packed value and are not multiplied by
                  // factor.
                  channelExt.data.Add((ushort) Marshal.ReadInt16(dataPtr, byteCnt));
                  byteCnt += 2;
                  break;
                default:
                  // An unrecognised format abandons the whole frame and returns null, discarding
                  // channels already converted.
                  return null;
              }
            }
          }
          // Channels keep their native order.
          frameExt.channelExts.Add(channelExt);
        }

        // -1 means not found; if an id appears more than once, the last index wins.
        int phase0 = -1;
        int phase90 = -1;
        int phase180 = -1;
        int phase270 = -1;
        for (int i = 0; i < frameExt.channelExts.Count; i++) {
          // collect the raw phase channels
          if (frameExt.channelExts[i].id == ChannelId.Phase0) {
            phase0 = i;
          }
          if (frameExt.channelExts[i].id == ChannelId.Phase90) {
            phase90 = i;
          }
          if (frameExt.channelExts[i].id == ChannelId.Phase180) {
            phase180 = i;
          }
          if (frameExt.channelExts[i].id == ChannelId.Phase270) {
            phase270 = i;
          }
        }

        // Only when all four raw phase channels are present are two derived channels appended
        // after the originals; otherwise the frame is returned as converted.
        if (phase0 >= 0 && phase90 >= 0 && phase180 >= 0 && phase270 >= 0) { 
          var phaseChannel = new ElneTroFrameExt.Channel();
          phaseChannel.id = ChannelId.Phase;
          // Metadata for both derived channels comes from channel 0, whatever its id, not from the
          // phase channels.
          phaseChannel.integrationTime = frameExt.channelExts[0].integrationTime;
          phaseChannel.modulationFrequency = frameExt.channelExts[0].modulationFrequency;
          // Tags the channel as derived here, which the amplitude channel repeats with its own
          // note.
          phaseChannel.postProcessingNotes = "PhaseCalcByRaw";
          phaseChannel.unit = Unit.UnitLess;
          phaseChannel.xRes = frameExt.channelExts[0].xRes;
          phaseChannel.yRes = frameExt.channelExts[0].yRes;
          phaseChannel.data = new List<float>(phaseChannel.xRes * phaseChannel.yRes);
          var amplitudeChannel = new ElneTroFrameExt.Channel();
          amplitudeChannel.id = ChannelId.Amplitude;
          amplitudeChannel.integrationTime = frameExt.channelExts[0].integrationTime;
          amplitudeChannel.modulationFrequency = frameExt.channelExts[0].modulationFrequency;
          amplitudeChannel.postProcessingNotes = "AmplitudeCalcByRaw";
          amplitudeChannel.unit = Unit.UnitLess;
          amplitudeChannel.xRes = frameExt.channelExts[0].xRes;
          amplitudeChannel.yRes = frameExt.channelExts[0].yRes;
          amplitudeChannel.data = new List<float>(amplitudeChannel.xRes * amplitudeChannel.yRes);
          // Iterates over the Phase0 sample count; the other three phase channels are read at the
          // same indices, so each needs at least as many samples or ArgumentOutOfRangeException is
          // thrown.
          for (int i = 0; i < frameExt.channelExts[phase0].data.Count; ++i) {
            // dx and dy are the Phase180 minus Phase0 and Phase270 minus Phase90 differences for
            // the same pixel.
            double dx = frameExt.channelExts[phase180].data[i] - frameExt.channelExts[phase0].data[i];
            double dy = frameExt.channelExts[phase270].data[i] - frameExt.channelExts[phase90].data[i];
            float factor_mm = 7494.811F;
            if (phaseChannel.modulationFrequency != 0) {
              // The frequency is divided by 1000 as a float first: 20000000 gives 20000 and a
              // factor of 7494.811, the same value used as the fallback when the frequency is 0,
              // which also keeps the division from dividing by zero.
              factor_mm = 149896220F/(phaseChannel.modulationFrequency/1000F);
            }
            // Atan2 takes dx as its first argument, and adding PI moves its range from -PI..PI to
            // 0..2PI, so distance runs from 0 to factor_mm. For example dx 0 and dy -1 give Atan2
            // of PI, a shifted angle of 2PI and a distance equal to factor_mm.
            float distance_mm = (float)(Math.Atan2(dx, dy) + Math.PI)*factor_mm/(float)(Math.PI*2);
            // Euclidean length of (dx, dy); dx 300 and dy 400 give 500.
            float amplitude = (float)Math.Sqrt(dx*dx + dy*dy);
            // An amplitude below 300 stores 65535 in the phase channel and one above 15000 stores
            // 0; only amplitudes from 300 to 15000, such as 500, keep the computed distance. The
            // amplitude itself is stored in every case.
            if (amplitude < 300F) {
              phaseChannel.data.Add(65535F);
            } else if (amplitude > 15000) {
              phaseChannel.data.Add(0F);
            } else{
              phaseChannel.data.Add(distance_mm);
            }
            amplitudeChannel.data.Add(amplitude);
          }
          // With exactly four input channels the phase channel lands at index 4 and the amplitude
          // channel at 5.
          frameExt.channelExts.Add(phaseChannel);
          frameExt.channelExts.Add(amplitudeChannel);
        }
        return frameExt;
      }
      catch (OutOfMemoryException) {
        // Running out of memory anywhere in the conversion gives null, as an unknown format does,
        // so callers check the result for null.
        return null;
      }
    }
    #endregion
  }
}
