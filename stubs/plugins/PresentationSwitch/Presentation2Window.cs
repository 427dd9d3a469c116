// Stand-in for the suite's Presentation 2 plug-in (PresentationSwitch.dll), which is not in this code:
// a plain window with the constructor the suite calls.
namespace Presentation_Switch
{
    public class Presentation2Window : System.Windows.Window
    {
        public Presentation2Window(JalveTia.WindowConfig windowConfig)
        {
            Title = "Presentation 2 (stand-in: the plug-in is not in this code)";
            Width = 400;
            Height = 200;
        }
    }
}
