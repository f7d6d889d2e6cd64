/*
 * Talks to remote services. ObusToken obtains an access token over HTTP, and Updater and DeleteDB
 * use it for two GET calls after stripping JSON braces from it. SimpleWsClient keeps its socket,
 * cancellation source and callback in static fields, so the whole process shares one WebSocket
 * session that logs in, listens and acknowledges. ConnectAndLoginAsync must run before
 * AckCloseAsync, which uses the socket without a null check. Messages in both directions use the
 * SessionMessage JSON shape.
 */
using System;
using System.Net.Http;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using RestSharp;

namespace ActualizadorDB
{

    /// <summary>
    /// Serialized as {"accion": ..., "userId": ...} for the outgoing login and acknowledgement as
    /// well as for incoming messages.
    /// </summary>
    public class SessionMessage
    {
        [JsonProperty("accion")]
        public string Accion { get; set; }

        [JsonProperty("userId")]
        public string UserId { get; set; }
    }

    public class ObusToken
    {
        /// <summary>
        /// Posts the client credentials plus the given user and password, with null replaced by
        /// empty text, and returns the raw response body or an empty string; the HTTP status is not
        /// checked here.
        /// </summary>
        public async Task<string> ObtenerTokenAsync(string mail, string contraseña)
        {
            var client = new RestSharp.RestClient(Properties.Settings.Default.AuthUrl + "/oauth2/v2/client_credentials/get_token");
            var request = new RestSharp.RestRequest();
            request.Method = RestSharp.Method.Post;
            request.AddHeader("Content-Type", "application/json");

            var body = JsonConvert.SerializeObject(new
            {
                clientId = "YOUR_CLIENT_ID",
                clientSecret = "YOUR_CLIENT_SECRET",
                userId = mail ?? string.Empty,
                userPassword = contraseña ?? string.Empty
            });


            request.AddParameter("application/json", body, RestSharp.ParameterType.RequestBody);
            var response = await client.ExecuteAsync(request);
            return response.Content ?? string.Empty;
        }

        public async Task<string> Updater(int contrato, int version, string token)
        {
            // Example: a token received as {"abc"} becomes abc after the two replacements and the
            // trim.
            token = token.Replace("{\"", "");
            token = token.Replace("\"}", "");
            token = token.Trim();

            HttpClient client = new HttpClient();

            string url = string.Format(Properties.Settings.Default.ApiUrl + "/updater/updater1/{0}/{1}", contrato, version);

            client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", token);
            HttpResponseMessage response = await client.GetAsync(url);

            // Non-success statuses come back as text naming the status code rather than as an
            // exception, so callers must inspect the string; network failures still throw.
            if (response.IsSuccessStatusCode)
            {
                string responseBody = await response.Content.ReadAsStringAsync();
                return responseBody.ToString();
            }

            return string.Format("Error en la respuesta de la API: {0}", response.StatusCode);
        }


        public async Task<string> DeleteDB(int contrato, int dbempresa, string token)
        {
            token = token.Replace("{\"", "");
            token = token.Replace("\"}", "");
            token = token.Trim();

            HttpClient client = new HttpClient();

            // Same token cleanup and error text as Updater; only the route and the second number
            // differ.
            string url = string.Format(Properties.Settings.Default.ApiUrl + "/deleted/deletedbdrut1/{0}/{1}", contrato, dbempresa);

            client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", token);
            HttpResponseMessage response = await client.GetAsync(url);

            if (response.IsSuccessStatusCode)
            {
                string responseBody = await response.Content.ReadAsStringAsync();
                return responseBody.ToString();
            }

            return string.Format("Error en la respuesta de la API: {0}", response.StatusCode);
        }

    }



    class Response
    {
        public string Db { get; set; }
        public string Estado { get; set; }
        public string Respuesta { get; set; }
    }


    public class SimpleWsClient
    {
        private static ClientWebSocket _ws;
        private static CancellationTokenSource _cts;

        // Evento que se dispara cada vez que llega un mensaje
        // Le pasas (accion, userId).
        public static Action<string, string> OnMessage;

        /// <summary>
        /// Conecta al WS y envía { accion:"login", userId:"..."}.
        /// </summary>
        public static async Task ConnectAndLoginAsync(string url, string jwt, string userId)
        {
            // Each call replaces the static socket and cancellation source; the Bearer header has
            // to be set before ConnectAsync.
            _ws = new ClientWebSocket();
            _ws.Options.SetRequestHeader("Authorization", "Bearer " + jwt);

            _cts = new CancellationTokenSource();
            await _ws.ConnectAsync(new Uri(url), CancellationToken.None);

            // Mensaje login
            var loginObj = new SessionMessage { Accion = "login", UserId = userId };
            var loginJson = JsonConvert.SerializeObject(loginObj);
            var loginBytes = Encoding.UTF8.GetBytes(loginJson);
            await _ws.SendAsync(new ArraySegment<byte>(loginBytes), WebSocketMessageType.Text, true, CancellationToken.None);


            // The receive loop is started but not awaited, so this method returns once the login
            // is sent; later messages reach OnMessage off the caller's thread.
            Task.Factory.StartNew(
            () => ReceiveLoop(),
            TaskCreationOptions.LongRunning
            );
        }

        public static Task CloseAsync()
        {
            // Only an open socket is closed; a missing or non-open socket yields a completed task.
            if (_ws?.State == WebSocketState.Open)
                return _ws.CloseAsync(WebSocketCloseStatus.NormalClosure, "Client closing", CancellationToken.None);

            return Task.CompletedTask;
        }

        /// <summary>
        /// Runs until the socket leaves the Open state, a receive throws or a close frame arrives.
        /// </summary>
        private static async Task ReceiveLoop()
        {
            byte[] buffer = new byte[2048];
            while (_ws.State == WebSocketState.Open)
            {
                WebSocketReceiveResult result;

                try
                {
                    // Each receive result is parsed on its own, so a message is handled whole only
                    // if it fits in the 2048-byte buffer.
                    result = await _ws.ReceiveAsync(new ArraySegment<byte>(buffer), _cts.Token);
                }
                catch
                {
                    break;
                }

                if (result.MessageType == WebSocketMessageType.Close)
                    break;

                // El array "buffer" contiene los datos recibidos
                string msgText = Encoding.UTF8.GetString(buffer, 0, result.Count);

                SessionMessage msg = null;
                try
                {
                    // Text that is not valid JSON is dropped silently, and a JSON null produces no
                    // callback.
                    msg = JsonConvert.DeserializeObject<SessionMessage>(msgText);
                }
                catch { /* ignorar errores de parsing */ }

                if (msg != null && OnMessage != null)
                    OnMessage(msg.Accion, msg.UserId);

                // No es 100% necesario, pero para evitar acumulaciones:
                msg = null;
            }
        }

        /// <summary>
        /// Sends accion "cierre_ok" with the given user id over the socket opened by
        /// ConnectAndLoginAsync.
        /// </summary>
        public static Task AckCloseAsync(string userId)
        {
            var ackObj = new SessionMessage { Accion = "cierre_ok", UserId = userId };
            var ackJson = JsonConvert.SerializeObject(ackObj);
            var ackBytes = Encoding.UTF8.GetBytes(ackJson);
            return _ws.SendAsync(new ArraySegment<byte>(ackBytes),
                                 WebSocketMessageType.Text,
                                 true,
                                 CancellationToken.None);
        }
    }
}
