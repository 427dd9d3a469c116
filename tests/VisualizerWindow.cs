/*
 * Opens the camera connection the tests use and runs the visualizer form on its own STA thread
 * under Application.Run. Test code on the xUnit thread reaches the form only by marshalling onto
 * that thread: Ui runs a delegate synchronously through Invoke, while Raise and Click queue work
 * with BeginInvoke. Because they only queue, a modal dialog they open leaves the test free to find
 * it and answer it with Answer. C reads private fields of the form by reflection. WaitFor polls a
 * condition on the UI thread and fails the test on timeout.
 */
using System;
using System.ComponentModel;
using System.Configuration;
using System.Drawing;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using EvdeLix;
using JalveTia;
using Xunit;

// The camera stand-in opened as the visualizer example opens it (every address 127.0.0.1).
sealed class StandInCamera : IDisposable
{
    /// <summary>
    /// The tests give this same instance to the window and use it to read device state back.
    /// </summary>
    public readonly JalveTia.JalveTia Api = new JalveTia.JalveTia();

    public StandInCamera()
    {
        JalveTia.JalveTia.Config config = new JalveTia.JalveTia.Config();
        // All four data and control endpoints are on the loopback address.
        config.udpDataIpAddr = config.udpControlOutIpAddr = config.udpControlInIpAddr = config.tcpDeviceIpAddr = IPAddress.Loopback;
        // At most five frames are queued; when the queue is full, the oldest frame is dropped.
        config.frameQueueLength = 5;
        config.frameQueueMode = QueueMode.DropOldest;
        Assert.Equal(Status.Ok, Api.open(DeviceType.BtaEthLibDevice, config));
        JalveTia.JalveTia.DeviceInfo deviceInfo;
        // Fetching device info checks that the device answers before any test runs.
        Assert.Equal(Status.Ok, Api.getDeviceInfo(out deviceInfo));
    }

    public void Dispose()
    {
        Api.close();
    }
}

// The real visualizer window on its own UI thread; the test uses its controls through Invoke.
sealed class VisualizerWindow : IDisposable
{
    /// <summary>
    /// Assigned on the UI thread. The constructor waits for Shown, so Form is set before any other
    /// member reads it.
    /// </summary>
    public EvdeLixForm Form;
    readonly Thread uiThread_;

    public VisualizerWindow(JalveTia.JalveTia jalveTia, ProgramMode programMode = ProgramMode.expert, int windowState = 0,
                            int windowPosX = 0, int windowPosY = 0, bool keepSettings = false)
        : this(() => new EvdeLixForm(new WindowConfig { jalveTia = jalveTia, programMode = programMode, windowState = windowState,
                                                        windowPosX = windowPosX, windowPosY = windowPosY }), keepSettings)
    {
    }

    // the window that createForm makes
    public VisualizerWindow(Func<EvdeLixForm> createForm, bool keepSettings = false)
    {
        if (!keepSettings)
        {
            // the window's settings back at their defaults
            ApplicationSettingsBase settings = (ApplicationSettingsBase)typeof(EvdeLixForm).Assembly.GetType("EvdeLix.Properties.Settings")
                .GetProperty("Default", BindingFlags.Static | BindingFlags.Public).GetValue(null);
            foreach (SettingsProperty property in settings.Properties)
                settings[property.Name] = TypeDescriptor.GetConverter(property.PropertyType).ConvertFromInvariantString((string)property.DefaultValue);
            settings.Save();
        }
        // Set once the form is shown, so the constructor returns only after the controls exist.
        ManualResetEvent shown = new ManualResetEvent(false);
        uiThread_ = new Thread(() =>
        {
            Form = createForm();
            Form.Shown += (s, e) => shown.Set();
            Application.Run(Form);
        });
        // WinForms needs a single-threaded apartment on its UI thread.
        uiThread_.SetApartmentState(ApartmentState.STA);
        uiThread_.Start();
        // Waits up to 30 seconds.
        Assert.True(shown.WaitOne(30000), "the window did not open");
    }

