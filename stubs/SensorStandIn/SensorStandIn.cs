// Stand-in for the Time-of-Flight sensor, a device that cannot be had: a plain simulation that lets
// ElneTro.ElneTro (frame stream) and FenvoNo.FenvoNo (control protocol) run. It speaks the protocols
// those classes parse and build (see the project's agreed wire-protocols notes):
// - streams frames (header v3 with CRC16, 16-bit pixels) of a synthetic scene, a ball in front of a wall,
//   in the image mode of its ImageDataFormat register at its Framerate register, as UDP packets (with CRC32)
//   to one address and to every client of its TCP data port;
// - serves the control protocol V3 on TCP with a register map in memory at FenvoNo.Register's addresses:
//   Read, Write, Reset, the Flash commands and Alive, checking the header CRC16 and, unless the flags say
//   otherwise, the payload CRC32, and answering FenvoNo's error codes.
// Start: mono SensorStandIn.exe [-ip 127.0.0.1] [-control 10001] [-data 10002] [-udp 127.0.0.1:10002|none]
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Communication.IO.Tools;

namespace SensorStandIn
{
    public class Sensor
    {
        public const int X_RES = 160;
        public const int Y_RES = 120;
        private const int UDP_FRAGMENT_SIZE = 1400;
        private const int NOF_REGISTERS = 592;          // FenvoNo.Register's addresses 0..591

        // Register addresses (FenvoNo.Register.RegisterAddress)
        private const int REG_MODE0 = 1, REG_IMAGE_DATA_FORMAT = 4, REG_INTEGRATION_TIME = 5, REG_DEVICE_TYPE = 6,
            REG_FIRMWARE_INFO = 8, REG_MODULATION_FREQUENCY = 9, REG_FRAMERATE = 10, REG_SERIAL_NR_LOW = 12,
            REG_FRAME_COUNTER = 14, REG_LED_TEMP = 27, REG_MAIN_TEMP = 28,
            REG_FILE_SIZE_LOW = 466, REG_FILE_FLASH_START_ADDR_LOW = 468, REG_FILE_CRC_LOW = 470;

        // Control commands (FenvoNo.Command) and error codes (FenvoNo.ErrorCode)
        private const byte CMD_READ = 0x03, CMD_WRITE = 0x04, CMD_RESET = 0x07, CMD_FLASH_BOOTLOADER = 0x0B,
            CMD_FLASH_APPLICATION = 0x0C, CMD_FLASH_GENERIC = 0x0D, CMD_FLASH_LENS_CALIB = 0x15, CMD_ALIVE = 0xFE;
        private const byte ERR_ILLEGAL_WRITE = 0x0F, ERR_REGISTER_END_REACHED = 0x11, ERR_HEADER_CRC16 = 0xFB,
            ERR_DATA_CRC32 = 0xFC, ERR_INVALID_LENGTH_EQ0 = 0xFD, ERR_UNKNOWN_COMMAND = 0xFF;

        // Channels of each simulated image mode (ElneTro.ImgMode): D distance, A amplitude, C confidence, X Y Z
        private static readonly Dictionary<int, string> modeChannels_ = new Dictionary<int, string>
        {
            { 0, "DA" }, { 1, "DAC" }, { 3, "XYZ" }, { 4, "XYZA" }, { 9, "DXYZ" }, { 10, "XA" }, { 12, "D" }
        };

        private readonly ushort[] registers_ = new ushort[NOF_REGISTERS];
        private readonly Stopwatch clock_ = Stopwatch.StartNew();
        private ushort frameCounter_;
        private volatile bool running_;
        private TcpListener controlListener_;
        private TcpListener dataListener_;
        private UdpClient udpClient_;
        private IPEndPoint udpEndPoint_;
        private readonly List<TcpClient> controlClients_ = new List<TcpClient>();
        private readonly List<TcpClient> dataClients_ = new List<TcpClient>();

        public bool verbose { get; set; }

        public Sensor()
        {
            reset();
        }

