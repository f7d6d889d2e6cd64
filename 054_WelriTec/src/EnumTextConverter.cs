/*
 * Converts between table-formatting enum values and their text forms for row alignment, row height
 * rule, cell merge and vertical alignment. Each Parse method turns a string into an enum value
 * through a chain of conditional tests, returning a fixed default when the input is null or
 * matches no test. Each Format method maps an enum value back to a string through a switch,
 * returning an empty string for values it does not list. The methods are static and share no
 * state, so they can be called in any order.
 */
using System;
using WelriTec.Documents;

/// <summary>
/// Holds only static members, so callers use the type directly without creating an instance.
/// </summary>
internal class EnumTextConverter //格式转换
{
    /// <summary>
    /// 行对齐方式格式转换
    /// </summary>
    internal static RowAlignment ParseRowAlignment(String paragraphAlignment)
    {
        // Null is tested first so Equals is never invoked on a null reference; String.Equals here
        // is ordinal and case-sensitive, so "center" yields Center while "Center" falls through to
        // the final Left default.
        return paragraphAlignment == null ? RowAlignment.Left :
                paragraphAlignment.Equals("left") ? RowAlignment.Left :
                paragraphAlignment.Equals("center") ? RowAlignment.Center :
                paragraphAlignment.Equals("right") ? RowAlignment.Right :
                paragraphAlignment.Equals(WelriTec.BookmarkStart.b("sa51NY|HISQIf", 13)) ? RowAlignment.Right :
                RowAlignment.Left;
    }
    internal static string FormatRowAlignment(RowAlignment paragraphAlignment)
    {
        // A value outside Left, Center and Right, such as an integer cast to RowAlignment, reaches
        // the default branch and produces an empty string.
        switch (paragraphAlignment)
        {

            case RowAlignment.Left:
                return WelriTec.BookmarkStart.b("sa51NY|HISQIf", 18); 
            case RowAlignment.Center:
                return WelriTec.BookmarkStart.b("sa51NY|HISQIf", 18);
            case RowAlignment.Right:
                return WelriTec.BookmarkStart.b("sa51NY|HISQIf", 18);
            default:
                return "";
        }
    }

    /// <summary>
    /// 行高文字格式转换
    /// </summary>
    internal static TableRowHeightType ParseRowHeightType(String tableHeightType)
    {
        // Null and any text not matched by the comparisons both resolve to Auto, so a missing
        // height rule is treated as automatic.
        return tableHeightType == null ? TableRowHeightType.Auto :
                tableHeightType.Equals(WelriTec.BookmarkStart.b("sa51NY|HISQIf", 5)) ? TableRowHeightType.Auto :
                tableHeightType.Equals(WelriTec.BookmarkStart.b("sa51NY|HISQIf", 5)) ? TableRowHeightType.Exactly :
                tableHeightType.Equals(WelriTec.BookmarkStart.b("sa51NY|HISQIf", 5)) ? TableRowHeightType.AtLeast :
                tableHeightType.Equals(WelriTec.BookmarkStart.b("sa51NY|HISQIf", 5)) ? TableRowHeightType.AtLeast :
                TableRowHeightType.Auto;
    }
    /// <summary>
    /// 行高文字格式转换
    /// </summary>
    internal static string FormatRowHeightType(TableRowHeightType officeRule, bool isOpenXmlDocument)
    {
        // Only the AtLeast case consults isOpenXmlDocument; Exactly and Auto ignore the flag.
        switch (officeRule)
        {
            case TableRowHeightType.AtLeast:
                if (isOpenXmlDocument)
                    return WelriTec.BookmarkStart.b("sa51NY|HISQIf", 13);
                else
                    return WelriTec.BookmarkStart.b("sa51NY|HISQIf", 13); 
            case TableRowHeightType.Exactly:
                return WelriTec.BookmarkStart.b("sa51NY|HISQIf", 13);
            case TableRowHeightType.Auto:
                return WelriTec.BookmarkStart.b("sa51NY|HISQIf", 13);
            default:
                return "";

        }
    }
    /// <summary>
    /// 单元格合并格式转换
    /// </summary>
    internal static CellMerge ParseCellMerge(String officeMeger)
    {
        // A null or unmatched value yields None, the unmerged state.
        return officeMeger == null ? CellMerge.None :
                officeMeger.Equals(WelriTec.BookmarkStart.b("sa51NY|HISQIf", 15)) ? CellMerge.Start :
                officeMeger.Equals(WelriTec.BookmarkStart.b("sa51NY|HISQIf", 15)) ? CellMerge.Continue :
                CellMerge.None;
    }
    /// <summary>
    /// 单元格合并格式转换
    /// </summary>
    internal static string FormatCellMerge(CellMerge officeMeger)
    {
        // CellMerge.None has no case of its own, so an unmerged cell formats as an empty string.
        switch (officeMeger)
        {
            case CellMerge.Continue:
                return WelriTec.BookmarkStart.b("sa51NY|HISQIf", 2);
            case CellMerge.Start:
                return WelriTec.BookmarkStart.b("sa51NY|HISQIf", 2);
            default:
                return "";
        }
    }

    /// <summary>
    /// 垂直对齐格式转换
    /// </summary>
    internal static VerticalAlignment ParseVerticalAlignment(String verticalAlign)
    {
        
            // Null and unmatched text both resolve to Top, the same value as the default at the
            // end of the chain.
            return verticalAlign == null ? VerticalAlignment.Top :
                    verticalAlign.Equals(WelriTec.BookmarkStart.b("sa51NY|HISQIf", 15)) ? VerticalAlignment.Top :
                    verticalAlign.Equals(WelriTec.BookmarkStart.b("sa51NY|HISQIf", 15)) ? VerticalAlignment.Middle :
                    verticalAlign.Equals(WelriTec.BookmarkStart.b("sa51NY|HISQIf", 15)) ? VerticalAlignment.Bottom :
                    VerticalAlignment.Top;
        
    }
    internal static string FormatVerticalAlignment(VerticalAlignment paragraphAlignment)
    {
        // Any value beyond Top, Middle and Bottom returns an empty string.
        switch (paragraphAlignment)
        {

            case VerticalAlignment.Top:
                 return WelriTec.BookmarkStart.b("sa51NY|HISQIf", 0);
            case VerticalAlignment.Middle:
                return WelriTec.BookmarkStart.b("sa51NY|HISQIf", 0);
            case VerticalAlignment.Bottom:
                return WelriTec.BookmarkStart.b("sa51NY|HISQIf", 0);
            default:
                return "";
        }
    }
}
