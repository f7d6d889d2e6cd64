/*
 * Converts shape anchor positions and alignments between integer codes and enum values in both
 * directions. The static constructor hands six pair lists, each with a forward and a reverse
 * Hashtable, to DictionaryHelper.ᜁ. The lookup methods then pass those tables to
 * DictionaryHelper.ᜀ, most of them with a third argument. Alignments have two numberings: small
 * indexes and negative codes spaced by 4. The Encode and Decode methods handle the negative codes
 * with switches instead of tables. Every member is static, and the private constructor prevents
 * creating instances from outside the class.
 */
using System.Collections;

/// <summary>
/// 图形位置与对齐方式在 wordml 整数值与枚举类型之间的转换
/// </summary>
internal class ShapePositionConverter
{
    private ShapePositionConverter()
    {
    }

    /// <summary>
    /// Passed as the third argument to DictionaryHelper.ᜀ by the four lookups that return a code; 2
    /// is the code paired with Paragraph, and -1 is the None code in both negative-code lists.
    /// </summary>
    private const int DefaultHorizontalPositionCode = 0;
    private const int DefaultVerticalPositionCode = 2;
    private const int DefaultHorizontalAlignmentCode = -1;
    private const int DefaultVerticalAlignmentCode = -1;

    /// <summary>
    /// Position tables, code to enum and enum to code; each pair is built from one list in the
    /// static constructor.
    /// </summary>
    private static readonly Hashtable codeToHorizontalPosition = new Hashtable();

    private static readonly Hashtable horizontalPositionToCode = new Hashtable();

    private static readonly Hashtable codeToVerticalPosition = new Hashtable();

    private static readonly Hashtable verticalPositionToCode = new Hashtable();

    /// <summary>
    /// Alignment by small index and the reverse, for horizontal then vertical; the indexes run 0 to
    /// 5, plus -1 for vertical Inline.
    /// </summary>
    private static readonly Hashtable indexToHorizontalAlignment = new Hashtable();

    private static readonly Hashtable horizontalAlignmentToIndex = new Hashtable();

    private static readonly Hashtable indexToVerticalAlignment = new Hashtable();

    private static readonly Hashtable verticalAlignmentToIndex = new Hashtable();

    /// <summary>
    /// Alignment by negative code and the reverse; these hold the same pairs that the Encode and
    /// Decode switches return.
    /// </summary>
    private static readonly Hashtable codeToHorizontalAlignment = new Hashtable();

    private static readonly Hashtable horizontalAlignmentToCode = new Hashtable();

    private static readonly Hashtable codeToVerticalAlignment = new Hashtable();

    private static readonly Hashtable verticalAlignmentToCode = new Hashtable();

    static ShapePositionConverter()
    {
        // Each list gives a code followed by its value. The vertical list pairs Paragraph with 2
        // and Page with 1, the opposite order from the horizontal Margin and Page codes.
        DictionaryHelper.ᜁ(new object[]
        {
            0, WelriTec.RelativeHorizontalPosition.Column,
            1, WelriTec.RelativeHorizontalPosition.Margin,
            2, WelriTec.RelativeHorizontalPosition.Page
        }, codeToHorizontalPosition, horizontalPositionToCode);

        DictionaryHelper.ᜁ(new object[]
        {
            0, WelriTec.RelativeVerticalPosition.Margin,
            2, WelriTec.RelativeVerticalPosition.Paragraph,
            1, WelriTec.RelativeVerticalPosition.Page
        }, codeToVerticalPosition, verticalPositionToCode);

        DictionaryHelper.ᜁ(new object[]
        {
            0, WelriTec.ShapeHorizontalAlignment.None,
            1, WelriTec.ShapeHorizontalAlignment.Left,
            2, WelriTec.ShapeHorizontalAlignment.Center,
            3, WelriTec.ShapeHorizontalAlignment.Right,
            4, WelriTec.ShapeHorizontalAlignment.Inside,
            5, WelriTec.ShapeHorizontalAlignment.Outside
        }, indexToHorizontalAlignment, horizontalAlignmentToIndex);

        // In this index numbering Inline is -1 and None is 0; the code numbering below swaps them,
        // giving None -1 and Inline 0.
        DictionaryHelper.ᜁ(new object[]
        {
            0, WelriTec.ShapeVerticalAlignment.None,
            -1, WelriTec.ShapeVerticalAlignment.Inline,
            1, WelriTec.ShapeVerticalAlignment.Top,
            2, WelriTec.ShapeVerticalAlignment.Center,
            3, WelriTec.ShapeVerticalAlignment.Bottom,
            4, WelriTec.ShapeVerticalAlignment.Inside,
            5, WelriTec.ShapeVerticalAlignment.Outside
        }, indexToVerticalAlignment, verticalAlignmentToIndex);

        // Horizontal codes fall by 4 from 0 (Left) to -16 (Outside), with -1 for None. The
        // vertical codes reach -20 because Inline takes 0 and pushes Top to -4.
        DictionaryHelper.ᜁ(new object[]
        {
            -1, WelriTec.ShapeHorizontalAlignment.None,
            0, WelriTec.ShapeHorizontalAlignment.Left,
            -4, WelriTec.ShapeHorizontalAlignment.Center,
            -8, WelriTec.ShapeHorizontalAlignment.Right,
            -12, WelriTec.ShapeHorizontalAlignment.Inside,
            -16, WelriTec.ShapeHorizontalAlignment.Outside
        }, codeToHorizontalAlignment, horizontalAlignmentToCode);

        DictionaryHelper.ᜁ(new object[]
        {
            -1, WelriTec.ShapeVerticalAlignment.None,
            0, WelriTec.ShapeVerticalAlignment.Inline,
            -4, WelriTec.ShapeVerticalAlignment.Top,
            -8, WelriTec.ShapeVerticalAlignment.Center,
            -12, WelriTec.ShapeVerticalAlignment.Bottom,
            -16, WelriTec.ShapeVerticalAlignment.Inside,
            -20, WelriTec.ShapeVerticalAlignment.Outside
        }, codeToVerticalAlignment, verticalAlignmentToCode);
    }

