/******************************************************************************
Description:
    Handles the communication with the Lorvedor-Tof software where point cloud data of the environment
    is streamed via UDP or via TCP

******************************************************************************/

using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Communication.IO.Tools;
using Statistics = JalveTia.Statistics;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;

namespace ElneTro
{

    /// <summary>
    /// Receives frames from the sensor stream on one background thread per connection mode. Each
    /// frame is reassembled and checked against its 64-byte header, its pixel channels are decoded
    /// into a SentisFrame, and it is published through FrameArrived and getFrame. Set the address,
    /// port and mode properties before connect(). The receiver threads reconnect on their own when
    /// a socket fails, and disconnect() aborts them. Arrival times and device timestamps feed two
    /// rolling frame-rate estimates, and decoded channels can fill the Statistics buffers, whose
    /// results come back on StatisticsFinished from a separate thread.
    /// </summary>
    public class ElneTro
    {

        /// <summary>
        /// event that is used to notify if a new frame was parsed
        /// it is delegated to those classes with a registered eventhandler
        /// </summary>
        public delegate void FrameArrivedHandler(SentisFrame frame);
        /// <summary>
        /// Invoked from the receiver thread after each frame that parses, so handlers run on that
        /// thread and not on the thread that called connect().
        /// </summary>
        private FrameArrivedHandler frameArrived = null;
        public event FrameArrivedHandler FrameArrived
        {
            // The accessors are lock-free. They read the current delegate, build a combined one
            // and store it only if the field still holds what was read; otherwise they retry.
            add
            {
                FrameArrivedHandler currentHandler;
                FrameArrivedHandler combinedHandler;
                do
                {
                    currentHandler = frameArrived;
                    // Delegate.Combine returns a new delegate instance, so a receiver thread that
                    // already copied the old field value keeps a complete, unchanged invocation
                    // list.
                    combinedHandler = (FrameArrivedHandler)Delegate.Combine(currentHandler, value);
                }
                while (currentHandler != Interlocked.CompareExchange(ref frameArrived, combinedHandler, currentHandler));
            }
            remove
            {
                FrameArrivedHandler currentHandler;
                FrameArrivedHandler modifiesHandler;
                do
                {
                    currentHandler = frameArrived;
                    // Delegate.Remove returns null once the last handler is removed, which
                    // parseData reads as "nobody wants statistics" and then skips filling the
                    // buffers.
                    modifiesHandler = (FrameArrivedHandler)Delegate.Remove(currentHandler, value);
                }
                while (currentHandler != Interlocked.CompareExchange(ref frameArrived, modifiesHandler, currentHandler));
            }
        }

        /// <summary>
        /// event that is used to notify if the statistics are updated
        /// it is delegated to those classes with a registered eventhandler
        /// </summary>
        public delegate void StatisticsFinishedHandler(List<List<double>> averages, List<List<double>> stdDeviations);
        /// <summary>
        /// Checked in parseData before any frame is added to the statistics buffers, and invoked
        /// from the thread started there, not from the receiver thread.
        /// </summary>
        private StatisticsFinishedHandler statisticsFinished = null;
        /// <summary>
        /// Uses the same retrying compare-exchange accessors as FrameArrived.
        /// </summary>
        public event StatisticsFinishedHandler StatisticsFinished
        {
            add
            {
                StatisticsFinishedHandler currentHandler;
                StatisticsFinishedHandler combinedHandler;
                do
                {
                    currentHandler = statisticsFinished;
                    combinedHandler = (StatisticsFinishedHandler)Delegate.Combine(currentHandler, value);
                }
                while (currentHandler != Interlocked.CompareExchange(ref statisticsFinished, combinedHandler, currentHandler));
            }
            remove
            {
                StatisticsFinishedHandler currentHandler;
                StatisticsFinishedHandler modifiesHandler;
                do
                {
                    currentHandler = statisticsFinished;
                    modifiesHandler = (StatisticsFinishedHandler)Delegate.Remove(currentHandler, value);
                }
                while (currentHandler != Interlocked.CompareExchange(ref statisticsFinished, modifiesHandler, currentHandler));
            }
        }

        /// <summary>
        /// event that is used to notify of status messages, it is delegated to 
        /// those classes with a registered eventhandler
        /// </summary>
        public delegate void InfoEventHandler(string info, System.Exception exception);
        /// <summary>
        /// Called from the thread that calls connect or disconnect and from the receiver threads,
        /// so handlers may run on several threads. The exception argument is null for plain status
        /// messages.
        /// </summary>
        private InfoEventHandler infoEvent = null;
        public event InfoEventHandler InfoEvent
        {
            add
            {
                InfoEventHandler currentHandler;
                InfoEventHandler combinedHandler;
                do
                {
                    currentHandler = infoEvent;
                    combinedHandler = (InfoEventHandler)Delegate.Combine(currentHandler, value);
                }
                while (currentHandler != Interlocked.CompareExchange(ref infoEvent, combinedHandler, currentHandler));
            }
            remove
            {
                InfoEventHandler currentHandler;
                InfoEventHandler modifiesHandler;
                do
                {
                    currentHandler = infoEvent;
                    modifiesHandler = (InfoEventHandler)Delegate.Remove(currentHandler, value);
                }
                while (currentHandler != Interlocked.CompareExchange(ref infoEvent, modifiesHandler, currentHandler));
            }
        }

        /// <summary>
        /// Properties receiving IP and port of the UDP server
        /// </summary>
        public IPAddress udpDataIpAddr { get; set; }
        /// <summary>
        /// Local port the UdpClient binds to. The constructor sets it to -1, which UdpClient
        /// rejects, so connecting without setting it only reports "Could not establish Udp
        /// connection".
        /// </summary>
        public int udpDataPort { get; set; }

        /// <summary>
        /// Properties of the streaming server
        /// </summary>
        public IPAddress tcpDataIpAddr { get; set; }
        /// <summary>
        /// Remote port the TcpClient connects to, together with tcpDataIpAddr.
        /// </summary>
        public int tcpDataPort { get; set; }

        /// <summary>
        /// Properties of the Lorvedor-Tof server
        /// </summary>
        public enum ConnectionMode { UDP, TCP };
        private ConnectionMode connectionMode_;
        /// <summary>
        /// The connection mode picks which connect, disconnect and receiver path is used.
        /// </summary>
        public ConnectionMode connectionMode
        {
            get { return connectionMode_; }
            set
            {
                // Assigning the value it already has is a no-op and never throws, even while
                // receiving.
                if (connectionMode_ != value)
                {
                    // Only the thread of the current mode is checked, so the mode cannot change
                    // under a running receiver of that mode.
                    if (isThreadRunning)
                        throw new InvalidOperationException("Please disconnect before changing the connection mode");
                    connectionMode_ = value;
                }
            }
        }

