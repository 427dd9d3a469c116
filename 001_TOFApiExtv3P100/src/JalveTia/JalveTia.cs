using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO.Ports;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Threading;
using System.Globalization;

namespace JalveTia
{
    //
    //   C# wrapper class for 3D Camera API (BtaEth.dll, BtaP100.dll, BtaUart.dll, BtaUvc.dll, BtaStream.dll) to provide the following extended functionality:
    //
    //       - Maintaining frame history and providing flicker free average frame for "frame update renderers"
    //       - Register parsing into named and rich typed values for high level C# GUI consumption
    //       - Various helper functions like the supported device and channel descriptions,
    //         unit to string mapping, proposed color mapping and other stuff
    //
    // Attention: This class processes the frames from the camera streamed via calls to ElneTro.cs 
    //            which calls ElneTro.h which calls the Bta libraries.
    //
    public class JalveTia
    {
        // configuration structure with fields of managed data types (the members before the marshaling)
        // must match the members of ElneTro.Config

        public struct Config
        {
            public IPAddress udpDataIpAddr;          // UDP: IP address of the device [x.x.x.x]
            public ushort udpDataPort;               // UDP: Port for frame data                      [1024.. 65535]
            public IPAddress udpControlOutIpAddr;    // UDP: Remote Ctrl-Port for outgoing messages   [x.x.x.x]
            public ushort udpControlOutPort;         // UDP: [1024.. 65535] is interpreted by device as source port and must match bound port of application
            public IPAddress udpControlInIpAddr;     // UDP: IP address of the host system [x.x.x.x]
            public ushort udpControlInPort;          // UDP: Listening port for incoming control messages [1024.. 65535]
            public IPAddress tcpDeviceIpAddr;        // TCP: IP address of the device [x.x.x.x]
            public ushort tcpDataPort;               // TCP: Port for frame data [1024.. 65535]
            public ushort tcpControlPort;            // TCP: Port for control messages [1024.. 65535]
            public string uartPortName;              // UART
            public uint uartBaudRate;                // UART
            public byte uartDataBits;                // UART
            public StopBits uartStopBits;            // UART
            public Parity uartParity;                // UART
            public byte uartTransmitterAddress;      // UART: Transmitter address programmed by Parameter Upload = A
            public byte uartReceiverAddress;         // UART: Receiver address programmed by Parameter Upload = E
            public string pon;                       // ASCII Product Order Number i.e. "EVTAREL3601-MODULE-001_H"
            public uint serialNumber;                // Device serial number
            public string calibFileName;             // Calibration file (optional - uses lib's internal calib if value is "")
            public string zFactorsFileName;          // Z Factors file (optional - uses lib's internal zFactors if value is "")
            public string wigglingFileName;          // Wiggling Crrection file (optional - uses lib's internal wiggling correction if value is "")
            public FrameMode frameMode;              // Frame mode on start: Depending or SlowFarRange/FastNearRange
            public byte verbosity;                   // Verbosity Level for Protocol Debugging/Logging
            public ushort frameQueueLength;          // Length of ElneTro's internal frame queue
            public QueueMode frameQueueMode;         // When a new frame is to be queued but the queue is full behaviour to occur is defined here
            public ushort averageWindowLength;       // Length of average window used to calc the grey values of average images
            public bool useFrameArrived;             // If set to false you'll have to use getFrame()
            public string bltstreamFilename;         // [optional] filename for bltstream
            public ElneTro.InfoEventExFunctionPointer infoEventEx;
            public ElneTro.FrameArrivedExFunctionPointer frameArrivedEx;
        }

        // configuration structure with all fields required to store function pointers of correct types
        // defined here, to build the "real" configuration structure based on some "pointer = 0" here

        public struct ConfigStructOrg
        {
            [MarshalAs(UnmanagedType.SysUInt)]
            public IntPtr variableName; // must be 32/64 bit size (StringBuilder unfortunately mashals "final" char*)
            public byte pointer;        // must be 8 bit to map onto any "pointer type" size (smallest possible to avoid padding issues)
        }

        // structure with device information
        // does not contain unmanaged fields in order to satisfy the marshaling restrictions for return values
        // see ElneTro.h CElneTro::getDeviceInfo()

        public struct DeviceInfo
        {
            public DeviceType deviceType;                   // device type
            public uint serialNumber;                       // device serial number
            public uint firmwareVersionMajor;               // device firmware major version number
            public uint firmwareVersionMinor;               // device firmware minor version number
            public uint firmwareVersionNonFunc;             // device firmware non functional version number
            public string productOrderNumber;               // device product order number (if available, otherwise empty)

            public IPAddress deviceIpAddr;                  // device IP address (not in mac or udp/tcp header, but in optional protocol extension header)
            public IPAddress subnetMask;                    // subnet mask (not in mac or udp/tcp header, but in optional protocol extension header)
            public ushort tcpControlPort;                   // UDP or TCP Control Port sent from device in protocol extension header
            public ushort tcpDataPort;                      // TCP or IP Data Port sent from device in protocol extension header

            public IPAddress udpDataIpAddr;                 // UDP Data IP address extracted from udp/ip header of the <FRAME_DATA_PROTOCOL> message (the device returns this if the message was received on port 10004)
            public ushort udpDataPort;                      // UDP Data IP port extracted from udp/ip header of the <FRAME_DATA_PROTOCOL> message (the device returns this if the message was received on port 10004

            public IPAddress udpControlIpAddr;              // device's UDP control IP address
            public ushort udpControlPort;                   // device's UDP control port to use in subsequent control messages sent from host
        }

        // flash area description

        public struct FlashUpdateConfig
        {
            public FlashUpdateTarget target;   // flash target device to update
            public FlashId flashId;            // flash ID to update
            public uint address;               // target address within the flash
            public byte[] data;                // firmware data
        }

        // error reporting callback function to an external method

        public delegate void InfoEventHandler(EventId eventId, string msg);

        // frame data callback function to an external method pointing to ...

        public delegate void FrameArrivedHandler(ElneTroFrameExt frame);

        // grabbing mode description

        public struct GrabbingConfig
        {
            public string filename;                            // if "" grabbing from camera 
        }

        // progress report callback

        public delegate void ProgressReport(Status status, byte percentage);

        // connection state change report

        public delegate void ConnectionModeChangedEventHandler();

        // maintain FPS statistics using windows times from device's timeStamp and (unreliable) watch's timeStamp count

        private Queue<long> producerFrameTimes_ = new Queue<long>();
        private bool producerFrameTimesUpdated_ = false;
        private Queue<long> receivedFrameTimes_ = new Queue<long>();
        private bool receiverFrameTimesUpdated_ = false;

        private long timeStampLocalLast_ = DateTime.Now.Ticks;
        private uint timeStampLast_;
        private uint frameCounterLast_;

        /// <summary>
        /// Called once per frame from the poll thread or the library callback, before conversion.
        /// It feeds two rolling windows: host arrival intervals in ticks and device production
        /// intervals in timeStamp units. timeStampLocalLast_, timeStampLast_ and frameCounterLast_
        /// are read and written outside the locks.
        /// </summary>
        private void feedStatistics(uint timeStamp, uint frameCounter)
        {
            long timeStampLocal = DateTime.Now.Ticks;

            lock (receivedFrameTimes_)
            {
                // Host-side interval in 100 ns ticks between this call and the previous one. It
                // measures frames as received, including host delays, unlike the device timeStamp
                // used below.
                receivedFrameTimes_.Enqueue(timeStampLocal - timeStampLocalLast_);

                if (receivedFrameTimes_.Count > FRAME_TIME_AVERAGE_WINDOW_LEN)
                {
                    receivedFrameTimes_.Dequeue();
                }

                receiverFrameTimesUpdated_ = true;
            }

            timeStampLocalLast_ = timeStampLocal;

            // NOTE: We cannot use the delta of frame counter, since there may be dropped frames

            lock (producerFrameTimes_)
            {
                // The subtraction is done on uint before the cast, so a device timeStamp that
                // wrapped past 2^32 still gives the right delta. For example, last 4294967000 and
                // now 704 give 1000.
                int delta = (int)(timeStamp - timeStampLast_);

                // Only count good frames (exposing bad frames must result in updated timeStampLast_ and frameCounterLast_)

                int deltaFrameCounter = (int)(frameCounter - frameCounterLast_);

                // A counter that did not advance adds nothing, and neither does one that went
                // backwards or whose difference falls outside int range. The last values below are
                // still updated, so the next delta starts from this frame.
                if (deltaFrameCounter > 0)
                {
                    // device timeStamp is uint32_t, and will eventually wrap
                    //
                    // device timeStamp giving microseconds IF device is in synch with host
                    //
                    // deltaFrameCounter is not 1 in case frames are dropped
                    //
                    // we can get the average production time of a single frame like this:

                    delta /= deltaFrameCounter;

                    for (int i = 0; i < deltaFrameCounter; i++)
                    {
                        producerFrameTimes_.Enqueue(delta);
                    }

                    // This is a while loop, not a single Dequeue, because one call can enqueue
                    // several entries when frames were dropped. After it the queue holds at most
                    // FRAME_TIME_AVERAGE_WINDOW_LEN entries.
                    while (producerFrameTimes_.Count > FRAME_TIME_AVERAGE_WINDOW_LEN)
                    {
                        producerFrameTimes_.Dequeue();
                    }

                    producerFrameTimesUpdated_ = true;
                }
                else
                {
                    // skip the frame, e.g. a bad frame encountered within ElneTro.cs
                    // do nothing here, in order to update the last frame counters below
                }
            }

            timeStampLast_ = timeStamp;
            frameCounterLast_ = frameCounter;
        }

        // forward of the ElneTro info event callback

        public void infoEventExReceiver(uint handle, EventId eventId, string msg)
        {
            if (infoEvent != null)
            {
                infoEvent(eventId, msg);
            }
        }

        // frames waiting for conversion and the threads processing them

        private Queue<IntPtr> framesToConvertQueue_ = new Queue<IntPtr>();
        /// <summary>
        /// Wakes the converter thread. Its count can exceed the queue length because the converter
        /// skips waiting when frames are already queued. For that reason the converter rechecks the
        /// queue under the lock and treats an empty queue as a spurious wake-up.
        /// </summary>
        private Semaphore framesToConvertSemaphore_ = new Semaphore(0, int.MaxValue);
        private Thread framesConverterThread_;
        private Thread pollFramesThread_;

