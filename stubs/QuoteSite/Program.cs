// Start of the quote site stand-in: QuoteSite.exe [prefix] [quotes.csv].
using System;
using System.IO;
using System.Threading;

namespace QuoteSite
{
    static class Program
    {
        static void Main(string[] args)
        {
            string prefix = args.Length > 0 ? args[0] : "http://127.0.0.1:8087/";
            string data = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "quotes.csv");
            var site = new Site(prefix);
            site.Load(data);
            site.Start();
            Console.WriteLine("Quote site stand-in on " + prefix + Site.QuotePath);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