        public static void Main(string[] args)
        {
            Sensor sensor = start(args);
            sensor.verbose = true;
            Console.WriteLine("Sensor stand-in running: control tcp " + sensor.controlListener_.LocalEndpoint + ", data tcp "
                + sensor.dataListener_.LocalEndpoint + ", udp stream to " + (sensor.udpEndPoint_ == null ? "none" : sensor.udpEndPoint_.ToString()));
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>
        /// Opens the ports given on the command line (-ip, -control, -data, -udp) and starts streaming
        /// </summary>
        public static Sensor start(string[] args)
        {
            IPAddress ip = IPAddress.Loopback;
            int controlPort = 10001, dataPort = 10002;
            string udp = "127.0.0.1:10002";
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "-ip": ip = IPAddress.Parse(args[i + 1]); break;
                    case "-control": controlPort = int.Parse(args[i + 1]); break;
                    case "-data": dataPort = int.Parse(args[i + 1]); break;
                    case "-udp": udp = args[i + 1]; break;
                    default: throw new ArgumentException("Unknown option " + args[i]);
                }
            }

            Sensor sensor = new Sensor();
            sensor.controlListener_ = listen(ip, controlPort);
            sensor.dataListener_ = listen(ip, dataPort);
            if (udp != "none")
            {
                string[] parts = udp.Split(':');
                sensor.udpEndPoint_ = new IPEndPoint(IPAddress.Parse(parts[0]), int.Parse(parts[1]));
                sensor.udpClient_ = new UdpClient();
            }
            sensor.running_ = true;
            sensor.run(() => sensor.accept(sensor.controlListener_, sensor.controlClients_, true));
            sensor.run(() => sensor.accept(sensor.dataListener_, sensor.dataClients_, false));
            sensor.run(sensor.stream);
            return sensor;
        }

        public void stop()
        {
            running_ = false;
            controlListener_.Stop();
            dataListener_.Stop();
            foreach (List<TcpClient> clients in new[] { controlClients_, dataClients_ })
            {
                lock (clients)
                {
                    foreach (TcpClient client in clients)
                        client.Close();
                    clients.Clear();
                }
            }
            if (udpClient_ != null)
                udpClient_.Close();
        }

        /// <summary>
        /// Sets the register map to its power-on values
        /// </summary>
        private void reset()
        {
            lock (registers_)
            {
                Array.Clear(registers_, 0, registers_.Length);
                registers_[REG_INTEGRATION_TIME] = 1000;                    // us
                registers_[REG_DEVICE_TYPE] = 0xA9C1;                       // Sentis-ToF-M100
                registers_[REG_FIRMWARE_INFO] = (2 << 11) | (1 << 6) | 3;   // 2.1.3
                registers_[REG_MODULATION_FREQUENCY] = 2000;                // 10 kHz
                registers_[REG_FRAMERATE] = 25;                             // frames per second
                registers_[REG_SERIAL_NR_LOW] = 1234;
                registers_[REG_LED_TEMP] = 3500;                            // 0.01 degrees C
                registers_[REG_MAIN_TEMP] = 4200;
            }
        }

        #region Frame stream

