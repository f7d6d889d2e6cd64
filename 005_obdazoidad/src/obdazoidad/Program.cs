/*
 * Starts the application by enabling visual styles and running the main form as the message-loop
 * form. Any exception that escapes the main form's construction or the message loop is shown
 * through mensaje_error, with only its message text.
 */
using System;
using System.Windows.Forms;
using Telerik.WinControls;
using Telerik.Reporting;
using System.Data.SqlClient;

namespace obdazoidad
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            funciones_publicas funciones_publicas = new funciones_publicas();
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            try
            {
                Application.Run(new main());
            }
            catch (Exception exc)
            {
                funciones_publicas.mensaje_error(exc.Message, "");
            }
        }
    }
}
