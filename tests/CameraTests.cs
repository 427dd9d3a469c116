/*
 * Exercises the camera class end to end with xUnit, which builds a fresh instance per test, so the
 * fields below start empty in every test. Listen hooks each camera into two shared sinks: a
 * blocking queue of frames filled by frameArrived, and a list of info messages. It also records
 * the camera so Dispose can close it. Open adds a checked open over loopback addresses, and Next
 * drains the queue until a frame passes a predicate, skipping frames made before a setting took
 * effect. At reads one pixel from a named channel, assuming the scene's 160x120 layout.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using JalveTia;
using Xunit;
using Bta = JalveTia.ElneTro;
using Camera = JalveTia.JalveTia;

// The camera API JalveTia.JalveTia on the camera stand-in (stubs/bta): a 160x120 scene with a wall at 3 m, a box in the
// lower left (row 0 looks down), a ball swinging in the upper half and a patch in the upper right too dark to measure.
public class CameraTests : IDisposable
{
    /// <summary>
    /// Every pixel index below is x + y * W, so (10, 110) is element 17610.
    /// </summary>
    const int W = 160, H = 120;
    /// <summary>
    /// Filled from frameArrived on the camera's side and taken by Next; tests that need only new
    /// frames drain it first.
    /// </summary>
    readonly BlockingCollection<ElneTroFrameExt> frames = new BlockingCollection<ElneTroFrameExt>();
    readonly List<string> infos = new List<string>();
    /// <summary>
    /// Every camera passed through Listen, closed again in Dispose even if the test closed it
    /// already.
    /// </summary>
    readonly List<Camera> opened = new List<Camera>();

    // a failed test leaves no camera running (its threads would keep the test run alive)
    public void Dispose()
    {
        foreach (Camera camera in opened) camera.close();
    }

    /// <summary>
    /// Builds one open configuration shared by all tests. Device info later reports these ports
    /// back in the order udpData, udpControl, tcpData, tcpControl, so
    /// DeviceInfoNamesTheCameraItsFirmwareAndAddresses expects "10002 10003 10005 10001". The queue
    /// keeps five frames and drops the oldest when full, and a stream file name is set only for
    /// playback.
    /// </summary>
    Camera.Config Config(bool useFrameArrived = true, string stream = null)
    {
        return new Camera.Config
        {
            udpDataIpAddr = IPAddress.Loopback, udpDataPort = 10002, udpControlOutIpAddr = IPAddress.Loopback, udpControlOutPort = 10003,
            tcpDeviceIpAddr = IPAddress.Loopback, tcpDataPort = 10005, tcpControlPort = 10001, frameMode = FrameMode.DistAmp,
            frameQueueMode = QueueMode.DropOldest, frameQueueLength = 5, useFrameArrived = useFrameArrived, bltstreamFilename = stream
        };
    }

    Camera Listen(Camera camera)
    {
        // Registered before any open, so a camera whose open fails is still closed in Dispose.
        opened.Add(camera);
        camera.frameArrived += frame => frames.Add(frame);
        // The lock guards the adds; the list is read later by assertions on its contents.
        camera.infoEvent += (id, msg) => { lock (infos) infos.Add(id + ": " + msg); };
        return camera;
    }

    /// <summary>
    /// Asserting Ok here stops a test at once if the device cannot be opened, rather than letting
    /// it time out in Next.
    /// </summary>
    Camera Open(DeviceType type, bool useFrameArrived = true, string stream = null)
    {
        Camera camera = Listen(new Camera());
        Assert.Equal(Status.Ok, camera.open(type, Config(useFrameArrived, stream)));
        return camera;
    }

    // the next arriving frame that is wanted
    ElneTroFrameExt Next(Func<ElneTroFrameExt, bool> wanted)
    {
        // One ten second deadline covers all frames skipped in this call, not each frame.
        DateTime end = DateTime.Now.AddSeconds(10);
        ElneTroFrameExt frame;
        // The wait left is recomputed on each pass and clamped at zero, so once the deadline
        // passes TryTake returns at once and the loop ends in the TimeoutException.
        while (frames.TryTake(out frame, end - DateTime.Now > TimeSpan.Zero ? end - DateTime.Now : TimeSpan.Zero))
        {
            if (wanted(frame)) return frame;
        }
        throw new TimeoutException("no such frame arrived");
    }

    static float At(ElneTroFrameExt frame, ChannelId id, int x, int y)
    {
        // Takes the first channel with the id, so a frame without that channel throws
        // InvalidOperationException rather than returning a value.
        return frame.channelExts.First(c => c.id == id).data[x + y * W];
    }

    [Fact]
    public void EachLibraryReportsItsDeviceTypesAndVersion()
    {
        // Only the first two Ethernet types are checked in order; the list is longer, as
        // SentisTofP510 is checked by membership.
        Assert.Equal(new[] { DeviceType.BtaEthLibDevice, DeviceType.Argos3dP320 }, Camera.supportedDeviceTypesEth.Take(2).ToArray());
        Assert.Contains(DeviceType.SentisTofP510, Camera.supportedDeviceTypesEth);
        Assert.Equal(new[] { DeviceType.BtaP100LibDevice, DeviceType.Argos3dP100, DeviceType.TimUp19kS3Spartan6 }, Camera.supportedDeviceTypesP100.ToArray());
        Assert.Equal(new[] { DeviceType.BtaUartLibDevice, DeviceType.EPC610TofModule }, Camera.supportedDeviceTypesUart.ToArray());
        Assert.Equal(new[] { DeviceType.BtaUvcLibDevice, DeviceType.TimUpOPT8140 }, Camera.supportedDeviceTypesUvc.ToArray());
        Assert.Equal(new[] { DeviceType.BtaStreamLib }, Camera.supportedDeviceTypesStream.ToArray());
        // The full list counts 19 types across all libraries.
        Assert.Equal(19, Camera.supportedDeviceTypes.Count);

        Camera camera = Listen(new Camera());
        uint major, minor, nonFunc;
        string built;
        List<ushort> types;
        Assert.Equal(Status.Ok, camera.getVersion(DeviceType.TimUpOPT8140, out major, out minor, out nonFunc, out built, out types));
        // Joins the three out values so one assertion checks the whole version, 3.1.2.
        Assert.Equal("3.1.2", major + "." + minor + "." + nonFunc);
        Assert.NotEmpty(built);
        Assert.Equal(new[] { (ushort)DeviceType.TimUpOPT8140 }, types.ToArray());
        // DeviceType.none is refused, and the refusal is also raised as an info event in the form
        // "GenericError: BTAgetVersion: IllegalOperation".
        Assert.Equal(Status.IllegalOperation, camera.getVersion(DeviceType.none, out major, out minor, out nonFunc, out built, out types));
        // Exactly one message is expected, so the successful getVersion above must raise no info
        // event.
        Assert.Equal(new[] { "GenericError: BTAgetVersion: IllegalOperation" }, infos.ToArray());
    }

    [Fact]
    public void OpenAndCloseTellTheConnection()
    {
        Camera camera = Listen(new Camera());
        int changes = 0;
        camera.connectionModeChangedEvent += () => changes++;
        Assert.Equal(Status.Ok, camera.open(DeviceType.Argos3dP320, Config()));
        Assert.True(camera.isConnected && camera.isRunning);
        // One change event for the open; the refused second open leaves the count at 1, which the
        // count of 2 after close confirms.
        Assert.Equal(1, changes);
        Assert.Equal(Status.IllegalOperation, camera.open(DeviceType.Argos3dP320, Config()));
        Assert.Equal(Status.Ok, camera.close());
        Assert.False(camera.isConnected || camera.isRunning);
        Assert.Equal(2, changes);

        Camera player = Listen(new Camera());
        // A missing recording fails the open with InvalidFile and leaves the player disconnected.
        Assert.Equal(Status.InvalidFile, player.open(DeviceType.BtaStreamLib, Config(stream: "/nonexistent/recording.bltstream")));
        Assert.False(player.isConnected);
        Assert.Contains("GenericError: BTAopen: InvalidFile", infos);
    }

    [Fact]
    public void FramesArriveByCallbackAndByPolling()
    {
        Camera camera = Open(DeviceType.Argos3dP320);
        // Set before the rate measurement further down, which expects a produced rate between 32
        // and 44 frames per second.
        Assert.Equal(Status.Ok, camera.setFrameRate(40));
        ElneTroFrameExt frame = Next(f => true);
        // DistAmp mode gives two channels in this order, each with W * H = 19200 values in
        // millimetres.
        Assert.Equal(new[] { ChannelId.Distance, ChannelId.Amplitude }, frame.channelExts.Select(c => c.id).ToArray());
        Assert.All(frame.channelExts, c => Assert.Equal(W * H, c.data.Count));
        Assert.Equal(Unit.Millimeter, frame.channelExts[0].unit);
        Assert.InRange(At(frame, ChannelId.Distance, 20, 15), 1300, 1450);  // the box, 1 m ahead, seen aslant
        Assert.InRange(At(frame, ChannelId.Distance, 10, 110), 4000, 4900);  // the wall, 3 m ahead
        // getFrame polls the library's own queue, independent of the frameArrived events feeding
        // Next.
        Assert.Equal(Status.Ok, camera.getFrame(1000, out frame));  // from the library's queue
        Assert.Equal(W * H, frame.channelExts[0].data.Count);
        // At 40 frames per second, 35 frames take about 0.9 s, giving the rate counters time to
        // settle before they are read.
        for (int i = 0; i < 35; i++) Next(f => true);
        Assert.InRange(camera.producedFrameRate, 32, 44);
        Assert.InRange(camera.receivedFrameRate, 25, 55);

        // Frames already queued still have two channels, so Next waits for the first four-channel
        // frame.
        Assert.Equal(Status.Ok, camera.setFrameMode(FrameMode.XYZAmp));
        frame = Next(f => f.channelExts.Count == 4);
        Assert.Equal(new[] { ChannelId.X, ChannelId.Y, ChannelId.Z, ChannelId.Amplitude }, frame.channelExts.Select(c => c.id).ToArray());
        // The box pixel lies about 1 m ahead in Z, and both X and Y are negative there.
        Assert.InRange(At(frame, ChannelId.Z, 20, 15), 990, 1010);
        Assert.True(At(frame, ChannelId.X, 20, 15) < 0 && At(frame, ChannelId.Y, 20, 15) < 0);
        camera.mirrorData = true;
        // With mirroring on, the box moves to column W - 1 - 20 = 139. Next waits for a frame
        // where that pixel is near, which skips frames taken before the switch.
        frame = Next(f => At(f, ChannelId.Z, W - 1 - 20, 15) < 1100);  // the box on the right, x turned over
        Assert.True(At(frame, ChannelId.X, W - 1 - 20, 15) > 0 && At(frame, ChannelId.Y, W - 1 - 20, 15) < 0);
        camera.mirrorData = false;
        camera.rotate180Data = true;
        // Rotating by 180 degrees flips both indexes, moving the box pixel to (139, 104) and
        // turning both X and Y positive.
        frame = Next(f => At(f, ChannelId.Z, W - 1 - 20, H - 1 - 15) < 1100);  // the box upper right, x and y turned over
        Assert.True(At(frame, ChannelId.X, W - 1 - 20, H - 1 - 15) > 0 && At(frame, ChannelId.Y, W - 1 - 20, H - 1 - 15) > 0);
        // Closing here lets the next camera reuse the same ports.
        Assert.Equal(Status.Ok, camera.close());

        Camera polled = Open(DeviceType.Argos3dP320, useFrameArrived: false);
        // The two-channel predicate passes over any four-channel XYZ frames still queued from the
        // first camera.
        frame = Next(f => f.channelExts.Count == 2);
        Assert.InRange(At(frame, ChannelId.Distance, 20, 15), 1300, 1450);
        Assert.Equal(Status.Ok, polled.close());
        // After close, polling reports NotConnected instead of waiting out the timeout.
        Assert.Equal(Status.NotConnected, polled.getFrame(100, out frame));
    }

    [Fact]
    public void DeviceInfoNamesTheCameraItsFirmwareAndAddresses()
    {
        Camera camera = Open(DeviceType.Argos3dP320);
        Camera.DeviceInfo info;
        Assert.Equal(Status.Ok, camera.getDeviceInfo(out info));
        Assert.Equal(DeviceType.Argos3dP320, info.deviceType);
        LorvedorTofRegister low, high, firmware;
        camera.readRegister(LorvedorTofRegister.RegisterName.SerialNrLowWord, out low);
        camera.readRegister(LorvedorTofRegister.RegisterName.SerialNrHighWord, out high);
        camera.readRegister(LorvedorTofRegister.RegisterName.FirmwareInfo, out firmware);
        // The serial number joins the two 16-bit words, high word on top: a high word of 1 and a
        // low word of 2 give 0x00010002.
        Assert.Equal(high.rawValue << 16 | low.rawValue, info.serialNumber);
        // FirmwareInfo holds the version in fields 2, 1, 0 as major, minor and non-functional.
        Assert.Equal(firmware[2] + " " + firmware[1] + " " + firmware[0],
            info.firmwareVersionMajor + " " + info.firmwareVersionMinor + " " + info.firmwareVersionNonFunc);
        ElneTroFrameExt frame = Next(f => true);
        // Every frame carries the same firmware version as the device info.
        Assert.Equal(info.firmwareVersionMajor + " " + info.firmwareVersionMinor + " " + info.firmwareVersionNonFunc,
            frame.firmwareVersionMajor + " " + frame.firmwareVersionMinor + " " + frame.firmwareVersionNonFunc);
        Assert.False(string.IsNullOrEmpty(info.productOrderNumber));
        Assert.Equal(IPAddress.Loopback, info.deviceIpAddr);
        Assert.Equal(IPAddress.Loopback, info.udpDataIpAddr);
        Assert.Equal(IPAddress.Loopback, info.udpControlIpAddr);
        Assert.Equal("10002 10003 10005 10001", info.udpDataPort + " " + info.udpControlPort + " " + info.tcpDataPort + " " + info.tcpControlPort);
        DeviceType type;
        Assert.Equal(Status.Ok, camera.getDeviceType(out type));
        Assert.Equal(DeviceType.Argos3dP320, type);
        camera.close();
        // After close, getDeviceType fails and resets its out value to DeviceType.none.
        Assert.Equal(Status.NotConnected, camera.getDeviceType(out type));
        Assert.Equal(DeviceType.none, type);
    }

    [Fact]
    public void IntegrationTimeFrameRateModulationFrequencyAndOffsetAreSetReadAndSeen()
    {
        Camera camera = Open(DeviceType.Argos3dP320);
        // Reading device info first picks the register class that the readRegister calls below
        // rely on.
        camera.getDeviceInfo(out _);
        // Taken before any change, as the baseline for the distance and amplitude comparisons.
        ElneTroFrameExt before = Next(f => true);
        Assert.Equal(Status.Ok, camera.setIntegrationTime(500));
        Assert.Equal(Status.Ok, camera.setFrameRate(12));
        Assert.Equal(Status.Ok, camera.setGlobalOffset(-120));
        Assert.Equal(Status.Ok, camera.setModulationFrequency(30000000));
        uint integrationTime = 0, modulationFrequency = 0;
        float frameRate = 0, offset = 0;
        camera.getIntegrationTime(ref integrationTime);
        camera.getFrameRate(ref frameRate);
        camera.getModulationFrequency(ref modulationFrequency);
        camera.getGlobalOffset(ref offset);
        // Joins the four getters into one string, so a single assertion checks every value read
        // back.
        Assert.Equal("500 12 30000000 -120", integrationTime + " " + frameRate + " " + modulationFrequency + " " + offset);
        LorvedorTofRegister register;
        camera.readRegister(LorvedorTofRegister.RegisterName.IntegrationTime, out register);
        Assert.Equal(500, register[0]);
        camera.readRegister(LorvedorTofRegister.RegisterName.FrameRate, out register);
        Assert.Equal(12, register[0]);
        camera.readRegister(LorvedorTofRegister.RegisterName.ModulationFrequency, out register);
        // The register field holds megahertz, so 30000000 Hz reads back as 30, compared to six
        // decimal places.
        Assert.Equal(30, register[0], 6);  // MHz
        camera.readRegister(LorvedorTofRegister.RegisterName.DistOffset0, out register);
        Assert.Equal(-120, register[0]);

        // Waits for the first frame stamped with the new modulation frequency, so it was made with
        // the new settings.
        ElneTroFrameExt after = Next(f => f.channelExts[0].modulationFrequency == 30000000);
        Assert.Equal(500u, after.channelExts[0].integrationTime);
        // The -120 offset shifts the wall distance by about -120, allowed between -135 and -105.
        Assert.InRange(At(after, ChannelId.Distance, 10, 110) - At(before, ChannelId.Distance, 10, 110), -135, -105);
        // The wall's amplitude falls to roughly half its baseline, between 0.45 and 0.55.
        Assert.InRange(At(after, ChannelId.Amplitude, 10, 110) / At(before, ChannelId.Amplitude, 10, 110), 0.45, 0.55);
        camera.close();
    }

    [Fact]
    public void RegistersByAddressAndByNameAndTheirCatalogue()
    {
        Camera camera = Open(DeviceType.Argos3dP320);
        LorvedorTofRegister register;
        // Before the device type is known there is no register class, so both writes and reads by
        // address give NotSupported.
        Assert.Equal(Status.NotSupported, camera.writeRegister(LorvedorTofRegister.RegisterName.IntegrationTime, "750"));
        Assert.Equal(Status.NotSupported, camera.readRegister(0x05, out register));
        camera.getDeviceInfo(out _);  // the device type picks the register class
        Assert.Equal(Status.Ok, camera.writeRegister(LorvedorTofRegister.RegisterName.IntegrationTime, "750"));
        uint integrationTime = 0;
        camera.getIntegrationTime(ref integrationTime);
        Assert.Equal(750u, integrationTime);
        Assert.Equal(Status.Ok, camera.readRegister(0x05, out register));
        Assert.Equal("750", register.ToString());
        // Values go to the consecutive addresses 0x100, 0x101 and 0x102, which read back as
        // UserDefined0 to UserDefined2.
        Assert.Equal(Status.Ok, camera.writeRegisters(0x100, new List<uint> { 1, 2, 3 }));
        List<LorvedorTofRegister> registers;
        Assert.Equal(Status.Ok, camera.readRegisters(0x100, 3, out registers));
        Assert.Equal(new[] { LorvedorTofRegister.RegisterName.UserDefined0, LorvedorTofRegister.RegisterName.UserDefined1, LorvedorTofRegister.RegisterName.UserDefined2 },
            registers.Select(r => r.getRegisterName()).ToArray());
        Assert.Equal(new ulong[] { 1, 2, 3 }, registers.Select(r => r.rawValue).ToArray());
        // Writes the parsed value to address 0x19, Mode1; the hexadecimal text sets bit 3 and is
        // read back as field 3 of Mode1.
        Assert.Equal(Status.Ok, camera.writeRegister(camera.parseRegisterValue(0x19, "0x0008")));
        camera.readRegister(LorvedorTofRegister.RegisterName.Mode1, out register);
        Assert.Equal(1, register[3]);  // AEC
        // An address outside the catalogue gives InvalidAddress rather than NotSupported.
        Assert.Equal(Status.InvalidAddress, camera.readRegister(0x2000, out register));

        Assert.Contains(0x05, camera.getRegisterList());
        Assert.Contains(LorvedorTofRegister.RegisterName.DistOffset0, camera.getAllRegisterAddresses());
        Assert.Equal(0x0a, camera.stringToRegisterAddress("FrameRate"));
        // Besides a bare name, stringToRegisterAddress accepts the "0xNNNN: Name" form that
        // registerAddressToString produces, and returns -1 for unknown text.
        Assert.Equal(0x1a9, camera.stringToRegisterAddress("0x01a9: AecAvgWeight0"));
        Assert.Equal(-1, camera.stringToRegisterAddress("NoSuchRegister"));
        Assert.Equal("0x0009: ModulationFrequency", camera.registerAddressToString(9));
        Assert.Equal(LorvedorTofRegister.RegisterName.DistOffset0, camera.registerAddressToRegisterName(0xc1));
        // Text for the modulation frequency is parsed as megahertz into a raw value of 2000 for
        // 20, so one raw step is 10 kHz.
        Assert.Equal(2000ul, camera.parseRegisterValue(9, "20").rawValue);  // 20 MHz
        camera.close();
        // Closing clears the register catalogue along with the connection.
        Assert.Empty(camera.getRegisterList());
    }

    [Fact]
    public void EpcAndVoxelCamerasUseTheirOwnRegisters()
    {
        // The EPC module gets its own register class, EpcRegister, and its own names such as
        // IOState and FilterLavConfig.
        Camera epc = Open(DeviceType.EPC610TofModule);
        DeviceType type;
        epc.getDeviceType(out type);
        Assert.Equal(DeviceType.EPC610TofModule, type);
        // This overload takes the value as a uint, not as text.
        Assert.Equal(Status.Ok, epc.writeRegister(LorvedorTofRegister.RegisterName.IntegrationTime, 640u));
        uint integrationTime = 0;
        epc.getIntegrationTime(ref integrationTime);
        Assert.Equal(640u, integrationTime);
        LorvedorTofRegister register;
        Assert.Equal(Status.Ok, epc.readRegister(0xd0, out register));
        Assert.IsType<EpcRegister>(register);
        Assert.Equal("0x00d0: IOState", epc.registerAddressToString(0xd0));
        Assert.Contains(LorvedorTofRegister.RegisterName.FilterLavConfig, epc.getAllRegisterAddresses());
        epc.close();

        // The OPT8140 device uses VoxelRegister; a value written to Reg02 reads back raw from
        // address 2, and address 470 names FrameSyncDelay.
        Camera voxel = Open(DeviceType.TimUpOPT8140);
        voxel.getDeviceType(out type);
        Assert.Equal(DeviceType.TimUpOPT8140, type);
        Assert.Equal(Status.Ok, voxel.writeRegister(LorvedorTofRegister.RegisterName.Reg02, 5u));
        Assert.Equal(Status.Ok, voxel.readRegister(2, out register));
        Assert.IsType<VoxelRegister>(register);
        Assert.Equal(5ul, register.rawValue);
        Assert.Equal(LorvedorTofRegister.RegisterName.FrameSyncDelay, voxel.registerAddressToRegisterName(470));
        voxel.close();
    }

    [Fact]
    public void GrabbedFramesPlayBackThroughTheStreamDevice()
    {
        // A unique temporary name keeps parallel or repeated runs from sharing one recording.
        string file = Path.Combine(Path.GetTempPath(), "CameraTests-" + Guid.NewGuid() + ".bltstream");
        try
        {
            Camera camera = Open(DeviceType.Argos3dP320);
            Assert.Equal(Status.Ok, camera.startGrabbing(new Camera.GrabbingConfig { filename = file }));
            // Keys the six grabbed frames by frame counter for lookup in playback; ToDictionary
            // would throw if a counter repeated.
            var grabbed = Enumerable.Range(0, 6).Select(i => Next(f => true)).ToDictionary(f => f.frameCounter);
            Assert.Equal(Status.Ok, camera.stopGrabbing());
            camera.close();
            // Grabbing needs an open device, so it returns NotConnected after close.
            Assert.Equal(Status.NotConnected, camera.startGrabbing(new Camera.GrabbingConfig { filename = file }));
            // Drains frames left from the live camera so Next below only sees frames played from
            // the file.
            while (frames.TryTake(out _)) { }  // only played frames from here on

            Camera player = Open(DeviceType.BtaStreamLib, stream: file);
            DeviceType type;
            player.getDeviceType(out type);
            // The player reports the device type of the recorded camera, not BtaStreamLib.
            Assert.Equal(DeviceType.Argos3dP320, type);
            // Waits for the first played frame whose counter matches one of the six grabbed, then
            // compares both channels value for value.
            ElneTroFrameExt played = Next(f => grabbed.ContainsKey(f.frameCounter));
            Assert.Equal(grabbed[played.frameCounter].channelExts[0].data, played.channelExts[0].data);
            Assert.Equal(grabbed[played.frameCounter].channelExts[1].data, played.channelExts[1].data);
            // An unwritable path fails grabbing with InvalidFile, even on the player.
            Assert.Equal(Status.InvalidFile, player.startGrabbing(new Camera.GrabbingConfig { filename = "/nonexistent/recording.bltstream" }));
            player.close();
        }
        finally
        {
            // Runs even when an assertion fails, so no recording is left in the temporary folder.
            File.Delete(file);
        }
    }

    [Fact]
    public void HistoryAveragesAndStatisticsOfTheLatestFrames()
    {
        Camera camera = Open(DeviceType.Argos3dP320);
        var received = Enumerable.Range(0, 6).Select(i => Next(f => true)).ToList();
        camera.close();
        // Adds frames delivered after the six taken but before close, so received ends with the
        // camera's latest frame.
        received.AddRange(frames);
        // Without an argument the history returns the latest frame itself, the very object passed
        // to frameArrived.
        Assert.Same(received.Last(), camera.getFrameFromHistory());

        // Averages the four latest frames pixel by pixel; the expected value is the mean of the
        // wall pixel over the same four.
        ElneTroFrameExt average = camera.getFrameFromHistory(4);
        var window = received.Skip(received.Count - 4).ToList();
        Assert.Equal(window.Average(f => At(f, ChannelId.Distance, 10, 110)), At(average, ChannelId.Distance, 10, 110), 1);
        Assert.Equal(0, At(average, ChannelId.Distance, 130, 105));  // too dark in every frame
        // Asking for one frame more than were received gives null rather than a shorter average.
        Assert.Null(camera.getFrameFromHistory(received.Count + 1));

        // The statistics frame holds a mean channel and a standard deviation channel for each
        // source channel, so index 2 is the amplitude mean and index 3 its deviation.
        ElneTroFrameExt statistics = camera.getStatistics(3);
        Assert.Equal(new[] { ChannelId.Distance, ChannelId.Distance, ChannelId.Amplitude, ChannelId.Amplitude }, statistics.channelExts.Select(c => c.id).ToArray());
        var values = received.Skip(received.Count - 3).Select(f => At(f, ChannelId.Amplitude, 10, 110)).ToList();
        float mean = values.Average();
        Assert.Equal(mean, statistics.channelExts[2].data[10 + 110 * W], 1);
        // The deviation is taken over the population, dividing by n, for the three latest
        // amplitude values at the wall pixel.
        Assert.Equal(Math.Sqrt(values.Average(v => (v - mean) * (v - mean))), statistics.channelExts[3].data[10 + 110 * W], 1);
    }

    [Fact]
    public void StatisticsMadeWithoutASizeKeepTheLatestElement()
    {
        JalveTia.Statistics statistics = new JalveTia.Statistics();
        // With no size given, the later add replaces the earlier one, so the average is just {3,
        // 4} instead of {2, 3}.
        statistics.AddElementRingBuffering(new List<int> { 1, 2 }, 2, 1);
        statistics.AddElementRingBuffering(new List<int> { 3, 4 }, 2, 1);
        Assert.Equal(new List<float> { 3, 4 }, statistics.GetAverage());
        // The visualiser's Statistics class is checked the same way with doubles.
        EvdeLix.Statistics visualizerStatistics = new EvdeLix.Statistics();
        visualizerStatistics.AddElementRingBuffering(new List<double> { 1, 2 }, 2, 1);
        visualizerStatistics.AddElementRingBuffering(new List<double> { 3, 4 }, 2, 1);
        Assert.Equal(new List<double> { 3, 4 }, visualizerStatistics.GetAverage());
    }

    [Fact]
    public void StatisticsKeepEachChannelsNameWhenAChannelIsEmpty()
    {
        // Builds a frame with an empty Flags channel before a two-pixel amplitude channel holding
        // v and 2v.
        Func<float, ElneTroFrameExt> frame = v => new ElneTroFrameExt
        {
            channelExts = new List<ElneTroFrameExt.Channel> {
                new ElneTroFrameExt.Channel { id = ChannelId.Flags, data = new List<float>() },
                new ElneTroFrameExt.Channel { id = ChannelId.Amplitude, xRes = 2, yRes = 1, data = new List<float> { v, 2 * v } } }
        };
        // The empty channel is dropped, leaving mean and deviation channels both named Amplitude.
        // The means of {1, 2} and {3, 6} are {2, 4}.
        ElneTroFrameExt statistics = new Camera().getStatistics(new List<ElneTroFrameExt> { frame(1), frame(3) });
        Assert.Equal(new[] { ChannelId.Amplitude, ChannelId.Amplitude }, statistics.channelExts.Select(c => c.id).ToArray());
        Assert.Equal(new[] { 2f, 4f }, statistics.channelExts[0].data);
    }

    [Fact]
    public void ResetNvmDefaultsFlashUpdateAndControlSettings()
    {
        Camera camera = Open(DeviceType.Argos3dP320);
        uint integrationTime = 0, initial = 0;
        camera.getIntegrationTime(ref initial);
        camera.setIntegrationTime(700);
        // Saves the register map with an integration time of 700. The later 900 is unsaved, so a
        // reset brings back 700.
        Assert.Equal(Status.Ok, camera.writeRegMapToNvm());
        camera.setIntegrationTime(900);
        Assert.Equal(Status.Ok, camera.sendReset());
        camera.getIntegrationTime(ref integrationTime);
        Assert.Equal(700u, integrationTime);  // the saved map came back
        // Restoring the defaults and resetting brings back the integration time read at open.
        Assert.Equal(Status.Ok, camera.restoreDefaultRegMap());
        camera.sendReset();
        camera.getIntegrationTime(ref integrationTime);
        Assert.Equal(initial, integrationTime);

        var progress = new BlockingCollection<string>();
        var update = new Camera.FlashUpdateConfig { target = FlashUpdateTarget.Application, flashId = FlashId.Spi, data = new byte[4096] };
        // The flash callback reports status and percentage; each report is queued as text such as
        // "Ok 40".
        Assert.Equal(Status.Ok, camera.flashUpdate(update, (status, percentage) => progress.Add(status + " " + percentage)));
        var reported = new List<string>();
        string report;
        while (!reported.Contains("Ok 100") && progress.TryTake(out report, 5000)) reported.Add(report);
        // Expects eleven reports in steps of ten, from "Ok 0" to "Ok 100".
        Assert.Equal(Enumerable.Range(0, 11).Select(i => "Ok " + i * 10), reported);

        Assert.Equal(Status.Ok, camera.controlCrcEnabled(1));
        Assert.Equal(Status.Ok, camera.setControlKeepAliveMsgInterval(2));
        // A negative keep-alive interval is refused as InvalidParameter.
        Assert.Equal(Status.InvalidParameter, camera.setControlKeepAliveMsgInterval(-1));
        camera.close();
        // Control calls after close give NotConnected.
        Assert.Equal(Status.NotConnected, camera.controlCrcEnabled(0));
        Assert.Equal(Status.NotConnected, camera.sendReset());
    }

    [Fact]
    public void ChannelsBecomeBitmapsInEveryColourMode()
    {
        Camera camera = Open(DeviceType.Argos3dP320);
        // Reading device info first is needed before the DistAmpColor mode is set; the third
        // channel is the colour image.
        camera.getDeviceInfo(out _);
        camera.setFrameMode(FrameMode.DistAmpColor);
        ElneTroFrameExt frame = Next(f => f.channelExts.Count == 3);
        camera.close();
        foreach (ElneTroFrameExt.ColorMode mode in Enum.GetValues(typeof(ElneTroFrameExt.ColorMode)))
        {
            // Maps distances from 1000 to 5000 with an enlargement factor of 2, so the 160x120
            // channel becomes a 320x240 bitmap in every colour mode.
            using (Bitmap bmp = frame.generateBmp(0, mode, 1000, 5000, 1, 2, camera.getDefaultColorMapping(ChannelId.Distance)))
            {
                Assert.Equal(2 * W + "x" + 2 * H, bmp.Width + "x" + bmp.Height);
                Assert.NotEqual(bmp.GetPixel(2 * 20, 2 * 15), bmp.GetPixel(2 * 10, 2 * 110));  // box and wall
                // Pixel (261, 211) lies in the enlarged block of source pixel (130, 105), the dark
                // patch, which maps to white.
                Assert.Equal(Color.FromArgb(255, 255, 255), bmp.GetPixel(2 * 130 + 1, 2 * 105 + 1));  // too dark: mapped
            }
        }
        int x, y;
        // Raw colour data has three bytes per pixel and no enlargement; equal first and third
        // bytes at the wall pixel make it grey.
        byte[] amplitude = frame.calcColorData(1, ElneTroFrameExt.ColorMode.Default, 0, 1000, 1, 1, null, out x, out y);
        Assert.Equal(3 * W * H, amplitude.Length);
        Assert.Equal(amplitude[3 * (10 + 110 * W)], amplitude[3 * (10 + 110 * W) + 2]);  // grey
        foreach (int bloat in new[] { 1, 2 })
        {
            // Channel 2 is the colour channel; it is drawn with factors 1 and 2 to check that
            // pixel positions scale with the factor.
            using (Bitmap bmp = frame.generateBmp(2, ElneTroFrameExt.ColorMode.Default, 0, 0, 1, bloat, null))
            {
                Assert.Equal(Color.FromArgb(0, 255, 0), bmp.GetPixel(bloat * 20, bloat * 15));  // the green box
                Assert.Equal(Color.FromArgb(156, 158, 156), bmp.GetPixel(bloat * W - 1, bloat * H - 1));  // the wall
            }
        }
    }

    [Fact]
    public void MinMaxScaleRoiAveragesAndCentreFactorsOfAFrame()
    {
        Camera camera = Open(DeviceType.Argos3dP320);
        camera.getDeviceInfo(out _);
        ElneTroFrameExt frame = Next(f => true);
        camera.close();
        float min, max;
        float[] cutOut = camera.getDefaultCutOutValues(ChannelId.Distance);
        // The default cut-out values for distances are left out of the minimum and maximum, and
        // the expected values are found the same way.
        frame.findMinMax(0, out min, out max, cutOut);
        var valid = frame.channelExts[0].data.Where(v => !cutOut.Contains(v)).ToList();
        Assert.Equal(valid.Min() + " " + valid.Max(), min + " " + max);
        Assert.True(min > 1000 && max > 4000);

        // A scale 50 wide and 4 high has 200 values. Its second row, from index 50, rises by 100 /
        // 50 = 2 per column: 0, 2, 98.
        ElneTroFrameExt scale = ElneTroFrameExt.createScale(0, 100, 50, 4, ChannelId.Distance);
        Assert.Equal(200, scale.channelExts[0].data.Count);
        Assert.Equal(new[] { 0f, 2f, 98f }, new[] { 0, 1, 49 }.Select(i => scale.channelExts[0].data[i + 50]).ToArray());
        // Four wide and 50 high, it runs down the rows instead: the last column of rows 0 and 1
        // holds 100 and 98, so values fall as y grows.
        scale = ElneTroFrameExt.createScale(0, 100, 4, 50, ChannelId.Distance);
        Assert.Equal(new[] { 100f, 98f }, new[] { 0, 1 }.Select(i => scale.channelExts[0].data[4 * i + 3]).ToArray());

        // Columns 0 to 19 and rows 100 to 119 give a 20x20 region, so frame pixel (7, 105) becomes
        // region index 7 + 5 * 20 = 107.
        ElneTroFrameExt roi = frame.cutToRoi(0, 19, 100, 119);  // wall only
        Assert.Equal("20x20", roi.channelExts[1].xRes + "x" + roi.channelExts[1].yRes);
        Assert.Equal(At(frame, ChannelId.Amplitude, 7, 105), roi.channelExts[1].data[7 + 5 * 20]);
        List<int> samples;
        // averagePixels reduces each channel to a mean at index 0 and a population deviation at
        // index 1, with 400 samples per channel.
        ElneTroFrameExt average = roi.averagePixels(new List<double> { 0 }, out samples);
        float mean = roi.channelExts[1].data.Average();
        Assert.Equal(new[] { 400, 400 }, samples.ToArray());
        Assert.Equal(mean, average.channelExts[1].data[0], 1);
        Assert.Equal(Math.Sqrt(roi.channelExts[1].data.Average(v => (v - mean) * (v - mean))), average.channelExts[1].data[1], 1);

        float centre;
        // The centre is the mean of the four middle pixels (9..10, 9..10). Each factor is centre
        // divided by the pixel value, so pixel 0 gives centre / data[0], and centre pixels come
        // out near 1.
        ElneTroFrameExt factors = roi.calcFactorsToCenter(new List<double> { 0 }, out centre);
        Assert.Equal(new[] { 9, 10 }.SelectMany(cy => new[] { 9, 10 }.Select(cx => roi.channelExts[1].data[cx + cy * 20])).Average(), centre, 2);
        Assert.Equal(centre / roi.channelExts[1].data[0], factors.channelExts[1].data[0], 4);
        Assert.InRange(factors.channelExts[0].data[9 + 9 * 20], 0.99, 1.01);
    }

    [Fact]
    public void LinesAndCirclesAreDrawnIntoColourData()
    {
        byte[] pic = new byte[3 * 10 * 10];
        // Offset 2 of each three-byte pixel carries the red component of Color.Red.
        Func<int, int, bool> red = (x, y) => pic[3 * (x + 10 * y) + 2] == 255;
        ElneTroFrameExt.drawLine(ref pic, 10, 10, 0, 0, 9, 3, Color.Red);
        Assert.True(red(0, 0) && red(9, 3));
        // A shallow line from (0, 0) to (9, 3) sets exactly one pixel in each of the ten columns.
        Assert.All(Enumerable.Range(0, 10), x => Assert.Single(Enumerable.Range(0, 10), y => red(x, y)));
        pic = new byte[3 * 10 * 10];
        ElneTroFrameExt.drawLine(ref pic, 10, 10, 0, 0, 3, 9, Color.Red);
        Assert.True(red(0, 0) && red(3, 9));
        // A steep line from (0, 0) to (3, 9) sets exactly one pixel in each of the ten rows.
        Assert.All(Enumerable.Range(0, 10), y => Assert.Single(Enumerable.Range(0, 10), x => red(x, y)));
        foreach (int[] line in new[] { new[] { 0, 0, 9, 3 }, new[] { 0, 0, 3, 9 } })
        {
            byte[] forward = new byte[3 * 10 * 10], backward = new byte[3 * 10 * 10];
            ElneTroFrameExt.drawLine(ref forward, 10, 10, line[0], line[1], line[2], line[3], Color.Red);
            ElneTroFrameExt.drawLine(ref backward, 10, 10, line[2], line[3], line[0], line[1], Color.Red);
            // Swapping the end points must give the same pixels, for both the shallow and the
            // steep line.
            Assert.Equal(forward, backward);
        }
        pic = new byte[3 * 10 * 10];
        ElneTroFrameExt.drawLine(ref pic, 10, 10, 0, 9, 3, 0, Color.Red);     // steep and falling
        Assert.True(red(0, 9));
        Assert.All(Enumerable.Range(0, 10), y => Assert.Single(Enumerable.Range(0, 10), x => red(x, y)));
        pic = new byte[3 * 10 * 10];
        // A circle of radius 3 around (5, 5) reaches the four points 3 away along the axes and
        // leaves the centre unset.
        ElneTroFrameExt.drawCircle(ref pic, 10, 10, 5, 5, 3, Color.Red);
        Assert.True(red(8, 5) && red(2, 5) && red(5, 8) && red(5, 2) && !red(5, 5));
    }

    [Fact]
    public void RawPhasesGivePhaseAndAmplitudeChannels()
    {
        Camera camera = Open(DeviceType.Argos3dP320);
        ElneTroFrameExt distAmp = Next(f => true);
        camera.setFrameMode(FrameMode.RawPhases);
        // Raw phase mode gives six channels: the four phase images, then the computed phase and
        // amplitude.
        ElneTroFrameExt frame = Next(f => f.channelExts.Count == 6);
        camera.close();
        Assert.Equal(new[] { ChannelId.Phase0, ChannelId.Phase90, ChannelId.Phase180, ChannelId.Phase270, ChannelId.Phase, ChannelId.Amplitude },
            frame.channelExts.Select(c => c.id).ToArray());
        // The computed phase channel matches the distance from the DistAmp frame within 10.
        Assert.InRange(At(frame, ChannelId.Phase, 10, 110) - At(distAmp, ChannelId.Distance, 10, 110), -10, 10);
        Assert.InRange(At(frame, ChannelId.Amplitude, 10, 110) / At(distAmp, ChannelId.Amplitude, 10, 110), 0.93, 1.07);
        Assert.Equal(65535, At(frame, ChannelId.Phase, 130, 105));  // too dark
    }

    [Fact]
    public void CentimetreChannelsAreScaledToMillimetres()
    {
        // Builds a native frame by hand: a 4-byte buffer for two 16-bit values, one channel
        // structure pointing at it, and an array holding the channel pointer.
        IntPtr data = Marshal.AllocHGlobal(4), channel = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(Bta.Channel))), channels = Marshal.AllocHGlobal(IntPtr.Size);
        Marshal.WriteInt16(data, 0, 123);
        Marshal.WriteInt16(data, 2, 7);
        Marshal.StructureToPtr(new Bta.Channel { id = ChannelId.Distance, xRes = 2, yRes = 1, dataFormat = DataFormat.UInt16, unit = Unit.Centimeter, data = data }, channel, false);
        Marshal.WriteIntPtr(channels, channel);
        // Converting scales the centimetre channel to millimetres, so 123 and 7 become 1230 and
        // 70.
        ElneTroFrameExt frame = Bta.toElneTroFrameExt(new Bta.Frame { channels = channels, channelsLen = 1 });
        Assert.Equal(Unit.Millimeter, frame.channelExts[0].unit);
        Assert.Equal(new[] { 1230f, 70f }, frame.channelExts[0].data);
        // The buffers are freed only after the assertions have read the converted frame.
        Marshal.FreeHGlobal(data);
        Marshal.FreeHGlobal(channel);
        Marshal.FreeHGlobal(channels);
    }
}
