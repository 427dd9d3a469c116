using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Threading;
using System.Windows.Threading;
using System.Net.NetworkInformation;
using ElneTro;
using FenvoNo;
using System.Net;
using System.Collections;
using EvdeLix;
using Lorvedor_Tof_Model3d;
using System.Windows.Forms;


namespace GarleDex
{
    using ElneTro = global::ElneTro.ElneTro;
    using FenvoNo = global::FenvoNo.FenvoNo;
    /// <summary>
    /// The main program window, where connections can be made
    /// </summary>
    public partial class GarleDexWindow : System.Windows.Window
    {
        //ElneTro and aux api for management
        ElneTro elneTro_;
        FenvoNo fenvoNo_;

        //a list containing the currently open forms (windows forms for visualization and shit)
        List<System.Windows.Forms.Form> forms_;
        //a list containing the currently open windows (wpf i.e. xaml, for visualization and shit)
        List<System.Windows.Window> windows_;
        //flag if the ocnnection manager window should close the windows if the last window is closed
        bool closeWhenNoWindowLeft;

        //timer for log window update
        DispatcherTimer timerLog_;

        //thread that pings the sensor ip to check if sensor is reachable
        Thread pinger_;
        //ip address to ping
        IPAddress addrToPing_;

        //event queue for control and data channel, for event message
        Queue<String> controlInterfaceInfoEvents = new Queue<String>();
        /// <summary>
        /// Filled from event callbacks and drained by the log timer. Every access locks on the
        /// queue object itself.
        /// </summary>
        Queue<String> dataInterfaceInfoEvents = new Queue<String>();

