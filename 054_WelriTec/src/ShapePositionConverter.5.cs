/*
 * Converts between integer codes and the WelriTec relative-position and shape-alignment enums, in
 * both directions. A static constructor fills paired Hashtables once, one table for each
 * direction. Most lookup methods read from these tables and fall back to a fixed default when a
 * key is absent. The alignment switch methods hard-code the same code numbers directly, with their
 * own defaults for unmatched input. The class holds no instance state, and the tables are written
 * only during type initialization, so no setup call is needed before any method.
 */
using System.Collections;

internal class ShapePositionConverter
    {
    /// <summary>
    /// Code of Column in the horizontal position tables; ToCode for a horizontal position returns
    /// it when the position is not found.
    /// </summary>
    private const int DefaultHorizontalPositionCode = 0;
    /// <summary>
    /// Code 2 is Paragraph's code, not Margin's, so an unmapped vertical position converts to
    /// Paragraph's code, while ToRelativeVerticalPosition falls back to Margin (code 0) for an
    /// unknown code.
    /// </summary>
    private const int DefaultVerticalPositionCode = 2;
    /// <summary>
    /// -1 is the code of None in both alignment code tables; GetHorizontalAlignmentCode and
    /// GetVerticalAlignmentCode return these when the enum value is not in their table.
    /// </summary>
    private const int DefaultHorizontalAlignmentCode = -1;
    private const int DefaultVerticalAlignmentCode = -1;

    //Hashtable that converts an integer to its RelativeHorizontalPosition
    private static readonly Hashtable HorizontalPositionByCode = new Hashtable();

    //Hashtable that converts RelativeHorizontalPosition to its integer equivalent
    private static readonly Hashtable CodeByHorizontalPosition = new Hashtable();
    
    // hash that stores numeric representation to RelativeVerticalPosition type
    private static readonly Hashtable VerticalPositionByCode = new Hashtable();

    // hash that stores RelativeVerticalPosition to its numeric representation
    private static readonly Hashtable CodeByVerticalPosition = new Hashtable();

    // hash that stores index to HorzAlign type
    private static readonly Hashtable HorizontalAlignmentByIndex = new Hashtable();

    // hash that stores HorzAlign to its index
    private static readonly Hashtable IndexByHorizontalAlignment = new Hashtable();

    // hash that stores index to VertAlign type
    private static readonly Hashtable VerticalAlignmentByIndex = new Hashtable();

    // hash that stores VertAlign to its index
    private static readonly Hashtable IndexByVerticalAlignment = new Hashtable();

    // hash that stores numeric representation to HorzAlign type
    private static readonly Hashtable HorizontalAlignmentByCode = new Hashtable();

    /// <summary>
    /// Reverse of HorizontalAlignmentByCode, read by GetHorizontalAlignmentCode; its numbers are
    /// repeated by hand in the horizontal ToAlignmentCode switch, so the two must be kept in step.
    /// </summary>
    private static readonly Hashtable CodeByHorizontalAlignment = new Hashtable();

    /// <summary>
    /// Maps code to ShapeVerticalAlignment; GetVerticalAlignment returns its raw entry, so a
    /// missing code gives null.
    /// </summary>
    private static readonly Hashtable VerticalAlignmentByCode = new Hashtable();

    /// <summary>
    /// Reverse of VerticalAlignmentByCode, read by GetVerticalAlignmentCode.
    /// </summary>
    private static readonly Hashtable CodeByVerticalAlignment = new Hashtable();

    /// <summary>
    /// Private so the type cannot be instantiated; every member is static.
    /// </summary>
    private ShapePositionConverter()
        {
        }

    /// <summary>
    /// Runs once before first use of any member. Hashtable.Add throws on a duplicate key, so
    /// repeating a code or enum value in any table makes type initialization fail, and every later
    /// call then throws TypeInitializationException.
    /// </summary>
    static ShapePositionConverter()
        {
        // Each forward table is paired with a reverse table holding the same entries swapped;
        // editing one without the other breaks round trips such as
        // ToCode(ToRelativeHorizontalPosition(1)) returning 1.
        HorizontalPositionByCode.Add(0, WelriTec.RelativeHorizontalPosition.Column);
        HorizontalPositionByCode.Add(1, WelriTec.RelativeHorizontalPosition.Margin);
        HorizontalPositionByCode.Add(2, WelriTec.RelativeHorizontalPosition.Page);
        CodeByHorizontalPosition.Add(WelriTec.RelativeHorizontalPosition.Column, 0);
        CodeByHorizontalPosition.Add(WelriTec.RelativeHorizontalPosition.Margin, 1);
        CodeByHorizontalPosition.Add(WelriTec.RelativeHorizontalPosition.Page, 2);
        
        // Vertical codes are not in the order they are added here: Page is 1 and Paragraph is 2,
        // and the reverse table must match.
        VerticalPositionByCode.Add(0, WelriTec.RelativeVerticalPosition.Margin);
        VerticalPositionByCode.Add(2, WelriTec.RelativeVerticalPosition.Paragraph);
        VerticalPositionByCode.Add(1, WelriTec.RelativeVerticalPosition.Page);
        CodeByVerticalPosition.Add(WelriTec.RelativeVerticalPosition.Margin, 0);
        CodeByVerticalPosition.Add(WelriTec.RelativeVerticalPosition.Paragraph, 2);
        CodeByVerticalPosition.Add(WelriTec.RelativeVerticalPosition.Page, 1);
        
        // Index tables number the alignments from 0 to 5, separately from the negative code tables
        // further down.
        HorizontalAlignmentByIndex.Add(0, WelriTec.ShapeHorizontalAlignment.None);
        HorizontalAlignmentByIndex.Add(1, WelriTec.ShapeHorizontalAlignment.Left);
        HorizontalAlignmentByIndex.Add(2, WelriTec.ShapeHorizontalAlignment.Center);
        HorizontalAlignmentByIndex.Add(3, WelriTec.ShapeHorizontalAlignment.Right);
        HorizontalAlignmentByIndex.Add(4, WelriTec.ShapeHorizontalAlignment.Inside);
        HorizontalAlignmentByIndex.Add(5, WelriTec.ShapeHorizontalAlignment.Outside);
        IndexByHorizontalAlignment.Add(WelriTec.ShapeHorizontalAlignment.None, 0);
        IndexByHorizontalAlignment.Add(WelriTec.ShapeHorizontalAlignment.Left, 1);
        IndexByHorizontalAlignment.Add(WelriTec.ShapeHorizontalAlignment.Center, 2);
        IndexByHorizontalAlignment.Add(WelriTec.ShapeHorizontalAlignment.Right, 3);
        IndexByHorizontalAlignment.Add(WelriTec.ShapeHorizontalAlignment.Inside, 4);
        IndexByHorizontalAlignment.Add(WelriTec.ShapeHorizontalAlignment.Outside, 5);
        
        // Inline takes index -1 here, while in the vertical code tables Inline is 0 and None is
        // -1.
        VerticalAlignmentByIndex.Add(0, WelriTec.ShapeVerticalAlignment.None);
        VerticalAlignmentByIndex.Add(-1, WelriTec.ShapeVerticalAlignment.Inline);
        VerticalAlignmentByIndex.Add(1, WelriTec.ShapeVerticalAlignment.Top);
        VerticalAlignmentByIndex.Add(2, WelriTec.ShapeVerticalAlignment.Center);
        VerticalAlignmentByIndex.Add(3, WelriTec.ShapeVerticalAlignment.Bottom);
        VerticalAlignmentByIndex.Add(4, WelriTec.ShapeVerticalAlignment.Inside);
        VerticalAlignmentByIndex.Add(5, WelriTec.ShapeVerticalAlignment.Outside);
        IndexByVerticalAlignment.Add(WelriTec.ShapeVerticalAlignment.None, 0);
        IndexByVerticalAlignment.Add(WelriTec.ShapeVerticalAlignment.Inline, -1);
        IndexByVerticalAlignment.Add(WelriTec.ShapeVerticalAlignment.Top, 1);
        IndexByVerticalAlignment.Add(WelriTec.ShapeVerticalAlignment.Center, 2);
        IndexByVerticalAlignment.Add(WelriTec.ShapeVerticalAlignment.Bottom, 3);
        IndexByVerticalAlignment.Add(WelriTec.ShapeVerticalAlignment.Inside, 4);
        IndexByVerticalAlignment.Add(WelriTec.ShapeVerticalAlignment.Outside, 5);
        
        // Horizontal codes step by -4 from Left at 0, with None set apart at -1; for example,
        // Right is 0 - 4 - 4 = -8.
        HorizontalAlignmentByCode.Add(-1, WelriTec.ShapeHorizontalAlignment.None);
        HorizontalAlignmentByCode.Add(0, WelriTec.ShapeHorizontalAlignment.Left);
        HorizontalAlignmentByCode.Add(-4, WelriTec.ShapeHorizontalAlignment.Center);
        HorizontalAlignmentByCode.Add(-8, WelriTec.ShapeHorizontalAlignment.Right);
        HorizontalAlignmentByCode.Add(-12, WelriTec.ShapeHorizontalAlignment.Inside);
        HorizontalAlignmentByCode.Add(-16, WelriTec.ShapeHorizontalAlignment.Outside);
        CodeByHorizontalAlignment.Add(WelriTec.ShapeHorizontalAlignment.None, -1);
        CodeByHorizontalAlignment.Add(WelriTec.ShapeHorizontalAlignment.Left, 0);
        CodeByHorizontalAlignment.Add(WelriTec.ShapeHorizontalAlignment.Center, -4);
        CodeByHorizontalAlignment.Add(WelriTec.ShapeHorizontalAlignment.Right, -8);
        CodeByHorizontalAlignment.Add(WelriTec.ShapeHorizontalAlignment.Inside, -12);
        CodeByHorizontalAlignment.Add(WelriTec.ShapeHorizontalAlignment.Outside, -16);
        
        // Vertical codes step the same way but start with Inline at 0, so Top is -4 and Outside
        // reaches -20.
        VerticalAlignmentByCode.Add(-1, WelriTec.ShapeVerticalAlignment.None);
        VerticalAlignmentByCode.Add(0, WelriTec.ShapeVerticalAlignment.Inline);
        VerticalAlignmentByCode.Add(-4, WelriTec.ShapeVerticalAlignment.Top);
        VerticalAlignmentByCode.Add(-8, WelriTec.ShapeVerticalAlignment.Center);
        VerticalAlignmentByCode.Add(-12, WelriTec.ShapeVerticalAlignment.Bottom);
        VerticalAlignmentByCode.Add(-16, WelriTec.ShapeVerticalAlignment.Inside);
        VerticalAlignmentByCode.Add(-20, WelriTec.ShapeVerticalAlignment.Outside);
        CodeByVerticalAlignment.Add(WelriTec.ShapeVerticalAlignment.None, -1);
        CodeByVerticalAlignment.Add(WelriTec.ShapeVerticalAlignment.Inline, 0);
        CodeByVerticalAlignment.Add(WelriTec.ShapeVerticalAlignment.Top, -4);
        CodeByVerticalAlignment.Add(WelriTec.ShapeVerticalAlignment.Center, -8);
        CodeByVerticalAlignment.Add(WelriTec.ShapeVerticalAlignment.Bottom, -12);
        CodeByVerticalAlignment.Add(WelriTec.ShapeVerticalAlignment.Inside, -16);
        CodeByVerticalAlignment.Add(WelriTec.ShapeVerticalAlignment.Outside, -20);
        }

    /// <summary>
    /// A missing key makes the Hashtable indexer return null, which maps to Column, so
    /// ToRelativeHorizontalPosition(5) gives Column.
    /// </summary>
    internal static WelriTec.RelativeHorizontalPosition ToRelativeHorizontalPosition(int code)
        {
        WelriTec.RelativeHorizontalPosition position;
        // The Hashtable indexer returns null for an absent key instead of throwing, which the null
        // test below relies on.
        object tempVar = HorizontalPositionByCode[code];
        if (tempVar == null)
            position = WelriTec.RelativeHorizontalPosition.Column;
        else
            position = (WelriTec.RelativeHorizontalPosition)tempVar;
        return (position);
        }

    /// <summary>
    /// The enum is boxed as the lookup key, and boxed enums compare by type and value, so a mapped
    /// member finds its entry; any other value yields 0.
    /// </summary>
    internal static int ToCode(WelriTec.RelativeHorizontalPosition position)
        {
        int code;
        object tempVar = CodeByHorizontalPosition[position];
        if (tempVar == null)
            code = DefaultHorizontalPositionCode;
        else
            code = (System.Int32)tempVar;
        return (code);
        }

    /// <summary>
    /// Unknown codes such as 3 give Margin, whose code is 0.
    /// </summary>
    internal static WelriTec.RelativeVerticalPosition ToRelativeVerticalPosition(int code)
        {
        WelriTec.RelativeVerticalPosition position;
        object tempVar = VerticalPositionByCode[code];
        if (tempVar == null)
            position = WelriTec.RelativeVerticalPosition.Margin;
        else
            position = (WelriTec.RelativeVerticalPosition)tempVar;
        return (position);
        }

    /// <summary>
    /// Unknown positions give 2, so an unmapped position converted here and back through
    /// ToRelativeVerticalPosition comes out as Paragraph.
    /// </summary>
    internal static int ToCode(WelriTec.RelativeVerticalPosition position)
        {
        int code;
        object tempVar = CodeByVerticalPosition[position];
        if (tempVar == null)
            code = DefaultVerticalPositionCode;
        else
            code = (System.Int32)tempVar;
        return (code);
        }

    /// <summary>
    /// Returns the boxed enum, or null when the code is not in the table; for example, -2 gives
    /// null. Callers must test for null before casting, unlike with ToShapeHorizontalAlignment,
    /// which maps -2 to Left.
    /// </summary>
    internal static object GetHorizontalAlignment(int code)
        {
        return (HorizontalAlignmentByCode[code]);
        }

    /// <summary>
    /// Table-based counterpart of ToAlignmentCode; both give the same codes for the six mapped
    /// members, but for an unmapped value this returns -1 and the switch returns 0.
    /// </summary>
    internal static int GetHorizontalAlignmentCode(WelriTec.ShapeHorizontalAlignment alignment)
        {
        int code;
        object tempVar = CodeByHorizontalAlignment[alignment];
        if (tempVar == null)
            code = DefaultHorizontalAlignmentCode;
        else
            code = (System.Int32)tempVar;
        return (code);
        }

    internal static int ToAlignmentCode(WelriTec.ShapeHorizontalAlignment alignment)
        {
        switch (alignment)
            {
            case WelriTec.ShapeHorizontalAlignment.Left:

                return 0;

            case WelriTec.ShapeHorizontalAlignment.Right:

                return -8;

            case WelriTec.ShapeHorizontalAlignment.Inside:

                return -12;

            case WelriTec.ShapeHorizontalAlignment.None:

                return -1;

            case WelriTec.ShapeHorizontalAlignment.Center:

                return -4;

            case WelriTec.ShapeHorizontalAlignment.Outside:

                return -16;

            // An unmapped value returns Left's code 0, not None's -1.
            default:
                return 0;
            }
        }

    /// <summary>
    /// Accepts -2 and -3 besides the table codes, mapping both to Left, and never returns null; any
    /// other unmatched code, for example 7, also gives Left.
    /// </summary>
    internal static WelriTec.ShapeHorizontalAlignment ToShapeHorizontalAlignment(int code)
        {
        switch (code)
            {
            case -8:

                return WelriTec.ShapeHorizontalAlignment.Right;

            case -12:

                return WelriTec.ShapeHorizontalAlignment.Inside;

            case 0:

                return WelriTec.ShapeHorizontalAlignment.Left;

            case -4:

                return WelriTec.ShapeHorizontalAlignment.Center;

            case -2:

                return WelriTec.ShapeHorizontalAlignment.Left;

            case -3:

                return WelriTec.ShapeHorizontalAlignment.Left;

            case -1:

                return WelriTec.ShapeHorizontalAlignment.None;

            case -16:

                return WelriTec.ShapeHorizontalAlignment.Outside;

            default:
                return WelriTec.ShapeHorizontalAlignment.Left;
            }
        }

    /// <summary>
    /// Like GetHorizontalAlignment, it returns null for codes absent from VerticalAlignmentByCode,
    /// including -2 and -3.
    /// </summary>
    internal static object GetVerticalAlignment(int code)
        {
        return (VerticalAlignmentByCode[code]);
        }

    /// <summary>
    /// Unmapped alignments return -1, None's code.
    /// </summary>
    internal static int GetVerticalAlignmentCode(WelriTec.ShapeVerticalAlignment alignment)
        {
        int code;
        object tempVar = CodeByVerticalAlignment[alignment];
        if (tempVar == null)
            code = DefaultVerticalAlignmentCode;
        else
            code = (System.Int32)tempVar;
        return (code);
        }

    internal static int ToAlignmentCode(WelriTec.ShapeVerticalAlignment alignment)
        {
        switch (alignment)
            {
            case WelriTec.ShapeVerticalAlignment.Center:

                return -8;

            case WelriTec.ShapeVerticalAlignment.Top:

                return -4;

            case WelriTec.ShapeVerticalAlignment.Inline:

                return 0;

            case WelriTec.ShapeVerticalAlignment.Bottom:

                return -12;

            case WelriTec.ShapeVerticalAlignment.None:

                return -1;

            case WelriTec.ShapeVerticalAlignment.Inside:

                return -16;

            case WelriTec.ShapeVerticalAlignment.Outside:

                return -20;

            // An unmapped value returns -4, Top's code, whereas GetVerticalAlignmentCode returns
            // -1 for the same input.
            default:
                return -4;
            }
        }

    /// <summary>
    /// Mirrors ToShapeHorizontalAlignment with Top as the fallback: -2, -3 and any unmatched code
    /// give Top rather than null.
    /// </summary>
    internal static WelriTec.ShapeVerticalAlignment ToShapeVerticalAlignment(int code)
        {
        switch (code)
            {
            case -8:

                return WelriTec.ShapeVerticalAlignment.Center;

            case -4:

                return WelriTec.ShapeVerticalAlignment.Top;

            case 0:

                return WelriTec.ShapeVerticalAlignment.Inline;

            case -2:

                return WelriTec.ShapeVerticalAlignment.Top;

            case -3:

                return WelriTec.ShapeVerticalAlignment.Top;

            case -12:

                return WelriTec.ShapeVerticalAlignment.Bottom;

            case -1:

                return WelriTec.ShapeVerticalAlignment.None;

            case -16:

                return WelriTec.ShapeVerticalAlignment.Inside;

            case -20:

                return WelriTec.ShapeVerticalAlignment.Outside;

            default:
                return WelriTec.ShapeVerticalAlignment.Top;
            }
        }
    }
