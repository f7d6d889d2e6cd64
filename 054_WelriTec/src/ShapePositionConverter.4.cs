/*
 * Converts shape placement settings between enum values and integer codes in both directions. The
 * static constructor hands arrays of alternating code and enum value, each with a pair of
 * Hashtables, to DictionaryHelper.ᜁ. The lookup methods pass a table, a key and, for most, a third
 * value to DictionaryHelper.ᜀ. Alignments also have switch-based conversions that hold the same
 * code pairs as the alignment code tables, decode a few extra codes, and fall back to Left or Top
 * for anything unlisted. All state is static, and the class cannot be instantiated.
 */
using System.Collections;

using WelriTec;

internal class ShapePositionConverter
{
    /// <summary>
    /// The literals passed as third argument in the code lookups below equal these: 0 for
    /// horizontal position, 2 for vertical position, and -1 for both alignments.
    /// </summary>
    private const int DefaultHorizontalPositionCode = 0;
    private const int DefaultVerticalPositionCode = 2;
    private const int DefaultHorizontalAlignmentCode = -1;
    private const int DefaultVerticalAlignmentCode = -1;
    /// <summary>
    /// Twelve tables in six pairs, one pair per array in the static constructor. Static field
    /// initializers run before the static constructor body, so each table already exists when it is
    /// passed there.
    /// </summary>
    private static readonly Hashtable horizontalPositionByCode = new Hashtable();
    private static readonly Hashtable codeByHorizontalPosition = new Hashtable();
    private static readonly Hashtable verticalPositionByCode = new Hashtable();
    private static readonly Hashtable codeByVerticalPosition = new Hashtable();
    private static readonly Hashtable horizontalAlignmentByIndex = new Hashtable();
    private static readonly Hashtable indexByHorizontalAlignment = new Hashtable();
    private static readonly Hashtable verticalAlignmentByIndex = new Hashtable();
    private static readonly Hashtable indexByVerticalAlignment = new Hashtable();
    private static readonly Hashtable horizontalAlignmentByCode = new Hashtable();
    private static readonly Hashtable codeByHorizontalAlignment = new Hashtable();
    private static readonly Hashtable verticalAlignmentByCode = new Hashtable();
    private static readonly Hashtable codeByVerticalAlignment = new Hashtable();

    internal static RelativeHorizontalPosition ToRelativeHorizontalPosition(int code)
    {
        // The third argument is Column, which the static constructor pairs with code 0.
        return (RelativeHorizontalPosition)DictionaryHelper.ᜀ(horizontalPositionByCode, code, RelativeHorizontalPosition.Column);
    }

    internal static int GetRelativeHorizontalCode(RelativeHorizontalPosition position)
    {
        return (int)DictionaryHelper.ᜀ(codeByHorizontalPosition, position, 0);
    }

    internal static RelativeVerticalPosition ToRelativeVerticalPosition(int code)
    {
        // Margin is what code 0 is paired with in the vertical position array, whereas
        // horizontally code 0 is paired with Column.
        return (RelativeVerticalPosition)DictionaryHelper.ᜀ(verticalPositionByCode, code, RelativeVerticalPosition.Margin);
    }

    internal static int GetRelativeVerticalCode(RelativeVerticalPosition position)
    {
        return (int)DictionaryHelper.ᜀ(codeByVerticalPosition, position, 2);
    }

    internal static object LookupHorizontalAlignment(int code)
    {
        // Unlike the other lookups, no third argument is passed here, and the result is returned
        // as object, uncast.
        return DictionaryHelper.ᜀ(horizontalAlignmentByCode, code);
    }

    internal static int ToHorizontalAlignmentCode(ShapeHorizontalAlignment alignment)
    {
        return (int)DictionaryHelper.ᜀ(codeByHorizontalAlignment, alignment, -1);
    }

    internal static int ComputeHorizontalAlignmentCode(ShapeHorizontalAlignment alignment)
    {
        // Codes step down by 4 from Left at 0: Center -4, Right -8, Inside -12, Outside -16. None
        // is -1, and any enum value not listed encodes as 0, the Left code.
        switch (alignment)
        {
            case ShapeHorizontalAlignment.None:
                return -1;
            case ShapeHorizontalAlignment.Left:
                return 0;
            case ShapeHorizontalAlignment.Center:
                return -4;
            case ShapeHorizontalAlignment.Right:
                return -8;
            case ShapeHorizontalAlignment.Inside:
                return -12;
            case ShapeHorizontalAlignment.Outside:
                return -16;
        }

        return 0;
    }

    internal static ShapeHorizontalAlignment ToShapeHorizontalAlignment(int code)
    {
        // Inverse of ComputeHorizontalAlignmentCode, so Right goes to -8 and back to Right. Codes
        // -2 and -3, which no encoder here produces, also read as Left, and any other unknown
        // code, such as -5, falls through to Left too.
        switch (code)
        {
            case 0:
            case -2:
            case -3:
                return ShapeHorizontalAlignment.Left;
            case -4:
                return ShapeHorizontalAlignment.Center;
            case -8:
                return ShapeHorizontalAlignment.Right;
            case -12:
                return ShapeHorizontalAlignment.Inside;
            case -16:
                return ShapeHorizontalAlignment.Outside;
            case -1:
                return ShapeHorizontalAlignment.None;
        }

        return ShapeHorizontalAlignment.Left;
    }

    internal static object LookupVerticalAlignment(int code)
    {
        return DictionaryHelper.ᜀ(verticalAlignmentByCode, code);
    }