        /// <summary>
        /// Standard Constructor
        /// </summary>
        public GarleDexWindow()
        {

            //get the executing assembly
            System.Reflection.Assembly localAssembly = System.Reflection.Assembly.GetExecutingAssembly();
            //if the application version in the user config file is not the same as the programm version the user settings need to be updated
            if (GarleDex.Properties.Settings.Default.ApplicationVersion != localAssembly.GetName().Version.ToString())
            {
                // Upgrade() copies the user settings of the previous installed version into this
                // version's user config. The version key is then set so this runs once per version
                // change, and it is written by the first Save() that follows, such as the one in a
                // forced text-change handler below.
                GarleDex.Properties.Settings.Default.Upgrade();
                GarleDex.Properties.Settings.Default.ApplicationVersion = localAssembly.GetName().Version.ToString();
            }


            //init ui
            InitializeComponent();

            //make window small
            WindowStyle = System.Windows.WindowStyle.ToolWindow;

            //crate lists to store forms and windows
            forms_ = new List<System.Windows.Forms.Form>();
            windows_ = new List<System.Windows.Window>();

            //create data api object and activate it
            elneTro_ = new ElneTro();
            // The event handlers only enqueue text under a lock and never touch controls. The 250
            // ms log timer copies it into the UI. Registered before connect() below, so messages
            // from the automatic connect are captured.
            elneTro_.InfoEvent += new ElneTro.InfoEventHandler(dataInterfaceErrorOccured);

            fenvoNo_ = new FenvoNo();
            // Control messages go to their own queue so the log can tell them apart from data
            // messages.
            fenvoNo_.InfoEvent += new FenvoNo.InfoEventHandler(controlInterfaceInfoEvent);
            // The control client is fixed to TCP here and this is not offered in the UI.
            fenvoNo_.connectionMode = FenvoNo.ConnectionMode.Tcp;

            //fill in the connection modes into the combo box
            foreach (String connectionMode in Enum.GetNames(typeof(ElneTro.ConnectionMode)))
            {
                // The combo lists the enum names in GetNames order, and the stored setting is the
                // combo index. Mapping index to mode, and the (int) cast back to SelectedIndex
                // below, only line up while the enum values run 0, 1, 2... in that same order.
                comboDataConnectionMode.Items.Add(connectionMode);
            }

            //set currently selected value
            comboDataConnectionMode.SelectedIndex = GarleDex.Properties.Settings.Default.dataConnectionMode;
            //forc refreh (somehow the "chnaged" event does not fire) to set ui correctly
            comboDataConnectionMode_SelectionChanged_1(null, null);


            //update udp ip address
            tbUdpDataIpAddr.Text = GarleDex.Properties.Settings.Default.udpDataIpAddr;
            //force update even if value is the same before
            tbUdpDataIpAddr_TextChanged(null, null);

            //update udp port
            tbUdpDataPort.Text = GarleDex.Properties.Settings.Default.udpDataPort;
            // Setting Text to the value it already has raises no TextChanged, so the handler is
            // called directly. Null sender and args are fine because the handlers use neither.
            tbUdpDataPort_TextChanged(null, null);

            //update tcp ip address
            tbTcpDataIpAddr.Text = GarleDex.Properties.Settings.Default.tcpDataIpAddr;
            //force update even if value is the same before
            tbTcpDataIpAddr_TextChanged(null, null);

            //update tcp port
            tbTcpDataPort.Text = GarleDex.Properties.Settings.Default.tcpDataPort;
            // Data address, port and mode are all applied before the automatic connect below uses
            // them.
            tbTcpDataPort_TextChanged(null, null);

            //try to automatically connect
            elneTro_.connect();


            //update control ip address
            tbControlIpAddr.Text = GarleDex.Properties.Settings.Default.controlIpAddr;
            //force update even if value is the same before
            tbControlIpAddr_TextChanged(null, null);

            //update control port
            tbControlPort.Text = GarleDex.Properties.Settings.Default.controlPort;
            tbControlPort_TextChanged(null, null);


            //set timeout to 10s by default
            tbControlConnectionTimeout.Text = "10";
            //hide from user
            tbControlConnectionTimeout.Visibility = System.Windows.Visibility.Hidden;
            lbControlConnectionTimeout.Visibility = System.Windows.Visibility.Hidden;

            //disable alive message
            tbControlAliveMsgInterval.Text = "-1";
            //hide from user
            tbControlAliveMsgInterval.Visibility = System.Windows.Visibility.Hidden;
            lbControlAliveMsgInterval.Visibility = System.Windows.Visibility.Hidden;

            //set the number of tries per task to something high
            tbControlNofTriesPerTask.Text = "3";
            //hide from user
            tbControlNofTriesPerTask.Visibility = System.Windows.Visibility.Hidden;
            lbControlNofTriesPerTask.Visibility = System.Windows.Visibility.Hidden;

            //fill in the crc modes into the combo box
            foreach (String crcMode in Enum.GetNames(typeof(FenvoNo.CrcMode)))
                comboControlCrcMode.Items.Add(crcMode);
            //set the CRC mode to slowest, most stable
            comboControlCrcMode.SelectedIndex = (int)FenvoNo.CrcMode.Crc32;
            //hide from user
            comboControlCrcMode.Visibility = System.Windows.Visibility.Hidden;
            lbControlCrcMode.Visibility = System.Windows.Visibility.Hidden;

            //hide the utilites and demoss- they are not offered anymore
            itemUtilities.Visibility = System.Windows.Visibility.Hidden;
            itemDemos.Visibility = System.Windows.Visibility.Hidden;


            //set flags such that when a new visualizer window is opened and the current one closed it does not quit
            closeWhenNoWindowLeft = true;
            //open visualize window for default
            itemShowVisualizer_Click(null, null);

            //start a timer to periodically update the log
            timerLog_ = new DispatcherTimer();
            timerLog_.Tick += new EventHandler(timerLog_Tick);
            // 250 ms, so queued messages reach the log at most about a quarter second late.
            timerLog_.Interval = new TimeSpan(0, 0, 0, 0, 250);
            timerLog_.Start();

            //create a thread for the pinger
            pinger_ = new Thread(new ThreadStart(pingerRunFunction));
            //start the thread
            pinger_.Start();

            //try to load the Lorvedor ToF Api assembly to determine the version number
            try
            {
                Title = Title + " V" + typeof(ElneTro).Assembly.GetName().Version.ToString(3);
            }
            catch
            {
                //if not available, just print a generic string as version number
                Title = Title + " VX.X.X";
            }


        }

