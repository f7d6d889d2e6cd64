using System;
using System.Collections;
using System.Net;

internal partial class PlainAuthenticator : Authenticator
{
	private Hashtable syncRoot = new Hashtable();

	internal PlainAuthenticator()
	{
	}

	public SettingEntry Authenticate(string challenge, NetworkCredential credential, object context)
	{
		SettingEntry result;
		lock (this.syncRoot)
		{
			string userName = credential.UserName;
			string text = credential.Domain;
			if (text != null && text.Length > 0)
			{
				userName = text + "\\" + userName;
			}
			string text2;
			// The leading NUL leaves the authorization identity empty; user "bob" with password
			// "pw" gives the bytes \0bob\0pw.
			text2 = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("\0" + userName + "\0" + credential.Password));
			result = new SettingEntry(text2, true);
		}
		return result;
	}

	public string Mechanism
	{
		get
		{
			return "PLAIN";
		}
	}

	public void CloseAuthentication(object context)
	{
	}
}
