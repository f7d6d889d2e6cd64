// Members of LoginAuthenticator2 written from their callers (the ICredentialProvider2 mechanism interface it is used as):
// they forward to its own AuthenticateStep, End and Method.
using System.Net;

internal partial class LoginAuthenticator2
{
	public SettingEntry GetSetting(string name, NetworkCredential credential, object state)
	{
		return AuthenticateStep(name, credential, state);
	}

	public void Release(object state)
	{
		End(state);
	}

	public string GetName()
	{
		return Method;
	}
}
