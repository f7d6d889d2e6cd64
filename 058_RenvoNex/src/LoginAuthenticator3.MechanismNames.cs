// Members of LoginAuthenticator3 (the IMAP LOGIN command's "user password" argument; the login mechanism ImapClient2
// puts first) written from their callers (the ICredentialProvider2 mechanism interface): they forward to its own
// (unnamed) answer, name and release members; the answer is handed on as the interface's SettingEntry.
using System.Net;

internal partial class LoginAuthenticator3
{
	public SettingEntry GetSetting(string name, NetworkCredential credential, object state)
	{
		SaslCredential answer = __n5feceb66ffc86f38d952786c(name, credential, state);
		return answer == null ? null : new SettingEntry(answer.Data, answer.IsBase64);
	}

	public void Release(object state)
	{
		__n5feceb66ffc86f38d952786c(state);
	}

	public string GetName()
	{
		return __n5feceb66ffc86f38d952786c();
	}
}
