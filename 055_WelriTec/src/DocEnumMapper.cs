/*
 * Declares static Hashtable fields that hold lookup state shared by every use of this class, with
 * most of them grouped in pairs by subject, plus a constant suffix string and a string-resolving
 * helper.
 */
using System.Collections;

internal partial class DocEnumMapper {
    private const string UserSuffix = " (user)";

    /// <summary>
    /// Being static readonly, this field and the tables below can only be assigned in a field
    /// initializer or the static constructor, but the Hashtable contents stay mutable and are
    /// shared across all callers.
    /// </summary>
    private static readonly Hashtable LanguageIds;

    private static readonly Hashtable LanguageNames;

    private static readonly Hashtable CacheTable3;

    private static readonly Hashtable StyleTypeNames;

    private static readonly Hashtable StyleAliases;

    private static readonly Hashtable StyleIdentifiers;

    private static readonly Hashtable SubSuperScriptsByName;

    private static readonly Hashtable SubSuperScriptNames;

    private static readonly Hashtable footnotePositionByName;

    private static readonly Hashtable footnotePositionNames;

    private static readonly Hashtable fontFamilyByName;

    private static readonly Hashtable fontFamilyNames;

    private static readonly Hashtable fontPitchByName;

    private static readonly Hashtable fontPitchNames;

    private static readonly Hashtable verticalAlignmentByText;

    private static readonly Hashtable verticalAlignmentToText;

    private static readonly Hashtable baselineByText;

    private static readonly Hashtable baselineToText;

    private static readonly Hashtable PageOrientationsByName;

    private static readonly Hashtable PageOrientationNames;

    private static readonly Hashtable horizontalPositionByText;

    private static readonly Hashtable horizontalPositionToText;

    private static readonly Hashtable CacheTable23;

    private static readonly Hashtable CacheTable24;

    private static readonly Hashtable ConnectionSiteTypesByName;

    private static readonly Hashtable ConnectionSiteNamesByType;

    internal static string ResolveString(string A_0) {
        if (A_0 == "") {
            return "";
        }
        return "";
    }
}
