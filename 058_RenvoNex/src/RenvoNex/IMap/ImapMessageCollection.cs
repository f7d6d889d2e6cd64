// Written from its callers (ImapFetchParser, ImapSession, ImapFolderImpl, ImapClient): the message summaries of a folder.
using System.Collections.Generic;

namespace RenvoNex.IMap
{
	public class ImapMessageCollection : List<ImapMessage>
	{
	}
}
