// The listen address of WebSocketServer as a setting (appSettings "ListenAddress"); without it, the code's 0.0.0.0.
using System.Configuration;
using System.Net;

namespace OldtimerPrinterService
{
    partial class WebSocketServer
    {
        private static IPAddress ListenAddress
        {
            get
            {
                var address = ConfigurationManager.AppSettings["ListenAddress"];
                return string.IsNullOrEmpty(address) ? IPAddress.Any : IPAddress.Parse(address);
            }
        }
    }
}