        /// <summary>
        /// The next frame, 64-byte header and pixels, as the registers say; null while Mode0 sets Sleep or PowerDown
        /// </summary>
        public byte[] nextFrame()
        {
            ushort[] regs;
            lock (registers_)
            {
                if ((registers_[REG_MODE0] & 0x0C) != 0)
                    return null;
                registers_[REG_FRAME_COUNTER] = ++frameCounter_;
                regs = (ushort[])registers_.Clone();
            }
            int mode = (regs[REG_IMAGE_DATA_FORMAT] >> 3) & 0xFF;
            string channels = modeChannels_[mode];
            int nofPixels = X_RES * Y_RES;
            byte[] frame = new byte[64 + 2 * nofPixels * channels.Length];

            frame[0] = 0xFF;
            frame[1] = 0xFF;
            setUInt16(frame, 2, 3);
            setUInt16(frame, 4, X_RES);
            setUInt16(frame, 6, Y_RES);
            frame[8] = (byte)channels.Length;
            frame[9] = 2;
            setUInt16(frame, 10, (ushort)(mode << 3));
            setUInt32(frame, 12, (uint)(clock_.Elapsed.Ticks / 10));
            setUInt16(frame, 16, regs[REG_FRAME_COUNTER]);
            frame[26] = (byte)((short)regs[REG_MAIN_TEMP] / 100 + 50);
            frame[27] = (byte)((short)regs[REG_LED_TEMP] / 100 + 50);
            setUInt16(frame, 28, regs[REG_FIRMWARE_INFO]);
            if (crc16(frame) == 0xFFFF)
                frame[20] = 1;                                              // 0xFFFF is taken as a missing CRC
            setUInt16(frame, 62, crc16(frame));

            // A ball of radius 400 mm 1500 mm ahead, in front of a wall 2500 mm ahead; focal length 100 pixels.
            // Distance wraps at the unambiguous range of the modulation frequency, amplitude grows with the integration time.
            double range = 14989622.9 / Math.Max(1, (int)regs[REG_MODULATION_FREQUENCY]);
            for (int p = 0; p < nofPixels; p++)
            {
                double dy = (p % X_RES - X_RES / 2) / 100.0;
                double dz = (Y_RES / 2 - p / X_RES) / 100.0;
                double norm = Math.Sqrt(1 + dy * dy + dz * dz);
                double b = 1500 / norm;
                double c = b * b - 1500 * 1500 + 400 * 400;
                double distance = c >= 0 ? b - Math.Sqrt(c) : 2500 * norm;
                double amplitude = regs[REG_INTEGRATION_TIME] * 2.5e6 / (distance * distance);
                int noise = (regs[REG_FRAME_COUNTER] * 31 + p * 17) % 7 - 3;
                for (int ch = 0; ch < channels.Length; ch++)
                {
                    double value;
                    switch (channels[ch])
                    {
                        case 'D': value = distance % range; break;
                        case 'A': value = Math.Min(amplitude, 60000); break;
                        case 'C': value = Math.Min(amplitude / 10, 100); break;
                        case 'X': value = distance / norm; break;
                        case 'Y': value = distance * dy / norm; break;
                        default: value = distance * dz / norm; break;
                    }
                    ushort pixel = (ushort)(int)Math.Round(value + noise);
                    frame[64 + 2 * (ch * nofPixels + p)] = (byte)pixel;
                    frame[65 + 2 * (ch * nofPixels + p)] = (byte)(pixel >> 8);
                }
            }
            return frame;
        }

        /// <summary>
        /// Splits a frame into UDP packets: 32-byte packet header with CRC32, then a fragment of the frame
        /// </summary>
        public static List<byte[]> udpPackets(ushort frameId, byte[] frame)
        {
            List<byte[]> packets = new List<byte[]>();
            for (int offset = 0, number = 0; offset < frame.Length; offset += UDP_FRAGMENT_SIZE, number++)
            {
                int size = Math.Min(UDP_FRAGMENT_SIZE, frame.Length - offset);
                byte[] packet = new byte[32 + size];
                setUInt16(packet, 0, 1);
                setUInt16(packet, 2, frameId);
                setUInt16(packet, 4, (ushort)number);
                setUInt32(packet, 8, (uint)frame.Length);
                Array.Copy(frame, offset, packet, 32, size);
                setUInt32(packet, 12, crc32(packet));
                packets.Add(packet);
            }
            return packets;
        }

