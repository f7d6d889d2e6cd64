/// <summary>
/// Writes a LIST command for a folder name and turns the server's replies into a folder collection.
/// ListFolders writes the tagged command first, then hands the tag and options to GetResponse. The
/// parsing overload builds one folder from each untagged LIST line and throws on a tagged NO.
/// </summary>
class ImapListCommand
{
	/// <summary>
	/// Lists folders in this account that match the name.
	/// </summary>
	/// <param name="protocol">Protocol client object.</param>
	/// <param name="name">Folder name to lookup.</param>
	/// <param name="options">Lookup options.</param>
	public RenvoNex.IMap.ImapFolderCollection ListFolders(MailAuthSession protocol, string name, int options)
	{
		//Get the command string
		string tag = List(protocol, name);

		// The command must be written before the responses are read, because its tag is what gets
		// passed along with the options.
		return List(protocol, ImapCommandBytes.Instance.GetResponse(protocol, tag, options));
	}

	#region -Helpers-
	static RenvoNex.IMap.ImapFolderCollection List(MailAuthSession protocol, ServerResponse[] responses)
	{
		RenvoNex.IMap.ImapFolderCollection folders = new RenvoNex.IMap.ImapFolderCollection(protocol.Client);

		for (int i = 0; i < responses.Length; i++)
		{
			ResponseKind kind = responses[i].Kind();

			if (kind == ResponseKind.Tagged)
			{
				// Only a NO status throws. Any other tagged line is skipped, and the folders
				// gathered so far are returned.
				if (responses[i].Status() == TripleState.No)
					throw new ServerResponseException(responses[i].Status(), responses[i].LineText());
			}
			else if (kind == ResponseKind.Untagged)
			{
				ResponseTokenEnumerator strTokens = responses[i].CreateTokenizer();

				// The first token, the untagged marker, is skipped. A line with no second token is
				// ignored.
				strTokens.MoveNext();

				if (!strTokens.MoveNext())
					continue;

				if (string.Compare(strTokens.GetValue(), "LIST", true) != 0)
					continue;

				//Expected "* LIST (flags) "delimeter" MarkedFolderName
				RenvoNex.IMap.ImapFolder folder = new RenvoNex.IMap.ImapFolder("");

				// A non-NIL flag list is tokenized on its own. Flags not matched below leave the
				// folder unchanged.
				if (strTokens.ScanNextToken() && !strTokens.IsNil())
				{
					ResponseTokenEnumerator foldInfo = new ResponseTokenEnumerator(strTokens.GetValue());

					while (foldInfo.MoveNext())
					{
						if (foldInfo.IsNil())
							continue;

						string val = foldInfo.GetValue();

						switch (val)
						{
							case "\\Marked":
								folder.Marked = true;
								break;
							case "\\Unmarked":
								folder.Marked = false;
								break;
							case "\\Noselect":
								folder.Selectable = false;
								break;
							case "\\Noinferiors":
								folder.NoInferiors = true;
								break;
						}
					}
				}

				// The delimiter and name are read positionally after the flags, and the name is
				// decoded before it is stored.
				strTokens.MoveNext(); folder.Delimiter = strTokens.GetValue();

				strTokens.MoveNext(); folder.Name = ImapClient.DecodeMailboxName(strTokens.GetValue());

				folders.Add(folder);
			}
		}
		return folders;
	}
	static string List(MailAuthSession protocol, string name)
	{
		//Get new command code
		string retVal = protocol.ReadBuffer().NextTag();

		//Send command to server
		protocol.WriteBuffer().Write(retVal);
		protocol.WriteBuffer().Write((byte)' ');
		protocol.WriteBuffer().Write(ImapCommandBytes.ListKeyword);
		protocol.WriteBuffer().Write((byte)' ');
		protocol.WriteBuffer().Write(name);
		protocol.WriteBuffer().Write(ImapCommandBytes.CrLfBytes);

		//Return generated command code
		return retVal;
	}
	#endregion
}
