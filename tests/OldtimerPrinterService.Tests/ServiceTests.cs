using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Net.WebSockets;
using System.Reflection;
using System.Runtime.Serialization.Json;
using System.ServiceProcess;
using System.Text;
using System.Threading;
using Xunit;

namespace OldtimerPrinterService.Tests
{
    /// <summary>Starts the service once (OnStart: the WebSocket server on port 12852) and stops it at the end.</summary>
    public class Service : IDisposable
    {
        readonly ServiceBase service = new OldtimerPrinterService();

        public Service()
        {
            typeof(ServiceBase).GetMethod("OnStart", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(service, new object[] { new string[0] });
        }

        public void Dispose()
        {
            typeof(ServiceBase).GetMethod("OnStop", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(service, null);
        }

        /// <summary>Sends one message on a new connection and reads the answer.</summary>
        internal ResponseMessage Ask(string json)
        {
            using (var client = new ClientWebSocket())
            {
                for (int i = 0; ; i++)
                {
                    try
                    {
                        client.ConnectAsync(new Uri("ws://127.0.0.1:12852/"), CancellationToken.None).Wait();
                        break;
                    }
                    catch (AggregateException) when (i < 50)
                    {
                        Thread.Sleep(100);
                    }
                }
                var bytes = Encoding.UTF8.GetBytes(json);
                client.SendAsync(new ArraySegment<byte>(bytes), WebSocketMessageType.Text, true, CancellationToken.None).Wait();
                var answer = new MemoryStream();
                var buffer = new byte[4096];
                WebSocketReceiveResult result;
                do
                {
                    result = client.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None).Result;
                    answer.Write(buffer, 0, result.Count);
                } while (!result.EndOfMessage);
                answer.Position = 0;
                return (ResponseMessage)new DataContractJsonSerializer(typeof(ResponseMessage)).ReadObject(answer);
            }
        }
    }

    public class ServiceTests : IClassFixture<Service>
    {
        readonly Service service;

        public ServiceTests(Service service)
        {
            this.service = service;
        }

        static string[] LocalPrinters()
        {
            var printers = new string[PrinterSettings.InstalledPrinters.Count];
            ((System.Collections.ICollection)PrinterSettings.InstalledPrinters).CopyTo(printers, 0);
            return printers;
        }

        [Fact]
        public void GetPrintersListsTheLocalPrinters()
        {
            var response = service.Ask("{\"messageEvent\":\"getPrinters\"}");

            Assert.Equal(ResponseMessage.SUCCESS_STATE, response.state);
            Assert.Equal(LocalPrinters(), response.printers);
        }

        [Fact]
        public void GetPaperTraysAnswersForAKnownPrinterOnly()
        {
            foreach (var printer in LocalPrinters())
            {
                var trays = service.Ask("{\"messageEvent\":\"getPaperTrays\",\"printer\":\"" + printer + "\"}");
                Assert.Equal(ResponseMessage.SUCCESS_STATE, trays.state);
                Assert.Equal(printer, trays.printer);
                Assert.NotNull(trays.paperTrays);
            }

            var unknown = service.Ask("{\"messageEvent\":\"getPaperTrays\",\"printer\":\"No such printer\"}");
            Assert.Equal(ResponseMessage.ERROR_STATE, unknown.state);
            Assert.Equal("Der Drucker \"No such printer\" existiert nicht.", unknown.message);
        }

        [Fact]
        public void WrongMessagesAnswerTheErrorState()
        {
            var unknownEvent = service.Ask("{\"messageEvent\":\"shutdown\"}");
            Assert.Equal(ResponseMessage.ERROR_STATE, unknownEvent.state);
            Assert.Equal("Das angegebene Event \"shutdown\" existiert nicht.", unknownEvent.message);

            var notJson = service.Ask("print please");
            Assert.Equal(ResponseMessage.ERROR_STATE, notJson.state);
            Assert.Equal("Die Nachricht an den Server ist ungültig.", notJson.message);
        }

        [Fact]
        public void PrintOnAnUnknownPrinterIsRefused()
        {
            var response = service.Ask("{\"messageEvent\":\"print\",\"printer\":\"No such printer\",\"paperTray\":\"Auto\",\"resourceType\":\"image\",\"pdfUrl\":\"http://127.0.0.1:1/a.png\"}");

            Assert.Equal(ResponseMessage.ERROR_STATE, response.state);
            Assert.Equal("Der Drucker existiert nicht.", response.message);
        }

        // Three prints in one run, downloads with a Content-Length: each download gives its connection back (two per host by default).
        [Fact]
        public void ThreePrintsOfAnImageGoToTheLocalPdfPrinter()
        {
            // The CUPS PDF printer of 042_OldtimerPrinterService/cups-pdf-printer.sh: the first printer with a paper tray.
            var printer = LocalPrinters().FirstOrDefault(p => new PrinterSettings { PrinterName = p }.PaperSources.Count > 0);
            Assert.True(printer != null, "no local printer with a paper tray: run 042_OldtimerPrinterService/cups-pdf-printer.sh");
            var tray = new PrinterSettings { PrinterName = printer }.PaperSources[0].SourceName;
            var output = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "PDF");
            var before = Directory.Exists(output) ? Directory.GetFiles(output).Length : 0;

            var port = new TcpListener(IPAddress.Loopback, 0);
            port.Start();
            var url = "http://127.0.0.1:" + ((IPEndPoint)port.LocalEndpoint).Port + "/";
            port.Stop();
            using (var http = new HttpListener())
            {
                http.Prefixes.Add(url);
                http.Start();
                for (int n = 0; n < 3; n++)
                {
                    http.GetContextAsync().ContinueWith(t =>
                    {
                        using (var image = new Bitmap(200, 100))
                        using (var g = Graphics.FromImage(image))
                        using (var png = new MemoryStream())
                        {
                            g.Clear(Color.Red);
                            image.Save(png, ImageFormat.Png);
                            t.Result.Response.Close(png.ToArray(), true);
                        }
                    });

                    var response = service.Ask("{\"messageEvent\":\"print\",\"printer\":\"" + printer + "\",\"paperTray\":\"" + tray
                        + "\",\"resourceType\":\"image\",\"pdfUrl\":\"" + url + "red.png\"}");

                    Assert.Equal(ResponseMessage.SUCCESS_STATE, response.state);
                }
            }
            for (int i = 0; i < 300 && (!Directory.Exists(output) || Directory.GetFiles(output).Length < before + 3); i++)
            {
                Thread.Sleep(100);
            }
            Assert.Equal(before + 3, Directory.GetFiles(output).Length);
        }
    }
}
