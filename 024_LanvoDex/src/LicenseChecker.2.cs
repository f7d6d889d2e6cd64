/*
 * Checks license objects against fixed rules. ValidateLicense accepts a license only when it is
 * non-null, lists at least one assembly, has the Runtime flag and names an identifier from a
 * static allow-list, which the static constructor builds once. GetLicenseType returns zero for
 * anything but an unexpired LicenseInfo.
 */
using System;
using System.Collections.Generic;

using Spire.License;

internal class LicenseChecker
{
	internal static bool ValidateLicense(InternalLicense license)
	{
		if (license != null)
		{
			if (license.AssemblyList != null)
			{
				if (license.AssemblyList.Length != 0)
				{
					// Every Runtime bit must be set before the list is searched, so a matching
					// identifier alone is not enough.
					if ((license.LicenseType & LicenseType.Runtime) != LicenseType.Runtime)
					{
						return false;
					}
					string[] assemblyList = license.AssemblyList;
					for (int i = 0; i < assemblyList.Length; i++)
					{
						string text = assemblyList[i];
						// The first listed identifier found in the allow-list is enough; order and
						// duplicates in the license do not matter.
						if (LicenseChecker.allowedAssemblies.Contains(text))
						{
							return true;
						}
					}
					return false;
				}
			}
			return false;
		}
		return false;
	}

	internal static LicenseType GetLicenseType(System.ComponentModel.License license)
	{
		if (license == null)
		{
			return 0;
		}
		// An exact type comparison, so subclasses of LicenseInfo fall through to zero.
		if (license.GetType() == typeof(LicenseInfo))
		{
			if (((LicenseInfo)license).IsUpdateRightExpired)
			{
				return 0;
			}
			if (((LicenseInfo)license).Type == LicenseType.BeTa_Deadline)
			{
				return LicenseType.BeTa_Deadline;
			}
			return LicenseType.Param;
		}
		return 0;
	}

	static LicenseChecker()
	{
		string[] assemblyIds = new string[]
		{
			"84199afa-872c-44ff-b3b0-6347aa5f817a",
			"76bcbbe0-8012-41fc-8134-c2cb564d5dae",
			"3ba03cfb-cb9f-42a5-9b99-6c0f17beafe9",
			"deab222b-9e67-48fc-8e4e-7a45e644bde4",
			"ce52bf52-7887-459f-9442-9dd2a91fddc5",
			"86e93c9a-72fa-4d4c-9f4b-110d2cd43a3c",
			"3ad6e1eb-5dda-4f13-b31f-8ce7b3fed22a",
			"53c5b637-c414-4ab2-83a8-ef0d4e4e06bc",
			"74c5a433-e304-4ec4-bdf7-70f2c485d10a",
			"5d5f6f7f-488a-442c-ab16-f1d0e276f2a5",
			"877f670f-ca04-4dee-85b2-727d537c504c"
		};
		List<string> list = new List<string>(assemblyIds);
		LicenseChecker.allowedAssemblies = list;
	}

	private static List<string> allowedAssemblies;
}
