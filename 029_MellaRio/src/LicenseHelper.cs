/*
 * Checks license objects: the static constructor builds the list of accepted assembly names once,
 * ValidateAssemblyList tests a license's assembly list against it, and GetLicenseType reduces a
 * license to type 2 or type 1.
 */
using System;
using System.Collections.Generic;
using Spire.License;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

internal abstract class LicenseHelper
{
    static LicenseHelper()
    {
        List<string> names = new List<string>();
        names.Add(CellsColor.b("w%9\b)3;<Ӫoྨ랪헟順햦쫤5똍ⅼԡ,5똌⅝️©Число строк", 7));
        assemblyNames = names;
    }

    internal static bool initialized = true;
    internal static string licenseKey = string.Empty;
    internal static string licenseName = string.Empty;
    static System.Collections.Generic.List<string> assemblyNames = null;

    /// <summary>
    /// Returns false for a null license, a type without bit 2 set, or a null or empty assembly
    /// list; otherwise it returns true as soon as any listed name is in assemblyNames. Example:
    /// type 3 has bit 2 and passes that test, type 1 does not.
    /// </summary>
    internal static bool ValidateAssemblyList(InternalLicense license)
    {
        if ((object)license == null)
        {
            return false;
        }
        if (((int)(license.LicenseType) & 2) != 2)
        {
            return false;
        }
        if (license.AssemblyList == null || license.AssemblyList.Length == 0)
        {
            return false;
        }
        string[] assemblyList = license.AssemblyList;
        for (int i = 0; i < assemblyList.Length; i++)
        {
            string value = assemblyList[i];
            if (assemblyNames.Contains(value))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Yields type 2 only for an object whose exact runtime type is LicenseInfo, whose update right
    /// has not expired and whose Type is 2; subclasses and every other case give type 1.
    /// </summary>
    internal static LicenseType GetLicenseType(System.ComponentModel.License license)
    {
        if (license == null || license.GetType() != typeof(LicenseInfo))
        {
            return (LicenseType)1;
        }
        LicenseInfo info = (LicenseInfo)(object)license;
        if (info.IsUpdateRightExpired)
        {
            return (LicenseType)1;
        }
        return (info.Type == (LicenseType)2) ? (LicenseType)2 : (LicenseType)1;
    }
}
