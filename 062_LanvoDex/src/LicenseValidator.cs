/*
 * Decides whether a license is acceptable and reduces a component-model license to a license type.
 * IsLicenseValid needs a type flag and at least one assembly name found in a fixed list built once
 * by the static constructor.
 */
using System;
using System.Collections.Generic;

using Spire.License;
using LanvoDex.Actions;

internal class LicenseValidator
{
	private static List<string> allowedAssemblies;

	static LicenseValidator()
	{
		int key = 6;
		List<string> list = new List<string>();
		// All ten entries are decoded with the same key.
		list.Add(PdfNamedAction.DecryptString("", key));
		list.Add(PdfNamedAction.DecryptString("", key));
		list.Add(PdfNamedAction.DecryptString("", key));
		list.Add(PdfNamedAction.DecryptString("", key));
		list.Add(PdfNamedAction.DecryptString("", key));
		list.Add(PdfNamedAction.DecryptString("", key));
		list.Add(PdfNamedAction.DecryptString("", key));
		list.Add(PdfNamedAction.DecryptString("", key));
		list.Add(PdfNamedAction.DecryptString("", key));
		list.Add(PdfNamedAction.DecryptString("", key));
		allowedAssemblies = list;
	}

	internal static bool IsLicenseValid(InternalLicense license)
	{
		if (license == null)
		{
			return false;
		}
		// Bit 2 must be set. For example, type 3 passes because 3 & 2 is 2, and type 1 fails
		// because 1 & 2 is 0.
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
		string[] assemblies = license.AssemblyList;
		for (int i = 0; i < assemblies.Length; i++)
		{
			string assembly = assemblies[i];
			// One match is enough, and the check stops at the first listed assembly that is
			// allowed.
			if (allowedAssemblies.Contains(assembly))
			{
				return true;
			}
		}
		return false;
	}

	internal static LicenseType GetLicenseType(System.ComponentModel.License license)
	{
		if (license == null)
		{
			return (LicenseType)0;
		}
		// The check compares exact types, so a subclass of LicenseInfo is treated like an unknown
		// license and maps to 0.
		if (license.GetType() != typeof(LicenseInfo))
		{
			return (LicenseType)0;
		}
		LicenseInfo info = (LicenseInfo)license;
		if (info.IsUpdateRightExpired)
		{
			return (LicenseType)0;
		}
		if (info.Type == (LicenseType)2)
		{
			return (LicenseType)2;
		}
		// Any type other than 2 on an unexpired license maps to 1.
		return (LicenseType)1;
	}
}
