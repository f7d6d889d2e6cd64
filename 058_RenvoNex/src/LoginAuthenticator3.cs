/*
 * Reports the mechanism name "LOGIN" and turns a NetworkCredential into a SaslCredential whose
 * text is the user name and password joined by one space, such as "user pass".
 */
using System.Collections;
using System.Net;

internal partial class LoginAuthenticator3 : Authenticator
{
	private Hashtable properties = new Hashtable();

	internal LoginAuthenticator3()
	{
	}

	public SaslCredential __n5feceb66ffc86f38d952786c(string A_0, NetworkCredential A_1, object A_2)
	{
		string userName = A_1.UserName;
		string password = A_1.Password;
		return new SaslCredential($"{userName} {password}", true);
	}

	public string __n5feceb66ffc86f38d952786c()
	{
		return "LOGIN";
	}

	public void __n5feceb66ffc86f38d952786c(object A_0)
	{
	}
}
