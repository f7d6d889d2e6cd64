/*
 * Classifies license objects in two ways: one method accepts a license only when its type includes
 * the extended bit and its assembly list shares a name with a fixed set built once in the static
 * constructor. The other maps a license to none, basic or extended, returning none for other types
 * or expired update rights.
 */
using WelriTec.Collections;
using System;
using System.Collections.Generic;
using Spire.License;

internal class ApplicationRoot
{
    private const LicenseType NoLicenseType = (LicenseType)0;
    private const LicenseType BasicLicenseType = (LicenseType)1;
    private const LicenseType ExtendedLicenseType = (LicenseType)2;

    /// <summary>
    /// Filled once by the static constructor before any static member runs, so the lookup never
    /// sees null.
    /// </summary>
    private static List<string> assemblyNames;

    static ApplicationRoot()
    {
        List<string> files = new List<string>();
        files.Add(ColumnCollection.DecodeString("", 1));
        files.Add(ColumnCollection.DecodeString("", 1));
        files.Add(ColumnCollection.DecodeString("", 1));
        files.Add(ColumnCollection.DecodeString("", 1));
        assemblyNames = files;
    }

    internal static bool IsGivenAssemblyFound(InternalLicense license)
    {
        if (license != null)
        {
            // Bitwise test: a type value containing bit 2 passes, e.g. 3 passes and 1 fails.
            if ((license.LicenseType & ExtendedLicenseType) != ExtendedLicenseType)
                return false;

            if (license.AssemblyList != null && license.AssemblyList.Length != 0)
            {
                var assemblyList = license.AssemblyList;

                for (int j = 0; j < assemblyList.Length; j++)
                {
                    string testString = assemblyList[j];
                    if (assemblyNames.Contains(testString))
                    {
                        return true;
                    }
                }

                return false;
            }
            return false;
        }
        return false;
    }

    internal static LicenseType GetLicenseType(System.ComponentModel.License info)
    {
        if (info != null)
        {
            // Exact type comparison, so a subclass of LicenseInfo also yields none.
            if (info.GetType() != typeof(LicenseInfo))
                return NoLicenseType;
            if (((LicenseInfo)info).IsUpdateRightExpired)
                return NoLicenseType;
            if (((LicenseInfo)info).Type == ExtendedLicenseType)
                return ExtendedLicenseType;

            return BasicLicenseType;
        }
        return NoLicenseType;
    }
}
