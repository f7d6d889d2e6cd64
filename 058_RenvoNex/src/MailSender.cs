using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Remoting.Messaging;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

/// <summary>
/// Checks e-mail addresses by their syntax and by asking mail servers whether they accept the recipient.
/// Checks can also be run asynchronously.
/// </summary>
internal sealed class MailSender
{
	/// <summary>
	/// Domain Name of the local host.
	/// </summary>
	private static string hostName;

	//Mail server addresses stored as string-array.
	private string[] servers;

	//Raised while an address is checked for its syntax.
	private ResponseEventHandler resolved;

	//Raised when a check has completed.
	private ValidationEventHandler2 completed;

	//Raised before the mail servers are asked.
	private OpenedEventHandler sending;

	//The timeout value(in millisecond) of receive operation on the socket.
	private int timeout;

	#region Public

	/// <summary>
	/// The default constructor of <see cref="MailSender"/>
	/// </summary>
	public MailSender()
	{
	}

	/// <summary>
	/// Adds a handler without a lock: the combined delegate is stored only if the field still holds
	/// the value read, otherwise the loop retries with the newer value.
	/// </summary>
	public void AddResolved(ResponseEventHandler handler)
	{
		ResponseEventHandler current = this.resolved;
		ResponseEventHandler previous;
		do
		{
			previous = current;
			ResponseEventHandler combined = (ResponseEventHandler)Delegate.Combine(previous, handler);
			current = Interlocked.CompareExchange(ref this.resolved, combined, previous);
		}
		while (current != previous);
	}

	/// <summary>
	/// Removes a handler with the same compare-and-retry loop as AddResolved, so concurrent adds
	/// and removes are not lost.
	/// </summary>
	public void RemoveResolved(ResponseEventHandler handler)
	{
		ResponseEventHandler current = this.resolved;
		ResponseEventHandler previous;
		do
		{
			previous = current;
			ResponseEventHandler reduced = (ResponseEventHandler)Delegate.Remove(previous, handler);
			current = Interlocked.CompareExchange(ref this.resolved, reduced, previous);
		}
		while (current != previous);
	}

	public void AddCompleted(ValidationEventHandler2 handler)
	{
		ValidationEventHandler2 current = this.completed;
		ValidationEventHandler2 previous;
		do
		{
			previous = current;
			ValidationEventHandler2 combined = (ValidationEventHandler2)Delegate.Combine(previous, handler);
			current = Interlocked.CompareExchange(ref this.completed, combined, previous);
		}
		while (current != previous);
	}

	public void RemoveCompleted(ValidationEventHandler2 handler)
	{
		ValidationEventHandler2 current = this.completed;
		ValidationEventHandler2 previous;
		do
		{
			previous = current;
			ValidationEventHandler2 reduced = (ValidationEventHandler2)Delegate.Remove(previous, handler);
			current = Interlocked.CompareExchange(ref this.completed, reduced, previous);
		}
		while (current != previous);
	}

	public void AddSending(OpenedEventHandler handler)
	{
		OpenedEventHandler current = this.sending;
		OpenedEventHandler previous;
		do
		{
			previous = current;
			OpenedEventHandler combined = (OpenedEventHandler)Delegate.Combine(previous, handler);
			current = Interlocked.CompareExchange(ref this.sending, combined, previous);
		}
		while (current != previous);
	}

	public void RemoveSending(OpenedEventHandler handler)
	{
		OpenedEventHandler current = this.sending;
		OpenedEventHandler previous;
		do
		{
			previous = current;
			OpenedEventHandler reduced = (OpenedEventHandler)Delegate.Remove(previous, handler);
			current = Interlocked.CompareExchange(ref this.sending, reduced, previous);
		}
		while (current != previous);
	}

	/// <summary>
	/// The field is read once into a local, so another thread clearing it cannot affect the call.
	/// </summary>
	internal void OnResolved(ref MessageEventArgs e)
	{
		ResponseEventHandler handler = this.resolved;
		if (handler != null)
		{
			handler(this, e);
		}
	}

	internal void OnCompleted(ref MailEventArgs e)
	{
		ValidationEventHandler2 handler = this.completed;
		if (handler != null)
		{
			handler(this, e);
		}
	}

	internal void OnSending(ref AttachmentEventArgs e)
	{
		OpenedEventHandler handler = this.sending;
		if (handler != null)
		{
			handler(this, e);
		}
	}

	/// <summary>
	/// Gets the array of mail server addresses.
	/// </summary>
	public string[] GetServers()
	{
		return this.servers;
	}

	/// <summary>
	/// Sets the array of mail server addresses.
	/// </summary>
	public void SetServers(string[] value)
	{
		this.servers = value;
	}

	/// <summary>
	/// Gets the timeout value(in millisecond) of receive operation on the socket.
	/// </summary>
	public int GetTimeout()
	{
		return this.timeout;
	}

