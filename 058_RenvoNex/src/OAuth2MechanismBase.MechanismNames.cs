// Members of OAuth2MechanismBase written from their callers (the ICredentialProvider2 mechanism interface it implements):
// they forward to its own GetResponse and Name.
using System.Net;

internal abstract partial class OAuth2MechanismBase
{
	public SettingEntry GetSetting(string name, NetworkCredential credential, object state)
	{
		return GetResponse(name, credential, state);
	}

	public string GetName()
	{
		return Name;
	}
}
