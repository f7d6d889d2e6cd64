/*
 * Decides whether license objects qualify and separately stores three strings in a plain holder.
 * LicenseChecker builds a fixed list of assembly names once in its static constructor;
 * IsValidLicense accepts a non-null license only if it carries the Pro flag and names at least one
 * assembly from that list. GetLicenseType maps a System.ComponentModel.License to Evaluation, Pro
 * or Standard. VbaDataEntry does not interact with the checker and validates nothing.
 */
using System.Collections.Generic;

internal class LicenseChecker {
    // Fields
    private static System.Collections.Generic.List<string> assemblyNames;

    // Methods
    static LicenseChecker()
    {
        // The list is built once, before the class is first used, and is shared by every
        // IsValidLicense call.
        System.Collections.Generic.List<string> list = new List<string>();
        list.Add(WelriTec.BookmarkStart.b("侂䙆䉈䄊䅌䕎䱐偒䙔", 7));
        list.Add(WelriTec.BookmarkStart.b("侂䙆䉈䄊䅌䕎䱐剒䕔堖乘", 7));
        list.Add(WelriTec.BookmarkStart.b("匂䥆䐈䱊䡌䉎娐䑒", 7));
        list.Add(WelriTec.BookmarkStart.b("侂䙆䉈䄊䅌䕎䱐偒䙔䱖䱘䭚䁜䍞䉠", 7));
        assemblyNames = list;
    }

    internal static bool IsValidLicense(Spire.License.InternalLicense license)
    {
        if (ReferenceEquals(license, null))
        {
            return false;
        }
        // This is a mask test, so a type value that combines Pro with other flags still passes.
        if ((license.LicenseType & Spire.License.LicenseType.Pro) != Spire.License.LicenseType.Pro)
        {
            return false;
        }
        if (license.AssemblyList == null || license.AssemblyList.Length == 0)
        {
            return false;
        }
        // Returns true at the first match; List.Contains compares strings exactly, so case
        // differences fail.
        foreach (string name in license.AssemblyList)
        {
            if (assemblyNames.Contains(name))
            {
                return true;
            }
        }
        return false;
    }

    internal static Spire.License.LicenseType GetLicenseType(System.ComponentModel.License license)
    {
        // The exact type comparison means a subclass of LicenseInfo is also reported as
        // Evaluation.
        if (license == null || license.GetType() != typeof(Spire.License.LicenseInfo))
        {
            return Spire.License.LicenseType.Evaluation;
        }
        Spire.License.LicenseInfo info = (Spire.License.LicenseInfo)license;
        // Expired update rights take precedence over the stored type, so even a Pro license yields
        // Evaluation.
        if (info.IsUpdateRightExpired)
        {
            return Spire.License.LicenseType.Evaluation;
        }
        if (info.Type == Spire.License.LicenseType.Pro)
        {
            return Spire.License.LicenseType.Pro;
        }
        return Spire.License.LicenseType.Standard;
    }
}

internal partial class VbaDataEntry {
    // Fields
    private string primaryText;
    private string secondaryText;
    private string tertiaryText;

    // Methods
    internal VbaDataEntry()
    {
    }

    internal string PrimaryText
    {
        get
        {
            return this.primaryText;
        }
        set
        {
            this.primaryText = value;
        }
    }

    internal string SecondaryText
    {
        get
        {
            return this.secondaryText;
        }
        set
        {
            this.secondaryText = value;
        }
    }

    internal string TertiaryText
    {
        get
        {
            return this.tertiaryText;
        }
        set
        {
            this.tertiaryText = value;
        }
    }
}
