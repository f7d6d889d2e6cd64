/// <summary>
/// Sends a tagged STARTTLS-style command. WriteCommand writes a tag from
/// session.ReadBuffer().uev(), a space, StartTlsKeyword and CRLF. Execute passes that tag and the
/// timeout to ImapCommandBytes.cos.crl and returns element zero of the resulting array.
/// </summary>
internal class CommandExecutor
{
	private static ServerResponse FirstResponse(ServerResponse[] responses)
	{
		return responses[0];
	}

	private static string WriteCommand(MailAuthSession session)
	{
		string text = session.ReadBuffer().uev();
		session.gze().xjt(text);
		session.gze().xjt((byte)32);
		session.gze().xjt(ImapCommandBytes.StartTlsKeyword);
		session.gze().xjt(ImapCommandBytes.CrLfBytes);
		return text;
	}

	internal ServerResponse Execute(MailAuthSession session, int timeout)
	{
		string tag = CommandExecutor.WriteCommand(session);
		return CommandExecutor.FirstResponse(ImapCommandBytes.cos.crl(session, tag, timeout));
	}
}