        public int connectionTimeout { get; set; }
        /// <summary>
        /// In UDP mode a bound UdpClient counts as connected. In TCP mode both the client and its
        /// stream are required.
        /// </summary>
        public bool isConnected
        {
            get
            {
                switch (connectionMode_)
                {
                    case ConnectionMode.UDP:
                        return udpDataClient_ != null;
                    case ConnectionMode.TCP:
                        if (tcpDataClient_ == null || tcpDataNetworkStream_ == null)
                        {
                            // Reading this property in TCP mode has a side effect: if only part of
                            // the TCP state is present, the rest is torn down before false is
                            // returned.
                            tcpDataDisconnectOnly();
                            return false;
                        }
                        else
                            return tcpDataClient_.Connected;
                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// Looks only at the receiver thread of the current mode.
        /// </summary>
        private bool isThreadRunning
        {
            get
            {
                switch (connectionMode_)
                {
                    case ConnectionMode.UDP:
                        return udpDataThread_ != null && udpDataThread_.IsAlive;
                    case ConnectionMode.TCP:
                        return tcpDataThread_ != null && tcpDataThread_.IsAlive;
                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// Frames per second measured on this machine, from the last five arrival intervals in
        /// DateTime ticks (100 ns). A mean interval of 400000 ticks gives 10000000 / 400000 = 25.
        /// </summary>
        public double receivedFrameRate
        {
            get
            {
                // The flag is cleared on each read, so a second read before another frame arrives
                // returns 0.0 rather than the previous rate.
                if (!receiverFrameTimesUpdated_)
                    return 0.0;

                double average = 0;
                lock (receivedFrameTimes_)
                {
                    if (receivedFrameTimes_.Count > 0)
                        average = receivedFrameTimes_.Average();

                    // Cleared inside the lock that the receiver thread also takes when it sets the
                    // flag, so an interval enqueued during this read isn't lost behind a false
                    // flag.
                    receiverFrameTimesUpdated_ = false;
                }

                if (average > 0)
                    return 10000000.0 / average;
                else
                    return 0.0;
            }
        }

        /// <summary>
        /// Frame rate derived from the device's own frame timestamps. Each queued value is a
        /// timestamp difference per frame, and the rate is 1000000 / mean: a mean of 50000 gives
        /// 20.
        /// </summary>
        public double producedFrameRate
        {
            get
            {
                if (!producerFrameTimesUpdated_)
                    return 0.0;

                double average = 0;
                lock (producerFrameTimes_)
                {
                    if (producerFrameTimes_.Count > 0)
                        average = producerFrameTimes_.Average();

                    producerFrameTimesUpdated_ = false;
                }

                if (average > 0)
                    return 1000000.0 / average;
                else
                    return 0.0;
            }
        }

        /// <summary>
        /// Incremented by the receiver thread whenever parseHeader returns -1, -2 or -3. Other
        /// negative results are not counted.
        /// </summary>
        public uint parseHeaderErrorCounter { get; private set; }
        /// <summary>
        /// Incremented by the receiver thread whenever parseData rejects a frame.
        /// </summary>
        public uint parseDataErrorCounter { get; private set; }

        /// <summary>
        /// Properies of the statistics grabber
        /// </summary>
        private Statistics[] statistics_ = { new Statistics(1), new Statistics(1), new Statistics(1), new Statistics(1) };
        /// <summary>
        /// statistics_ holds one buffer per channel, four in all to match MAX_NOF_CHANNELS. The
        /// setter applies MaxSize to every buffer, and the getter reads only the first.
        /// </summary>
        public int statisticsMaxSize
        {
            get
            {
                return statistics_[0].MaxSize;
            }
            set
            {
                foreach (Statistics statistics in statistics_)
                    statistics.MaxSize = value;
            }
        }

        /// <summary>
        /// Reports the first buffer's fill level. parseData adds to buffers 0 up to nofChannels-1
        /// together, so channel 0 stands for all channels in use.
        /// </summary>
        public int statisticsFillSize
        {
            get
            {
                return statistics_[0].FillSize;
            }
        }

        /// <summary>
        /// Sets the statistic tool to initial state.
        /// </summary>
        public void resetStatistics()
        {
            // Also called by parseHeader when the image mode changes and by statCalcRunFunction
            // after each computation, so it runs on the receiver or the statistics thread as well
            // as the caller's.
            foreach (Statistics statistics in statistics_)
                statistics.Reset();
        }

        // Private members
        private static int MAX_NOF_CHANNELS = 4;                        // The maximum number of channels of per image mode
        /// <summary>
        /// Both rate queues are trimmed to this many entries after each enqueue.
        /// </summary>
        private static int FRAME_TIME_AVERAGE_WINDOW_LEN = 5;           // The number of most recent frames taken into account for calculating the average frame rate

        private UdpClient udpDataClient_;                                   // UDP client for receiving data
        /// <summary>
        /// For multicast this is Any:0. Otherwise it is the configured address and port.
        /// UdpClient.Receive overwrites it with the sender of each datagram.
        /// </summary>
        private IPEndPoint udpDataEndPoint_;
        private Thread udpDataThread_;                                     // The runnable task for running the UDP client

        private TcpClient tcpDataClient_;           // TCP client for receiving data
        private NetworkStream tcpDataNetworkStream_;
        private Thread tcpDataThread_;              // The runnable task for runnig the TCP client
        /// <summary>
        /// Starts at the default value DistAmp, so the first frame in any other mode resets the
        /// statistics.
        /// </summary>
        private ImgMode lastImageMode_;
        /// <summary>
        /// Per-frame device timestamp differences, read under its own lock by producedFrameRate.
        /// </summary>
        private Queue<long> producerFrameTimes_;
        private bool producerFrameTimesUpdated_;
        /// <summary>
        /// Local arrival intervals in ticks, locked by both the receiver thread and
        /// receivedFrameRate.
        /// </summary>
        private Queue<long> receivedFrameTimes_;
        private bool receiverFrameTimesUpdated_;
        /// <summary>
        /// Counts every assembled frame before header parsing, including those that fail to parse.
        /// </summary>
        private uint framesReceivedCounter_;
        /// <summary>
        /// Replaced by reference on the receiver thread after each good frame; getFrame returns
        /// whatever reference is current.
        /// </summary>
        private SentisFrame frame_;

        /// <summary>
        /// The numeric values are matched against bits 3 and up of the header's mode field. Values
        /// 2 and 6 are absent, so frames carrying them fail with -3.
        /// </summary>
        public enum ImgMode
        {
            DistAmp = 0,            // Distance mapping and amplitude image 16-bit data
            DistAmpConf = 1,        // Distance mapping and amplitude and confidence image 16-bit data
            XYZ = 3,                // XYZ values 3D image, 16-bit for each coordinate
            XYZAmp = 4,             // XYZ values 3D image and amplitude image 16-bit data
            XYZColor = 5,           // XYZ values 3D image and color image 3*8bit
            Phase0_90_180_270 = 7,  // Raw data result image 16-bit
            Phase270_180_90_0 = 8,  // Raw data result image 16-bit inverted
            DistXYZ = 9,            // Distance mapping and XYZ coordinate surface 16-bit data
            XAmp = 10,              // X and Amplitude only image
            Test = 11,              // Testimage. Not for regular use.
            Dist = 12,              // Distance image
            /// <summary>
            /// NofImgModes is a defined member, so a frame with mode 13 passes parseHeader's
            /// IsDefined check; parseData then rejects it with its range check.
            /// </summary>
            NofImgModes = 13
        }

        /// <summary>
        /// constructor initializes default settings
        /// </summary>
        public ElneTro()
        {
            // The TCP address and port stay at their defaults (null, 0) and must be set before a
            // TCP connect.
            udpDataIpAddr = null;
            udpDataPort = -1;
            connectionMode_ = ConnectionMode.UDP;
            udpDataThread_ = null;
            tcpDataThread_ = null;
            receivedFrameTimes_ = new Queue<long>();
            receiverFrameTimesUpdated_ = false;
            producerFrameTimes_ = new Queue<long>();
            producerFrameTimesUpdated_ = false;
            framesReceivedCounter_ = 0;
            parseHeaderErrorCounter = 0;
            parseDataErrorCounter = 0;
        }

        /// <summary>
        /// sets io endpoints for udp communication
        /// </summary>
        private void udpDataConnectOnly()
        {
            // In UDP mode this means a UdpClient already exists, so repeated calls from the run
            // loop do nothing once bound.
            if (isConnected)
                return;

            try
            {
                // Binds the local port. On failure udpDataClient_ stays null, and the receiver
                // loop calls this again about every millisecond until it succeeds.
                udpDataClient_ = new UdpClient(udpDataPort);

                udpDataClient_.Client.ReceiveBufferSize = 7683000;
                // A 1000 ms receive timeout makes Receive throw a SocketException after a quiet
                // second, which the run loop treats as a timeout and ignores.
                udpDataClient_.Client.ReceiveTimeout = 1000;
            }
            catch (Exception e)
            {
                if (infoEvent != null)
                    infoEvent("Could not establish Udp connection on port " + udpDataPort, e);
                return;
            }

            try
            {
                // Create local endpoint
                IPAddress tAddr = udpDataIpAddr;
                int tPort = udpDataPort;

                if (tAddr.ToString().Split('.')[0] == "224")
                {
                    // Joins the group on every IPv4 unicast address of every interface. A join
                    // that fails for one address is reported and the loop continues with the
                    // others.
                    foreach (NetworkInterface ni in NetworkInterface.GetAllNetworkInterfaces())
                    {
                        foreach (UnicastIPAddressInformation unicastIPAddressInformation in ni.GetIPProperties().UnicastAddresses)
                        {
                            if (unicastIPAddressInformation.Address.AddressFamily == AddressFamily.InterNetwork)
                            {
                                try
                                {
                                    udpDataClient_.JoinMulticastGroup(tAddr, unicastIPAddressInformation.Address);
                                }
                                catch (SocketException e)
                                {
                                    if (infoEvent != null)
                                        infoEvent("Bind problem with " + unicastIPAddressInformation.Address, e);
                                }
                            }
                        }
                    }

                    // For multicast the endpoint is Any:0, so datagrams from any sender are
                    // accepted.
                    tAddr = IPAddress.Any;
                    tPort = 0;
                }
                udpDataEndPoint_ = new IPEndPoint(tAddr, tPort);
                if (infoEvent != null)
                    infoEvent("Udp data: Connected to " + udpDataIpAddr + ":" + udpDataPort, null);
            }
            catch (Exception e)
            {
                // Also reached when udpDataIpAddr is null, because ToString is called on it. The
                // half-made client is then released so isConnected goes back to false.
                if (infoEvent != null)
                    infoEvent("Udp data: Not a valid IP address or port: " + udpDataIpAddr + ":" + udpDataPort, e);
                udpDataDisconnectOnly();
                return;
            }
        }

        /// <summary>
        /// sets io endpoints for tcp communication
        /// </summary>
        private void tcpDataConnectOnly()
        {
            // Reading isConnected in TCP mode already clears leftover state when the client or
            // stream is null.
            if (isConnected)
            {
                if (infoEvent != null)
                    infoEvent("Tcp data already connected", null);
                return;
            }

            // Releases any client that exists but is no longer connected before a new one is made.
            tcpDataDisconnectOnly();

            IPEndPoint tIpEndPoint = new IPEndPoint(tcpDataIpAddr, tcpDataPort);

            tcpDataClient_ = new TcpClient();
            tcpDataClient_.ReceiveTimeout = 1000;
            tcpDataClient_.SendTimeout = 1000;
            tcpDataClient_.ReceiveBufferSize = 7683000;
            tcpDataClient_.SendBufferSize = 7683000;
            try
            {
                // Connects asynchronously and waits at most two seconds, so an unreachable sensor
                // makes the receiver thread retry instead of blocking in a long connect.
                IAsyncResult result = tcpDataClient_.BeginConnect(tIpEndPoint.Address, tIpEndPoint.Port, null, null);
                WaitHandle wait = result.AsyncWaitHandle;
                try
                {
                    if (!result.AsyncWaitHandle.WaitOne(TimeSpan.FromSeconds(2), false))
                    {
                        // The client is closed here, before the throw, which is why the
                        // TimeoutException handler below only clears the fields.
                        tcpDataClient_.Close();
                        throw new TimeoutException();
                    }
                    tcpDataClient_.EndConnect(result);
                }
                finally
                {
                    // The wait handle is closed on success, on timeout and on a failed EndConnect
                    // alike.
                    wait.Close();
                }

                // The same timeouts and buffer sizes are set again on the underlying Socket once
                // it is connected.
                tcpDataClient_.Client.ReceiveTimeout = 1000;
                tcpDataClient_.Client.SendTimeout = 1000;
                tcpDataClient_.Client.ReceiveBufferSize = 7683000;
                tcpDataClient_.Client.SendBufferSize = 7683000;

                // NetworkStream.Read throws IOException when the 1000 ms read timeout expires. The
                // receiver loop treats that like a lost connection, so a sensor silent for one
                // second is reconnected.
                tcpDataNetworkStream_ = tcpDataClient_.GetStream();
                tcpDataNetworkStream_.ReadTimeout = 1000;
                tcpDataNetworkStream_.WriteTimeout = 1000;
            }
            catch (InvalidOperationException e)
            {
                // BeginConnect or EndConnect can throw this on a disposed or invalid client. The
                // fields are cleared so the next loop pass tries a fresh connect.
                tcpDataClient_.Close();
                tcpDataClient_ = null;
                tcpDataNetworkStream_ = null;
                if (infoEvent != null)
                    infoEvent("Tcp data: Connection problem with " + tIpEndPoint.ToString(), e);
                return;
            }
            catch (SocketException e)
            {
                tcpDataClient_.Close();
                tcpDataClient_ = null;
                tcpDataNetworkStream_ = null;
                if (infoEvent != null)
                    infoEvent("Tcp data: Connection problem with " + tIpEndPoint.ToString(), e);
                return;
            }
            catch (TimeoutException e)
            {
                // The client was already closed before the TimeoutException was thrown.
                tcpDataClient_ = null;
                tcpDataNetworkStream_ = null;
                if (infoEvent != null)
                    infoEvent("Tcp data: Timeout connecting to " + tIpEndPoint.ToString(), e);
                return;
            }
        }

        /// <summary>
        /// Frees the udp resources in case of disconnection
        /// </summary>
        private void udpDataDisconnectOnly()
        {
            // Does nothing unless the current mode is UDP.
            if (connectionMode_ != ConnectionMode.UDP)
                return;

            try
            {
                // Each release step has its own empty catch, so a failing Disconnect still lets
                // Close run and the fields are still cleared.
                udpDataClient_.Client.Disconnect(true);
            }
            catch { }
            try
            {
                udpDataClient_.Close();
            }
            catch { }
            udpDataClient_ = null;

            if (infoEvent != null)
                infoEvent("Disconnected", null);
            udpDataEndPoint_ = null;
        }

        /// <summary>
        /// Frees the tcp resources in case of disconnection
        /// </summary>
        private void tcpDataDisconnectOnly()
        {
            // Can be called when nothing is open: the NullReferenceExceptions from null fields are
            // swallowed and the fields end up null either way.
            try
            {
                tcpDataNetworkStream_.Close();
            }
            catch { }
            tcpDataNetworkStream_ = null;

            try
            {
                tcpDataClient_.Client.Disconnect(true);
            }
            catch { }
            try
            {
                tcpDataClient_.Close();
            }
            catch { }
            tcpDataClient_ = null;
        }

        /// <summary>
        /// Public disconnect method to stop the connection via udp or tcp
        /// </summary>
        public void disconnect()
        {
            // Returns at once if the receiver thread of the current mode isn't alive.
            if (!isThreadRunning)
                return;

            switch (connectionMode_)
            {
                case ConnectionMode.UDP:
                    // Abort raises ThreadAbortException in the receiver thread, whose handler
                    // releases the socket. The empty loop spins until the thread has ended, so the
                    // socket is already released when disconnect returns.
                    udpDataThread_.Abort();
                    do { } while (udpDataThread_.IsAlive);
                    udpDataThread_ = null;
                    if (infoEvent != null)
                        infoEvent("Udp disconnected", null);
                    break;
                case ConnectionMode.TCP:
                    tcpDataThread_.Abort();
                    do { } while (tcpDataThread_.IsAlive);
                    tcpDataThread_ = null;
                    if (infoEvent != null)
                        infoEvent("Tcp disconnected", null);
                    break;
            }
        }

        /// <summary>
        /// Public connect method to start the connection via udp or tcp
        /// </summary>
        public void connect()
        {
            // Checks both threads, not only the current mode's, so a second receiver never starts
            // while either one runs.
            if (udpDataThread_ != null && udpDataThread_.IsAlive)
                return;
            if (tcpDataThread_ != null && tcpDataThread_.IsAlive)
                return;

            switch (connectionMode_)
            {
                case ConnectionMode.UDP:
                    // UDP binds before the thread starts. If binding fails, the thread keeps
                    // retrying it on its own.
                    udpDataConnectOnly();
                    udpDataThread_ = new Thread(udpRunFunction);
                    udpDataThread_.Start();
                    if (infoEvent != null)
                        infoEvent("Udp connection service started", null);
                    break;
                case ConnectionMode.TCP:
                    // TCP connects inside the thread, so connect() returns without waiting for the
                    // sensor.
                    tcpDataThread_ = new Thread(tcpRunFunction);
                    tcpDataThread_.Start();
                    if (infoEvent != null)
                        infoEvent("Tcp connection service started", null);
                    break;
            }
        }

        /// <summary>
        /// Returns the streamt frame by a public access method
        /// </summary>
        public SentisFrame getFrame()
        {
            // Returns the last frame that passed parseData, or null before the first one. The
            // receiver thread replaces the reference but never changes a frame it has already
            // published.
            return frame_;
        }

        /// <summary>
        /// Performs the udp data fetching
        /// </summary>
        private void udpRunFunction()
        {
            //  UDP packet format: 16-bit preamble, 16-bit frame counter, 16-bit packet counter, 16-bit reserved, 32-bit frame data length,
            //  32-bit data crc, 32-bit flagfield, 96-bit reserved, udp packet data

            try
            {
                byte[] tUdpData;
                SortedList<int, byte[]> tUdpFrameFragmentsProducer = new SortedList<int, byte[]>();             // The UDP data fragments of the frame currently written to by the producer
                SortedList<int, byte[]> tUdpFrameFragmentsConsumer = new SortedList<int, byte[]>();             // The UDP data fragments of the frame currently read from by the consumer
                int tFrameSize = 0;             // Expected framesize by the consumer
                int tOffsetConsumer = 0;        // Received bytes of the frame read by the consumer
                int tProducerFrameSize = 0;     // Expected framesize by the producer
                int tOffsetProducer = 0;        // Received bytes of the frame written by the producer
                // int.MaxValue never equals a 16-bit frame id, so the first valid packet always
                // starts a new producer frame.
                int tFrameNo = int.MaxValue;    // The frame number of the frame currently written by the producer
                // Holds the bytes of the most recently completed frame: the fragments concatenated
                // in packet-number order.
                List<byte> tFrameData = new List<byte>();
                bool tProducerFrameComplete = false;

                // CRC32 is used to check each datagram; parseHeader separately checks the frame
                // header with CRC16.
                CRCTool tCrcTool = new CRCTool();
                tCrcTool.Init(CRCTool.CRCCode.CRC32);

                DateTime tProducerFrameTimeStamp = DateTime.Now;
                DateTime tFrameTimeStamp = DateTime.Now;

                // Device timestamp and frame counter of the previous parsed frame, used to derive
                // producerFrameTimes_.
                uint tTimeStampUs = 0;
                int tFrameTimeDiff = 0;
                ushort tFrameCounter = 0;
                int tFrameTimeDelta = 0;
                while (true)
                {
                    // Recovers after udpDataDisconnectOnly: the loop binds again instead of
                    // exiting.
                    if (!isConnected)
                    {
                        Thread.Sleep(1);            // relaxes thread scheduling
                        udpDataConnectOnly();
                        continue;
                    }

                    int tPreamble = 0, tFrameId = 0, tPacketNo = 0, tFrameDataLength = 0;
                    byte[] tReserved;
                    ulong tFrameDataCrc = 0, tFrameDataCrcCalc = 0, tFlagField = 0;

                    int tHeaderLength = 0;
                    int offset = 0;

                    try
                    {
                        // Blocks for at most the 1000 ms receive timeout; a timeout surfaces as
                        // the SocketException caught below.
                        tUdpData = udpDataClient_.Receive(ref udpDataEndPoint_);
                        if (tUdpData.Length > 2)
                        {
                            // Fields in the packet header are big-endian. Datagrams whose first
                            // two bytes don't form 1 are skipped.
                            tPreamble = tUdpData[offset] << 8 | tUdpData[offset + 1];
                            offset += 2;
                            if (tPreamble != 1)
                                continue;

                            // The 32-byte header holds preamble, frame id, packet number, 2
                            // reserved bytes, 4-byte frame data length, 4-byte CRC, 4-byte flags
                            // and 12 reserved bytes; the payload follows. Packets of 3 to 31 bytes
                            // with a valid preamble add no fragment but still reach the completion
                            // checks.
                            tHeaderLength = 32;
                            if (tUdpData.Length >= tHeaderLength)
                            {
                                tFrameId = tUdpData[offset] << 8 | tUdpData[offset + 1];
                                offset += 2;
                                tPacketNo = tUdpData[offset] << 8 | tUdpData[offset + 1];
                                offset += 2;
                                offset += 2;   // reserved two bytes
                                // Total payload bytes expected for the whole frame, compared below
                                // with the summed fragment sizes.
                                tFrameDataLength = tUdpData[offset] << 24 | tUdpData[offset + 1] << 16 | tUdpData[offset + 2] << 8 | tUdpData[offset + 3];
                                offset += 4;
                                tFrameDataCrc = (ulong)tUdpData[offset] << 24 | (ulong)tUdpData[offset + 1] << 16 | (ulong)tUdpData[offset + 2] << 8 | tUdpData[offset + 3];

                                // The CRC field is zeroed in place so the checksum can be computed
                                // over the whole datagram, header included.
                                tUdpData[offset] = 0;
                                tUdpData[offset + 1] = 0;
                                tUdpData[offset + 2] = 0;
                                tUdpData[offset + 3] = 0;   // eliminates tFrameDataCrc from calculation

                                offset += 4;
                                tFlagField = (ulong)tUdpData[offset] << 24 | (ulong)tUdpData[offset + 1] << 16 | (ulong)tUdpData[offset + 2] << 8 | tUdpData[offset + 3];
                                offset += 4;

                                tReserved = new byte[12];
                                Array.Copy(tUdpData, offset, tReserved, 0, tReserved.Length);
                                offset += tReserved.Length;

                                tFrameDataCrcCalc = tCrcTool.crctablefast(tUdpData);
                                // A datagram whose CRC doesn't match is dropped, unless bit 0 of
                                // the flag field is set, in which case it is accepted without a
                                // valid checksum.
                                if (tFrameDataCrc != tFrameDataCrcCalc)
                                    if ((tFlagField & 1) == 0)  // Segments have no checksum
                                        continue;

                                // A new frame id moves the unfinished producer frame, with its
                                // byte count and expected size, into the consumer slot and starts
                                // an empty producer for the new id. The older partial frame thus
                                // stays one step behind instead of being dropped.
                                if (tFrameId != tFrameNo)
                                {
                                    tOffsetConsumer = tOffsetProducer;
                                    tFrameSize = tProducerFrameSize;

                                    tUdpFrameFragmentsConsumer = tUdpFrameFragmentsProducer;

                                    tUdpFrameFragmentsProducer = new SortedList<int, byte[]>();
                                    tProducerFrameSize = tFrameDataLength;
                                    tFrameNo = tFrameId;
                                    tOffsetProducer = 0;
                                }

                                // Add datafragment to images
                                byte[] tImageDataFragment = new byte[tUdpData.Length - tHeaderLength];
                                // The fragment is the datagram minus its 32-byte header.
                                Array.Copy(tUdpData, tHeaderLength, tImageDataFragment, 0, tImageDataFragment.Length);

                                // Remove then Add makes a repeated packet number replace the
                                // earlier fragment, since SortedList.Add throws on a duplicate
                                // key.
                                tUdpFrameFragmentsProducer.Remove(tPacketNo);
                                tUdpFrameFragmentsProducer.Add(tPacketNo, tImageDataFragment);
                                // Counts payload bytes, not packets: with a frame length of 2500
                                // and fragments of 1000 bytes, the third packet brings the count
                                // to 3000 and completes the frame.
                                tOffsetProducer += tImageDataFragment.Length;
                            }
                        }
                        else
                        {
                            Thread.Sleep(200);
                            continue;
                        }
                        // frame is complete
                        if (tFrameSize > 0 && tFrameSize <= tOffsetConsumer)
                        {
                            // The consumer frame is checked first. When it is complete it is
                            // assembled in packet order and a complete producer frame waits for a
                            // later packet.
                            tFrameData = new List<byte>();
                            for (int i = 0; i < tUdpFrameFragmentsConsumer.Count; i++)
                                tFrameData.AddRange(tUdpFrameFragmentsConsumer.Values[i]);

                            tUdpFrameFragmentsConsumer = new SortedList<int, byte[]>();
                            tProducerFrameComplete = true;
                            tOffsetConsumer = 0;
                            tFrameSize = 0;
                        }
                        else if (tProducerFrameSize > 0 && tProducerFrameSize <= tOffsetProducer)
                        {
                            // Assembles the current frame once its received bytes reach the
                            // announced length.
                            tFrameData = new List<byte>();
                            for (int i = 0; i < tUdpFrameFragmentsProducer.Count; i++)
                                tFrameData.AddRange(tUdpFrameFragmentsProducer.Values[i]);

                            tUdpFrameFragmentsProducer = new SortedList<int, byte[]>();
                            tProducerFrameComplete = true;
                            tOffsetProducer = 0;
                            // Setting the frame number to 0 makes the next packet with a nonzero
                            // id trigger the swap at the top. The swap then copies the zeroed size
                            // and count, so the finished frame isn't assembled twice.
                            tFrameNo = 0;
                            tProducerFrameSize = 0;
                        }

                        if (tProducerFrameComplete)
                        {
                            // The arrival interval is measured between completed frames. The first
                            // one counts from when the thread started.
                            tFrameTimeStamp = DateTime.Now;

                            lock (receivedFrameTimes_)
                            {
                                receivedFrameTimes_.Enqueue(tFrameTimeStamp.Ticks - tProducerFrameTimeStamp.Ticks);

                                if (receivedFrameTimes_.Count > FRAME_TIME_AVERAGE_WINDOW_LEN)
                                    receivedFrameTimes_.Dequeue();

                                receiverFrameTimesUpdated_ = true;
                            }

                            tProducerFrameTimeStamp = tFrameTimeStamp;
                            tProducerFrameComplete = false;
                            framesReceivedCounter_++;

                            SentisFrame tFrame = new SentisFrame();
                            tFrame.timeStampLocal = tProducerFrameTimeStamp;
                            // The assembled data begins with the frame's own 2-byte preamble, so
                            // the header version is read at offset 2. parseHeader needs at least
                            // 64 bytes.
                            int tParsedHeader = parseHeader(tFrameData.ToArray(), 2, ref tFrame);

                            if (tParsedHeader > 0)
                            {
                                lock (producerFrameTimes_)
                                {
                                    // Timestamp difference divided by the counter step gives one
                                    // value per frame, skipped frames included. Timestamps 1000000
                                    // and 1100000 with counters 10 and 12 enqueue 50000 twice.
                                    tFrameTimeDiff = (int)(tFrame.timeStamp - tTimeStampUs);
                                    tTimeStampUs = tFrame.timeStamp;
                                    // Both counters are ushort, so a wrap from 65535 to 0 gives
                                    // -65535. That frame adds no entry, and only the stored
                                    // timestamp and counter move on.
                                    tFrameTimeDelta = tFrame.frameCounter - tFrameCounter;
                                    tFrameCounter = tFrame.frameCounter;
                                    if (tFrameTimeDelta > 0)
                                    {
                                        tFrameTimeDiff /= tFrameTimeDelta;
                                        for (int i = 0; i < tFrameTimeDelta; i++)
                                            producerFrameTimes_.Enqueue(tFrameTimeDiff);

                                        while (producerFrameTimes_.Count > FRAME_TIME_AVERAGE_WINDOW_LEN)
                                            producerFrameTimes_.Dequeue();

                                        producerFrameTimesUpdated_ = true;
                                    }
                                }
                                // Pixel data starts after the 64-byte frame header.
                                if (parseData(tFrameData.ToArray(), 64, ref tFrame))
                                {
                                    frame_ = tFrame;
                                    // frame_ is updated before the handlers run, so getFrame
                                    // inside a handler returns the same frame.
                                    frameArrived?.Invoke(tFrame);
                                }
                                else
                                {
                                    if (infoEvent != null)
                                        infoEvent("Failed parsing data", null);
                                    parseDataErrorCounter++;
                                }
                            }
                            else
                            {
                                // Header error codes: -1 for a header version other than 3, -2 for
                                // a CRC mismatch or a CRC of 0xFFFF, -3 for an undefined image
                                // mode.
                                if (tParsedHeader == -1)
                                {
                                    if (infoEvent != null)
                                    {
                                        infoEvent("Failed parsing header: wrong preamble", null);
                                    }
                                    parseHeaderErrorCounter++;
                                }
                                else if (tParsedHeader == -2)
                                {
                                    if (infoEvent != null)
                                    {
                                        infoEvent("Failed parsing header: wrong crc sum", null);
                                    }
                                    parseHeaderErrorCounter++;
                                }
                                else if (tParsedHeader == -3)
                                {
                                    if (infoEvent != null)
                                    {
                                        infoEvent("Failed parsing header: wrong image mode", null);
                                    }
                                    parseHeaderErrorCounter++;
                                }
                            }
                        }
                    }
                    catch (ObjectDisposedException e)
                    {
                        if (infoEvent != null)
                            infoEvent("Connection error", e);
                        // Raised when the client was closed under Receive. The client is released
                        // so the top of the loop binds again.
                        udpDataDisconnectOnly();
                    }
                    catch (SocketException)
                    {
                        // Just means timeout --> do nothing
                    }
                }
            }
            catch (ThreadAbortException)
            {
                // Expected when disconnect() aborts the thread; the socket is released and the
                // thread ends.
                udpDataDisconnectOnly();
            }
            catch (Exception e)
            {
                if (infoEvent != null)
                    infoEvent("Fatal Error!!!", e);
                udpDataDisconnectOnly();
                // Any other exception ends the loop for good. Clearing the reference lets
                // connect() start a new thread.
                udpDataThread_ = null;
            }
        }

        /// <summary>
        /// Performs the tcp data fetching
        /// </summary>
        private void tcpRunFunction()
        {
            // tcp packet format: 16-bit start preamble, 16-bit header version, header up to 64 bytes with crc16 at its end, pixel data

            try
            {
                // Arrival and device timestamps are kept here the same way as in udpRunFunction.
                DateTime producerFrameTimeStamp = DateTime.Now;
                DateTime frameTimeStamp = DateTime.Now;

                uint timeStampUs = 0;
                int frameTimeDiff = 0;
                ushort frameCounter = 0;
                int frameTimeDelta = 0;

                while (true)
                {
                    // Each pass with no connection retries tcpDataConnectOnly, which can block up
                    // to two seconds.
                    if (!isConnected)
                    {
                        Thread.Sleep(1);
                        tcpDataConnectOnly();
                        continue;
                    }

                    try
                    {
                        byte[] data;

                        // Read preamble from  tcp endpoint
                        data = new byte[64];

                        // Reads two bytes, then slides a two-byte window one byte at a time until
                        // 0xFF 0xFF is found, so junk or an unread payload before a header is
                        // skipped.
                        readTcpData(data, 0, 2);
                        while (data[0] != 0xFF || data[1] != 0xFF)
                        {
                            data[0] = data[1];
                            data[1] = (byte)tcpDataNetworkStream_.ReadByte();
                        }
                        // The first read covers bytes 2 and 3, the big-endian header version,
                        // before the full header length is known.
                        int n = 2;
                        int headerSize = 4;
                        while (n < headerSize)
                            n += readTcpData(data, n, headerSize - n);
                        // Only version 3 maps to a length (64). Any other version gives 0, so
                        // nothing more is read and parseHeader returns -1 on the version check.
                        headerSize = getHeaderLengthByVersion(((data[2]) << 8) | (data[3]));
                        while (n < headerSize)
                            n += readTcpData(data, n, headerSize - n);

                        // Measured when a header arrives, before its payload is read or parsed.
                        frameTimeStamp = DateTime.Now;
                        lock (receivedFrameTimes_)
                        {
                            receivedFrameTimes_.Enqueue(frameTimeStamp.Ticks - producerFrameTimeStamp.Ticks);

                            if (receivedFrameTimes_.Count > FRAME_TIME_AVERAGE_WINDOW_LEN)
                                receivedFrameTimes_.Dequeue();

                            receiverFrameTimesUpdated_ = true;
                        }
                        producerFrameTimeStamp = frameTimeStamp;
                        framesReceivedCounter_++;

                        SentisFrame frame = new SentisFrame();
                        frame.timeStampLocal = frameTimeStamp;

                        // The buffer holds the preamble at 0–1, so parsing starts at offset 2, as
                        // in the UDP path.
                        int parsedHeader = parseHeader(data, 2, ref frame);
                        if (parsedHeader > 0)
                        {
                            // Payload size from the header's own channel count and bytes per
                            // pixel. For 160 × 120 with 2 channels of 2 bytes it is 76800.
                            int imageSize = frame.xRes * frame.yRes * frame.bytesPerPixel * frame.nofChannels;
                            // Over-large or negative sizes skip the header without reading its
                            // payload. The preamble scan then discards those bytes until the next
                            // 0xFF 0xFF.
                            if (imageSize < 0 || imageSize > 384000)
                            {
                                if (infoEvent != null)
                                    infoEvent("Data appears to be " + imageSize + "bytes long. Not reading it, header is ignored", null);
                                continue;
                            }
                            data = new byte[imageSize];
                            int tTotalRead = 0;

                            // Loops because a single Read may return fewer bytes than asked.
                            // readTcpData throws if the sensor closes the stream.
                            while (tTotalRead < imageSize)
                                tTotalRead += readTcpData(data, tTotalRead, imageSize - tTotalRead);

                            lock (producerFrameTimes_)
                            {
                                frameTimeDiff = (int)(frame.timeStamp - timeStampUs);
                                timeStampUs = frame.timeStamp;
                                frameTimeDelta = frame.frameCounter - frameCounter;
                                frameCounter = frame.frameCounter;
                                if(frameTimeDelta > 0)
                                {
                                    frameTimeDiff /= frameTimeDelta;
                                    for (int i = 0; i < frameTimeDelta; i++)
                                        producerFrameTimes_.Enqueue(frameTimeDiff);

                                    while (producerFrameTimes_.Count > FRAME_TIME_AVERAGE_WINDOW_LEN)
                                        producerFrameTimes_.Dequeue();

                                    producerFrameTimesUpdated_ = true;
                                }
                            }

                            // The payload buffer has no header, so parseData starts at 0. It
                            // rejects the frame if the size from the channel tables differs from
                            // the header-based imageSize.
                            if (parseData(data, 0, ref frame))
                            {
                                frame_ = frame;
                                frameArrived?.Invoke(frame);
                            }
                            else
                            {
                                if (infoEvent != null)
                                    infoEvent("Failed parsing data", null);
                                parseDataErrorCounter++;
                            }
                        }
                        else
                        {
                            if (parsedHeader == -1)
                            {
                                if (infoEvent != null)
                                {
                                    infoEvent("Failed parsing header: wrong preamble", null);
                                }
                                parseHeaderErrorCounter++;
                            }
                            else if (parsedHeader == -2)
                            {
                                if (infoEvent != null)
                                {
                                    infoEvent("Failed parsing header: wrong crc sum", null);
                                }
                                parseHeaderErrorCounter++;
                            }
                            else if (parsedHeader == -3)
                            {
                                if (infoEvent != null)
                                {
                                    infoEvent("Failed parsing header: wrong image mode", null);
                                }
                                parseHeaderErrorCounter++;
                            }
                        }
                    }
                    catch (System.IO.IOException)
                    {
                        // Covers read timeouts and a closed connection alike. The client is
                        // released so the next pass reconnects.
                        tcpDataDisconnectOnly();
                    }
                }
            }
            catch (ThreadAbortException)
            {
                tcpDataDisconnectOnly();
            }
            catch (Exception e)
            {
                if (infoEvent != null)
                    infoEvent("Fatal Error!!!", e);
                tcpDataDisconnectOnly();
                tcpDataThread_ = null;
            }
        }

        /// <summary>
        /// Reads from the tcp data stream; a connection closed by the sensor throws
        /// </summary>
        private int readTcpData(byte[] data, int offset, int count)
        {
            // Returns what one Read delivered, possibly fewer than count bytes. A return of 0
            // means the peer closed the stream and is turned into an IOException.
            int read = tcpDataNetworkStream_.Read(data, offset, count);
            if (read == 0)
                throw new System.IO.IOException("Connection closed by the sensor");
            return read;
        }

        /// <summary>
        /// Returns the header length belonging to the header version
        /// </summary>
        private int getHeaderLengthByVersion(int version)
        {
            // Header version 3 has a 64-byte header. Other versions return 0, which callers treat
            // as "read nothing more".
            switch (version)
            {
                case 3:
                    return 64;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// parses and deserialises the header depending on the data
        /// </summary>
        private int parseHeader(byte[] data, int offset, ref SentisFrame frame)
        {
            // The header occupies bytes 2–63 of data and is big-endian. It returns 63 on success,
            // and only the sign matters to callers.
            int index = offset;
            // The version must be 3, the same value getHeaderLengthByVersion maps to 64 bytes.
            ushort tHeaderVersion = (ushort)(((data[index++]) << 8) | (data[index++] & 0xFF));
            if (tHeaderVersion != 3)
                return -1;

            CRCTool tCrcTool = new CRCTool();
            tCrcTool.Init(CRCTool.CRCCode.CRC16);

            // CRC16 is computed over 60 bytes starting at index 2 and compared with bytes 62–63. A
            // stored CRC of 0xFFFF is rejected even when it matches.
            ushort tCrcReal = (ushort)(((data[62]) << 8) | (data[63] & 0xFF));
            ushort tCrcCalc = tCrcTool.crctable16(data, 2, 60);
            if (tCrcReal != tCrcCalc)
                return -2;
            if (tCrcReal == 0xFFFF)
                return -2;

            frame.xRes = (ushort)(((data[index++]) << 8) | (data[index++] & 0xFF));
            frame.yRes = (ushort)(((data[index++]) << 8) | (data[index++] & 0xFF));
            frame.nofChannels = data[index++];
            frame.bytesPerPixel = data[index++];
            // The image mode sits in bits 3 and up of this 16-bit field: 0x0020 >> 3 = 4, which is
            // XYZAmp.
            ushort imgModeBits = (ushort)(((data[index]) << 8) | (data[index + 1] & 0xFF));

            // The shifted int is checked against the enum's defined values, so 2, 6 and values of
            // 14 and up give -3.
            if (!Enum.IsDefined(typeof(ImgMode), imgModeBits >> 3))
            {
                return -3;
            }
            frame.imgMode = (ImgMode)(imgModeBits >> 3);
            if (frame.imgMode != lastImageMode_)
            {
                // Buffers filled in a different mode would mix channel meanings, so a mode change
                // empties them first.
                resetStatistics();
                lastImageMode_ = frame.imgMode;
            }

            index += 2;
            // Device timestamp, big-endian; differences between frames feed producerFrameTimes_.
            frame.timeStamp = (uint)((data[index] << 24) | (data[index + 1] << 16) | (data[index + 2] << 8) | (data[index + 3]));
            index += 4;
            frame.frameCounter = (ushort)(((data[index]) << 8) | (data[index + 1] & 0xFF));
            // Skips the counter and 8 further bytes, landing on byte 26 for the temperatures.
            index += 10;
            // Temperatures are stored with an offset of 50: a raw byte of 75 gives 25.
            frame.mainTemp = (sbyte)(data[index++] - 50);
            frame.ledTemp = (sbyte)(data[index++] - 50);
            frame.firmwareVersion = (ushort)(((data[index] << 8)) | (data[index + 1] & 0xFF));
            index += 8;
            return 63;
        }




        /// <summary>
        /// parses the image data according to the defined image mode and uses it for statistical calculation and pushes it to the eventhandler
        /// </summary>
        private bool parseData(byte[] data, int offset, ref SentisFrame frame)
        {
            // Also rejects NofImgModes itself, which parseHeader lets through because it is a
            // defined enum value.
            if ((int)frame.imgMode < 0 || (int)frame.imgMode >= (int)ImgMode.NofImgModes)
            {
                return false;
            }

            // rawData, channelNames and statistics_ are indexed by channel, and statistics_ has
            // four entries.
            if (frame.nofChannels > MAX_NOF_CHANNELS)
            {
                return false;
            }

            // Check for size
            int tFrameSize = 0;
            // Bytes per pixel summed over the channels this mode defines, e.g. two 2-byte channels
            // give 4.
            for (int i = 0; i < frame.nofChannels; i++)
                tFrameSize += SentisFrame.channelDefBytesPerPixel[(int)frame.imgMode, i];

            // The buffer must hold exactly offset plus xRes × yRes × that sum: at 160 × 120 with a
            // sum of 4 and offset 64 that is 76864 bytes.
            if (data.Length != offset + frame.xRes * frame.yRes * tFrameSize)
            {
                return false;
            }

            int pos = offset;
            for (int i = 0; i < frame.nofChannels; i++)
            {
                // Channels are laid out one after the other, each covering all pixels. Only
                // channels defined with 2 bytes per pixel are copied into rawData, and pos
                // advances only inside these loops.
                if (SentisFrame.channelDefBytesPerPixel[(int)frame.imgMode, i] == 2)
                {
                    if (SentisFrame.channelDefSigned[(int)frame.imgMode, i])
                    {
                        for (int j = 0; j < frame.xRes * frame.yRes; j++)
                        {
                            // Pixel values are little-endian, unlike the big-endian header. Signed
                            // channels are read as Int16, the others as UInt16.
                            frame.rawData[i].Add((Int16)((data[pos]) | (data[pos + 1] << 8)));
                            pos += SentisFrame.channelDefBytesPerPixel[(int)frame.imgMode, i];
                        }
                    }
                    else
                    {
                        for (int j = 0; j < frame.xRes * frame.yRes; j++)
                        {
                            frame.rawData[i].Add((UInt16)((data[pos]) | (data[pos + 1] << 8)));
                            pos += SentisFrame.channelDefBytesPerPixel[(int)frame.imgMode, i];
                        }
                    }
                }
            }

            // Names are set for all four slots whatever nofChannels is, taken from the mode's row
            // of the name table.
            for (int i = 0; i < MAX_NOF_CHANNELS; i++)
                frame.channelNames[i] = SentisFrame.channelDefNames[(int)frame.imgMode, i];


            // Fill buffer but process only until buffersize plus a frame of demand
            if (statisticsFinished != null && statistics_[0].FillSize < statistics_[0].MaxSize)
            {
                // Frames are added only while a StatisticsFinished handler exists and the buffers
                // aren't full. Each channel in use gets its pixel list together with the
                // resolution.
                for (int i = 0; i < frame.nofChannels; i++)
                    statistics_[i].AddElementRingBuffering(frame.rawData[i], frame.xRes, frame.yRes);


                // Once the first buffer is full, a separate thread computes the results so the
                // receiver thread isn't delayed. While FillSize equals MaxSize no more frames are
                // added.
                if (statistics_[0].FillSize == statistics_[0].MaxSize)
                {
                    // Process enough frames. Lazy evaluation (only if needed) of statistics
                    Thread tCalcStatisticsThread = new Thread(statCalcRunFunction);
                    tCalcStatisticsThread.Start();
                }
            }

            return true;
        }

        /// <summary>
        /// runnable method for parallel calculation of statistics
        /// </summary>
        private void statCalcRunFunction()
        {
            // Produces one average list and one standard deviation list per buffer, four of each,
            // including buffers for channels the mode doesn't use.
            List<List<double>> averages = new List<List<double>>();
            List<List<double>> stdDeviations = new List<List<double>>();
            foreach (Statistics statistics in statistics_)
            {
                List<float> average = statistics.GetAverage();
                averages.Add(average.ConvertAll(v => (double)v));
                // A buffer whose average is empty gets an empty deviation list, so both lists keep
                // one entry per buffer.
                if (average.Count > 0)
                    stdDeviations.Add(statistics.GetStdDeviation(average).ConvertAll(v => (double)v));
                else
                    stdDeviations.Add(new List<double>());
            }
            // Resetting before calling the handlers lets parseData start filling the buffers again
            // while the handlers still run.
            resetStatistics();

            try
            {
                // Runs on the statistics thread. Any exception from the handlers, including a null
                // delegate after the last handler was removed, is swallowed.
                statisticsFinished(averages, stdDeviations);
            }
            catch { }
        }
    }
}
