using System.Net;

internal class LoginCredential : NetworkCredential, ICredentialProvider
{
	public LoginCredential()
	{
		return;
	}

	/// <summary>
	/// The domain is empty, so only a credential with an empty domain can match.
	/// </summary>
	public LoginCredential(string userName, string password) : base(userName, password, string.Empty)
	{
		return;
	}

	public NetworkCredential GetCredential(string host, int port, string authenticationType)
	{
		return this;
	}

	public bool IsSameCredential(object comparand)
	{
		// Anything that is not a NetworkCredential never matches.
		NetworkCredential networkCredential = comparand as NetworkCredential;
		if (networkCredential == null)
		{
			return false;
		}
		if (this == comparand)
		{
			return true;
		}
		// Two distinct instances match when user, password and domain are all equal, with ordinal
		// string comparison.
		return base.UserName == networkCredential.UserName && base.Password == networkCredential.Password && base.Domain == networkCredential.Domain;
	}
}