    internal static int GetVerticalAlignmentCode(ShapeVerticalAlignment alignment)
    {
        return (int)DictionaryHelper.ᜀ(codeByVerticalAlignment, alignment, -1);
    }

    internal static int ComputeVerticalAlignmentCode(ShapeVerticalAlignment alignment)
    {
        // Vertical codes start at Top -4 and step by 4 down to Outside -20. Inline takes 0, so 0
        // means Left horizontally but Inline vertically. Unlisted values encode as -4, the Top
        // code.
        switch (alignment)
        {
            case ShapeVerticalAlignment.Top:
                return -4;
            case ShapeVerticalAlignment.Center:
                return -8;
            case ShapeVerticalAlignment.Bottom:
                return -12;
            case ShapeVerticalAlignment.Inside:
                return -16;
            case ShapeVerticalAlignment.Outside:
                return -20;
            case ShapeVerticalAlignment.Inline:
                return 0;
            case ShapeVerticalAlignment.None:
                return -1;
        }

        return -4;
    }

    internal static ShapeVerticalAlignment ToShapeVerticalAlignment(int code)
    {
        // Unknown codes, as well as -2 and -3, decode to Top; -4 round-trips to Top and 0 to
        // Inline.
        switch (code)
        {
            case -4:
            case -2:
            case -3:
                return ShapeVerticalAlignment.Top;
            case 0:
                return ShapeVerticalAlignment.Inline;
            case -8:
                return ShapeVerticalAlignment.Center;
            case -12:
                return ShapeVerticalAlignment.Bottom;
            case -16:
                return ShapeVerticalAlignment.Inside;
            case -20:
                return ShapeVerticalAlignment.Outside;
            case -1:
                return ShapeVerticalAlignment.None;
            default:
                return ShapeVerticalAlignment.Top;
        }
    }

    /// <summary>
    /// The private constructor prevents instances; only the static members are used.
    /// </summary>
    private ShapePositionConverter()
    {
    }

    /// <summary>
    /// Runs once before the first use of any static member, so every DictionaryHelper.ᜁ call here
    /// completes before any lookup runs.
    /// </summary>
    static ShapePositionConverter()
    {
        // Arrays alternate a code and then an enum value; here 0 is Column, 1 Margin and 2 Page.
        object[] source = new object[6]
        {
            0,
            RelativeHorizontalPosition.Column,
            1,
            RelativeHorizontalPosition.Margin,
            2,
            RelativeHorizontalPosition.Page
        };

        DictionaryHelper.ᜁ(source, horizontalPositionByCode, codeByHorizontalPosition);
        // Vertical positions use a different order from horizontal ones: 1 is Page and 2 is
        // Paragraph.
        source = new object[6]
        {
            0,
            RelativeVerticalPosition.Margin,
            2,
            RelativeVerticalPosition.Paragraph,
            1,
            RelativeVerticalPosition.Page
        };

        DictionaryHelper.ᜁ(source, verticalPositionByCode, codeByVerticalPosition);
        // Index arrays count 0 to 5 from None to Outside, separate from the negative alignment
        // codes.
        source = new object[12]
        {
            0,
            ShapeHorizontalAlignment.None,
            1,
            ShapeHorizontalAlignment.Left,
            2,
            ShapeHorizontalAlignment.Center,
            3,
            ShapeHorizontalAlignment.Right,
            4,
            ShapeHorizontalAlignment.Inside,
            5,
            ShapeHorizontalAlignment.Outside
        };

        DictionaryHelper.ᜁ(source, horizontalAlignmentByIndex, indexByHorizontalAlignment);
        // The vertical index puts None at 0 and Inline at -1, then Top through Outside at 1 to 5.
        source = new object[14]
        {
            0,
            ShapeVerticalAlignment.None,
            -1,
            ShapeVerticalAlignment.Inline,
            1,
            ShapeVerticalAlignment.Top,
            2,
            ShapeVerticalAlignment.Center,
            3,
            ShapeVerticalAlignment.Bottom,
            4,
            ShapeVerticalAlignment.Inside,
            5,
            ShapeVerticalAlignment.Outside
        };

        DictionaryHelper.ᜁ(source, verticalAlignmentByIndex, indexByVerticalAlignment);
        // Same pairs as ComputeHorizontalAlignmentCode, so the table and the switch agree on these
        // six codes; only the switch also reads -2 and -3.
        source = new object[12]
        {
            -1,
            ShapeHorizontalAlignment.None,
            0,
            ShapeHorizontalAlignment.Left,
            -4,
            ShapeHorizontalAlignment.Center,
            -8,
            ShapeHorizontalAlignment.Right,
            -12,
            ShapeHorizontalAlignment.Inside,
            -16,
            ShapeHorizontalAlignment.Outside
        };

        DictionaryHelper.ᜁ(source, horizontalAlignmentByCode, codeByHorizontalAlignment);
        // Same pairs as the vertical switches, from None at -1 and Inline at 0 through Outside at
        // -20.
        source = new object[14]
        {
            -1,
            ShapeVerticalAlignment.None,
            0,
            ShapeVerticalAlignment.Inline,
            -4,
            ShapeVerticalAlignment.Top,
            -8,
            ShapeVerticalAlignment.Center,
            -12,
            ShapeVerticalAlignment.Bottom,
            -16,
            ShapeVerticalAlignment.Inside,
            -20,
            ShapeVerticalAlignment.Outside
        };

        DictionaryHelper.ᜁ(source, verticalAlignmentByCode, codeByVerticalAlignment);
    }
}