    public T C<T>(string name)
    {
        // Reads a non-public instance field of EvdeLixForm by name. A wrong name makes GetField
        // return null and the call throw. The read is not marshalled, so callers use it inside Ui
        // or WaitFor.
        return (T)typeof(EvdeLixForm).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Form);
    }

    public T Ui<T>(Func<T> f)
    {
        // Invoke blocks until the delegate has run on the UI thread and returns its result as
        // object, hence the cast.
        return (T)Form.Invoke(f);
    }

    public void Ui(Action a)
    {
        Form.Invoke(a);
    }

    public void WaitFor(Func<bool> condition, string what)
    {
        // Checks every 100 ms for up to 20 seconds.
        for (DateTime end = DateTime.Now.AddSeconds(20); DateTime.Now < end; Thread.Sleep(100))
            if (Ui(condition))
                return;
        Assert.Fail("timed out waiting for: " + what);
    }

    public string Text(string name)
    {
        return Ui(() => C<Control>(name).Text);
    }

    // raises a control event the way WinForms does (OnKeyDown, OnMouseMove, OnClick, ...); queued on the UI thread,
    // so that a dialog it opens can be answered
    public void Raise(string name, string onEvent, EventArgs e)
    {
        // Calls the control's protected On... method by reflection, as the control itself would.
        Form.BeginInvoke((Action)(() => typeof(Control).GetMethod(onEvent, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(C<Control>(name), new object[] { e })));
    }

    public void Type(string name, string text, bool enter = false)
    {
        // The text is set synchronously; the Enter key, if any, is queued after it.
        Ui(() => C<Control>(name).Text = text);
        if (enter)
            Raise(name, "OnKeyDown", new KeyEventArgs(Keys.Enter));
    }

    public void Click(string name)
    {
        // Queued rather than invoked, because a click can open a modal dialog that would keep
        // Invoke from returning.
        Form.BeginInvoke((Action)(() =>
        {
            // Anything that is not a ToolStripItem is cast to Button.
            object control = C<object>(name);
            if (control is ToolStripItem)
                ((ToolStripItem)control).PerformClick();
            else
                ((Button)control).PerformClick();
        }));
    }

    // a mouse event over picture box pbName at a point of pixel (x, y) of a 160 x 120 channel
    public void Mouse(string pbName, string onEvent, int x, int y)
    {
        Size size = Ui(() => C<PictureBox>(pbName).Size);
        int mouseX = 0, mouseY = 0;
        // Finds the smallest client coordinate whose integer-scaled channel position reaches x.
        // For example, with width 320 and x 10, mouseX stops at 20, since 20 * 160 / 320 = 10.
        while (mouseX * 160 / size.Width < x)
            mouseX++;
        while (mouseY * 120 / size.Height < y)
            mouseY++;
        Raise(pbName, onEvent, new MouseEventArgs(MouseButtons.Left, 1, mouseX, mouseY, 0));
    }

    // waits for a dialog (message box or input dialog) of that caption, answers it and returns its message and controls' texts
    public string Answer(string caption, DialogResult result, Action<Form> fill = null)
    {
        string texts = null;
        WaitFor(() =>
        {
            foreach (Form form in Application.OpenForms)
            {
                if (form != Form && form.Text == caption && form.Visible)
                {
                    if (fill != null)
                        fill(form);
                    // When the field is absent, the texts start empty and only the controls' texts
                    // follow.
                    FieldInfo message = form.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);  // mono's message box
                    texts = message == null ? "" : (string)message.GetValue(form);
                    foreach (Control control in form.Controls)
                        texts += "\n" + control.Text;
                    // Setting DialogResult on a modal form closes it.
                    form.DialogResult = result;
                    return true;
                }
            }
            return false;
        }, "dialog " + caption);
        return texts;
    }

    public void Dispose()
    {
        // Closing the form ends Application.Run, so the thread can exit; Join then waits up to 10
        // seconds.
        if (uiThread_.IsAlive)
            Ui(() => Form.Close());
        uiThread_.Join(10000);
    }
}
