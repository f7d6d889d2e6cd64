// Written from its callers (Pop3ClientAdapter, the POP3 commands of ProtocolRegistry, MapperService): the POP3
// connection. Connect opens the TCP link (SSL from the start when asked), reads the greeting and the server's
// capabilities (CAPA); the login (ResumeSession, Authenticate) uses a SASL mechanism the server lists (AUTH, RFC 5034)
// or USER/PASS. Commands are written into the write buffer and sent by Flush; replies are read by the ResponseReader.
using System;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;

internal class SaslSessionClient : ServerConnection
{
	private Pop3ClientAdapter owner;
	private ClientSettings settings;
	private TcpClient socket;
	private Stream network;
	private ResponseReader reader;
	private string host;
	private int port;
	private string[] capabilities;
	private bool loggedIn;
	private bool allowRenegotiation;

	internal SaslSessionClient(Pop3ClientAdapter owner, ClientSettings settings, ICredentialProvider credentials, ICredentialProvider2[] mechanisms)
		: base(credentials, mechanisms)
	{
		this.owner = owner;
		this.settings = settings;
	}

	internal ResponseReader Reader()
	{
		return reader;
	}

	internal void SetAllowRenegotiation(bool value)
	{
		allowRenegotiation = value;
	}

	internal bool IsLoggedIn()
	{
		return loggedIn;
	}

	internal void Connect(string host, int port, bool useSsl)
	{
		this.host = host;
		this.port = port;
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
			throw new Pop3Exception("The POP3 host was not found.", innerException);
		}
		isOpen = true;
		SetIsSecure(useSsl);
		if (useSsl)
		{
			SslStream ssl = new SslStream(network, false, owner.certificateValidator);
			ssl.AuthenticateAsClient(host, GetClientCertificates() ?? new System.Security.Cryptography.X509Certificates.X509CertificateCollection(), System.Security.Authentication.SslProtocols.Tls12, false);
			network = ssl;
		}
		reader = new ResponseReader(network);
		ImapStatusResponse greeting = reader.Connect(null).ExecuteSingle();
		if (!greeting.IsOk())
		{
			throw new Pop3Exception(LayoutMode2.Error, greeting.Response(), true);
		}
		capabilities = ProtocolRegistry.Receiver.GetCapabilities(this);
	}

	/// <summary>
	/// Logs in with the first SASL mechanism of the session that the server lists, else with USER/PASS.
	/// </summary>
	internal void ResumeSession()
	{
		if (loggedIn)
		{
			return;
		}
		NetworkCredential credential = GetCredential(null);
		if (credential == null)
		{
			return;
		}
		foreach (ICredentialProvider2 mechanism in endpoints)
		{
			if (!(mechanism is LoginFilter) && IsListed(mechanism.GetName()) && TryMechanism(mechanism, credential))
			{
				loggedIn = true;
				return;
			}
		}
		LoginUserPass(credential);
	}

	/// <summary>
	/// Logs in with the option's mechanism (ClearText, the default for Plain/CramMD5/DigestMD5/APop: USER/PASS);
	/// the Default option chooses as ResumeSession does. A failed SASL login falls back to USER/PASS.
	/// </summary>
	internal void Authenticate(ConnectOptions options)
	{
		if (loggedIn)
		{
			return;
		}
		if (options == null || options.Equals(ConnectOptions.Default()))
		{
			ResumeSession();
			return;
		}
		ICredentialProvider2 mechanism = options.CredentialStore();
		NetworkCredential credential = GetCredential(mechanism.GetName());
		if (credential == null)
		{
			return;
		}
		if (!(mechanism is LoginFilter) && TryMechanism(mechanism, credential))
		{
			loggedIn = true;
			return;
		}
		LoginUserPass(credential);
	}

	private NetworkCredential GetCredential(string mechanism)
	{
		if (proxy == null)
		{
			return null;
		}
		return proxy.GetCredential(host, port, mechanism);
	}

	/// <summary>
	/// True when the CAPA reply has a "SASL" line naming the mechanism.
	/// </summary>
	private bool IsListed(string mechanism)
	{
		if (capabilities == null || mechanism == null)
		{
			return false;
		}
		foreach (string line in capabilities)
		{
			string[] words = line.Split(' ');
			if (words.Length > 1 && string.Equals(words[0], "SASL", StringComparison.OrdinalIgnoreCase))
			{
				for (int i = 1; i < words.Length; i++)
				{
					if (string.Equals(words[i], mechanism, StringComparison.OrdinalIgnoreCase))
					{
						return true;
					}
				}
			}
		}
		return false;
	}

	private void LoginUserPass(NetworkCredential credential)
	{
		ImapStatusResponse result = ProtocolRegistry.Sender.Execute(this, credential.UserName);
		if (!result.IsOk())
		{
			throw new Pop3Exception("User command error:" + result.Response());
		}
		result = ProtocolRegistry.Serializer.Execute(this, credential.Password);
		if (!result.IsOk())
		{
			throw new Pop3Exception("Login error" + result.Response());
		}
		loggedIn = true;
	}

	/// <summary>
	/// AUTH with the mechanism: each "+ " continuation is answered with the mechanism's next response.
	/// </summary>
	private bool TryMechanism(ICredentialProvider2 mechanism, NetworkCredential credential)
	{
		try
		{
			SettingEntry response = mechanism.GetSetting(null, credential, this);
			if (response == null || response.Name == null)
			{
				return false;
			}
			ImapStatusResponse result = ProtocolRegistry.Parser.Execute(this, mechanism.GetName());
			while (result.StatusCode() == LayoutMode2.Continuation)
			{
				if (response == null || response.Name == null)
				{
					return false;
				}
				GetWriteBuffer().WriteString(response.Name);
				GetWriteBuffer().Write(ProtocolRegistry.CrLfBytes);
				result = ProtocolRegistry.Mapper.tcq(this, "AUTH");
				response = result.StatusCode() == LayoutMode2.Continuation ? mechanism.GetSetting(result.Response(), null, this) : null;
			}
			return result.IsOk();
		}
		finally
		{
			mechanism.Release(this);
		}
	}

	internal override void Flush()
	{
		network.Write(GetWriteBuffer().ToArray(), 0, GetWriteBuffer().Length);
		network.Flush();
		GetWriteBuffer().Reset();
	}

	/// <summary>Closes the socket (QUIT is said by the caller before).</summary>
	internal override void __n5feceb66ffc86f38d952786c()
	{
		if (socket != null)
		{
			socket.Close();
		}
		socket = null;
		network = null;
		reader = null;
		isOpen = false;
		loggedIn = false;
	}
}
