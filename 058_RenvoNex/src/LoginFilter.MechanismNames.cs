// Members of LoginFilter written from their callers (the ICredentialProvider2 mechanism interface it is used as):
// they forward to its own Authenticate, GetMechanism and Reset.
using System.Net;

internal partial class LoginFilter
{
	public SettingEntry GetSetting(string name, NetworkCredential credential, object state)
	{
		return Authenticate(name, credential, state);
	}

	public void Release(object state)
	{
		Reset(state);
	}

	public string GetName()
	{
		return GetMechanism();
	}
}
