// Replacement for vtortola.WebSockets' connection (not served): RFC 6455 frames, whole messages read, messages written as frames.
using System;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace vtortola.WebSockets
{
    public enum WebSocketMessageType
    {
        Text = 1,
        Binary = 2
    }

    public class WebSocket : IDisposable
    {
        private readonly TcpClient client;
        private readonly Stream stream;
        private readonly object sendLock = new object();

        internal WebSocket(TcpClient client)
        {
            this.client = client;
            stream = client.GetStream();
        }

        /// <summary>Reads the frames of the next data message (answering pings and a close on the way); null when the peer closed.</summary>
        public async Task<WebSocketMessageReadStream> ReadMessageAsync(CancellationToken token)
        {
            var payload = new MemoryStream();
            var type = WebSocketMessageType.Text;
            while (true)
            {
                var header = await ReadExactAsync(2, token).ConfigureAwait(false);
                if (header == null)
                {
                    return null;
                }
                bool fin = (header[0] & 0x80) != 0;
                int opcode = header[0] & 0x0F;
                bool masked = (header[1] & 0x80) != 0;
                long length = header[1] & 0x7F;
                if (length >= 126)
                {
                    var extended = await ReadExactAsync(length == 126 ? 2 : 8, token).ConfigureAwait(false);
                    if (extended == null)
                    {
                        return null;
                    }
                    length = 0;
                    foreach (var b in extended)
                    {
                        length = (length << 8) | b;
                    }
                }
                var mask = masked ? await ReadExactAsync(4, token).ConfigureAwait(false) : null;
                var data = await ReadExactAsync((int)length, token).ConfigureAwait(false);
                if ((masked && mask == null) || data == null)
                {
                    return null;
                }
                for (int i = 0; masked && i < data.Length; i++)
                {
                    data[i] ^= mask[i % 4];
                }
                switch (opcode)
                {
                    case 0x8:
                        SendFrame(0x8, data, data.Length, true);
                        client.Close();
                        return null;
                    case 0x9:
                        SendFrame(0xA, data, data.Length, true);
                        continue;
                    case 0xA:
                        continue;
                    case 0x1:
                    case 0x2:
                        type = (WebSocketMessageType)opcode;
                        break;
                }
                payload.Write(data, 0, data.Length);
                if (fin)
                {
                    payload.Position = 0;
                    return new WebSocketMessageReadStream(payload, type);
                }
            }
        }

        public WebSocketMessageWriteStream CreateMessageWriter(WebSocketMessageType messageType)
        {
            return new WebSocketMessageWriteStream(this, messageType);
        }

        /// <summary>Sends one unmasked server frame.</summary>
        internal void SendFrame(int opcode, byte[] data, int count, bool fin)
        {
            var header = new MemoryStream();
            header.WriteByte((byte)((fin ? 0x80 : 0) | opcode));
            if (count < 126)
            {
                header.WriteByte((byte)count);
            }
            else if (count <= ushort.MaxValue)
            {
                header.WriteByte(126);
                header.WriteByte((byte)(count >> 8));
                header.WriteByte((byte)count);
            }
            else
            {
                header.WriteByte(127);
                for (int shift = 56; shift >= 0; shift -= 8)
                {
                    header.WriteByte((byte)((long)count >> shift));
                }
            }
            lock (sendLock)
            {
                stream.Write(header.GetBuffer(), 0, (int)header.Length);
                stream.Write(data, 0, count);
                stream.Flush();
            }
        }

        private async Task<byte[]> ReadExactAsync(int count, CancellationToken token)
        {
            var buffer = new byte[count];
            int done = 0;
            while (done < count)
            {
                int read;
                try
                {
                    read = await stream.ReadAsync(buffer, done, count - done, token).ConfigureAwait(false);
                }
                catch (Exception ex) when (ex is IOException || ex is ObjectDisposedException)
                {
                    return null;
                }
                if (read == 0)
                {
                    return null;
                }
                done += read;
            }
            return buffer;
        }

        public void Dispose()
        {
            client.Close();
        }
    }

    /// <summary>One received message, read from memory.</summary>
    public sealed class WebSocketMessageReadStream : Stream
    {
        private readonly MemoryStream payload;

        internal WebSocketMessageReadStream(MemoryStream payload, WebSocketMessageType messageType)
        {
            this.payload = payload;
            MessageType = messageType;
        }

        public WebSocketMessageType MessageType { get; }

        public override bool CanRead => true;
        public override bool CanSeek => false;
        public override bool CanWrite => false;
        public override long Length => throw new NotSupportedException();
        public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public override int Read(byte[] buffer, int offset, int count) => payload.Read(buffer, offset, count);
        public override void Flush() { }
        public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
        public override void SetLength(long value) => throw new NotSupportedException();
        public override void Write(byte[] buffer, int offset, int count) => throw new NotSupportedException();
    }

    /// <summary>One message being sent: Flush sends what was written as a fragment, Close ends the message with the final frame.</summary>
    public sealed class WebSocketMessageWriteStream : Stream
    {
        private readonly WebSocket socket;
        private readonly WebSocketMessageType messageType;
        private readonly MemoryStream pending = new MemoryStream();
        private bool started;
        private bool closed;

        internal WebSocketMessageWriteStream(WebSocket socket, WebSocketMessageType messageType)
        {
            this.socket = socket;
            this.messageType = messageType;
        }

        public override bool CanRead => false;
        public override bool CanSeek => false;
        public override bool CanWrite => !closed;
        public override long Length => throw new NotSupportedException();
        public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }

        public override void Write(byte[] buffer, int offset, int count)
        {
            if (closed)
            {
                throw new ObjectDisposedException(nameof(WebSocketMessageWriteStream));
            }
            pending.Write(buffer, offset, count);
        }

        public override void Flush()
        {
            if (!closed && pending.Length > 0)
            {
                Send(false);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (!closed)
            {
                Send(true);
                closed = true;
            }
            base.Dispose(disposing);
        }

        private void Send(bool fin)
        {
            socket.SendFrame(started ? 0 : (int)messageType, pending.GetBuffer(), (int)pending.Length, fin);
            started = true;
            pending.SetLength(0);
        }

        public override int Read(byte[] buffer, int offset, int count) => throw new NotSupportedException();
        public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
        public override void SetLength(long value) => throw new NotSupportedException();
    }
}