        // This is the managed c# conversion of the ElneTro (ElneTro.cs) callback function
        // the ElneTro received a new frame (described by uuid plus a bunch of other user data)
        // BEWARE OF USING MARSHALING HERE! ElneTro is already marshaling on the application side!
        // That means, that the ElneTro already release our uuid, client data, etc., when we leave 
        // this method!

        private void frameArrivedExReceiver(uint handle, ref ElneTro.Frame frame)
        {
            feedStatistics(frame.timeStamp, frame.frameCounter);

            // Copy the frame and enqueue it
            // No need to process immeadiately

            // Convert only if there are less than 4 frames enqueued
            // When there are already 4 frames waiting, the new frame is skipped

            IntPtr clonedFrame = IntPtr.Zero;

            // An OutOfMemoryException during cloning drops the frame without notice.
            try
            {
                // At most 4 clones wait for conversion. Later frames are dropped, so a slow
                // consumer cannot grow native memory without limit.
                if (framesToConvertQueue_.Count < 4)
                {
                    lock (framesToConvertQueue_)
                    {
                        Status status = ElneTro.cloneFrame(libName_, ref frame, ref clonedFrame);

                        // On a failed clone nothing is enqueued and the semaphore is not released,
                        // so the frame is lost without any report.
                        if (status != Status.Ok)
                        {
                            // No error notification
                            return;
                        }

                        framesToConvertQueue_.Enqueue(clonedFrame);
                    }

                    // Released once per enqueued clone, after the lock is left, to wake the
                    // converter thread.
                    framesToConvertSemaphore_.Release();
                }
                else
                {
                    // Skip it
                }
            }
            catch (OutOfMemoryException)
            {
            }
        }

        private void pollFramesRunFunction()
        {
            try
            {
                while (true)
                {
                    IntPtr framePtr = IntPtr.Zero;
                    // The 1000 ms timeout makes the call return regularly. Any status other than
                    // Ok simply polls again.
                    Status status = ElneTro.getFrame(libName_, handle_, ref framePtr, 1000);

                    if (status == Status.Ok)
                    {
                        // Polled frames skip the clone and queue path. They are converted, freed
                        // and handed on directly on this thread.
                        ElneTroFrameExt frameExt = ElneTro.toElneTroFrameExt(framePtr);
                        feedStatistics(frameExt.timeStamp, frameExt.frameCounter);
                        ElneTro.freeFrame(libName_, ref framePtr);
                        
                        frameArrivedWrapped(frameExt);
                    }
                }
            }
            catch (ThreadAbortException)
            {
                // NOP
            }
        }

        private void framesConverterRunFunction()
        {
            try
            {
                while (true)
                {
                    IntPtr framePtr;

                    if (framesToConvertQueue_.Count == 0)
                    {
                        // Waits at most 1000 ms. An empty queue after the wait is therefore normal
                        // and is handled by the check below.
                        framesToConvertSemaphore_.WaitOne(1000);
                    }

                    lock (framesToConvertQueue_)
                    {
                        if (framesToConvertQueue_.Count == 0)
                        {
                            // Goes back to the top of the loop and waits again. This is also the
                            // path taken after a 1000 ms timeout.
                            continue;
                        }

                        framePtr = framesToConvertQueue_.Dequeue();
                    }

                    // The clone is freed right after conversion, so the managed frame passed on
                    // must not depend on framePtr.
                    ElneTroFrameExt frameExt = ElneTro.toElneTroFrameExt(framePtr);
                    ElneTro.freeFrame(libName_, ref framePtr);

                    frameArrivedWrapped(frameExt); // FROM ANOTHER THREAD - CAREFUL WITH GUI MANIPULATIONS
                }
            }
            catch (ThreadAbortException)
            {
                // free the frames left unconverted
                lock (framesToConvertQueue_)
                {
                    // close() aborts this thread. Clones still queued at that point were never
                    // converted, and they are freed here so their native memory is released.
                    while (framesToConvertQueue_.Count > 0)
                    {
                        IntPtr framePtr = framesToConvertQueue_.Dequeue();
                        ElneTro.freeFrame(libName_, ref framePtr);
                    }
                }
            }
            catch (Exception e)
            {
                // Any other exception ends the converter thread after one FatalError report. No
                // further frames are converted until close() and open() have run again.
                if (infoEvent != null)
                {
                    infoEvent(EventId.FatalError, "framesConverter thread crashed" + e.Message);
                }
            }
        }

        // frame orientation options

        public bool mirrorData;
        /// <summary>
        /// Both flags are read per frame without locking, so a change applies from the next frame
        /// on. Frames already in history keep the orientation they were stored with, so an average
        /// spanning a change mixes orientations.
        /// </summary>
        public bool rotate180Data;

        /// <summary>
        /// Shared last step for frames from both paths. It applies the orientation options in
        /// place, stores the frame in history and raises frameArrived. It runs only on the
        /// converter or poll thread.
        /// </summary>
        private void frameArrivedWrapped(ElneTroFrameExt frameExt)
        {
            if (frameExt == null)
            {
                return;
            }

            // DATA ORGANIZED IN ARRAYS AND ROWS
            //
            //     []   A  []  []        first row is lower on display and contains far range / near objects in z direction (e.g. in adt wiggling calibration as well)
            //     []  []  []  []        there are always xRes(x) * yRes(y) frames
            //     []  []  []  []
            //     []  []  []  []
            //     []  []  []  []
            //     []  []  []  []
            //     []  []  []  []        last row (yRes - 1) is up the on display (in range has near range and/or near objects in z direction, like fingers)

            if (mirrorData)
            {
                for (int i = 0; i < frameExt.channelExts.Count; i++)
                {
                    int xRes = frameExt.channelExts[i].xRes;
                    int yRes = frameExt.channelExts[i].yRes;

                    // Mirroring negates X and reverses each row. All other channels are only
                    // reordered.
                    if (frameExt.channelExts[i].id == ChannelId.X)
                    {
                        // NOTE: If the x-Axis is pointing to the right, as seen from the camera looking toward the scene, then when you
                        // want to view the data from the same angle and have it represented in its true orientation, you need to
                        // flip the sign of the x values to match the orientation displayed. Thus, points which are to the right of
                        // the x-axis are assigned negative values, and points to the left of the x-axis are assigned positive values.

                        for (int y = 0; y < yRes; y++)
                        {
                            for (int x = 0; x < xRes; x++)
                            {
                                frameExt.channelExts[i].data[x + y * xRes] *= -1.0f;
                            }
                        }
                    }

                    for (int y = 0; y < yRes; y++)
                    {
                        // xRes / 2 swaps leave the middle column of an odd width in place. For
                        // example, xRes 5 swaps column 0 with 4 and 1 with 3.
                        for (int x = 0; x < xRes / 2; x++)
                        {
                            float val = frameExt.channelExts[i].data[x + y * xRes];
                            frameExt.channelExts[i].data[x + y * xRes] = frameExt.channelExts[i].data[xRes - 1 - x + y * xRes];
                            frameExt.channelExts[i].data[xRes - 1 - x + y * xRes] = val;
                        }
                    }
                }
            }

            // Runs after mirroring when both flags are set. X is then negated twice and keeps its
            // sign, and the combined effect is a vertical flip of the rows with Y negated.
            if (rotate180Data)
            {
                for (int i = 0; i < frameExt.channelExts.Count; i++)
                {
                    int xRes = frameExt.channelExts[i].xRes;
                    int yRes = frameExt.channelExts[i].yRes;

                    if (frameExt.channelExts[i].id == ChannelId.X || frameExt.channelExts[i].id == ChannelId.Y)
                    {
                        // NOTE: If the x-Axis is pointing to the right, as seen from the camera looking toward the scene, then when you
                        // want to view the data from the same angle and have it represented in its true orientation, you need to
                        // flip the sign of the x values to match the orientation displayed. Thus, points which are to the right of
                        // the x-axis are assigned negative values, and points to the left of the x-axis are assigned positive values.

                        for (int y = 0; y < yRes; y++)
                        {
                            for (int x = 0; x < xRes; x++)
                            {
                                frameExt.channelExts[i].data[x + y * xRes] *= -1.0f;
                            }
                        }
                    }

                    // Reversing the whole row-major buffer rotates by 180 degrees: index n goes to
                    // xRes * yRes - 1 - n. For example, 6 pixels swap 0 with 5, 1 with 4 and 2
                    // with 3.
                    for (int n = 0; n < (xRes * yRes) / 2; n++)
                    {
                        float val = frameExt.channelExts[i].data[n];
                        frameExt.channelExts[i].data[n] = frameExt.channelExts[i].data[(xRes * yRes) - 1 - n];
                        frameExt.channelExts[i].data[(xRes * yRes) - 1 - n] = val;
                    }
                }
            }

            lock (frameHistory_)
            {
                // The newest frame goes first, so index 0 is what getFrameFromHistory() returns.
                // Frames beyond FRAME_HISTORY_WINDOW_LEN are dropped from the oldest end.
                frameHistory_.AddFirst(frameExt);

                while (frameHistory_.Count > FRAME_HISTORY_WINDOW_LEN)
                {
                    frameHistory_.RemoveLast();
                }
            }

            // Raised after the history lock is released, so the lock is not held while handlers
            // run.
            if (frameArrived != null)
            {
                frameArrived(frameExt);
            }
        }

        // supported device types are based on the following groups

        public static List<DeviceType> supportedDeviceTypesEth
        {
            get { return ElneTro.supportedDeviceTypesEth; }
        }

        public static List<DeviceType> supportedDeviceTypesP100
        {
            get { return ElneTro.supportedDeviceTypesP100; }
        }

        public static List<DeviceType> supportedDeviceTypesUart
        {
            get { return ElneTro.supportedDeviceTypesUart; }
        }

        public static List<DeviceType> supportedDeviceTypesUvc
        {
            get { return ElneTro.supportedDeviceTypesUvc; }
        }

        public static List<DeviceType> supportedDeviceTypesStream
        {
            get { return ElneTro.supportedDeviceTypesStream; }
        }

        public static List<DeviceType> supportedDeviceTypes
        {
            get { return ElneTro.getSupportedDeviceTypes(); }
        }

