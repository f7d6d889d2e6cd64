/*
 * Rates license objects: one method asks whether a full internal license names any assembly on a
 * fixed allow list, the other maps a public license to Evaluation, Standard or Full. A null
 * license fails both.
 */
using System.Collections.Generic;
using System.ComponentModel;

using WelriTec;
using Spire.License;

internal class LicenseValidator
{
	private static readonly List<string> allowedAssemblies = new List<string>
	{
		BookmarkStart.b("", 4),
		BookmarkStart.b("", 4),
		BookmarkStart.b("", 4),
		BookmarkStart.b("", 4)
	};

	internal static bool HasAllowedAssembly(InternalLicense license)
	{
		if (license == null)
		{
			return false;
		}
		// Bit test, so a type with the Full flag plus other flags still passes.
		if ((license.LicenseType & LicenseType.Full) != LicenseType.Full)
		{
			return false;
		}
		if (license.AssemblyList == null || license.AssemblyList.Length == 0)
		{
			return false;
		}
		string[] assemblies = license.AssemblyList;
		for (int i = 0; i < assemblies.Length; i++)
		{
			if (allowedAssemblies.Contains(assemblies[i]))
			{
				return true;
			}
		}
		return false;
	}

	internal static LicenseType GetLicenseType(License license)
	{
		// Exact type match, so a subclass of LicenseInfo also yields Evaluation.
		if (license == null || license.GetType() != typeof(LicenseInfo))
		{
			return LicenseType.Evaluation;
		}
		LicenseInfo info = (LicenseInfo)license;
		// Must stay before the Full check, since expired update rights downgrade even full
		// licenses.
		if (info.IsUpdateRightExpired)
		{
			return LicenseType.Evaluation;
		}
		if (info.Type == LicenseType.Full)
		{
			return LicenseType.Full;
		}
		return LicenseType.Standard;
	}
}
