using System;
using System.Collections.Generic;
using System.Globalization;

internal partial class CellTokenMapper
{
    /// <summary>
    /// Maps a property name to an UnderlineStyle by looking it up in a cached name-to-index map and
    /// switching on the index. Lookup is case-sensitive because the dictionary uses the default
    /// string comparer, so "maxRowCount" falls through to the Single default. Example:
    /// "RepeatRowEnd" is index 8 and returns Dash.
    /// </summary>
    internal static UnderlineStyle ResolveResultCode(string name)
    {
        // A null name returns Single without touching the map, since TryGetValue would throw
        // ArgumentNullException on a null key.
        if (name == null)
        {
            return UnderlineStyle.Single;
        }

        // The map is built only on the first call that finds the static field null; later calls
        // reuse the stored dictionary. Each key is distinct, so none of the Add calls throws for a
        // duplicate.
        if (FunctionTable.azpy == null)
        {
            // The capacity of 17 matches the seventeen entries added below. The indices 0 to 16
            // are only the switch labels, not UnderlineStyle values.
            Dictionary<string, int> map = new Dictionary<string, int>(17);
            map.Add(@"MaxRowCount", 0);
            map.Add(@"MinRowCount", 1);
            map.Add(@"MaxColumnCount", 2);
            map.Add(@"MinColumnCount", 3);
            map.Add(@"ColumnOrientation", 4);
            map.Add(@"RepeatColumnBegin", 5);
            map.Add(@"RepeatColumnEnd", 6);
            map.Add(@"RepeatRowBegin", 7);
            map.Add(@"RepeatRowEnd", 8);
            map.Add(@"SiblingTrackColumn", 9);
            map.Add(@"SiblingTrackRow", 10);
            map.Add(@"RepeatType", 11);
            map.Add(@"FieldType", 12);
            map.Add(@"Name", 13);
            map.Add(@"Ignore", 14);
            map.Add(@"IsVertical", 15);
            map.Add(@"Keep", 16);
            FunctionTable.azpy = map;
        }

        int index;
        // A name missing from the map skips the switch and gets the Single default at the end.
        if (FunctionTable.azpy.TryGetValue(name, out index))
        {
            // Every index the map can produce has a case, so a found name always returns here.
            // Index 2 ("MaxColumnCount") also yields Single, so a Single result does not show
            // whether the name was known.
            switch (index)
            {
                case 0:
                    return UnderlineStyle.None;
                case 1:
                    return UnderlineStyle.Double;
                case 2:
                    return UnderlineStyle.Single;
                case 3:
                    return UnderlineStyle.DotDotDash;
                case 4:
                    return UnderlineStyle.DotDash;
                case 5:
                    return UnderlineStyle.DashDotHeavy;
                case 6:
                    return UnderlineStyle.Words;
                case 7:
                    return UnderlineStyle.DottedHeavy;
                case 8:
                    return UnderlineStyle.Dash;
                case 9:
                    return UnderlineStyle.DashedHeavy;
                case 10:
                    return UnderlineStyle.DashLong;
                case 11:
                    return UnderlineStyle.Dotted;
                case 12:
                    return UnderlineStyle.DashLongHeavy;
                case 13:
                    return UnderlineStyle.Thick;
                case 14:
                    return UnderlineStyle.DashDotDotHeavy;
                case 15:
                    return UnderlineStyle.WavyHeavy;
                case 16:
                    return UnderlineStyle.Wave;
            }
        }
        // Reached only for names that are not in the map.
        return UnderlineStyle.Single;
    }
    /// <summary>
    /// Turns a record-type number into a label. Only 0 gives "NotOverRecords"; 1 to 58, negative
    /// values and values above 58 all give "OverRecords".
    /// </summary>
    internal static string ToRecordLabel(int recordType)
    {
        switch (recordType)
        {
            // This is the one case whose result differs from the fallback.
            case 0:
                return @"NotOverRecords";
            case 1:
                return @"OverRecords";
            case 2:
                return @"OverRecords";
            case 3:
                return @"OverRecords";
            case 4:
                return @"OverRecords";
            case 5:
                return @"OverRecords";
            case 6:
                return @"OverRecords";
            case 7:
                return @"OverRecords";
            case 8:
                return @"OverRecords";
            case 9:
                return @"OverRecords";
            case 10:
                return @"OverRecords";
            case 11:
                return @"OverRecords";
            case 12:
                return @"OverRecords";
            case 13:
                return @"OverRecords";
            case 14:
                return @"OverRecords";
            case 15:
                return @"OverRecords";
            case 16:
                return @"OverRecords";
            case 17:
                return @"OverRecords";
            case 18:
                return @"OverRecords";
            case 19:
                return @"OverRecords";
            case 20:
                return @"OverRecords";
            case 21:
                return @"OverRecords";
            case 22:
                return @"OverRecords";
            case 23:
                return @"OverRecords";
            case 24:
                return @"OverRecords";
            case 25:
                return @"OverRecords";
            case 26:
                return @"OverRecords";
            case 27:
                return @"OverRecords";
            case 28:
                return @"OverRecords";
            case 29:
                return @"OverRecords";
            case 30:
                return @"OverRecords";
            case 31:
                return @"OverRecords";
            case 32:
                return @"OverRecords";
            case 33:
                return @"OverRecords";
            case 34:
                return @"OverRecords";
            case 35:
                return @"OverRecords";
            case 36:
                return @"OverRecords";
            case 37:
                return @"OverRecords";
            case 38:
                return @"OverRecords";
            case 39:
                return @"OverRecords";
            case 40:
                return @"OverRecords";
            case 41:
                return @"OverRecords";
            case 42:
                return @"OverRecords";
            case 43:
                return @"OverRecords";
            case 44:
                return @"OverRecords";
            case 45:
                return @"OverRecords";
            case 46:
                return @"OverRecords";
            case 47:
                return @"OverRecords";
            case 48:
                return @"OverRecords";
            case 49:
                return @"OverRecords";
            case 50:
                return @"OverRecords";
            case 51:
                return @"OverRecords";
            case 52:
                return @"OverRecords";
            case 53:
                return @"OverRecords";
            case 54:
                return @"OverRecords";
            case 55:
                return @"OverRecords";
            case 56:
                return @"OverRecords";
            case 57:
                return @"OverRecords";
            case 58:
                return @"OverRecords";
        }
        // Any value outside 0 to 58, such as -1 or 59, ends here with the same label as cases 1 to
        // 58.
        return @"OverRecords";
    }
    /// <summary>
    /// Formats with the invariant culture so output does not depend on the thread's current
    /// culture. For example, 1.5 becomes "1.5" even where the local decimal separator is a comma.
    /// The overloads below follow the same rule for int, uint, float, short and byte.
    /// </summary>
    internal static string ToInvariantString(double value)
    {
        return value.ToString(CultureInfo.InvariantCulture);
    }
    internal static string ToInvariantString(int value)
    {
        return value.ToString(CultureInfo.InvariantCulture);
    }
    internal static string ToInvariantString(uint value)
    {
        return value.ToString(CultureInfo.InvariantCulture);
    }
    internal static string ToInvariantString(float value)
    {
        return value.ToString(CultureInfo.InvariantCulture);
    }
    internal static string ToInvariantString(short value)
    {
        return value.ToString(CultureInfo.InvariantCulture);
    }
    internal static string ToInvariantString(byte value)
    {
        return value.ToString(CultureInfo.InvariantCulture);
    }
    /// <summary>
    /// Parses text with the invariant culture, so it reads the strings the ToInvariantString
    /// overloads write. Double.Parse throws ArgumentNullException on null and FormatException on
    /// text that is not a number.
    /// </summary>
    internal static double ParseDouble(string text)
    {
        return Double.Parse(text, CultureInfo.InvariantCulture);
    }
    /// <summary>
    /// Int32.Parse throws OverflowException when the value lies outside the int range. The same
    /// holds for ParseInt16 with the short range.
    /// </summary>
    internal static int ParseInt32(string text)
    {
        return Int32.Parse(text, CultureInfo.InvariantCulture);
    }
    /// <summary>
    /// Negative text such as "-1" throws OverflowException, because uint cannot hold it.
    /// </summary>
    internal static uint ParseUInt32(string text)
    {
        return UInt32.Parse(text, CultureInfo.InvariantCulture);
    }
    internal static short ParseInt16(string text)
    {
        return Int16.Parse(text, CultureInfo.InvariantCulture);
    }
    /// <summary>
    /// Reports whether a name is one of eighteen fixed entries, using a lazily built map like the
    /// one in ResolveResultCode. Example: "FreezePanes" is index 5 and returns true, while
    /// "freezepanes" returns false because matching is case-sensitive.
    /// </summary>
    internal static bool IsKnownName(string name)
    {
        // A null name returns false before the lookup, which would otherwise throw.
        if (name == null)
        {
            return false;
        }

        // The map is created once, when the static field is still null, and is then kept for later
        // calls. Its capacity of 18 equals the number of entries.
        if (FunctionTable.azpz == null)
        {
            Dictionary<string, int> map = new Dictionary<string, int>(18);
            map.Add(@"IsPseudoNumber", 0);
            map.Add(@"PublicData", 1);
            map.Add(@"A1Mode", 2);
            map.Add(@"ShowHeader", 3);
            map.Add(@"ShowGroupLevels", 4);
            map.Add(@"FreezePanes", 5);
            map.Add(@"UseDevMode", 6);
            map.Add(@"CenterHorizontally", 7);
            map.Add(@"CenterVertically", 8);
            map.Add(@"PageSetupRelCenter", 9);
            map.Add(@"FitToWidth", 10);
            map.Add(@"FitToHeight", 11);
            map.Add(@"HasAttachment", 12);
            map.Add(@"ShowLabel", 13);
            map.Add(@"Visible", 14);
            map.Add(@"IsVisible", 15);
            map.Add(@"PreserveName", 16);
            map.Add(@"IsColumnOrientation", 17);
            FunctionTable.azpz = map;
        }

        int index;
        if (FunctionTable.azpz.TryGetValue(name, out index))
        {
            // All eighteen indices share one case, so any name found in the map returns true.
            switch (index)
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
                    return true;
            }
        }
        // Only names absent from the map reach this line.
        return false;
    }
}