        public event ConnectionModeChangedEventHandler connectionModeChangedEvent;

        // for every group type there has to be exactly one library - this function returns the filename of the library
        // module depending of the give device type

        private string toLibName(DeviceType deviceType)
        {
            switch (deviceType)
            {
                case DeviceType.P320S:
                case DeviceType.ValviviaGrabberBoard:
                case DeviceType.SentisTofP509EvalKit:
                case DeviceType.SentisTofP510:
                case DeviceType.MLX75023TofEval:
                case DeviceType.TimUp19kS3Eth:
                case DeviceType.Argos3dP310:
                case DeviceType.SentisTofM100:
                case DeviceType.Argos3dP320:
                case DeviceType.Argos3dP510SKT:
                case DeviceType.BtaEthLibDevice:
                    return ElneTro.BTA_ETH_LIB_NAME;

                case DeviceType.TimUp19kS3Spartan6:
                case DeviceType.Argos3dP100:
                case DeviceType.BtaP100LibDevice:
                    return ElneTro.BTA_P100_LIB_NAME;

                case DeviceType.TimUpOPT8140:
                case DeviceType.BtaUvcLibDevice:
                    return ElneTro.BTA_UVC_LIB_NAME;

                case DeviceType.EPC610TofModule:
                case DeviceType.BtaUartLibDevice:
                    return ElneTro.BTA_UART_LIB_NAME;

                case DeviceType.BtaStreamLib:
                    return ElneTro.BTA_STREAM_LIB_NAME;

                default:
                    return "";
            }
        }

        // get version information of lib without opening an device 
        // deviceType can't be DT_UNDEFINED

        public Status getVersion(DeviceType deviceTypeToUse, out uint verMaj, out uint verMin, out uint verNonFunc, out string buildDateTime, out List<ushort> supportedDeviceTypes)
        {
            verMaj = 0;
            verMin = 0;
            verNonFunc = 0;
            buildDateTime = "";
            supportedDeviceTypes = new List<ushort>();

            IntPtr buildDateTimeIntPtr = Marshal.AllocHGlobal(250);

            ushort[] supportedDeviceTypesTmp = new ushort[20];
            uint supportedDeviceTypesTmpLength = (uint)supportedDeviceTypesTmp.Length; // input: number of elements, output: number of device types in supportedDeviceTypes

            Status status = ElneTro.getVersion(toLibName(deviceTypeToUse), ref verMaj, ref verMin, ref verNonFunc, buildDateTimeIntPtr, 250, supportedDeviceTypesTmp, ref supportedDeviceTypesTmpLength);

            if (status == Status.Ok)
            {
                buildDateTime = Marshal.PtrToStringAnsi(buildDateTimeIntPtr);

                for (int i = 0; i < supportedDeviceTypesTmpLength; i++)
                {
                    supportedDeviceTypes.Add(supportedDeviceTypesTmp[i]);
                }
            }
            else
            {
                if (infoEvent != null)
                {
                    infoEvent(EventId.GenericError, "BTAgetVersion: " + status);
                }
            }

            // Freed on both paths; buildDateTime stays empty on failure.
            Marshal.FreeHGlobal(buildDateTimeIntPtr);

            return status;
        }

        // forward of BTAerrorEvent() callback

        public event InfoEventHandler infoEvent;

        // a frame arrives
        // this event is done automatically when using BTAregisterFrameArrivedEx(..)
        // In case of using BTAgetFrame(..) the user has to poll frames and send it to this event

        public event FrameArrivedHandler frameArrived;

        private ElneTro.InfoEventExFunctionPointer infoEventExReceiver_ = null;
        private ElneTro.FrameArrivedExFunctionPointer frameArrivedExReceiver_ = null;

        // handle, connectivity status, connection event

        private uint handle_ = 0;

        private DeviceType deviceType_;
        private DeviceType deviceTypeFallback_;
        private string libName_;

        // open the device matching the given IP address or uart port name

        public Status open(DeviceType deviceTypeToOpen, Config config)
        {
            if (handle_ != 0)
            {
                // Already opened, and not closed.
                return Status.IllegalOperation;
            }

            deviceTypeFallback_ = deviceTypeToOpen;
            // An unknown device type gives an empty library name, and that name is passed on to
            // every later library call as it is.
            libName_ = toLibName(deviceTypeToOpen);

            // The delegates are kept in fields so they stay reachable for the garbage collector
            // while native code holds pointers to them. A delegate created only for the call could
            // be collected while the library still calls it.
            infoEventExReceiver_ = new ElneTro.InfoEventExFunctionPointer(infoEventExReceiver);
            frameArrivedExReceiver_ = new ElneTro.FrameArrivedExFunctionPointer(frameArrivedExReceiver);

            // assign the receiver pointers - these always have to point to this receivers (infoEventReceiver and frameArrivedReceiver)
            // otherwise the received callbacks are not forwarded

            config.infoEventEx = infoEventExReceiver_;
            // config is a struct passed by value, so overriding the callbacks here does not change
            // the caller's Config.
            config.frameArrivedEx = frameArrivedExReceiver_;

            // The native config is freed right after open, whether the call succeeded or failed.
            IntPtr configPtr = ElneTro.toElneTroConfig(libName_, config);

            // open the device given in config

            Status status = ElneTro.open(libName_, configPtr, ref handle_);

            // free configPtr

            ElneTro.freeElneTroConfig(libName_, configPtr);

            // keep care of camra thread startup in open(..) object, not in constructor
            // reason is that in case the camera is not accessible for some reason, so
            // nobody would be able to call Close(..) on that interface.

            if (status != Status.Ok)
            {
                // ElneTro.open may have written handle_ through ref. It is reset so isConnected
                // stays false and open can be retried.
                handle_ = 0;

                if (infoEvent != null)
                {
                    infoEvent(EventId.GenericError, "BTAopen: " + status);
                }

                return status;
            }

            if (!config.useFrameArrived)
            {
                // ElneTro not calling back - that is why we have to process the frames
                // doing this as fast as possible (empty loop)

                pollFramesThread_ = new Thread(pollFramesRunFunction);
                pollFramesThread_.Start();
            }
            else
            {
                pollFramesThread_ = null;
            }

            // Handlers run before the converter thread exists. Frames cloned in the meantime wait
            // in the queue, up to 4, until it starts.
            if (connectionModeChangedEvent != null)
            {
                connectionModeChangedEvent();
            }

            // after connection is established start the thread for frame conversion

            framesConverterThread_ = new Thread(framesConverterRunFunction);
            framesConverterThread_.Name = "framesConverterThread";
            framesConverterThread_.Start();

            return Status.Ok;
        }

        // close the device
        // NOTE: As August 2019 this will block until pollFramesThread_.Abort() has finished.
        // It could happen that it takes about 1 second until no connection is possible after this call
        // because the blocking call to getFrame() does not immediately return but on a timeout.

        public Status close()
        {
            if (handle_ == 0)
            {
                // NOP

                return Status.Ok;
            }

            // Process all enqueued frames
            if (framesConverterThread_ != null)
            {
                // Aborting runs the converter's ThreadAbortException handler, which frees any
                // clones still queued.
                framesConverterThread_.Abort();

                while (framesConverterThread_.IsAlive)
                {
                }
            }

            if (pollFramesThread_ != null)
            {
                pollFramesThread_.Abort();

                while (pollFramesThread_.IsAlive)
                {
                }
            }

            uint handle = handle_;
            handle_ = 0; // just for thread save reading (while close(..) maybe blocks) handle_ is 0 if close process was started

            // close the handle

            Status status = ElneTro.close(libName_, ref handle);

            // On failure handle_ stays 0 and connectionModeChangedEvent is not raised. The object
            // then counts as closed even though the library reported an error.
            if (status != Status.Ok)
            {
                if (infoEvent != null)
                {
                    infoEvent(EventId.GenericError, "BTAclose: " + status);
                }

                return status;
            }

            if (connectionModeChangedEvent != null)
            {
                connectionModeChangedEvent();
            }

            return Status.Ok;
        }

        // get the configured device type, e.g. "DT_ARGOS3D_P100_DEVICE_REL_1" extracted from the <CONTROL_SERVER_VERSION_RESPONSE> message
        // the returned string always fits to value in ElneTro.h
        // the strings which could theoretically be sent from the device are normalized with a conversion table.

        public Status getDeviceType(out DeviceType deviceType)
        {
            DeviceInfo deviceInfo;

            Status status = getDeviceInfo(out deviceInfo);

            if (status == Status.Ok)
            {
                deviceType = deviceInfo.deviceType;
                return Status.Ok;
            }
            else
            {
                deviceType = DeviceType.none;

                if (infoEvent != null)
                {
                    infoEvent(EventId.GenericError, "BTAgetDeviceInfo: " + status);
                }

                return status;
            }
        }

        // get the configured device type, e.g. "DT_ARGOS3D_P100_DEVICE_REL_1" extracted from the <CONTROL_SERVER_VERSION_RESPONSE> message
        // the returned string always fits to value in ElneTro.h
        // the strings which could theoretically be sent from the device are normalized with a conversion table.

        public Status getDeviceInfo(out DeviceInfo deviceInfo)
        {
            if (!isConnected)
            {
                if (infoEvent != null)
                {
                    infoEvent(EventId.ConnectionError, "Not connected");
                }

                deviceInfo = new DeviceInfo();
                return Status.NotConnected;
            }

            IntPtr deviceInfoPtr = IntPtr.Zero;

            Status status = ElneTro.getDeviceInfo(libName_, handle_, ref deviceInfoPtr);

            if (status != Status.Ok)
            {
                if (infoEvent != null)
                {
                    infoEvent(EventId.GenericError, "BTAgetDeviceInfo: " + status);
                }

                deviceInfo = new DeviceInfo();
                return status;
            }

            deviceInfo = ElneTro.toJalveTiaDeviceInfo(deviceInfoPtr);

            // A failure to free is reported but does not change the Ok result, because deviceInfo
            // was already converted before the free.
            status = ElneTro.freeDeviceInfo(libName_, deviceInfoPtr);

            if (status != Status.Ok)
            {
                if (infoEvent != null)
                {
                    infoEvent(EventId.GenericError, "BTAfreeDeviceInfo: " + status);
                }
            }

            // A type the enum does not define falls back to the type given to open.
            // connectionModeChangedEvent is raised only when deviceType_ actually changes.
            if (Enum.IsDefined(typeof(DeviceType), deviceInfo.deviceType))
            {
                if (deviceType_ != deviceInfo.deviceType)
                {
                    deviceType_ = deviceInfo.deviceType;

                    if (connectionModeChangedEvent != null)
                    {
                        connectionModeChangedEvent();
                    }
                }
            }
            else
            {
                if (infoEvent != null)
                {
                    infoEvent(EventId.Information, "The device type read from the device (" + deviceInfo.deviceType + ") is not supported. Using " + deviceTypeFallback_);
                }

                if (deviceType_ != deviceTypeFallback_)
                {
                    deviceType_ = deviceTypeFallback_;

                    if (connectionModeChangedEvent != null)
                    {
                        connectionModeChangedEvent();
                    }
                }
            }

            return Status.Ok;
        }

