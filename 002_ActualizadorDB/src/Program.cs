/*
 * Starts the WinForms application with visual styles and runs ActualizadorForm as the main window.
 */
using System;
using System.Windows.Forms;

namespace ActualizadorDB
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new ActualizadorForm());
        }
    }
}
