// Stand-in for the suite's Downloader plug-in (BltTofDownloader.dll), which is not in this code:
// a plain window with the constructor the suite calls.
namespace Blt_Tof_Downloader
{
    public class BltTofDownloaderWindow : System.Windows.Window
    {
        public BltTofDownloaderWindow(JalveTia.JalveTia jalveTia)
        {
            Title = "Downloader (stand-in: the plug-in is not in this code)";
            Width = 400;
            Height = 200;
        }
    }
}
