// Stand-in for the PrideNex sign-in server (OpenID Connect: authorize, token, identity token validation,
// user info, end session) and the licence server, which cannot be had here. Listens on 127.0.0.1 only,
// keeps the codes and tokens it issued in memory, and grants no licence: the licence list is always empty.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;
using Newtonsoft.Json;

namespace PrideNexServer
{
    public class PrideNexServer
    {
        private class Grant
        {
            public string Subject;
            public string Nonce;
        }

        private readonly HttpListener listener = new HttpListener();
        private readonly ConcurrentDictionary<string, Grant> codes = new ConcurrentDictionary<string, Grant>();
        private readonly ConcurrentDictionary<string, Grant> identityTokens = new ConcurrentDictionary<string, Grant>();
        private readonly ConcurrentDictionary<string, Grant> accessTokens = new ConcurrentDictionary<string, Grant>();
        private readonly ConcurrentDictionary<string, Grant> refreshTokens = new ConcurrentDictionary<string, Grant>();
        private int tokensIssued;

        /// <summary>Seconds an access token lives.</summary>
        public int AccessTokenLifetime { get; set; } = 3600;

        /// <summary>How many token requests were granted.</summary>
        public int TokensIssued => tokensIssued;

        public static void Main(string[] args)
        {
            new PrideNexServer().Start(args.Length > 0 ? args[0] : "http://127.0.0.1:5200/");
            Console.WriteLine("PrideNex sign-in and licence stand-in on " + (args.Length > 0 ? args[0] : "http://127.0.0.1:5200/"));
            Thread.Sleep(Timeout.Infinite);
        }

        public void Start(string prefix)
        {
            listener.Prefixes.Add(prefix);
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext ctx;
                    try { ctx = listener.GetContext(); } catch { return; }
                    try { Handle(ctx); } catch { ctx.Response.Abort(); }
                }
            }) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Stop();
        }

        private void Handle(HttpListenerContext ctx)
        {
            var request = ctx.Request;
            string path = request.Url.AbsolutePath.TrimEnd('/').ToLowerInvariant();
            NameValueCollection query = request.QueryString;

            if (path.EndsWith("/connect/authorize"))
            {
                // The user is taken as signed in: the browser goes back with a code for this nonce.
                string code = NewToken();
                codes[code] = new Grant { Subject = "user-" + query["client_id"], Nonce = query["nonce"] };
                Redirect(ctx, query["redirect_uri"] + "?code=" + code + "&state=" + Uri.EscapeDataString(query["state"] ?? ""));
            }
            else if (path.EndsWith("/connect/endsession"))
            {
                Redirect(ctx, query["post_logout_redirect_uri"]);
            }
            else if (path.EndsWith("/connect/token") && request.HttpMethod == "POST")
            {
                NameValueCollection form;
                using (var reader = new StreamReader(request.InputStream))
                    form = HttpUtility.ParseQueryString(reader.ReadToEnd());
                Token(ctx, form);
            }
            else if (path.EndsWith("/connect/identitytokenvalidation"))
            {
                Grant grant;
                if (query["token"] == null || !identityTokens.TryGetValue(query["token"], out grant))
                {
                    Json(ctx, 400, new { error = "invalid_token" });
                    return;
                }
                Json(ctx, 200, new Dictionary<string, string>
                {
                    { "sub", grant.Subject }, { "nonce", grant.Nonce }, { "aud", query["client_id"] },
                    { "iss", "http://" + request.Url.Authority }, { "refresh_expires_in", "86400" }
                });
            }
            else if (path.EndsWith("/connect/userinfo"))
            {
                Grant grant;
                string auth = request.Headers["Authorization"] ?? "";
                if (!auth.StartsWith("Bearer ") || !accessTokens.TryGetValue(auth.Substring(7), out grant))
                {
                    Json(ctx, 401, new { error = "invalid_token" });
                    return;
                }
                Json(ctx, 200, new Dictionary<string, string> { { "sub", grant.Subject }, { "name", grant.Subject } });
            }
            else if (path == "/licensing/v1/licenses" && request.Headers["Authorization"] != null)
            {
                // No licence is ever granted.
                Json(ctx, 200, new { Licenses = new object[0] });
            }
            else
            {
                Json(ctx, 404, new { Message = "No such resource: " + request.Url.AbsolutePath });
            }
        }

        private void Token(HttpListenerContext ctx, NameValueCollection form)
        {
            Grant grant;
            switch (form["grant_type"])
            {
                case "client_credentials":
                    grant = new Grant { Subject = "client" };
                    break;
                case "authorization_code":
                    if (form["code"] == null || !codes.TryRemove(form["code"], out grant))
                    {
                        Json(ctx, 400, new { error = "invalid_grant" });
                        return;
                    }
                    break;
                case "refresh_token":
                    if (form["refresh_token"] == null || !refreshTokens.TryRemove(form["refresh_token"], out grant))
                    {
                        Json(ctx, 400, new { error = "invalid_grant" });
                        return;
                    }
                    break;
                default:
                    Json(ctx, 400, new { error = "unsupported_grant_type" });
                    return;
            }

            Interlocked.Increment(ref tokensIssued);
            var answer = new Dictionary<string, object>
            {
                { "access_token", NewToken() }, { "token_type", "Bearer" }, { "expires_in", AccessTokenLifetime }
            };
            accessTokens[(string)answer["access_token"]] = grant;
            if (form["scope"] != null)
                answer["scope"] = form["scope"];
            if (form["grant_type"] != "client_credentials")
            {
                string identityToken = NewToken(), refreshToken = NewToken();
                identityTokens[identityToken] = grant;
                refreshTokens[refreshToken] = grant;
                answer["id_token"] = identityToken;
                answer["refresh_token"] = refreshToken;
            }
            Json(ctx, 200, answer);
        }

        private static string NewToken()
        {
            return Guid.NewGuid().ToString("N");
        }

        private static void Redirect(HttpListenerContext ctx, string location)
        {
            ctx.Response.StatusCode = 302;
            ctx.Response.RedirectLocation = location;
            ctx.Response.Close();
        }

        private static void Json(HttpListenerContext ctx, int status, object body)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(body));
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = "application/json";
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
        }
    }
}
