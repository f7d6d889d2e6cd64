/*
 * Maps four table and cell settings between enum values and their style strings, in both
 * directions: row alignment, row height rule, cell merge state and vertical alignment. Each Parse
 * method falls back to a default for any string it does not know, including null. Each ToString
 * method returns an empty string for values outside its named members. Some empty results parse
 * back as the default. For example, CellMerge.None becomes an empty string, which ParseCellMerge
 * reads back as None.
 */
using WelriTec.Documents;

/// <summary>
/// Converts table and cell enumerations to and from their style strings
/// </summary>
internal class EnumStringConverter
{
    /// <summary>
    /// Converts od:style to the RowAlignment
    /// </summary>
    /// <param name="value">od:style</param>
    /// <returns>RowAlignment</returns>
    internal static RowAlignment ParseRowAlignment(string value)
    {
        // A null, empty or unknown value reaches the default label that shares its body with
        // text-align-left, so it gives Left.
        switch (value)
        {
            case "text-align-left":
            default:
                return RowAlignment.Left;
            case "text-align-center":
                return RowAlignment.Center;
            case "text-align-right":
                return RowAlignment.Right;
        }
    }


    internal static string RowAlignmentToString(RowAlignment c)
    {

        switch (c)
        {
            case RowAlignment.Left:
                return "text-align-left";
            case RowAlignment.Center:
                return "text-align-center";
            case RowAlignment.Right:
                return "text-align-right";
            default:
                // Only reached for values outside the three named members, such as a cast integer.
                // The empty result parses back as Left.
                return "";
        }
    }

    /// <summary>
    /// Converts od:style:parent-style-name to the TableRowHeightRule
    /// </summary>
    /// <param name="value">row height</param>
    /// <returns>TableRowHeightRule</returns>
    internal static TableRowHeightType ParseRowHeightType(string value)
    {
        // Only these two exact strings pick a rule, and any other value, null included, gives
        // Auto. The string == comparison is ordinal and case-sensitive, so "Row-Height-Min" also
        // gives Auto.
        if (value == "row-height-fixed")
            return TableRowHeightType.Exactly;
        else
            if (value == "row-height-min")
                return TableRowHeightType.AtLeast;
            else
                return TableRowHeightType.Auto;
    }

    internal static string RowHeightTypeToString(TableRowHeightType heightType, bool heightValueIsZero)
    {
        switch (heightType)
        {
            case TableRowHeightType.AtLeast:
                // A zero minimum height is written as no string at all. For example, AtLeast with
                // heightValueIsZero true returns an empty string, which ParseRowHeightType reads
                // as Auto, while a nonzero AtLeast gives row-height-min.
                if (heightValueIsZero)
                    return "";
                else
                    return "row-height-min";
            case TableRowHeightType.Exactly:
                return "row-height-fixed";
            case TableRowHeightType.Auto:
                return "row-height-fixed";
            default:
                return "";
        }
    }

    /// <summary>
    /// Converts od:number-matrix-columns-spanned or od:number-matrix-rows-spanned to the CellMerge
    /// </summary>
    /// <param name="value">value matrix cell span</param>
    /// <returns>CellMerge</returns>
    internal static CellMerge ParseCellMerge(string value)
    {
        // The value is compared as text. "1" and anything else unmatched, such as "2" or null,
        // give None. Only the exact words covered and start mark a merged cell.
        switch (value)
        {
            case "1":
            default:
                return CellMerge.None;
            case "covered":
                return CellMerge.Continue;
            case "start":
                return CellMerge.Start;
        }
    }

    internal static string CellMergeToString(CellMerge c)
    {
        switch (c)
        {
            case CellMerge.None:
                // None writes nothing, and ParseCellMerge reads the empty string back as None
                // through its default branch.
                return "";
            case CellMerge.Continue:
                return "covered";
            case CellMerge.Start:
                return "start";
            default:
                return "";
        }
    }

    /// <summary>
    /// Converts od:style to the VerticalAlignment
    /// </summary>
    /// <param name="value">od:style</param>
    /// <returns>VerticalAlignment</returns>
    internal static VerticalAlignment ParseVerticalAlignment(string value)
    {
        // Unknown or null strings fall through to Top, the same result as the explicit top string.
        switch (value)
        {
            case "cell-vertical-align-top":
            default:
                return VerticalAlignment.Top;
            case "cell-vertical-align-middle":
                return VerticalAlignment.Middle;
            case "cell-vertical-align-bottom":
                return VerticalAlignment.Bottom;
        }
    }

    internal static string VerticalAlignmentToString(VerticalAlignment c)
    {
        switch (c)
        {
            case VerticalAlignment.Top:
                return "cell-vertical-align-top";
            case VerticalAlignment.Middle:
                return "cell-vertical-align-middle";
            case VerticalAlignment.Bottom:
                return "cell-vertical-align-bottom";
            default:
                return "";
        }
    }
}
