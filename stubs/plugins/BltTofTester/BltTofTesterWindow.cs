// Stand-in for the suite's Tester plug-in (BltTofTester.dll), which is not in this code:
// a plain window with the constructor the suite calls.
namespace Blt_Tof_Tester
{
    public class BltTofTesterWindow : System.Windows.Window
    {
        public BltTofTesterWindow(JalveTia.JalveTia jalveTia)
        {
            Title = "Tester (stand-in: the plug-in is not in this code)";
            Width = 400;
            Height = 200;
        }
    }
}
