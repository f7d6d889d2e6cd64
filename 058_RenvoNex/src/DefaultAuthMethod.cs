// Written from its callers (SmtpTransport's default mechanisms, beside OAuth2Mechanism): the LOGIN mechanism.
// The first step answers with the user name, the next with the password (both base64), per session object.
using System;
using System.Collections;
using System.Net;
using System.Text;

internal class DefaultAuthMethod : ICredentialProvider2
{
	private readonly Hashtable sessions = new Hashtable();

	internal DefaultAuthMethod()
	{
	}

	public SettingEntry GetSetting(string challenge, NetworkCredential credential, object state)
	{
		if (credential == null)
		{
			return null;
		}
		lock (sessions)
		{
			if (!sessions.ContainsKey(state))
			{
				sessions[state] = credential;
				return new SettingEntry(Convert.ToBase64String(Encoding.UTF8.GetBytes(credential.UserName)), false);
			}
			sessions.Remove(state);
		}
		return new SettingEntry(Convert.ToBase64String(Encoding.UTF8.GetBytes(credential.Password)), true);
	}

	public void Release(object state)
	{
		lock (sessions)
		{
			sessions.Remove(state);
		}
	}

	public string GetName()
	{
		return "LOGIN";
	}
}