    /// <summary>
    /// 将wordml参数值转为RelativeHorizontalPosition类型的值
    /// </summary>
    /// <param name="位置">位置</param>
    /// <returns>转换后的RelativeHorizontalPosition类型值</returns>
    internal static WelriTec.RelativeHorizontalPosition ToRelativeHorizontalPosition(int 位置)
    {
        // Column, passed as the third argument, is the value paired with code 0.
        return (WelriTec.RelativeHorizontalPosition)DictionaryHelper.ᜀ(codeToHorizontalPosition, 位置, WelriTec.RelativeHorizontalPosition.Column);
    }

    /// <summary>
    /// 将RelativeHorizontalPosition类型值转为整数
    /// </summary>
    /// <param name="相对位置">RelativeHorizontalPosition类型值</param>
    /// <returns>转换后的整数</returns>
    internal static int HorizontalPositionToCode(WelriTec.RelativeHorizontalPosition 相对位置)
    {
        // The third argument 0 is the code paired with Column.
        return (int)DictionaryHelper.ᜀ(horizontalPositionToCode, 相对位置, DefaultHorizontalPositionCode);
    }

    /// <summary>
    /// 将整数转为RelativeVerticalPosition类型值
    /// </summary>
    /// <param name="类型">整数</param>
    /// <returns>转换后的RelativeVerticalPosition类型值</returns>
    internal static WelriTec.RelativeVerticalPosition ToRelativeVerticalPosition(int 类型)
    {
        // Margin, passed as the third argument, is paired with code 0, while the reverse lookup
        // below passes 2, the Paragraph code.
        return (WelriTec.RelativeVerticalPosition)DictionaryHelper.ᜀ(codeToVerticalPosition, 类型, WelriTec.RelativeVerticalPosition.Margin);
    }

    /// <summary>
    /// 将RelativeVerticalPosition类型值转为整数
    /// </summary>
    /// <param name="位置">RelativeVerticalPosition类型值</param>
    /// <returns>转换后的整数</returns>
    internal static int VerticalPositionToCode(WelriTec.RelativeVerticalPosition 位置)
    {
        return (int)DictionaryHelper.ᜀ(verticalPositionToCode, 位置, DefaultVerticalPositionCode);
    }

    /// <summary>
    /// 查找wordml整数值对应的水平对齐方式
    /// </summary>
    /// <param name="水平对齐方式">水平对齐方式</param>
    /// <returns>查找到的水平对齐方式</returns>
    static internal object GetHorizontalAlignmentByCode(int 水平对齐方式)
    {
        // Unlike the typed lookups this passes no third argument, and the result comes back as
        // object for the caller to cast.
        return DictionaryHelper.ᜀ(codeToHorizontalAlignment, 水平对齐方式);
    }

    /// <summary>
    /// 查找ShapeHorizontalAlignment类型对应的wordml整数值
    /// </summary>
    /// <param name="对齐方式">ShapeHorizontalAlignment类型</param>
    /// <returns>转换后的wordml整数值</returns>
    internal static int LookupHorizontalAlignmentCode(WelriTec.ShapeHorizontalAlignment 对齐方式)
    {
        // Reads the negative-code table rather than the index table, with -1, the None code, as
        // the third argument.
        return (int)DictionaryHelper.ᜀ(horizontalAlignmentToCode, 对齐方式, DefaultHorizontalAlignmentCode);
    }

    /// <summary>
    /// 将ShapeHorizontalAlignment类型转为wordml中整数值
    /// </summary>
    /// <param name="对齐方式">ShapeHorizontalAlignment类型</param>
    /// <returns>转换后的wordml整数值</returns>
    internal static int EncodeHorizontalAlignment(WelriTec.ShapeHorizontalAlignment 对齐方式)
    {
        // Returns the same pairs as the code table; a value outside the listed cases gives 0, the
        // Left code.
        switch (对齐方式)
        {
            case WelriTec.ShapeHorizontalAlignment.None:
                return -1;
            case WelriTec.ShapeHorizontalAlignment.Left:
                return 0;
            case WelriTec.ShapeHorizontalAlignment.Center:
                return -4;
            case WelriTec.ShapeHorizontalAlignment.Right:
                return -8;
            case WelriTec.ShapeHorizontalAlignment.Inside:
                return -12;
            case WelriTec.ShapeHorizontalAlignment.Outside:
                return -16;
            default:
                return 0;
        }
    }

