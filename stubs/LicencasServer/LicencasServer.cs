// Stand-in for the licence web service (SOAP 1.1, namespace GxLicenciamento) that 036_ImportarExcel's
// wsLicencasSoapPortClient calls. The real licence server cannot be had; this one listens on 127.0.0.1
// only and always refuses: no authorisation, a licence expired yesterday, no items, notes not stored.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace LicencasServer
{
    public static class LicencasServer
    {
        static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        static readonly XNamespace Gx = "GxLicenciamento";

        // Operation -> the one member of its answer.
        static readonly Dictionary<string, string> Members = new Dictionary<string, string>
        {
            { "LERRAZAOSOCIAL", "Razaosocial" }, { "LERDATACADASTRAMENTO", "Datacadastramento" },
            { "LERDATAEXPIRACAO", "Dataexpiracao" }, { "LERTOLERANCIA", "Tolerancia" }, { "LERTOKEN", "Token" },
            { "LERAUTORIZACAO", "Autorizacao" }, { "LERAUTORIZADOCRIPTO", "Autorizacaocripto" },
            { "LEROBSERVACAO", "Licencaobservacao" }, { "LERQTDITEM", "Qtditem" }, { "LERITEMDESCRICAO", "Itemdescricao" },
            { "LERITEMDATACADASTRO", "Itemdatacadastro" }, { "LERITEMDATAEXPIRACAO", "Itemdataexpiracao" },
            { "LERITEMQTDLICENCAS", "Itemqtdlicencas" }, { "LERITEMSTATUSLICENCA", "Itemstatuslicenca" },
            { "LERITEMTOKEN", "Itemtoken" }, { "GRAVAROBSERVACAO", "Ret" }, { "LERPRODUTOS", "Sdtlicenca" },
        };

        public static void Main(string[] args)
        {
            string prefix = args.Length > 0 ? args[0] : "http://127.0.0.1:8089/";
            Start(prefix);
            Console.WriteLine("Licence service stand-in (always refuses) on " + prefix);
            Thread.Sleep(Timeout.Infinite);
        }

        public static HttpListener Start(string prefix)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext ctx;
                    try { ctx = listener.GetContext(); } catch { return; }
                    try { Answer(ctx); } catch { ctx.Response.Abort(); }
                }
            }) { IsBackground = true }.Start();
            return listener;
        }

        static void Answer(HttpListenerContext ctx)
        {
            XElement call;
            using (var reader = new StreamReader(ctx.Request.InputStream))
                call = XDocument.Parse(reader.ReadToEnd()).Root.Element(Soap + "Body").Elements().First();
            string operation = call.Name.LocalName.Substring(call.Name.LocalName.IndexOf('.') + 1);
            string member;
            XElement body;
            if (!Members.TryGetValue(operation, out member))
            {
                ctx.Response.StatusCode = 500;
                body = new XElement(Soap + "Fault", new XElement("faultcode", "soap:Client"),
                    new XElement("faultstring", "Unknown operation " + operation));
            }
            else
            {
                body = new XElement(Gx + (call.Name.LocalName + "Response"), new XElement(Gx + member, Refusal(operation)));
            }
            byte[] bytes = Encoding.UTF8.GetBytes(new XDocument(new XElement(Soap + "Envelope",
                new XAttribute(XNamespace.Xmlns + "soap", Soap), new XElement(Soap + "Body", body))).ToString());
            ctx.Response.ContentType = "text/xml; charset=utf-8";
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
        }

        static object Refusal(string operation)
        {
            switch (operation)
            {
                case "LERAUTORIZACAO": return "N";
                case "LERDATAEXPIRACAO":
                case "LERITEMDATAEXPIRACAO": return DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd");
                case "LERTOLERANCIA":
                case "LERQTDITEM":
                case "LERITEMQTDLICENCAS":
                case "LERITEMSTATUSLICENCA":
                case "GRAVAROBSERVACAO": return "0";
                case "LERPRODUTOS": return null;
                default: return "";
            }
        }
    }
}
