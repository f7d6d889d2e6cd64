/*
 * Checks licence objects against a fixed list of assembly names, built once in the static
 * constructor. IsAssemblyLicensed needs a non-null licence, the WPF bit set in its type and a
 * non-empty assembly list. It then succeeds on the first listed name found in the fixed list.
 * GetLicenseType maps a licence to Demo, Temporary or the default type.
 */
using System.Collections.Generic;
using Spire.License;

internal class LicenseValidator
{
	private static List<string> allowedAssemblies;

	/// <summary>
	/// Runs once before the class is first used, so the list is filled before IsAssemblyLicensed
	/// reads it.
	/// </summary>
	static LicenseValidator()
	{
		List<string> assemblies = new List<string>();
		assemblies.Add(new UserDefinedSource.ᜄ.ᜀ(13673).ToString());
		assemblies.Add(new UserDefinedSource.ᜄ.ᜀ(5336).ToString());
		assemblies.Add(new UserDefinedSource.ᜄ.ᜀ(5343).ToString());
		assemblies.Add(new UserDefinedSource.ᜄ.ᜀ(5365).ToString());
		assemblies.Add(new UserDefinedSource.ᜄ.ᜀ(4205).ToString());
		assemblies.Add(new UserDefinedSource.ᜄ.ᜀ(4211).ToString());
		assemblies.Add(new UserDefinedSource.ᜄ.ᜀ(15573).ToString());
		assemblies.Add(new UserDefinedSource.ᜄ.ᜀ(9334).ToString());
		assemblies.Add(new UserDefinedSource.ᜄ.ᜀ(9298).ToString());
		assemblies.Add(new UserDefinedSource.ᜄ.ᜀ(9275).ToString());
		assemblies.Add(new UserDefinedSource.ᜄ.ᜀ(4298).ToString());
		allowedAssemblies = assemblies;
	}

	internal static bool IsAssemblyLicensed(InternalLicense license)
	{
		if (license == null)
		{
			return false;
		}
		// This is a bitwise test, so other bits may also be set as long as this one is present.
		if ((license.LicenseType & LicenseType.WPF) != LicenseType.WPF)
		{
			return false;
		}
		if (license.AssemblyList == null || license.AssemblyList.Length == 0)
		{
			return false;
		}
		foreach (string assembly in license.AssemblyList)
		{
			// The match is a case-sensitive string comparison, and one hit is enough.
			if (allowedAssemblies.Contains(assembly))
			{
				return true;
			}
		}
		return false;
	}

	internal static LicenseType GetLicenseType(System.ComponentModel.License license)
	{
		// The exact-type comparison returns the default value for subclasses of LicenseInfo as
		// well as for other licence types.
		if (license == null || license.GetType() != typeof(LicenseInfo))
		{
			return default(LicenseType);
		}
		LicenseInfo info = (LicenseInfo)license;
		if (info.IsUpdateRightExpired)
		{
			return default(LicenseType);
		}
		// Any type other than Demo, including an unexpired full licence, maps to Temporary.
		return info.Type == LicenseType.Demo
			? LicenseType.Demo
			: LicenseType.Temporary;
	}
}
