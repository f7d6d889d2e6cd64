// Members of PlainAuthenticator written from their callers (the ICredentialProvider2 mechanism interface it is used as):
// they forward to its own Authenticate, CloseAuthentication and Mechanism.
using System.Net;

internal partial class PlainAuthenticator
{
	public SettingEntry GetSetting(string name, NetworkCredential credential, object state)
	{
		return Authenticate(name, credential, state);
	}

	public void Release(object state)
	{
		CloseAuthentication(state);
	}

	public string GetName()
	{
		return Mechanism;
	}
}