        // start grabbing (regular mode of operation)

        public Status startGrabbing(GrabbingConfig config)
        {
            if (!isConnected)
            {
                if (infoEvent != null)
                {
                    infoEvent(EventId.ConnectionError, "Not connected");
                }

                return Status.NotConnected;
            }

            ElneTro.GrabbingConfig cfg = ElneTro.toElneTroGrabbingConfig(libName_, config);

            Status status = ElneTro.startGrabbing(libName_, handle_, ref cfg);

            // The native grabbing config is freed right after the call, whatever its status.
            ElneTro.freeElneTroGrabbingConfig(cfg);

            if (status != Status.Ok)
            {
                if (infoEvent != null)
                {
                    infoEvent(EventId.GenericError, "BTAstartGrabbing: " + status);
                }

                return status;
            }

            return Status.Ok;
        }

        // stop grabbing (regular mode of operation)

        public Status stopGrabbing()
        {
            if (!isConnected)
            {
                if (infoEvent != null)
                {
                    infoEvent(EventId.ConnectionError, "Not connected");
                }

                return Status.NotConnected;
            }

            Status status = ElneTro.stopGrabbing(libName_, handle_);

            if (status != Status.Ok)
            {
                if (infoEvent != null)
                {
                    infoEvent(EventId.GenericError, "BTAstopGrabbing: " + status);
                }

                return status;
            }

            return Status.Ok;
        }

        // if connected to device

        public bool isConnected
        {
            // handle_ is tested first, so the library is never asked about a zero handle, e.g.
            // during or after close().
            get { return (handle_ != 0) && (ElneTro.isConnected(libName_, handle_) > 0); }
        }

        // if grabbing of is running

        public bool isRunning
        {
            get { return (handle_ != 0) && (ElneTro.isRunning(libName_, handle_) > 0); }
        }

        // set control keep alive message interval.
        // Setting an interval of 0 s deactivates sending protocol messages automatically by the API.
        // 
        // This function must be used with care in any "production environment" as
        //
        // - the application has to take care of sending the keep alive messages after deactivation.
        // - a lot of functions of this API and its SDKs rely on a periodic exchange of protocol messages (e.g. keep alive messages)
        //
        // Any control function expecting a device response could block forever on a failure, because this is not really evaluated or handled by this API.

        public Status setControlKeepAliveMsgInterval(float value)
        {
            if (!isConnected)
            {
                if (infoEvent != null)
                {
                    infoEvent(EventId.ConnectionError, "Not connected");
                }

                return Status.NotConnected;
            }

            Status status = ElneTro.setKeepAliveMsgInterval(libName_, handle_, value);

            if (status != Status.Ok)
            {
                if (infoEvent != null)
                {
                    infoEvent(EventId.GenericError, "BTAsetKeepAliveMsgInterval: " + status);
                }

                return status;
            }

            return Status.Ok;
        }

        // set control crc usage (crc is appended to control protocol message and checked on receive)
        // IMPORTANT NOTE: This feature might not be supported by all DeviceTypes or might depend on the device's internal firmware release.
        // If CRC is enabled although device does not support this feature all API functions that rely on control still work, but CRC support (optional) is missing (apart from the additional 4 bytes required in each control message).

        public Status controlCrcEnabled(byte value)
        {
            if (!isConnected)
            {
                if (infoEvent != null)
                {
                    infoEvent(EventId.ConnectionError, "Not connected");
                }

                return Status.NotConnected;
            }

            Status status = ElneTro.setControlCrcEnabled(libName_, handle_, value);

            if (status != Status.Ok)
            {
                if (infoEvent != null)
                {
                    infoEvent(EventId.GenericError, "BTAsetControlCrcEnabled: " + status);
                }

                return status;
            }

            return Status.Ok;
        }

        // set change frame mode (grabbing doesn't need to be stopped before)

        public Status setFrameMode(FrameMode frameMode)
        {
            if (!isConnected)
            {
                if (infoEvent != null)
                {
                    infoEvent(EventId.ConnectionError, "Not connected");
                }

                return Status.NotConnected;
            }

            Status status = ElneTro.setFrameMode(libName_, handle_, frameMode);

            if (status != Status.Ok)
            {
                if (infoEvent != null)
                {
                    infoEvent(EventId.GenericError, "BTAsetFrameMode: " + status);
                }

                return status;
            }

            return Status.Ok;
        }

        // get a frame polled from device

        public Status getFrame(uint timeout, out ElneTroFrameExt frame)
        {
            if (!isConnected)
            {
                if (infoEvent != null)
                {
                    infoEvent(EventId.ConnectionError, "Not connected");
                }

                frame = null;
                return Status.NotConnected;
            }

            IntPtr framePtr = IntPtr.Zero;

            Status status = ElneTro.getFrame(libName_, handle_, ref framePtr, timeout);

            if (status != Status.Ok)
            {
                if (infoEvent != null)
                {
                    infoEvent(EventId.GenericError, "BTAgetFrame: " + status);
                }

                frame = null;
                return status;
            }

            frame = ElneTro.toElneTroFrameExt(framePtr);

            // frame is a IntPTR when calling startGrabbing(..), so pass the pointer to freeFrame(..)

            ElneTro.freeFrame(libName_, ref framePtr);

            return Status.Ok;
        }

        // get the most recent frame from history (not calling any api functions)

        public ElneTroFrameExt getFrameFromHistory()
        {
            if (frameHistory_ == null)
            {
                return null;
            }

            lock (frameHistory_)
            {
                if (frameHistory_.Count == 0)
                {
                    return null;
                }

                return frameHistory_.ElementAt(0);
            }
        }

        // get the average of the latest "window" frames from history (not calling any api functions)
        //
        // window <= 0 => null
        // window == 1 => latest frame
        // window > history length => null

        public ElneTroFrameExt getFrameFromHistory(int window)
        {
            if (window <= 0)
            {
                // should never happen
                return null;
            }
            if (window == 1)
            {
                return getFrameFromHistory();
            }
            if (frameHistory_ == null)
            {
                return null;
            }

            lock (frameHistory_)
            {
                // With fewer stored frames than window the result is null rather than an average
                // of what is there, e.g. right after open.
                if (frameHistory_.Count < window)
                {
                    return null;
                }

                // Averages the newest window frames into a new frame based on the oldest of them,
                // at index window - 1, because index 0 is the newest. Channels are matched by
                // position, so every frame in the window is taken to list its channels in the same
                // order.
                ElneTroFrameExt frameExt = new ElneTroFrameExt(frameHistory_.ElementAt(window - 1));

                ushort[][] numAverageValues = new ushort[frameExt.channelExts.Count][];

                // Aggregate frames, starting with the oldest

                for (int iChannel = 0; iChannel < frameExt.channelExts.Count; iChannel++)
                {
                    ElneTroFrameExt.Channel mergedFrameChannel = frameExt.channelExts[iChannel];
                    // ushort counts are enough because window can never exceed the history length,
                    // FRAME_HISTORY_WINDOW_LEN.
                    numAverageValues[iChannel] = new ushort[mergedFrameChannel.xRes * mergedFrameChannel.yRes];

                    // Init the first frame (remove invalid data that would overthrow the averaging)

                    if ((mergedFrameChannel.id == ChannelId.Distance || mergedFrameChannel.id == ChannelId.X || mergedFrameChannel.id == ChannelId.Y || mergedFrameChannel.id == ChannelId.Z))
                    {
                        // Sentinel values from getDefaultCutOutValues are set to 0 and not
                        // counted, so a pixel that was invalid in one frame does not drag the
                        // average toward the sentinel. The set depends on deviceType_. X and Y
                        // have no cut-out values, so every X and Y sample is counted.
                        for (int p = 0; p < (mergedFrameChannel.xRes * mergedFrameChannel.yRes); p++)
                        {
                            if (getDefaultCutOutValues(mergedFrameChannel.id).Contains(mergedFrameChannel.data[p]))
                            {
                                mergedFrameChannel.data[p] = 0.0f;
                                numAverageValues[iChannel][p] = 0;
                            }
                            else
                            {
                                numAverageValues[iChannel][p] = 1;
                            }
                        }
                    }

                    // Add the the other frames

                    for (int i = (window - 2); i >= 0; i--)
                    {
                        ElneTroFrameExt otherFrame = frameHistory_.ElementAt(i);
                        ElneTroFrameExt.Channel otherFrameChannel = otherFrame.channelExts[iChannel];

                        // A frame whose channel differs in resolution or unit is left out for that
                        // channel. Its pixels add nothing to the sums or counts, which can push a
                        // pixel below the majority threshold applied after this loop.
                        if (mergedFrameChannel.xRes == otherFrameChannel.xRes && mergedFrameChannel.yRes == otherFrameChannel.yRes && mergedFrameChannel.unit == otherFrameChannel.unit)
                        {
                            if (mergedFrameChannel.id == ChannelId.Distance || mergedFrameChannel.id == ChannelId.X || mergedFrameChannel.id == ChannelId.Y || mergedFrameChannel.id == ChannelId.Z)
                            {
                                for (int p = 0; p < (mergedFrameChannel.xRes * mergedFrameChannel.yRes); p++)
                                {
                                    if (!getDefaultCutOutValues(otherFrameChannel.id).Contains(otherFrameChannel.data[p]))
                                    {
                                        mergedFrameChannel.data[p] += otherFrameChannel.data[p];

                                        numAverageValues[iChannel][p]++;
                                    }
                                }
                            }
                            else if (mergedFrameChannel.id == ChannelId.Flags)
                            {
                                // Flags are combined with a bitwise OR, so a flag set in any frame
                                // of the window stays set in the result. Channels other than
                                // Distance, X, Y, Z and Flags keep the values of the oldest frame
                                // unchanged.
                                for (int p = 0; p < (mergedFrameChannel.xRes * mergedFrameChannel.yRes); p++)
                                {
                                    mergedFrameChannel.data[p] = Convert.ToSingle((Convert.ToUInt32(mergedFrameChannel.data[p]) | Convert.ToUInt32(otherFrameChannel.data[p])));
                                }
                            }
                        }
                    }

                    // Divide by number of frames - automatic type conversion

                    if (mergedFrameChannel.id == ChannelId.Distance || mergedFrameChannel.id == ChannelId.X || mergedFrameChannel.id == ChannelId.Y || mergedFrameChannel.id == ChannelId.Z)
                    {
                        for (int p = 0; p < (mergedFrameChannel.xRes * mergedFrameChannel.yRes); p++)
                        {
                            // A pixel keeps its mean only if more than half the window gave a
                            // valid sample. window / 2 is integer division, so window 5 needs 3
                            // samples and window 4 also needs 3. Otherwise the pixel becomes 0,
                            // which is itself a cut-out value for Distance and Z on every device
                            // group that defines cut-out values.
                            if (numAverageValues[iChannel][p] > (window / 2))
                            {
                                mergedFrameChannel.data[p] = mergedFrameChannel.data[p] / numAverageValues[iChannel][p];
                            }
                            else
                            {
                                mergedFrameChannel.data[p] = 0;
                            }
                        }
                    }
                }

                return frameExt;
            }
        }

