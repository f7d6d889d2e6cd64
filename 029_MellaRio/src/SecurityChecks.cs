/*
 * Reports whether the calling code holds unrestricted security permission, and returns false when
 * the demand throws SecurityException.
 */
using System.Security;
using System.Security.Permissions;


internal class SecurityChecks {
	public static bool IsUnrestricted()
	{
		bool result = true;
		SecurityPermission securityPermission = new SecurityPermission(PermissionState.Unrestricted);
		try
		{
			securityPermission.Demand();
		}
		catch (SecurityException)
		{
			result = false;
		}
		return result;
	}
}