        private void stream()
        {
            long next = clock_.Elapsed.Ticks;
            while (running_)
            {
                int framerate;
                lock (registers_)
                    framerate = Math.Max(1, (int)registers_[REG_FRAMERATE]);
                next += TimeSpan.TicksPerSecond / framerate;
                long wait = next - clock_.Elapsed.Ticks;
                if (wait > 0)
                    Thread.Sleep(TimeSpan.FromTicks(wait));
                else
                    next = clock_.Elapsed.Ticks;

                byte[] frame = nextFrame();
                if (frame == null)
                    continue;
                if (udpClient_ != null)
                {
                    foreach (byte[] packet in udpPackets(getUInt16(frame, 16), frame))
                    {
                        try { udpClient_.Send(packet, packet.Length, udpEndPoint_); }
                        catch (SocketException) { }
                    }
                }
                lock (dataClients_)
                {
                    for (int i = dataClients_.Count - 1; i >= 0; i--)
                    {
                        try
                        {
                            dataClients_[i].GetStream().Write(frame, 0, frame.Length);
                        }
                        catch (Exception)
                        {
                            dataClients_[i].Close();
                            dataClients_.RemoveAt(i);
                        }
                    }
                }
            }
        }

        #endregion Frame stream

        #region Control protocol

        private void serveControl(TcpClient client)
        {
            try
            {
                NetworkStream stream = client.GetStream();
                while (running_)
                {
                    byte[] header = new byte[64];
                    int previous = 0, current = 0;
                    while (previous != 0xA1 || current != 0xEC)
                    {
                        previous = current;
                        current = stream.ReadByte();
                        if (current < 0)
                            return;
                    }
                    header[0] = 0xA1;
                    header[1] = 0xEC;
                    readFully(stream, header, 2);
                    // a Read announces the length of its answer and sends no payload; a broken header's length is not trusted
                    bool headerOk = crc16(header) == getUInt16(header, 62);
                    byte[] payload = new byte[headerOk && header[3] != CMD_READ ? getUInt32(header, 8) : 0];
                    readFully(stream, payload, 0);
                    byte[] response = answer(header, payload);
                    stream.Write(response, 0, response.Length);
                }
            }
            catch (IOException) { }
            catch (ObjectDisposedException) { }
            finally
            {
                lock (controlClients_)
                    controlClients_.Remove(client);
                client.Close();
            }
        }

        /// <summary>
        /// Carries out one control request (64-byte header and payload) and returns the response
        /// </summary>
        public byte[] answer(byte[] request, byte[] payload)
        {
            byte command = request[3];
            int address = getUInt16(request, 12);
            byte status = 0;
            byte[] data = new byte[0];
            lock (registers_)
            {
                if (crc16(request) != getUInt16(request, 62))
                    status = ERR_HEADER_CRC16;
                else if ((getUInt16(request, 6) & 1) == 0 && payload.Length > 0 && crc32(payload) != getUInt32(request, 58))
                    status = ERR_DATA_CRC32;
                else if (request[2] != 3)
                    status = ERR_UNKNOWN_COMMAND;
                else
                {
                    switch (command)
                    {
                        case CMD_READ:
                            int count = (int)getUInt32(request, 8) / 2;
                            if (address + count > NOF_REGISTERS)
                            {
                                status = ERR_REGISTER_END_REACHED;
                                break;
                            }
                            data = new byte[2 * count];
                            for (int i = 0; i < count; i++)
                                setUInt16(data, 2 * i, registers_[address + i]);
                            break;
                        case CMD_WRITE:
                            status = writeRegisters(address, payload);
                            break;
                        case CMD_RESET:
                            reset();
                            break;
                        case CMD_FLASH_BOOTLOADER:
                        case CMD_FLASH_APPLICATION:
                        case CMD_FLASH_GENERIC:
                        case CMD_FLASH_LENS_CALIB:
                            if (payload.Length == 0)
                            {
                                status = ERR_INVALID_LENGTH_EQ0;
                                break;
                            }
                            // the flash is not kept; the file registers tell what was written where
                            setRegisterPair(REG_FILE_SIZE_LOW, (uint)payload.Length);
                            setRegisterPair(REG_FILE_CRC_LOW, crc32(payload));
                            setRegisterPair(REG_FILE_FLASH_START_ADDR_LOW, command == CMD_FLASH_GENERIC ? getUInt32(request, 12) : 0);
                            break;
                        case CMD_ALIVE:
                            break;
                        default:
                            status = ERR_UNKNOWN_COMMAND;
                            break;
                    }
                }
            }
            if (verbose)
                Console.WriteLine("control: command 0x" + command.ToString("X2") + " address " + address + " length "
                    + getUInt32(request, 8) + " -> status 0x" + status.ToString("X2"));

            byte[] response = new byte[64 + data.Length];
            response[0] = 0xA1;
            response[1] = 0xEC;
            response[2] = 3;
            response[3] = command;
            response[4] = request[4];
            response[5] = status;
            setUInt32(response, 8, (uint)data.Length);
            Array.Copy(request, 12, response, 12, 4);
            if (data.Length > 0)
                setUInt32(response, 58, crc32(data));
            setUInt16(response, 62, crc16(response));
            Array.Copy(data, 0, response, 64, data.Length);
            return response;
        }

