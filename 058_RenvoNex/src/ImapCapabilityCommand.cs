/*
 * Sends a CAPABILITY command. The tag from the session's command queue is written to the send
 * buffer, followed by a space, the keyword and the line end. FetchHandler.byv then returns the
 * response lines. The final line must be OK, and the lines before it become the capability
 * strings.
 */
using RenvoNex.Implementation.Imap;

internal class ImapCapabilityCommand
{
	internal string[] SendCapabilityCommand(ImapSession2 session, int timeout)
	{
		string text = WriteCapabilityCommand(session);
		ImapResponseLine[] array = ImapKeywords.FetchHandler.byv(session, text, timeout);
		return ParseCapabilities(array);
	}

	private static string[] ParseCapabilities(ImapResponseLine[] lines)
	{
		if (lines == null || lines.Length < 1)
		{
			throw new ImapException("Invalid response for CAPABILITY command");
		}
		ImapResponseLine last = lines[lines.Length - 1];
		if (last.Status() != ImapStatusCode.Ok)
		{
			throw new ImapException(last.Status(), last.Message());
		}
		// The tagged last line is excluded, so three lines yield two entries.
		string[] result = new string[lines.Length - 1];
		for (int i = 0; i < lines.Length - 1; i++)
		{
			result[i] = lines[i].Message();
		}
		return result;
	}

	private static string WriteCapabilityCommand(ImapSession2 session)
	{
		string text = session.GetCommandQueue().pfb();
		session.SendBuffer.sag(text);
		session.SendBuffer.sag((byte)32);
		session.SendBuffer.sag(ImapKeywords.CapabilityKeyword);
		session.SendBuffer.sag(ImapKeywords.CrlfBytes);
		return text;
	}
}
