// Example: starts the visualizer EvdeLix.EvdeLixForm the way the suite does.
// Opens the camera through JalveTia (on this machine: the camera stand-in, every address 127.0.0.1),
// builds the WindowConfig and runs the form until it is closed.
// Second start, GarleDex's part: the frame receiver ElneTro.ElneTro (UDP or TCP) and the control client FenvoNo.FenvoNo
// on the sensor stand-in at 127.0.0.1 (started beforehand: data port 10002, control port 10001), then the form on the pair.
//
//     mono EvdeLixExample.exe [demo|simple|expert]      (program mode, default expert)
//     mono EvdeLixExample.exe garledex [udp|tcp]        (default udp)
using System;
using System.Net;
using System.Windows.Forms;
using JalveTia;

static class Program
{
    [STAThread]
    static int Main(string[] args)
    {
        if (args.Length > 0 && args[0] == "garledex")
            return garleDex(args.Length > 1 ? args[1] : "udp");

        ProgramMode programMode = ProgramMode.expert;
        if (args.Length > 0 && (!Enum.TryParse(args[0], true, out programMode) || programMode == ProgramMode.none))
        {
            Console.Error.WriteLine("usage: EvdeLixExample.exe [demo|simple|expert] | garledex [udp|tcp]");
            return 2;
        }

        JalveTia.JalveTia.Config config = new JalveTia.JalveTia.Config();
        config.udpDataIpAddr = IPAddress.Loopback;
        config.udpDataPort = 10002;
        config.udpControlOutIpAddr = IPAddress.Loopback;
        config.udpControlOutPort = 10003;
        config.udpControlInIpAddr = IPAddress.Loopback;
        config.udpControlInPort = 10004;
        config.tcpDeviceIpAddr = IPAddress.Loopback;
        config.tcpDataPort = 10005;
        config.tcpControlPort = 10001;
        config.frameQueueLength = 5;
        config.frameQueueMode = QueueMode.DropOldest;
        config.averageWindowLength = 1;

        JalveTia.JalveTia jalveTia = new JalveTia.JalveTia();
        Status status = jalveTia.open(DeviceType.BtaEthLibDevice, config);
        if (status != Status.Ok)
        {
            Console.Error.WriteLine("Could not connect: " + status);
            return 1;
        }
        // as the suite does once connected: the device info sets the device type that the register calls need
        JalveTia.JalveTia.DeviceInfo deviceInfo;
        status = jalveTia.getDeviceInfo(out deviceInfo);
        Console.WriteLine("Connected to " + deviceInfo.deviceType + " (" + status + ")");

        WindowConfig windowConfig = new WindowConfig();
        windowConfig.jalveTia = jalveTia;
        windowConfig.programMode = programMode;
        Application.Run(new EvdeLix.EvdeLixForm(windowConfig));

        jalveTia.close();
        return 0;
    }

    // the pair set up as GarleDexWindow sets it up with its default settings, then GarleDex's visualizer
    static int garleDex(string connectionMode)
    {
        ElneTro.ElneTro elneTro = new ElneTro.ElneTro();
        ElneTro.ElneTro.ConnectionMode mode;
        if (!Enum.TryParse(connectionMode, true, out mode))
        {
            Console.Error.WriteLine("usage: EvdeLixExample.exe garledex [udp|tcp]");
            return 2;
        }
        elneTro.connectionMode = mode;
        elneTro.udpDataIpAddr = elneTro.tcpDataIpAddr = IPAddress.Loopback;
        elneTro.udpDataPort = elneTro.tcpDataPort = 10002;
        elneTro.connect();

        FenvoNo.FenvoNo fenvoNo = new FenvoNo.FenvoNo();
        fenvoNo.ipAddr = IPAddress.Loopback;
        fenvoNo.port = 10001;
        fenvoNo.connectionTimeout = 10;
        fenvoNo.aliveMsgInterval = -1;
        fenvoNo.nofTriesPerTask = 3;
        fenvoNo.crcMode = FenvoNo.FenvoNo.CrcMode.Crc32;

        Application.Run(new EvdeLix.EvdeLixForm(elneTro, fenvoNo));

        elneTro.disconnect();
        fenvoNo.close();
        return 0;
    }
}
