/*
 * Queues register reads and writes, resets, alive messages and file uploads for a device reached
 * over TCP, and runs them one at a time on a background thread that owns the connection. Public
 * methods build a Task and put it on a bounded queue. The worker thread dequeues it, connects if
 * needed, frames it as a 64-byte header plus payload, writes it, then scans the reply for the
 * preamble, checks CRCs and passes a TaskResult to the task's callback. The blocking read and
 * write methods use an internal callback that fills a second queue, which they poll for up to 1.5
 * seconds. Each enqueue and dequeue on either queue happens under a lock on that queue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Net;
using System.Net.Sockets;
using System.IO;
using Communication.IO.Tools;

namespace FenvoNo
{
    public class FenvoNo
    {
        #region Constants
        /// <summary>
        /// Upper bound on pending tasks. When the queue already holds this many, a new task is
        /// refused with ResponseTimeOut instead of being queued: the blocking methods return it,
        /// and the callback forms pass it to the callback if one is given.
        /// </summary>
        private const int TASKS_QUEUE_LENGTH_MAX = 20;

        /// <summary>
        /// Size of a frame header as built and parsed below: 2 preamble bytes, 14 field bytes, 42
        /// zero bytes, a 4-byte data CRC and a 2-byte header CRC.
        /// </summary>
        private const int HEADER_SIZE_V3 = 64;

        //Preamble
        private const byte PREAMBLE_0 = 0xA1;
        /// <summary>
        /// Every outgoing frame starts with these two bytes, and the receive loop discards incoming
        /// bytes until it has seen them back to back.
        /// </summary>
        private const byte PREAMBLE_1 = 0xEC;

        //Protocol version
        private const TcpProtocolVersion TCP_PROTOCOL_VERSION = TcpProtocolVersion.V3_0;

        //Flags value
        private const byte FLAGS_IGNORE_DATACRC3 = 0x01;

        //Sub-command  header value
        private const byte SUB_CMD_SPI_FLASH = 0x00;
        private const byte SUB_CMD_PINF = 0x01;
        private const byte SUB_CMD_WRITE_OTP = 0x02;
        #endregion Constants

        #region Delegates, enums of public interest
        /// <summary>
        /// Carries status and error text from the connection methods and the worker thread.
        /// exception is null for plain status messages and set when a caught exception is reported;
        /// handlers run on whichever thread raised the message.
        /// </summary>
        public delegate void InfoEventHandler(string info, Exception exception);
        /// <summary>
        /// Receives the outcome of a queued task. For tasks the worker processes it runs on the
        /// worker thread; when the queue is full, the enqueuing method calls it at once on the
        /// caller's thread, inside the tasks_ lock.
        /// </summary>
        public delegate void ResponseArrivedHandler(TaskResult taskResult);

        /// <summary>
        /// A reply header carries the error as one byte, so members above 0xFF cannot be read from
        /// a reply; the code assigns ResponseHeaderCrcErr, ResponseDataCrcErr and ResponseTimeOut
        /// itself.
        /// </summary>
        public enum ErrorCode
        {
            Ok = 0x00,

            //I2C errors
            InvalidHandle = 0x0D,
            IllegalWrite = 0x0F,
            IllegalRead = 0x10,
            RegisterEndReached = 0x11,
            I2CNackAddr = 0x3D,
            I2CNackData = 0x3E,

            //Flash errors
            LengthExceedsFlashBoundaries = 0xF9,
            LengthExceedsFilesize = 0xFA,

            //Request errors
            HeaderCrc16Missmatch = 0xFB,
            DataCrc32Missmatch = 0xFC,
            InvalidLengthEq0 = 0xFD,
            InvalidLengthGt0 = 0x162,
            UnknownCommand = 0xFF,

            //Response errors
            ResponseHeaderCrcErr = 0x100,
            ResponseDataCrcErr = 0x101,
            ResponseTimeOut = 0x102,
            Busy = 0x103
        };
        public enum ConnectionMode { Tcp }
        /// <summary>
        /// NoCrc sets the header flag that tells the receiver to skip the data CRC, Crc32 computes
        /// a CRC-32 over the payload, and RndCrc puts a random number in the data CRC field. In
        /// every mode the field stays zero for an empty payload. NoCrc is the default because the
        /// constructor does not set crcMode.
        /// </summary>
        public enum CrcMode { NoCrc, Crc32, RndCrc }
        /// <summary>
        /// Each value is sent as the request's command byte. Reset and AliveMessage carry no
        /// payload, Read and Write address registers, and the four Flash commands send a byte array
        /// from the caller.
        /// </summary>
        public enum Command
        {
            Read = 0x03,
            Write = 0x04,
            Reset = 0x07,

            FlashBootloader = 0x0B,
            FlashApplication = 0x0C,
            FlashGeneric = 0x0D,
            FlashLensCalib = 0x15,

            AliveMessage = 0xFE

        };
        /// <summary>
        /// One queued request. Being a struct, it is copied on every hand-off (queue,
        /// buildHeaderV3, TaskResult). The blocking methods find their own result with Equals,
        /// which compares these fields, so the registers list created fresh in each call is what
        /// tells two otherwise equal requests apart.
        /// </summary>
        public struct Task
        {
            public Command cmd;
            /// <summary>
            /// Holds the registers to write, or the placeholders that parseRegisterData fills on a
            /// read. The header address comes from the first entry, so Read and Write need at least
            /// one register.
            /// </summary>
            public List<Register> registers;
            public ResponseArrivedHandler responseArrived;

            //Specific commands
            public byte subCmd;
            /// <summary>
            /// Only FlashGeneric copies this into the header's four data bytes, most significant
            /// byte first.
            /// </summary>
            public UInt32 headerData;
            /// <summary>
            /// Payload for the Flash commands. For other commands buildHeaderV3 builds the payload
            /// in its own copy of the task, so this field in the queued task and in its TaskResult
            /// stays as the caller set it.
            /// </summary>
            public byte[] byteStream;

        };
        /// <summary>
        /// timeReceived is set when a reply header has been read. Blocking waiters use it to drop
        /// unclaimed results more than 1.5 seconds old.
        /// </summary>
        public struct TaskResult
        {
            public Task task;
            public ErrorCode errorCode;
            public DateTime timeReceived;
        }
        #endregion Delegates, enums of public interest

        #region Event

        /// <summary>
        /// Raised both from the caller's thread (connect, disconnect, stop) and from the worker
        /// thread.
        /// </summary>
        public event InfoEventHandler InfoEvent;
        #endregion Event

        #region Properties
        public IPAddress ipAddr { get; set; }
        public int port { get; set; }
        public ConnectionMode connectionMode { get; set; }
        public CrcMode crcMode { get; set; }
        /// <summary>
        /// Seconds without a sent task after which the worker disconnects. A negative value, the
        /// constructor default, turns this off.
        /// </summary>
        public double connectionTimeout { get; set; }
        /// <summary>
        /// Seconds without a sent task after which the worker queues an alive message while
        /// connected. Zero or less, the default, turns this off.
        /// </summary>
        public double aliveMsgInterval { get; set; }
        /// <summary>
        /// Attempts per task before it is dropped. Reset and Flash commands get a single attempt
        /// whatever this is, and zero drops every task before it is sent.
        /// </summary>
        public uint nofTriesPerTask { get; set; }

        /// <summary>
        /// Checks tcpClient_ first, so it reads false once disconnect has set tcpClient_ to null,
        /// even though tcpStream_ keeps its old reference.
        /// </summary>
        public bool connected
        {
            get
            {
                return tcpClient_ != null && tcpClient_.Connected && tcpStream_.CanRead;
            }
        }
        #endregion Properties

        #region Private fields
        /// <summary>
        /// Runs tcpRunFunction, the only code that dequeues tasks. Apart from direct calls to
        /// connect, disconnect or close, it is also the only user of the connection.
        /// </summary>
        private Thread communicator_;
        private Queue<Task> tasks_;
        /// <summary>
        /// Filled by responseArrivedInternal and shared by every blocking caller. Each caller
        /// dequeues entries and puts back the recent ones that are not its own.
        /// </summary>
        private Queue<TaskResult> taskResults_;
        private TcpClient tcpClient_ = null;
        private NetworkStream tcpStream_ = null;

        #endregion Private fields

        #region Private structs
        /// <summary>
        /// In-memory form of a frame header. Fields are listed in wire order, with multi-byte
        /// fields big-endian on the wire, but the struct is never marshalled directly: both
        /// buildHeaderV3 overloads pack and unpack it byte by byte.
        /// </summary>
        private struct TcpHeaderV3
        {
            public UInt16 preamble;
            public TcpProtocolVersion protocolVersion;
            public Command command;
            public byte subCommand;
            public ErrorCode errorCode;
            public UInt16 flags;
            public UInt32 length;
            public byte headerData0;
            public byte headerData1;
            public byte headerData2;
            public byte headerData3;
            public UInt32 dataCrc32;
            public UInt16 headerCrc16;
        };
        #endregion Private structs

        #region Public structs and enums
        /// <summary>
        /// Only V3_0 is handled. Any other version byte in a reply drops the task in
        /// tcpRunFunction.
        /// </summary>
        public enum TcpProtocolVersion { V3_0 = 0x03 };

        #endregion Public structs and enums

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public FenvoNo()
        {
            //Defaults
            ipAddr = IPAddress.Loopback; //local host
            port = 10001;
            connectionMode = ConnectionMode.Tcp;
            // A negative value switches off the idle disconnect in tcpRunFunction.
            connectionTimeout = -1;
            nofTriesPerTask = 3;

            //Init
            tasks_ = new Queue<Task>();
            taskResults_ = new Queue<TaskResult>();
            // start runs last, so the worker sees both queues already created. No handler can be
            // attached to InfoEvent yet, so its start message is not raised from here.
            start();
        }

        #endregion Constructor

        #region Methods for opening communication/connection

        /// <summary>
        /// Stops the worker before disconnecting, so the thread cannot reconnect in between. start
        /// is called only from the constructor, so after close, queued tasks are no longer
        /// processed and blocking calls time out.
        /// </summary>
        public void close()
        {
            stop();
            disconnect();
        }

        private void start()
        {
            // Prevents a second worker from starting while one is still running.
            if (communicator_ != null && communicator_.IsAlive) return;
            switch (connectionMode)
            {
                case (ConnectionMode.Tcp): //Tcp
                    communicator_ = new Thread(tcpRunFunction);
                    communicator_.Start();
                    if (InfoEvent != null) InfoEvent("Tcp processing thread started", null);
                    break;
            }
        }

        private void stop()
        {
            if (communicator_ != null)
            {
                if (InfoEvent != null) InfoEvent("Stopping processing thread", null);
                // Abort raises ThreadAbortException inside tcpRunFunction, which catches it and
                // returns. The empty loop below then waits for the thread to end before close goes
                // on to disconnect.
                communicator_.Abort();
                while (communicator_.IsAlive) { }
                if (InfoEvent != null) InfoEvent("Tcp processing thread stopped", null);
            }
        }

        /// <summary>
        /// Opens a new client unless one is already connected. Failures are reported only through
        /// InfoEvent and leave tcpClient_ null, so callers check connected afterwards rather than
        /// catching an exception.
        /// </summary>
        public void connect()
        {
            // Check to see if already connected
            if (tcpClient_ != null && tcpClient_.Connected)
            {
                if (InfoEvent != null) InfoEvent("Tcp control: already connected", null);
                return;
            }

            IPEndPoint endpoint;

            try
            {
                // IPEndPoint throws for a null address or a port outside 0 to 65535; that case is
                // reported and nothing is opened.
                endpoint = new IPEndPoint(ipAddr, port);
            }
            catch (Exception ex)
            {
                if (InfoEvent != null) InfoEvent("Tcp control: Not a valid IP address or port: " + ipAddr + ":" + port, ex);
                return;
            }
            try
            {

                tcpClient_ = new System.Net.Sockets.TcpClient();
                tcpClient_.ReceiveBufferSize = 7683000;
                tcpClient_.SendBufferSize = 7683000;
                tcpClient_.NoDelay = true;
                // BeginConnect plus a 2-second wait gives the connect attempt a fixed timeout. On
                // expiry the client is closed and a TimeoutException carries control to the catch
                // below, which clears tcpClient_.
                IAsyncResult result = tcpClient_.BeginConnect(endpoint.Address, endpoint.Port, null, null);
                System.Threading.WaitHandle wh = result.AsyncWaitHandle;
                try
                {
                    if (!result.AsyncWaitHandle.WaitOne(TimeSpan.FromSeconds(2), false))
                    {
                        tcpClient_.Close();
                        throw new TimeoutException();
                    }
                    // EndConnect rethrows the connect failure, for example a SocketException when
                    // the connection is refused, which the catches below handle.
                    tcpClient_.EndConnect(result);

                }
                finally
                {
                    wh.Close();
                }
                // The buffer sizes are applied again on the underlying socket once it is
                // connected.
                tcpClient_.Client.ReceiveBufferSize = 7683000;
                tcpClient_.Client.SendBufferSize = 7683000;
                tcpStream_ = tcpClient_.GetStream();
                if (InfoEvent != null) InfoEvent("Tcp control: Connected to " + endpoint.ToString(), null);
            }
            catch (InvalidOperationException ex)
            {
                if (InfoEvent != null) InfoEvent("Tcp control: Could not connect to " + endpoint.ToString(), ex);
                tcpClient_.Close();
                tcpClient_ = null;
            }
            catch (SocketException ex)
            {
                if (InfoEvent != null) InfoEvent("Tcp control: Could not connect to " + endpoint.ToString(), ex);
                tcpClient_.Close();
                tcpClient_ = null;
            }
            catch (TimeoutException ex)
            {
                if (InfoEvent != null) InfoEvent("Tcp control: Timeout connecting to " + endpoint.ToString(), ex);
                tcpClient_ = null;
            }
            
             
        }

        /// <summary>
        /// Each step sits in its own try, so a failure in one still lets the others run. Clearing
        /// tcpClient_ makes connected false, and the worker reconnects on its next attempt.
        /// </summary>
        public void disconnect()
        {
            if (tcpClient_ == null) return;

            try
            {
                tcpStream_.Close();
            }
            catch
            {
            }
            try
            {
                // Disconnect(true) shuts the socket down and lets it be reused.
                tcpClient_.Client.Disconnect(true);
            }
            catch { }
            try
            {
                tcpClient_.Close();
            }
            catch { }


            tcpClient_ = null;


            if (InfoEvent != null) InfoEvent("Disconnected", null);
        }



        #endregion Methods for opening communication/connection

        #region Methods for writing to connection

        /// <summary>
        /// Each overload wraps the value in a Register and ends in writeRegisters, the blocking
        /// form, with a one-element list.
        /// </summary>
        public ErrorCode writeRegister(Register.RegisterAddress regAddr, UInt64 value)
        {
            Register register = new Register(regAddr, value);
            return writeRegister(register);
        }
        public ErrorCode writeRegister(Register.RegisterAddress regAddr, Double value)
        {
            Register register = new Register(regAddr, value);
            return writeRegister(register);
        }
        public ErrorCode writeRegister(Register.RegisterAddress regAddr, Double[] values)
        {
            Register register = new Register(regAddr, values);
            return writeRegister(register);
        }
        public ErrorCode writeRegister(Register.RegisterAddress regAddr, String value)
        {
            Register register = new Register(regAddr, value);
            return writeRegister(register);
        }
        public ErrorCode writeRegister(Register register)
        {
            List<Register> registers = new List<Register>(1);
            registers.Add(register);
            return writeRegisters(registers);
        }

        /// <summary>
        /// Enqueues a Write task whose callback is responseArrivedInternal, then polls taskResults_
        /// about every millisecond for 1.5 seconds. It returns the device's error code, a local CRC
        /// error, or ResponseTimeOut when the queue is full or no matching result arrives in time.
        /// After a timeout the worker may still send the task, and its late result is queued like
        /// any other.
        /// </summary>
        public ErrorCode writeRegisters(List<Register> registers)
        {
            //Init task
            Task task = new Task();
            task.cmd = Command.Write;
            task.registers = new List<Register>(registers.Count);
            // The copy keeps later changes to the caller's list out of the queued task. The
            // Register objects themselves are shared.
            task.registers.AddRange(registers);
            task.responseArrived = new ResponseArrivedHandler(responseArrivedInternal);

            //Add task to queue
            lock (tasks_)
            {
                if (tasks_.Count >= TASKS_QUEUE_LENGTH_MAX)
                {
                    return ErrorCode.ResponseTimeOut;
                }
                tasks_.Enqueue(task);
            }

            //Wait for response with timeout of 1.5 seconds
            long deadline = DateTime.Now.AddSeconds(1.500).Ticks;
            while (DateTime.Now.Ticks < deadline)
            {
                Thread.Sleep(1);
                lock (taskResults_)
                {
                    if (taskResults_.Count > 0)
                    {
                        // Takes one result per pass, whether it belongs to this call or not.
                        TaskResult taskResult = taskResults_.Dequeue();
                        // A result for another waiter goes back to the end of the queue only if it
                        // arrived within the last 1.5 seconds. For example, one received 2 seconds
                        // ago is dropped, so results whose waiter has given up do not pile up.
                        if (taskResult.task.Equals(task))
                        {
                            return taskResult.errorCode;
                        }
                        else
                        {
                            //discard the old ones
                            if (taskResult.timeReceived.AddSeconds(1.500).Ticks > DateTime.Now.Ticks)
                                taskResults_.Enqueue(taskResult);
                        }
                    }
                }
            }
            // No matching result arrived before the deadline. The task may still be queued or in
            // flight.
            return ErrorCode.ResponseTimeOut;
        }

        /// <summary>
        /// register stays null unless the read returns Ok.
        /// </summary>
        public ErrorCode readRegister(Register.RegisterAddress regAddr, out Register register)
        {
            register = null;
            List<Register> registers;
            ErrorCode ret = readRegisters(regAddr, 1, out registers);
            if (ret == ErrorCode.Ok)
                register = registers[0];
            return ret;
        }
        /// <summary>
        /// Same enqueue-and-poll scheme as the blocking writeRegisters, but for a Read task of
        /// count registers starting at regAddr. On a matching result it returns that result's error
        /// code and register list.
        /// </summary>
        public ErrorCode readRegisters(Register.RegisterAddress regAddr, int count, out List<Register> registers)
        {
            //Init task
            Task task = new Task();
            task.cmd = Command.Read;
            task.registers = new List<Register>(count);
            // The number of these placeholders and their nofBytes set the length requested in the
            // header, and parseRegisterData later stores the reply into them.
            task.registers.AddRange(Register.getEmptyRegisters(regAddr,count));
            task.responseArrived = new ResponseArrivedHandler(responseArrivedInternal);

            //Add task to queue
            lock (tasks_)
            {
                if (tasks_.Count >= TASKS_QUEUE_LENGTH_MAX)
                {
                    registers = null;
                    return ErrorCode.ResponseTimeOut;
                }
                tasks_.Enqueue(task);
            }

            //Wait for response with timeout of 1.5 seconds
            long deadline = DateTime.Now.AddSeconds(1.500).Ticks;
            while (DateTime.Now.Ticks < deadline)
            {
                Thread.Sleep(1);
                lock (taskResults_)
                {
                    if (taskResults_.Count > 0)
                    {
                        TaskResult taskResult = taskResults_.Dequeue();
                        if (taskResult.task.Equals(task))
                        {
                            //copy contents
                            registers = taskResult.task.registers;
                            // registers now refers to the list created above. The worker filled
                            // its Register objects in place through parseRegisterData, so only the
                            // reference is handed back.
                            return taskResult.errorCode;
                        }
                        else
                        {
                            //discard the old ones
                            if (taskResult.timeReceived.AddSeconds(1.500).Ticks > DateTime.Now.Ticks)
                                taskResults_.Enqueue(taskResult);
                        }
                    }
                }
            }
            // On timeout the out parameter is null, so callers must check the error code before
            // using it.
            registers = null;
            return ErrorCode.ResponseTimeOut;
        }

        /// <summary>
        /// Runs on the worker thread as the callback of every blocking request, and locks the queue
        /// that the waiting callers poll.
        /// </summary>
        private void responseArrivedInternal(TaskResult taskResult)
        {
            lock (taskResults_)
            {
                taskResults_.Enqueue(taskResult);
            }
        }

        /// <summary>
        /// The non-blocking forms return at once. The callback later gets the result on the worker
        /// thread, or gets ResponseTimeOut immediately if the queue is full. Tasks dropped after
        /// exhausted attempts or I/O errors never reach the callback.
        /// </summary>
        public void writeRegister(Register register, ResponseArrivedHandler responseArrived)
        {
            List<Register> registers = new List<Register>(1);
            registers.Add(register);
            writeRegisters(registers, responseArrived);
        }

        public void writeRegisters(List<Register> registers, ResponseArrivedHandler responseArrived)
        {
            Task task = new Task();
            task.cmd = Command.Write;
            task.registers = new List<Register>(registers.Count);
            task.registers.AddRange(registers);
            task.responseArrived = responseArrived;
            lock (tasks_)
            {
                // The full-queue result is delivered on the caller's thread while the tasks_ lock
                // is still held.
                if (tasks_.Count < TASKS_QUEUE_LENGTH_MAX)
                {
                    tasks_.Enqueue(task);
                }
                else if (responseArrived != null) responseArrived.Invoke(new TaskResult { task = task, errorCode = ErrorCode.ResponseTimeOut });
            }
        }

        #endregion Methods for writing to connection

        #region Methods for reading from connection
        public void readRegister(Register.RegisterAddress regAddr, ResponseArrivedHandler responseArrived)
        {
            readRegisters(regAddr, 1, responseArrived);
        }

        /// <summary>
        /// Builds the same Read task as the blocking readRegisters, but leaves the result to the
        /// given callback, whose TaskResult holds the filled registers.
        /// </summary>
        public void readRegisters(Register.RegisterAddress regAddr,int count, ResponseArrivedHandler responseArrived)
        {
            Task task = new Task();
            task.cmd = Command.Read;
            task.registers = new List<Register>(count);
            task.registers.AddRange(Register.getEmptyRegisters(regAddr, count));
            task.responseArrived = responseArrived;
            lock (tasks_)
            {
                if (tasks_.Count < TASKS_QUEUE_LENGTH_MAX)
                {
                    tasks_.Enqueue(task);
                }
                else if (responseArrived != null) responseArrived.Invoke(new TaskResult { task = task, errorCode = ErrorCode.ResponseTimeOut });
            }
        }
        #endregion Methods for reading from connection

        #region Methods for sending misc commands to connection

        /// <summary>
        /// The worker also calls this itself, with a null callback, when aliveMsgInterval has
        /// passed without a sent task; the task carries no registers and no payload.
        /// </summary>
        public void sendAliveMessage(ResponseArrivedHandler responseArrived)
        {
            Task task = new Task();
            task.cmd = Command.AliveMessage;
            task.responseArrived = responseArrived;
            lock (tasks_)
            {
                if (tasks_.Count < TASKS_QUEUE_LENGTH_MAX)
                {
                    tasks_.Enqueue(task);
                }
                else if (responseArrived != null) responseArrived.Invoke(new TaskResult { task = task, errorCode = ErrorCode.ResponseTimeOut });
            }
        }

        /// <summary>
        /// tcpRunFunction gives Reset a single attempt regardless of nofTriesPerTask.
        /// </summary>
        public void sendReset(ResponseArrivedHandler responseArrived)
        {
            Task task = new Task();
            task.cmd = Command.Reset;
            task.responseArrived = responseArrived;
            lock (tasks_)
            {
                if (tasks_.Count < TASKS_QUEUE_LENGTH_MAX)
                {
                    tasks_.Enqueue(task);
                }
                else if (responseArrived != null) responseArrived.Invoke(new TaskResult { task = task, errorCode = ErrorCode.ResponseTimeOut });
            }
        }


        /// <summary>
        /// The three fixed upload methods send sub-command SUB_CMD_SPI_FLASH with headerData 0.
        /// Only FlashGeneric copies headerData into the header, so that zero has no effect.
        /// </summary>
        public void sendCalibrationFile(byte[] data, ResponseArrivedHandler responseArrived)
        {
            sendData(Command.FlashLensCalib, SUB_CMD_SPI_FLASH, 0, data, responseArrived);
        }

        public void sendBootloaderFile(byte[] data, ResponseArrivedHandler responseArrived)
        {
            sendData(Command.FlashBootloader, SUB_CMD_SPI_FLASH, 0, data, responseArrived);
        }
        public void sendApplicationFile(byte[] data, ResponseArrivedHandler responseArrived)
        {
            sendData(Command.FlashApplication, SUB_CMD_SPI_FLASH, 0, data, responseArrived);
        }

        /// <summary>
        /// Uses FlashGeneric, whose header carries headerData big-endian; for example 0x12345678
        /// becomes the bytes 0x12, 0x34, 0x56, 0x78.
        /// </summary>
        public void sendSpecificFile(byte subCmd, UInt32 headerData, byte[] data, ResponseArrivedHandler responseArrived)
        {
            sendData(Command.FlashGeneric, subCmd, headerData, data, responseArrived);
        }
        
        /// <summary>
        /// Keeps the caller's array by reference and sends it unchanged, so its contents at the
        /// moment the worker builds the frame are what goes out. Flash commands get one attempt.
        /// </summary>
        private void sendData(Command cmd, byte subCmd, UInt32 headerData, byte[] data, ResponseArrivedHandler responseArrived)
        {
            Task task = new Task();
            task.cmd = cmd;
            task.subCmd = subCmd;
            task.headerData = headerData;
            task.byteStream = data;
            task.responseArrived = responseArrived;
            lock (tasks_)
            {
                if (tasks_.Count < TASKS_QUEUE_LENGTH_MAX)
                {
                    tasks_.Enqueue(task);
                }
                else if (responseArrived != null) responseArrived.Invoke(new TaskResult { task = task, errorCode = ErrorCode.ResponseTimeOut });
            }
        }


        #endregion Methods for sending misc commands to connection

        #region Build processing headers
        /// <summary>
        /// Turns a task into the bytes to send: it fills the header, picks the payload, computes
        /// both CRCs and writes preamble, 60 header bytes, header CRC and payload into result. task
        /// is a copy, so setting task.byteStream here does not reach the queued task. Example: a
        /// Write of two 2-byte registers gives length 4 and a 68-byte frame.
        /// </summary>
        private TcpHeaderV3 buildHeaderV3(Task task, out List<byte> result)
        {
            TcpHeaderV3 header;
            header = new TcpHeaderV3();

            //fill header
            header.preamble = (PREAMBLE_0 << 8) + PREAMBLE_1;
            header.protocolVersion = TcpProtocolVersion.V3_0;
            header.command = task.cmd;
            header.subCommand = task.subCmd;
            header.errorCode = ErrorCode.Ok;

            //header length and data
            header.flags = 0;
            // The flag asks the receiver to skip its data CRC check, so it is set exactly when
            // this side sends no CRC.
            if (crcMode == CrcMode.NoCrc)
                header.flags |= FLAGS_IGNORE_DATACRC3;
            // The length field is the payload size for writes and uploads. For a Read it is the
            // number of bytes requested, even though a Read sends no payload.
            switch (header.command)
            {
                case (Command.Reset):
                case (Command.AliveMessage):
                    header.length = 0;
                    break;
                case (Command.Read):
                case (Command.Write):
                    header.length = 0;
                    foreach (Register tmpRegister in task.registers)
                        header.length += Convert.ToUInt32(tmpRegister.nofBytes);
                    break;

                case (Command.FlashBootloader):
                case (Command.FlashApplication):
                case (Command.FlashGeneric):
                case (Command.FlashLensCalib):
                    // All four Flash commands use the caller's array length.
                    header.length = (UInt32)task.byteStream.Length;
                    break;
            }

            header.headerData0 = 0;
            header.headerData1 = 0;
            header.headerData2 = 0;
            header.headerData3 = 0;

            //header data
            if (header.command == Command.FlashGeneric)
            {
                // headerData is split most significant byte first.
                header.headerData0 = (byte)(task.headerData >> 24);
                header.headerData1 = (byte)(task.headerData >> 16);
                header.headerData2 = (byte)(task.headerData >> 8);
                header.headerData3 = (byte)(task.headerData);
            }
            else if ((header.command == Command.Read || header.command == Command.Write))
            {
            // The first register's address goes high byte then low byte; for example 0x0123
            // becomes 0x01, 0x23, and the last two data bytes stay zero.
            header.headerData0 = (byte)((int)task.registers[0].regAddr >> 8);
            header.headerData1 = (byte)((int)task.registers[0].regAddr);
            }

            //payload
            switch (header.command)
            {
                case (Command.Write):
                    task.byteStream = new byte[header.length];
                    int count = 0;
                    foreach (Register tmpRegister in task.registers)
                    {
                        // Each register is written big-endian over nofBytes bytes. Example:
                        // nofBytes 2 and raw 0x1234 give shift 8, then byte 0x12, then shift 0 and
                        // byte 0x34.
                        int shift = (tmpRegister.nofBytes - 1) * 8;
                        for (int i = 0; i < tmpRegister.nofBytes; i++)
                        {
                            task.byteStream[count++] = (byte)(tmpRegister.raw >> shift);
                            shift -= 8;
                        }
                    }
                    break;
                case (Command.Reset):
                    task.byteStream = new byte[0];
                    break;
                case (Command.Read):
                case (Command.AliveMessage):
                    task.byteStream = new byte[0];
                    break;
                // The Flash payloads are already in byteStream. FlashLensCalib has no case here
                // and also keeps the caller's array.
                case (Command.FlashBootloader):
                case (Command.FlashApplication):
                case (Command.FlashGeneric):
                    break;
            }

            //data crc32
            header.dataCrc32 = 0;
            // A CRC is computed only for a non-empty payload. Reset, Read and AliveMessage keep a
            // zero data CRC in every mode.
            if (crcMode == CrcMode.Crc32 && task.byteStream.Length > 0)
            {
                Communication.IO.Tools.CRCTool crcTool = new Communication.IO.Tools.CRCTool();
                crcTool.Init(Communication.IO.Tools.CRCTool.CRCCode.CRC32);
                header.dataCrc32 = (UInt32)(crcTool.crctablefast(task.byteStream));
            }
            else if (crcMode == CrcMode.RndCrc && task.byteStream.Length > 0)
            {
                // RndCrc puts a random number in the field instead of a real CRC.
                Random rnd = new Random();
                header.dataCrc32 = (UInt32)rnd.Next();
            }

            //header crc16
            List<Byte> headerData = new List<Byte>();

            // These bytes follow the preamble in wire order, with multi-byte fields big-endian.
            headerData.Add((byte)header.protocolVersion);
            headerData.Add((byte)header.command);
            headerData.Add(header.subCommand);
            headerData.Add((byte)header.errorCode);
            headerData.Add((byte)(header.flags >> 8));
            headerData.Add((byte)(header.flags));
            headerData.Add((byte)(header.length >> 24));
            headerData.Add((byte)(header.length >> 16));
            headerData.Add((byte)(header.length >> 8));
            headerData.Add((byte)(header.length));
            headerData.Add(header.headerData0);
            headerData.Add(header.headerData1);
            headerData.Add(header.headerData2);
            headerData.Add(header.headerData3);
            // The 42 zero bytes keep the header at 64 bytes. The parser below skips the same 42.
            for (int i = 0; i < 42; i++) headerData.Add(0);
            headerData.Add((byte)(header.dataCrc32 >> 24));
            headerData.Add((byte)(header.dataCrc32 >> 16));
            headerData.Add((byte)(header.dataCrc32 >> 8));
            headerData.Add((byte)(header.dataCrc32));
            header.headerCrc16 = 0;
            Communication.IO.Tools.CRCTool crcTool16 = new Communication.IO.Tools.CRCTool();
            crcTool16.Init(Communication.IO.Tools.CRCTool.CRCCode.CRC16);
            // The header CRC covers the 60 bytes of headerData: offset 0 and length 60 here. The
            // receive side checks the same span with offset 2 in the full 64-byte buffer, just
            // after the preamble.
            header.headerCrc16 = (UInt16)(crcTool16.crctable16(headerData.ToArray(), 0, 60));

            //return result=header+data
            result = new List<Byte>();
            // Frame layout: 2 preamble bytes, 60 header bytes, 2 header CRC bytes, then the
            // payload.
            result.Add((byte)(header.preamble >> 8));
            result.Add((byte)(header.preamble));
            foreach (byte tmpByte in headerData)
                result.Add(tmpByte);
            result.Add((byte)(header.headerCrc16 >> 8));
            result.Add((byte)(header.headerCrc16));
            foreach (byte tmpByte in task.byteStream)
                result.Add(tmpByte);
            return header;
        }

        /// <summary>
        /// Reads a 64-byte reply header in the same field order and byte order the sender uses. It
        /// checks nothing; the caller verifies headerCrc16. Example: length bytes 00 00 01 00 give
        /// 256.
        /// </summary>
        private TcpHeaderV3 buildHeaderV3(byte[] buffer)
        {
            int index = 0;

            TcpHeaderV3 result = new TcpHeaderV3();

            //PREAMBLE protocol version
            result.preamble = (UInt16)(buffer[index] << 8 | buffer[index + 1]);
            index += 2;
            result.protocolVersion = (TcpProtocolVersion)buffer[index++];
            result.command = (Command)buffer[index++];
            result.subCommand = buffer[index++];
            // One byte only, so the parsed error code ranges from 0 to 0xFF.
            result.errorCode = (ErrorCode)buffer[index++];
            result.flags = (UInt16)(buffer[index] << 8 | buffer[index + 1]);
            index += 2;
            result.length = (UInt32)(buffer[index] << 24 | buffer[index + 1] << 16 | buffer[index + 2] << 8 | buffer[index + 3]);
            index += 4;
            result.headerData0 = buffer[index++];
            result.headerData1 = buffer[index++];
            result.headerData2 = buffer[index++];
            result.headerData3 = buffer[index++];
            // Skips the 42 zero bytes that the sender places between headerData3 and the data CRC.
            index += 42;
            result.dataCrc32 = (UInt32)(buffer[index] << 24 | buffer[index + 1] << 16 | buffer[index + 2] << 8 | buffer[index + 3]);
            index += 4;
            result.headerCrc16 = (UInt16)(buffer[index] << 8 | buffer[index + 1]);
            index += 2;
            return result;
        }
        #endregion Build processing headers

        #region Parse processing header
        /// <summary>
        /// Splits the reply across the task's registers in order, nofBytes big-endian bytes each.
        /// Example: registers of 2 and 1 bytes and data 12 34 56 give 0x1234 and 0x56. Tasks
        /// without registers (Reset, AliveMessage, Flash) leave the data unused.
        /// </summary>
        private void parseRegisterData(byte[] data, ref TaskResult taskResult)
        {
            int count = 0;
            if (taskResult.task.registers != null)
            {
                foreach (Register register in taskResult.task.registers)
                {
                    UInt64 value = 0;
                    for (int i = 0; i < register.nofBytes; i++)
                    {
                        // Bytes past the end of data are counted but not shifted in. A short reply
                        // therefore gives values built only from the bytes present, and later
                        // registers get 0.
                        if (count < data.Length)
                        {
                            value <<= 8;
                            value |= data[count];
                        }
                        count++;
                    }
                    register.raw = value;
                }
            }
        }
        #endregion Parse processing header

        #region TCP
        /// <summary>
        /// Worker loop. Each pass checks the idle disconnect and the alive timer, takes at most one
        /// task, and keeps retrying it until it succeeds, fails with a reported error, or is
        /// dropped. The loop ends only on ThreadAbortException or an exception other than
        /// IOException, which is reported as fatal; after that nothing dequeues tasks.
        /// </summary>
        private void tcpRunFunction()
        {
            try
            {
                // task survives passes of the inner loop, so retries resend the same request.
                // taskTry restarts at zero only when a new task is dequeued.
                Task? task = null;
                int taskTry = 0;
                // Both timers restart only when a task is sent while connected.
                long ticTimeout = DateTime.Now.Ticks;
                long ticAlive = DateTime.Now.Ticks;
                while (true)
                {
                    if (connectionTimeout >= 0)
                    {
                        // Example: connectionTimeout 10 disconnects once 10 seconds have passed
                        // since the last sent task.
                        if (DateTime.Now.AddSeconds(-connectionTimeout).Ticks > ticTimeout)
                        {
                            if (connected)
                            {
                                disconnect();
                            }
                        }
                    }
                    //Send alive message
                    if (aliveMsgInterval > 0 && connected)
                    {
                        // The queued alive message restarts ticAlive when it is sent. Until then
                        // each pass finds the interval still expired.
                        if (DateTime.Now.AddSeconds(-aliveMsgInterval).Ticks > ticAlive)
                        {
                            sendAliveMessage(null);
                        }
                    }

                    //Grab the next task (if any)
                    lock (tasks_)
                    {
                        // Only one task is taken per pass. It is processed to the end before the
                        // next one is dequeued.
                        if (tasks_.Count > 0)
                        {
                            task = tasks_.Dequeue();
                            taskTry = 0;
                        }
                    }
                    if (task == null)
                    {
                        // With nothing to do, the loop polls every 50 ms.
                        Thread.Sleep(50);
                    }

                    //Sending or responding
                    while (task != null)
                    {
                        try
                        {
                            taskTry++;
                            // With nofTriesPerTask 3, attempts 1 to 3 run and the fourth pass
                            // drops the task. Reset and Flash commands are dropped on their second
                            // pass. Neither drop calls the task's callback.
                            if ((taskTry > nofTriesPerTask))
                            {
                                if (InfoEvent != null) InfoEvent("Aborted task: " + task.Value.cmd + " (after " + (taskTry - 1) + " attempts)", null);
                                task = null;
                                break;
                            }
                            else if ((taskTry > 1) && ((task.Value.cmd == Command.Reset) ||
                                                        (task.Value.cmd == Command.FlashBootloader) ||
                                                        (task.Value.cmd == Command.FlashApplication) ||
                                                        (task.Value.cmd == Command.FlashGeneric) ||
                                                        (task.Value.cmd == Command.FlashLensCalib)))
                            {
                                if (InfoEvent != null) InfoEvent("Aborted task: " + task.Value.cmd + " (after " + (taskTry - 1) + " attempts)", null);
                                task = null;
                                break;
                            }
                            if (InfoEvent != null)
                            {
                                if (task.Value.cmd != Command.AliveMessage)
                                {
                                    if (taskTry == 1)
                                    {
                                        InfoEvent("Processing task: " + task.Value.cmd, null);
                                    }
                                    else
                                    {
                                        InfoEvent("Processing task: " + task.Value.cmd + " (attempt " + taskTry + ")", null);
                                    }
                                }
                            }
                            // If connecting fails, nothing is sent, the pass still counts as an
                            // attempt, and the loop tries again at once.
                            if (!connected)
                            {
                                connect();
                            }
                            if (connected)
                            {
                                // Reaching the send restarts both the idle-disconnect and the
                                // alive timers.
                                ticTimeout = ticAlive = DateTime.Now.Ticks;
                                List<byte> wbuffer = new List<byte>();

                                //Calculate timeouts from the package size
                                Byte[] tcpStreamReadBuffer = new Byte[0];

                                int byte_read_length = 0;
                                TcpHeaderV3 header;
                                header = buildHeaderV3(task.Value, out wbuffer);

                                // The timeout grows with frame size in milliseconds. A 64-byte
                                // frame gets 64/5+1000 = 1012 ms and a 100,000-byte frame 21,000
                                // ms. It is set on the stream, the client and the socket.
                                int timeout = wbuffer.Count / 5 + 1000;
                                tcpStream_.ReadTimeout = timeout;
                                tcpStream_.WriteTimeout = timeout;
                                tcpClient_.ReceiveTimeout = timeout;
                                tcpClient_.SendTimeout = timeout;
                                tcpClient_.Client.ReceiveTimeout = timeout;
                                tcpClient_.Client.SendTimeout = timeout;
                                tcpStream_.Write(wbuffer.ToArray(), 0, wbuffer.Count);
                                // This waits after large writes. For a 10,000-byte frame the step
                                // is 1000 and i runs 1024 to 9024, so there are 9 sleeps, 4.5 s in
                                // all. Frames under 1024 bytes do not wait.
                                for (int i = 1024; i <= wbuffer.Count; i += (wbuffer.Count / 10))
                                {
                                    Thread.Sleep(500);
                                }
                                // A two-byte sliding window seeded with zeros, so the scan starts
                                // out not matching the preamble.
                                List<byte> rbufferFlex = new List<byte>();
                                int empty_read_count = 0;
                                rbufferFlex.Add(0);
                                rbufferFlex.Add(0);
                                // Each pass drops the oldest byte and appends one newly read byte.
                                // Bytes before the preamble, such as leftovers of an earlier
                                // reply, are skipped.
                                while (tcpClient_.Connected &&
                                      ((rbufferFlex[0] != PREAMBLE_0) || (rbufferFlex[1] != PREAMBLE_1)))
                                {
                                    rbufferFlex.RemoveAt(0);

                                    // ReadByte returns -1 at end of stream, while a read timeout
                                    // throws IOException, which the catch below handles. After 200
                                    // empty reads with 100 ms sleeps, about 20 s, the scan gives
                                    // up. -1 is stored in the window as 0xFF.
                                    int res = tcpStream_.ReadByte();
                                    if (res == -1)
                                    {
                                        empty_read_count += 1;
                                        if (empty_read_count > 200)
                                        {
                                            throw new System.IO.IOException("Timeout: nothing to read");
                                        }
                                        Thread.Sleep(100);
                                    }
                                    rbufferFlex.Add((byte)res);
                                }

                                // Once the preamble is found, the rest of the reply is read with
                                // 300 ms timeouts.
                                tcpStream_.ReadTimeout = 300;
                                tcpStream_.WriteTimeout = 300;
                                tcpClient_.ReceiveTimeout = 300;
                                tcpClient_.SendTimeout = 300;
                                tcpClient_.Client.ReceiveTimeout = 300;
                                tcpClient_.Client.SendTimeout = 300;

                                // The version byte joins the window, which now holds the first 3
                                // header bytes.
                                TcpProtocolVersion rcvVersion = (TcpProtocolVersion)tcpStream_.ReadByte();
                                rbufferFlex.Add((byte)rcvVersion);
                                switch (rcvVersion)
                                {
                                    case (TcpProtocolVersion.V3_0):
                                        {
                                            //read header
                                            int header_byte_count = HEADER_SIZE_V3;
                                            tcpStreamReadBuffer = new byte[header_byte_count];
                                            // The rest of the header is read in a loop because
                                            // Read may return fewer bytes than asked; 0 means the
                                            // peer closed.
                                            Array.Copy(rbufferFlex.ToArray(), tcpStreamReadBuffer, 3);
                                            byte_read_length = 3;
                                            while (byte_read_length < header_byte_count)
                                            {
                                                int read = tcpStream_.Read(tcpStreamReadBuffer, byte_read_length, header_byte_count - byte_read_length);
                                                if (read <= 0)
                                                {
                                                    throw new System.IO.IOException("Connection closed while reading response header");
                                                }
                                                byte_read_length += read;
                                            }

                                            TaskResult taskResult = new TaskResult();
                                            taskResult.timeReceived = DateTime.Now;
                                            taskResult.task = task.Value;
                                            byte[] data_ReceivedByte = new byte[0];

                                            // The 64-byte buffer is parsed here. The reply's
                                            // length, error and CRC fields replace the ones built
                                            // for the request.
                                            header = buildHeaderV3(tcpStreamReadBuffer);

                                            //Validate header crc16
                                            CRCTool crcTool16 = new CRCTool();
                                            crcTool16.Init(CRCTool.CRCCode.CRC16);
                                            // Checks the same 60-byte span the sender protected,
                                            // starting after the two preamble bytes.
                                            UInt16 crc16 = (UInt16)crcTool16.crctable16(tcpStreamReadBuffer.ToArray(), 2, 60);
                                            // A header CRC mismatch goes to the callback as
                                            // ResponseHeaderCrcErr. The task ends without a retry.
                                            if (header.headerCrc16 != crc16)
                                            {

                                                taskResult.errorCode = ErrorCode.ResponseHeaderCrcErr;
                                                if (InfoEvent != null) InfoEvent("Failed " + task.Value.cmd + ": " + taskResult.errorCode.ToString(), null);
                                                if (task.Value.responseArrived != null) task.Value.responseArrived.Invoke(taskResult);
                                                task = null;
                                            }
                                            else if (header.errorCode != ErrorCode.Ok)
                                            {
                                                // An error code reported by the device also ends the
                                                // task without a retry.
                                                taskResult.errorCode = header.errorCode;
                                                if (InfoEvent != null) InfoEvent("Failed " + task.Value.cmd + ": " + taskResult.errorCode.ToString(), null);
                                                if (task.Value.responseArrived != null) task.Value.responseArrived.Invoke(taskResult);
                                                task = null;
                                            }
                                            //Read response
                                            else
                                            {
                                                if (header.length > 0)
                                                {
                                                    //Read the payload in chunks so memory grows only with the data actually received
                                                    using (MemoryStream dataStream = new MemoryStream())
                                                    {
                                                        byte[] chunk = new byte[8192];
                                                        long remaining = header.length;
                                                        while (remaining > 0)
                                                        {
                                                            // Math.Min keeps each read within the remaining
                                                            // count. For length 20,000 the reads are at most
                                                            // 8192, 8192 and 3616 bytes.
                                                            int read = tcpStream_.Read(chunk, 0, (int)Math.Min(chunk.Length, remaining));
                                                            if (read <= 0)
                                                            {
                                                                throw new System.IO.IOException("Connection closed while reading response data");
                                                            }
                                                            dataStream.Write(chunk, 0, read);
                                                            remaining -= read;
                                                        }
                                                        data_ReceivedByte = dataStream.ToArray();
                                                    }

                                                    // Whether to check the data CRC follows the reply's
                                                    // own flag, not the local crcMode.
                                                    if ((header.flags & FLAGS_IGNORE_DATACRC3) == 0)
                                                    {
                                                        //Validate data crc32
                                                        CRCTool crcTool32 = new CRCTool();
                                                        crcTool32.Init(CRCTool.CRCCode.CRC32);

                                                        UInt32 crc32 = (UInt32)crcTool32.crctablefast(data_ReceivedByte);
                                                        if (header.dataCrc32 != crc32)
                                                        {
                                                            taskResult.errorCode = ErrorCode.ResponseDataCrcErr;
                                                            if (InfoEvent != null) InfoEvent("Failed: " + task.Value.cmd + " (" + taskResult.errorCode.ToString() + ")", null);
                                                            if (task.Value.responseArrived != null) task.Value.responseArrived.Invoke(taskResult);
                                                            task = null;
                                                            // This break leaves the switch and skips the success
                                                            // path; the null task then ends the retry loop.
                                                            break;
                                                        }
                                                    }

                                                    //Put the response in the corresponding parameter field
                                                    parseRegisterData(data_ReceivedByte, ref taskResult);
                                                }

                                                // A reply without payload still counts as success,
                                                // which is how Write, Reset, AliveMessage and Flash
                                                // tasks complete.
                                                taskResult.errorCode = ErrorCode.Ok;
                                                if (InfoEvent != null)
                                                {
                                                    if (task.Value.cmd != Command.AliveMessage)
                                                    {
                                                        InfoEvent("Success: " + task.Value.cmd, null);
                                                    }
                                                }
                                                // The callback gets the copy of the task whose
                                                // registers were filled above.
                                                if (task.Value.responseArrived != null) task.Value.responseArrived.Invoke(taskResult);
                                                task = null;
                                            }
                                            break;
                                        }
                                    // An unknown version drops the task without calling its
                                    // callback. The rest of that reply is left in the stream, and
                                    // the next scan skips it while it looks for the preamble.
                                    default:
                                        if (InfoEvent != null) InfoEvent("Received wrong protocol version: " + task.Value.cmd, null);
                                        task = null;
                                        break;
                                }
                            }
                        }
                        catch (System.IO.IOException ex)
                        {
                            // The task is kept for another pass unless taskTry has reached
                            // nofTriesPerTask. Disconnecting forces a fresh connection on the next
                            // attempt, and a dropped task never reaches its callback.
                            if (InfoEvent != null) InfoEvent("Error processing: " + task.Value.cmd + " (after " + taskTry + " attempts)", ex);
                            if (taskTry >= nofTriesPerTask)
                            {
                                if (InfoEvent != null) InfoEvent("Aborted task: " + task.Value.cmd, null);
                                task = null;
                            }
                            disconnect();
                        }
                    }
                }
            }
            catch (ThreadAbortException)
            {

            }
            catch (Exception ex)
            {
                // Any other exception ends the worker thread for good. Tasks queued after that
                // stay in tasks_, and blocking calls time out.
                if (InfoEvent != null) InfoEvent("Fatal Error!!! " + typeof(Exception).ToString() + Environment.NewLine + ex.StackTrace, ex);
            }
            
        }
        #endregion TCP
    }
}
