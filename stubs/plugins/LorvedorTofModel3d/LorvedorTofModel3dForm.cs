// Stand-in for GarleDex's 3D Model window (Lorvedor_Tof_Model3d), an OpenGL point-cloud renderer that is not in this code:
// a plain WinForms window with the constructor GarleDex calls; it renders nothing.
using System.Windows.Forms;

namespace Lorvedor_Tof_Model3d
{
    public class LorvedorTofModel3dForm : Form
    {
        public LorvedorTofModel3dForm(ElneTro.ElneTro elneTro, FenvoNo.FenvoNo fenvoNo)
        {
            Text = "3D Model (stand-in: the OpenGL renderer is not in this code)";
        }
    }
}
