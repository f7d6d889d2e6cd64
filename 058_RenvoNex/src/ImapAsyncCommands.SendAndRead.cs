// Members of ImapAsyncCommands written from their callers (the IMAP commands: ImapFetchParser, NumberListParser,
// Pop3ResponseReader, CommandRunner, CommandExecutor, FolderSelectCommand): send the written command and read its
// replies up to the tagged one, as FetchResponsesWithTimeout does.
internal partial class ImapAsyncCommands
{
	internal ImapResponse[] ReadResponses(MailConnection connection, string tag, int timeout)
	{
		return FetchResponsesWithTimeout(connection, tag, timeout);
	}

	internal ImapResponse[] ParseReply(MailConnection connection, string tag, int timeout)
	{
		return FetchResponsesWithTimeout(connection, tag, timeout);
	}

	internal ImapResponse[] ReadResponses(MailConnection connection, string tag)
	{
		return FetchResponses(connection, tag);
	}
}
