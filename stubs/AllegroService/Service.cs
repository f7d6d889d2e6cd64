// Stand-in for the 1C:Enterprise HTTP service "ServiceAllegro" of the data-collection terminal
// (009_Debbuger): POST <base>/hs/ServiceAllegro/update, JSON body {id, Event, form, data,
// arrcontrols}, Basic auth, answer a JSON array of "name;value;..." commands. It keeps its
// operations, their form layouts and one document (code, quantity lines) per operation in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace AllegroService
{
    public class Service
    {
        // Operation names pass through the client's code-page conversion, so they stay ASCII.
        public static readonly string[] Operations = { "Receiving", "Inventory" };

        // Widget layout, 15 fields: type;name;height;width;top;left;text;enabled;visible;font;
        // text color;is number;skip on input;back color;join columns.
        static readonly string[] Layout =
        {
            "Label;lblInfo;20;276;0;5;;True;True;10True;0/0/128;False;True;;0",
            "TextBox;txtQty;22;60;24;5;1;True;True;10False;;True;False;;0",
            "checkBox;chkMinus;22;130;24;75;Списание;True;True;10False;;False;False;;0",
            "datagrid;Grid1;130;276;50;5;25,Код:10,Кол-во;True;True;10False;;False;False;;0",
            "button;btnClear;28;130;185;5;Очистить;True;True;10True;;False;False;;0",
            "button;REPORT;28;140;185;141;Отчет;True;True;10True;;False;False;;0",
        };

        public readonly Dictionary<string, List<Line>> Documents = Operations.ToDictionary(o => o, o => new List<Line>());
        readonly HttpListener listener = new HttpListener();
        readonly string login, password;

        public class Line
        {
            public string Code;
            public int Quantity;
        }

        public Service(string prefix, string login, string password)
        {
            listener.Prefixes.Add(prefix);
            this.login = login;
            this.password = password;
        }

        public void Start()
        {
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    try { Handle(listener.GetContext()); }
                    catch (HttpListenerException) { }
                    catch (ObjectDisposedException) { }
                }
            }) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Close();
        }

        void Handle(HttpListenerContext ctx)
        {
            int status = 200;
            string body;
            string auth = ctx.Request.Headers["Authorization"] ?? "";
            string expected = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(login + ":" + password));
            if (!ctx.Request.Url.AbsolutePath.EndsWith("/hs/ServiceAllegro/update") || ctx.Request.HttpMethod != "POST")
            {
                status = 404;
                body = "Not found";
            }
            else if (auth != expected)
            {
                status = 401;
                body = "Пользователь не идентифицирован";
            }
            else
            {
                try
                {
                    string text;
                    using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
                        text = reader.ReadToEnd();
                    body = JsonConvert.SerializeObject(Answer(JObject.Parse(text)));
                }
                catch (Exception e)
                {
                    status = 400;
                    body = e.Message;
                }
            }
            byte[] bytes = Encoding.UTF8.GetBytes(body);
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = status == 200 ? "application/json;charset=UTF-8" : "text/plain;charset=UTF-8";
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
        }

        static string FromBase64(string s)
        {
            return s == null || s.Length == 0 ? "" : Encoding.UTF8.GetString(Convert.FromBase64String(s));
        }

        /// <summary>Works out the reply to one request.</summary>
        public List<string> Answer(JObject request)
        {
            string ev = (string)request["Event"];
            string form = (string)request["form"];
            string data = FromBase64((string)request["data"]);
            // "name;value" of each control the client sent.
            var controls = new Dictionary<string, string>();
            foreach (string c in JsonConvert.DeserializeObject<string[]>(FromBase64((string)request["arrcontrols"])) ?? new string[0])
            {
                int i = c.IndexOf(';');
                if (i > 0 && !controls.ContainsKey(c.Substring(0, i)))
                    controls[c.Substring(0, i)] = c.Substring(i + 1);
            }

            if (ev == "GetOperations")
                return new[] { "OperationsList" }.Concat(Operations).ToList();
            if (!Documents.ContainsKey(form))
                throw new ArgumentException("Неизвестная операция: " + form);
            List<Line> doc = Documents[form];
            lock (doc)
                switch (ev)
                {
                    case "GetForm":
                        return new[] { "form;" + form + ";220;286;0;0;" + form + ";;;;;;;;0" }.Concat(Layout).ToList();
                    case "Load":
                        return Refresh(doc, "Grid1;SETTABLECLICKABLE");
                    case "Scan":
                        int qty;
                        if (!int.TryParse(controls.ContainsKey("txtQty") ? controls["txtQty"] : "1", out qty) || qty <= 0)
                            return new List<string> { "SHOWMESSAGE;Неверное количество", "txtQty;1;;;1" };
                        Line line = doc.FirstOrDefault(l => l.Code == data);
                        if (controls.ContainsKey("chkMinus") && controls["chkMinus"] == "1")
                        {
                            if (line == null)
                                return new List<string> { "SHOWMESSAGE;Кода " + data + " нет в документе" };
                            line.Quantity -= qty;
                            if (line.Quantity <= 0)
                                doc.Remove(line);
                        }
                        else if (line == null)
                            doc.Add(new Line { Code = data, Quantity = qty });
                        else
                            line.Quantity += qty;
                        return Refresh(doc, "txtQty;1");
                    case "txtQty":
                        return new List<string> { "lblInfo;Количество за скан: " + controls["txtQty"] };
                    case "Grid1":
                        // The chosen row comes as "rowIndex;code;quantity;".
                        string[] row = controls["Grid1"].Split(';');
                        return new List<string> { "lblInfo;" + row[1] + ": " + row[2] };
                    case "btnClear":
                        if (!controls.ContainsKey("DoQueryBox"))
                            return new List<string> { "DoQueryBox;Очистить документ (позиций: " + doc.Count + ")?" };
                        if (controls["DoQueryBox"] == "1")
                            doc.Clear();
                        return Refresh(doc);
                    case "REPORT":
                        return new[] { "Код;Количество" }.Concat(doc.Select(l => l.Code + ";" + l.Quantity))
                            .Concat(new[] { "Итого;" + doc.Sum(l => l.Quantity) }).ToList();
                    default:
                        return new List<string> { "SHOWMESSAGE;Неизвестное событие: " + ev };
                }
        }

        /// <summary>The whole document: grid rows and the line count.</summary>
        static List<string> Refresh(List<Line> doc, params string[] extra)
        {
            var reply = new List<string> { "Grid1;CLEAR" };
            reply.AddRange(doc.Select(l => "Grid1;ADD;;;;;" + l.Code + ";" + l.Quantity));
            reply.Add("lblInfo;Позиций: " + doc.Count);
            reply.AddRange(extra);
            return reply;
        }
    }
}
