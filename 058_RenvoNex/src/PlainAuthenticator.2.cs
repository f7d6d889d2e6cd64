/*
 * Builds a SASL PLAIN response from a network credential: it UTF-8 encodes and then base64 encodes
 * the user name and password.
 */
using System;
using System.Net;
using System.Text;
using System.Collections;


internal class PlainAuthenticator : AuthenticatorBase
{
	private Hashtable objectList = new Hashtable();

	internal PlainAuthenticator()
	{
	}

	public SaslCredential Initialize(string serverUri, NetworkCredential credential, object state)
	{
		lock(objectList)
		{              
			string userName = credential.UserName;

			string domain = credential.Domain;
			if(domain != null && domain.Length > 0)
				userName = domain + @"\" + userName;

			// The first NUL leaves the authorization identity empty and the second separates the
			// user name from the password, so user "u" and password "p" give the bytes 0 'u' 0
			// 'p'.
			byte[] toEncode = Encoding.UTF8.GetBytes('\x0000' + userName + '\x0000' + credential.Password);
			string authString = System.Convert.ToBase64String(toEncode);
			return new SaslCredential(authString, true);
		}
	}

    
	public string Name
	{
		get
		{
			return "PLAIN";
		}
	}


	public void Reset(object state)
	{

	}
}
