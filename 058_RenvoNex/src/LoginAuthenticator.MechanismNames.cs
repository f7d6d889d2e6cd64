// Members of LoginAuthenticator (IMAP AUTHENTICATE LOGIN) written from their callers (the ICredentialProvider2
// mechanism interface ImapClient2, ImapSession and MailConnection use it as): they forward to its own Authenticate,
// CleanupSession and AuthenticationType; the answer (SaslCredential) is handed on as the interface's SettingEntry.
using System.Net;

internal partial class LoginAuthenticator
{
	public SettingEntry GetSetting(string name, NetworkCredential credential, object state)
	{
		SaslCredential answer = Authenticate(name, credential, state);
		return answer == null ? null : new SettingEntry(answer.Data, answer.IsBase64);
	}

	public void Release(object state)
	{
		CleanupSession(state);
	}

	public string GetName()
	{
		return AuthenticationType;
	}
}
