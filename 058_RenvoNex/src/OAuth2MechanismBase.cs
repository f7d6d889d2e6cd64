using System.Net;

/// <summary>
/// Base of the XOAUTH2 login mechanism.
/// </summary>
internal abstract partial class OAuth2MechanismBase : ICredentialProvider2
{
	protected OAuth2MechanismBase()
	{
	}

	/// <summary>
	/// Builds the response from an OAuth2 credential; other credentials give no response.
	/// </summary>
	public virtual SettingEntry GetResponse(string challenge, NetworkCredential credential, object state)
	{
		// Credentials that are not OAuth2Credential give null rather than an exception.
		OAuth2Credential oauthCredential = credential as OAuth2Credential;
		if (oauthCredential == null)
		{
			return null;
		}
		// The token is sent as the whole response; the challenge and state are not used.
		return new SettingEntry(oauthCredential.GetSaslToken(), true);
	}

	public virtual void Release(object state)
	{
	}

	public string Name
	{
		get
		{
			return "XOAUTH2";
		}
	}
}
