/*
 * Converts between enum values of the spreadsheet and chart model and the short text or integer
 * codes that stand for them, in both directions. Each parser matches exact, case-sensitive
 * strings. The enum parsers other than the data-bar one throw CriteriaException with status 6 on
 * null or unknown input, while the data-bar parser falls back to automatic. Two parsers build
 * their string-to-index dictionaries on first use in shared LookupTables fields and reuse them on
 * later calls. Format methods return null for values they have no text for.
 */
using System;

internal partial class EnumTextConverter2 {
    /// <summary>
    /// Only "1" and "2" select a specific position; null, an empty string or any other text falls
    /// through to automatic instead of raising an error.
    /// </summary>
    internal static MellaRio.Core.Spreadsheet.ConditionalFormatting.DataBarAxisPosition ParseDataBarAxisPosition(string value) {
        if (value == null)
            return MellaRio.Core.Spreadsheet.ConditionalFormatting.DataBarAxisPosition.DataBarAxisAutomatic;
        if (value == "1")
            return MellaRio.Core.Spreadsheet.ConditionalFormatting.DataBarAxisPosition.DataBarAxisNone;
        if (value == "2")
            return MellaRio.Core.Spreadsheet.ConditionalFormatting.DataBarAxisPosition.DataBarAxisMidpoint;
        return MellaRio.Core.Spreadsheet.ConditionalFormatting.DataBarAxisPosition.DataBarAxisAutomatic;
    }

    /// <summary>
    /// Automatic and any unlisted value produce null, which ParseDataBarAxisPosition turns back
    /// into automatic through its null case.
    /// </summary>
    internal static string FormatDataBarAxisPosition(MellaRio.Core.Spreadsheet.ConditionalFormatting.DataBarAxisPosition position) {
        switch (position) {
            case MellaRio.Core.Spreadsheet.ConditionalFormatting.DataBarAxisPosition.DataBarAxisMidpoint:
                return "2";
            case MellaRio.Core.Spreadsheet.ConditionalFormatting.DataBarAxisPosition.DataBarAxisNone:
                return "1";
        }
        return null;
    }

    internal static ValueKind3 ParseComparisonOperator(string value) {
        // The table is created only when the shared field is still null, so later calls reuse the
        // same dictionary; each key maps to the index of the same number.
        if (LookupTables.LookupTable166 == null) {
            System.Collections.Generic.Dictionary<string, int> table = new System.Collections.Generic.Dictionary<string, int>(8);
            table.Add("0", 0);
            table.Add("1", 1);
            table.Add("2", 2);
            table.Add("3", 3);
            table.Add("4", 4);
            table.Add("5", 5);
            table.Add("6", 6);
            table.Add("7", 7);
            LookupTables.LookupTable166 = table;
        }
        int index;
        // Null is tested first because Dictionary.TryGetValue throws on a null key; a null value
        // therefore reaches the exception below rather than an ArgumentNullException.
        if (value != null && LookupTables.LookupTable166.TryGetValue(value, out index)) {
            // Each index maps to the ValueKind3 value with the same number, for example "5" gives
            // 5.
            switch (index) {
                case 0: return 0;
                case 1: return (ValueKind3)1;
                case 2: return (ValueKind3)2;
                case 3: return (ValueKind3)3;
                case 4: return (ValueKind3)4;
                case 5: return (ValueKind3)5;
                case 6: return (ValueKind3)6;
                case 7: return (ValueKind3)7;
            }
        }
        // Reached for null, for text outside "0" to "7", and for a differently written number such
        // as "07".
        throw new CriteriaException((StatusCode)6, "194");
    }

    /// <summary>
    /// Writes the enum's numeric value as a single digit, so 4 becomes "4"; values outside 0 to 9
    /// give null.
    /// </summary>
    internal static string FormatNumberFormatKind(ValueKind2 kind) {
        switch (kind) {
            case 0: return "0";
            case (ValueKind2)1: return "1";
            case (ValueKind2)2: return "2";
            case (ValueKind2)3: return "3";
            case (ValueKind2)4: return "4";
            case (ValueKind2)5: return "5";
            case (ValueKind2)6: return "6";
            case (ValueKind2)7: return "7";
            case (ValueKind2)8: return "8";
            case (ValueKind2)9: return "9";
        }
        return null;
    }

