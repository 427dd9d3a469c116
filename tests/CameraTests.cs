using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using JalveTia;
using Xunit;
using Camera = JalveTia.JalveTia;

// The camera API JalveTia.JalveTia on the camera stand-in (stubs/bta): a 160x120 scene with a wall at 3 m, a box in the
// lower left (row 0 looks down), a ball swinging in the upper half and a patch in the upper right too dark to measure.
public class CameraTests
{
    const int W = 160, H = 120;
    readonly BlockingCollection<ElneTroFrameExt> frames = new BlockingCollection<ElneTroFrameExt>();
    readonly List<string> infos = new List<string>();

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
        camera.frameArrived += frame => frames.Add(frame);
        camera.infoEvent += (id, msg) => { lock (infos) infos.Add(id + ": " + msg); };
        return camera;
    }

    Camera Open(DeviceType type, bool useFrameArrived = true, string stream = null)
    {
        Camera camera = Listen(new Camera());
        Assert.Equal(Status.Ok, camera.open(type, Config(useFrameArrived, stream)));
        return camera;
    }

    // the next arriving frame that is wanted
    ElneTroFrameExt Next(Func<ElneTroFrameExt, bool> wanted)
    {
        DateTime end = DateTime.Now.AddSeconds(10);
        ElneTroFrameExt frame;
        while (frames.TryTake(out frame, end - DateTime.Now > TimeSpan.Zero ? end - DateTime.Now : TimeSpan.Zero))
        {
            if (wanted(frame)) return frame;
        }
        throw new TimeoutException("no such frame arrived");
    }

    static float At(ElneTroFrameExt frame, ChannelId id, int x, int y)
    {
        return frame.channelExts.First(c => c.id == id).data[x + y * W];
    }

    [Fact]
    public void EachLibraryReportsItsDeviceTypesAndVersion()
    {
        Assert.Equal(new[] { DeviceType.BtaEthLibDevice, DeviceType.Argos3dP320 }, Camera.supportedDeviceTypesEth.Take(2).ToArray());
        Assert.Contains(DeviceType.SentisTofP510, Camera.supportedDeviceTypesEth);
        Assert.Equal(new[] { DeviceType.BtaP100LibDevice, DeviceType.Argos3dP100, DeviceType.TimUp19kS3Spartan6 }, Camera.supportedDeviceTypesP100.ToArray());
        Assert.Equal(new[] { DeviceType.BtaUartLibDevice, DeviceType.EPC610TofModule }, Camera.supportedDeviceTypesUart.ToArray());
        Assert.Equal(new[] { DeviceType.BtaUvcLibDevice, DeviceType.TimUpOPT8140 }, Camera.supportedDeviceTypesUvc.ToArray());
        Assert.Equal(new[] { DeviceType.BtaStreamLib }, Camera.supportedDeviceTypesStream.ToArray());
        Assert.Equal(19, Camera.supportedDeviceTypes.Count);

        Camera camera = Listen(new Camera());
        uint major, minor, nonFunc;
        string built;
        List<ushort> types;
        Assert.Equal(Status.Ok, camera.getVersion(DeviceType.TimUpOPT8140, out major, out minor, out nonFunc, out built, out types));
        Assert.Equal("3.1.2", major + "." + minor + "." + nonFunc);
        Assert.NotEmpty(built);
        Assert.Equal(new[] { (ushort)DeviceType.TimUpOPT8140 }, types.ToArray());
        Assert.Equal(Status.IllegalOperation, camera.getVersion(DeviceType.none, out major, out minor, out nonFunc, out built, out types));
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
        Assert.Equal(1, changes);
        Assert.Equal(Status.IllegalOperation, camera.open(DeviceType.Argos3dP320, Config()));
        Assert.Equal(Status.Ok, camera.close());
        Assert.False(camera.isConnected || camera.isRunning);
        Assert.Equal(2, changes);

        Camera player = Listen(new Camera());
        Assert.Equal(Status.InvalidFile, player.open(DeviceType.BtaStreamLib, Config(stream: "/nonexistent/recording.bltstream")));
        Assert.False(player.isConnected);
        Assert.Contains("GenericError: BTAopen: InvalidFile", infos);
    }
}
