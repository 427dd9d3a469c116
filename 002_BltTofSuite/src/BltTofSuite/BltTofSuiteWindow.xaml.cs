/*
 * Main window of a time-of-flight camera suite. It turns saved settings and command-line arguments
 * into connection settings, opens tool windows, and keeps one device connection open in the
 * background. Each settings control has a change handler that parses its text into the shared
 * config_. A background connection-monitor thread polls connect_ and passes config_ to
 * jalveTia_.open, then watches the link. A second thread pings the entered control and device
 * addresses once a second and colours their boxes. Library info events go into a queue that a 500
 * ms UI timer moves into the log box. setProgramMode shows or hides menu items and settings based
 * on the mode, the selected device family and which native libraries could be loaded.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Threading;
using System.Threading;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Drawing;
using System.Runtime.InteropServices;
using System.IO.Ports;

using JalveTia;


namespace Blt_Tof_Suite
{
    public partial class BltTofSuiteWindow : Window
    {
        /// <summary>
        /// Win32 import that only checkLibrary uses. It probes whether a native library can be
        /// loaded by its name; a zero handle means the load failed.
        /// </summary>
        [DllImport("kernel32", SetLastError = true)]
        static extern IntPtr LoadLibrary(string lpFileName);
        /// <summary>
        /// One flag per Libs member, indexed by the member's integer value. bltTofSuite_Loaded
        /// fills it, and setProgramMode reads it so that a tool's menu item only appears when its
        /// library loads. The length comes from the enum's name count, so adding a member resizes
        /// it automatically.
        /// </summary>
        bool[] libLoadable_ = new bool[Enum.GetNames(typeof(Libs)).Length];
        /// <summary>
        /// Each member name is passed unchanged to LoadLibrary, so it must match a library file
        /// name. The values must stay 0, 1, 2 … with no gaps, because they index libLoadable_.
        /// </summary>
        enum Libs : int
        {
            EvdeLix = 0,
            BltTofModel3d,
            BltTofObserver,
            BltTofDownloader,
            BltTofLogger,
            BltTofTester,
            SecurityZoneDemo,
            PresentationSwitch
        }

        /// <summary>
        /// Mirrors a subset of DeviceType by integer value. bltTofSuite_Loaded adds a supported
        /// device type to the device combo only if its value is defined here, so a type the library
        /// supports but that is missing here cannot be picked from the list.
        /// </summary>
        enum PublicDeviceType
        {
            BtaEthLibDevice = (int)DeviceType.BtaEthLibDevice,
            BtaP100LibDevice = (int)DeviceType.BtaP100LibDevice,
            BtaUartLibDevice = (int)DeviceType.BtaUartLibDevice,
            BtaUvcLibDevice = (int)DeviceType.BtaUvcLibDevice,
            BtaStreamLib = (int)DeviceType.BtaStreamLib,
            Argos3dP310 = (int)DeviceType.Argos3dP310,
            Argos3dP320 = (int)DeviceType.Argos3dP320,
            SentisTofP510 = (int)DeviceType.SentisTofP510,
            SentisTofP509EvalKit = (int)DeviceType.SentisTofP509EvalKit,  
            SentisTofM100 = (int)DeviceType.SentisTofM100,  
            TimUp19kS3Eth = (int)DeviceType.TimUp19kS3Eth,
            TimUp19kS3Spartan6 = (int)DeviceType.TimUp19kS3Spartan6,
            Argos3dP100 = (int)DeviceType.Argos3dP100,
            EPC610TofModule = (int)DeviceType.EPC610TofModule,
            TimUpOPT8140 = (int)DeviceType.TimUpOPT8140,
        }

        /// <summary>
        /// The single library instance that this window and every tool window share, handed over
        /// through WindowConfig or a constructor argument. It is created in bltTofSuite_Loaded, so
        /// nothing may use it before the window has loaded.
        /// </summary>
        JalveTia.JalveTia jalveTia_;

        /// <summary>
        /// Open tool windows built on Windows Forms. formClosed removes each one; when both this
        /// list and windows_ are empty, the main window closes too.
        /// </summary>
        List<System.Windows.Forms.Form> forms_;
        /// <summary>
        /// Open tool windows built on WPF, tracked the same way as forms_ through windowClosed.
        /// </summary>
        List<System.Windows.Window> windows_;

        /// <summary>
        /// UI-thread timer that moves queued info events into the log box every 500 ms.
        /// </summary>
        DispatcherTimer timerLog_;
        /// <summary>
        /// Filled by infoEventReceiver from any thread and emptied by timerLog_Tick on the UI
        /// thread. The queue object itself is the lock both sides take.
        /// </summary>
        Queue<string> elneTroInfoEvents_ = new Queue<string>();

        /// <summary>
        /// Runs connectionMonitorRunFunction. It is aborted only after closing has waited for the
        /// device to disconnect.
        /// </summary>
        Thread connectionMonitorThread_;
        Thread pingerThread_;
        /// <summary>
        /// Aborted and waited for at the start of closing, but only when it has been set.
        /// </summary>
        Thread debugThread_;
        /// <summary>
        /// Used only from the pinger thread, one Send at a time.
        /// </summary>
        Ping pinger_ = new Ping();
        /// <summary>
        /// Written by the UI-thread text handlers and read by the pinger thread. IPAddress.None
        /// means "do not ping"; the pinger then resets the box to black with no tooltip.
        /// </summary>
        IPAddress udpControlOutAddrToPing_;
        /// <summary>
        /// Same rule as udpControlOutAddrToPing_, for the device address box.
        /// </summary>
        IPAddress tcpDeviceAddrToPing_;

        /// <summary>
        /// The user's wish to be connected. The connect button toggles it, the -connect argument
        /// and the saved connected state set it, and closing clears it. The connection monitor
        /// polls it to decide whether to open, keep or close the connection.
        /// </summary>
        bool connect_;

        /// <summary>
        /// Parsed from the device combo's selected name. It controls which settings setProgramMode
        /// shows and which device type open receives.
        /// </summary>
        DeviceType deviceTypeToOpen_;
        ProgramMode programMode_;
        /// <summary>
        /// Built field by field by the settings change handlers and passed to jalveTia_.open as a
        /// whole when connecting. A field only changes when its control's handler runs.
        /// </summary>
        JalveTia.JalveTia.Config config_;

        /// <summary>
        /// Moves user settings to the current version, builds the XAML tree, adds the three-part
        /// version to the title and creates the empty tool-window lists. Library setup waits until
        /// bltTofSuite_Loaded.
        /// </summary>
        public BltTofSuiteWindow()
        {
            // Called when upgrading
            Assembly assembly = Assembly.GetExecutingAssembly();
            // User settings are kept per application version. When the version stored in the
            // settings differs from the assembly version, Upgrade copies the previous version's
            // values once. Storing the new version number stops the copy from happening on every
            // start.
            if (Properties.Settings.Default.ApplicationVersion != assembly.GetName().Version.ToString())
            {
                Properties.Settings.Default.Upgrade();
                Properties.Settings.Default.ApplicationVersion = assembly.GetName().Version.ToString();
                Properties.Settings.Default.Save();
            }

            // An InitializeComponent failure is reported instead of thrown, and the constructor
            // still runs to the end.
            try
            {
                InitializeComponent();
            }
            catch
            {
                MessageBox.Show("InitializeComponent() failed. please clear application settings in user folder");
            }
            Title = Title + " V" + assembly.GetName().Version.ToString(3);
            forms_ = new List<System.Windows.Forms.Form>();
            windows_ = new List<System.Windows.Window>();
        }

        /// <summary>
        /// Sets up the window once it has loaded. The order matters: create the library, probe the
        /// native libraries, load settings into the controls, apply command-line overrides, force
        /// every handler so config_ matches the controls, and only then start the worker threads
        /// and the log timer.
        /// </summary>
        private void bltTofSuite_Loaded(object sender, RoutedEventArgs e)
        {
            // Created and subscribed first, because the mirror and rotate handlers and every
            // WindowConfig below use jalveTia_.
            jalveTia_ = new JalveTia.JalveTia();
            jalveTia_.infoEvent += infoEventReceiver;
            jalveTia_.connectionModeChangedEvent += connectionModeChangedEvent;
            // Each Libs name is probed once here; the flags do not change while the program runs.
            foreach (int lib in Enum.GetValues(typeof(Libs)))
            {
                libLoadable_[lib] = checkLibrary(((Libs)lib).ToString());
            }

            // The mode none collapses all tool menu items and settings until values are loaded.
            // The real mode is applied later, when comboDevice_SelectionChanged calls
            // setProgramMode(programMode_).
            setProgramMode(ProgramMode.none);

            // A version menu item is hidden when the library reports no supported device types for
            // that family.
            if (JalveTia.JalveTia.supportedDeviceTypesEth.Count == 0)
            {
                itemShowVersionEth.Visibility = Visibility.Collapsed;
            }
            
            if (JalveTia.JalveTia.supportedDeviceTypesP100.Count == 0)
            {
                itemShowVersionP100.Visibility = Visibility.Collapsed;
            }
            
            if (JalveTia.JalveTia.supportedDeviceTypesUart.Count == 0)
            {
                itemShowVersionUart.Visibility = Visibility.Collapsed;
            }
            
            if (JalveTia.JalveTia.supportedDeviceTypesUvc.Count == 0)
            {
                itemShowVersionUvc.Visibility = Visibility.Collapsed;
            }
            
            if (JalveTia.JalveTia.supportedDeviceTypesStream.Count == 0)
            {
                itemShowVersionStream.Visibility = Visibility.Collapsed;
            }

            // Any exception below jumps to the catch at the end. The remaining startup steps are
            // skipped, including the start of the connection monitor, the pinger and the log
            // timer.
            try
            {
                Width = Properties.Settings.Default.mainSize.Width;
                Height = Properties.Settings.Default.mainSize.Height;
                Left = Properties.Settings.Default.mainPos.X;
                Top = Properties.Settings.Default.mainPos.Y;

                // Calling the click handler with null arguments works because it only reads
                // IsChecked. This pushes the saved state into the library.
                itemMirror.IsChecked = Properties.Settings.Default.mirrorData;
                itemMirror_Click(null, null);

                itemRotate180.IsChecked = Properties.Settings.Default.rotate180Data;
                itemRotate180_Click(null, null);

                comboDeviceTypeToOpen.Items.Clear();
                // The combo holds enum names as strings, so selection everywhere else is done by
                // comparing names.
                foreach (DeviceType deviceType in JalveTia.JalveTia.supportedDeviceTypes)
                {
                    if( Enum.IsDefined(typeof(PublicDeviceType), (int)deviceType) )
                    {
                        comboDeviceTypeToOpen.Items.Add(deviceType.ToString());
                    }
                }
                // With no device types the program still starts; only a warning is shown.
                if (comboDeviceTypeToOpen.Items.IsEmpty)
                {
                    MessageBox.Show("No BtaXXXLib plugin could be loaded." + Environment.NewLine +
                        "You need to install BtaLib plugins and/or its dependencies (for example Microsoft Visual C++ 2010 Redistributable Package).",
                        "Error loading libraries", MessageBoxButton.OK, MessageBoxImage.Warning);
                }
                // The device is stored as its name, so this selects it only if the combo contains
                // the same string.
                comboDeviceTypeToOpen.SelectedItem = Properties.Settings.Default.deviceTypeToOpen;

                tbUdpDataIpAddr.Text = Properties.Settings.Default.udpDataIpAddr;
                tbUdpDataPort.Text = Properties.Settings.Default.udpDataPort;
                tbUdpControlOutIpAddr.Text = Properties.Settings.Default.udpControlOutIpAddr;
                tbUdpControlOutPort.Text = Properties.Settings.Default.udpControlOutPort;
                tbUdpControlInIpAddr.Text = Properties.Settings.Default.udpControlInIpAddr;
                tbUdpControlInPort.Text = Properties.Settings.Default.udpControlInPort;
                tbTcpDataPort.Text = Properties.Settings.Default.tcpDataPort;
                tbTcpDeviceIpAddr.Text = Properties.Settings.Default.deviceIpAddr;
                tbTcpControlPort.Text = Properties.Settings.Default.tcpControlPort;

                // The port list is filled before the saved index is applied, because that index
                // points into the current list of ports rather than naming a port.
                comboUartPortName_DropDownOpened(null, null);
                comboUartPortName.SelectedIndex = Properties.Settings.Default.uartPortName;
                tbUartBaudRate.Text = Properties.Settings.Default.uartBaudRate;
                tbUartDataBits.Text = Properties.Settings.Default.uartDataBits;
                // The order of these items matters. comboUartStopBits_SelectionChanged adds 1 to
                // the index: index 0 gives StopBits.One (1), 1 gives Two (2), 2 gives OnePointFive
                // (3).
                comboUartStopBits.Items.Add(System.IO.Ports.StopBits.One.ToString());
                comboUartStopBits.Items.Add(System.IO.Ports.StopBits.Two.ToString());
                comboUartStopBits.Items.Add(System.IO.Ports.StopBits.OnePointFive.ToString());
                comboUartStopBits.SelectedIndex = Properties.Settings.Default.uartStopBits;
                // Here the index equals the Parity value (None 0, Odd 1, Even 2, Mark 3, Space 4).
                // comboUartParity_SelectionChanged casts the index directly.
                comboUartParity.Items.Add(System.IO.Ports.Parity.None.ToString());
                comboUartParity.Items.Add(System.IO.Ports.Parity.Odd.ToString());
                comboUartParity.Items.Add(System.IO.Ports.Parity.Even.ToString());
                comboUartParity.Items.Add(System.IO.Ports.Parity.Mark.ToString());
                comboUartParity.Items.Add(System.IO.Ports.Parity.Space.ToString());
                comboUartParity.SelectedIndex = Properties.Settings.Default.uartParity;
                tbUartTransmitterAddress.Text = Properties.Settings.Default.uartTransmitterAddress;
                tbUartReceiverAddress.Text = Properties.Settings.Default.uartReceiverAddress;
                tbBltstreamFilename.Text = Properties.Settings.Default.bltstreamFilename;

                comboFrameMode.Items.Clear();
                // Names are added in declaration order. comboFrameQueueMode_SelectionChanged casts
                // the selected index straight to QueueMode, which is only correct while the enum's
                // values are 0, 1, 2 … in that order.
                foreach (string inVal in Enum.GetNames(typeof(QueueMode)))
                {
                    comboFrameQueueMode.Items.Add(inVal);
                }
                comboFrameQueueMode.SelectedIndex = Properties.Settings.Default.frameQueueMode;
                tbFrameQueueLength.Text = Properties.Settings.Default.frameQueueLength;

                tbAverageWindowLength.Text = Properties.Settings.Default.averageWindowLength;
                tbPon.Text = Properties.Settings.Default.pon;
                tbSerialNumber.Text = Properties.Settings.Default.serialNumber;
                tbCalibFilename.Text = Properties.Settings.Default.calibFileName;
                tbZFactorsFilename.Text = Properties.Settings.Default.zFactorsFileName;
                tbWigglingFilename.Text = Properties.Settings.Default.wigglingFileName;
                comboFrameMode.Items.Clear();
                // The same rule holds for FrameMode: comboFrameMode_SelectionChanged casts the
                // index to the enum.
                foreach (string inVal in Enum.GetNames(typeof(FrameMode)))
                {
                    comboFrameMode.Items.Add(inVal);
                }
                comboFrameMode.SelectedIndex = Properties.Settings.Default.frameMode;
                tbVerbosity.Text = Properties.Settings.Default.verbosity;
                cbUseFrameArrived.IsChecked = Properties.Settings.Default.useFrameArrived;

                // The saved mode is the default, and command-line flags below may replace it.
                programMode_ = (ProgramMode)Properties.Settings.Default.programMode;

                bool createVisualizer = true;
                // The first element is the executable path. It matches none of the options, so it
                // has no effect.
                string[] args = Environment.GetCommandLineArgs();
                // Every argument is tested against every option in turn. When a prefix matches,
                // par is replaced by the rest of the string. A mode flag sets programMode_
                // immediately, so it only reaches the -presentation and -model3d windows created
                // by later arguments.
                foreach (string arg in args)
                {
                    string par = arg;

                    if (par == "-expert")
                    {
                        programMode_ = ProgramMode.expert;
                    }
                    else if (par == "-simple")
                    {
                        programMode_ = ProgramMode.simple;
                    }
                    else if (par == "-demo")
                    {
                        programMode_ = ProgramMode.demo;
                    }

                    // Accepts an optional parenthesised list after the name. For example
                    // "-presentation1(windowPosX=100,windowPosY=50)" leaves
                    // "(windowPosX=100,windowPosY=50)" for parseWindowParameters.
                    if (par.StartsWith("-presentation1"))
                    {
                        par = par.Substring("-presentation1".Length);
                        JalveTia.WindowConfig windowConfig = new JalveTia.WindowConfig();
                        windowConfig.jalveTia = jalveTia_;
                        windowConfig.programMode = programMode_;
                        parseWindowParameters(par, ref windowConfig);

                        // Any exception while creating the window is reported as a library that
                        // could not be loaded, and the argument loop continues.
                        try
                        {
                            showPresentation1(windowConfig);
                        }
                        catch
                        {
                            MessageBox.Show("Could not load dynamic library", "Library not found", MessageBoxButton.OK, MessageBoxImage.Error);
                        }
                    }

                    // Same handling as -presentation1, for the second presentation window.
                    if (par.StartsWith("-presentation2"))
                    {
                        par = par.Substring("-presentation2".Length);
                        JalveTia.WindowConfig windowConfig = new JalveTia.WindowConfig();
                        windowConfig.jalveTia = jalveTia_;
                        windowConfig.programMode = programMode_;
                        parseWindowParameters(par, ref windowConfig);

                        try
                        {
                            showPresentation2(windowConfig);
                        }
                        catch
                        {
                            MessageBox.Show("Could not load dynamic library", "Library not found", MessageBoxButton.OK, MessageBoxImage.Error);
                        }
                    }

                    // Opens a 3D model window configured the same way. It can be combined with the
                    // default visualizer.
                    if (par.StartsWith("-model3d"))
                    {
                        par = par.Substring("-model3d".Length);
                        JalveTia.WindowConfig windowConfig = new JalveTia.WindowConfig();
                        windowConfig.jalveTia = jalveTia_;
                        windowConfig.programMode = programMode_;
                        parseWindowParameters(par, ref windowConfig);

                        try
                        {
                            showModel3d(windowConfig);
                        }
                        catch
                        {
                            MessageBox.Show("Could not load dynamic library", "Library not found", MessageBoxButton.OK, MessageBoxImage.Error);
                        }
                    }


                    // These flags must match exactly, without a suffix.
                    if (par == "-novisualizer")
                    {
                        createVisualizer = false;
                    }
                    if (par == "-connect")
                    {
                        connect_ = true;
                    }

                    if (par == "-minimized")
                    {
                        WindowState = WindowState.Minimized;
                    }

                    // Enum.TryParse accepts a DeviceType name such as device=BtaEthLibDevice. A
                    // value that does not parse leaves the current selection unchanged.
                    if (par.StartsWith("device="))
                    {
                        par = par.Substring("device=".Length);
                        JalveTia.DeviceType deviceType;
                        if (Enum.TryParse(par, out deviceType))
                            comboDeviceTypeToOpen.SelectedItem = deviceType.ToString();
                    }
                    // The key=value options below only write control text. The matching handlers
                    // copy the values into config_, and they are also called directly after the
                    // loop.
                    if (par.StartsWith("udpDataIp="))
                    {
                        par = par.Substring("udpDataIp=".Length);
                        tbUdpDataIpAddr.Text = par;
                    }
                    if (par.StartsWith("udpDataPort="))
                    {
                        par = par.Substring("udpDataPort=".Length);
                        tbUdpDataPort.Text = par;
                    }
                    if (par.StartsWith("udpControlOutIp="))
                    {
                        par = par.Substring("udpControlOutIp=".Length);
                        tbUdpControlOutIpAddr.Text = par;
                    }
                    if (par.StartsWith("udpControlOutPort="))
                    {
                        par = par.Substring("udpControlOutPort=".Length);
                        tbUdpControlOutPort.Text = par;
                    }
                    if (par.StartsWith("udpControlInIp="))
                    {
                        par = par.Substring("udpControlInIp=".Length);
                        tbUdpControlInIpAddr.Text = par;
                    }
                    if (par.StartsWith("udpControlInPort="))
                    {
                        par = par.Substring("udpControlInPort=".Length);
                        tbUdpControlInPort.Text = par;
                    }
                    if (par.StartsWith("tcpDeviceIp="))
                    {
                        par = par.Substring("tcpDeviceIp=".Length);
                        tbTcpDeviceIpAddr.Text = par;
                    }
                    if (par.StartsWith("tcpDataPort="))
                    {
                        par = par.Substring("tcpDataPort=".Length);
                        tbTcpDataPort.Text = par;
                    }
                    if (par.StartsWith("tcpControlPort="))
                    {
                        par = par.Substring("tcpControlPort=".Length);
                        tbTcpControlPort.Text = par;
                    }

                    if (par.StartsWith("frameQueueLength="))
                    {
                        par = par.Substring("frameQueueLength=".Length);
                        tbFrameQueueLength.Text = par;
                    }
                    if (par.StartsWith("frameQueueMode="))
                    {
                        par = par.Substring("frameQueueMode=".Length);
                        // Enum.Parse throws on an unknown name, and the method's final catch
                        // handles that. The parsed value is used as the combo index, so it must
                        // equal the name's position.
                        comboFrameQueueMode.SelectedIndex = (int)Enum.Parse(typeof(QueueMode), par);
                    }

                    if (par.StartsWith("averageWindowLength="))
                    {
                        par = par.Substring("averageWindowLength=".Length);
                        tbAverageWindowLength.Text = par;
                    }
                    if (par.StartsWith("pon="))
                    {
                        par = par.Substring("pon=".Length);
                        tbPon.Text = par;
                    }
                    if (par.StartsWith("serialNumber="))
                    {
                        par = par.Substring("serialNumber=".Length);
                        tbSerialNumber.Text = par;
                    }
                    if (par.StartsWith("calibFileName="))
                    {
                        par = par.Substring("calibFileName=".Length);
                        tbCalibFilename.Text = par;
                    }
                    if (par.StartsWith("zFactorsFileName="))
                    {
                        par = par.Substring("zFactorsFileName=".Length);
                        tbZFactorsFilename.Text = par;
                    }
                    if (par.StartsWith("wigglingFileName="))
                    {
                        par = par.Substring("wigglingFileName=".Length);
                        tbWigglingFilename.Text = par;
                    }
                    if (par.StartsWith("frameMode="))
                    {
                        par = par.Substring("frameMode=".Length);
                        // Same by-name parse and value-as-index rule as frameQueueMode.
                        comboFrameMode.SelectedIndex = (int)Enum.Parse(typeof(FrameMode), par);
                    }
                    if (par.StartsWith("verbosity="))
                    {
                        par = par.Substring("verbosity=".Length);
                        tbVerbosity.Text = par;
                    }
                    if (par.StartsWith("useFrameArrived="))
                    {
                        par = par.Substring("useFrameArrived=".Length);
                        // Only the exact text "false" unchecks the box; anything else, such as
                        // "0", checks it.
                        cbUseFrameArrived.IsChecked = (par == "false") ? false : true;
                    }

                    if (par.StartsWith("bltstreamFilename="))
                    {
                        par = par.Substring("bltstreamFilename=".Length);
                        tbBltstreamFilename.Text = par;
                    }
                }

                // force update of labels depending on selected device.
                comboDevice_SelectionChanged(null, null);

                // force update of tables
                tbUdpDataIpAddr_TextChanged(null, null);
                tbUdpDataPort_TextChanged(null, null);
                tbUdpControlOutIpAddr_TextChanged(null, null);
                tbUdpControlOutPort_TextChanged(null, null);
                tbUdpControlInIpAddr_TextChanged(null, null);
                tbUdpControlInPort_TextChanged(null, null);
                tbTcpDataPort_TextChanged(null, null);
                tbDeviceIpAddr_TextChanged(null, null);
                tbControlPort_TextChanged(null, null);
                tbBltstreamFilename_TextChanged(null, null);
                // The combo and checkbox handlers are also called directly. This makes config_
                // match the controls even when a saved value equals the control's current value
                // and no change event fired.
                comboFrameQueueMode_SelectionChanged(null, null);
                tbFrameQueueLength_TextChanged(null, null);
                tbAverageWindowLength_TextChanged(null, null);
                tbPon_TextChanged(null, null);
                tbSerialNumber_TextChanged(null, null);
                tbCalibFilename_TextChanged(null, null);
                tbZFactorsFilename_TextChanged(null, null);
                tbWigglingFilename_TextChanged(null, null);
                comboFrameMode_SelectionChanged(null, null);
                tbVerbosity_TextChanged(null, null);
                cbUseFrameArrived_Changed(null, null);

                // Closing saves whether a connection was wanted. The flag is cleared and saved
                // here at once, so the automatic reconnect applies to this start only until
                // closing writes connect_ again.
                if (Properties.Settings.Default.connected == true)
                {
                    connect_ = true;
                    Properties.Settings.Default.connected = false;
                    Properties.Settings.Default.Save();
                }

                // The default visualizer gets a WindowConfig with no position values. The
                // -novisualizer argument skips it.
                if (createVisualizer == true)
                {
                    JalveTia.WindowConfig windowConfig = new JalveTia.WindowConfig();
                    windowConfig.jalveTia = jalveTia_;
                    windowConfig.programMode = programMode_;

                    try
                    {
                        showVisualizer(windowConfig);
                    }
                    catch
                    {
                        MessageBox.Show("Could not load dynamic library", "Library not found", MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                }

                // Both threads start only after the forced handler calls above, so config_ and the
                // two ping addresses already hold the values from settings and arguments.
                connectionMonitorThread_ = new Thread(new ThreadStart(connectionMonitorRunFunction));
                connectionMonitorThread_.Name = "connectionMonitorThread";
                connectionMonitorThread_.Start();
                pingerThread_ = new Thread(new ThreadStart(pingerRunFunction));
                pingerThread_.Start();

                // At most ten queued messages are moved into the log per tick; see timerLog_Tick.
                timerLog_ = new DispatcherTimer();
                timerLog_.Tick += new EventHandler(timerLog_Tick);
                timerLog_.Interval = new TimeSpan(0, 0, 0, 0, 500);
                timerLog_.Start();

                // show about box at first start
                if (Properties.Settings.Default.firstStart == true)
                {
                    // The about box opens on every start until the first close, which sets
                    // firstStart to false.
                    itemShowAbout_Click(null, null);
                }
            }
            catch (Exception err)
            {
                // Builds one message from the exception text, the inner exception's text if
                // present, and the stack trace.
                string str = err.Message;
                if (err.InnerException != null)
                {
                    str += System.Environment.NewLine + err.InnerException.Message;
                }
                str += System.Environment.NewLine + err.StackTrace;
                MessageBox.Show(str, "BltTofSuite error while loading", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Thread body that alternates between two device types while toggling connect_. It
        /// disconnects, waits 5 s, selects the Ethernet type and connects for 10 s. Then it
        /// disconnects, waits 4 s, selects the P100 type and connects for 15 s, so one cycle takes
        /// 34 s. The combo is set through the dispatcher so its selection handler updates
        /// deviceTypeToOpen_ on the UI thread. Aborting the thread at closing ends the loop through
        /// the ThreadAbortException catch.
        /// </summary>
        void debugTimerRunFunction()
        {
            try
            {

                while (true)
                {
                    connect_ = false;
                    Thread.Sleep(5 * 1000);
                    Dispatcher.Invoke(new Action(() => { comboDeviceTypeToOpen.SelectedItem = DeviceType.BtaEthLibDevice.ToString(); }));
                    connect_ = true;
                    Thread.Sleep(10 * 1000);

                    connect_ = false;
                    Thread.Sleep(4 * 1000);
                    Dispatcher.Invoke(new Action(() => { comboDeviceTypeToOpen.SelectedItem = DeviceType.BtaP100LibDevice.ToString(); }));
                    connect_ = true;
                    Thread.Sleep(15 * 1000);
                }
            }
            catch (ThreadAbortException)
            {

            }
        }

        /// <summary>
        /// Reads a window's start layout from a list such as
        /// "(windowPosX=10,windowPosY=20,openGlAngleY=45)". At most one leading "(" and one
        /// trailing ")" are removed, then the text is split on commas. Unknown keys are ignored. A
        /// value that fails to parse sets its field to 0, because TryParse always writes its out
        /// argument. The float values use the current culture's decimal separator.
        /// </summary>
        void parseWindowParameters(string args, ref JalveTia.WindowConfig windowConfig)
        {
            if (args.StartsWith("("))
            {
                args = args.Substring(1);
            }
            if (args.EndsWith(")"))
            {
                args = args.Substring(0, args.Length - 1);
            }

            // An empty list gives one empty entry, which matches no key and changes nothing.
            string[] argList = args.Split(',');
            foreach (string arg in argList)
            {
                string par = arg;
                if (par.StartsWith("windowState="))
                {
                    par = par.Substring("windowState=".Length);
                    int.TryParse(par, out windowConfig.windowState);
                }
                else if (par.StartsWith("windowPosX="))
                {
                    par = par.Substring("windowPosX=".Length);
                    int.TryParse(par, out windowConfig.windowPosX);
                }
                else if (par.StartsWith("windowPosY="))
                {
                    par = par.Substring("windowPosY=".Length);
                    int.TryParse(par, out windowConfig.windowPosY);
                }

                else if (par.StartsWith("openGlPosX="))
                {
                    par = par.Substring("openGlPosX=".Length);
                    float.TryParse(par, out windowConfig.openGlPosX);
                }
                else if (par.StartsWith("openGlPosY="))
                {
                    par = par.Substring("openGlPosY=".Length);
                    float.TryParse(par, out windowConfig.openGlPosY);
                }
                else if (par.StartsWith("openGlPosZ="))
                {
                    par = par.Substring("openGlPosZ=".Length);
                    float.TryParse(par, out windowConfig.openGlPosZ);
                }
                else if (par.StartsWith("openGlAngleX="))
                {
                    par = par.Substring("openGlAngleX=".Length);
                    float.TryParse(par, out windowConfig.openGlAngleX);
                }
                else if (par.StartsWith("openGlAngleY="))
                {
                    par = par.Substring("openGlAngleY=".Length);
                    float.TryParse(par, out windowConfig.openGlAngleY);
                }
            }
        }

        /// <summary>
        /// First collapses every tool menu item and settings control, then shows them again in
        /// layers by mode, device family and library availability. Finally it stores the mode and
        /// passes it to each Windows Forms tool. The layers add up: demo, simple and expert share
        /// the first set, simple and expert add more, and expert adds the developer menu and the
        /// log. With the mode none nothing is shown again.
        /// </summary>
        void setProgramMode(ProgramMode programMode)
        {
            itemShowVisualizer.Visibility = Visibility.Collapsed;
            itemShowModel3d.Visibility = Visibility.Collapsed;
            itemShowObserver.Visibility = Visibility.Collapsed;
            itemShowDownloader.Visibility = Visibility.Collapsed;
            itemShowLogger.Visibility = Visibility.Collapsed;
            itemShowTester.Visibility = Visibility.Collapsed;
            itemDevUtils.Visibility = Visibility.Collapsed;

            itemShowPresentation1.Visibility = Visibility.Collapsed;
            itemShowPresentation2.Visibility = Visibility.Collapsed;
            itemShowSecurityZone.Visibility = Visibility.Collapsed;
            itemShowPresentationSwitch.Visibility = Visibility.Collapsed;
            itemDemos.Visibility = Visibility.Collapsed;

            lbUdpDataIpAddr.Visibility = Visibility.Collapsed;
            tbUdpDataIpAddr.Visibility = Visibility.Collapsed;
            lbUdpDataPort.Visibility = Visibility.Collapsed;
            tbUdpDataPort.Visibility = Visibility.Collapsed;
            lbUdpControlOutIpAddr.Visibility = Visibility.Collapsed;
            tbUdpControlOutIpAddr.Visibility = Visibility.Collapsed;
            lbUdpControlOutPort.Visibility = Visibility.Collapsed;
            tbUdpControlOutPort.Visibility = Visibility.Collapsed;
            lbUdpControlInIpAddr.Visibility = Visibility.Collapsed;
            tbUdpControlInIpAddr.Visibility = Visibility.Collapsed;
            lbUdpControlInPort.Visibility = Visibility.Collapsed;
            tbUdpControlInPort.Visibility = Visibility.Collapsed;

            lbTcpDeviceIpAddr.Visibility = Visibility.Collapsed;
            tbTcpDeviceIpAddr.Visibility = Visibility.Collapsed;
            lbTcpDataPort.Visibility = Visibility.Collapsed;
            tbTcpDataPort.Visibility = Visibility.Collapsed;
            lbTcpControlPort.Visibility = Visibility.Collapsed;
            tbTcpControlPort.Visibility = Visibility.Collapsed;

            lbUartPortName.Visibility = Visibility.Collapsed;
            comboUartPortName.Visibility = Visibility.Collapsed;
            lbUartBaudRate.Visibility = Visibility.Collapsed;
            tbUartBaudRate.Visibility = Visibility.Collapsed;
            lbUartDataBits.Visibility = Visibility.Collapsed;
            tbUartDataBits.Visibility = Visibility.Collapsed;
            lbUartStopBits.Visibility = Visibility.Collapsed;
            comboUartStopBits.Visibility = Visibility.Collapsed;
            lbUartParity.Visibility = Visibility.Collapsed;
            comboUartParity.Visibility = Visibility.Collapsed;
            lbUartTransmitterAddress.Visibility = Visibility.Collapsed;
            tbUartTransmitterAddress.Visibility = Visibility.Collapsed;
            lbUartReceiverAddress.Visibility = Visibility.Collapsed;
            tbUartReceiverAddress.Visibility = Visibility.Collapsed;

            lbFrameQueueLength.Visibility = Visibility.Collapsed;
            tbFrameQueueLength.Visibility = Visibility.Collapsed;
            lbFrameQueueMode.Visibility = Visibility.Collapsed;
            comboFrameQueueMode.Visibility = Visibility.Collapsed;

            lbAverageWindowLength.Visibility = Visibility.Collapsed;
            tbAverageWindowLength.Visibility = Visibility.Collapsed;

            lbPon.Visibility = Visibility.Collapsed;
            tbPon.Visibility = Visibility.Collapsed;
            lbSerialNumber.Visibility = Visibility.Collapsed;
            tbSerialNumber.Visibility = Visibility.Collapsed;
            lbCalibFilename.Visibility = Visibility.Collapsed;
            tbCalibFilename.Visibility = Visibility.Collapsed;
            lbZFactorsFilename.Visibility = Visibility.Collapsed;
            tbZFactorsFilename.Visibility = Visibility.Collapsed;
            lbWigglingFilename.Visibility = Visibility.Collapsed;
            tbWigglingFilename.Visibility = Visibility.Collapsed;

            lbFrameMode.Visibility = Visibility.Collapsed;
            comboFrameMode.Visibility = Visibility.Collapsed;
            lbVerbosity.Visibility = Visibility.Collapsed;
            tbVerbosity.Visibility = Visibility.Collapsed;

            lbBltstreamFilename.Visibility = Visibility.Collapsed;
            tbBltstreamFilename.Visibility = Visibility.Collapsed;

            lbUseFrameArrived.Visibility = Visibility.Collapsed;
            cbUseFrameArrived.Visibility = Visibility.Collapsed;

            // The log grid row has height 0 except in expert mode, which sets it to 300 below.
            rowDefinitionLogGrid.Height = new GridLength(0.0f);

            // The mode menu items are rewritten by each block that matches, so the last one wins.
            // For expert all three blocks run and expert ends with the Demo and Simple items
            // visible and the Expert item hidden.
            if (programMode == ProgramMode.demo || programMode == ProgramMode.simple || programMode == ProgramMode.expert)
            {
                if (libLoadable_[(int)Libs.EvdeLix]) itemShowVisualizer.Visibility = Visibility.Visible;
                if (libLoadable_[(int)Libs.BltTofModel3d]) itemShowModel3d.Visibility = Visibility.Visible;
                if (libLoadable_[(int)Libs.BltTofObserver]) itemShowObserver.Visibility = Visibility.Visible;

                // The Demos submenu appears only when at least one demo library loaded.
                bool demosAvailable = false;
                if (libLoadable_[(int)Libs.PresentationSwitch]) { demosAvailable = true; itemShowPresentation1.Visibility = Visibility.Visible; itemShowPresentation2.Visibility = Visibility.Visible; itemShowPresentationSwitch.Visibility = Visibility.Visible; }
                if (libLoadable_[(int)Libs.SecurityZoneDemo]) { demosAvailable = true; itemShowSecurityZone.Visibility = Visibility.Visible; }

                if (demosAvailable)
                    itemDemos.Visibility = Visibility.Visible;

                itemDemoMode.Visibility = Visibility.Collapsed;
                itemSimpleMode.Visibility = Visibility.Visible;
                itemExpertMode.Visibility = Visibility.Visible;
            }
            if (programMode == ProgramMode.simple || programMode == ProgramMode.expert)
            {
                if (libLoadable_[(int)Libs.BltTofLogger]) itemShowLogger.Visibility = Visibility.Visible;
                if (libLoadable_[(int)Libs.BltTofDownloader]) itemShowDownloader.Visibility = Visibility.Visible;
                if (libLoadable_[(int)Libs.BltTofTester]) itemShowTester.Visibility = Visibility.Visible;

                itemDemoMode.Visibility = Visibility.Visible;
                itemSimpleMode.Visibility = Visibility.Collapsed;
                itemExpertMode.Visibility = Visibility.Visible;
            }
            if (programMode == ProgramMode.expert)
            {
                itemDevUtils.Visibility = Visibility.Visible;

                itemDemoMode.Visibility = Visibility.Visible;
                itemSimpleMode.Visibility = Visibility.Visible;
                itemExpertMode.Visibility = Visibility.Collapsed;

                rowDefinitionLogGrid.Height = new GridLength(300.0f);
            }

            // The frame-queue, verbosity and frame-arrived controls are for the expert mode only,
            // and only when a device type is selected.
            if(deviceTypeToOpen_ != DeviceType.none)
            {
                if (programMode == ProgramMode.expert)
                {
                    lbFrameQueueLength.Visibility = Visibility.Visible;
                    tbFrameQueueLength.Visibility = Visibility.Visible;
                    lbFrameQueueMode.Visibility = Visibility.Visible;
                    comboFrameQueueMode.Visibility = Visibility.Visible;

                    lbVerbosity.Visibility = Visibility.Visible;
                    tbVerbosity.Visibility = Visibility.Visible;

                    lbUseFrameArrived.Visibility = Visibility.Visible;
                    cbUseFrameArrived.Visibility = Visibility.Visible;
                }
            }

            // Exactly one family branch can run, chosen through the library's per-family type
            // lists in this order. A UVC device adds no extra controls.
            if (JalveTia.JalveTia.supportedDeviceTypesEth.Contains(deviceTypeToOpen_))
            {
                if (programMode == ProgramMode.simple || programMode == ProgramMode.expert)
                {
                    lbUdpDataIpAddr.Visibility = Visibility.Visible;
                    tbUdpDataIpAddr.Visibility = Visibility.Visible;
                    lbUdpDataPort.Visibility = Visibility.Visible;
                    tbUdpDataPort.Visibility = Visibility.Visible;
                    lbUdpControlOutIpAddr.Visibility = Visibility.Visible;
                    tbUdpControlOutIpAddr.Visibility = Visibility.Visible;
                    lbUdpControlOutPort.Visibility = Visibility.Visible;
                    tbUdpControlOutPort.Visibility = Visibility.Visible;
                    lbUdpControlInIpAddr.Visibility = Visibility.Visible;
                    tbUdpControlInIpAddr.Visibility = Visibility.Visible;
                    lbUdpControlInPort.Visibility = Visibility.Visible;
                    tbUdpControlInPort.Visibility = Visibility.Visible;

                    lbTcpDeviceIpAddr.Visibility = Visibility.Visible;
                    tbTcpDeviceIpAddr.Visibility = Visibility.Visible;
                    lbTcpDataPort.Visibility = Visibility.Visible;
                    tbTcpDataPort.Visibility = Visibility.Visible;
                    lbTcpControlPort.Visibility = Visibility.Visible;
                    tbTcpControlPort.Visibility = Visibility.Visible;

                    lbPon.Visibility = Visibility.Visible;
                    tbPon.Visibility = Visibility.Visible;
                    lbSerialNumber.Visibility = Visibility.Visible;
                    tbSerialNumber.Visibility = Visibility.Visible;

                    lbFrameMode.Visibility = Visibility.Visible;
                    comboFrameMode.Visibility = Visibility.Visible;
                }
            }
            else if (JalveTia.JalveTia.supportedDeviceTypesP100.Contains(deviceTypeToOpen_))
            {
                if (programMode == ProgramMode.simple || programMode == ProgramMode.expert)
                {
                    lbAverageWindowLength.Visibility = Visibility.Visible;
                    tbAverageWindowLength.Visibility = Visibility.Visible;

                    lbPon.Visibility = Visibility.Visible;
                    tbPon.Visibility = Visibility.Visible;
                    lbSerialNumber.Visibility = Visibility.Visible;
                    tbSerialNumber.Visibility = Visibility.Visible;

                    lbFrameMode.Visibility = Visibility.Visible;
                    comboFrameMode.Visibility = Visibility.Visible;
                }
                // P100 calibration file inputs are shown in the expert mode only, on top of the
                // simple-mode set above.
                if (programMode == ProgramMode.expert)
                {
                    lbCalibFilename.Visibility = Visibility.Visible;
                    tbCalibFilename.Visibility = Visibility.Visible;
                    lbZFactorsFilename.Visibility = Visibility.Visible;
                    tbZFactorsFilename.Visibility = Visibility.Visible;
                    lbWigglingFilename.Visibility = Visibility.Visible;
                    tbWigglingFilename.Visibility = Visibility.Visible;
                }
            }
            else if (JalveTia.JalveTia.supportedDeviceTypesUart.Contains(deviceTypeToOpen_))
            {
                if (programMode == ProgramMode.simple || programMode == ProgramMode.expert)
                {
                    lbUartPortName.Visibility = Visibility.Visible;
                    comboUartPortName.Visibility = Visibility.Visible;

                    lbFrameMode.Visibility = Visibility.Visible;
                    comboFrameMode.Visibility = Visibility.Visible;
                }
                // The full serial line settings appear in the expert mode only; the simple mode
                // shows just the port and the frame mode.
                if (programMode == ProgramMode.expert)
                {
                    lbUartBaudRate.Visibility = Visibility.Visible;
                    tbUartBaudRate.Visibility = Visibility.Visible;
                    lbUartDataBits.Visibility = Visibility.Visible;
                    tbUartDataBits.Visibility = Visibility.Visible;
                    lbUartStopBits.Visibility = Visibility.Visible;
                    comboUartStopBits.Visibility = Visibility.Visible;
                    lbUartParity.Visibility = Visibility.Visible;
                    comboUartParity.Visibility = Visibility.Visible;
                    lbUartTransmitterAddress.Visibility = Visibility.Visible;
                    tbUartTransmitterAddress.Visibility = Visibility.Visible;
                    lbUartReceiverAddress.Visibility = Visibility.Visible;
                    tbUartReceiverAddress.Visibility = Visibility.Visible;
                }
            }
            else if (JalveTia.JalveTia.supportedDeviceTypesUvc.Contains(deviceTypeToOpen_))
            {

            }
            else if (JalveTia.JalveTia.supportedDeviceTypesStream.Contains(deviceTypeToOpen_))
            {
                if (programMode == ProgramMode.simple || programMode == ProgramMode.expert)
                {
                    lbBltstreamFilename.Visibility = Visibility.Visible;
                    tbBltstreamFilename.Visibility = Visibility.Visible;
                }
            }

            // Stored after the controls are updated. comboDevice_SelectionChanged passes
            // programMode_ itself back in to refresh the controls for a new device.
            programMode_ = programMode;

            // Every form in forms_ is cast to WindowInterface, so each Windows Forms tool must
            // implement it or the cast throws. WPF tools in windows_ are not told about the mode.
            foreach (System.Windows.Forms.Form form in forms_)
            {
                JalveTia.WindowInterface windowInterface = (JalveTia.WindowInterface)form;
                windowInterface.setProgramMode(programMode);
            }
        }

        /// <summary>
        /// Shuts down in a fixed order. It stops the test thread, saves settings, unsubscribes from
        /// the library, asks the monitor to disconnect and waits for it, aborts the worker threads,
        /// and closes the tool windows. connect_ is saved before it is cleared, so the next start
        /// reconnects if a connection was wanted.
        /// </summary>
        private void bltTofSuiteWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (debugThread_ != null)
            {
                debugThread_.Abort();
                while (debugThread_.IsAlive)
                {
                    Thread.Sleep(1);
                }
            }

            // The position and size are saved as whole numbers, so fractional WPF units are cut
            // off.
            Properties.Settings.Default.mainPos = new System.Drawing.Point((int)Left, (int)Top);
            Properties.Settings.Default.mainSize = new System.Drawing.Size((int)Width, (int)Height);
            Properties.Settings.Default.programMode = (int)programMode_;
            Properties.Settings.Default.firstStart = false;

            Properties.Settings.Default.mirrorData = itemMirror.IsChecked;
            Properties.Settings.Default.rotate180Data = itemRotate180.IsChecked;

            Properties.Settings.Default.connected = connect_;

            // Saved as the enum name so that bltTofSuite_Loaded can match it against the combo's
            // string items.
            Properties.Settings.Default.deviceTypeToOpen = deviceTypeToOpen_.ToString();
            Properties.Settings.Default.udpDataIpAddr = tbUdpDataIpAddr.Text;
            Properties.Settings.Default.udpDataPort = tbUdpDataPort.Text;
            Properties.Settings.Default.udpControlOutIpAddr = tbUdpControlOutIpAddr.Text;
            Properties.Settings.Default.udpControlInIpAddr = tbUdpControlInIpAddr.Text;
            Properties.Settings.Default.udpControlOutPort = tbUdpControlOutPort.Text;
            Properties.Settings.Default.udpControlInPort = tbUdpControlInPort.Text;
            Properties.Settings.Default.tcpDataPort = tbTcpDataPort.Text;
            Properties.Settings.Default.deviceIpAddr = tbTcpDeviceIpAddr.Text;
            Properties.Settings.Default.tcpControlPort = tbTcpControlPort.Text;
            Properties.Settings.Default.bltstreamFilename = tbBltstreamFilename.Text;
            // The port, queue-mode, stop-bit and parity choices are saved as indexes, not names or
            // values.
            Properties.Settings.Default.uartPortName = comboUartPortName.SelectedIndex;
            Properties.Settings.Default.frameQueueMode = comboFrameQueueMode.SelectedIndex;
            Properties.Settings.Default.uartBaudRate = tbUartBaudRate.Text;
            Properties.Settings.Default.uartDataBits = tbUartDataBits.Text;
            Properties.Settings.Default.uartStopBits = comboUartStopBits.SelectedIndex;
            Properties.Settings.Default.uartParity = comboUartParity.SelectedIndex;
            Properties.Settings.Default.uartTransmitterAddress = tbUartTransmitterAddress.Text;
            Properties.Settings.Default.uartReceiverAddress = tbUartReceiverAddress.Text;

            Properties.Settings.Default.frameQueueLength = tbFrameQueueLength.Text;

            Properties.Settings.Default.averageWindowLength = tbAverageWindowLength.Text;
            Properties.Settings.Default.pon = tbPon.Text;
            Properties.Settings.Default.serialNumber = tbSerialNumber.Text;
            Properties.Settings.Default.calibFileName = tbCalibFilename.Text;
            Properties.Settings.Default.zFactorsFileName = tbZFactorsFilename.Text;
            Properties.Settings.Default.wigglingFileName = tbWigglingFilename.Text;
            Properties.Settings.Default.frameMode = comboFrameMode.SelectedIndex;
            Properties.Settings.Default.verbosity = tbVerbosity.Text;

            Properties.Settings.Default.useFrameArrived = (bool)cbUseFrameArrived.IsChecked;

            Properties.Settings.Default.Save();

            // Unsubscribed first so that no more info events are queued while shutting down.
            jalveTia_.infoEvent -= infoEventReceiver;
            jalveTia_.connectionModeChangedEvent -= connectionModeChangedEvent;

            connect_ = false;
            // The monitor thread sees connect_ as false, leaves its loops within about a second
            // and calls close. Meanwhile its Dispatcher.Invoke calls need the UI thread, which
            // this loop holds. The empty background invoke lets those calls run.
            while (jalveTia_.isConnected)
            {
                Thread.Sleep(200);
                // let the connection monitor's pending Dispatcher.Invoke run, so that it can go on to close
                Dispatcher.Invoke(DispatcherPriority.Background, new Action(() => { }));
            }

            // Abort followed by a 1 ms polling wait until the thread has ended. At this point
            // connect_ is false, so the monitor is only waiting.
            if (connectionMonitorThread_ != null)
            {
                connectionMonitorThread_.Abort();
                while (connectionMonitorThread_.IsAlive)
                {
                    Thread.Sleep(1);
                }
            }

            if (pingerThread_ != null)
            {
                pingerThread_.Abort();
                while (pingerThread_.IsAlive)
                {
                    Thread.Sleep(1);
                }
            }

            // Each handler is removed before Close. Otherwise formClosed or windowClosed would
            // remove the item from the list being looped over, and could call Close on this window
            // again.
            foreach (System.Windows.Forms.Form form in forms_)
            {
                form.FormClosed -= this.formClosed;
                form.Close();
            }
            foreach (Window win in windows_)
            {
                win.Closed -= this.windowClosed;
                win.Close();
            }

        }

        /// <summary>
        /// Called when a Windows Forms tool closes. It drops the form from forms_, and when no tool
        /// of either kind is left, it closes the main window as well.
        /// </summary>
        private void formClosed(object sender, System.Windows.Forms.FormClosedEventArgs e)
        {
            forms_.Remove((System.Windows.Forms.Form)sender);
            if (forms_.Count == 0 && windows_.Count == 0)
            {
                Close();
            }
        }

        /// <summary>
        /// The WPF counterpart of formClosed: it removes the window and closes the main window when
        /// both lists are empty.
        /// </summary>
        private void windowClosed(object sender, System.EventArgs e)
        {
            windows_.Remove((System.Windows.Window)sender);
            if (forms_.Count == 0 && windows_.Count == 0)
            {
                Close();
            }
        }

        /// <summary>
        /// Returns true when the operating system could load the named library, judged only by a
        /// non-zero handle.
        /// </summary>
        private static bool checkLibrary(string fileName)
        {
            return LoadLibrary(fileName) != IntPtr.Zero;
        }

        /// <summary>
        /// May run on any thread: the library raises it, and the connection monitor calls it
        /// directly. Each message gets a millisecond timestamp and its event id, for example
        /// "14:03:07.215:: Could not connect: … (none)". While 100 or more messages are waiting,
        /// new ones are dropped.
        /// </summary>
        public void infoEventReceiver(EventId eventId, string msg)
        {
            if (elneTroInfoEvents_.Count < 100)
            {
                lock (elneTroInfoEvents_)
                {
                    elneTroInfoEvents_.Enqueue(DateTime.Now.ToString("HH:mm:ss.fff") + ":: " + msg + " (" + eventId + ")" + System.Environment.NewLine);
                }
            }
        }

        /// <summary>
        /// Runs on the UI thread every 500 ms. It moves up to ten queued messages into txtLog,
        /// trims the oldest lines while there are more than 150, scrolls to the end and writes the
        /// current time into the group header. The header is updated on every tick, even when no
        /// message arrived.
        /// </summary>
        private void timerLog_Tick(object sender, EventArgs e)
        {
            // update log
            lock (txtLog)
            {
                if (elneTroInfoEvents_.Count > 0)
                {
                    int dqCount = 0;
                    lock (elneTroInfoEvents_)
                    {
                        while (elneTroInfoEvents_.Count > 0)
                        {
                            txtLog.Text += elneTroInfoEvents_.Dequeue();
                            dqCount++;
                            // Taking at most ten per tick limits the rate to 20 messages per
                            // second. A full queue of 100 takes ten ticks, or 5 s, to empty.
                            if (dqCount >= 10)
                            {
                                break;
                            }
                        }
                    }

                    // Each pass removes text up to and including the first line break. A burst of
                    // ten new lines over the limit therefore takes ten passes.
                    while (txtLog.LineCount > 150)
                    {
                        txtLog.Text = txtLog.Text.Substring(txtLog.Text.IndexOf(Environment.NewLine, StringComparison.Ordinal) + Environment.NewLine.Length);
                    }
                    scrollLog.ScrollToEnd();
                }
            }

            groupLog.Header = "Log " + DateTime.Now.ToString("HH:mm:ss");
        }


        /// <summary>
        /// Thread body that loops forever, checking the two ping addresses in turn. It sleeps one
        /// second, then sends each address a ping with a 1000 ms timeout, so one round can take up
        /// to 3 s. A success turns the box green with "Ping OK". Any other reply status or an
        /// exception turns it red with "Ping FAILED". The loop ends when closing aborts the thread.
        /// </summary>
        private void pingerRunFunction()
        {
            PingReply udpControlOutReply = null;
            PingReply tcpDeviceReply = null;
            try
            {
                while (true)
                {
                    System.Threading.Thread.Sleep(1000);
                    // pingable is captured by the lambdas below. Dispatcher.Invoke runs the lambda
                    // synchronously, so it reads the value before the value is reset for the
                    // second address.
                    bool pingable = false;

                    // IPAddress.None is set by the text handlers when a box is blank or does not
                    // parse. Equals compares address values, not object references.
                    if (System.Net.IPAddress.None.Equals(udpControlOutAddrToPing_) == false)
                    {
                        try
                        {
                            udpControlOutReply = pinger_.Send(udpControlOutAddrToPing_, 1000);
                            if (udpControlOutReply != null && udpControlOutReply.Status == IPStatus.Success)
                            {
                                pingable = true;
                            }
                        }
                        catch (Exception)
                        {
                            // Do nothing and let it try again until the destination node
                            // becomes unreachable
                        }

                        // Control properties may only change on the UI thread, so the colour and
                        // tooltip are set through the dispatcher. The thread waits until that is
                        // done.
                        Dispatcher.Invoke(new Action(() =>
                        {
                            if (pingable == true)
                            {
                                tbUdpControlOutIpAddr.ToolTip = new System.Windows.Controls.ToolTip { Content = "Ping OK" };
                                tbUdpControlOutIpAddr.Foreground = System.Windows.Media.Brushes.Green;
                            }
                            else
                            {
                                tbUdpControlOutIpAddr.ToolTip = new System.Windows.Controls.ToolTip { Content = "Ping FAILED" };
                                tbUdpControlOutIpAddr.Foreground = System.Windows.Media.Brushes.Red;
                            }
                        }
                        ));
                    }
                    else
                    {
                        Dispatcher.Invoke(new Action(() =>
                        {
                            tbUdpControlOutIpAddr.ToolTip = null;
                            tbUdpControlOutIpAddr.Foreground = System.Windows.Media.Brushes.Black;
                        }));
                    }

                    pingable = false;
                    // The device address is checked with the same steps, after the control-out
                    // address.
                    if (System.Net.IPAddress.None.Equals(tcpDeviceAddrToPing_) == false)
                    {
                        try
                        {
                            tcpDeviceReply = pinger_.Send(tcpDeviceAddrToPing_, 1000);
                            if (tcpDeviceReply != null && tcpDeviceReply.Status == IPStatus.Success)
                            {
                                pingable = true;
                            }
                        }
                        catch (Exception)
                        {
                            // Do nothing and let it try again until the destination node
                            // becomes unreachable
                        }

                        Dispatcher.Invoke(new Action(() =>
                        {
                            if (pingable == true)
                            {
                                tbTcpDeviceIpAddr.ToolTip = new System.Windows.Controls.ToolTip { Content = "Ping OK" };
                                tbTcpDeviceIpAddr.Foreground = System.Windows.Media.Brushes.Green;
                            }
                            else
                            {
                                tbTcpDeviceIpAddr.ToolTip = new System.Windows.Controls.ToolTip { Content = "Ping FAILED" };
                                tbTcpDeviceIpAddr.Foreground = System.Windows.Media.Brushes.Red;
                            }
                        }
                        ));
                    }
                    else
                    {
                        Dispatcher.Invoke(new Action(() =>
                        {
                            tbTcpDeviceIpAddr.ToolTip = null;
                            tbTcpDeviceIpAddr.Foreground = System.Windows.Media.Brushes.Black;
                        }));
                    }

                }
            }
            catch (ThreadAbortException)
            {

            }
        }

        /// <summary>
        /// Thread body that runs the connection cycle. When connect_ is set, it checks the device
        /// type, disables the settings, calls open and, if that succeeds, stays in a monitoring
        /// loop. When connect_ is cleared, it calls close, enables the settings and polls every 50
        /// ms until connect_ is set again. At startup with connect_ false, it therefore calls close
        /// once and enables the controls. ThreadAbortException from closing ends the loop quietly.
        /// </summary>
        private void connectionMonitorRunFunction()
        {
            Status elneTroStatus;

            try
            {
                while (true)
                {
                    if (connect_)
                    {
                        // When the device type is invalid, connect_ is cleared. continue then goes
                        // to the top of the loop, and the close branch restores the controls.
                        if (Enum.IsDefined(typeof(DeviceType), this.deviceTypeToOpen_) == false)
                        {
                            MessageBox.Show("Please select a device for the list of devices.", "Device missing", MessageBoxButton.OK, MessageBoxImage.Error);
                            connect_ = false;
                            continue;
                        }


                        // Disabling every settings input before open also freezes config_, because
                        // only these controls' handlers write to it. The call is synchronous, so
                        // the controls are disabled before open begins.
                        Dispatcher.Invoke(new Action(() =>
                        {
                            comboDeviceTypeToOpen.IsEnabled = false;

                            tbUdpDataIpAddr.IsEnabled = false;
                            tbUdpDataPort.IsEnabled = false;
                            tbUdpControlOutIpAddr.IsEnabled = false;
                            tbUdpControlInIpAddr.IsEnabled = false;
                            tbUdpControlOutPort.IsEnabled = false;
                            tbUdpControlInPort.IsEnabled = false;

                            tbTcpDeviceIpAddr.IsEnabled = false;
                            tbTcpDataPort.IsEnabled = false;
                            tbTcpControlPort.IsEnabled = false;

                            comboUartPortName.IsEnabled = false;
                            tbUartBaudRate.IsEnabled = false;
                            tbUartDataBits.IsEnabled = false;
                            comboUartStopBits.IsEnabled = false;
                            comboUartParity.IsEnabled = false;
                            tbUartReceiverAddress.IsEnabled = false;
                            tbUartTransmitterAddress.IsEnabled = false;

                            tbFrameQueueLength.IsEnabled = false;
                            comboFrameQueueMode.IsEnabled = false;
                            tbAverageWindowLength.IsEnabled = false;
                            tbPon.IsEnabled = false;
                            tbSerialNumber.IsEnabled = false;
                            tbCalibFilename.IsEnabled = false;
                            tbZFactorsFilename.IsEnabled = false;
                            tbWigglingFilename.IsEnabled = false;
                            comboFrameMode.IsEnabled = false;
                            tbVerbosity.IsEnabled = false;
                            cbUseFrameArrived.IsEnabled = false;

                            bttnConnectText.Text = "[Connecting...]";
                            bttnConnect.InvalidateVisual();
                        }));
                        // open blocks this thread until it succeeds or fails. The UI thread stays
                        // responsive meanwhile.
                        elneTroStatus = jalveTia_.open(deviceTypeToOpen_, config_);
                        if (elneTroStatus != Status.Ok)
                        {
                            // Only the simple mode (or none) shows a popup. The other modes just
                            // log the failure below.
                            if(programMode_ != ProgramMode.expert && programMode_ != ProgramMode.demo)
                            {
                                Dispatcher.Invoke(new Action(() =>
                                {
                                    string msg = "";
                                    msg += "No ToF device found with current connection settings" + Environment.NewLine;
                                    msg += "Please check if the device is properly plugged." + Environment.NewLine;
                                    msg += Environment.NewLine + "Further, please check the connection settings." + Environment.NewLine;
                                    this.Dispatcher.Invoke(new Action(() => MessageBox.Show(msg, "Could not connect", MessageBoxButton.OK, MessageBoxImage.Error)));
                                }
                                ));
                            }
                            infoEventReceiver(EventId.none, "Could not connect: " + elneTroStatus);
                            // In the demo mode connect_ stays set. The loop then calls open again
                            // right away, with no pause other than the time open itself takes.
                            if (programMode_ != ProgramMode.demo)
                            {
                                // disable auto connect mode to avoid an never ending connect loop without interactin
                                // the connect button; in demo mode keep auto-trying to connect
                                connect_ = false;
                            }
                        }
                        else
                        {
                            // connectloop
                            bool waitForReconnect = true;
                            // Runs once per successful open and repeats while connect_ is set. It
                            // fetches device info, waits while connected, and then either waits
                            // for the link to come back or closes.
                            do
                            {
                                Dispatcher.Invoke(new Action(() =>
                                {
                                    bttnConnectText.Text = "[Connected. Getting device info]";
                                    bttnConnect.InvalidateVisual();
                                }));

                                // Asks for device info once a second until it succeeds, the link
                                // drops, or connect_ is cleared.
                                while (connect_)
                                {
                                    if (jalveTia_.isConnected == false)
                                    {
                                        break;
                                    }

                                    JalveTia.JalveTia.DeviceInfo deviceInfo;
                                    elneTroStatus = jalveTia_.getDeviceInfo(out deviceInfo);
                                    if (elneTroStatus == Status.Ok)
                                    {
                                        // A P100 device turns off waiting for a reconnect. A lost
                                        // link is then closed, and after 2 s the outer loop calls
                                        // open again from the start.
                                        if (JalveTia.JalveTia.supportedDeviceTypesP100.Contains(deviceInfo.deviceType))
                                        {
                                            waitForReconnect = false;
                                        }
                                        Dispatcher.Invoke(new Action(() =>
                                        {
                                            string deviceType = deviceInfo.deviceType.ToString();
                                            // A device type number that DeviceType does not define
                                            // is shown in hex, for example "device type 0x2a" for
                                            // 42.
                                            if (Enum.IsDefined(typeof(JalveTia.DeviceType), deviceInfo.deviceType) == false)
                                            {
                                                deviceType = "device type 0x" + deviceInfo.deviceType.ToString("x");
                                            }
                                            bttnConnectText.Text = "Disconnect" + Environment.NewLine + "[Connected to " + deviceType + " serial nr.: " + deviceInfo.serialNumber + "]";
                                            bttnConnect.InvalidateVisual();
                                        }));
                                        break;
                                    }

                                    Thread.Sleep(1000);
                                }
                                // waitloop
                                while (connect_ && jalveTia_.isConnected)
                                {
                                    Thread.Sleep(1000);
                                }
                                // Reached when connect_ is cleared or the link is lost. Only a
                                // lost link with connect_ still set is handled here; a cleared
                                // connect_ ends the do-while and the close branch below runs.
                                if (connect_)
                                {
                                    if (waitForReconnect == false)
                                    {
                                        Dispatcher.Invoke(new Action(() =>
                                        {
                                            bttnConnectText.Text = "Disconnect" + Environment.NewLine + "[Connection lost! Closing...]";
                                        }));

                                        elneTroStatus = jalveTia_.close();
                                        if (elneTroStatus != Status.Ok)
                                        {
                                            MessageBox.Show("Closing: could not close the driver properly: " + elneTroStatus, "Error closing ElneTro", MessageBoxButton.OK, MessageBoxImage.Error);
                                        }
                                        // The 2 s pause comes after close and before the outer
                                        // loop's next open attempt.
                                        System.Threading.Thread.Sleep(2000);

                                        break;
                                    }
                                    else
                                    {
                                        Dispatcher.Invoke(new Action(() =>
                                        {
                                            bttnConnectText.Text = "Disconnect" + Environment.NewLine + "[Connection lost! Waiting for connection...]";
                                        }));

                                        // For devices that are not P100, this polls once a second
                                        // until the library reports a connection again. The
                                        // do-while then fetches device info again.
                                        while (connect_ && !jalveTia_.isConnected)
                                        {
                                            Thread.Sleep(1000);
                                        }
                                    }
                                }
                            } while (connect_);
                        }
                    }
                    // Reached after a user disconnect, after a failed open that cleared connect_,
                    // and at startup. close is called in each of these cases, even if no open
                    // succeeded.
                    if (!connect_)
                    {
                        elneTroStatus = jalveTia_.close();
                        if (elneTroStatus != Status.Ok)
                        {
                            MessageBox.Show("Closing: could not close the driver properly: " + elneTroStatus, "Error closing ElneTro", MessageBoxButton.OK, MessageBoxImage.Error);
                        }

                        Dispatcher.Invoke(new Action(() =>
                        {
                            comboDeviceTypeToOpen.IsEnabled = true;

                            tbUdpDataIpAddr.IsEnabled = true;
                            tbUdpDataPort.IsEnabled = true;
                            tbUdpControlOutIpAddr.IsEnabled = true;
                            tbUdpControlInIpAddr.IsEnabled = true;
                            tbUdpControlOutPort.IsEnabled = true;
                            tbUdpControlInPort.IsEnabled = true;

                            tbTcpDeviceIpAddr.IsEnabled = true;
                            tbTcpDataPort.IsEnabled = true;
                            tbTcpControlPort.IsEnabled = true;

                            comboUartPortName.IsEnabled = true;
                            tbUartBaudRate.IsEnabled = true;
                            tbUartDataBits.IsEnabled = true;
                            comboUartStopBits.IsEnabled = true;
                            comboUartParity.IsEnabled = true;
                            tbUartReceiverAddress.IsEnabled = true;
                            tbUartTransmitterAddress.IsEnabled = true;

                            tbFrameQueueLength.IsEnabled = true;
                            comboFrameQueueMode.IsEnabled = true;
                            tbAverageWindowLength.IsEnabled = true;
                            tbPon.IsEnabled = true;
                            tbSerialNumber.IsEnabled = true;
                            tbCalibFilename.IsEnabled = true;
                            tbZFactorsFilename.IsEnabled = true;
                            tbWigglingFilename.IsEnabled = true;
                            comboFrameMode.IsEnabled = true;
                            tbVerbosity.IsEnabled = true;
                            cbUseFrameArrived.IsEnabled = true;

                            bttnConnectText.Text = "Connect";
                            bttnConnect.InvalidateVisual();
                        }));
                        // connect_ is checked every 50 ms. Setting it sends the outer loop back
                        // into the open branch.
                        while (!connect_)
                        {
                            Thread.Sleep(50);
                        }
                    }
                }
            }
            catch (ThreadAbortException)
            {
            }
        }

        /// <summary>
        /// Only flips the flag. The connection monitor does the actual opening and closing when it
        /// next polls.
        /// </summary>
        private void bttnConnect_Click(object sender, RoutedEventArgs e)
        {
            connect_ = !connect_;
        }

        private void connectionModeChangedEvent()
        {
        }

        /// <summary>
        /// Parses the selected name into deviceTypeToOpen_ and calls setProgramMode so the controls
        /// for the chosen device family appear. bltTofSuite_Loaded calls it with null arguments
        /// after the saved selection and arguments have been applied.
        /// </summary>
        private void comboDevice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (comboDeviceTypeToOpen.SelectedItem != null)
            {
                this.deviceTypeToOpen_ = (DeviceType)Enum.Parse(typeof(DeviceType), (string)comboDeviceTypeToOpen.SelectedItem);
                if ((int)this.deviceTypeToOpen_ != -1)
                { // device type present
                    comboDeviceTypeToOpen.SelectedItem = this.deviceTypeToOpen_.ToString();
                }
            }

            // Runs even when nothing is selected, so the visible settings follow the current mode.
            setProgramMode(programMode_);
        }

        /// <summary>
        /// Same pattern as the other address and port handlers. Blank text clears the config field
        /// and gives a white box. Valid text is stored and the box turns white. Invalid text only
        /// turns the box orange, so config_ keeps the last valid value.
        /// </summary>
        private void tbUdpDataIpAddr_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (tbUdpDataIpAddr.Text.Trim() == "")
            {
                config_.udpDataIpAddr = null;
                tbUdpDataIpAddr.Background = System.Windows.Media.Brushes.White;
                return;
            }
            try
            {
                this.config_.udpDataIpAddr = IPAddress.Parse(tbUdpDataIpAddr.Text);
                tbUdpDataIpAddr.Background = System.Windows.Media.Brushes.White;
            }
            catch
            {
                tbUdpDataIpAddr.Background = System.Windows.Media.Brushes.Orange;
            }
        }

        /// <summary>
        /// The port parses as UInt16, so 0 to 65535 is accepted. "70000" or "-1" overflow and "abc"
        /// fails to parse, and each turns the box orange. Blank text stores 0.
        /// </summary>
        private void tbUdpDataPort_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (tbUdpDataPort.Text.Trim() == "")
            {
                config_.udpDataPort = 0;
                tbUdpDataPort.Background = System.Windows.Media.Brushes.White;
                return;
            }
            try
            {
                this.config_.udpDataPort = System.Convert.ToUInt16(tbUdpDataPort.Text);
                tbUdpDataPort.Background = System.Windows.Media.Brushes.White;
            }
            catch
            {
                tbUdpDataPort.Background = System.Windows.Media.Brushes.Orange;
            }
        }

        /// <summary>
        /// Unlike config_, the ping address is reset to IPAddress.None for blank or invalid text.
        /// Pinging stops and the last valid address stays in config_.
        /// </summary>
        private void tbUdpControlOutIpAddr_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (tbUdpControlOutIpAddr.Text.Trim() == "")
            {
                config_.udpControlOutIpAddr = null;
                udpControlOutAddrToPing_ = IPAddress.None;
                tbUdpControlOutIpAddr.Background = System.Windows.Media.Brushes.White;
                return;
            }
            try
            {
                this.config_.udpControlOutIpAddr = IPAddress.Parse(tbUdpControlOutIpAddr.Text);
                udpControlOutAddrToPing_ = config_.udpControlOutIpAddr;
                tbUdpControlOutIpAddr.Background = System.Windows.Media.Brushes.White;
            }
            catch
            {
                udpControlOutAddrToPing_ = IPAddress.None;
                tbUdpControlOutIpAddr.Background = System.Windows.Media.Brushes.Orange;
            }
        }

        /// <summary>
        /// Same blank, valid and orange rules as tbUdpDataIpAddr_TextChanged, for the control-in
        /// address.
        /// </summary>
        private void tbUdpControlInIpAddr_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (tbUdpControlInIpAddr.Text.Trim() == "")
            {
                config_.udpControlInIpAddr = null;
                tbUdpControlInIpAddr.Background = System.Windows.Media.Brushes.White;
                return;
            }
            try
            {
                this.config_.udpControlInIpAddr = IPAddress.Parse(tbUdpControlInIpAddr.Text);
                tbUdpControlInIpAddr.Background = System.Windows.Media.Brushes.White;
            }
            catch
            {
                tbUdpControlInIpAddr.Background = System.Windows.Media.Brushes.Orange;
            }
        }

        /// <summary>
        /// Same 16-bit port rule as tbUdpDataPort_TextChanged. Blank text stores 0.
        /// </summary>
        private void tbUdpControlOutPort_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (tbUdpControlOutPort.Text.Trim() == "")
            {
                config_.udpControlOutPort = 0;
                tbUdpControlOutPort.Background = System.Windows.Media.Brushes.White;
                return;
            }
            try
            {
                this.config_.udpControlOutPort = System.Convert.ToUInt16(tbUdpControlOutPort.Text);
                tbUdpControlOutPort.Background = System.Windows.Media.Brushes.White;
            }
            catch
            {
                tbUdpControlOutPort.Background = System.Windows.Media.Brushes.Orange;
            }
        }

        private void tbUdpControlInPort_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (tbUdpControlInPort.Text.Trim() == "")
            {
                config_.udpControlInPort = 0;
                tbUdpControlInPort.Background = System.Windows.Media.Brushes.White;
                return;
            }
            try
            {
                this.config_.udpControlInPort = System.Convert.ToUInt16(tbUdpControlInPort.Text);
                tbUdpControlInPort.Background = System.Windows.Media.Brushes.White;
            }
            catch
            {
                tbUdpControlInPort.Background = System.Windows.Media.Brushes.Orange;
            }
        }

        /// <summary>
        /// Same 16-bit port rule. Blank text stores 0.
        /// </summary>
        private void tbTcpDataPort_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (tbTcpDataPort.Text.Trim() == "")
            {
                config_.tcpDataPort = 0;
                tbTcpDataPort.Background = System.Windows.Media.Brushes.White;
                return;
            }
            try
            {
                this.config_.tcpDataPort = System.Convert.ToUInt16(tbTcpDataPort.Text);
                tbTcpDataPort.Background = System.Windows.Media.Brushes.White;
            }
            catch
            {
                tbTcpDataPort.Background = System.Windows.Media.Brushes.Orange;
            }
        }

        /// <summary>
        /// Also updates the address the pinger checks for the device. Blank or invalid text turns
        /// that ping off with IPAddress.None.
        /// </summary>
        private void tbDeviceIpAddr_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (tbTcpDeviceIpAddr.Text.Trim() == "")
            {
                config_.tcpDeviceIpAddr = null;
                tcpDeviceAddrToPing_ = IPAddress.None;
                tbTcpDeviceIpAddr.Background = System.Windows.Media.Brushes.White;
                return;
            }
            try
            {
                this.config_.tcpDeviceIpAddr = IPAddress.Parse(tbTcpDeviceIpAddr.Text);
                tcpDeviceAddrToPing_ = config_.tcpDeviceIpAddr;
                tbTcpDeviceIpAddr.Background = System.Windows.Media.Brushes.White;
            }
            catch
            {
                tcpDeviceAddrToPing_ = IPAddress.None;
                tbTcpDeviceIpAddr.Background = System.Windows.Media.Brushes.Orange;
            }
        }

        /// <summary>
        /// Same 16-bit port rule. Blank text stores 0.
        /// </summary>
        private void tbControlPort_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (tbTcpControlPort.Text.Trim() == "")
            {
                config_.tcpControlPort = 0;
                tbTcpControlPort.Background = System.Windows.Media.Brushes.White;
                return;
            }
            try
            {
                this.config_.tcpControlPort = System.Convert.ToUInt16(tbTcpControlPort.Text);
                tbTcpControlPort.Background = System.Windows.Media.Brushes.White;
            }
            catch
            {
                tbTcpControlPort.Background = System.Windows.Media.Brushes.Orange;
            }
        }

        /// <summary>
        /// Stores the selected port name. With nothing selected, the cast stores null.
        /// </summary>
        private void comboUartPortName_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                this.config_.uartPortName = (string)comboUartPortName.SelectedItem;
            }
            catch
            {
            }
        }

        private void comboFrameQueueMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // The index becomes the QueueMode value; see where the combo is filled in
                // bltTofSuite_Loaded.
                this.config_.frameQueueMode = (QueueMode)comboFrameQueueMode.SelectedIndex;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Has no blank case: empty text fails to parse, turns orange and keeps the previous baud
        /// rate in config_.
        /// </summary>
        private void tbUartBaudRate_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                this.config_.uartBaudRate = System.Convert.ToUInt32(tbUartBaudRate.Text);
                tbUartBaudRate.Background = System.Windows.Media.Brushes.White;
            }
            catch
            {
                tbUartBaudRate.Background = System.Windows.Media.Brushes.Orange;
            }
        }

        /// <summary>
        /// Parsed as a byte, 0 to 255. Blank or out-of-range text turns orange and keeps the
        /// previous value.
        /// </summary>
        private void tbUartDataBits_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                this.config_.uartDataBits = System.Convert.ToByte(tbUartDataBits.Text);
                tbUartDataBits.Background = System.Windows.Media.Brushes.White;
            }
            catch
            {
                tbUartDataBits.Background = System.Windows.Media.Brushes.Orange;
            }
        }

        private void comboUartStopBits_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The + 1 turns the combo position into the StopBits value: One is 1, Two is 2 and
            // OnePointFive is 3.
            this.config_.uartStopBits = (StopBits)(comboUartStopBits.SelectedIndex + 1);
        }

        private void comboUartParity_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.config_.uartParity = (Parity)comboUartParity.SelectedIndex;
        }

        /// <summary>
        /// A byte address from 0 to 255. Invalid text keeps the previous value and turns the box
        /// orange.
        /// </summary>
        private void tbUartTransmitterAddress_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                this.config_.uartTransmitterAddress = System.Convert.ToByte(tbUartTransmitterAddress.Text);
                tbUartTransmitterAddress.Background = System.Windows.Media.Brushes.White;
            }
            catch
            {
                tbUartTransmitterAddress.Background = System.Windows.Media.Brushes.Orange;
            }
        }

        private void tbUartReceiverAddress_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                this.config_.uartReceiverAddress = System.Convert.ToByte(tbUartReceiverAddress.Text);
                tbUartReceiverAddress.Background = System.Windows.Media.Brushes.White;
            }
            catch
            {
                tbUartReceiverAddress.Background = System.Windows.Media.Brushes.Orange;
            }
        }

        /// <summary>
        /// A UInt16 length. Blank text fails to parse and turns orange, unlike the port boxes,
        /// which accept blank as 0.
        /// </summary>
        private void tbFrameQueueLength_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                this.config_.frameQueueLength = System.Convert.ToUInt16(tbFrameQueueLength.Text);
                tbFrameQueueLength.Background = System.Windows.Media.Brushes.White;
            }
            catch
            {
                tbFrameQueueLength.Background = System.Windows.Media.Brushes.Orange;
            }
        }

        /// <summary>
        /// Same UInt16 rule as the frame queue length, with no blank case.
        /// </summary>
        private void tbAverageWindowLength_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                this.config_.averageWindowLength = System.Convert.ToUInt16(tbAverageWindowLength.Text);
                tbAverageWindowLength.Background = System.Windows.Media.Brushes.White;
            }
            catch
            {
                tbAverageWindowLength.Background = System.Windows.Media.Brushes.Orange;
            }
        }

        /// <summary>
        /// A non-blank name must refer to an existing file, or the box turns orange and config_ is
        /// unchanged. A blank name is accepted and stores an empty string. The existence check uses
        /// the text as typed, while the stored name is trimmed.
        /// </summary>
        private void tbBltstreamFilename_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (tbBltstreamFilename.Text.Trim() != "")
            {
                if (!File.Exists(tbBltstreamFilename.Text))
                {
                    tbBltstreamFilename.Background = System.Windows.Media.Brushes.Orange;
                    return;
                }
            }

            {
                config_.bltstreamFilename = tbBltstreamFilename.Text.Trim();
                tbBltstreamFilename.Background = System.Windows.Media.Brushes.White;
            }
        }

        /// <summary>
        /// Rebuilds the list each time it opens, so ports plugged in later appear.
        /// bltTofSuite_Loaded calls it before applying the saved port index.
        /// </summary>
        private void comboUartPortName_DropDownOpened(object sender, EventArgs e)
        {
            comboUartPortName.Items.Clear();
            foreach (string p in System.IO.Ports.SerialPort.GetPortNames())
            {
                comboUartPortName.Items.Add(p);
            }
        }

        /// <summary>
        /// Stores the trimmed text without checking it, so the box never turns orange.
        /// </summary>
        private void tbPon_TextChanged(object sender, TextChangedEventArgs e)
        {
            this.config_.pon = tbPon.Text.Trim();
        }

        /// <summary>
        /// Blank text stores 0. Otherwise the text must parse as UInt32, 0 to 4294967295.
        /// </summary>
        private void tbSerialNumber_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (tbSerialNumber.Text.Trim() == "")
            {
                this.config_.serialNumber = 0;
                tbSerialNumber.Background = System.Windows.Media.Brushes.White;
                return;
            }
            try
            {
                this.config_.serialNumber = System.Convert.ToUInt32(tbSerialNumber.Text);
                tbSerialNumber.Background = System.Windows.Media.Brushes.White;
            }
            catch
            {
                tbSerialNumber.Background = System.Windows.Media.Brushes.Orange;
            }
        }

        /// <summary>
        /// Same existence rule as tbBltstreamFilename_TextChanged, for the calibration file.
        /// </summary>
        private void tbCalibFilename_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (tbCalibFilename.Text.Trim() != "")
            {
                if (!File.Exists(tbCalibFilename.Text))
                {
                    tbCalibFilename.Background = System.Windows.Media.Brushes.Orange;
                    return;
                }
            }

            {
                config_.calibFileName = tbCalibFilename.Text.Trim();
                tbCalibFilename.Background = System.Windows.Media.Brushes.White;
            }
        }

        /// <summary>
        /// Same existence rule, for the z-factors file.
        /// </summary>
        private void tbZFactorsFilename_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (tbZFactorsFilename.Text.Trim() != "")
            {
                if (!File.Exists(tbZFactorsFilename.Text))
                {
                    tbZFactorsFilename.Background = System.Windows.Media.Brushes.Orange;
                    return;
                }
            }

            {
                config_.zFactorsFileName = tbZFactorsFilename.Text.Trim();
                tbZFactorsFilename.Background = System.Windows.Media.Brushes.White;
            }
        }

        /// <summary>
        /// Same existence rule, for the wiggling file.
        /// </summary>
        private void tbWigglingFilename_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (tbWigglingFilename.Text.Trim() != "")
            {
                if (!File.Exists(tbWigglingFilename.Text))
                {
                    tbWigglingFilename.Background = System.Windows.Media.Brushes.Orange;
                    return;
                }
            }

            {
                config_.wigglingFileName = tbWigglingFilename.Text.Trim();
                tbWigglingFilename.Background = System.Windows.Media.Brushes.White;
            }
        }

        /// <summary>
        /// The index becomes the FrameMode value, which assumes the enum's values match the combo
        /// positions.
        /// </summary>
        private void comboFrameMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.config_.frameMode = (FrameMode)comboFrameMode.SelectedIndex;
        }

        /// <summary>
        /// The verbosity level is a byte, 0 to 255. Invalid text keeps the previous level.
        /// </summary>
        private void tbVerbosity_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                this.config_.verbosity = System.Convert.ToByte(tbVerbosity.Text);
                tbVerbosity.Background = System.Windows.Media.Brushes.White;
            }
            catch
            {
                tbVerbosity.Background = System.Windows.Media.Brushes.Orange;
            }
        }

        /// <summary>
        /// The nullable checkbox state is cast to bool; this is also called directly during
        /// startup.
        /// </summary>
        private void cbUseFrameArrived_Changed(object sender, RoutedEventArgs e)
        {
            this.config_.useFrameArrived = (bool)cbUseFrameArrived.IsChecked;
        }


        private void itemShowHelp_Click(object sender, RoutedEventArgs e)
        {
            string msg = "";
            msg += "Connecting to ToF devices and access to tools" + Environment.NewLine;
            msg += Environment.NewLine;
            msg += "Via the menu you can open these tools:" + Environment.NewLine;
            msg += Environment.NewLine;
            msg += "Visualizer: A tool to show the data stream, some statistics on the data stream and basic register interactions" + Environment.NewLine;
            msg += "Model3d: A tool to visualize the data stream three-dimensionally" + Environment.NewLine;
            msg += "Downloader: A tool for downloading data to your device, also used for firmware updates" + Environment.NewLine;
            msg += Environment.NewLine;
            msg += "Device type to connect to: Before beeing able to connect, a device type must be selected." + Environment.NewLine;
            msg += Environment.NewLine;
            msg += "There are predefined connection parameters already configured. If the device should be connected in a different way," +
            "please refer to the ElneTro dokumentation in the Velbeza support wiki." + Environment.NewLine;

            MessageBox.Show(msg, "Blt ToF Suite", MessageBoxButton.OK, MessageBoxImage.Question);
        }

        /// <summary>
        /// Process.Start hands the address to the shell, which opens it in the default handler.
        /// </summary>
        private void itemShowOnlineSupport_Click(object sender, RoutedEventArgs e)
        {
            Process.Start("https://support.vendor.example");
        }

        private void itemShowHomepage_Click(object sender, RoutedEventArgs e)
        {
            Process.Start("http://www.vendor.example");
        }

        /// <summary>
        /// Shows the three-part version in the heading and the full four-part version as the build
        /// number.
        /// </summary>
        private void itemShowAbout_Click(object sender, RoutedEventArgs e)
        {
            string msg = "";
            msg += "Velbeza ToF Suite V" + Assembly.GetExecutingAssembly().GetName().Version.ToString(3) + System.Environment.NewLine;
            msg += "Build: " + Assembly.GetExecutingAssembly().GetName().Version + System.Environment.NewLine;
            msg += System.Environment.NewLine;
            msg += "© Copyright Velbeza 2015" + System.Environment.NewLine;
            msg += System.Environment.NewLine;
            msg += "No warranty" + System.Environment.NewLine;
            msg += "This program is distributed as it is, without warranty of any kind, either expressed or implied, including, " +
            "but not limited to, the implied warranties of merchantability and fitness for a particular purpose." + System.Environment.NewLine;
            msg += System.Environment.NewLine;
            msg += "www.vendor.example" + System.Environment.NewLine;

            MessageBox.Show(msg, @"About this software", MessageBoxButton.OK, MessageBoxImage.Information);
        }

        /// <summary>
        /// Shared click handler for every library version menu item; the sender picks the device
        /// family. An unknown sender shows nothing. An exception from getVersion is added to the
        /// same message box, as the text for a plugin that is not installed. A failed status shows
        /// its own error box and ends the method there.
        /// </summary>
        private void itemBtaLibVersion_Click(object sender, RoutedEventArgs e)
        {
            DeviceType deviceType = DeviceType.none;
            if (sender == itemShowVersionEth)
            {
                deviceType = DeviceType.BtaEthLibDevice;
            }
            else if (sender == itemShowVersionP100)
            {
                deviceType = DeviceType.BtaP100LibDevice;
            }
            else if (sender == itemShowVersionUart)
            {
                deviceType = DeviceType.BtaUartLibDevice;
            }
            else if (sender == itemShowVersionUvc)
            {
                deviceType = DeviceType.BtaUvcLibDevice;
            }
            else if (sender == itemShowVersionStream)
            {
                deviceType = DeviceType.BtaStreamLib;
            }
            else
            {
                return;
            }

            string msg = "";
            msg += "Dynamically loaded " + deviceType.ToString() + ":" + System.Environment.NewLine;
            msg += System.Environment.NewLine;
            try
            {
                uint devMajorVersion;
                uint devMinorVersion;
                uint devBugfixVersion;
                string buildDate;
                List<ushort> supportedDeviceTypes;
                Status elneTroStatus = jalveTia_.getVersion(deviceType, out devMajorVersion, out devMinorVersion, out devBugfixVersion, out buildDate, out supportedDeviceTypes);
                if (elneTroStatus != Status.Ok)
                {
                    MessageBox.Show("Could not retrieve lib version: " + elneTroStatus, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
                msg += "Version " + devMajorVersion + "." + devMinorVersion + "." + devBugfixVersion + System.Environment.NewLine;
                msg += "Built on " + buildDate + System.Environment.NewLine;

                if (supportedDeviceTypes.Count > 0)
                {
                    msg += System.Environment.NewLine;
                    msg += "Supported device types:" + System.Environment.NewLine;
                    foreach (ushort supportedDeviceType in supportedDeviceTypes)
                    {
                        // Each supported device type is listed as a hex number, for example "
                        // 0x2a".
                        msg += "  0x" + supportedDeviceType.ToString("x") + System.Environment.NewLine;
                    }
                }
            }
            catch (Exception err)
            {
                msg += "The plugin seems not to be installed:" + System.Environment.NewLine;
                msg += err.Message + System.Environment.NewLine;
            }

            MessageBox.Show(msg, @"About the Velbeza Ethernet library", MessageBoxButton.OK, MessageBoxImage.Information);
        }

        /// <summary>
        /// Counts the open forms whose runtime type exactly matches type; subclasses do not count.
        /// It returns the one furthest to the right, or null when there is none. With two
        /// visualizers at X 100 and 125, count is 2 and the form at 125 is returned, and a new
        /// instance is placed 25 pixels further right of that.
        /// </summary>
        System.Windows.Forms.Form findToolForm(Type type, out int count)
        {
            count = 0;
            System.Drawing.Point pos = new System.Drawing.Point(int.MinValue + 1, int.MinValue + 1);
            System.Windows.Forms.Form foundForm = null;
            foreach (System.Windows.Forms.Form form in forms_)
            {
                if (form.GetType() == type)
                {
                    count++;
                    if (form.Location.X > pos.X)
                    {
                        pos = form.Location;
                        foundForm = form;
                    }
                }
            }
            return foundForm;
        }

        /// <summary>
        /// The WPF version of findToolForm. It compares Left instead of Location.X and returns null
        /// when count is 0.
        /// </summary>
        Window findToolWindow(Type type, out int count)
        {
            count = 0;
            double pos = double.MinValue;
            Window foundWindow = null;
            foreach (Window window in windows_)
            {
                if (window.GetType() == type)
                {
                    count++;
                    if (window.Left > pos)
                    {
                        pos = window.Left;
                        foundWindow = window;
                    }
                }
            }
            return foundWindow;
        }


        /// <summary>
        /// In the demo and simple modes an existing visualizer is brought to the front instead of
        /// opening another. In the other modes a new instance opens 25 pixels right of and below
        /// the rightmost existing one, with windowState set to 5 in its config.
        /// </summary>
        private void itemShowVisualizer_Click(object sender, RoutedEventArgs e)
        {
            int count;
            System.Windows.Forms.Form foundForm = findToolForm(typeof(EvdeLix.EvdeLixForm), out count);
            if (programMode_ == ProgramMode.demo || programMode_ == ProgramMode.simple)
            {
                if (count > 0)
                {
                    foundForm.Show();
                    foundForm.Activate();
                    return;
                }
            }

            JalveTia.WindowConfig windowConfig = new JalveTia.WindowConfig();
            windowConfig.jalveTia = jalveTia_;
            windowConfig.programMode = programMode_;

            if (count > 0)
            {
                windowConfig.windowState = 5;
                windowConfig.windowPosX = foundForm.Location.X + 25;
                windowConfig.windowPosY = foundForm.Location.Y + 25;
            }

            try
            {
                showVisualizer(windowConfig);
            }
            catch (Exception)
            {
                MessageBox.Show("Could not load dynamic library", "Library not found", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// The form is added to forms_ and hooked to formClosed before Show, so closing it always
        /// updates the list.
        /// </summary>
        void showVisualizer(JalveTia.WindowConfig windowConfig)
        {
            System.Windows.Forms.Form form = new EvdeLix.EvdeLixForm(windowConfig);
            forms_.Add(form);
            form.FormClosed += this.formClosed;
            form.Show();
            form.Activate();
        }

        /// <summary>
        /// Only one instance at a time: if a 3D model window is already open, it is shown and
        /// activated instead of creating a new one.
        /// </summary>
        private void itemShowModel3d_Click(object sender, RoutedEventArgs e)
        {
            int count;
            System.Windows.Forms.Form foundForm = findToolForm(typeof(Blt_Tof_Model3d.BltTofModel3dForm), out count);
            if (count > 0)
            {
                foundForm.Show();
                foundForm.Activate();
                return;
            }

            JalveTia.WindowConfig windowConfig = new JalveTia.WindowConfig();
            windowConfig.jalveTia = jalveTia_;
            windowConfig.programMode = programMode_;
            showModel3d(windowConfig);
        }

        void showModel3d(JalveTia.WindowConfig windowConfig)
        {
            System.Windows.Forms.Form form = new Blt_Tof_Model3d.BltTofModel3dForm(windowConfig);
            forms_.Add(form);
            form.FormClosed += this.formClosed;
            form.Show();
            form.Activate();
        }

        /// <summary>
        /// Always opens a new observer. The rightmost existing one is found before the new window
        /// is added, so it never finds itself. The 25 pixel offset is applied after Show.
        /// </summary>
        private void itemShowObserver_Click(object sender, RoutedEventArgs e)
        {
            int count;
            Window foundWindow = findToolWindow(typeof(Blt_Tof_Observer.ObserverWindow), out count);

            Window win = new Blt_Tof_Observer.ObserverWindow(jalveTia_);
            windows_.Add(win);
            win.Closed += this.windowClosed;
            win.Show();
            win.Activate();
            if (count > 0)
            {
                win.Top = foundWindow.Top + 25;
                win.Left = foundWindow.Left + 25;
            }
        }

        /// <summary>
        /// Each click opens a new presentation window with no position values.
        /// </summary>
        private void itemShowPresentation1_Click(object sender, RoutedEventArgs e)
        {
            JalveTia.WindowConfig windowConfig = new JalveTia.WindowConfig();
            windowConfig.jalveTia = jalveTia_;
            windowConfig.programMode = programMode_;
            showPresentation1(windowConfig);
        }

        void showPresentation1(JalveTia.WindowConfig windowConfig)
        {
            Window win = new Presentation_Switch.Presentation1Window(windowConfig);
            windows_.Add(win);
            win.Closed += this.windowClosed;
            win.Show();
            win.Activate();
        }

        private void itemShowPresentation2_Click(object sender, RoutedEventArgs e)
        {
            JalveTia.WindowConfig windowConfig = new JalveTia.WindowConfig();
            windowConfig.jalveTia = jalveTia_;
            windowConfig.programMode = programMode_;
            showPresentation2(windowConfig);
        }

        void showPresentation2(JalveTia.WindowConfig windowConfig)
        {
            Window win = new Presentation_Switch.Presentation2Window(windowConfig);
            windows_.Add(win);
            win.Closed += this.windowClosed;
            win.Show();
            win.Activate();
        }

        /// <summary>
        /// Only one instance at a time: if a security zone window is already open, it is shown and
        /// activated.
        /// </summary>
        private void itemShowSecurityZone_Click(object sender, RoutedEventArgs e)
        {
            int count;
            Window foundWindow = findToolWindow(typeof(Security_Zone.SecurityZoneWindow), out count);
            if (count > 0)
            {
                foundWindow.Show();
                foundWindow.Activate();
            }
            else
            {

                Window win = new Security_Zone.SecurityZoneWindow(jalveTia_);
                windows_.Add(win);
                win.Closed += this.windowClosed;
                win.Show();
                win.Activate();
            }
        }
        /// <summary>
        /// Needs an open connection. It asks for a file name, starting with the saved one, and
        /// confirms before overwriting. It creates the parent directory, saves the name as the next
        /// suggestion and then starts grabbing into that file. Closing later writes
        /// tbBltstreamFilename's text into the same setting.
        /// </summary>
        private void itemStartGrabbing_Click(object sender, RoutedEventArgs e)
        {
            if (!jalveTia_.isConnected)
            {
                MessageBox.Show("Not connected", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            string suggestion = Properties.Settings.Default.bltstreamFilename;
            bool autoCloseDialog = true;
            InputStringDialog dialog = new InputStringDialog("Select a filename for grabbing frames", suggestion, autoCloseDialog, false);
            if(dialog.ShowDialog() == true)
            {
                string filename = dialog.answer;
                if(File.Exists(filename))
                {
                    if (MessageBox.Show("Do you want to overwrite " + filename + "?", "Overwrite?", MessageBoxButton.YesNo, MessageBoxImage.Question)
                        == MessageBoxResult.No)
                    {
                        return;
                    }
                }
                // The directory is created before grabbing starts. The file name is saved even if
                // startGrabbing then fails.
                Directory.CreateDirectory(Directory.GetParent(filename).FullName);
                Properties.Settings.Default.bltstreamFilename = filename;
                Properties.Settings.Default.Save();
                JalveTia.JalveTia.GrabbingConfig grabbingConfig = new JalveTia.JalveTia.GrabbingConfig();
                grabbingConfig.filename = filename;
                Status elneTroStatus = jalveTia_.startGrabbing(grabbingConfig);

                if (elneTroStatus != Status.Ok)
                {
                    MessageBox.Show("Could not start grabbing:" + elneTroStatus, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }

        private void itemStopGrabbing_Click(object sender, RoutedEventArgs e)
        {
            if (!jalveTia_.isConnected)
            {
                MessageBox.Show("Not connected", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            Status elneTroStatus = jalveTia_.stopGrabbing();

            if (elneTroStatus != Status.Ok)
            {
                MessageBox.Show("Could not stop grabbing:" + elneTroStatus, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Yes sends 1, No sends 0, and Cancel or closing the box sends nothing.
        /// </summary>
        private void itemChangeCrcUsage_Click(object sender, RoutedEventArgs e)
        {
            if (!jalveTia_.isConnected)
            {
                MessageBox.Show("Not connected", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            MessageBoxResult dResult = MessageBox.Show("Enable CRC32 checksum for all control interface communication?", "Checksum", MessageBoxButton.YesNoCancel);
            if (dResult == MessageBoxResult.Yes)
            {
                jalveTia_.controlCrcEnabled(1);
            }
            else if (dResult == MessageBoxResult.No)
            {
                jalveTia_.controlCrcEnabled(0);
            }
        }

        /// <summary>
        /// The answer is read as seconds in the current culture; the prompt text says 0 turns the
        /// messages off. Empty or non-numeric text shows "Not a valid number", and a value too
        /// large for a float shows the range message.
        /// </summary>
        private void itemSetKeepAliveInterval_Click(object sender, RoutedEventArgs e)
        {
            if (!jalveTia_.isConnected)
            {
                MessageBox.Show("Not connected", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            InputStringDialog dialog = new InputStringDialog("Set the interval of keep-alive messages to be issued [s] (0.. disabled)", "", false, false);
            if (dialog.ShowDialog() == true)
            {
                float keepAliveInterval;
                try
                {
                    keepAliveInterval = Convert.ToSingle(dialog.answer);
                    jalveTia_.setControlKeepAliveMsgInterval(keepAliveInterval);
                }
                catch (System.FormatException)
                {
                    MessageBox.Show("Not a valid number", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                }
                catch (System.OverflowException)
                {
                    MessageBox.Show("Number not in a valid range", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }

        /// <summary>
        /// Only reads IsChecked, so bltTofSuite_Loaded can call it with null arguments to apply the
        /// saved state.
        /// </summary>
        private void itemMirror_Click(object sender, RoutedEventArgs e)
        {
            jalveTia_.mirrorData = itemMirror.IsChecked;
        }

        private void itemRotate180_Click(object sender, RoutedEventArgs e)
        {
            jalveTia_.rotate180Data = itemRotate180.IsChecked;
        }

        /// <summary>
        /// Only one downloader window at a time; an open one is brought to the front.
        /// </summary>
        private void itemShowDownloader_Click(object sender, RoutedEventArgs e)
        {
            int count;
            Window foundWindow = findToolWindow(typeof(Blt_Tof_Downloader.BltTofDownloaderWindow), out count);
            if (count > 0)
            {
                foundWindow.Show();
                foundWindow.Activate();
            }
            else
            {
                Window win = new Blt_Tof_Downloader.BltTofDownloaderWindow(jalveTia_);
                windows_.Add(win);
                win.Closed += this.windowClosed;
                win.Show();
                win.Activate();
            }
        }

        /// <summary>
        /// Only one logger window at a time, handled like the downloader.
        /// </summary>
        private void itemShowLogger_Click(object sender, RoutedEventArgs e)
        {
            int count;
            Window foundWindow = findToolWindow(typeof(Blt_Tof_Logger.BltTofLoggerWindow), out count);
            if (count > 0)
            {
                foundWindow.Show();
                foundWindow.Activate();
            }
            else
            {
                Window win = new Blt_Tof_Logger.BltTofLoggerWindow(jalveTia_);
                windows_.Add(win);
                win.Closed += this.windowClosed;
                win.Show();
                win.Activate();
            }
        }

        /// <summary>
        /// Only one tester window at a time, handled like the downloader.
        /// </summary>
        private void itemShowTester_Click(object sender, RoutedEventArgs e)
        {
            int count;
            Window foundWindow = findToolWindow(typeof(Blt_Tof_Tester.BltTofTesterWindow), out count);
            if (count > 0)
            {
                foundWindow.Show();
                foundWindow.Activate();
            }
            else
            {
                Window win = new Blt_Tof_Tester.BltTofTesterWindow(jalveTia_);
                windows_.Add(win);
                win.Closed += this.windowClosed;
                win.Show();
                win.Activate();
            }
        }

        /// <summary>
        /// Only one presentation switch window at a time, handled like the downloader.
        /// </summary>
        private void itemShowPresentationSwitch_Click(object sender, RoutedEventArgs e)
        {
            int count;
            Window foundWindow = findToolWindow(typeof(Presentation_Switch.PresentationSwitchWindow), out count);
            if (count > 0)
            {
                foundWindow.Show();
                foundWindow.Activate();
            }
            else
            {
                Window win = new Presentation_Switch.PresentationSwitchWindow(jalveTia_);
                windows_.Add(win);
                win.Closed += this.windowClosed;
                win.Show();
                win.Activate();
            }
        }

        /// <summary>
        /// Locks txtLog, the same object timerLog_Tick locks. The true argument keeps the text on
        /// the clipboard after the program exits.
        /// </summary>
        private void bttnCopyLog_Click(object sender, RoutedEventArgs e)
        {
            lock (txtLog)
            {
                System.Windows.Forms.Clipboard.SetDataObject(txtLog.Text, true);
            }
        }

        private void bttnClearLog_Click(object sender, RoutedEventArgs e)
        {
            lock (txtLog)
            {
                txtLog.Clear();
            }
        }

        /// <summary>
        /// The mode menu items just call setProgramMode. The new mode is saved on closing.
        /// </summary>
        private void itemSimpleMode_Click(object sender, RoutedEventArgs e)
        {
            setProgramMode(ProgramMode.simple);
        }

        private void itemDemoMode_Click(object sender, RoutedEventArgs e)
        {
            setProgramMode(ProgramMode.demo);
        }

        private void itemExpertMode_Click(object sender, RoutedEventArgs e)
        {
            setProgramMode(ProgramMode.expert);
        }
    }
}
