/*
 * Converts between text values and four table enums (row alignment, row height type, cell merge
 * and vertical alignment), with one Parse and one Format method for each. Every expected string
 * comes from a call to ColumnCollection.b with a literal and a number, so the text values cannot
 * be read here. The Parse methods compare with ordinal, case-sensitive string equality and fall
 * back to a default enum value rather than throwing. The Format methods return an empty string for
 * any enum value they have no case for. The methods are static, independent and share no state.
 */
using WelriTec.Collections;
using WelriTec.Documents;

internal class AlignmentConverter
{
    /// <summary>
    /// Tests the input against each ColumnCollection.b result in order and returns the enum of the
    /// first match, so branch order decides the result when strings coincide.
    /// </summary>
    internal static RowAlignment ParseRowAlignment(string A_0)
    {
        string text = A_0;
        // Null input returns Left early, the same default as unmatched text.
        if (text == null)
        {
            return RowAlignment.Left;
        }
        if (text == ColumnCollection.b("Pu{r", 13))
        {
            return RowAlignment.Left;
        }
        if (text == ColumnCollection.b("Pu{r", 13))
        {
            return RowAlignment.Left;
        }
        if (text == ColumnCollection.b("Pu{r", 13))
        {
            return RowAlignment.Center;
        }
        if (text == ColumnCollection.b("Pu{r", 13))
        {
            return RowAlignment.Right;
        }
        if (text == ColumnCollection.b("Pu{r", 13))
        {
            return RowAlignment.Right;
        }
        // Any text that matches no branch also yields Left, so malformed input never throws.
        return RowAlignment.Left;
    }

    /// <summary>
    /// A RowAlignment value outside the three cases, such as one cast from an integer, reaches the
    /// final return and yields an empty string.
    /// </summary>
    internal static string FormatRowAlignment(RowAlignment A_0)
    {
        switch (A_0)
        {
            case RowAlignment.Left:
                return ColumnCollection.b("ma", 16);
            case RowAlignment.Center:
                return ColumnCollection.b("ma", 16);
            case RowAlignment.Right:
                return ColumnCollection.b("ma", 16);
        }
        return "";
    }

    /// <summary>
    /// Works like ParseRowAlignment, with Auto as the default for both null and unmatched text.
    /// </summary>
    internal static TableRowHeightType ParseRowHeightType(string A_0)
    {
        string text = A_0;
        if (text == null)
        {
            return TableRowHeightType.Auto;
        }
        if (text == ColumnCollection.b("q0y^more", 18))
        {
            return TableRowHeightType.Auto;
        }
        if (text == ColumnCollection.b("q0y^more", 18))
        {
            return TableRowHeightType.Exactly;
        }
        if (text == ColumnCollection.b("q0y^more", 18))
        {
            return TableRowHeightType.AtLeast;
        }
        if (text == ColumnCollection.b("q0y^more", 18))
        {
            return TableRowHeightType.AtLeast;
        }
        return TableRowHeightType.Auto;
    }

    /// <summary>
    /// A_1 changes the result only when A_0 is AtLeast and has no effect for any other value.
    /// </summary>
    internal static string FormatRowHeightType(TableRowHeightType A_0, bool A_1)
    {
        switch (A_0)
        {
            case TableRowHeightType.AtLeast:
                if (A_1)
                {
                    return ColumnCollection.b("(0gb {I", 11);
                }
                return ColumnCollection.b("(0gb {I", 11);
            case TableRowHeightType.Exactly:
                return ColumnCollection.b("(0gb {I", 11);
            case TableRowHeightType.Auto:
                return ColumnCollection.b("(0gb {I", 11);
        }
        return "";
    }

    /// <summary>
    /// Null or unmatched text gives None, so a missing value leaves the cell unmerged.
    /// </summary>
    internal static CellMerge ParseCellMerge(string A_0)
    {
        string text = A_0;
        if (text == null)
        {
            return CellMerge.None;
        }
        if (text == ColumnCollection.b("HqE9q)^", 18))
        {
            return CellMerge.Continue;
        }
        if (text == ColumnCollection.b("HqE9q)^", 18))
        {
            return CellMerge.Start;
        }
        return CellMerge.None;
    }

    /// <summary>
    /// CellMerge.None has no case, so it maps to the empty string.
    /// </summary>
    internal static string FormatCellMerge(CellMerge A_0)
    {
        switch (A_0)
        {
            case CellMerge.Continue:
                return ColumnCollection.b("hr\x007F7!u=1X|X__", 10);
            case CellMerge.Start:
                return ColumnCollection.b("hr\x007F7!u=1X|X__", 10);
        }
        return "";
    }

    /// <summary>
    /// Null and unmatched text both default to Top.
    /// </summary>
    internal static VerticalAlignment ParseVerticalAlignment(string A_0)
    {
        string text = A_0;
        if (text == null)
        {
            return VerticalAlignment.Top;
        }
        if (text == ColumnCollection.b("GsD6Wfc/", 12))
        {
            return VerticalAlignment.Top;
        }
        if (text == ColumnCollection.b("GsD6Wfc/", 12))
        {
            return VerticalAlignment.Middle;
        }
        if (text == ColumnCollection.b("GsD6Wfc/", 12))
        {
            return VerticalAlignment.Bottom;
        }
        return VerticalAlignment.Top;
    }

    /// <summary>
    /// A value with no case, such as one cast from an integer, returns an empty string.
    /// </summary>
    internal static string FormatVerticalAlignment(VerticalAlignment A_0)
    {
        switch (A_0)
        {
            case VerticalAlignment.Top:
                return ColumnCollection.b("~(\x0081 K9P~~~", 13);
            case VerticalAlignment.Middle:
                return ColumnCollection.b("~(\x0081 K9P~~~", 13);
            case VerticalAlignment.Bottom:
                return ColumnCollection.b("~(\x0081 K9P~~~", 13);
        }
        return "";
    }
}
