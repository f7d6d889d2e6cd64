// Written from its callers (SmtpTransport, RequestSender, CommandSender, SmtpSession, ProtocolSender, FtpCommandClient):
// the SMTP connection. Connect opens the TCP link to the server (direct SSL or STARTTLS when the client asks for it), reads
// the greeting, says EHLO (HELO when EHLO is refused), notes the server's extensions and logs in with the credentials when
// the server offers AUTH. Commands are queued in the write buffer (gyk) and sent by Flush; OpenReadStream gives the DATA
// stream, which dot-stuffs the message and ends it with CRLF.CRLF on Close. EHLO/HELO, STARTTLS, AUTH and the end of DATA
// go through the SmtpCommands helpers (SmtpSession/TextBuffer, StreamFactory, SettingsStore, AuthHandler).
using System;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Text;

internal class DataStream : ServerConnection
{
	private SmtpTransport parent;
	private MailTransport client;
	private TcpClient socket;
	private Stream network;
	private bool dsnSupported;
	private bool startTlsSupported;
	private string authMechanisms;
	private Reply lastReply;

	internal DataStream(SmtpTransport parent, MailTransport client, ICredentialProvider credentials, ICredentialProvider2[] authMethods)
		: base(credentials, authMethods)
	{
		this.parent = parent;
		this.client = client;
	}

	internal sealed class Reply
	{
		internal ReplyCode StatusCode;
		internal string Text;
	}

	/// <summary>True while the DATA stream is open: no command may be written then.</summary>
	internal bool gym()
	{
		return GetIsStreamOpened();
	}

	internal ByteBuffer gyk()
	{
		return GetWriteBuffer();
	}

	internal bool SupportsDsn()
	{
		return dsnSupported;
	}

	internal Reply GetLastResponse()
	{
		return lastReply;
	}

	internal void Connect(string host, int port)
	{
		try
		{
			socket = new TcpClient();
			socket.ReceiveTimeout = GetTimeout();
			socket.SendTimeout = GetTimeout();
			socket.Connect(host, port);
			network = socket.GetStream();
		}
		catch (Exception innerException)
		{
			Abort();
			throw new ProtocolError("The SMTP host was not found.", innerException);
		}
		isOpen = true;
		bool sslEnabled = GetIsSecure();
		bool directSsl = sslEnabled && (client == null || client.StartTls != SecurityMode.False);
		if (directSsl)
		{
			StartSsl(host);
		}
		string response;
		ReplyCode code = ReadReply(out response);
		if (code != ReplyCode.ServiceReady)
		{
			throw new ProtocolError(code, response, true);
		}
		string domain = Dns.GetHostName();
		Hello(domain);
		if (sslEnabled && !directSsl)
		{
			if (!startTlsSupported)
			{
				throw new ProtocolError("Server does not support secure connections.");
			}
			SmtpCommands.StreamFactory.Send(this);
			StartSsl(host);
			Hello(domain);
		}
		Authenticate(host, port);
	}

	private void StartSsl(string host)
	{
		SslStream ssl = new SslStream(network, false);
		ssl.AuthenticateAsClient(host, GetClientCertificates(), System.Security.Authentication.SslProtocols.Tls12, false);
		network = ssl;
	}

	private void Hello(string domain)
	{
		string[] extensions;
		try
		{
			extensions = SmtpCommands.SmtpSession.SendCommand(this, domain);
		}
		catch (ProtocolError)
		{
			SmtpCommands.TextBuffer.SendCommand(this, domain);
			return;
		}
		dsnSupported = false;
		startTlsSupported = false;
		authMechanisms = null;
		foreach (string line in extensions)
		{
			string extension = line.Trim().ToUpperInvariant();
			if (extension == "DSN")
				dsnSupported = true;
			else if (extension == "STARTTLS")
				startTlsSupported = true;
			else if (extension.StartsWith("AUTH ") || extension.StartsWith("AUTH="))
				authMechanisms = " " + extension.Substring(5) + " ";
		}
	}

	/// <summary>
	/// Logs in when the server offers AUTH and the client holds a credential: XOAUTH2 for an access token, else PLAIN
	/// (LOGIN when PLAIN is not offered).
	/// </summary>
	private void Authenticate(string host, int port)
	{
		if (authMechanisms == null || proxy == null)
		{
			return;
		}
		NetworkCredential credential = proxy.GetCredential(host, port, null);
		if (credential == null || string.IsNullOrEmpty(credential.UserName))
		{
			return;
		}
		OAuth2Credential token = credential as OAuth2Credential;
		string response;
		if (token != null)
		{
			Expect(SmtpCommands.SettingsStore.SendCommandWithArgument(this, "XOAUTH2 " + Base64(token.GetSaslToken()), out response), response, ReplyCode.AuthenticationSuccessful);
		}
		else if (authMechanisms.Contains(" PLAIN ") || !authMechanisms.Contains(" LOGIN "))
		{
			Expect(SmtpCommands.SettingsStore.SendCommandWithArgument(this, "PLAIN " + Base64("\0" + credential.UserName + "\0" + credential.Password), out response), response, ReplyCode.AuthenticationSuccessful);
		}
		else
		{
			Expect(SmtpCommands.SettingsStore.SendCommandWithArgument(this, "LOGIN", out response), response, ReplyCode.ServerChallenge);
			Expect(SmtpCommands.SettingsStore.SendCommand(this, Base64(credential.UserName), out response), response, ReplyCode.ServerChallenge);
			Expect(SmtpCommands.SettingsStore.SendCommand(this, Base64(credential.Password), out response), response, ReplyCode.AuthenticationSuccessful);
		}
		parent.SetConnected(true);
	}

