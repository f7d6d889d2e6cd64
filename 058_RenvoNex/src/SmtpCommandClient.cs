/// <summary>
/// Sends EHLO and turns the reply lines into a list of extensions, either synchronously or through
/// the Begin/End pair.
/// </summary>
internal class SmtpCommandClient
{
	internal System.IAsyncResult BeginCommand(MailSession session, string domain, System.AsyncCallback callback, object state)
	{
		WriteEhlo(session, domain);
		return SmtpCommands.ConnectionIO.mvu(session, callback, state);
	}

	/// <summary>
	/// The first reply must be Ok. Each later reply line becomes one extension entry, so a reply of
	/// one line gives an empty array.
	/// </summary>
	private static string[] ParseEhloResponse(SmtpResponse[] responses)
	{
		if (responses == null || responses.Length == 0)
		{
			throw new ProtocolException("The server returned an invalid response for the EHLO command.");
		}
		if (responses[0].ygk() != ReplyCode.Ok)
		{
			// Codes of 400 and above are reported with the server's code and text. Any other code
			// that isn't Ok is treated as a protocol violation.
			if ((int)responses[0].ygk() >= 400)
			{
				throw new ProtocolException(responses[0].ygk(), responses[0].ygj(), true);
			}
			throw new ProtocolException("The server committed a protocol violation.", responses[0].ygj());
		}
		string[] extensions = new string[responses.Length - 1];
		for (int i = 1; i < responses.Length; i++)
		{
			extensions[i - 1] = responses[i].ygj();
		}
		return extensions;
	}

	internal string[] EndCommand(System.IAsyncResult result)
	{
		return SmtpCommandClient.ParseEhloResponse(SmtpCommands.ConnectionIO.mvv(result));
	}

	/// <summary>
	/// Writes the greeting as prefix, domain and CrLf, in that order. It refuses to run while the
	/// session flag checked here is set.
	/// </summary>
	private static void WriteEhlo(MailSession session, string domain)
	{
		if (session.gzg())
		{
			throw new System.InvalidOperationException("Data stream is not close.");
		}
		session.gze().xjt(SmtpCommands.EhloCommand);
		session.gze().xjt(domain);
		session.gze().xjt(SmtpCommands.CrLf);
	}

	internal string[] SendCommand(MailSession session, string domain)
	{
		SmtpCommandClient.WriteEhlo(session, domain);
		return SmtpCommandClient.ParseEhloResponse(SmtpCommands.ConnectionIO.mvu(session));
	}
}
