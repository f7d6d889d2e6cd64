// Replacement for SampleCenter.TreeViewEx: the demo navigator tree; 047 uses only members of the WinForms TreeView.
using System.Windows.Forms;

namespace SampleCenter
{
    public class TreeViewEx : TreeView
    {
    }
}
