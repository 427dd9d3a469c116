// Stand-in for the suite's Model3d plug-in (BltTofModel3d.dll), a 3D point-cloud renderer that is not in this code:
// a plain WinForms window with the constructor the suite calls; it renders nothing.
using System.Windows.Forms;
using JalveTia;

namespace Blt_Tof_Model3d
{
    public class BltTofModel3dForm : Form, WindowInterface
    {
        public BltTofModel3dForm(WindowConfig windowConfig)
        {
            Text = "Model3d (stand-in: the 3D renderer plug-in is not in this code)";
        }

        public void setProgramMode(ProgramMode programMode)
        {
        }
    }
}
