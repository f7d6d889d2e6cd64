internal abstract partial class ImapCommandBase
{
	/// <summary>
	/// The command text is produced by CreateTag, which a subclass may override to use flag; the
	/// base version ignores flag and just writes the command.
	/// </summary>
	internal ImapResponse SendCommand(MailConnection connection, bool flag, string command, int timeout)
	{
		string text = CreateTag(connection, flag, command);
		return ReadFinalResponse(ReservedWordTables.SharedInstance14.FetchResponsesWithTimeout(connection, text, timeout), text);
	}

	internal ImapResponse SendCommand(MailConnection connection, string command, int timeout)
	{
		string tag = WriteCommand(connection, command);
		return ReadFinalResponse(ReservedWordTables.SharedInstance14.FetchResponsesWithTimeout(connection, tag, timeout), tag);
	}

	protected virtual string CreateTag(MailConnection connection, bool flag, string command)
	{
		return WriteCommand(connection, command);
	}

	/// <summary>
	/// Writes the tagged command line into the connection's write buffer and returns its tag.
	/// </summary>
	protected abstract string WriteCommand(MailConnection connection, string command);

	/// <summary>
	/// The base version ignores tag and checks only the last reply. A null or empty array throws,
	/// and a last reply that is not Ok throws with its kind and keyword. Otherwise the last reply
	/// is returned and the earlier replies are dropped.
	/// </summary>
	protected virtual ImapResponse ReadFinalResponse(ImapResponse[] responses, string tag)
	{
		ImapResponse last = null;
		if (responses == null)
		{
			throw new ImapException("Empty response was received");
		}
		if (responses.Length >= 1)
		{
			last = responses[responses.Length - 1];
		}
		else
		{
			throw new ImapException("Empty response was received");
		}
		if (last.Kind() != ServiceOperation.Ok)
		{
			throw new ImapException(last.Kind(), last.Keyword());
		}
		return last;
	}
}
