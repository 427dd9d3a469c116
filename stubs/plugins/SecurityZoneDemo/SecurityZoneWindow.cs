// Stand-in for the suite's Security zone demo plug-in (SecurityZoneDemo.dll), which is not in this code:
// a plain window with the constructor the suite calls.
namespace Security_Zone
{
    public class SecurityZoneWindow : System.Windows.Window
    {
        public SecurityZoneWindow(JalveTia.JalveTia jalveTia)
        {
            Title = "Security zone demo (stand-in: the plug-in is not in this code)";
            Width = 400;
            Height = 200;
        }
    }
}
