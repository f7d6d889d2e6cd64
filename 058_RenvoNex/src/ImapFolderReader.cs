/// <summary>
/// Selects a folder on an IMAP session and turns the server's replies into a folder object.
/// ReadFolder first rejects line breaks in the command name. It then writes the command through
/// WriteTaggedCommand and passes the returned string, the session and the timeout to
/// ImapCommandBytes.cos.crl. Finally, ParseFolder copies the numbers and flag lists it recognises
/// onto the folder. Subclasses change only how the command line is written.
/// </summary>
internal class ImapFolderReader
{
	public RenvoNex.IMap.ImapFolder ReadFolder(MailAuthSession session, string folderName, string commandFolderName, int timeout)
	{
		// This check runs before anything is written, so a rejected name sends nothing to the
		// session.
		EnsureSingleLine(commandFolderName);
		string text = WriteTaggedCommand(session, commandFolderName);
		ServerResponse[] data = ImapCommandBytes.cos.crl(session, text, timeout);
		return ParseFolder(data, folderName);
	}

	private static void EnsureSingleLine(string folderName)
	{
		// A null name passes this check. The exception names the commandFolderName parameter of
		// ReadFolder.
		if (folderName != null && folderName.IndexOfAny(new char[] { '\r', '\n', '\0' }) >= 0)
		{
			throw new System.ArgumentException("Folder name must not contain line breaks or NUL characters.", "commandFolderName");
		}
	}

	protected virtual string WriteTaggedCommand(MailAuthSession session, string folderName)
	{
		// The command line is the string from the session buffer, a space, SelectKeyword, a space,
		// the name in double quotes and then CrLfBytes. That same string is returned for
		// ReadFolder to pass on.
		string text = session.ReadBuffer().uev();
		session.gze().xjt(text);
		session.gze().xjt((byte)32);
		session.gze().xjt(ImapCommandBytes.SelectKeyword);
		session.gze().xjt((byte)32);
		session.gze().xjt(string.Format("\"{0}\"", folderName));
		session.gze().xjt(ImapCommandBytes.CrLfBytes);
		return text;
	}

	private static RenvoNex.IMap.ImapFolder ParseFolder(ServerResponse[] responses, string folderName)
	{
		RenvoNex.IMap.ImapFolder imapFolder = new RenvoNex.IMap.ImapFolder(folderName);
		for (int i = 0; i < responses.Length; i++)
		{
			ResponseKind kind = responses[i].Kind();
			// A tagged OK reply is skipped. Any other tagged status throws ServerResponseException
			// with that status and line text. Replies that are neither tagged nor untagged are
			// ignored.
			if (kind == ResponseKind.Tagged)
			{
				if (responses[i].Status() == ResponseStatus.Ok)
				{
					continue;
				}
				throw new ServerResponseException(responses[i].Status(), responses[i].LineText());
			}
			if (kind != ResponseKind.Untagged)
			{
				continue;
			}
			ResponseTokenEnumerator tokens = responses[i].CreateTokenizer();
			tokens.MoveNext();
			if (responses[i].Status() == ResponseStatus.Ok)
			{
				// In an OK reply the first two tokens are skipped. Each later token is then
				// compared exactly, case included, with the four codes below. The value comes from
				// the token right after the code, and a value that NumberParser.bil rejects leaves
				// the folder unchanged.
				tokens.MoveNext();
				while (tokens.MoveNext())
				{
					string code = tokens.__n6b86b273ff34fce19d6b804e();
					if (code == null)
					{
						continue;
					}
					if (code == "UNSEEN")
					{
						int unseen;
						if (tokens.MoveNext() && NumberParser.bil(tokens.__n6b86b273ff34fce19d6b804e(), out unseen))
						{
							imapFolder.qp = unseen;
						}
					}
					else if (code == "PERMANENTFLAGS")
					{
						if (tokens.ScanNextToken() && !tokens.IsNil())
						{
							ResponseTokenEnumerator permanentFlags = new ResponseTokenEnumerator(tokens.__n6b86b273ff34fce19d6b804e());
							while (permanentFlags.MoveNext())
							{
								if (!permanentFlags.IsNil())
								{
									imapFolder.PermanentFlags.Add(permanentFlags.__n6b86b273ff34fce19d6b804e());
								}
							}
						}
					}
					else if (code == "UIDNEXT")
					{
						uint uidNext;
						if (tokens.MoveNext() && NumberParser.bil(tokens.__n6b86b273ff34fce19d6b804e(), out uidNext))
						{
							imapFolder.qr = uidNext;
						}
					}
					else if (code == "UIDVALIDITY")
					{
						uint uidValidity;
						if (tokens.MoveNext() && NumberParser.bil(tokens.__n6b86b273ff34fce19d6b804e(), out uidValidity))
						{
							imapFolder.qs = uidValidity;
						}
					}
				}
				continue;
			}
			// In these replies the number comes before its keyword. For the tokens 12 EXISTS,
			// previous holds 12 when EXISTS is seen, so 12 is stored. previous is updated for
			// every token.
			string previous = string.Empty;
			while (tokens.MoveNext())
			{
				string text = tokens.__n6b86b273ff34fce19d6b804e();
				if (text != null)
				{
					if (text == "RECENT")
					{
						int recent;
						if (NumberParser.bil(previous, out recent))
						{
							imapFolder.qn = recent;
						}
					}
					else if (text == "EXISTS")
					{
						int exists;
						if (NumberParser.bil(previous, out exists))
						{
							imapFolder.qm = exists;
						}
					}
					else if (text == "FLAGS")
					{
						// The flag list is read as one token and split by a new enumerator over
						// its text. NIL items are dropped.
						if (tokens.ScanNextToken() && !tokens.IsNil())
						{
							ResponseTokenEnumerator flags = new ResponseTokenEnumerator(tokens.__n6b86b273ff34fce19d6b804e());
							while (flags.MoveNext())
							{
								if (!flags.IsNil())
								{
									imapFolder.Flags.Add(flags.__n6b86b273ff34fce19d6b804e());
								}
							}
						}
					}
				}
				previous = tokens.__n6b86b273ff34fce19d6b804e();
			}
		}
		return imapFolder;
	}
}
