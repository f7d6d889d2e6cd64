// The start of the program (missing from the part): runs the main window FormMain.
using System;
using System.Windows.Forms;

namespace ZalviTraer
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new FormMain());
        }
    }
}
