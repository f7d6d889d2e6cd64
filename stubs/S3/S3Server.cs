// Stand-in for Amazon S3 (path-style requests on 127.0.0.1): PUT stores an object, GET (a presigned link)
// returns it. Each bucket is a folder under the data folder; a bucket without its folder does not exist.
// Start: S3.exe <prefix, e.g. http://127.0.0.1:8094/> <data folder>
using System;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace S3
{
    public class S3Server
    {
        readonly HttpListener listener = new HttpListener();
        readonly string dir;

        public S3Server(string prefix, string dataDir) { listener.Prefixes.Add(prefix); dir = Path.GetFullPath(dataDir); }

        static void Main(string[] args)
        {
            new S3Server(args[0], args[1]).Start();
            Console.WriteLine("S3 stand-in on " + args[0] + ", buckets are the folders of " + args[1]);
            Thread.Sleep(Timeout.Infinite);
        }

        public void Start() { listener.Start(); listener.BeginGetContext(OnRequest, null); }

        public void Stop() => listener.Close();

        void OnRequest(IAsyncResult ar)
        {
            HttpListenerContext ctx;
            try { ctx = listener.EndGetContext(ar); listener.BeginGetContext(OnRequest, null); }
            catch (Exception) { return; }
            var req = ctx.Request; var resp = ctx.Response;
            var parts = Uri.UnescapeDataString(req.Url.AbsolutePath).TrimStart('/').Split(new[] { '/' }, 2);
            string bucket = Path.Combine(dir, parts[0]), file = parts.Length == 2 && parts[1] != "" && !parts[1].Contains("..") ? Path.Combine(bucket, parts[1]) : null;
            try
            {
                if (parts[0] == "" || parts[0].Contains("..") || !Directory.Exists(bucket)) Error(resp, 404, "NoSuchBucket");
                else if (file == null) Error(resp, 400, "InvalidRequest");
                else if (req.HttpMethod == "PUT")
                {
                    var body = new MemoryStream(); req.InputStream.CopyTo(body);
                    var data = (req.Headers["x-amz-content-sha256"] ?? "").StartsWith("STREAMING-") ? Unchunk(body.ToArray()) : body.ToArray();
                    Directory.CreateDirectory(Path.GetDirectoryName(file));
                    File.WriteAllBytes(file, data);
                    using (var md5 = MD5.Create()) resp.AddHeader("ETag", "\"" + BitConverter.ToString(md5.ComputeHash(data)).Replace("-", "").ToLowerInvariant() + "\"");
                }
                else if (req.HttpMethod == "GET" || req.HttpMethod == "HEAD")
                {
                    if (!File.Exists(file)) { Error(resp, 404, "NoSuchKey"); return; }
                    var data = File.ReadAllBytes(file);
                    resp.ContentType = "application/octet-stream";
                    resp.ContentLength64 = data.Length;
                    if (req.HttpMethod == "GET") resp.OutputStream.Write(data, 0, data.Length);
                }
                else Error(resp, 405, "MethodNotAllowed");
            }
            catch (Exception e) { Error(resp, 500, "InternalError", e.Message); }
            finally { resp.Close(); }
        }

        /// <summary>aws-chunked bodies: "size-in-hex[;chunk-signature=...]\r\n" data "\r\n", up to a zero chunk.</summary>
        static byte[] Unchunk(byte[] b)
        {
            var r = new MemoryStream(); int i = 0;
            while (i < b.Length)
            {
                int eol = Array.IndexOf(b, (byte)'\n', i);
                int size = Convert.ToInt32(Encoding.ASCII.GetString(b, i, eol - i).Split(';')[0].Trim(), 16);
                if (size == 0) break;
                r.Write(b, eol + 1, size);
                i = eol + 1 + size + 2;
            }
            return r.ToArray();
        }

        static void Error(HttpListenerResponse resp, int status, string code, string message = null)
        {
            resp.StatusCode = status;
            resp.ContentType = "application/xml";
            var x = Encoding.UTF8.GetBytes($"<?xml version=\"1.0\" encoding=\"UTF-8\"?><Error><Code>{code}</Code><Message>{SecurityElement(message ?? code)}</Message></Error>");
            resp.OutputStream.Write(x, 0, x.Length);
        }

        static string SecurityElement(string s) => System.Security.SecurityElement.Escape(s);
    }
}
