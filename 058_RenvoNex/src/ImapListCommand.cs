/*
 * Sends a LIST request with the caller's arguments and turns the replies into a folder collection.
 * WriteCommand writes the tag, the command word and the arguments as given, and its tag lets the
 * fetch gather the replies for that command. ParseFolders then reads each untagged LIST line into
 * one ImapFolder, taking its flags, hierarchy delimiter and decoded name in that order.
 */
using RenvoNex;
using RenvoNex.IMap;

internal class ImapListCommand
{
	public ImapFolderCollection ExecuteList(MailConnection connection, string arguments, int timeout)
	{
		string tag = WriteCommand(connection, arguments);
		return ParseFolders(connection, ReservedWordTables.SharedInstance14.FetchResponsesWithTimeout(connection, tag, timeout));
	}

	private static ImapFolderCollection ParseFolders(MailConnection connection, ImapResponse[] responses)
	{
		// The collection is built with the connection's client (connection.Options).
		RenvoNex.IMap.ImapFolderCollection imapFolderCollection = new RenvoNex.IMap.ImapFolderCollection(connection.Options);
		for (int i = 0; i < responses.Length; i++)
		{
			LoadStage loadStage = responses[i].Origin();
			// Only untagged replies are parsed as folder lines. A tagged OK is passed over, a tagged
			// NO or BAD throws, and every other reply is skipped.
			switch (loadStage)
			{
			case LoadStage.Untagged:
				break;
			case LoadStage.Tagged:
				if (responses[i].Kind() == ServiceOperation.Ok)
				{
					continue;
				}
				throw new ImapException(responses[i].Kind(), responses[i].Keyword());
			default:
				continue;
			}
			TokenEnumerator tokens = responses[i].Tokenize();
			// The first token is the untagged marker and is skipped; the second must be LIST,
			// compared without regard to case, or the line is passed over.
			tokens.MoveNext();
			if (!tokens.MoveNext())
			{
				continue;
			}
			if (string.Compare(tokens.__n6b86b273ff34fce19d6b804e(), "LIST", true) != 0)
			{
				continue;
			}
			RenvoNex.IMap.ImapFolder imapFolder = new RenvoNex.IMap.ImapFolder("");
			if (tokens.ScanToken() && !tokens.IsNil())
			{
				// The flag list is tokenized on its own; flag names match case-sensitively, and
				// flags not named below leave the folder's defaults alone.
				TokenEnumerator flags = new TokenEnumerator(tokens.__n6b86b273ff34fce19d6b804e());
				while (flags.MoveNext())
				{
					if (flags.IsNil())
					{
						continue;
					}
					switch (flags.__n6b86b273ff34fce19d6b804e())
					{
					case "\\Noinferiors":
						imapFolder.NoInferiors = true;
						break;
					case "\\Noselect":
						imapFolder.selectable = false;
						break;
					case "\\Marked":
						imapFolder.marked = true;
						break;
					case "\\Unmarked":
						imapFolder.marked = false;
						break;
					}
				}
			}
			// The next two tokens are taken as the delimiter and then the raw name, which
			// DecodeMailboxName turns into the stored folder name.
			tokens.MoveNext();
			imapFolder.delimiter = tokens.__n6b86b273ff34fce19d6b804e();
			tokens.MoveNext();
			imapFolder.name = ImapClient2.DecodeMailboxName(tokens.__n6b86b273ff34fce19d6b804e());
			imapFolderCollection.Add(imapFolder);
		}
		return imapFolderCollection;
	}

	private static string WriteCommand(MailConnection connection, string arguments)
	{
		string text = connection.GetResponseBuffer().NextTag();
		connection.gyk().xiz(text);
		connection.gyk().xiz(32);
		connection.gyk().xiz(ReservedWordTables.ReservedWordBytes08);
		connection.gyk().xiz(32);
		connection.gyk().xiz(arguments);
		connection.gyk().xiz(ReservedWordTables.ReservedWordBytes21);
		return text;
	}
}
