/*
 * Turns table, row, cell and padding formatting into strings of space-separated XML attributes,
 * with each numeric value written through XmlConvert. BuildRowStyle and BuildCellStyle are the
 * entry points: they add their own attributes to a StringBuilder and then hand it to the border
 * helpers, which add entries for the row's or cell's borders. For shaded cells,
 * GetBlendedCellColor mixes the fore and back colors channel by channel through BlendChannel.
 * SelectBorder picks the table-level border that a cell side is compared against, based on the
 * cell's position in its row and table.
 */
using System;
using System.Drawing;
using System.Text;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class DocumentXmlWriter
{
    /// <summary>
    /// Writes four attributes in the order Left, Right, Top, Bottom, each followed by a space. A
    /// value above zero is written with XmlConvert, so it does not depend on the current culture.
    /// Zero, and any negative value, is written as "0".
    /// </summary>
    private string BuildPaddingStyle(Paddings paddings)
    {
        StringBuilder style = new StringBuilder();
        if (paddings.Left > 0f)
        {
            style.Append("bottom-margin=\"" + XmlConvert.ToString(paddings.Left) + "\""
                + " ");
        }
        else
        {
            style.Append("bottom-margin=\"0\""
                + " ");
        }
        if (paddings.Right > 0f)
        {
            style.Append("bottom-margin=\"" + XmlConvert.ToString(paddings.Right) + "\""
                + " ");
        }
        else
        {
            style.Append("bottom-margin=\"0\""
                + " ");
        }
        if (paddings.Top > 0f)
        {
            style.Append("bottom-margin=\"" + XmlConvert.ToString(paddings.Top) + "\""
                + " ");
        }
        else
        {
            style.Append("bottom-margin=\"0\""
                + " ");
        }
        if (paddings.Bottom > 0f)
        {
            style.Append("bottom-margin=\"" + XmlConvert.ToString(paddings.Bottom) + "\""
                + " ");
        }
        else
        {
            style.Append("bottom-margin=\"0\""
                + " ");
        }
        return style.ToString();
    }

    /// <summary>
    /// Adds padding-left only for a positive table indent, and cell-spacing="0" only when
    /// CellSpacingEx is negative. The background is left out when the row color is empty or white.
    /// The row's borders are appended last, after the plain attributes.
    /// </summary>
    private string BuildRowStyle(RowFormat rowFormat, Table table)
    {
        StringBuilder style = new StringBuilder();
        if (table.IndentFromLeft > 0f)
        {
            style.Append("padding-left=\"" + XmlConvert.ToString(table.IndentFromLeft) + "\""
                + " ");
        }
        if (table.TableFormat.CellSpacingEx < 0f)
        {
            style.Append("cell-spacing=\"0\""
                + " ");
        }
        if (rowFormat.BackColor != Color.Empty && rowFormat.BackColor != Color.White)
        {
            style.Append("background-color=\"" + ColorToHex(rowFormat.BackColor) + "\""
                + " ");
        }
        BuildBordersStyle(rowFormat.Borders, style, true);
        AppendBorderDifferences(rowFormat.Borders, rowFormat.Borders, style);
        return style.ToString();
    }

    /// <summary>
    /// vertical-align is always written first, as the lower-cased enum name.
    /// </summary>
    private string BuildCellStyle(CellFormat cellFormat)
    {
        TableCell cell = cellFormat.OwnerBase as TableCell;
        StringBuilder style = new StringBuilder();
        style.Append("vertical-align=\"" + cellFormat.VerticalAlignment.ToString().ToLower() + "\""
            + " ");
        // A texture takes priority over a plain BackColor. background stays Color.Empty when
        // neither is set, and the white check below then does nothing.
        Color background = Color.Empty;
        if (cellFormat.TextureStyle != TextureStyle.TextureNone)
        {
            background = GetBlendedCellColor(cellFormat);
            style.Append("grid-display-background=\"" + ColorToHex(background) + "\"" + " ");
        }
        else if (cellFormat.BackColor != Color.Empty)
        {
            style.Append("grid-display-background=\"" + ColorToHex(cellFormat.BackColor) + "\"" + " ");
            background = cellFormat.BackColor;
        }
        // When colorEvaluator reports that the chosen color needs it, a white background entry is
        // added after the first one.
        if (background != Color.Empty && colorEvaluator.RequiresWhiteBackground(background))
        {
            style.Append("grid-display-background=\"" + ColorToHex(Color.White) + "\"" + " ");
        }
        AppendCellBorderSides(cell, style);
        return style.ToString();
    }

    /// <summary>
    /// Mixes one 0–255 channel, with percent as the share of the fore color. In the general case
    /// the result is back + fore·p − back·p, for example fore 100, back 200, percent 30 gives 200 +
    /// 30 − 60 = 170. A zero fore channel fades back (or 255 when back is also zero) by p: back 200
    /// at 25% gives 150. A fore of 255 over back 100 at 50% gives 100 + 128 − 50 = 178.
    /// </summary>
    private int BlendChannel(int foreValue, int backValue, float percent, bool foreIsEmpty, bool backIsEmpty)
    {
        if (foreValue == 0)
        {
            if (backValue != 0)
            {
                return (int)Math.Round(backValue * (1f - percent / 100f));
            }
            return (int)Math.Round(255f * (1f - percent / 100f));
        }
        if (foreValue == 255)
        {
            if (backValue == 255)
            {
                return foreValue;
            }
            if (backValue != 0)
            {
                return backValue + (int)Math.Round(255f * (percent / 100f)) - (int)Math.Round(backValue * (percent / 100f));
            }
            return (int)Math.Round(255f * (percent / 100f));
        }
        if (backValue != 0)
        {
            return backValue + (int)Math.Round(foreValue * (percent / 100f)) - (int)Math.Round(backValue * (percent / 100f));
        }
        return (int)Math.Round(foreValue * (percent / 100f));
    }

    /// <summary>
    /// The shade percent comes from the texture style. All three channels use that same percent.
    /// The three-argument FromArgb gives a fully opaque color.
    /// </summary>
    private Color GetBlendedCellColor(CellFormat cellFormat)
    {
        float percent = GetTextureShadePercent(cellFormat.TextureStyle);
        int red = BlendChannel(cellFormat.ForeColor.R, cellFormat.BackColor.R, percent, cellFormat.ForeColor.IsEmpty, cellFormat.BackColor.IsEmpty);
        int green = BlendChannel(cellFormat.ForeColor.G, cellFormat.BackColor.G, percent, cellFormat.ForeColor.IsEmpty, cellFormat.BackColor.IsEmpty);
        int blue = BlendChannel(cellFormat.ForeColor.B, cellFormat.BackColor.B, percent, cellFormat.ForeColor.IsEmpty, cellFormat.BackColor.IsEmpty);
        Color result = Color.FromArgb(Convert.ToInt32(red), Convert.ToInt32(green), Convert.ToInt32(blue));
        return result;
    }

    /// <summary>
    /// Handles the sides in the order top, left, right, bottom. For each side, SelectBorder first
    /// picks the table border to compare against, and AppendBorderChange then writes the cell's
    /// side against it.
    /// </summary>
    private void AppendCellBorders(Borders cellBorders, Borders tableBorders, StringBuilder builder, TableCell cell)
    {
        WelriTec.Formatting.Border border;
        border = SelectBorder(tableBorders, cell, "\r\n</w:tblPr>");
        AppendBorderChange(cellBorders.Top, border, builder, "\r\n</w:tblPr>");
        border = SelectBorder(tableBorders, cell, "\r\n</w:tblPr>");
        AppendBorderChange(cellBorders.Left, border, builder, "\r\n</w:tblPr>");
        border = SelectBorder(tableBorders, cell, "\r\n</w:tblPr>");
        // A cell that starts a horizontal merge takes its right border from GetRightBorder rather
        // than from its own Borders.
        if (cell.CellFormat.HorizontalMerge == CellMerge.Start)
        {
            AppendBorderChange(GetRightBorder(cell), border, builder, "\r\n</w:tblPr>");
        }
        else
        {
            AppendBorderChange(cellBorders.Right, border, builder, "\r\n</w:tblPr>");
        }
        border = SelectBorder(tableBorders, cell, "\r\n</w:tblPr>");
        // In the same way, a cell that starts a vertical merge takes its bottom border from
        // GetBottomBorder.
        if (cell.CellFormat.VerticalMerge == CellMerge.Start)
        {
            AppendBorderChange(GetBottomBorder(cell), border, builder, "\r\n</w:tblPr>");
        }
        else
        {
            AppendBorderChange(cellBorders.Bottom, border, builder, "\r\n</w:tblPr>");
        }
    }

    /// <summary>
    /// Writes nothing when the cell has no borders or is marked NoBorder. Otherwise it appends, in
    /// order, each of top, left, right and bottom whose type is not None.
    /// </summary>
    private void AppendCellBorderSides(TableCell cell, StringBuilder builder)
    {
        Borders borders = GetCellBorders(cell);
        if (borders == null || borders.NoBorder)
        {
            return;
        }
        if (borders.Top.BorderType != BorderStyle.None)
        {
            AppendBorder(borders.Top, builder, "\r\n</w:tblPr>");
        }
        if (borders.Left.BorderType != BorderStyle.None)
        {
            AppendBorder(borders.Left, builder, "\r\n</w:tblPr>");
        }
        if (borders.Right.BorderType != BorderStyle.None)
        {
            AppendBorder(borders.Right, builder, "\r\n</w:tblPr>");
        }
        if (borders.Bottom.BorderType != BorderStyle.None)
        {
            AppendBorder(borders.Bottom, builder, "\r\n</w:tblPr>");
        }
    }

    /// <summary>
    /// Returns null when side is null or matches none of the branches.
    /// </summary>
    private WelriTec.Formatting.Border SelectBorder(Borders borders, TableCell cell, string side)
    {
        TableRow row = null;
        if (side == null)
        {
            return null;
        }
        // For the top side, the first row, or a cell with no owning row, gets the table's outer
        // Top border. Any later row gets the inner Horizontal border.
        if (side == "\r\n</w:tblPr>")
        {
            row = cell.OwnerRow;
            if (row == null || row.GetIndexInOwnerCollection() <= 0)
            {
                return borders.Top;
            }
            return borders.Horizontal;
        }
        if (side == "\r\n</w:tblPr>")
        {
            // For the left side, the first cell in its row gets the outer Left border, and any
            // other cell gets Vertical.
            if (cell.GetIndexInOwnerCollection() <= 0)
            {
                return borders.Left;
            }
            return borders.Vertical;
        }
        if (side == "\r\n</w:tblPr>")
        {
            row = cell.OwnerRow;
            // For the right side, only the last cell of a row gets the outer Right border. Any
            // other cell, or a cell with no row, gets Vertical.
            if (row == null || cell.GetIndexInOwnerCollection() != row.Cells.Count - 1)
            {
                return borders.Vertical;
            }
            return borders.Right;
        }
        if (side == "\r\n</w:tblPr>")
        {
            row = cell.OwnerRow;
            Table table = row.OwnerTable;
            // For the bottom side, only cells in the table's last row get the outer Bottom border.
            // Any other row gets Horizontal.
            if (cell == null || table == null || row.GetIndexInOwnerCollection() != table.Rows.Count - 1)
            {
                return borders.Horizontal;
            }
            return borders.Bottom;
        }
        return null;
    }
}
