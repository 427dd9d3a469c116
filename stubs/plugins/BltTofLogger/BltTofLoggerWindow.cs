// Stand-in for the suite's Logger plug-in (BltTofLogger.dll), which is not in this code:
// a plain window with the constructor the suite calls.
namespace Blt_Tof_Logger
{
    public class BltTofLoggerWindow : System.Windows.Window
    {
        public BltTofLoggerWindow(JalveTia.JalveTia jalveTia)
        {
            Title = "Logger (stand-in: the plug-in is not in this code)";
            Width = 400;
            Height = 200;
        }
    }
}
