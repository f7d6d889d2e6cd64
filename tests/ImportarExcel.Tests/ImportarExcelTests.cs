using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using ImportarExcel.Adicionais;
using ImportarExcel.Licencas;
using Xunit;

namespace ImportarExcel.Tests
{
    public class ImportarExcelTests
    {
        [Fact]
        public void LicenceServiceCallsComeBackRefused()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var server = LicencasServer.LicencasServer.Start("http://127.0.0.1:" + port + "/");
            try
            {
                var client = new wsLicencasSoapPortClient(new BasicHttpBinding(),
                    new EndpointAddress("http://127.0.0.1:" + port + "/awslicencas"));

                Assert.True(DateTime.Parse(client.LERDATAEXPIRACAO("00000000000191")) < DateTime.Today);
                Assert.Equal("N", client.LERAUTORIZACAO("00000000000191"));
                Assert.Equal((short)0, client.GRAVAROBSERVACAO("00000000000191", "note"));
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void LogsReturnTheDaysLinesAndErrorsGetTheirOwnFile()
        {
            string old = Environment.CurrentDirectory;
            Environment.CurrentDirectory = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;
            try
            {
                clsLog.Gerar_Log("first line");
                string log = clsLog.Gerar_Log("second line");
                Assert.Contains("first line", log);
                Assert.Contains("second line", log);
                Assert.True(File.Exists("Logtxt_" + DateTime.Now.ToString("yyyy_MM_dd")));

                clsLog.Gerar_TXT_Erro("fatal");
                Assert.Contains("fatal", File.ReadAllText(Directory.GetFiles(".", "ERRO_*")[0]));
            }
            finally
            {
                Environment.CurrentDirectory = old;
            }
        }
    }
}
