// Stands in for SQL Server for 002_ActualizadorDB and 005_obdazoidad: listens on 127.0.0.1 only and
// serves each connection on SQLite. Usage: SqlServer <port> [<data folder>] (one <name>.db per database).
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace SqlServer
{
    static class Program
    {
        static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 1433;
            string dir = Path.GetFullPath(args.Length > 1 ? args[1] : "sqlserver-data");
            Directory.CreateDirectory(dir);
            var master = Path.Combine(dir, "master.db");
            if (!File.Exists(master))
                using (var c = new Microsoft.Data.Sqlite.SqliteConnection("Data Source=" + master)) { c.Open(); using var k = c.CreateCommand(); k.CommandText = "PRAGMA user_version = 1"; k.ExecuteNonQuery(); }
            var l = new TcpListener(IPAddress.Loopback, port);
            l.Start();
            Console.WriteLine($"SQL Server stand-in listening on 127.0.0.1:{((IPEndPoint)l.LocalEndpoint).Port}, data in {dir}");
            while (true)
            {
                var client = l.AcceptTcpClient();
                client.NoDelay = true;
                new Thread(() =>
                {
                    try { using (client) new Session(client, dir).Run(); }
                    catch (Exception e) { Console.Error.WriteLine("connection ended: " + e.Message); }
                }) { IsBackground = true }.Start();
            }
        }
    }
}
