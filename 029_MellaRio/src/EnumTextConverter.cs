/*
 * Turns enum values into text or numbers through independent static methods that share no state.
 * The two builders return 25-element arrays holding the enum values 0 through 24 in order. Each
 * Describe method first checks the value's underlying integer against a set or range; recognized
 * values lead to a call to RecordTableEnumerator.b with a method-specific integer key. Most
 * Describe methods return an empty string for unrecognized values. GetErrorNumber instead maps
 * error kinds to fixed numbers.
 */
using System.Drawing;
using System.Drawing.Imaging;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class EnumTextConverter
{
    internal static BorderStyle5[] BuildValueCodes()
    {
        // The array index equals the underlying value, so result[k] is (BorderStyle5)k for k from
        // 0 to 24.
        BorderStyle5[] result = new BorderStyle5[25];
        for (int i = 0; i < result.Length; i++)
        {
            result[i] = (BorderStyle5)i;
        }
        return result;
    }

    internal static ChannelKind[] BuildSignalCodes()
    {
        // Index i holds the ChannelKind whose underlying integer is i, so values above 24 never
        // appear.
        ChannelKind[] result = new ChannelKind[25];
        for (int i = 0; i < result.Length; i++)
        {
            result[i] = (ChannelKind)i;
        }
        return result;
    }

    internal static string DescribeBorderKind(BorderKind value)
    {
        int textKey = 16;
        // The check is on the underlying integer, so values outside 0 to 19, including negative
        // casts, get the empty result.
        if ((int)value >= 0 && (int)value <= 19)
        {
            return RecordTableEnumerator.b("", textKey);
        }
        return "";
    }

    internal static string DescribeImageFlags(ImageFlags flags)
    {
        int textKey = 19;
        // Only single flag values match a case. A combination such as Scalable | HasAlpha is a
        // different integer and falls through to the empty result.
        switch (flags)
        {
            case ImageFlags.None:
            case ImageFlags.Scalable:
            case ImageFlags.HasAlpha:
            case ImageFlags.HasTranslucent:
            case ImageFlags.PartiallyScalable:
            case ImageFlags.ColorSpaceRgb:
            case ImageFlags.ColorSpaceCmyk:
            case ImageFlags.ColorSpaceGray:
            case ImageFlags.ColorSpaceYcbcr:
            case ImageFlags.ColorSpaceYcck:
            case ImageFlags.HasRealDpi:
            case ImageFlags.HasRealPixelSize:
            case ImageFlags.ReadOnly:
            case ImageFlags.Caching:
                return RecordTableEnumerator.b("", textKey);
        }
        return "";
    }

    internal static string DescribeCellCategory(ShapeKind value)
    {
        int textKey = 2;
        // The switch is on the raw integer. Gaps such as 10, 13, 21 to 23 and 26 to 28 fall
        // through to the empty result.
        switch ((int)value)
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
            case 11:
            case 12:
            case 14:
            case 15:
            case 16:
            case 17:
            case 18:
            case 19:
            case 20:
            case 24:
            case 25:
            case 29:
            case 30:
                return RecordTableEnumerator.b("", textKey);
        }
        return "";
    }

    internal static string DescribeColorDepth(BorderEdge value)
    {
        int textKey = 7;
        // Only these exact integers match, with 63 listed beside the powers of two. A mixed value
        // such as 3, which is 1 | 2, falls through.
        switch ((int)value)
        {
            case 1:
            case 2:
            case 4:
            case 8:
            case 16:
            case 32:
            case 63:
            case 64:
                return RecordTableEnumerator.b("", textKey);
        }
        return "";
    }

    internal static string DescribeShapeKind(ImageLayer value)
    {
        int textKey = 3;
        // Only underlying values 0 to 13 are described.
        if ((int)value >= 0 && (int)value <= 13)
        {
            return RecordTableEnumerator.b("", textKey);
        }
        return "";
    }

    internal static string DescribeNumberFormat(FillPattern3 value)
    {
        int textKey = 5;
        if ((int)value >= 0 && (int)value <= 18)
        {
            return RecordTableEnumerator.b("", textKey);
        }
        return "";
    }

    internal static string DescribeFontStyle(FontStyle style)
    {
        int textKey = 13;
        // FontStyle is a flags enum, so Bold | Italic, which is 3, matches no case and returns the
        // empty string.
        switch (style)
        {
            case FontStyle.Regular:
            case FontStyle.Bold:
            case FontStyle.Italic:
            case FontStyle.Underline:
            case FontStyle.Strikeout:
                return RecordTableEnumerator.b("", textKey);
        }
        return "";
    }

    internal static string DescribeTextAlignment(ValueKind8 value)
    {
        int textKey = 9;
        if ((int)value >= 0 && (int)value <= 5)
        {
            return RecordTableEnumerator.b("", textKey);
        }
        return RecordTableEnumerator.b("", textKey);
    }

    internal static int GetErrorNumber(CellKind2 value)
    {
        // Maps each kind from 0 to 10 to a fixed number. For example, 2 gives 1 and 6 gives 3.
        // Kind 0 and any value outside 0 to 10 both give 9.
        switch ((int)value)
        {
            case 0:
                return 9;
            case 1:
                return 2;
            case 2:
                return 1;
            case 3:
                return 4;
            case 4:
                return 5;
            case 5:
                return 6;
            case 6:
                return 3;
            case 7:
                return 7;
            case 8:
                return 8;
            case 9:
                return 10;
            case 10:
                return 11;
        }
        return 9;
    }

    internal static string DescribeErrorCode(CellKind2 value)
    {
        int textKey = 14;
        // Out-of-range values return null rather than an empty string, so callers must handle
        // null.
        if ((int)value >= 0 && (int)value <= 10)
        {
            return RecordTableEnumerator.b("", textKey);
        }
        return null;
    }

    internal static string DescribeErrorWithOptions(CellKind2 value, WorkbookOptions2 options)
    {
        int textKey = 2;
        if ((int)value >= 1 && (int)value <= 10)
        {
            return RecordTableEnumerator.b("", textKey);
        }
        return RecordTableEnumerator.b("", textKey);
    }
}
