/*
 * Answers a two-step LOGIN exchange per session. The first call with a credential stores it under
 * the session key and returns the Base64 ASCII user name, prefixed with the domain and a backslash
 * when a domain is set. The next call for that session returns the Base64 password and removes the
 * stored entry.
 */
using System;
using System.Collections;
using System.Net;
using System.Text;

internal class LoginAuthenticator : IImapExtension
{
	private Hashtable credentials = new Hashtable();

	public string __n5feceb66ffc86f38d952786c() => "LOGIN";

	public SettingEntry __n5feceb66ffc86f38d952786c(string challenge, NetworkCredential credential, object session)
	{
		// The lock lets several sessions share the one table.
		lock (credentials)
		{
			SettingEntry result;
			NetworkCredential networkCredential = credentials[session] as NetworkCredential;
			if (networkCredential != null)
			{
				credentials.Remove(session);
				result = new SettingEntry(Convert.ToBase64String(Encoding.ASCII.GetBytes(networkCredential.Password)), true);
			}
			else if (credential != null)
			{
				credentials[session] = credential;
				string text = credential.UserName;
				string domain = credential.Domain;
				if (domain != null && domain.Length > 0)
				{
					text = domain + "\\" + text;
				}
				result = new SettingEntry(Convert.ToBase64String(Encoding.ASCII.GetBytes(text)), false);
			}
			else
			{
				result = null;
			}
			return result;
		}
	}

	public void __n5feceb66ffc86f38d952786c(object session)
	{
	}

	internal LoginAuthenticator()
	{
	}
}
