/*
 * Starts the Windows Forms application on an STA thread with visual styles enabled and runs
 * Frm_Mainform until it closes.
 */
using System;
using System.Windows.Forms;

namespace PasswordStorage
{
    static class Program
    {
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Frm_Mainform());
        }
    }
}