	/// <summary>
	/// Sets the timeout value(in millisecond) of receive operation on the socket.
	/// </summary>
	public void SetTimeout(int value)
	{
		this.timeout = value;
	}

	#endregion

	#region Path

	/// <summary>
	/// Tells whether a reply of the mail server is positive.
	/// </summary>
	/// <param name="reply">the reply of the mail server.</param>
	static bool IsPositiveReply(string reply)
	{
		// Only the first character is tested, so any reply starting with 1, 2 or 3 counts as
		// positive, e.g. "250 OK" yes, "550 No such user" no.
		return Regex.IsMatch(reply, "^(1|2|3)");
	}

	/// <summary>
	/// Get a <see cref="IPEndPoint"/> on the SMTP port.
	/// </summary>
	/// <param name="host">the Host name or IP address to resolve</param>
	IPEndPoint GetEndPoint(string host)
	{
		IPAddress address;
		try
		{
			address = IPAddress.Parse(host);
		}
		catch (FormatException)
		{
			// A host that is not an IP literal is resolved by DNS; the first IPv4 address is
			// preferred because the socket is always created for IPv4, and with no IPv4 entry the
			// first address is used.
			IPHostEntry entry = Dns.GetHostEntry(host);
			address = entry.AddressList[0];
			foreach (IPAddress candidate in entry.AddressList)
			{
				if (candidate.AddressFamily == AddressFamily.InterNetwork)
				{
					address = candidate;
					break;
				}
			}
		}
		// The endpoint is always port 25.
		return new IPEndPoint(address, 25);
	}

	private static string ReadReply(Socket socket, byte[] buffer)
	{
		StringBuilder reply = new StringBuilder();
		while (true)
		{
			int count = socket.Receive(buffer);
			if (count <= 0)
			{
				break;
			}
			reply.Append(Encoding.ASCII.GetString(buffer, 0, count));
			string text = reply.ToString();
			if (!text.EndsWith("\n"))
			{
				continue;
			}
			string[] lines = text.TrimEnd('\r', '\n').Split('\n');
			string last = lines[lines.Length - 1];
			if (last.Length <= 3 || last[3] != '-')
			{
				break;
			}
		}
		return reply.ToString();
	}