        // FPS in Hz calculated from the frames received from the camera

        public double receivedFrameRate
        {
            get
            {
                if (!receiverFrameTimesUpdated_)
                {
                    return 0.0;
                }

                double average = 0.0;
                lock (receivedFrameTimes_)
                {
                    if (receivedFrameTimes_.Count > 0)
                    {
                        average = receivedFrameTimes_.Average();
                    }

                    // Reading clears the flag, so reading again before another frame arrives
                    // returns 0.0, the same as having no data.
                    receiverFrameTimesUpdated_ = false; // ... to avoid flicker of values on the GUI in case there is a state change in between
                }

                // ticks are 100 ns => 10000000 ticks per second

                if (average > 0)
                {
                    // Converts the average interval in ticks to Hz: 1000000 ticks (100 ms) gives
                    // 10000000 / 1000000 = 10 Hz.
                    return 10000000.0 / average;
                }

                return 0.0;
            }
        }

        // FPS in Hz calculated from the frames provided by the device

        public double producedFrameRate
        {
            get
            {
                if (!producerFrameTimesUpdated_)
                {
                    return 0.0;
                }

                double average = 0.0;
                lock (producerFrameTimes_)
                {
                    if (producerFrameTimes_.Count > 0)
                    {
                        average = producerFrameTimes_.Average();
                    }

                    producerFrameTimesUpdated_ = false; // ... to avoid flicker of values on the GUI in case there is a state change in between
                }

                // NOTE: the frame companion header timeStamp unit is [us] and a uint32_t!
                // the timeStamp wraps around and should be taken into account

                if (average > 0)
                {
                    // Converts the average interval in device timeStamp units, taken as
                    // microseconds, to Hz: 100000 gives 1000000 / 100000 = 10 Hz.
                    return 1000000.0 / average;
                }

                return 0.0;
            }
        }

        // get the shutter time of the device (= integration time for the sensor to get image information) [ms]

        public Status getIntegrationTime(ref uint integrationTime)
        {
            if (!isConnected)
            {
                if (infoEvent != null)
                {
                    infoEvent(EventId.ConnectionError, "Not connected");
                }

                return Status.NotConnected;
            }

            Status status = ElneTro.getIntegrationTime(libName_, handle_, ref integrationTime);

            if (status != Status.Ok)
            {
                if (infoEvent != null)
                {
                    infoEvent(EventId.GenericError, "BTAgetIntegrationTime: " + status);
                }

                return status;
            }

            return Status.Ok;
        }

        // set the shutter time of thei device (= integration time for the sensor to get image information) [ms]

        public Status setIntegrationTime(uint integrationTime)
        {
            if (!isConnected)
            {
                if (infoEvent != null)
                {
                    infoEvent(EventId.ConnectionError, "Not connected");
                }

                return Status.NotConnected;
            }

            Status status = ElneTro.setIntegrationTime(libName_, handle_, integrationTime);

            if (status != Status.Ok)
            {
                if (infoEvent != null)
                {
                    infoEvent(EventId.GenericError, "BTAsetIntegrationTime: " + status);
                }

                return status;
            }

            return Status.Ok;
        }

        // get requested FPS [Hz] - the devices more or less supports this if possible

        public Status getFrameRate(ref float frameRate)
        {
            if (!isConnected)
            {
                if (infoEvent != null)
                {
                    infoEvent(EventId.ConnectionError, "Not connected");
                }

                return Status.NotConnected;
            }

            Status status = ElneTro.getFrameRate(libName_, handle_, ref frameRate);

            if (status != Status.Ok)
            {
                if (infoEvent != null)
                {
                    infoEvent(EventId.GenericError, "BTAgetFrameRate: " + status);
                }

                return status;
            }

            return Status.Ok;
        }

        // set requested FPS [Hz] - the devices more or less supports this if possible / problems might occur for higher numbers (4xx, ...)

        public Status setFrameRate(float frameRate)
        {
            if (!isConnected)
            {
                if (infoEvent != null)
                {
                    infoEvent(EventId.ConnectionError, "Not connected");
                }

                return Status.NotConnected;
            }

            Status status = ElneTro.setFrameRate(libName_, handle_, frameRate);

            if (status != Status.Ok)
            {
                if (infoEvent != null)
                {
                    infoEvent(EventId.GenericError, "BTAsetFrameRate: " + status);
                }

                return status;
            }

            return Status.Ok;
        }

        // get modulationFrequene [Hz] - some devices might be hardwired to a certain value, like 23.6832

        public Status getModulationFrequency(ref uint modulationFrequency)
        {
            if (!isConnected)
            {
                if (infoEvent != null)
                {
                    infoEvent(EventId.ConnectionError, "Not connected");
                }

                return Status.NotConnected;
            }

            Status status = ElneTro.getModulationFrequency(libName_, handle_, ref modulationFrequency);

            if (status != Status.Ok)
            {
                if (infoEvent != null)
                {
                    infoEvent(EventId.GenericError, "BTAgetModulationFrequency: " + status);
                }

                return status;
            }

            return Status.Ok;
        }

        // set modulationFrequene [Hz] - supported Hz values are device specific - have a look at the sensor datasheet

        public Status setModulationFrequency(uint modulationFrequency)
        {
            if (!isConnected)
            {
                if (infoEvent != null)
                {
                    infoEvent(EventId.ConnectionError, "Not connected");
                }

                return Status.NotConnected;
            }

            Status status = ElneTro.setModulationFrequency(libName_, handle_, modulationFrequency);

            if (status != Status.Ok)
            {
                if (infoEvent != null)
                {
                    infoEvent(EventId.GenericError, "BTAsetModulationFrequency: " + status);
                }

                return status;
            }

            return Status.Ok;
        }

        // get the current global offset (depends on value of OFFSET_ENABLE bit in ADVANCED_CONFIGURATION)

        public Status getGlobalOffset(ref float offset)
        {
            if (!isConnected)
            {
                if (infoEvent != null)
                {
                    infoEvent(EventId.ConnectionError, "Not connected");
                }

                return Status.NotConnected;
            }

            Status status = ElneTro.getGlobalOffset(libName_, handle_, ref offset);

            if (status != Status.Ok)
            {
                if (infoEvent != null)
                {
                    infoEvent(EventId.GenericError, "BTAgetGlobalOffset: " + status);
                }

                return status;
            }

            return Status.Ok;
        }

        // set the (apriori calibration) additive offset value for all pixels

        public Status setGlobalOffset(float offset)
        {
            if (!isConnected)
            {
                if (infoEvent != null)
                {
                    infoEvent(EventId.ConnectionError, "Not connected");
                }

                return Status.NotConnected;
            }

            Status status = ElneTro.setGlobalOffset(libName_, handle_, offset);

            if (status != Status.Ok)
            {
                if (infoEvent != null)
                {
                    infoEvent(EventId.GenericError, "BTAsetGlobalOffset: " + status);
                }

                return status;
            }

            return Status.Ok;
        }

        // read a register from the device

        public Status readRegister(LorvedorTofRegister.RegisterName registerName, out LorvedorTofRegister register)
        {
            register = null;

            if (!isConnected)
            {
                if (infoEvent != null)
                {
                    infoEvent(EventId.ConnectionError, "Not connected");
                }

                return Status.NotConnected;
            }

            // A negative address from the name lookup becomes NotSupported here.
            int addr = registerNameToRegisterAddress(registerName);

            if (addr >= 0)
            {
                return readRegister(addr, out register);
            }

            return Status.NotSupported;
        }

        // read a single register value from the device

        public Status readRegister(int registerAddress, out LorvedorTofRegister register)
        {
            register = null;

            if (!isConnected)
            {
                if (infoEvent != null)
                {
                    infoEvent(EventId.ConnectionError, "Not connected");
                }

                return Status.NotConnected;
            }

            List<LorvedorTofRegister> registers;

            Status status = readRegisters(registerAddress, 1, out registers);

            if (status == Status.Ok)
            {
                register = registers[0];
                return Status.Ok;
            }

            return status;
        }

        // read multiple register values from the device

