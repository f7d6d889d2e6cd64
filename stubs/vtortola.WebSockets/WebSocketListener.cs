// Replacement for vtortola.WebSockets' listener (not served): accepts TCP clients and answers the RFC 6455 opening handshake.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace vtortola.WebSockets
{
    public sealed class WebSocketFactoryCollection
    {
        internal bool Rfc6455 { get; set; }
    }

    public sealed class WebSocketListenerOptions
    {
        public WebSocketFactoryCollection Standards { get; } = new WebSocketFactoryCollection();
    }

    public class WebSocketException : Exception
    {
        public WebSocketException(string message, Exception inner = null) : base(message, inner)
        {
        }
    }

    public sealed class WebSocketListener
    {
        private const string AcceptGuid = "258EAFA5-E914-47DA-95CA-C5AB0DC85B11";
        private readonly TcpListener listener;
        private readonly WebSocketListenerOptions options;

        public WebSocketListener(IPEndPoint endpoint, WebSocketListenerOptions options)
        {
            listener = new TcpListener(endpoint);
            this.options = options;
        }

        public Task StartAsync()
        {
            if (!options.Standards.Rfc6455)
            {
                throw new WebSocketException("No WebSocket standard is registered.");
            }
            listener.Start();
            return Task.FromResult(0);
        }

        public Task StopAsync()
        {
            listener.Stop();
            return Task.FromResult(0);
        }

        /// <summary>Waits for the next client and completes its handshake; a failed handshake throws WebSocketException.</summary>
        public async Task<WebSocket> AcceptWebSocketAsync(CancellationToken token)
        {
            token.ThrowIfCancellationRequested();
            var client = await listener.AcceptTcpClientAsync().ConfigureAwait(false);
            var stream = client.GetStream();
            try
            {
                var headers = await ReadRequestAsync(stream).ConfigureAwait(false);
                string key;
                if (!headers.TryGetValue("Sec-WebSocket-Key", out key) || !headers.TryGetValue("Upgrade", out var upgrade)
                    || !upgrade.Equals("websocket", StringComparison.OrdinalIgnoreCase))
                {
                    var refusal = Encoding.ASCII.GetBytes("HTTP/1.1 400 Bad Request\r\nConnection: close\r\n\r\n");
                    await stream.WriteAsync(refusal, 0, refusal.Length).ConfigureAwait(false);
                    throw new WebSocketException("The request is not a WebSocket handshake.");
                }
                string accept;
                using (var sha1 = SHA1.Create())
                {
                    accept = Convert.ToBase64String(sha1.ComputeHash(Encoding.ASCII.GetBytes(key + AcceptGuid)));
                }
                var response = Encoding.ASCII.GetBytes("HTTP/1.1 101 Switching Protocols\r\nUpgrade: websocket\r\nConnection: Upgrade\r\n"
                    + "Sec-WebSocket-Accept: " + accept + "\r\n\r\n");
                await stream.WriteAsync(response, 0, response.Length).ConfigureAwait(false);
                return new WebSocket(client);
            }
            catch (Exception ex) when (!(ex is WebSocketException))
            {
                client.Close();
                throw new WebSocketException("The WebSocket handshake failed: " + ex.Message, ex);
            }
            catch
            {
                client.Close();
                throw;
            }
        }

        /// <summary>Reads the HTTP request head (up to the empty line) and returns its header fields.</summary>
        private static async Task<Dictionary<string, string>> ReadRequestAsync(Stream stream)
        {
            var head = new StringBuilder();
            var one = new byte[1];
            while (!head.ToString().EndsWith("\r\n\r\n", StringComparison.Ordinal))
            {
                if (await stream.ReadAsync(one, 0, 1).ConfigureAwait(false) == 0 || head.Length > 16384)
                {
                    throw new IOException("The connection closed before the request head ended.");
                }
                head.Append((char)one[0]);
            }
            var lines = head.ToString().Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
            if (!lines[0].StartsWith("GET ", StringComparison.Ordinal))
            {
                throw new IOException("The request is not a GET: " + lines[0]);
            }
            var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            for (int i = 1; i < lines.Length; i++)
            {
                var colon = lines[i].IndexOf(':');
                if (colon > 0)
                {
                    headers[lines[i].Substring(0, colon).Trim()] = lines[i].Substring(colon + 1).Trim();
                }
            }
            return headers;
        }
    }
}

namespace vtortola.WebSockets.Rfc6455
{
    public static class WebSocketFactoryCollectionExtensions
    {
        /// <summary>Enables the RFC 6455 protocol (the only one this replacement speaks).</summary>
        public static void RegisterRfc6455(this WebSocketFactoryCollection collection)
        {
            collection.Rfc6455 = true;
        }
    }
}
