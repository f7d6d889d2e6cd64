/*
 * Converts between enum values and their text forms in both directions, using one Parse and one
 * Format method per enum. Most Parse methods build a name-to-index Dictionary on their first
 * non-null call, cache it in a static LookupTables field, and switch on the index to choose the
 * value. Every Parse method returns a fixed fallback for unknown input, and ParseSearchOptions,
 * ParseErrorCode and ParseVisibility do the same for null. The Category2 pair instead reads two
 * Hashtables filled once by the static constructor. In most Format methods the escape flag picks
 * between two spellings of a value.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal class EnumConverter
{
    #region Fields

    /// <summary>
    /// Read only through CollectionUtil.uhi in ParseCategory, with Category2.Unknown passed as the
    /// fallback argument.
    /// </summary>
    private static readonly Hashtable categoryByName;
    /// <summary>
    /// Read only through CollectionUtil.uhi in FormatCategory, with an empty string passed as the
    /// fallback argument.
    /// </summary>
    private static readonly Hashtable nameByCategory;

    #endregion

    #region Constructors

    static EnumConverter()
    {
        categoryByName = new Hashtable();
        nameByCategory = new Hashtable();
        // Position in this array gives the Category2 value, so the order of entries must follow
        // the enum's numbering.
        string[] names = new string[]
        {
            "", "", "", "", "", "",
            "", "", "", "", "", "",
            "", "", "", "", "", "",
            "", "", "", "", "", "",
            "", "", "", "", "", ""
        };
        // Pairs are interleaved, name at even slots and value at odd slots, so i = 2 fills
        // values[4] with names[2] and values[5] with (Category2)2.
        object[] values = new object[names.Length * 2];
        for (int i = 0; i < names.Length; i++)
        {
            values[2 * i] = names[i];
            values[2 * i + 1] = (Category2)i;
        }
        CollectionUtil.uhh(values, categoryByName, nameByCategory);
    }

    /// <summary>
    /// Private and empty, so no instances can be made.
    /// </summary>
    private EnumConverter()
    {
    }

    #endregion

    #region Methods

    /// <summary>
    /// This method converts the text to equavalent value
    /// </summary>
    /// <param name="name">Name of the string</param>
    internal static WelriTec.ProtectionType ParseSearchOptions(string name)
    {
        if (name != null)
        {
            // The table is built on the first non-null call and kept for later calls. A null name
            // skips this and falls straight to the default.
            if (LookupTables.ahqb == null)
            {
                // Capacity 8 matches the eight entries added below.
                Dictionary<string, int> d = new Dictionary<string, int>(8);
                d.Add(string.Intern("None"), 0);
                d.Add(string.Intern("AllowOnlyRevisions"), 1);
                d.Add(string.Intern("AllowOnlyComments"), 2);
                d.Add(string.Intern("AllowOnlyFormFields"), 3);
                d.Add(string.Intern("AllowOnlyReading"), 4);
                d.Add(string.Intern("AllowOnlyDrawingsAndShapes"), 5);
                d.Add(string.Intern("Forms"), 6);
                d.Add(string.Intern("AllowOnlyCommentsInTrackedChanges"), 7);
                LookupTables.ahqb = d;
            }
            int val;
            if (LookupTables.ahqb.TryGetValue(name, out val))
            {
                // Two names lead to the same value in two places: index 4 or 5 gives
                // AllowOnlyReading, and index 6 or 7 gives SearchOptions.Forms.
                switch (val)
                {
                    case 0:
                        return WelriTec.ProtectionType.NoProtection;

                    case 1:
                        return WelriTec.ProtectionType.AllowOnlyRevisions;

                    case 2:
                        return WelriTec.ProtectionType.AllowOnlyComments;

                    case 3:
                        return WelriTec.ProtectionType.AllowOnlyFormFields;

                    case 4:
                        return WelriTec.ProtectionType.AllowOnlyReading;

                    case 5:
                        return WelriTec.ProtectionType.AllowOnlyReading;
                    case 6:
                        return SearchOptions.Forms;
                    case 7:
                        return SearchOptions.Forms;
                }
            }
        }
        // Reached for null input, for a name not in the table, and for any index the switch does
        // not handle.
        return WelriTec.ProtectionType.AllowOnlyReading;
    }

    internal static string FormatSearchOptions(WelriTec.ProtectionType value, bool escape)
    {
        // With escape set, the two values that have two names are written in their second
        // spelling. For example, AllowOnlyReading becomes "AllowOnlyDrawingsAndShapes", and
        // ParseSearchOptions maps that back to AllowOnlyReading.
        switch (value)
        {
            case WelriTec.ProtectionType.AllowOnlyReading:
                return escape ? "AllowOnlyDrawingsAndShapes" : "AllowOnlyReading";

            case SearchOptions.Forms:
                return escape ? "AllowOnlyCommentsInTrackedChanges" : "Forms";

            case WelriTec.ProtectionType.AllowOnlyComments:
                return "AllowOnlyComments";

            case WelriTec.ProtectionType.NoProtection:
                return "None";

            case WelriTec.ProtectionType.AllowOnlyRevisions:
                return "AllowOnlyRevisions";

            case WelriTec.ProtectionType.AllowOnlyFormFields:
                return "AllowOnlyFormFields";
            default:
                throw new InvalidOperationException("Value not valid.");
        }
    }

    /// <summary>
    /// This method converts text to the result kind
    /// </summary>
    /// <param name="name">Name of the string</param>
    internal static ResultKind ParseResultKind(string name)
    {
        // The string == operator is an exact, case-sensitive match, so "column" or null fall
        // through to Default.
        if (name == "Column")
        {
            return ResultKind.Column;
        }
        if (name == "Paginated")
        {
            return ResultKind.Paginated;
        }
        if (name == "PaginatedNone")
        {
            return ResultKind.PaginatedNone;
        }
        return ResultKind.Default;
    }

    internal static string FormatResultKind(ResultKind layout, bool escape)
    {
        // Default and any unlisted value format as an empty string, and ParseResultKind turns that
        // empty string back into Default.
        switch (layout)
        {
            case ResultKind.Column:
                return "Column";
            case ResultKind.Paginated:
                return "Paginated";
            case ResultKind.PaginatedNone:
                return "PaginatedNone";
            default:
                return "";
        }
    }

    internal static ErrorCode ParseErrorCode(string name)
    {
        if (name != null)
        {
            // Built once and cached in the same way as the table in ParseSearchOptions.
            if (LookupTables.ahqc == null)
            {
                Dictionary<string, int> d = new Dictionary<string, int>(12);
                d.Add("", 0);
                d.Add("", 1);
                d.Add("", 2);
                d.Add("", 3);
                d.Add("", 4);
                d.Add("", 5);
                d.Add("", 6);
                d.Add("", 7);
                d.Add("", 8);
                d.Add("", 9);
                d.Add("", 10);
                d.Add("", 11);
                LookupTables.ahqc = d;
            }
            int val;
            if (LookupTables.ahqc.TryGetValue(name, out val))
            {
                // Indexes come in pairs, so each ErrorCode accepts two names. Both names in a pair
                // give the same value.
                switch (val)
                {
                    case 0:
                    case 1:
                        return ErrorCode.Minor;
                    case 2:
                    case 3:
                        return ErrorCode.Unknown;
                    case 4:
                    case 5:
                        return ErrorCode.Fatal;
                    case 6:
                    case 7:
                        return ErrorCode.Critical;
                    case 8:
                    case 9:
                        return ErrorCode.Major;
                    case 10:
                    case 11:
                        return ErrorCode.None;
                }
            }
        }
        // Invalid is produced only by this fallback. FormatErrorCode has no case for it and
        // throws.
        return ErrorCode.Invalid;
    }

    internal static string FormatErrorCode(ErrorCode value, bool escape)
    {
        // The escape flag picks which of the two names is written for each code.
        switch (value)
        {
            case ErrorCode.None:
                return escape ? "" : "";
            case ErrorCode.Minor:
                return escape ? "" : "";
            case ErrorCode.Major:
                return escape ? "" : "";
            case ErrorCode.Critical:
                return escape ? "" : "";
            case ErrorCode.Fatal:
                return escape ? "" : "";
            case ErrorCode.Unknown:
                return escape ? "" : "";
            default:
                throw new InvalidOperationException("Value not valid.");
        }
    }

    internal static MergeMode ParseMode(string name, bool escape)
    {
        if (name != null)
        {
            if (LookupTables.ahqd == null)
            {
                Dictionary<string, int> d = new Dictionary<string, int>(9);
                d.Add("", 0);
                d.Add("", 1);
                d.Add("", 2);
                d.Add("", 3);
                d.Add("", 4);
                d.Add("", 5);
                d.Add("", 6);
                d.Add("", 7);
                d.Add("", 8);
                LookupTables.ahqd = d;
            }
            int val;
            // A name in the table is mapped to one of the nine named modes. Any other name goes to
            // the numeric parse below.
            if (LookupTables.ahqd.TryGetValue(name, out val))
            {
                switch (val)
                {
                    case 0:
                        return MergeMode.Prepend;
                    case 1:
                        return MergeMode.Append;
                    case 2:
                        return MergeMode.Replace;
                    case 3:
                        return MergeMode.Insert;
                    case 4:
                        return MergeMode.Overwrite;
                    case 5:
                        return MergeMode.Keep;
                    case 6:
                        return MergeMode.Skip;
                    case 7:
                        return MergeMode.Merge;
                    case 8:
                        return MergeMode.Default;
                }
            }
        }
        // int.MinValue is the sentinel for text that is not an integer. Null also reaches this
        // line, because the table lookup was skipped.
        int number = ValueConverter2.ParseIntegerOrMin(name);
        if (number == int.MinValue)
        {
            return MergeMode.None;
        }
        // Any parsed integer is cast without a range check, so "42" becomes (MergeMode)42 even if
        // no member has that number.
        return (MergeMode)number;
    }

    internal static string FormatMode(MergeMode value, bool escape)
    {
        if (value == MergeMode.None)
        {
            return "";
        }
        // Without escape, the value is written as its underlying integer, for example (MergeMode)3
        // becomes "3". ParseMode reads that back through its numeric fallback if "3" is not a key
        // in its table.
        if (!escape)
        {
            int number = (int)value;
            return number.ToString();
        }
        switch (value)
        {
            case MergeMode.Default:
                return "";
            case MergeMode.Append:
                return "";
            case MergeMode.Prepend:
                return "";
            case MergeMode.Replace:
                return "";
            case MergeMode.Insert:
                return "";
            case MergeMode.Merge:
                return "";
            case MergeMode.Overwrite:
                return "";
            case MergeMode.Keep:
                return "";
            case MergeMode.Skip:
                return "";
            default:
                return "";
        }
    }

    internal static FormatVersion ParseVisibility(string name)
    {
        if (name != null)
        {
            if (LookupTables.ahqe == null)
            {
                Dictionary<string, int> d = new Dictionary<string, int>(7);
                d.Add("", 0);
                d.Add("", 1);
                d.Add("", 2);
                d.Add("", 3);
                d.Add("", 4);
                d.Add("", 5);
                d.Add("", 6);
                LookupTables.ahqe = d;
            }
            int val;
            if (LookupTables.ahqe.TryGetValue(name, out val))
            {
                // Only indexes 0 and 1 give Legacy. Any other matched index, any unknown name, and
                // null all give Current.
                switch (val)
                {
                    case 0:
                    case 1:
                        return FormatVersion.Legacy;
                }
            }
        }
        return FormatVersion.Current;
    }

    internal static string FormatVisibility(FormatVersion value, bool escape)
    {
        // Only Legacy has two spellings chosen by escape. Every other value formats to one fixed
        // string.
        if (value == FormatVersion.Legacy)
        {
            return escape ? "" : "";
        }
        return "";
    }

    internal static Category2 ParseCategory(string name)
    {
        // Names missing from categoryByName resolve to Category2.Unknown, the fallback argument.
        return (Category2)CollectionUtil.uhi(categoryByName, name, Category2.Unknown);
    }

    internal static string FormatCategory(Category2 value)
    {
        // Values missing from nameByCategory resolve to the empty-string fallback.
        return (string)CollectionUtil.uhi(nameByCategory, value, "");
    }

    #endregion
}
