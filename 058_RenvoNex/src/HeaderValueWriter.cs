/// <summary>
/// Writes one command line to the session's send buffer: the tag from the command queue, a space
/// (byte 32), SubscribeKeyword, a space, the value unquoted, then CRLF, and returns that tag.
/// </summary>
internal class HeaderValueWriter : HeaderWriterBase
{
	internal HeaderValueWriter()
	{
	}

	protected override string __n5feceb66ffc86f38d952786c(ImapSession2 session, string value)
	{
		string text = session.GetCommandQueue().pfb();
		session.get_SendBuffer().sag(text);
		session.get_SendBuffer().sag((byte)32);
		session.get_SendBuffer().sag(ImapKeywords.SubscribeKeyword);
		session.get_SendBuffer().sag((byte)32);
		session.get_SendBuffer().sag(value);
		session.get_SendBuffer().sag(ImapKeywords.CrlfBytes);
		return text;
	}
}