        /// <summary>
        /// Callback for messages from the control interface
        /// </summary>
        /// <param name="info">info string</param>
        public void controlInterfaceInfoEvent(String info, Exception exc)
        {
            // The exception message is appended on its own line, so one entry can span several log
            // lines.
            if (exc != null)
            {
                info = info + Environment.NewLine + exc.Message;
            }
            //add information message safely to queue
            lock (controlInterfaceInfoEvents)
                controlInterfaceInfoEvents.Enqueue(Environment.NewLine + "control:   " + DateTime.Now.ToString("HH:mm:ss.fff") + ":: " + info);

        }

        /// <summary>
        /// Call back for errors on the data interface
        /// </summary>
        /// <param name="info">the error string</param>
        public void dataInterfaceErrorOccured(String info, Exception exc)
        {
            // Same shape as the control callback, but entries go to a separate queue with a
            // "data:" prefix.
            if (exc != null)
            {
                info = info + Environment.NewLine + exc.Message;
            }
            lock (dataInterfaceInfoEvents)
                dataInterfaceInfoEvents.Enqueue(Environment.NewLine + "data:   " + DateTime.Now.ToString("HH:mm:ss.fff") + ":: " + info);

        }




        /// <summary>
        /// Timer callback for updating log
        /// </summary>
        void timerLog_Tick(object sender, EventArgs e)
        {
            //copy all items from queue to log
            lock (txtLog)
            {
                // Lock order is txtLog, then one queue. The producers only ever take a queue lock,
                // so they cannot wait on txtLog. Each queue is drained completely before the next,
                // so within one tick all control entries land before all data entries, whatever
                // their timestamps.
                lock (controlInterfaceInfoEvents)
                    while (controlInterfaceInfoEvents.Count > 0)
                    {
                        txtLog.Text += controlInterfaceInfoEvents.Dequeue();
                        //this line will correctly position the scroll position
                        scrollLog.ScrollToEnd();
                    }
                lock (dataInterfaceInfoEvents)
                    while (dataInterfaceInfoEvents.Count > 0)
                    {
                        // Every entry starts with a NewLine, so each pass of the trim loop below
                        // cuts off one line. Multi-line entries lose their lines one at a time. It
                        // stops once the text is at most 10000 characters, or when no NewLine is
                        // left.
                        txtLog.Text += dataInterfaceInfoEvents.Dequeue();
                        //this line will correctly position the scroll position
                        scrollLog.ScrollToEnd();
                    }
                //delete beginning of log if it is too long
                while (txtLog.Text.Length > 10000 && txtLog.Text.Contains(Environment.NewLine))
                {
                    //contains beginning of log and cut it off
                    txtLog.Text = txtLog.Text.Substring(txtLog.Text.IndexOf(Environment.NewLine) + Environment.NewLine.Length);
                }
            }
        }

        /// <summary>
        /// Pinger thread- periodically checks if senosr ip address is reachable
        /// </summary>
        void pingerRunFunction()
        {
            try
            {
                // The loop has no exit. The thread ends only through Abort() in garleDex_Closing,
                // and since IsBackground is never set it would otherwise keep the process alive
                // after the window closes.
                while (true)
                {
                    //sleep first to give the system some time to do it's stuff
                    Thread.Sleep(1000);
                    //try to ping
                    try
                    {
                        // addrToPing_ stays null until a valid control address has been parsed.
                        // Ping.Send then throws ArgumentNullException, which PingHost does not
                        // catch, and the empty catch below turns it into "ping fail". One cycle
                        // takes about 1000 ms of sleep plus up to 150 ms of ping timeout.
                        if (PingHost(addrToPing_))
                        {
                            //print success with green in the GUI
                            Dispatcher.Invoke(new System.Action(() =>
                            {
                                // Dispatcher.Invoke blocks this thread until the UI thread has run
                                // the update, so labels are only touched on the UI thread.
                                lbPing.Foreground = Brushes.Green;
                                lbPing.Content = "ping ok";
                            }));
                            // Skips the failure update so each cycle sets the label exactly once.
                            continue;
                        }
                    }
                    catch { }
                    //if an exception was thrown, or the ping failed, print fail string in red
                    Dispatcher.Invoke(new System.Action(() =>
                    {
                        lbPing.Foreground = Brushes.Red;
                        lbPing.Content = "ping fail";

                    }));
                }
            }
            catch (ThreadAbortException)
            {
                //do not print any error message when thread was stopped correctly
            }
        }

