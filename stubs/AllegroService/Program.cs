// Start of the ServiceAllegro stand-in: AllegroService.exe [prefix] [login] [password].
using System;
using System.Threading;

namespace AllegroService
{
    static class Program
    {
        static void Main(string[] args)
        {
            string prefix = args.Length > 0 ? args[0] : "http://127.0.0.1:8085/";
            var service = new Service(prefix, args.Length > 1 ? args[1] : "term", args.Length > 2 ? args[2] : "1111");
            service.Start();
            Console.WriteLine("ServiceAllegro stand-in on " + prefix + "hs/ServiceAllegro/update");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
