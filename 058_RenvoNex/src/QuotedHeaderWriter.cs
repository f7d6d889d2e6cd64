/// <summary>
/// Writes one command line to the session's send buffer as tag, space, CreateKeyword, space, the
/// value wrapped in double quotes (byte 34), then CRLF, and returns the tag.
/// </summary>
internal class QuotedHeaderWriter : HeaderWriterBase
{
	internal QuotedHeaderWriter()
	{
	}

	protected override string __n5feceb66ffc86f38d952786c(ImapSession2 session, string value)
	{
		string text = session.GetCommandQueue().pfb();
		session.get_SendBuffer().sag(text);
		session.get_SendBuffer().sag((byte)32);
		session.get_SendBuffer().sag(ImapKeywords.CreateKeyword);
		session.get_SendBuffer().sag((byte)32);
		session.get_SendBuffer().sag((byte)34);
		session.get_SendBuffer().sag(value);
		session.get_SendBuffer().sag((byte)34);
		session.get_SendBuffer().sag(ImapKeywords.CrlfBytes);
		return text;
	}
}
