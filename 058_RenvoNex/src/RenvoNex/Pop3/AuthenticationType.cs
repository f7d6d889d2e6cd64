/*
 * Lists sign-in methods, with None at zero and Auto at one.
 */
namespace RenvoNex.Pop3
{
	public enum AuthenticationType
	{
		None,
		Auto,
		Plain,
		CramMD5,
		DigestMD5,
		Login
	}
}
