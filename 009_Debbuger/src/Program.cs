using System;
using System.Configuration;
using System.Windows.Forms;

namespace Debbuger
{
    static class Program
    {
        /// <summary>
        /// Takes the HTTP service address and login from appSettings (Url, Login, Password) in
        /// Debbuger.exe.config and opens the operations list.
        /// </summary>
        [STAThread]
        static void Main()
        {
            HttpClient.url_str = ConfigurationManager.AppSettings["Url"];
            HttpClient.HTTPLogin = ConfigurationManager.AppSettings["Login"];
            HttpClient.HTTPPassword = ConfigurationManager.AppSettings["Password"];
            Application.Run(new main());
        }
    }
}
