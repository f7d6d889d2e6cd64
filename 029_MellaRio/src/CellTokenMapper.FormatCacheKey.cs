/*
 * Static helpers that turn values into strings and back, and convert between length units. The
 * cache-key builder uses the name-escaping and image-format helpers; the unit helpers work on a
 * scale of 12700 units per point and 72 points per inch, with a caller-supplied pixels-per-inch.
 * Each enum has a to-string method and a parse method. Some pairs reject unknown input with a
 * RecordException, and others fall back to a default member.
 */
using System.Drawing.Imaging;
using System.Globalization;

internal partial class CellTokenMapper
{
    // Methods
    internal static string FormatCacheKey(string A_0, int A_1, ImageFormat A_2)
    {
        // Joins the escaped name, the number and the format name with no separator. Example:
        // ("a:b", 3, Png) gives "a;;1b3png". When the format is not recognised, the null name adds
        // nothing to the key.
        return string.Concat(new object[] { CellTokenMapper.SanitizeName(A_0), A_1, CellTokenMapper.GetImageFormatName(A_2) });
    }

    /// <summary>
    /// Escapes reserved characters as ";;" sequences. ";" is replaced first, so the ";;" runs added
    /// by the later replacements are not doubled again. Example: "x/y;" becomes "x;;5y;;". A null
    /// argument throws.
    /// </summary>
    internal static string SanitizeName(string A_0)
    {
        return A_0.Replace(";", ";;").Replace(":", ";;1").Replace("-", ";;3").Replace("*", ";;2").Replace(@"\", ";;4").Replace("/", ";;5").Replace("[", ";;6").Replace("[", ";;7");
    }

    /// <summary>
    /// Compares against the ImageFormat statics with Equals. Any format not listed here gives null.
    /// </summary>
    internal static string GetImageFormatName(ImageFormat A_0)
    {
        if (A_0.Equals(ImageFormat.Jpeg))
        {
            return "jpeg";
        }
        if (A_0.Equals(ImageFormat.Png))
        {
            return "png";
        }
        if (A_0.Equals(ImageFormat.Emf))
        {
            return "emf";
        }
        if (A_0.Equals(ImageFormat.Wmf))
        {
            return "wmf";
        }
        if (A_0.Equals(ImageFormat.Bmp))
        {
            return "trif";
        }
        if (A_0.Equals(ImageFormat.Gif))
        {
            return "gif";
        }
        return null;
    }

    /// <summary>
    /// Converts units to points (÷12700), then to inches (÷72), then multiplies by the pixels per
    /// inch. Adding 0.5 before the int cast rounds non-negative results half up. Example: (914400,
    /// 96) gives 72 pt, 1 inch, 96 px.
    /// </summary>
    internal static int EmuToPixels(int A_0, int A_1)
    {
        return (int)(A_0 / 12700.0 / 72.0 * A_1 + 0.5);
    }

    internal static double EmuToPoints(int A_0)
    {
        return A_0 / 12700.0;
    }

    /// <summary>
    /// Reverses EmuToPixels. Example: (96, 96) gives 96·72/96 = 72 pt, then 72·12700 = 914400.
    /// </summary>
    internal static int PixelsToEmu(int A_0, int A_1)
    {
        return (int)(A_0 * 72.0 / A_1 * 12700.0 + 0.5);
    }

    internal static int PointsToEmu(double A_0)
    {
        // The +0.5 rounds non-negative point values to the nearest unit before truncation.
        return (int)(A_0 * 12700.0 + 0.5);
    }

    /// <summary>
    /// Any value outside the three named members throws instead of returning a name.
    /// </summary>
    internal static string GetScaleModeName(Alignment5 A_0)
    {
        switch (A_0)
        {
            case Alignment5.NoAdjust:
                return "NoAdjust";
            case Alignment5.NoUse:
                return "NoUse";
            case Alignment5.AddWidth:
                return "AddWidth";
        }
        throw new RecordException(ErrorCode.InvalidArgument, "MessageStr.Resources.ErrorMsg10");
    }

    /// <summary>
    /// Matching is exact and case-sensitive, because string == is ordinal. Null and unmatched text
    /// both throw the same exception.
    /// </summary>
    internal static Alignment5 ParseScaleMode(string A_0)
    {
        string b = "NoUse";
        string c = "AddWidth";
        string d = "NoAdjust";
        if (A_0 != null)
        {
            if (A_0 == d)
            {
                return Alignment5.NoAdjust;
            }
            if (A_0 == b)
            {
                return Alignment5.NoUse;
            }
            if (A_0 == c)
            {
                return Alignment5.AddWidth;
            }
        }
        throw new RecordException(ErrorCode.InvalidArgument, "MessageStr.Resources.ErrorMsg9");
    }

    /// <summary>
    /// Any value outside the five listed members throws.
    /// </summary>
    internal static string GetBorderStyleName(FlagKind A_0)
    {
        switch (A_0)
        {
            case FlagKind.Time:
                return "referenceX";
            case FlagKind.Normal:
                return "referenceY";
            case FlagKind.Category:
                return "xrange2d0";
            case FlagKind.Text:
                return "referenceRefer";
            case FlagKind.Logarithmic:
                return "xrange2d";
        }
        throw new RecordException(ErrorCode.InvalidArgument, "MessageStr.Resources.ErrorMsg11");
    }

    /// <summary>
    /// The accepted strings map to members independently of GetBorderStyleName's output. Null and
    /// unmatched text fall back to Time rather than throwing.
    /// </summary>
    internal static FlagKind ParseBorderStyle2(string A_0)
    {
        switch (A_0)
        {
            case "referenceY":
                return FlagKind.Logarithmic;
            case "x axis":
                return FlagKind.Text;
            case "y axis":
                return FlagKind.Category;
            case "References":
                return FlagKind.Normal;
            case "x axis(0)":
                return FlagKind.Time;
        }
        return FlagKind.Time;
    }

    /// <summary>
    /// Undefined values give "range", which ParseBorderStyleText does not list, so it reads back as
    /// Time.
    /// </summary>
    internal static string GetBorderStyleText(FlagKind A_0)
    {
        switch (A_0)
        {
            case FlagKind.Time:
                return "time";
            case FlagKind.Normal:
                return "normal";
            case FlagKind.Category:
                return "category";
            case FlagKind.Text:
                return "text";
            case FlagKind.Logarithmic:
                return "logarithmic";
        }
        return "range";
    }

    /// <summary>
    /// Reverses GetBorderStyleText for the five named strings. Null, "range" and other text return
    /// Time.
    /// </summary>
    internal static FlagKind ParseBorderStyleText(string A_0)
    {
        switch (A_0)
        {
            case "logarithmic":
                return FlagKind.Logarithmic;
            case "text":
                return FlagKind.Text;
            case "category":
                return FlagKind.Category;
            case "normal":
                return FlagKind.Normal;
            case "time":
                return FlagKind.Time;
        }
        return FlagKind.Time;
    }

    /// <summary>
    /// Any value outside the eight listed members throws.
    /// </summary>
    internal static string GetPatternKindName(AlignmentKind6 A_0)
    {
        switch (A_0)
        {
            case AlignmentKind6.Communication:
                return "communication";
            case AlignmentKind6.Industry:
                return "industr";
            case AlignmentKind6.Education:
                return "education";
            case AlignmentKind6.Energy:
                return "energy";
            case AlignmentKind6.Psychology:
                return "psychology";
            case AlignmentKind6.Medical:
                return "medical";
            case AlignmentKind6.Full:
                return "full";
            case AlignmentKind6.Shopping:
                return "shopping";
        }
        throw new RecordException(ErrorCode.InvalidArgument, "MessageStr.BaseStructure.used");
    }

    /// <summary>
    /// Accepts a separate set of shape-like keywords rather than the names produced by
    /// GetPatternKindName. Null and unknown text throw.
    /// </summary>
    internal static AlignmentKind6 ParsePatternKind2(string A_0)
    {
        switch (A_0)
        {
            case "linear":
                return AlignmentKind6.Medical;
            case "rect":
                return AlignmentKind6.Shopping;
            case "line":
                return AlignmentKind6.Communication;
            case "arc":
                return AlignmentKind6.Industry;
            case "polygon":
                return AlignmentKind6.Energy;
            case "roam":
                return AlignmentKind6.Psychology;
            case "radial":
                return AlignmentKind6.Education;
            case "none":
                return AlignmentKind6.Full;
        }
        throw new RecordException(ErrorCode.InvalidArgument, "MessageStr.Resources.ErrorMsg8");
    }

    /// <summary>
    /// Each result parses back to the same member through ParsePatternKindLabel. For example,
    /// Energy gives "text", and "text" parses to Energy.
    /// </summary>
    internal static string GetPatternKindLabel(AlignmentKind6 A_0)
    {
        switch (A_0)
        {
            case AlignmentKind6.Communication:
                return "Communication";
            case AlignmentKind6.Industry:
                return "Industry";
            case AlignmentKind6.Education:
                return "Education";
            case AlignmentKind6.Energy:
                return "text";
            case AlignmentKind6.Psychology:
                return "Psychology";
            case AlignmentKind6.Medical:
                return "Medical";
            case AlignmentKind6.Full:
                return "Full";
            case AlignmentKind6.Shopping:
                return "Shopping";
        }
        throw new RecordException(ErrorCode.InvalidArgument, "MessageStr.Resources.ErrorMsg7");
    }

    /// <summary>
    /// Lower-cases with the current culture before matching. "Full" has no case of its own, so it
    /// reaches the default along with null and unknown text; all three return Full.
    /// </summary>
    internal static AlignmentKind6 ParsePatternKindLabel(string A_0)
    {
        if (A_0 == null)
        {
            return AlignmentKind6.Full;
        }
        switch (A_0.ToLower())
        {
            case "medical":
                return AlignmentKind6.Medical;
            case "shopping":
                return AlignmentKind6.Shopping;
            case "communication":
                return AlignmentKind6.Communication;
            case "industry":
                return AlignmentKind6.Industry;
            case "text":
                return AlignmentKind6.Energy;
            case "psychology":
                return AlignmentKind6.Psychology;
            case "education":
                return AlignmentKind6.Education;
        }
        return AlignmentKind6.Full;
    }

    internal static int ParseHex(string A_0)
    {
        // Parses hexadecimal digits without a "0x" prefix, allowing surrounding whitespace. Eight
        // digits wrap into the sign bit, so "FFFFFFFF" gives -1. Longer input throws
        // OverflowException, and other characters throw FormatException.
        return int.Parse(A_0, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
    }
}
