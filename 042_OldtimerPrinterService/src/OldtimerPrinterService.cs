// The service class Program.Main runs (missing from the part): it starts the WebSocket print server and stops it.
using System.ServiceProcess;
using System.Threading;

namespace OldtimerPrinterService
{
    class OldtimerPrinterService : ServiceBase
    {
        private CancellationTokenSource cancellation;

        public OldtimerPrinterService()
        {
            ServiceName = "OldtimerPrinterService";
        }

        protected override void OnStart(string[] args)
        {
            cancellation = new CancellationTokenSource();
            new WebSocketServer(EventLog, cancellation.Token).Run();
        }

        protected override void OnStop()
        {
            cancellation?.Cancel();
        }
    }
}
