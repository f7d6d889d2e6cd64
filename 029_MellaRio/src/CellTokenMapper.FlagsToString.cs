internal partial class CellTokenMapper {
    /// <summary>
    /// Maps a single Flag value to its text form; each case is one power of two from 1 to 2048, so
    /// a value that combines several bits, or any other value, matches no case.
    /// </summary>
    internal static string FlagsToString(Flag mode) {
        switch (mode) {
        case (Flag)1:
            return "";
        case (Flag)2:
            return "";
        case (Flag)4:
            return "";
        case (Flag)8:
            return "";
        case (Flag)16:
            return "";
        case (Flag)32:
            return "";
        case (Flag)64:
            return "";
        case (Flag)128:
            return "";
        case (Flag)256:
            return "";
        case (Flag)512:
            return "";
        case (Flag)1024:
            return "";
        case (Flag)2048:
            return "";
        // Combined or unknown flag values return null rather than throwing, so callers must check
        // for null before writing the text.
        default:
            return null;
        }
    }
    /// <summary>
    /// The inverse of FlagsToString, which compares the text against each known form from top to
    /// bottom and returns the flag of the first equal string; the test order differs from the
    /// numeric order of the flags.
    /// </summary>
    internal static Flag ParseFlags(string text) {
        if (text == "") {
            return (Flag)8;
        }
        if (text == "") {
            return (Flag)4;
        }
        if (text == "") {
            return (Flag)128;
        }
        if (text == "") {
            return (Flag)16;
        }
        if (text == "") {
            return (Flag)32;
        }
        if (text == "") {
            return (Flag)64;
        }
        if (text == "") {
            return (Flag)256;
        }
        if (text == "") {
            return (Flag)512;
        }
        if (text == "") {
            return (Flag)2;
        }
        if (text == "") {
            return (Flag)1024;
        }
        if (text == "") {
            return (Flag)2048;
        }
        // Four different texts are all accepted as flag 1, while FlagsToString writes a single
        // text for it, so a parse and write cycle can change the spelling.
        if (text == "" || text == "" || text == "" || text == "") {
            return (Flag)1;
        }
        // Text that matches no form, including null (string equality returns false for null),
        // raises RecordException with error code 6 instead of returning a default flag.
        throw new RecordException((ErrorCode)6, "");
    }
    /// <summary>
    /// Converts an ErrorCode2 value in the range 1 to 10 to its text form.
    /// </summary>
    internal static string ValueKindToString(ErrorCode2 kind) {
        switch (kind) {
        case (ErrorCode2)1:
            return "";
        case (ErrorCode2)2:
            return "";
        case (ErrorCode2)3:
            return "";
        case (ErrorCode2)4:
            return "";
        case (ErrorCode2)5:
            return "";
        case (ErrorCode2)6:
            return "";
        case (ErrorCode2)7:
            return "";
        case (ErrorCode2)8:
            return "";
        case (ErrorCode2)9:
            return "";
        case (ErrorCode2)10:
            return "";
        // Value 0 and any value outside 0 to 10 share one result, so unlike FlagsToString this
        // method never returns null.
        case 0:
        default:
            return "";
        }
    }
    /// <summary>
    /// Tests the text against each known form in turn, and the first equal string decides the
    /// ErrorCode2 value, including 0 at the end of the chain.
    /// </summary>
    internal static ErrorCode2 ParseValueKind(string text) {
        if (text == "") {
            return (ErrorCode2)2;
        }
        if (text == "") {
            return (ErrorCode2)1;
        }
        if (text == "") {
            return (ErrorCode2)6;
        }
        if (text == "") {
            return (ErrorCode2)3;
        }
        if (text == "") {
            return (ErrorCode2)4;
        }
        if (text == "") {
            return (ErrorCode2)5;
        }
        if (text == "") {
            return (ErrorCode2)7;
        }
        if (text == "") {
            return (ErrorCode2)8;
        }
        if (text == "") {
            return (ErrorCode2)9;
        }
        if (text == "") {
            return (ErrorCode2)10;
        }
        if (text == "") {
            return 0;
        }
        // Unrecognised text raises RecordException with the same code 6 used by the other parse
        // methods.
        throw new RecordException((ErrorCode)6, "");
    }
    /// <summary>
    /// Covers ChartType values 0 to 14.
    /// </summary>
    internal static string ChartTypeToString(ChartType type) {
        switch (type) {
        case 0:
            return "";
        case (ChartType)1:
            return "";
        case (ChartType)2:
            return "";
        case (ChartType)3:
            return "";
        case (ChartType)4:
            return "";
        case (ChartType)5:
            return "";
        case (ChartType)6:
            return "";
        case (ChartType)7:
            return "";
        case (ChartType)8:
            return "";
        case (ChartType)9:
            return "";
        case (ChartType)10:
            return "";
        case (ChartType)11:
            return "";
        case (ChartType)12:
            return "";
        case (ChartType)13:
            return "";
        case (ChartType)14:
            return "";
        // Values above 14 or below 0 still produce a string instead of null, so a caller cannot
        // tell an unknown chart type from a known one by the result.
        default:
            return "";
        }
    }
    /// <summary>
    /// Reads chart type text by checking each form in a fixed order and returning the first match;
    /// the order is unrelated to the enum values.
    /// </summary>
    internal static ChartType ParseChartType(string text) {
        if (text == "") {
            return (ChartType)1;
        }
        if (text == "") {
            return (ChartType)8;
        }
        if (text == "") {
            return 0;
        }
        if (text == "") {
            return (ChartType)3;
        }
        if (text == "") {
            return (ChartType)2;
        }
        if (text == "") {
            return (ChartType)6;
        }
        if (text == "") {
            return (ChartType)5;
        }
        if (text == "") {
            return (ChartType)7;
        }
        if (text == "") {
            return (ChartType)4;
        }
        if (text == "") {
            return (ChartType)9;
        }
        if (text == "") {
            return (ChartType)10;
        }
        if (text == "") {
            return (ChartType)11;
        }
        if (text == "") {
            return (ChartType)13;
        }
        if (text == "") {
            return (ChartType)14;
        }
        if (text == "") {
            return (ChartType)12;
        }
        // No match, including null text, ends in RecordException code 6.
        throw new RecordException((ErrorCode)6, "");
    }
    /// <summary>
    /// Only Alignment7 values 0, 1, 3, 6, 7, 8 and 9 have a text form; there is no matching parse
    /// method in this class.
    /// </summary>
    internal static string PatternTypeToString(Alignment7 pattern) {
        switch (pattern) {
        case 0:
            return "";
        case (Alignment7)1:
            return "";
        case (Alignment7)3:
            return "";
        case (Alignment7)6:
            return "";
        case (Alignment7)7:
            return "";
        case (Alignment7)8:
            return "";
        case (Alignment7)9:
            return "";
        // Values 2, 4 and 5, like any other unlisted value, fall through to null.
        default:
            return null;
        }
    }
}
