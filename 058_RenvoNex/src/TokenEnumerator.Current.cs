// Members of TokenEnumerator (the IMAP reply tokenizer) that its callers (ImapFetchParser, ImapListCommand, FolderStatusReader, FolderSelectCommand) use:
// the current token, as its IEnumerator<string>.Current gives it.
using System.Collections.Generic;

internal partial class TokenEnumerator
{
	internal string CurrentToken()
	{
		return ((IEnumerator<string>)this).Current;
	}

	internal string __n6b86b273ff34fce19d6b804e()
	{
		return CurrentToken();
	}

	internal string GetCurrent()
	{
		return CurrentToken();
	}
}
