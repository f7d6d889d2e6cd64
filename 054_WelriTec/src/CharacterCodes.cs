/*
 * Static lookup support for text and shape values: read-only Hashtable fields, conversion helpers,
 * and a lazily built string-to-index dictionary. GetEntryByName and GetNameOf pass a key, one of
 * two opposite-direction tables and a fallback value to DictionaryHelper.uii. TranslateAlphabetKey
 * builds its dictionary on first use and stores it in the shared LookupTables.ahzj field, so every
 * later call reuses that one instance. GetCharClass needs no table: it maps a single letter
 * straight to a CharacterCode2 path command through a switch.
 */
using System.Collections;
using System.Collections.Generic;
using WelriTec;

internal partial class CharacterCodes
{
    private const string UserSuffix = " (user)";
    /// <summary>
    /// Being static readonly, these tables can be assigned only during type initialization, and
    /// after that the references never change. Hashtable keys and values are untyped objects, so
    /// anything read from them has to be cast back to the expected type by the caller.
    /// </summary>
    private static readonly Hashtable MappingTable01;
    private static readonly Hashtable MappingTable02;
    private static readonly Hashtable MappingTable03;
    private static readonly Hashtable MappingTable04;
    private static readonly Hashtable MappingTable05;
    private static readonly Hashtable MappingTable06;
    private static readonly Hashtable MappingTable07;
    private static readonly Hashtable MappingTable08;
    private static readonly Hashtable footnotePositionsByName;
    private static readonly Hashtable footnotePositionNames;
    private static readonly Hashtable fontFamilyKindsByName;
    private static readonly Hashtable fontFamilyKindNames;
    private static readonly Hashtable fontPitchesByName;
    private static readonly Hashtable fontPitchNames;
    private static readonly Hashtable MappingTable15;
    private static readonly Hashtable MappingTable16;
    private static readonly Hashtable MappingTable17;
    private static readonly Hashtable MappingTable18;
    private static readonly Hashtable MappingTable19;
    private static readonly Hashtable MappingTable20;
    private static readonly Hashtable MappingTable21;
    private static readonly Hashtable MappingTable22;
    private static readonly Hashtable MappingTable23;
    private static readonly Hashtable MappingTable24;
    /// <summary>
    /// GetEntryByName reads this table with a name as the key, while GetNameOf reads EntryToName
    /// with a ConnectionSiteType as the key, so the two tables serve as the two directions of the
    /// same lookup.
    /// </summary>
    private static readonly Hashtable NameToEntry;
    private static readonly Hashtable EntryToName;

    internal static string NormalizeText(string value)
    {
        // A null value skips every comparison and reaches the final return.
        if (value != null)
        {
            if (value == "")
            {
                return "";
            }

            if (value == "")
            {
                return "";
            }

            if (value == "")
            {
                return "";
            }

            if (value == "")
            {
                return "";
            }
        }

        return "";
    }

