/*
 * Classifies a License as 正式 only when it is exactly a LicenseInfo with an unexpired update right
 * and Type 正式; every other case yields 试用.
 */
using System;
using System.ComponentModel;
using Spire.License;
internal class LicenseValidator
{
	internal static string FirstValue = string.Empty;

	internal static string SecondValue = string.Empty;

	internal static LicenseType GetLicenseType(License A_0)
	{
		if (A_0 == null)
		{
			return LicenseType.试用;
		}
		// Exact type comparison, so subclasses of LicenseInfo also yield 试用.
		if (A_0.GetType() != typeof(LicenseInfo))
		{
			return LicenseType.试用;
		}
		if (((LicenseInfo)A_0).IsUpdateRightExpired)
		{
			return LicenseType.试用;
		}
		if (((LicenseInfo)A_0).Type == LicenseType.正式)
		{
			return LicenseType.正式;
		}
		return LicenseType.试用;
	}
}