        public Status readRegisters(int registerAddress, int count, out List<LorvedorTofRegister> registers)
        {
            registers = null;

            if (!isConnected)
            {
                if (infoEvent != null)
                {
                    infoEvent(EventId.ConnectionError, "Not connected");
                }

                return Status.NotConnected;
            }

            uint[] values = new uint[count]; // input: number of values, output: number of values
            uint numValues = (uint)count;

            Status status = ElneTro.readRegister(libName_, handle_, (uint)registerAddress, values, ref numValues);

            if (status != Status.Ok)
            {
                if (infoEvent != null)
                {
                    infoEvent(EventId.GenericError, "BTAreadRegister: " + status);
                }

                return status;
            }

            registers = new List<LorvedorTofRegister>();

            int n = 0;
            // The four device lists are checked in this order, and each device type appears in one
            // list only, so at most one branch applies.
            if (commonRegisterDeviceTypes.Contains(deviceType_))
            {
                for (; n < numValues; n++)
                {
                    registers.Add(new CommonRegister(registerAddress + n, values[n]));
                }
            }
            else if (p100RegisterDeviceTypes.Contains(deviceType_))
            {
                for (; n < numValues; n++)
                {
                    registers.Add(new P100Register(registerAddress + n, values[n]));
                }
            }
            else if (epcRegisterDeviceTypes.Contains(deviceType_))
            {
                for (; n < numValues; n++)
                {
                    registers.Add(new EpcRegister(registerAddress + n, values[n]));
                }
            }
            else if (voxelRegisterDeviceTypes.Contains(deviceType_))
            {
                for (; n < numValues; n++)
                {
                    registers.Add(new VoxelRegister(registerAddress + n, values[n]));
                }
            }
            else
            {
                // the device type (set by getDeviceInfo) has no register class
                return Status.NotSupported;
            }

            return Status.Ok;
        }

        // parse a register value given as string

        public LorvedorTofRegister parseRegisterValue(int registerAddress, string value)
        {
            if (commonRegisterDeviceTypes.Contains(deviceType_))
            {
                return new CommonRegister(registerAddress, value);
            }
            if (p100RegisterDeviceTypes.Contains(deviceType_))
            {
                return new P100Register(registerAddress, value);
            }
            if (epcRegisterDeviceTypes.Contains(deviceType_))
            {
                return new EpcRegister(registerAddress, value);
            }
            if (voxelRegisterDeviceTypes.Contains(deviceType_))
            {
                return new VoxelRegister(registerAddress, value);
            }

            return null;
        }

        // write a single register value to the device

        public Status writeRegister(LorvedorTofRegister register)
        {
            if (!isConnected)
            {
                if (infoEvent != null)
                {
                    infoEvent(EventId.ConnectionError, "Not connected");
                }

                return Status.NotConnected;
            }

            return writeRegister(register.getRegisterAddress(), (uint)register.rawValue);
        }

        // write multiple register values to the device

        public Status writeRegisters(List<LorvedorTofRegister> registers)
        {
            List<uint> values = new List<uint>();
            foreach (LorvedorTofRegister register in registers)
            {
                values.Add((uint)register.rawValue);
            }

            return writeRegisters(registers[0].getRegisterAddress(), values);
        }

        // write a single register value to the device

        public Status writeRegister(LorvedorTofRegister.RegisterName registerName, string value)
        {
            if (!isConnected)
            {
                if (infoEvent != null)
                {
                    infoEvent(EventId.ConnectionError, "Not connected");
                }

                return Status.NotConnected;
            }

            int addr = registerNameToRegisterAddress(registerName);

            if (addr >= 0)
            {
                return writeRegister(addr, value);
            }

            return Status.NotSupported;
        }

        // write a single register value to the device

        public Status writeRegister(int registerAddress, string value)
        {
            if (!isConnected)
            {
                if (infoEvent != null)
                {
                    infoEvent(EventId.ConnectionError, "Not connected");
                }

                return Status.NotConnected;
            }

            List<string> values = new List<string>();
            values.Add(value);
            return writeRegister(registerAddress, values);
        }

        // write multiple register values to the device

        public Status writeRegister(int registerAddress, List<string> values)
        {
            if (!isConnected)
            {
                if (infoEvent != null)
                {
                    infoEvent(EventId.ConnectionError, "Not connected");
                }

                return Status.NotConnected;
            }

            // Each string is parsed by the register class of deviceType_ at registerAddress + n.
            // All values are then written in one call starting at registerAddress.
            List<LorvedorTofRegister> registers = new List<LorvedorTofRegister>();
            int n = 0;
            if (commonRegisterDeviceTypes.Contains(deviceType_))
            {
                for (; n < values.Count; n++)
                {
                    registers.Add(new CommonRegister(registerAddress + n, values[n]));
                }
            }
            else if (p100RegisterDeviceTypes.Contains(deviceType_))
            {
                for (; n < values.Count; n++)
                {
                    registers.Add(new P100Register(registerAddress + n, values[n]));
                }
            }
            else if (epcRegisterDeviceTypes.Contains(deviceType_))
            {
                for (; n < values.Count; n++)
                {
                    registers.Add(new EpcRegister(registerAddress + n, values[n]));
                }
            }
            else if (voxelRegisterDeviceTypes.Contains(deviceType_))
            {
                for (; n < values.Count; n++)
                {
                    registers.Add(new VoxelRegister(registerAddress + n, values[n]));
                }
            }
            else
            {
                // the device type (set by getDeviceInfo) has no register class
                return Status.NotSupported;
            }

            return writeRegisters(registers);
        }

        // write a single register value to the device

        public Status writeRegister(LorvedorTofRegister.RegisterName registerName, uint value)
        {
            if (!isConnected)
            {
                if (infoEvent != null)
                {
                    infoEvent(EventId.ConnectionError, "Not connected");
                }

                return Status.NotConnected;
            }

            int addr = registerNameToRegisterAddress(registerName);

            if (addr >= 0)
            {
                return writeRegister(addr, value);
            }

            return Status.NotSupported;
        }

        // write multiple register values to the device

        public Status writeRegisters(LorvedorTofRegister.RegisterName registerName, List<uint> values)
        {
            if (!isConnected)
            {
                if (infoEvent != null)
                {
                    infoEvent(EventId.ConnectionError, "Not connected");
                }

                return Status.NotConnected;
            }

            int addr = registerNameToRegisterAddress(registerName);

            if (addr >= 0)
            {
                return writeRegisters(addr, values);
            }

            return Status.NotSupported;
        }

        // write a single register value to the device

        public Status writeRegister(int registerAddress, uint value)
        {
            if (!isConnected)
            {
                if (infoEvent != null)
                {
                    infoEvent(EventId.ConnectionError, "Not connected");
                }

                return Status.NotConnected;
            }

            List<uint> values = new List<uint>();
            values.Add(value);
            return writeRegisters(registerAddress, values);
        }

        // write multiple register values to the device

        public Status writeRegisters(int registerAddress, List<uint> values)
        {
            if (!isConnected)
            {
                if (infoEvent != null)
                {
                    infoEvent(EventId.ConnectionError, "Not connected");
                }

                return Status.NotConnected;
            }

            // numValues is passed by ref as in readRegisters; the value written back is not used
            // here.
            uint numValues = (uint)values.Count;
            Status status = ElneTro.writeRegister(libName_, handle_, (uint)registerAddress, values.ToArray(), ref numValues);

            if (status != Status.Ok)
            {
                if (infoEvent != null)
                {
                    infoEvent(EventId.GenericError, "BTAwriteRegister: " + status);
                }

                return status;
            }

            return Status.Ok;
        }

        // send a reset

        public Status sendReset()
        {
            if (!isConnected)
            {
                if (infoEvent != null)
                {
                    infoEvent(EventId.ConnectionError, "Not connected");
                }

                return Status.NotConnected;
            }

            Status status = ElneTro.sendReset(libName_, handle_);

            if (status != Status.Ok)
            {
                if (infoEvent != null)
                {
                    infoEvent(EventId.GenericError, "BTAsendReset: " + status);
                }

                return status;
            }

            return Status.Ok;
        }

        // flash update

        public Status flashUpdate(FlashUpdateConfig flashUpdateConfig, ProgressReport progressReport)
        {
            if (!isConnected)
            {
                if (infoEvent != null)
                {
                    infoEvent(EventId.ConnectionError, "Not connected");
                }

                return Status.NotConnected;
            }

            // Assign the progress report - this always has to point to this function

            ElneTro.ProgressReportFunctionPointer progressReportReceiver = delegate (Status status, byte percentage)
            {
                if (progressReport != null)
                {
                    progressReport(status, percentage);
                }
            };

            // Perform the update

            new Thread(() =>
            {
                // The native flash config is converted and freed on the update thread, around the
                // blocking call.
                ElneTro.FlashUpdateConfig flashUpdateTmp = ElneTro.toElneTroFlashConfig(flashUpdateConfig);

                Status status = ElneTro.flashUpdate(libName_, handle_, ref flashUpdateTmp, progressReportReceiver);

                ElneTro.freeElneTroFlashConfig(flashUpdateTmp);

                if (status != Status.Ok)
                {
                    if (infoEvent != null)
                    {
                        infoEvent(EventId.GenericError, "BTAfreeElneTroFlashConfig: " + status);
                    }
                }
            }).Start();

            return Status.Ok;
        }

        // write current configuration from flash 1 to flash 0

        public Status writeRegMapToNvm()
        {
            if (!isConnected)
            {
                if (infoEvent != null)
                {
                    infoEvent(EventId.ConnectionError, "Not connected");
                }

                return Status.NotConnected;
            }

            Status status = ElneTro.writeCurrentConfigToNvm(libName_, handle_);

            if (status != Status.Ok)
            {
                if (infoEvent != null)
                {
                    infoEvent(EventId.GenericError, "BTAwriteCurrentConfigToNvm: " + status);
                }

                return status;
            }

            return Status.Ok;
        }

        // restore default RegMap

        public Status restoreDefaultRegMap()
        {
            if (!isConnected)
            {
                if (infoEvent != null)
                {
                    infoEvent(EventId.ConnectionError, "Not connected");
                }

                return Status.NotConnected;
            }

            Status status = ElneTro.restoreDefaultConfig(libName_, handle_);

            if (status != Status.Ok)
            {
                if (infoEvent != null)
                {
                    infoEvent(EventId.GenericError, "BTArestoreDefaultConfig: " + status);
                }

                return status;
            }

            return Status.Ok;
        }

        // generate statistics from the latest frames in history

        public ElneTroFrameExt getStatistics(int frameHistoryCount)
        {
            List<ElneTroFrameExt> frameHistory = new List<ElneTroFrameExt>();

            lock (frameHistory_)
            {
                if (frameHistory_.Count < 0 || frameHistory_.Count < frameHistoryCount)
                {
                    return null;
                }

                for (int i = 0; i < frameHistoryCount; i++)
                {
                    frameHistory.Add(frameHistory_.ElementAt(i));
                }
            }

            return getStatistics(frameHistory);
        }

