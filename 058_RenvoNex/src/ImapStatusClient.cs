/// <summary>
/// Asks an IMAP server for a folder's STATUS counts and returns them as an ImapFolder.
/// GetFolderStatus quotes the name, writes a tagged STATUS command requesting five items, and waits
/// for replies with a timeout. ParseStatus then walks the replies in order: untagged lines fill a
/// folder object, and a tagged BAD or NO raises ServerResponseException.
/// </summary>
internal class ImapStatusClient
{
	public ImapStatusClient()
	{
	}

	internal RenvoNex.IMap.ImapFolder GetFolderStatus(MailAuthSession session, string folderName, int timeout)
	{
		string tag = SendStatusCommand(session, $"{QuoteFolderName(folderName)} (MESSAGES RECENT UNSEEN UIDNEXT UIDVALIDITY)");
		return ParseStatus(ImapCommandBytes.Executor.ExecuteWithTimeout(session, tag, timeout), folderName);
	}

	private static RenvoNex.IMap.ImapFolder ParseStatus(ServerResponse[] responses, string folderName)
	{
		RenvoNex.IMap.ImapFolder folder = null;
		int messages;
		int recent;
		int unseen;
		uint uidNext;
		uint uidValidity;
		for (int i = 0; i < responses.Length; i++)
		{
			ResponseKind kind = responses[i].Kind();
			if (kind == ResponseKind.Untagged)
			{
				ResponseTokenEnumerator tokens = responses[i].CreateTokenizer();
				// Skips three leading tokens so that ScanNextToken lands on the parenthesized item
				// list.
				tokens.MoveNext();
				tokens.MoveNext();
				tokens.MoveNext();
				// A new folder is built for each untagged line, so the last one wins. If the list
				// is missing or NIL, the folder keeps its default counts.
				folder = new RenvoNex.IMap.ImapFolder(folderName);
				if (!tokens.ScanNextToken() || tokens.IsNil())
				{
					continue;
				}
				ResponseTokenEnumerator items = new ResponseTokenEnumerator(tokens.CurrentToken());
				// Items are read as name/value pairs. For example, "MESSAGES 12 UNSEEN 3" sets
				// messageCount to 12 and unseenCount to 3 and leaves the other fields untouched. A
				// value that fails TryParse also leaves its field unchanged.
				while (items.MoveNext())
				{
					string item = items.CurrentToken();
					if (item == null)
					{
						continue;
					}
					switch (item)
					{
					case "MESSAGES":
						if (items.MoveNext())
						{
							messages = 0;
							if (NumberParser.TryParse(items.CurrentToken(), out messages))
							{
								folder.messageCount = messages;
							}
						}
						break;
					case "RECENT":
						if (items.MoveNext())
						{
							recent = 0;
							if (NumberParser.TryParse(items.CurrentToken(), out recent))
							{
								folder.recentCount = recent;
							}
						}
						break;
					case "UIDNEXT":
						if (items.MoveNext())
						{
							uidNext = 0u;
							if (NumberParser.TryParse(items.CurrentToken(), out uidNext))
							{
								folder.uidNext = uidNext;
							}
						}
						break;
					case "UIDVALIDITY":
						if (items.MoveNext())
						{
							uidValidity = 0u;
							if (NumberParser.TryParse(items.CurrentToken(), out uidValidity))
							{
								folder.uidValidity = uidValidity;
							}
						}
						break;
					case "UNSEEN":
						if (items.MoveNext())
						{
							unseen = 0;
							if (NumberParser.TryParse(items.CurrentToken(), out unseen))
							{
								folder.unseenCount = unseen;
							}
						}
						break;
					}
				}
			}
			else if (kind == ResponseKind.Tagged)
			{
				ResponseStatus status = responses[i].Status();
				if (status == ResponseStatus.Bad || status == ResponseStatus.No)
				{
					throw new ServerResponseException(responses[i].Status(), responses[i].LineText());
				}
			}
		}
		// Null when no untagged response arrived before the tagged completion.
		return folder;
	}

	private static string QuoteFolderName(string folderName)
	{
		// A null name is sent as an empty quoted string.
		string name = folderName ?? string.Empty;
		if (name.IndexOf('\r') >= 0 || name.IndexOf('\n') >= 0)
		{
			throw new System.ArgumentException("Folder name must not contain line breaks.", "folderName");
		}
		// Backslashes are doubled before quotes are escaped, so My "Box" becomes "My \"Box\"".
		// Doing it the other way round would double the backslashes just added.
		return "\"" + name.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
	}

	private static string SendStatusCommand(MailAuthSession session, string arguments)
	{
		string tag = session.ReadBuffer().NextTicketNumber();
		session.GetWriter().Write(tag);
		session.GetWriter().Write((byte)32);
		session.GetWriter().Write(ImapCommandBytes.StatusKeyword);
		session.GetWriter().Write((byte)32);
		session.GetWriter().Write(arguments);
		session.GetWriter().Write(ImapCommandBytes.CrLfBytes);
		return tag;
	}
}
