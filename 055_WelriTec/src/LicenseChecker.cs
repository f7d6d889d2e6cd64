/*
 * Decides whether a license covers this library. IsAssemblyLicensed requires the value-2 bit in
 * the license type and a matching name in the license's assembly list. GetLicenseType maps a
 * component-model license to unlicensed, standard or special.
 */
using System.Collections.Generic;
using WelriTec.Collections;
using Spire.License;

internal class LicenseChecker
{
	private const LicenseType UnlicensedType = (LicenseType)0;

	private const LicenseType StandardLicensedType = (LicenseType)1;

	private const LicenseType SpecialLicensedType = (LicenseType)2;

	/// <summary>
	/// Filled once by the static constructor and only read afterwards.
	/// </summary>
	private static List<string> assemblyNames;

	static LicenseChecker()
	{
		List<string> list;
		int num = 19;
		list = new List<string>();
		list.Add(ColumnCollection.DecodeString("盔⽖じ㍚㉜癞盠蕢蹤⡦腨渪頬⸮", num));
		list.Add(ColumnCollection.DecodeString("盔⽖じ㍚㉜癞盠蕢蹤⡦腨渪頬⸮", num));
		assemblyNames = list;
	}

	internal static bool IsAssemblyLicensed(InternalLicense license)
	{
		if (license == null)
		{
			return false;
		}
		// This is a bit test, so a type of 3 passes as well as 2, while 0 or 1 fails.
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
		string[] array = license.AssemblyList;
		// A single match anywhere in the array is enough, and the order of entries does not
		// matter.
		for (int i = 0; i < array.Length; i++)
		{
			if (assemblyNames.Contains(array[i]))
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
			return UnlicensedType;
		}
		// The exact type is compared, so a subclass of LicenseInfo is treated as unlicensed.
		if (license.GetType() != typeof(LicenseInfo))
		{
			return UnlicensedType;
		}
		LicenseInfo info = (LicenseInfo)license;
		// An expired update right is checked before the type, so even a special license returns
		// unlicensed.
		if (info.IsUpdateRightExpired)
		{
			return UnlicensedType;
		}
		if (info.Type == SpecialLicensedType)
		{
			return SpecialLicensedType;
		}
		return StandardLicensedType;
	}
}
