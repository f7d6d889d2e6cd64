// Members of PlainAuthenticator2 written from their callers (the ICredentialProvider2 mechanism interface it is used as):
// they forward to its own Logon, Name and Clear.
using System.Net;

internal partial class PlainAuthenticator2
{
	public SettingEntry GetSetting(string name, NetworkCredential credential, object state)
	{
		return Logon(name, credential, state);
	}

	public void Release(object state)
	{
		Clear(state);
	}

	public string GetName()
	{
		return Name;
	}
}
