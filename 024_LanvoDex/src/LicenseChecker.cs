/*
 * Decides license status from licensing objects. A static list of eleven names, filled once by the
 * static constructor, is what IsAssemblyLicensed matches a license's assembly list against.
 * GetLicenseType maps a license to Trial, TrialVersion or Standard.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Spire.License;
using LanvoDex.Actions;

internal class LicenseChecker
{
	static LicenseChecker()
	{
		knownAssemblies = new List<string>();
		knownAssemblies.Add(PdfNamedAction.b("v0@1Y2:", 15));
		knownAssemblies.Add(PdfNamedAction.b("mwH}iA6P", 15));
		knownAssemblies.Add(PdfNamedAction.b("1;kj", 15));
		knownAssemblies.Add(PdfNamedAction.b("%,Łz¦Ŝ¸²Ć", 15));
		knownAssemblies.Add(PdfNamedAction.b("'0®ĵåĺĻŗŤŎħĽĤīĝŏıŎŉſŗťŘĮŬŰŮŨůŹŻŶźž", 15));
		knownAssemblies.Add(PdfNamedAction.b("ä® îȗļ¾²»µ½³»ĸĽģĽĹ", 15));
		knownAssemblies.Add(PdfNamedAction.b("%>ſñŀŧ", 15));
		knownAssemblies.Add(PdfNamedAction.b(":ıļşźş", 15));
		knownAssemblies.Add(PdfNamedAction.b("&=Ŋ®Ĳêé", 15));
		knownAssemblies.Add(PdfNamedAction.b("0<ĻÿĺŢīĩĤĭģø", 15));
		knownAssemblies.Add(PdfNamedAction.b(",Ż ű Ţ", 15));
	}

	internal static bool IsAssemblyLicensed(InternalLicense license)
	{
		if (license != null)
		{
			// Only bit 2 of the license type is tested, so other bits may be set alongside it.
			if (((int)license.LicenseType & 2) == 2)
			{
				if (license.AssemblyList != null)
				{
					if (license.AssemblyList.Length != 0)
					{
						foreach (string name in license.AssemblyList)
						{
							// True at the first exact, case-sensitive match; null, empty or
							// unmatched lists fall through to false.
							if (knownAssemblies.Contains(name))
							{
								return true;
							}
						}
					}
				}
			}
		}
		return false;
	}

	internal static LicenseType GetLicenseType(License license)
	{
		if (license != null)
		{
			// An exact type comparison, so subclasses of LicenseInfo fall through to Trial.
			if (license.GetType() == typeof(LicenseInfo))
			{
				// Checked first, so an expired update right yields Trial even when the type is
				// TrialVersion.
				if (((LicenseInfo)license).IsUpdateRightExpired)
				{
					return LicenseType.Trial;
				}
				if (((LicenseInfo)license).Type == LicenseType.TrialVersion)
				{
					return LicenseType.TrialVersion;
				}
				return LicenseType.Standard;
			}
		}
		// Null licenses and licenses of any other type are treated as Trial.
		return LicenseType.Trial;
	}

	private static List<string> knownAssemblies;
}