	private static string Base64(string text)
	{
		return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
	}

	private static void Expect(ReplyCode code, string response, ReplyCode expected)
	{
		if (code != expected)
		{
			throw new ProtocolError(code, response, true);
		}
	}

	internal override void Flush()
	{
		network.Write(GetWriteBuffer().ToArray(), 0, GetWriteBuffer().Length);
		network.Flush();
		GetWriteBuffer().Reset();
	}

	/// <summary>
	/// Reads one reply (all its "ddd-" lines up to the "ddd " line); the text holds the lines without their codes,
	/// one a line.
	/// </summary>
	internal ReplyCode ReadReply(out string response)
	{
		StringBuilder text = new StringBuilder();
		int code;
		while (true)
		{
			string line = ReadLine();
			if (line == null || line.Length < 3 || !int.TryParse(line.Substring(0, 3), out code))
			{
				throw new ProtocolError("The server committed a protocol violation.", line ?? string.Empty);
			}
			if (text.Length > 0)
				text.Append('\n');
			text.Append(line.Length > 4 ? line.Substring(4) : string.Empty);
			if (line.Length < 4 || line[3] != '-')
				break;
		}
		response = text.ToString();
		lastReply = new Reply();
		lastReply.StatusCode = (ReplyCode)code;
		lastReply.Text = response;
		return lastReply.StatusCode;
	}

	private string ReadLine()
	{
		StringBuilder line = new StringBuilder();
		int value;
		while ((value = network.ReadByte()) != -1)
		{
			if (value == '\n')
				return line.ToString().TrimEnd('\r');
			line.Append((char)value);
		}
		return line.Length > 0 ? line.ToString() : null;
	}

	/// <summary>The DATA stream (after the 354 reply).</summary>
	internal new Stream OpenReadStream()
	{
		isStreamOpened = true;
		return new BodyStream(this);
	}

	/// <summary>Ends the session: QUIT (when the link is up and no DATA stream is open), then closes the socket.</summary>
	internal override void __n5feceb66ffc86f38d952786c()
	{
		try
		{
			if (isOpen && network != null && !GetIsStreamOpened())
			{
				gyk().Write(SmtpCommands.QuitCommand);
				Flush();
				string response;
				ReadReply(out response);
			}
		}
		catch (IOException)
		{
		}
		finally
		{
			if (socket != null)
				socket.Close();
			socket = null;
			network = null;
			isOpen = false;
		}
	}

	/// <summary>
	/// Writes the message after DATA: a line starting with '.' gets a second '.'; Close sends CRLF.CRLF and
	/// checks the 250 reply.
	/// </summary>
	private sealed class BodyStream : Stream
	{
		private readonly DataStream connection;
		private bool lineStart = true;
		private bool closed;

		internal BodyStream(DataStream connection)
		{
			this.connection = connection;
		}

		public override void Write(byte[] buffer, int offset, int count)
		{
			MemoryStream output = new MemoryStream(count + 16);
			for (int i = offset; i < offset + count; i++)
			{
				if (lineStart && buffer[i] == (byte)'.')
					output.WriteByte((byte)'.');
				output.WriteByte(buffer[i]);
				lineStart = buffer[i] == (byte)'\n';
			}
			connection.network.Write(output.GetBuffer(), 0, (int)output.Length);
		}

		public override void Close()
		{
			if (!closed)
			{
				closed = true;
				connection.isStreamOpened = false;
				SmtpCommands.AuthHandler.Send(connection);
			}
			base.Close();
		}

		public override void Flush()
		{
			connection.network.Flush();
		}

		public override bool CanRead { get { return false; } }
		public override bool CanSeek { get { return false; } }
		public override bool CanWrite { get { return !closed; } }
		public override long Length { get { throw new NotSupportedException(); } }
		public override long Position { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
		public override int Read(byte[] buffer, int offset, int count) { throw new NotSupportedException(); }
		public override long Seek(long offset, SeekOrigin origin) { throw new NotSupportedException(); }
		public override void SetLength(long value) { throw new NotSupportedException(); }
	}
}