    internal static ValueKind2 ParseNumberFormatKind(string value) {
        // Built once and cached in LookupTables.LookupTable167, like the comparison table above.
        if (LookupTables.LookupTable167 == null) {
            System.Collections.Generic.Dictionary<string, int> table = new System.Collections.Generic.Dictionary<string, int>(10);
            table.Add("0", 0);
            table.Add("1", 1);
            table.Add("2", 2);
            table.Add("3", 3);
            table.Add("4", 4);
            table.Add("5", 5);
            table.Add("6", 6);
            table.Add("7", 7);
            table.Add("8", 8);
            table.Add("9", 9);
            LookupTables.LookupTable167 = table;
        }
        int index;
        if (value != null && LookupTables.LookupTable167.TryGetValue(value, out index)) {
            // Unlike FormatNumberFormatKind, this is not a digit-for-value mapping: indices 0 to 7
            // are reordered, so "0" gives 4 and "4" gives 1, while only "8" and "9" map to their
            // own numbers.
            switch (index) {
                case 0: return (ValueKind2)4;
                case 1: return (ValueKind2)6;
                case 2: return 0;
                case 3: return (ValueKind2)5;
                case 4: return (ValueKind2)1;
                case 5: return (ValueKind2)7;
                case 6: return (ValueKind2)2;
                case 7: return (ValueKind2)3;
                case 8: return (ValueKind2)8;
                case 9: return (ValueKind2)9;
            }
        }
        // Null or any text outside "0" to "9" throws with code "178".
        throw new CriteriaException((StatusCode)6, "178");
    }

    /// <summary>
    /// Sorts the kinds into three groups: 0 to 7, 17 and 19 give 3; 8 to 12 give 4; 13 to 16 and 18
    /// give 5. Any other value keeps the initial 0.
    /// </summary>
    internal static int GetFillPatternIndex(BorderKind kind) {
        int result = 0;
        switch (kind) {
            case 0:
            case (BorderKind)1:
            case (BorderKind)2:
            case (BorderKind)3:
            case (BorderKind)4:
            case (BorderKind)5:
            case (BorderKind)6:
            case (BorderKind)7:
            case (BorderKind)17:
            case (BorderKind)19:
                result = 3;
                break;
            case (BorderKind)8:
            case (BorderKind)9:
            case (BorderKind)10:
            case (BorderKind)11:
            case (BorderKind)12:
                result = 4;
                break;
            case (BorderKind)13:
            case (BorderKind)14:
            case (BorderKind)15:
            case (BorderKind)16:
            case (BorderKind)18:
                result = 5;
                break;
        }
        return result;
    }

    /// <summary>
    /// Returns -1 for null, empty text, text that does not end in a digit, or any exception thrown
    /// while parsing. For "Sheet12" the digits "12" are passed to ParseInt.
    /// </summary>
    internal static int ParseTrailingInteger(string text) {
        if (text == null)
            return -1;
        if (text.Length == 0)
            return -1;
        int result = -1;
        try {
            bool hasDigits = false;
            System.Text.StringBuilder digits = new System.Text.StringBuilder(text.Length);
            // Scanning stops at the first non-digit from the right, so "A1B2" yields only "2".
            for (int i = text.Length - 1; i >= 0; i--) {
                char ch = text[i];
                if (ch < '0' || ch > '9')
                    break;
                hasDigits = true;
                // Inserting at position 0 while walking backwards keeps the digits in their
                // original order.
                digits.Insert(0, ch);
            }
            // Without this check an all-letter input would pass an empty string to ParseInt;
            // skipping it leaves the result at -1.
            if (hasDigits)
                result = ParseInt(digits.ToString());
        } catch {
        }
        return result;
    }

    /// <summary>
    /// Flag-like values 1, 2, 4 and 8 each have a fixed name; any other value, including
    /// combinations, returns null.
    /// </summary>
    internal static string FormatArrowHeadStyle(SourceKind style) {
        switch (style) {
            case (SourceKind)1: return "none";
            case (SourceKind)2: return "double";
            case (SourceKind)4: return "dot";
        }
        if (style == (SourceKind)8) {
            return "mediumDashDotDot";
        }
        return null;
    }

