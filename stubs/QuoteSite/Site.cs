// Stand-in for the sales quote web site 028_VENOM reads: it serves, for each quote it holds, the
// quote page (customer and account number fields, the "share-quote-preview" element that downloads
// the quote) and the quote as a PDF. It is not the real site.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using UglyToad.PdfPig.Core;
using UglyToad.PdfPig.Fonts.Standard14Fonts;
using UglyToad.PdfPig.Writer;

namespace QuoteSite
{
    public class Quote
    {
        public string Number;
        public string Revision;
        public string CustomerNumber;
        public string AccountNumber;
        public string Total;
    }

    public class Site
    {
        public const string QuotePath = "salesux/quote/internal/US/EN/";
        const string PdfPath = "salesux/quote/pdf/";

        readonly HttpListener listener = new HttpListener();
        readonly string prefix;

        // Quote number + "/" + revision -> quote.
        public readonly Dictionary<string, Quote> Quotes = new Dictionary<string, Quote>();

        public Site(string prefix)
        {
            this.prefix = prefix;
            listener.Prefixes.Add(prefix);
        }

        public string BaseUrl => prefix + QuotePath;

        public void Add(Quote quote)
        {
            Quotes[quote.Number + "/" + quote.Revision] = quote;
        }

        // quotes.csv: Quote,Revision,CustomerNumber,AccountNumber,Total (header line first).
        public void Load(string csvPath)
        {
            foreach (string line in File.ReadAllLines(csvPath))
            {
                var f = Regex.Matches(line, "\"([^\"]*)\"|([^,]+)");
                if (f.Count < 5 || f[0].Value == "Quote")
                    continue;
                Func<int, string> v = i => f[i].Groups[1].Success ? f[i].Groups[1].Value : f[i].Value;
                Add(new Quote { Number = v(0), Revision = v(1), CustomerNumber = v(2), AccountNumber = v(3), Total = v(4) });
            }
        }

        public void Start()
        {
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Close();
        }

        void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (HttpListenerException) { return; }
                catch (ObjectDisposedException) { return; }
                try { Answer(context); }
                catch (Exception) { context.Response.Abort(); }
            }
        }

        void Answer(HttpListenerContext context)
        {
            string path = context.Request.Url.AbsolutePath.TrimStart('/');
            Quote quote;
            if (path.StartsWith(QuotePath) && Quotes.TryGetValue(path.Substring(QuotePath.Length).TrimEnd('/'), out quote))
                Send(context.Response, "text/html", Encoding.UTF8.GetBytes(Page(quote)), null);
            else if (path.StartsWith(PdfPath) && Quotes.TryGetValue(path.Substring(PdfPath.Length).TrimEnd('/'), out quote))
                Send(context.Response, "application/pdf", Pdf(quote), "Quote_" + quote.Number + "_" + quote.Revision + ".pdf");
            else
            {
                context.Response.StatusCode = 404;
                Send(context.Response, "text/html", Encoding.UTF8.GetBytes("<html><body>Quote not found</body></html>"), null);
            }
        }

        static void Send(HttpListenerResponse response, string type, byte[] body, string attachmentName)
        {
            response.ContentType = type;
            if (attachmentName != null)
                response.AddHeader("Content-Disposition", "attachment; filename=\"" + attachmentName + "\"");
            response.ContentLength64 = body.Length;
            response.OutputStream.Write(body, 0, body.Length);
            response.Close();
        }

        static string Page(Quote quote)
        {
            string e(string s) => WebUtility.HtmlEncode(s);
            return "<html><head><title>Quote " + e(quote.Number) + "</title></head><body>"
                + "<h1>Quote " + e(quote.Number) + " revision " + e(quote.Revision) + "</h1>"
                + "<div id=\"soldToCustomerCtrl_customerNumber\"><span class=\"field-label\">Customer number</span> <span class=\"field-value\">" + e(quote.CustomerNumber) + "</span></div>"
                + "<div id=\"soldToCustomerCtrl_accountNumber\"><span class=\"field-label\">Account number</span> <span class=\"field-value\">" + e(quote.AccountNumber) + "</span></div>"
                + "<div>Total $" + e(quote.Total) + "</div>"
                + "<a id=\"share-quote-preview\" href=\"/" + PdfPath + e(quote.Number) + "/" + e(quote.Revision) + "\">Preview quote PDF</a>"
                + "</body></html>";
        }

        public static byte[] Pdf(Quote quote)
        {
            var builder = new PdfDocumentBuilder();
            var font = builder.AddStandard14Font(Standard14Font.Helvetica);
            var page = builder.AddPage(612, 792);
            page.AddText("Quote " + quote.Number + " revision " + quote.Revision, 14, new PdfPoint(72, 720), font);
            page.AddText("Customer number " + quote.CustomerNumber, 11, new PdfPoint(72, 690), font);
            page.AddText("Account number " + quote.AccountNumber, 11, new PdfPoint(72, 672), font);
            page.AddText("Total $" + quote.Total, 11, new PdfPoint(72, 654), font);
            return builder.Build();
        }
    }
}
