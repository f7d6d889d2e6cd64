// Written from its callers (RenvoNex.Smtp.SmtpClient, SmtpTransport, DataStream, EmailDispatcher, BatchMailSender):
// the SMTP client behind the public SmtpClient. Host, port and credentials live in MailTransport2; each send opens an
// SmtpTransport link to the server (direct SSL or STARTTLS when EnableSsl is set, login when a user name or an OAuth
// token is set), sends the envelope and the MIME message, and ends the session with QUIT.
using System;
using System.Collections.Generic;
using System.Text;

internal class MailTransport : MailTransport2
{
	private SecurityMode startTls = SecurityMode.False;
	private Encoding encoding;
	private bool useOAuth;
	private int timeOut = 100000;

	public MailTransport()
	{
	}

	public MailTransport(string host) : base(host)
	{
	}

	public MailTransport(string host, int port) : base(host, port)
	{
	}

	public MailTransport(string host, string userName, string password) : base(host, userName, password)
	{
	}

	public MailTransport(string host, int port, string userName, string password) : base(host, port, userName, password)
	{
	}

	/// <summary>
	/// With useXAuth the password is an OAuth access token (kept as the token, see MailTransport2).
	/// </summary>
	public MailTransport(string host, int port, string userName, string password, bool useXAuth)
		: base(host, port, userName, password, useXAuth)
	{
		useOAuth = useXAuth;
	}

	internal SecurityMode StartTls
	{
		get { return startTls; }
		set { startTls = value; }
	}

	/// <summary>The body encoding given to a message that has none.</summary>
	public Encoding Encoding
	{
		get { return encoding; }
		set { encoding = value; }
	}

	public bool UseOAuth
	{
		get { return useOAuth; }
		set { useOAuth = value; }
	}

	public string AccessToken
	{
		get { return TokenValue; }
		set { TokenValue = value; }
	}

	/// <summary>Time-out of each network read and write, in milliseconds.</summary>
	public int TimeOut
	{
		get { return timeOut; }
		set
		{
			if (value < 0)
				throw new ArgumentOutOfRangeException("value");
			timeOut = value;
		}
	}

	public string Username
	{
		get { return UserNameValue; }
		set { UserName = value; }
	}

	private ICredentialProvider GetCredential()
	{
		if (useOAuth && !string.IsNullOrEmpty(TokenValue))
			return new OAuth2Credential(UserNameValue, TokenValue);
		if (!string.IsNullOrEmpty(UserNameValue))
			return new LoginCredential(UserNameValue, PasswordValue);
		return null;
	}

	public virtual void SendOne(MailMessage2 message)
	{
		if (message == null)
			throw new ArgumentNullException("message");
		if (string.IsNullOrEmpty(HostValue))
			throw new InvalidOperationException("The SMTP host was not specified.");
		if (message.BodyEncoding == null && encoding != null)
			message.BodyEncoding = encoding;
		SmtpTransport transport = new SmtpTransport(this);
		transport.SetTransport(GetCredential());
		transport.SetTimeoutMilliseconds(timeOut);
		transport.SetAllowRenegotiation(EnableSslValue);
		try
		{
			transport.Connect(HostValue, PortValue == 0 ? SmtpTransport.DefaultPort : PortValue);
			LineWrapWriter writer = transport.PrepareAndSend(message);
			message.SaveTo(writer, true);
			writer.Close();
			// Recipients refused while others were accepted: the message went out, the error is reported after.
			if (writer.GetException() != null)
				throw writer.GetException();
		}
		finally
		{
			transport.CloseStream();
		}
	}

	public virtual void SendOne(RenvoNex.MailMessage message)
	{
		if (message == null)
			throw new ArgumentNullException("message");
		SendOne(message.GetCore());
	}

	public virtual void SendOne(string addressFrom, string addressTo, string messageSubject, string messageText)
	{
		SendOne(new MailMessage2(addressFrom, addressTo, messageSubject, messageText));
	}

	public virtual void SendSome(LockedCollection messages)
	{
		if (messages == null)
			throw new ArgumentNullException("messages");
		foreach (MailMessage2 message in messages)
			SendOne(message);
	}

	public virtual void SendSome(List<RenvoNex.MailMessage> messages)
	{
		if (messages == null)
			throw new ArgumentNullException("messages");
		foreach (RenvoNex.MailMessage message in messages)
			SendOne(message.GetCore());
	}

	internal void Send(MailMessage2 message)
	{
		SendOne(message);
	}

	internal void sml(MailMessage2 message)
	{
		SendOne(message);
	}

	/// <summary>
	/// A client with the same server, credentials and settings, for a worker of EmailDispatcher or BatchMailSender
	/// (each disposes its own).
	/// </summary>
	internal MailTransport AcquireEmailServerConnection()
	{
		MailTransport copy = (MailTransport)MemberwiseClone();
		GC.ReRegisterForFinalize(copy);
		return copy;
	}

	internal MailTransport snb()
	{
		return AcquireEmailServerConnection();
	}
}
