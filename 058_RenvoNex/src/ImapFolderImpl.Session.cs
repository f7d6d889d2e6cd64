// Members of the IMAP client ImapFolderImpl written from their callers (its own methods, the public ImapClient): the
// IMAP session it runs its commands on (made by Initialize), and the OAuth settings the public client keeps on it.
internal sealed partial class ImapFolderImpl
{
	private ImapClient2 pch;
	private bool useOAuth;

	public bool GetUseOAuth()
	{
		return this.useOAuth;
	}

	public void SetUseOAuth(bool value)
	{
		this.useOAuth = value;
	}

	/// <summary>
	/// The OAuth access token (kept with user name and password); a new one drops the stored credential so the next
	/// login builds it again.
	/// </summary>
	public string AccessToken
	{
		get
		{
			return this.khm;
		}
		set
		{
			this.khm = value;
			this.pch.SetTransport(null);
		}
	}
}
