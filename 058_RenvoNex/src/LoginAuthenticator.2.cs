class LoginAuthenticator : AuthMechanism2
{
    System.Collections.Hashtable authInfoTable = new System.Collections.Hashtable();

    internal LoginAuthenticator()
    {
    }

    /// <summary>
    /// Get authentication info in base64 format.
    /// </summary>
    /// <param name="username">Not used; the user name is taken from the credentials</param>
    /// <param name="cred">Network credentials</param>
    /// <param name="cbInfo">Callback info (object)</param>
    /// <returns>base64 encoded text</returns>
    public EncodedCredential GetAuthInfo(string username, System.Net.NetworkCredential cred, object cbInfo)
	{
		// The table is shared across calls, so lookups and updates happen under one lock.
		lock (authInfoTable)
		{
			// The first call for a cbInfo stores the credential and returns the user name; the
			// second call finds it, removes it and returns the password. So each login takes
			// exactly two calls in that order.
			System.Net.NetworkCredential saved = authInfoTable[cbInfo] as System.Net.NetworkCredential;

			if (saved != null)
			{
				authInfoTable.Remove(cbInfo);

				return new EncodedCredential(System.Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes(saved.Password)), true);
			}

			// With no saved entry and no credential there is nothing to send.
			if (cred == null)
				return null;

			authInfoTable[cbInfo] = cred;

			username = cred.UserName;

			string domain = cred.Domain;

			if (domain != null && domain.Length > 0) username = domain + @"\" + username;

			// The user name is encoded as ASCII, so characters outside ASCII become '?'.
			return new EncodedCredential(System.Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes(username)), false);
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string GetName()
	{
		return "LOGIN";
	}

	public void Complete(object cbInfo)
	{
	}
}
