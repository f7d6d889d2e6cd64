/*
 * Decides whether a licence can be used. HasValidAssemblyLicense accepts an InternalLicense only
 * if its type carries the full-licence bit and its assembly list shares at least one entry with a
 * fixed name list. That list is built once in the static constructor, so it is filled before
 * either method runs. GetLicenseType maps a System.ComponentModel.License to the none, basic or
 * full constant.
 */
using System;
using System.Collections.Generic;
using Spire.License;
using LanvoDex.Actions;

/// <summary>
/// Checks licences of the product.
/// </summary>
internal class LicenseValidator
{
    private const LicenseType NoLicenseType = (LicenseType)0;
    private const LicenseType BasicLicenseType = (LicenseType)1;
    private const LicenseType FullLicenseType = (LicenseType)2;

    private static List<string> assemblyNames;

    static LicenseValidator()
    {
        int key = 13;
        List<string> names = new List<string>();
        names.Add(PdfNamedAction.b("", key));
        names.Add(PdfNamedAction.b("", key));
        names.Add(PdfNamedAction.b("", key));
        names.Add(PdfNamedAction.b("", key));
        names.Add(PdfNamedAction.b("", key));
        names.Add(PdfNamedAction.b("", key));
        names.Add(PdfNamedAction.b("", key));
        names.Add(PdfNamedAction.b("", key));
        names.Add(PdfNamedAction.b("", key));
        names.Add(PdfNamedAction.b("", key));
        names.Add(PdfNamedAction.b("", key));
        assemblyNames = names;
    }

    public LicenseValidator()
    {
    }

    /// <summary>
    /// Determines whether the licence covers one of the known assemblies.
    /// </summary>
    internal static bool HasValidAssemblyLicense(InternalLicense license)
    {
        if (license == null)
        {
            return false;
        }
        // This is a bitwise test, so the type only has to contain bit 2: a type value of 3 passes,
        // while 1 fails.
        if ((license.LicenseType & FullLicenseType) != FullLicenseType)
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
            // The loop returns on the first match, so duplicate or unknown names elsewhere in the
            // list do not change the result.
            if (assemblyNames.Contains(assemblies[i]))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Gets the type of the given licence.
    /// </summary>
    internal static LicenseType GetLicenseType(System.ComponentModel.License license)
    {
        // The exact type comparison means a subclass of LicenseInfo is treated the same as having
        // no licence.
        if (license == null || license.GetType() != typeof(LicenseInfo))
        {
            return NoLicenseType;
        }
        LicenseInfo info = (LicenseInfo)license;
        // An expired update right gives no licence, whatever the type is.
        if (info.IsUpdateRightExpired)
        {
            return NoLicenseType;
        }
        if (info.Type == FullLicenseType)
        {
            return FullLicenseType;
        }
        // Any LicenseInfo whose Type is not exactly 2, including 0, is reported as basic.
        return BasicLicenseType;
    }
}
