/*
 * Implements AuthMechanism2 under the name LOGIN: the challenge and state are ignored, and the
 * credential's user name and password are joined by one space inside an EncodedCredential.
 */
using System.Collections;
using System.Net;

internal class LoginAuthenticator2 : AuthMechanism2
{
	private Hashtable values = new Hashtable();

	internal LoginAuthenticator2()
	{
	}

	public EncodedCredential __n5feceb66ffc86f38d952786c(string challenge, NetworkCredential credential, object state)
	{
		string userName = credential.UserName;
		string password = credential.Password;
		return new EncodedCredential(string.Format("{0} {1}", userName, password), true);
	}

	public string __n5feceb66ffc86f38d952786c()
	{
		return "LOGIN";
	}

	public void __n5feceb66ffc86f38d952786c(object state)
	{
	}
}
