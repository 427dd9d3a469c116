// Stand-in for the suite's Presentation switch plug-in (PresentationSwitch.dll), which is not in this code:
// a plain window with the constructor the suite calls.
namespace Presentation_Switch
{
    public class PresentationSwitchWindow : System.Windows.Window
    {
        public PresentationSwitchWindow(JalveTia.JalveTia jalveTia)
        {
            Title = "Presentation switch (stand-in: the plug-in is not in this code)";
            Width = 400;
            Height = 200;
        }
    }
}