	/// <summary>
	///  Asks the mail servers one after another whether they accept the recipient.
	/// </summary>
	/// <param name="address">a specified mail address.</param>
	/// <param name="servers">array of mail server.</param>
	/// <param name="error">the last error met while talking to a server.</param>
	internal bool TrySendToServer(string address, string[] servers, out Exception error)
	{
		bool accepted = false;
		error = null;
		// Line breaks are rejected before any connection, so the address cannot append further
		// SMTP commands to the RCPT TO line.
		if (address != null && address.IndexOfAny(new char[] { '\r', '\n' }) >= 0)
		{
			error = new FormatException("The mail address contains line breaks.");
			return false;
		}
		byte[] buffer = new byte[1024];
		string[] list = servers;
		// Servers are tried in order; a server that throws is skipped and its exception kept, but
		// the first server that completes the dialogue decides the result.
		for (int i = 0; i < list.Length; i++)
		{
			string mxRecord = list[i];
			Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
			try
			{
				if (this.timeout > 0)
				{
					socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReceiveTimeout, this.timeout);
				}
				socket.Connect(this.GetEndPoint(mxRecord));
				// The greeting is read but not checked. Each reply is read up to its last line.
				string reply = ReadReply(socket, buffer);
				// The host name is looked up once and cached in a static field shared by all
				// instances.
				if (hostName == null)
				{
					hostName = Dns.GetHostName();
				}
				socket.Send(Encoding.ASCII.GetBytes(string.Format("HELO {0}\r\n", hostName)));
				reply = ReadReply(socket, buffer);
				if (!IsPositiveReply(reply))
				{
					// A negative HELO or MAIL FROM reply ends the check as false without trying
					// the next server, and error stays null.
					return false;
				}
				socket.Send(Encoding.ASCII.GetBytes(string.Format("MAIL FROM:<{0}>\r\n", "sender@mailcheck.example")));
				reply = ReadReply(socket, buffer);
				if (!IsPositiveReply(reply))
				{
					return false;
				}
				socket.Send(Encoding.ASCII.GetBytes(string.Format("RCPT TO:<{0}>\r\n", address)));
				reply = ReadReply(socket, buffer);
				// The RCPT TO reply decides the result; QUIT is sent without waiting for its
				// reply.
				accepted = IsPositiveReply(reply);
				socket.Send(Encoding.ASCII.GetBytes("QUIT\r\n"));
				error = null;
				return accepted;
			}
			catch (Exception ex)
			{
				error = ex;
			}
			finally
			{
				socket.Close();
				socket = null;
			}
		}
		// Reached only when every server threw; error then holds the last exception.
		return false;
	}

	/// <summary>
	/// Checks the syntax of a mail address.
	/// </summary>
	/// <param name="address">A Email address</param>
	/// <param name="mailAddress">the parsed mail address.</param>
	private EmailValidationException ValidateSyntax(string address, out RenvoNex.MailAddress mailAddress)
	{
		EmailValidationException result;
		mailAddress = null;
		try
		{
			// A FormatException from parsing the address gives InvalidFormat; the Resolved
			// handlers run only after parsing succeeds.
			MessageEventArgs args = new MessageEventArgs(address);
			mailAddress = new RenvoNex.MailAddress(address);
			OnResolved(ref args);
			// A handler that sets Handled replaces the result with its own Target.
			if (args.Handled)
			{
				result = args.Target;
			}
			else
			{
				result = new EmailValidationException(ConnectionState.Valid);
			}
		}
		catch (FormatException)
		{
			result = new EmailValidationException(ConnectionState.InvalidFormat);
		}
		return result;
	}

	/// <summary>
	/// Asks the mail servers whether they accept a mail address.
	/// </summary>
	/// <param name="address">A Email address</param>
	/// <param name="mailAddress">the parsed mail address.</param>
	/// <param name="servers">array of mail server.</param>
	private EmailValidationException ValidateMailbox(string address, RenvoNex.MailAddress mailAddress, string[] servers)
	{
		try
		{
			// Sending handlers run before the servers are checked and may supply the result
			// themselves.
			AttachmentEventArgs args = new AttachmentEventArgs(address, mailAddress, servers);
			OnSending(ref args);
			if (args.Handled)
			{
				return args.Target;
			}
			if (servers == null || servers.Length <= 0)
			{
				return new EmailValidationException(ConnectionState.ServerError, new Exception("No available mail servers. Please check your DNS server configure."));
			}
			Exception error = null;
			if (TrySendToServer(address, servers, out error))
			{
				return new EmailValidationException(ConnectionState.Valid);
			}
			return new EmailValidationException(ConnectionState.ServerError, error);
		}
		catch (Exception ex)
		{
			// Any exception, including one from a handler, is returned as a ServerError result
			// instead of being thrown.
			return new EmailValidationException(ConnectionState.ServerError, ex);
		}
	}

	#endregion

	#region Public
	/// <summary>
	/// Validation a Email address.
	/// </summary>
	/// <param name="address">the String of Email address</param>
	/// <param name="viewType">how far the address is checked.</param>
	/// <param name="result">the validation result.</param>
	public void Send(string address, ViewType viewType, out EmailValidationException result)
	{
		RenvoNex.MailAddress mailAddress;
		// Syntax is always checked first; Syntax-level checks stop here whatever the outcome.
		result = ValidateSyntax(address, out mailAddress);
		if (viewType == ViewType.Syntax)
		{
			return;
		}
		if (result.Error() != ConnectionState.Valid)
		{
			return;
		}
		// The configured servers are passed on; with none set, a Mailbox check gives ServerError
		// unless a Sending handler handles it.
		string[] servers = this.servers;
		if (viewType == ViewType.Domain)
		{
			return;
		}
		result = ValidateMailbox(address, mailAddress, servers);
	}

	/// <summary>
	/// Validation a Email address.
	/// </summary>
	/// <param name="address">the String of Email address</param>
	/// <param name="result">the validation result.</param>
	public void Send(string address, out EmailValidationException result)
	{
		Send(address, ViewType.Mailbox, out result);
	}

	/// <summary>
	///begin a Asynchronous operation to validate a Email address.
	/// </summary>
	/// <param name="address">the String of Email address</param>
	/// <param name="viewType">how far the address is checked.</param>
	/// <param name="result">the validation result.</param>
	/// <param name="callback">A delegate to call when the asynchronous method call is complete.</param>
	/// <param name="state">A user-defined object that qualifies or contains information about an asynchronous operation.</param>
	public IAsyncResult BeginSend(string address, ViewType viewType, out EmailValidationException result, AsyncCallback callback, object state)
	{
		SendHandler handler = new SendHandler(this.Send);
		// Runs Send on a thread-pool thread through the delegate; the out value is only meaningful
		// once EndSend returns it.
		return handler.BeginInvoke(address, viewType, out result, callback, state);
	}

	/// <summary>
	/// Ends an asynchronous operation started by <see cref="BeginSend"/>.
	/// </summary>
	/// <param name="result">the validation result.</param>
	/// <param name="asyncResult">the IAsyncResult of the operation.</param>
	public void EndSend(out EmailValidationException result, IAsyncResult asyncResult)
	{
		// The IAsyncResult must be the one returned by BeginSend, because its delegate is
		// recovered by this cast.
		SendHandler handler = (SendHandler)((AsyncResult)asyncResult).AsyncDelegate;
		handler.EndInvoke(out result, asyncResult);
	}

	#endregion

	private delegate void SendHandler(string address, ViewType viewType, out EmailValidationException result);
}