        // calc statistics

        private static int FRAME_TIME_AVERAGE_WINDOW_LEN = 30;                             // ~ 3 seconds at 10 fps

        private LinkedList<ElneTroFrameExt> frameHistory_ = new LinkedList<ElneTroFrameExt>();
        /// <summary>
        /// Number of frames kept in frameHistory_. It bounds the window for averaging and for
        /// statistics.
        /// </summary>
        private static int FRAME_HISTORY_WINDOW_LEN = 100;                    // ~ 10 seconds at 10 fps

        /// <summary>
        /// Every frame must match the first in channel count and per-channel resolution, otherwise
        /// the result is null. The result holds two channels per input channel, the average
        /// followed by the standard deviation, both with the input channel's id. Channels whose
        /// average is empty are left out, while j keeps counting input channels so the metadata
        /// stays aligned.
        /// </summary>
        public ElneTroFrameExt getStatistics(List<ElneTroFrameExt> frameHistory)
        {
            try
            {
                List<Statistics> statistics = new List<Statistics>();

                ElneTroFrameExt firstFrame = frameHistory.ElementAt(0);

                List<double> mainTemps = new List<double>();
                List<double> ledTemps = new List<double>();
                List<ushort> xRes = new List<ushort>();
                List<ushort> yRes = new List<ushort>();

                int n = firstFrame.channelExts.Count;
                for (int i = 0; i < n; i++)
                {
                    xRes.Add(firstFrame.channelExts[i].xRes);
                    yRes.Add(firstFrame.channelExts[i].yRes);
                    statistics.Add(new Statistics(frameHistory.Count));
                }

                for (int k = 0; k < frameHistory.Count; k++)
                {
                    ElneTroFrameExt historyFrame = frameHistory.ElementAt(k);

                    if (historyFrame.channelExts.Count != n)
                    {
                        return null;
                    }

                    mainTemps.Add(historyFrame.mainTemp);
                    ledTemps.Add(historyFrame.ledTemp);

                    for (int i = 0; i < n; i++)
                    {
                        ElneTroFrameExt.Channel ch = historyFrame.channelExts[i];

                        if (ch.xRes != xRes[i] || ch.yRes != yRes[i])
                        {
                            return null;
                        }

                        statistics[i].AddElement(historyFrame.channelExts[i].data, xRes[i], yRes[i]);
                    }
                }

                // build a frame holding the average and the standard deviation of each channel within the window

                ElneTroFrameExt frameExt = new ElneTroFrameExt(firstFrame);
                // Temperatures are averaged over all frames. The other frame fields come from the
                // first frame of the list, which is the newest when called from
                // getStatistics(int).
                frameExt.ledTemp = ledTemps.Average();
                frameExt.mainTemp = mainTemps.Average();

                frameExt.channelExts = new List<ElneTroFrameExt.Channel>();

                int j = 0;
                foreach (Statistics stat in statistics)
                {
                    List<float> averageStats = stat.GetAverage();

                    if (averageStats.Count > 0)
                    {
                        List<float> stdDevStats = stat.GetStdDeviation(averageStats);

                        ElneTroFrameExt.Channel channel = new ElneTroFrameExt.Channel();
                        channel.id = firstFrame.channelExts[j].id;
                        channel.xRes = xRes[j];
                        channel.yRes = yRes[j];
                        channel.unit = firstFrame.channelExts[j].unit;
                        channel.integrationTime = firstFrame.channelExts[j].integrationTime;
                        channel.modulationFrequency = firstFrame.channelExts[j].modulationFrequency;
                        channel.data = averageStats;
                        frameExt.channelExts.Add(channel);

                        channel = new ElneTroFrameExt.Channel();
                        channel.id = firstFrame.channelExts[j].id;
                        channel.xRes = xRes[j];
                        channel.yRes = yRes[j];
                        channel.unit = firstFrame.channelExts[j].unit;
                        channel.integrationTime = firstFrame.channelExts[j].integrationTime;
                        channel.modulationFrequency = firstFrame.channelExts[j].modulationFrequency;
                        channel.data = stdDevStats;
                        frameExt.channelExts.Add(channel);
                    }

                    j++;
                }

                return frameExt;
            }
            catch (OutOfMemoryException)
            {
                return null;
            }
        }

        // unit to string mapping

        public static string unitToString(Unit unit)
        {
            switch (unit)
            {
                case Unit.Centimeter:
                    return "cm";

                case Unit.Meter:
                    return "m";

                case Unit.Millimeter:
                    return "mm";

                case Unit.Percent:
                    return "%";

                default:
                    return "";
            }
        }

        // get the default color mapping of the channel types depending on the device

        public List<ElneTroFrameExt.ColorValuePair> getDefaultColorMapping(ChannelId channelId)
        {
            switch (channelId)
            {
                case ChannelId.Amplitude:
                case ChannelId.X:
                case ChannelId.Y:
                case ChannelId.Confidence:
                case ChannelId.Flags:
                case ChannelId.Phase0:
                case ChannelId.Phase90:
                case ChannelId.Phase180:
                case ChannelId.Phase270:
                case ChannelId.Test:
                case ChannelId.Rgb565:
                case ChannelId.Ambient:
                    return null;

                case ChannelId.Phase: // undistorted angle
                    return new List<ElneTroFrameExt.ColorValuePair> {
                new ElneTroFrameExt.ColorValuePair {value = 0, r = 255, g = 255, b = 255  },
                new ElneTroFrameExt.ColorValuePair {value = 65535, r = 0, g = 0, b = 0    }
            };

                case ChannelId.Distance:
                    {
                        switch (deviceType_)
                        {
                            case DeviceType.Argos3dP320:
                            case DeviceType.SentisTofP509EvalKit:
                            case DeviceType.ValviviaGrabberBoard:
                            case DeviceType.P320S:
                            case DeviceType.TimUp19kS3Eth:
                            case DeviceType.Argos3dP510SKT:
                            case DeviceType.Argos3dP310:
                            case DeviceType.MLX75023TofEval:
                            case DeviceType.SentisTofM100:
                            case DeviceType.SentisTofP510:
                                return new List<ElneTroFrameExt.ColorValuePair> {
                        new ElneTroFrameExt.ColorValuePair {value = 0, r = 255, g = 255, b = 255     },
                        new ElneTroFrameExt.ColorValuePair {value = 65535, r = 0, g = 0, b = 0       },
                        new ElneTroFrameExt.ColorValuePair {value = 1, r = 128, g = 128, b = 128     }
                    };

                            case DeviceType.TimUp19kS3Spartan6:
                            case DeviceType.Argos3dP100:
                                return new List<ElneTroFrameExt.ColorValuePair> {
                        new ElneTroFrameExt.ColorValuePair {value = 0, r = 0, g = 0  }
                    };

                            case DeviceType.TimUpOPT8140:
                                return new List<ElneTroFrameExt.ColorValuePair> {
                        new ElneTroFrameExt.ColorValuePair {value = 0xFFFF, r = 0, g = 0, b = 0       }
                    };

                            default:
                                return null;
                        }
                    }

                case ChannelId.Z:
                    {
                        switch (deviceType_)
                        {
                            case DeviceType.Argos3dP320:
                            case DeviceType.SentisTofP509EvalKit:
                            case DeviceType.ValviviaGrabberBoard:
                            case DeviceType.P320S:
                            case DeviceType.TimUp19kS3Eth:
                            case DeviceType.Argos3dP510SKT:
                            case DeviceType.Argos3dP310:
                            case DeviceType.MLX75023TofEval:
                            case DeviceType.SentisTofM100:
                            case DeviceType.SentisTofP510:
                                return new List<ElneTroFrameExt.ColorValuePair> {
                        new ElneTroFrameExt.ColorValuePair {value = 0, r = 255, g = 255, b = 255     },
                        new ElneTroFrameExt.ColorValuePair {value = 32767, r = 0, g = 0, b = 0       },
                        new ElneTroFrameExt.ColorValuePair {value = -1, r = 0, g = 0, b = 0          },
                        new ElneTroFrameExt.ColorValuePair {value = 1, r = 128, g = 128, b = 128     }
                    };

                            case DeviceType.TimUp19kS3Spartan6:
                            case DeviceType.Argos3dP100:
                                return new List<ElneTroFrameExt.ColorValuePair> {
                        new ElneTroFrameExt.ColorValuePair {value = 0, r = 0, g = 0  }
                    };

                            case DeviceType.TimUpOPT8140:
                                return new List<ElneTroFrameExt.ColorValuePair> {
                        new ElneTroFrameExt.ColorValuePair {value = 0x7FFF, r = 0, g = 0, b = 0       }
                    };

                            default:
                                return null;
                        }
                    }

                default:
                    return null;
            }
        }

        // get the channel type specific cut out values depending on the device