        /// <summary>
        /// Text change handler for the udp address
        /// </summary>
        void tbUdpDataIpAddr_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                elneTro_.udpDataIpAddr = IPAddress.Parse(tbUdpDataIpAddr.Text);
                //update settings
                GarleDex.Properties.Settings.Default.udpDataIpAddr = tbUdpDataIpAddr.Text;
                GarleDex.Properties.Settings.Default.Save();

                //set color to indicate that the value is valid
                tbUdpDataIpAddr.Background = Brushes.White;
            }
            catch
            {
                //set color to indicate the value is not valid
                tbUdpDataIpAddr.Background = Brushes.Orange;
            }
        }

        /// <summary>
        /// Text change handler for the udp port
        /// </summary>
        void tbUdpDataPort_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Any Int32 is accepted here, including negative values and values above 65535.
                // Empty or non-numeric text throws and only turns the box orange.
                elneTro_.udpDataPort = Convert.ToInt32(tbUdpDataPort.Text);
                //update settings
                GarleDex.Properties.Settings.Default.udpDataPort = tbUdpDataPort.Text;
                GarleDex.Properties.Settings.Default.Save();

                //set color to indicate that the value is valid
                tbUdpDataPort.Background = Brushes.White;
            }
            catch
            {
                //set color to indicate the value is not valid
                tbUdpDataPort.Background = Brushes.Orange;
            }
        }

        /// <summary>
        /// Text change handler for the tcp ip address
        /// </summary>
        void tbTcpDataIpAddr_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                elneTro_.tcpDataIpAddr = IPAddress.Parse(tbTcpDataIpAddr.Text);
                //update settings
                GarleDex.Properties.Settings.Default.tcpDataIpAddr = tbTcpDataIpAddr.Text;
                GarleDex.Properties.Settings.Default.Save();

                //set color to indicate that the value is valid
                tbTcpDataIpAddr.Background = Brushes.White;
            }
            catch
            {
                //set color to indicate the value is not valid
                tbTcpDataIpAddr.Background = Brushes.Orange;
            }
        }

        /// <summary>
        /// Text change handler for the tcp port
        /// </summary>
        void tbTcpDataPort_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                elneTro_.tcpDataPort = Convert.ToInt32(tbTcpDataPort.Text);
                //update settings
                GarleDex.Properties.Settings.Default.tcpDataPort = tbTcpDataPort.Text;
                GarleDex.Properties.Settings.Default.Save();

                //set color to indicate that the value is valid
                tbTcpDataPort.Background = Brushes.White;
            }
            catch
            {
                //set color to indicate the value is not valid
                tbTcpDataPort.Background = Brushes.Orange;
            }
        }

        /// <summary>
        /// Click handler for the connect button
        /// </summary>
        void bttnConnect_Click(object sender, RoutedEventArgs e)
        {
            //open connections
            elneTro_.connect();
        }

        /// <summary>
        /// Click handler for the disconnect button
        /// </summary>
        void bttnDisconnect_Click(object sender, RoutedEventArgs e)
        {
            //close connections
            elneTro_.disconnect();
        }

        /// <summary>
        /// Text changed handler for the Ip address of the control interface
        /// </summary>
        void tbControlIpAddr_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                fenvoNo_.ipAddr = IPAddress.Parse(tbControlIpAddr.Text);
                // The pinger reads this field each cycle. On invalid text it is not updated, so
                // pinging continues against the last valid control address.
                addrToPing_ = fenvoNo_.ipAddr;
                //update settings
                GarleDex.Properties.Settings.Default.controlIpAddr = tbControlIpAddr.Text;
                GarleDex.Properties.Settings.Default.Save();

                //set color to indicate that the value is valid
                tbControlIpAddr.Background = Brushes.White;
            }
            catch
            {
                //set color to indicate the value is not valid
                tbControlIpAddr.Background = Brushes.Orange;
            }
        }

        /// <summary>
        /// Text changed handler for the port of the control interface
        /// </summary>
        void tbControlPort_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                fenvoNo_.port = Convert.ToInt32(tbControlPort.Text);
                //update settings
                GarleDex.Properties.Settings.Default.controlPort = tbControlPort.Text;
                GarleDex.Properties.Settings.Default.Save();

                //set color to indicate that the value is valid
                tbControlPort.Background = Brushes.White;
            }
            catch
            {
                //set color to indicate the value is not valid
                tbControlPort.Background = Brushes.Orange;
            }
        }

        /// <summary>
        /// Text changed handler for the connection timeout of the control interface
        /// </summary>
        void tbControlConnectionTimeout_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                fenvoNo_.connectionTimeout = Convert.ToInt32(tbControlConnectionTimeout.Text);
                //update settings
                GarleDex.Properties.Settings.Default.controlConnectionTimeout = tbControlConnectionTimeout.Text;
                GarleDex.Properties.Settings.Default.Save();

                //set color to indicate that the value is valid
                tbControlConnectionTimeout.Background = Brushes.White;
            }
            catch
            {
                //set color to indicate the value is not valid
                tbControlConnectionTimeout.Background = Brushes.Orange;
            }
        }

        /// <summary>
        /// Text changed handler for the alive message interval of the control interface
        /// </summary>
        void tbControlAliveMsgInterval_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // "-1", as set in the constructor, parses as a valid Int32 and is what disables
                // the alive message.
                fenvoNo_.aliveMsgInterval = Convert.ToInt32(tbControlAliveMsgInterval.Text);
                //update settings
                GarleDex.Properties.Settings.Default.controlAliveMsgInterval = tbControlAliveMsgInterval.Text;
                GarleDex.Properties.Settings.Default.Save();

                //set color to indicate that the value is valid
                tbControlAliveMsgInterval.Background = Brushes.White;
            }
            catch
            {
                //set color to indicate the value is not valid
                tbControlAliveMsgInterval.Background = Brushes.Orange;
            }
        }

        /// <summary>
        /// Text changed handler for the number of tries per task of the control interface
        /// </summary>
        void tbControlNofTriesPerTask_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // ToUInt32 rejects negative text, which turns the box orange and keeps the
                // previous count.
                fenvoNo_.nofTriesPerTask = Convert.ToUInt32(tbControlNofTriesPerTask.Text);
                //update settings
                GarleDex.Properties.Settings.Default.controlNofTriesPerTask = tbControlNofTriesPerTask.Text;
                GarleDex.Properties.Settings.Default.Save();

                //set color to indicate that the value is valid
                tbControlNofTriesPerTask.Background = Brushes.White;
            }
            catch
            {
                //set color to indicate the value is not valid
                tbControlNofTriesPerTask.Background = Brushes.Orange;
            }
        }

        /// <summary>
        /// Selection changed handler for the crc mode of the control interface
        /// </summary>
        void comboControlCrcMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // A null SelectedItem throws NullReferenceException, which is swallowed. The CRC
                // mode and settings then stay as they were.
                fenvoNo_.crcMode = (FenvoNo.CrcMode)Enum.Parse(typeof(FenvoNo.CrcMode), comboControlCrcMode.SelectedItem.ToString());
                //update settings
                GarleDex.Properties.Settings.Default.controlCrcMode = comboControlCrcMode.SelectedIndex;
                GarleDex.Properties.Settings.Default.Save();

            }
            catch
            {
            }
        }


        /// <summary>
        /// Callback if main windows is closed
        /// </summary>
        void garleDexWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            //save size and position of main window
            GarleDex.Properties.Settings.Default.mainPos = new System.Drawing.Point((int)this.Left, (int)this.Top);
            // The casts truncate, so the restore in garleDex_Loaded always gets whole values.
            GarleDex.Properties.Settings.Default.mainSize = new System.Drawing.Size((int)this.Width, (int)this.Height);
            //update settings
            GarleDex.Properties.Settings.Default.Save();

            //abort pinger (pinger is never to be stopped, only aborted)
            pinger_.Abort();

            //iterate through forms and close them safely
            foreach (System.Windows.Forms.Form f in forms_)
            {
                //remove form form list
                f.FormClosed -= new FormClosedEventHandler(formClosed);
                //close form
                f.Close();
            }
            //iterate through windows and close them safely
            foreach (System.Windows.Window w in windows_)
            {
                //remove window form list
                w.Closed -= new EventHandler(windowClosed);
                //close form
                w.Close();
            }

            //cloe the connections- just to be sure
            elneTro_.disconnect();
            // Above, formClosed/windowClosed were detached before each Close(). Otherwise those
            // handlers would remove items from the lists being enumerated and could call Close()
            // again. The shared data and control objects are closed only after every form that was
            // given them.
            fenvoNo_.close();
        }

        /// <summary>
        /// Window closed event callback- removes closed window from list and check if main wind shall be closed as well
        /// </summary>
        void formClosed(object sender, FormClosedEventArgs e)
        {
            //remove from list
            forms_.Remove((System.Windows.Forms.Form)sender);
            //check if main window shall close as well
            if (forms_.Count == 0 && windows_.Count == 0 && closeWhenNoWindowLeft == true)
            {
                //close main window
                Close();
            }
        }

        /// <summary>
        /// Window closed event callback- removes closed window from list and check if main wind shall be closed as well
        /// </summary>
        void windowClosed(object sender, EventArgs e)
        {
            //remove from list
            windows_.Remove((System.Windows.Window)sender);
            //check if main window shall close as well
            if (forms_.Count == 0 && windows_.Count == 0 && closeWhenNoWindowLeft == true)
            {
                //close main window
                Close();
            }
        }

        /// <summary>
        /// Callback when main window was loaded, used to initialize size and position of window
        /// </summary>
        void garleDex_Loaded(object sender, RoutedEventArgs e)
        {
            //load prev size and position from settings
            this.Width = GarleDex.Properties.Settings.Default.mainSize.Width;
            // Restored from the values saved in garleDex_Closing.
            this.Height = GarleDex.Properties.Settings.Default.mainSize.Height;
            // Position is applied after size.
            this.Left = GarleDex.Properties.Settings.Default.mainPos.X;
            this.Top = GarleDex.Properties.Settings.Default.mainPos.Y;
        }

        /// <summary>
        /// Event Handler if data connection mode was changed in combo box
        /// </summary>
        private void comboDataConnectionMode_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {
            //set connection mode and update settings
            try
            {
                // A null SelectedItem (nothing selected) throws here and only a message box is
                // shown. The reset of SelectedIndex that follows then puts the combo back on the
                // mode the data object still holds.
                elneTro_.connectionMode = (ElneTro.ConnectionMode)Enum.Parse(typeof(ElneTro.ConnectionMode), comboDataConnectionMode.SelectedItem.ToString());
                GarleDex.Properties.Settings.Default.dataConnectionMode = comboDataConnectionMode.SelectedIndex;
                GarleDex.Properties.Settings.Default.Save();
            }
            catch (Exception exc)
            {
                // The message box shows only the exception text, with no caption.
                System.Windows.MessageBox.Show(exc.Message);
            }

            //correct combox value in any case (not arbitrary values may be selectable)
            comboDataConnectionMode.SelectedIndex = (int)elneTro_.connectionMode;

            //update settings UI- only one mode at a time allowed
            switch (elneTro_.connectionMode)
            {
                // Only UDP and TCP switch the groups. Any other mode leaves both groups' enabled
                // state unchanged.
                case ElneTro.ConnectionMode.UDP:
                    {
                        groupUdpSettings.IsEnabled = true;
                        groupTcpSettings.IsEnabled = false;
                        break;
                    }
                case ElneTro.ConnectionMode.TCP:
                    {
                        groupUdpSettings.IsEnabled = false;
                        groupTcpSettings.IsEnabled = true;
                        break;
                    }

            }
        }

        /// <summary>
        /// try to ping a host
        /// </summary>
        /// <param name="addr">address of the host</param>
        /// <returns>true if host was reachable, false otherwise</returns>
        static public bool PingHost(IPAddress addr)
        {
            //create ping object
            Ping pinger = new Ping();
            // Only PingException is mapped to false. Other exceptions, such as a null address,
            // reach the caller.
            try
            {
                //send ping with 150ms timeout
                PingReply ping = pinger.Send(addr, 150);
                //return true if ping size
                return ping.Status == IPStatus.Success;
            }
            catch (PingException)
            {
                //in case of a ping exception return false as well
                return false;
            }
            finally
            {
                // Ping holds OS resources, so it is disposed on every path, including a successful
                // return.
                pinger.Dispose();
            }
        }


        /// <summary>
        /// Click handler for the help button in the Sensor Settings section
        /// </summary>
        private void bttnHelpConnectionSettings_Click(object sender, RoutedEventArgs e)
        {
            // Built with Environment.NewLine so the message box shows one sentence per line.
            String helpString = "";
            helpString += "This section configures the connection to the sensor" + Environment.NewLine;
            helpString += Environment.NewLine;
            helpString += "Please specify the IP address and port where needed." + Environment.NewLine;
            helpString += "The IP address is pinged in background. Ig the host is reachable, 'ping ok' ,otherwise 'ping failed' is printed." + Environment.NewLine;
            System.Windows.MessageBox.Show(helpString, "Connection Settings", MessageBoxButton.OK, MessageBoxImage.Question);
        }

        /// <summary>
        /// Clickhandler for the "show visualizer" button
        /// </summary>
        private void itemShowVisualizer_Click(object sender, RoutedEventArgs e)
        {
            //crate new visualizer form (windows forms, not wpf)
            Form f = new EvdeLix.EvdeLixForm(elneTro_, fenvoNo_);
            //store in list of forms
            this.forms_.Add(f);
            //set event that removes it if it is closed
            f.FormClosed += new System.Windows.Forms.FormClosedEventHandler(formClosed);
            //show form
            f.Show();
            //bring to front
            f.Activate();
        }

        /// <summary>
        /// Clickhandler for the "show open gl" button
        /// </summary>
        private void itemShowModel3d_Click(object sender, RoutedEventArgs e)
        {
            //check if gl window was already started and abort
            foreach (Form f in forms_)
            {
                // Exact type match, so a form derived from LorvedorTofModel3dForm would not count
                // as the open 3D window.
                if (f.GetType() == typeof(LorvedorTofModel3dForm))
                {
                    System.Windows.MessageBox.Show("Only one OpenGl window can be opened at the same time", "Not allowed", MessageBoxButton.OK, MessageBoxImage.Hand);
                    // Returns without creating a form, so forms_ holds at most one
                    // LorvedorTofModel3dForm.
                    return;
                }
            }
            //create form
            Form model3dForm = new LorvedorTofModel3dForm(elneTro_, fenvoNo_);
            //store in local list
            forms_.Add(model3dForm);

            //seth the closing events
            model3dForm.FormClosed += new System.Windows.Forms.FormClosedEventHandler(formClosed);

            //show form
            model3dForm.Show();
            //bring to front
            model3dForm.Activate();
        }


        private void itemShowSecurityZone_Click(object sender, RoutedEventArgs e)
        {

        }
        private void itemShowDownloader_Click(object sender, RoutedEventArgs e)
        {

        }

        private void itemShowPresentationSwitch_Click(object sender, RoutedEventArgs e)
        {

        }


        private void bttnShowDownloader_Click(object sender, RoutedEventArgs e)
        {

        }
    }
}
