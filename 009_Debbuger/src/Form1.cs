using System.Windows.Forms;

namespace Debbuger
{
    /// <summary>
    /// The frame that main and WorkForm set as the MDI parent of WorkForm and Report. Program starts main without a
    /// frame, so Ssil stays null and those forms open as top-level windows.
    /// </summary>
    internal class Form1
    {
        internal static Form Ssil;
    }
}