    internal static string TranslateAlphabetKey(string value)
    {
        // The lookup below uses this uppercased copy rather than the caller's original string.
        string upperValue = value.ToUpper();
        if (upperValue != null)
        {
            // The dictionary is built only when the shared field is still null, and after that it
            // is reused on every call.
            if (LookupTables.ahzj == null)
            {
                // The initial capacity of 36 equals the number of Add calls that follow.
                Dictionary<string, int> tempDictionary = new Dictionary<string, int>(36);
                tempDictionary.Add("_x0000_t202", 0);
                tempDictionary.Add("_x0000_t136", 1);
                tempDictionary.Add("_x0000_t137", 2);
                tempDictionary.Add("_x0000_t138", 3);
                tempDictionary.Add("_x0000_t139", 4);
                tempDictionary.Add("_x0000_t140", 5);
                tempDictionary.Add("_x0000_t141", 6);
                tempDictionary.Add("_x0000_t142", 7);
                tempDictionary.Add("_x0000_t143", 8);
                tempDictionary.Add("_x0000_t144", 9);
                tempDictionary.Add("_x0000_t145", 10);
                tempDictionary.Add("_x0000_t146", 11);
                tempDictionary.Add("_x0000_t147", 12);
                tempDictionary.Add("_x0000_t148", 13);
                tempDictionary.Add("_x0000_t149", 14);
                tempDictionary.Add("_x0000_t152", 15);
                tempDictionary.Add("_x0000_t153", 16);
                tempDictionary.Add("_x0000_t154", 17);
                tempDictionary.Add("_x0000_t158", 18);
                tempDictionary.Add("_x0000_t159", 19);
                tempDictionary.Add("_x0000_t12", 20);
                tempDictionary.Add("_x0000_t13", 21);
                tempDictionary.Add("_x0000_t158", 22);
                tempDictionary.Add("_x0000_t155", 23);
                tempDictionary.Add("_x0000_t156", 24);
                tempDictionary.Add("_x0000_t157", 25);
                tempDictionary.Add("_x0000_t144", 26);
                tempDictionary.Add("_x0000_t143", 27);
                tempDictionary.Add("_x0000_t145", 28);
                tempDictionary.Add("_x0000_t145", 29);
                tempDictionary.Add("_x0000_t142", 30);
                tempDictionary.Add("_x0000_t151", 31);
                tempDictionary.Add("_x0000_t137", 32);
                tempDictionary.Add("_x0000_t137", 33);
                tempDictionary.Add("_x0000_t136", 34);
                tempDictionary.Add("_x0000_t136", 35);
                LookupTables.ahzj = tempDictionary;
            }

            int n;
            // A key that is not in the dictionary skips the switch and falls through to the final
            // return.
            if (LookupTables.ahzj.TryGetValue(upperValue, out n))
            {
                // Every index from 0 to 35 is grouped into a single branch, so each matched key
                // gives the same result.
                switch (n)
                {
                    case 0:
                    case 1:
                    case 2:
                    case 3:
                    case 4:
                    case 5:
                    case 6:
                    case 7:
                    case 8:
                    case 9:
                    case 10:
                    case 11:
                    case 12:
                    case 13:
                    case 14:
                    case 15:
                    case 16:
                    case 17:
                    case 18:
                    case 19:
                    case 20:
                    case 21:
                    case 22:
                    case 23:
                    case 24:
                    case 25:
                    case 26:
                    case 27:
                    case 28:
                    case 29:
                    case 30:
                    case 31:
                    case 32:
                    case 33:
                    case 34:
                    case 35:
                        return "";
                }
            }
        }

        return "";
    }

    internal static WelriTec.Fields.Shape.ConnectionSiteType GetEntryByName(string name)
    {
        // If the name has no entry in NameToEntry, the fallback passed here is returned and then
        // cast to ConnectionSiteType.
        return (WelriTec.Fields.Shape.ConnectionSiteType)DictionaryHelper.uii(NameToEntry, name, ShapeVerticalAlignment.None);
    }

    internal static string GetNameOf(WelriTec.Fields.Shape.ConnectionSiteType entry)
    {
        // The result is cast to string, and an entry with no name in EntryToName gets the
        // empty-string fallback passed here.
        return (string)DictionaryHelper.uii(EntryToName, entry, "");
    }

    internal static CharacterCode2 GetCharClass(char value)
    {
        // The match is case-sensitive and uses single characters. For example, 'M' gives MoveTo,
        // while 'm', a digit or a space falls to the default branch and gives None.
        switch (value)
        {
            case 'A':
                return CharacterCode2.ArcTo;
            case 'B':
                return CharacterCode2.Arc;
            case 'C':
                return CharacterCode2.CurveTo;
            case 'F':
                return CharacterCode2.NoFill;
            case 'L':
                return CharacterCode2.LineTo;
            case 'M':
                return CharacterCode2.MoveTo;
            case 'N':
                return CharacterCode2.End;
            case 'Q':
                return CharacterCode2.QuadraticBezier;
            case 'S':
                return CharacterCode2.NoLine;
            case 'T':
                return CharacterCode2.AngleEllipseTo;
            case 'U':
                return CharacterCode2.AngleEllipse;
            case 'V':
                return CharacterCode2.ClockwiseArc;
            case 'W':
                return CharacterCode2.ClockwiseArcTo;
            case 'X':
                return CharacterCode2.EllipticalQuadrantX;
            case 'Y':
                return CharacterCode2.EllipticalQuadrantY;
            case 'Z':
                return CharacterCode2.Close;
            // None is the result for any character that is not one of the sixteen uppercase
            // letters listed above.
            default:
                return CharacterCode2.None;
        }
    }
}
