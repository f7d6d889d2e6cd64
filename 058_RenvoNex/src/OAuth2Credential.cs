// Written from its callers (ImapFolderImpl, OAuth2MechanismBase): a user name with an OAuth 2.0 access token for XOAUTH2 logins.
using System.Net;

internal class OAuth2Credential : NetworkCredential, ICredentialProvider
{
	private readonly string accessToken;

	public OAuth2Credential(string userName, string accessToken) : base(userName, string.Empty, string.Empty)
	{
		this.accessToken = accessToken;
	}

	public NetworkCredential GetCredential(string host, int port, string authenticationType)
	{
		return this;
	}

	public bool IsSameCredential(object comparand)
	{
		OAuth2Credential other = comparand as OAuth2Credential;
		return other != null && (this == other || (UserName == other.UserName && accessToken == other.accessToken));
	}

	/// <summary>
	/// The XOAUTH2 initial response: "user=" name ^A "auth=Bearer " token ^A ^A.
	/// </summary>
	internal string GetSaslToken()
	{
		return "user=" + UserName + "\u0001auth=Bearer " + accessToken + "\u0001\u0001";
	}
}
