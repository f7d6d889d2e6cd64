/// <summary>
/// Sends an IMAP SELECT for a folder and returns the server's tagged completion line, either with a
/// timeout or through a Begin/End pair. Each command gets its tag from the session's ticket
/// counter. The asynchronous path carries that tag as the async state, so EndSelectFolder can read
/// it back and match it.
/// </summary>
internal class ImapFolderQuery
{
	internal ImapFolderQuery()
	{
	}

	internal static System.IAsyncResult BeginSelectFolder(MailAuthSession session, string folderName, System.AsyncCallback callback, object state)
	{
		string text = SendSelectCommand(session, folderName);
		return AsyncHelper.BeginExecute(session, text, callback, text);
	}

	private static ServerResponse FindTaggedResponse(ServerResponse[] responses, string tag)
	{
		// Searches from the end, where the tagged completion normally arrives. If no tag matches,
		// the last response is returned instead, and an empty array throws
		// IndexOutOfRangeException.
		for (int i = responses.Length - 1; i >= 0; i--)
		{
			if (responses[i].Tag() == tag)
			{
				return responses[i];
			}
		}
		return responses[responses.Length - 1];
	}

	internal static ServerResponse EndSelectFolder(System.IAsyncResult result)
	{
		return FindTaggedResponse(AsyncHelper.EndExecute(result), (string)result.AsyncState);
	}

	private static string SendSelectCommand(MailAuthSession session, string folderName)
	{
		// The name is written unquoted, so line breaks are rejected to keep the command on one
		// line.
		if (folderName != null && (folderName.IndexOf('\r') >= 0 || folderName.IndexOf('\n') >= 0))
		{
			throw new System.ArgumentException("Folder name must not contain line breaks.", "folderName");
		}
		string text = session.ReadBuffer().NextTicketNumber();
		session.GetWriter().Write(text);
		session.GetWriter().Write((byte)32);
		session.GetWriter().Write("SELECT");
		session.GetWriter().Write((byte)32);
		session.GetWriter().Write(folderName);
		session.GetWriter().Write(ImapCommandBytes.CrLfBytes);
		return text;
	}

	internal ServerResponse SelectFolder(MailAuthSession session, string folderName, int timeout)
	{
		string text = SendSelectCommand(session, folderName);
		return FindTaggedResponse(ImapCommandBytes.Executor.ExecuteWithTimeout(session, text, timeout), text);
	}
}