    /// <summary>
    /// Accepts only "none", "hair", "dot" and "dashDotDot"; everything else, including null, throws
    /// with code "161".
    /// </summary>
    internal static SourceKind ParseArrowHeadStyle(string value) {
        if (value != null) {
            if (value == "none") {
                return (SourceKind)1;
            }
            if (value == "hair") {
                return (SourceKind)2;
            }
            if (value == "dot") {
                return (SourceKind)4;
            }
            if (value == "dashDotDot") {
                return (SourceKind)8;
            }
        }
        throw new CriteriaException((StatusCode)6, "161");
    }

    /// <summary>
    /// For values 2 to 21 the code is the value plus 4094, so 2 gives 4096 and 21 gives 4115.
    /// Values 0, 1 and any other value all give 4117.
    /// </summary>
    internal static int GetBorderLineStyleCode(NumberFormatId style) {
        switch (style) {
            case (NumberFormatId)2: return 4096;
            case (NumberFormatId)18: return 4112;
            case (NumberFormatId)12: return 4106;
            case (NumberFormatId)4: return 4098;
            case (NumberFormatId)9: return 4103;
            case (NumberFormatId)20: return 4114;
            case (NumberFormatId)6: return 4100;
            case (NumberFormatId)17: return 4111;
            case (NumberFormatId)21: return 4115;
            case (NumberFormatId)5: return 4099;
            case (NumberFormatId)7: return 4101;
            case (NumberFormatId)15: return 4109;
            case (NumberFormatId)10: return 4104;
            case (NumberFormatId)13: return 4107;
            case (NumberFormatId)14: return 4108;
            case (NumberFormatId)3: return 4097;
            case (NumberFormatId)11: return 4105;
            case (NumberFormatId)16: return 4110;
            case 0: return 4117;
            case (NumberFormatId)19: return 4113;
            case (NumberFormatId)8: return 4102;
            case (NumberFormatId)1: return 4117;
        }
        return 4117;
    }

    /// <summary>
    /// Reverses GetBorderLineStyleCode for 4096 to 4115 by subtracting 4094. Codes 4116, 4117 and
    /// anything else give 0, so a value of 1 is written as 4117 and reads back as 0.
    /// </summary>
    internal static NumberFormatId ToBorderLineStyle(int code) {
        switch (code) {
            case 4096: return (NumberFormatId)2;
            case 4097: return (NumberFormatId)3;
            case 4098: return (NumberFormatId)4;
            case 4099: return (NumberFormatId)5;
            case 4100: return (NumberFormatId)6;
            case 4101: return (NumberFormatId)7;
            case 4102: return (NumberFormatId)8;
            case 4103: return (NumberFormatId)9;
            case 4104: return (NumberFormatId)10;
            case 4105: return (NumberFormatId)11;
            case 4106: return (NumberFormatId)12;
            case 4107: return (NumberFormatId)13;
            case 4108: return (NumberFormatId)14;
            case 4109: return (NumberFormatId)15;
            case 4110: return (NumberFormatId)16;
            case 4111: return (NumberFormatId)17;
            case 4112: return (NumberFormatId)18;
            case 4113: return (NumberFormatId)19;
            case 4114: return (NumberFormatId)20;
            case 4115: return (NumberFormatId)21;
            case 4116: return 0;
            case 4117: return 0;
        }
        return 0;
    }

    /// <summary>
    /// Each of the four flag values has its own name, and ParseTickMarkType accepts exactly these
    /// names, so those four round-trip unchanged. Any other value gives null.
    /// </summary>
    internal static string FormatTickMarkType(MellaRio.AxisTypes type) {
        switch (type) {
            case (MellaRio.AxisTypes)1: return "none";
            case (MellaRio.AxisTypes)2: return "solid";
            case (MellaRio.AxisTypes)4: return "high";
            case (MellaRio.AxisTypes)8: return "low";
        }
        return null;
    }

    internal static MellaRio.AxisTypes ParseTickMarkType(string value) {
        if (value != null) {
            if (value == "none") {
                return (MellaRio.AxisTypes)1;
            }
            if (value == "solid") {
                return (MellaRio.AxisTypes)2;
            }
            if (value == "high") {
                return (MellaRio.AxisTypes)4;
            }
            if (value == "low") {
                return (MellaRio.AxisTypes)8;
            }
        }
        // Null or any name outside the four listed throws with code "171".
        throw new CriteriaException((StatusCode)6, "171");
    }
}
