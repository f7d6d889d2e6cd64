// Written from its callers: the base of the mail clients ImapFolderImpl (IMAP) and ClientSettings (POP3),
// holding host, port and credentials as MailTransport2 does for its own client.
using System;

internal abstract class SmtpHostSettings : IDisposable
{
	internal string host;
	internal int port;
	internal string username;
	internal string password;
	internal string token;
	private bool sending;

	protected SmtpHostSettings()
	{
	}

	protected SmtpHostSettings(string host)
	{
		if (host == null || host.Length == 0)
			throw new ArgumentException("host");
		this.host = host;
		Initialize();
	}

	protected SmtpHostSettings(string host, int port)
	{
		if (host == null || host.Length == 0)
			throw new ArgumentException("host");
		if (port < 0 || port > System.Net.IPEndPoint.MaxPort)
			throw new ArgumentOutOfRangeException("port");
		this.host = host;
		this.port = port;
		Initialize();
	}

	protected SmtpHostSettings(string host, string userName, string password)
		: this(host, userName, password, false)
	{
	}

	/// <summary>
	/// With useToken the password argument is kept as the OAuth access token.
	/// </summary>
	protected SmtpHostSettings(string host, string userName, string password, bool useToken)
	{
		if (host == null || host.Length == 0)
			throw new ArgumentException("host");
		this.host = host;
		this.username = userName;
		if (useToken)
			this.token = password;
		else
			this.password = password;
		Initialize();
	}

	protected SmtpHostSettings(string host, int port, string userName, string password)
		: this(host, port, userName, password, false)
	{
	}

	protected SmtpHostSettings(string host, int port, string userName, string password, bool useToken)
	{
		if (host == null || host.Length == 0)
			throw new ArgumentException("host");
		if (port < 0 || port > System.Net.IPEndPoint.MaxPort)
			throw new ArgumentOutOfRangeException("port");
		this.host = host;
		this.port = port;
		this.username = userName;
		if (useToken)
			this.token = password;
		else
			this.password = password;
		Initialize();
	}

	// Field names the IMAP client (ImapFolderImpl) uses for the same values.
	internal string khh { get { return host; } set { host = value; } }
	internal int khi { get { return port; } set { port = value; } }
	internal string khj { get { return password; } set { password = value; } }
	internal string khk { get { return username; } set { username = value; } }
	internal string khm { get { return token; } set { token = value; } }

	internal bool IsSending()
	{
		return sending;
	}

	internal bool __n35135aaa6cc23891b40cb3f3()
	{
		return IsSending();
	}

	internal virtual void Initialize()
	{
		InitializeClient();
	}

	internal virtual void InitializeClient()
	{
	}

	internal void __n4e07408562bedb8b60ce05c1()
	{
		Initialize();
	}

	public virtual string Host
	{
		get { return host; }
		set
		{
			if (value == null)
				throw new ArgumentNullException("value");
			if (value.Length == 0)
				throw new ArgumentException("This property can not be an empty string.", "value");
			host = value.Trim();
		}
	}

	public virtual int Port
	{
		get { return port; }
		set
		{
			if (value < 0 || value > System.Net.IPEndPoint.MaxPort)
				throw new ArgumentOutOfRangeException("port");
			port = value;
		}
	}

	public virtual string UserName
	{
		get { return username; }
		set
		{
			if (value == null)
				throw new ArgumentNullException("value");
			if (value.Length == 0)
				throw new ArgumentException("This property can not be an empty string.", "value");
			username = value;
		}
	}

	public virtual string Password
	{
		get { return password; }
		set
		{
			if (value == null)
				throw new ArgumentNullException("value");
			if (value.Length == 0)
				throw new ArgumentException("This property can not be an empty string.", "value");
			password = value;
		}
	}

	public virtual string GetHost() { return Host; }
	public virtual void SetHost(string value) { Host = value; }
	public virtual int GetPort() { return Port; }
	public virtual void SetPort(int value) { Port = value; }
	public virtual string GetUserName() { return UserName; }
	public virtual void SetUserName(string value) { UserName = value; }
	public virtual string GetPassword() { return Password; }
	public virtual void SetPassword(string value) { Password = value; }

	public void Dispose()
	{
		Dispose10(true);
		GC.SuppressFinalize(this);
	}

	protected virtual void Dispose10(bool disposing)
	{
		Dispose11(disposing);
	}

	protected virtual void Dispose11(bool disposing)
	{
	}

	internal void __nd4735e3a265e16eee03f5971(bool disposing)
	{
		Dispose11(disposing);
	}
}
