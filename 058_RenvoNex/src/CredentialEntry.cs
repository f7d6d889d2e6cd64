using System.Net;

/// <summary>
/// This class is used to store the authorization information and to compare it with other credentials.
/// </summary>

class CredentialEntry: NetworkCredential, Channel
{
    public CredentialEntry() {
    }

    public CredentialEntry(string userName, string password) : base(userName, password, string.Empty) {
    }

    public System.Net.NetworkCredential GetHostCredential(string host, int port, string authenticationType) {
 
        // The same credential is returned for every host, port and authentication type.
        return this;
    }

    public bool MatchesCredential(object other)
	{
		NetworkCredential credential = other as NetworkCredential;
		// Reference equality is checked first; otherwise user name, password and domain must all
		// match, and anything that is not a NetworkCredential gives false.
		return this == other || (credential != null && credential.UserName == 
            this.UserName && credential.Password == this.Password && credential.Domain == this.Domain);
	}
}
