// Example: starts the visualizer EvdeLix.EvdeLixForm the way the suite does.
// Opens the camera through JalveTia (on this machine: the camera stand-in, every address 127.0.0.1),
// builds the WindowConfig and runs the form until it is closed.
//
//     mono EvdeLixExample.exe [demo|simple|expert]      (program mode, default expert)
using System;
using System.Net;
using System.Windows.Forms;
using JalveTia;

static class Program
{
    [STAThread]
    static int Main(string[] args)
    {
        ProgramMode programMode = ProgramMode.expert;
        if (args.Length > 0 && (!Enum.TryParse(args[0], true, out programMode) || programMode == ProgramMode.none))
        {
            Console.Error.WriteLine("usage: EvdeLixExample.exe [demo|simple|expert]");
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
}