    /// <summary>
    /// 将wordml整数值转为ShapeHorizontalAlignment类型
    /// </summary>
    /// <param name="水平对齐方式">水平对齐方式</param>
    /// <returns>转换后的ShapeHorizontalAlignment类型</returns>
    internal static WelriTec.ShapeHorizontalAlignment DecodeHorizontalAlignment(int 水平对齐方式)
    {
        // Decoding accepts more than encoding produces: -2, -3 and any unlisted code such as -5 or
        // 7 all give Left. Encode(Left) = 0 therefore still decodes to Left.
        switch (水平对齐方式)
        {
            case -1:
                return WelriTec.ShapeHorizontalAlignment.None;
            case 0:
            case -2:
            case -3:
                return WelriTec.ShapeHorizontalAlignment.Left;
            case -4:
                return WelriTec.ShapeHorizontalAlignment.Center;
            case -8:
                return WelriTec.ShapeHorizontalAlignment.Right;
            case -12:
                return WelriTec.ShapeHorizontalAlignment.Inside;
            case -16:
                return WelriTec.ShapeHorizontalAlignment.Outside;
            default:
                return WelriTec.ShapeHorizontalAlignment.Left;
        }
    }

    /// <summary>
    /// 查找wordml整数值对应的垂直对齐方式
    /// </summary>
    /// <param name="垂直对齐方式">垂直对齐方式</param>
    /// <returns>查找到的垂直对齐方式</returns>
    static internal object GetVerticalAlignmentByCode(int 垂直对齐方式)
    {
        // Same form as the horizontal lookup, reading the vertical negative-code table.
        return DictionaryHelper.ᜀ(codeToVerticalAlignment, 垂直对齐方式);
    }

    /// <summary>
    /// 查找ShapeVerticalAlignment类型对应的wordml整数值
    /// </summary>
    /// <param name="对齐方式">ShapeVerticalAlignment类型</param>
    /// <returns>转换后的wordml整数值</returns>
    internal static int LookupVerticalAlignmentCode(WelriTec.ShapeVerticalAlignment 对齐方式)
    {
        // Alignments missing from the table are given -1, the None code, as the third argument.
        return (int)DictionaryHelper.ᜀ(verticalAlignmentToCode, 对齐方式, DefaultVerticalAlignmentCode);
    }

    /// <summary>
    /// 将ShapeVerticalAlignment类型垂直排列转为wordml中整数值
    /// </summary>
    /// <param name="对齐方式">ShapeVerticalAlignment类型</param>
    /// <returns>转换后的wordml垂直排列整数值</returns>
    internal static int EncodeVerticalAlignment(WelriTec.ShapeVerticalAlignment 对齐方式)
    {
        // Inline is 0 and None is -1, the reverse of their index numbering; an unlisted value
        // gives -4, the Top code.
        switch (对齐方式)
        {
            case WelriTec.ShapeVerticalAlignment.Inline:
                return 0;
            case WelriTec.ShapeVerticalAlignment.None:
                return -1;
            case WelriTec.ShapeVerticalAlignment.Top:
                return -4;
            case WelriTec.ShapeVerticalAlignment.Center:
                return -8;
            case WelriTec.ShapeVerticalAlignment.Bottom:
                return -12;
            case WelriTec.ShapeVerticalAlignment.Inside:
                return -16;
            case WelriTec.ShapeVerticalAlignment.Outside:
                return -20;
            default:
                return -4;
        }
    }

    /// <summary>
    /// 将wordml整数值垂直排列转为ShapeVerticalAlignment类型
    /// </summary>
    /// <param name="垂直对齐方式">垂直对齐方式</param>
    /// <returns>转换后的ShapeVerticalAlignment类型</returns>
    internal static WelriTec.ShapeVerticalAlignment DecodeVerticalAlignment(int 垂直对齐方式)
    {
        // -2, -3, -4 and any unlisted code all give Top, so Encode(Top) = -4 and the default -4
        // both decode back to Top, while only 0 gives Inline.
        switch (垂直对齐方式)
        {
            case -1:
                return WelriTec.ShapeVerticalAlignment.None;
            case 0:
                return WelriTec.ShapeVerticalAlignment.Inline;
            case -2:
            case -3:
            case -4:
                return WelriTec.ShapeVerticalAlignment.Top;
            case -8:
                return WelriTec.ShapeVerticalAlignment.Center;
            case -12:
                return WelriTec.ShapeVerticalAlignment.Bottom;
            case -16:
                return WelriTec.ShapeVerticalAlignment.Inside;
            case -20:
                return WelriTec.ShapeVerticalAlignment.Outside;
            default:
                return WelriTec.ShapeVerticalAlignment.Top;
        }
    }
}
