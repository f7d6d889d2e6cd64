// Start of the stand-in for 002_ActualizadorDB's web services (auth, updater, delete):
// ActualizadorServices.exe <prefix> <AutoServicio connection string> <user:password> [script.sql ...]
// The scripts, split at GO lines, run first on the same server (through master): the schema and seed rows.
using System;
using System.Data.SqlClient;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;

namespace ActualizadorServices
{
    public static class Program
    {
        static void Main(string[] args)
        {
            string prefix = args[0], conn = args[1];
            var user = args[2].Split(new[] { ':' }, 2);
            for (int i = 3; i < args.Length; i++) Load(conn, args[i]);
            var service = new Service(prefix, conn, "YOUR_CLIENT_ID", "YOUR_CLIENT_SECRET");
            service.Users[user[0]] = user[1];
            service.Start();
            Console.WriteLine("Auth, updater and delete services stand-in on " + prefix);
            Thread.Sleep(Timeout.Infinite);
        }

        public static void Load(string conn, string file)
        {
            var master = new SqlConnectionStringBuilder(conn) { InitialCatalog = "master" }.ConnectionString;
            using (var cn = new SqlConnection(master))
            {
                cn.Open();
                foreach (var batch in Regex.Split(File.ReadAllText(file), @"^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase))
                    if (batch.Trim().Length > 0)
                        using (var cmd = new SqlCommand(batch, cn)) cmd.ExecuteNonQuery();
            }
        }
    }
}