        public float[] getDefaultCutOutValues(ChannelId channelId)
        {
            switch (channelId)
            {
                case ChannelId.Amplitude:
                case ChannelId.X:
                case ChannelId.Y:
                case ChannelId.Confidence:
                case ChannelId.Flags:
                case ChannelId.Phase0:
                case ChannelId.Phase90:
                case ChannelId.Phase180:
                case ChannelId.Phase270:
                case ChannelId.Test:
                case ChannelId.Rgb565:
                case ChannelId.Ambient:
                    return new float[] { };

                case ChannelId.Phase: // undistorted angle
                    return new float[] { 0, 65535 };

                case ChannelId.Distance:
                    {
                        switch (deviceType_)
                        {
                            case DeviceType.SentisTofM100:
                            case DeviceType.SentisTofP510:
                            case DeviceType.Argos3dP310:
                            case DeviceType.Argos3dP320:
                            case DeviceType.Argos3dP510SKT:
                            case DeviceType.SentisTofP509EvalKit:
                            case DeviceType.ValviviaGrabberBoard:
                            case DeviceType.TimUp19kS3Eth:
                            case DeviceType.MLX75023TofEval:
                            case DeviceType.P320S:
                                return new float[] {
                        0,      // The sensor was unable to estimate the distance to ambient.
                        1,      // The pixel is corrupted because of non-linearities in the incoming light data.
                        65535   // The image value is unreliable, because IMAGERERRORFLAG_SATURATION or IMAGERERRORFLAG_LOW_SIGNAL is set. This value is always assigned in such a case independently of the actual raw value.
                    };

                            case DeviceType.TimUpOPT8140:
                                return new float[] { 0, 65535 };

                            case DeviceType.TimUp19kS3Spartan6:
                            case DeviceType.Argos3dP100:
                                return new float[] { 0 };

                            default:
                                return new float[] { };
                        }
                    }

                case ChannelId.Z:
                    {
                        switch (deviceType_)
                        {
                            case DeviceType.SentisTofM100:
                            case DeviceType.SentisTofP510:
                            case DeviceType.Argos3dP310:
                            case DeviceType.Argos3dP320:
                            case DeviceType.Argos3dP510SKT:
                            case DeviceType.SentisTofP509EvalKit:
                            case DeviceType.ValviviaGrabberBoard:
                            case DeviceType.TimUp19kS3Eth:
                            case DeviceType.MLX75023TofEval:
                            case DeviceType.P320S:
                                return new float[] {
                        0,      // The sensor was unable to estimate the distance to ambient
                        1,      // The pixel is corrupted because of non-linearities in the incoming light data
                        32767,  // The image value is unreliable, because IMAGERERRORFLAG_SATURATION or IMAGERERRORFLAG_LOW_SIGNAL is set. This value is always assigned in such a case independently of the actual raw value
                        -1      // the corner position of the raining coordinate system which is not visible in the depth scene
                    };

                            case DeviceType.TimUpOPT8140:
                                return new float[] { 0, 32767 };

                            case DeviceType.TimUp19kS3Spartan6:
                            case DeviceType.Argos3dP100:
                                return new float[] { 0 };

                            default:
                                return new float[] { };
                        }
                    }

                default:
                    return new float[] { };
            }
        }

        // supported registers

        private static List<DeviceType> commonRegisterDeviceTypes = new List<DeviceType>
        {
            DeviceType.SentisTofM100,
            DeviceType.SentisTofP510,
            DeviceType.Argos3dP310,
            DeviceType.Argos3dP320,
            DeviceType.Argos3dP510SKT,
            DeviceType.SentisTofP509EvalKit,
            DeviceType.ValviviaGrabberBoard,
            DeviceType.TimUp19kS3Eth,
            DeviceType.MLX75023TofEval,
            DeviceType.P320S
        };

        private static List<DeviceType> p100RegisterDeviceTypes = new List<DeviceType>
        {
            DeviceType.Argos3dP100,
            DeviceType.TimUp19kS3Spartan6
        };

        private static List<DeviceType> epcRegisterDeviceTypes = new List<DeviceType>
        {
            DeviceType.EPC610TofModule
        };

        private static List<DeviceType> voxelRegisterDeviceTypes = new List<DeviceType>
        {
            DeviceType.TimUpOPT8140
        };

        // returns a list of supported addresses of the current device

        public List<LorvedorTofRegister.RegisterName> getAllRegisterAddresses()
        {
            List<LorvedorTofRegister.RegisterName> addrs = new List<LorvedorTofRegister.RegisterName>();

            if (!isConnected)
            {
                // not enough information, so return an empty list

                return addrs;
            }

            Array registerNames = Enum.GetValues(typeof(LorvedorTofRegister.RegisterName));

            foreach (LorvedorTofRegister.RegisterName name in registerNames)
            {
                if (commonRegisterDeviceTypes.Contains(deviceType_))
                {
                    if (CommonRegister.isSupported(name))
                    {
                        addrs.Add(name);
                    }
                }
                else if (p100RegisterDeviceTypes.Contains(deviceType_))
                {
                    if (P100Register.isSupported(name))
                    {
                        addrs.Add(name);
                    }
                }
                else if (epcRegisterDeviceTypes.Contains(deviceType_))
                {
                    if (EpcRegister.isSupported(name))
                    {
                        addrs.Add(name);
                    }
                }
                else if (voxelRegisterDeviceTypes.Contains(deviceType_))
                {
                    if (VoxelRegister.isSupported(name))
                    {
                        addrs.Add(name);
                    }
                }
            }

            return addrs;
        }

        // returns a list of supported addresses of the current device

        public List<int> getRegisterList()
        {
            if (!isConnected)
            {
                return new List<int>();
            }

            if (commonRegisterDeviceTypes.Contains(deviceType_))
            {
                return CommonRegister.getRegisterList();
            }
            if (p100RegisterDeviceTypes.Contains(deviceType_))
            {
                return P100Register.getRegisterList();
            }
            if (epcRegisterDeviceTypes.Contains(deviceType_))
            {
                return EpcRegister.getRegisterList();
            }
            if (voxelRegisterDeviceTypes.Contains(deviceType_))
            {
                return VoxelRegister.getRegisterList();
            }

            return new List<int>();
        }

        // convert address to name

        public LorvedorTofRegister.RegisterName registerAddressToRegisterName(int registerAddress)
        {
            if (!isConnected)
            {
                return LorvedorTofRegister.RegisterName.Invalid;
            }

            if (commonRegisterDeviceTypes.Contains(deviceType_))
            {
                return CommonRegister.getRegisterName(registerAddress);
            }
            if (p100RegisterDeviceTypes.Contains(deviceType_))
            {
                return P100Register.getRegisterName(registerAddress);
            }
            if (epcRegisterDeviceTypes.Contains(deviceType_))
            {
                return EpcRegister.getRegisterName(registerAddress);
            }
            if (voxelRegisterDeviceTypes.Contains(deviceType_))
            {
                return VoxelRegister.getRegisterName(registerAddress);
            }

            return LorvedorTofRegister.RegisterName.Invalid;
        }

        // convert register address to register

        public LorvedorTofRegister registerAddressToLorvedorTofRegister(int registerAddress)
        {
            if (!isConnected)
            {
                return null;
            }

            if (commonRegisterDeviceTypes.Contains(deviceType_))
            {
                return new CommonRegister(registerAddress);
            }
            if (p100RegisterDeviceTypes.Contains(deviceType_))
            {
                return new P100Register(registerAddress);
            }
            if (epcRegisterDeviceTypes.Contains(deviceType_))
            {
                return new EpcRegister(registerAddress);
            }
            if (voxelRegisterDeviceTypes.Contains(deviceType_))
            {
                return new VoxelRegister(registerAddress);
            }
          
            return null;
        }

        // convert address to string (name if known, for P100 also desciption, else hexa)

        public string registerAddressToString(int registerAddress)
        {
            if (commonRegisterDeviceTypes.Contains(deviceType_))
            {
                if (CommonRegister.isSupported(registerAddress))
                {
                    return "0x" + registerAddress.ToString("x4") + ": " + CommonRegister.registerAddressToString(registerAddress);
                }
                else
                {
                    return "0x" + registerAddress.ToString("x4");
                }
            }
            if (p100RegisterDeviceTypes.Contains(deviceType_))
            {
                if (P100Register.isSupported(registerAddress))
                {
                    return "0x" + registerAddress.ToString("x4") + ": " + P100Register.registerAddressToString(registerAddress);
                }
                else
                {
                    return "0x" + registerAddress.ToString("x4");
                }
            }
            if (epcRegisterDeviceTypes.Contains(deviceType_))
            {
                if (EpcRegister.isSupported(registerAddress))
                {
                    return "0x" + registerAddress.ToString("x4") + ": " + EpcRegister.registerAddressToString(registerAddress);
                }
                else
                {
                    return "0x" + registerAddress.ToString("x4");
                }
            }
            if (voxelRegisterDeviceTypes.Contains(deviceType_))
            {
                if (VoxelRegister.isSupported(registerAddress))
                {
                    return "0x" + registerAddress.ToString("x4") + ": " + VoxelRegister.registerAddressToString(registerAddress);
                }
                else
                {
                    return "0x" + registerAddress.ToString("x4");
                }
            }

            // Device types without a register class get unpadded hex, e.g. 0x1a instead of 0x001a.
            return "0x" + registerAddress.ToString("x");
        }

        // convert string (name if known, else hexadecimal) to register address

        public int stringToRegisterAddress(string text)
        {
            text = text.Trim();

            if (text.StartsWith("0x"))
            {
                // The prefix is removed because NumberStyles.HexNumber does not accept 0x.
                // Anything after a colon is the description that registerAddressToString appends.
                text = text.Substring(2);
                text = text.Split(':')[0];

                int addr;
                if (Int32.TryParse(text, NumberStyles.HexNumber, CultureInfo.CurrentCulture, out addr))
                {
                    return addr;
                }
                else
                {
                    return -1;
                }
            }
            else
            {
                text = text.Split(':')[0];

                int addr;
                if (Int32.TryParse(text, out addr))
                {
                    return addr;
                }

                LorvedorTofRegister.RegisterName name;
                if (Enum.TryParse<LorvedorTofRegister.RegisterName>(text, true, out name))
                {
                    if (commonRegisterDeviceTypes.Contains(deviceType_))
                    {
                        return CommonRegister.registerNameToRegisterAddress(name);
                    }
                    if (p100RegisterDeviceTypes.Contains(deviceType_))
                    {
                        return P100Register.registerNameToRegisterAddress(name);
                    }
                    if (epcRegisterDeviceTypes.Contains(deviceType_))
                    {
                        return EpcRegister.registerNameToRegisterAddress(name);
                    }
                    if (voxelRegisterDeviceTypes.Contains(deviceType_))
                    {
                        return VoxelRegister.registerNameToRegisterAddress(name);
                    }

                    return -1;
                }
                else
                {
                    return -1;
                }
            }
        }

        // convert register name to address

        public int registerNameToRegisterAddress(LorvedorTofRegister.RegisterName registerName)
        {
            if (!isConnected)
            {
                return -1;
            }

            if (commonRegisterDeviceTypes.Contains(deviceType_))
            {
                return CommonRegister.registerNameToRegisterAddress(registerName);
            }
            if (p100RegisterDeviceTypes.Contains(deviceType_))
            {
                return P100Register.registerNameToRegisterAddress(registerName);
            }
            if (epcRegisterDeviceTypes.Contains(deviceType_))
            {
                return EpcRegister.registerNameToRegisterAddress(registerName);
            }
            if (voxelRegisterDeviceTypes.Contains(deviceType_))
            {
                return VoxelRegister.registerNameToRegisterAddress(registerName);
            }

            return -1;
        }
    }
}
