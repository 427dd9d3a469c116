// Stand-in for the suite's Observer plug-in (BltTofObserver.dll), which is not in this code:
// a plain window with the constructor the suite calls.
namespace Blt_Tof_Observer
{
    public class ObserverWindow : System.Windows.Window
    {
        public ObserverWindow(JalveTia.JalveTia jalveTia)
        {
            Title = "Observer (stand-in: the plug-in is not in this code)";
            Width = 400;
            Height = 200;
        }
    }
}
