/*
 * Decides whether a license qualifies. IsLicenseValid requires a type bit and at least one
 * assembly name from a fixed allowed list, built once when the type loads. GetLicenseType maps a
 * component-model license to COM or Evaluation and otherwise returns the default value.
 */
using System;
using System.Collections.Generic;
using Spire.License;
internal class LicenseValidator
{
	private static List<string> allowedAssemblies;

	static LicenseValidator()
	{
		allowedAssemblies = new List<string>
		{
			StringTable.Get(224),
			StringTable.Get(207),
			StringTable.Get(165),
			StringTable.Get(201),
			StringTable.Get(183),
			StringTable.Get(188),
			StringTable.Get(229),
			StringTable.Get(180),
			StringTable.Get(216),
			StringTable.Get(175)
		};
	}

	internal static bool IsLicenseValid(InternalLicense license)
	{
		if (license == null)
		{
			return false;
		}
		// Only the bit with value 2 counts, so a type of 3 passes and 1 fails.
		if (((int)license.LicenseType & 2) != 2)
		{
			return false;
		}
		if (license.AssemblyList == null)
		{
			return false;
		}
		if (license.AssemblyList.Length == 0)
		{
			return false;
		}
		string[] assemblyList = license.AssemblyList;
		foreach (string text in assemblyList)
		{
			if (!allowedAssemblies.Contains(text))
			{
				continue;
			}
			return true;
		}
		return false;
	}

	internal static LicenseType GetLicenseType(System.ComponentModel.License license)
	{
		if (license == null)
		{
			return default(LicenseType);
		}
		// Requires an exact type match, so a subclass of LicenseInfo is rejected.
		if (license.GetType() != typeof(LicenseInfo))
		{
			return default(LicenseType);
		}
		if (((LicenseInfo)(object)license).IsUpdateRightExpired)
		{
			return default(LicenseType);
		}
		if (((LicenseInfo)(object)license).Type != LicenseType.Evaluation)
		{
			return LicenseType.COM;
		}
		return LicenseType.Evaluation;
	}
}
