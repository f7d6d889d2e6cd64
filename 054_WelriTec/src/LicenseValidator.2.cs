/*
 * Static license checks. CheckAssemblies reports whether an evaluation license lists one of two
 * fixed names, and GetLicenseType maps a license object to Standard, Evaluation or Java.
 */
using System;
using System.Collections.Generic;
using Spire.License;
using Spire.CompoundFile.Doc;

internal class LicenseValidator
{
    private static List<string> formNames;

    /// <summary>
    /// formNames is filled once here, before either method can run.
    /// </summary>
    static LicenseValidator()
    {
        List<string> list = new List<string>();
        list.Add(ClipboardData.b("", 3));
        list.Add(ClipboardData.b("", 3));
        formNames = list;
    }

    internal static bool CheckAssemblies(InternalLicense license)
    {
        // A null license, a missing Evaluation flag, or a null or empty AssemblyList each give
        // false.
        if (license == null) return false;
        // Only the Evaluation bit is tested, so other flags may also be set.
        if ((license.LicenseType & LicenseType.Evaluation) != LicenseType.Evaluation) return false;
        if (license.AssemblyList == null) return false;
        if (license.AssemblyList.Length == 0) return false;

        string[] assemblyList = license.AssemblyList;
        for (int i = 0; i < assemblyList.Length; i++)
        {
            string formName = assemblyList[i];
            // Returns true on the first name found in formNames, which List.Contains matches by
            // exact string equality.
            if (formNames.Contains(formName))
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
            return LicenseType.Standard;
        }

        // Exact type check, so a subclass of LicenseInfo also yields Standard.
        if (license.GetType() != typeof(LicenseInfo))
        {
            return LicenseType.Standard;
        }

        if ((license as LicenseInfo).IsUpdateRightExpired)
        {
            return LicenseType.Standard;
        }

        if ((license as LicenseInfo).Type == LicenseType.Evaluation)
        {
            return LicenseType.Evaluation;
        }

        // Reached only for a LicenseInfo whose update right is not expired and whose Type is not
        // Evaluation.
        return LicenseType.Java;
    }
}