        private byte writeRegisters(int address, byte[] payload)
        {
            int count = payload.Length / 2;
            if (address + count > NOF_REGISTERS)
                return ERR_REGISTER_END_REACHED;
            for (int i = 0; i < count; i++)
            {
                if (address + i == REG_IMAGE_DATA_FORMAT && !modeChannels_.ContainsKey((getUInt16(payload, 2 * i) >> 3) & 0xFF))
                    return ERR_ILLEGAL_WRITE;                               // an image mode the stand-in does not simulate
            }
            for (int i = 0; i < count; i++)
                registers_[address + i] = getUInt16(payload, 2 * i);
            return 0;
        }

        private void setRegisterPair(int lowAddress, uint value)
        {
            registers_[lowAddress] = (ushort)value;
            registers_[lowAddress + 1] = (ushort)(value >> 16);
        }

        #endregion Control protocol

        #region Helpers

        private static TcpListener listen(IPAddress ip, int port)
        {
            TcpListener listener = new TcpListener(ip, port);
            listener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            listener.Start();
            return listener;
        }

        private void accept(TcpListener listener, List<TcpClient> clients, bool control)
        {
            while (running_)
            {
                TcpClient client = listener.AcceptTcpClient();
                client.NoDelay = true;
                client.SendTimeout = 1000;
                lock (clients)
                    clients.Add(client);
                if (verbose)
                    Console.WriteLine((control ? "control" : "data") + " client connected: " + client.Client.RemoteEndPoint);
                if (control)
                    run(() => serveControl(client));
            }
        }

        private void run(ThreadStart function)
        {
            Thread thread = new Thread(() =>
            {
                try
                {
                    function();
                }
                catch (Exception e)
                {
                    if (running_)
                        Console.Error.WriteLine("Sensor stand-in: " + e.Message);
                }
            });
            thread.IsBackground = true;
            thread.Start();
        }

        private static void readFully(Stream stream, byte[] buffer, int offset)
        {
            while (offset < buffer.Length)
            {
                int read = stream.Read(buffer, offset, buffer.Length - offset);
                if (read <= 0)
                    throw new IOException("Connection closed");
                offset += read;
            }
        }

        private static ushort crc16(byte[] header)
        {
            return new CRCTool().crctable16(header, 2, 60);
        }

        private static uint crc32(byte[] data)
        {
            CRCTool crcTool = new CRCTool();
            crcTool.Init(CRCTool.CRCCode.CRC32);
            return (uint)crcTool.crctablefast(data);
        }

        private static ushort getUInt16(byte[] data, int offset)
        {
            return (ushort)(data[offset] << 8 | data[offset + 1]);
        }

        private static uint getUInt32(byte[] data, int offset)
        {
            return (uint)(data[offset] << 24 | data[offset + 1] << 16 | data[offset + 2] << 8 | data[offset + 3]);
        }

        private static void setUInt16(byte[] data, int offset, int value)
        {
            data[offset] = (byte)(value >> 8);
            data[offset + 1] = (byte)value;
        }

        private static void setUInt32(byte[] data, int offset, uint value)
        {
            setUInt16(data, offset, (int)(value >> 16));
            setUInt16(data, offset + 2, (int)value);
        }

        #endregion Helpers
    }
}
