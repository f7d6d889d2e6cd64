/*
 * Turns table, row and cell formatting into text and attributes on the shared xmlWriter, and maps
 * text-box shape enums onto table alignment and border enums. WriteTableProperties and
 * WriteRowProperties write attributes directly. The RowFormatToText, CellFormatToText and
 * PaddingsToText helpers return strings built from fragments for their callers to place. Cell
 * borders are resolved through merge-aware helpers before each side is appended. NextFileName and
 * EnsureOutputDirectory share fileCounter, directoryCreated, isEmbeddedStyle, basePath and
 * fileBaseName to name image outputs and create their folder.
 */
using System;
using System.Drawing;
using System.Text;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class DocumentXmlWriter2
{
    /// <summary>
    /// Collects alignment, indent and preferred-width fragments into one string that is written as
    /// a single attribute at the end. The cell-spacing attribute is written in every case. Left
    /// alignment adds a fragment only for text-box tables, and that fragment formats the vertical
    /// position before the horizontal one.
    /// </summary>
    private void WriteTableProperties(WelriTec.Table table)
    {
        string text = string.Empty;
        if (table.TableFormat.HorizontalAlignment == WelriTec.Documents.RowAlignment.Left)
        {
            if (table.IsTextBox)
            {
                text += "";
                text += string.Format("", table.TableFormat.Positioning.VertPosition, table.TableFormat.Positioning.HorizPosition);
            }
        }
        else if (table.TableFormat.HorizontalAlignment == WelriTec.Documents.RowAlignment.Right)
        {
            text += "";
        }
        else if (table.TableFormat.HorizontalAlignment == WelriTec.Documents.RowAlignment.Center)
        {
            text += "";
        }
        // Spacing of zero or less takes the fallback branch, which writes a fixed attribute and
        // also appends a fragment to the combined text.
        if (table.TableFormat.CellSpacing > 0f)
        {
            xmlWriter.WriteAttributeString("", XmlConvert.ToString(UnitConverter3.GetInstance().ConvertUnits(table.TableFormat.CellSpacing, Spire.Layouting.PrintUnits.Point)));
        }
        else
        {
            xmlWriter.WriteAttributeString("", "");
            text += "";
        }
        // An indent of zero or less adds nothing.
        if (table.TableFormat.LeftIndent > 0f)
        {
            string text2 = text;
            text = text2 + "" + Convert.ToString(table.TableFormat.LeftIndent) + "";
        }
        if (table.PreferredWidth != null)
        {
            WidthType widthType = table.PreferredWidth.Type;
            // Percentage values are written unchanged. Width types other than Percentage and Twip
            // add no fragment.
            if (widthType == WelriTec.WidthType.Percentage)
            {
                float num2 = table.PreferredWidth.Value;
                string text2 = text;
                text = text2 + "" + Convert.ToString(num2) + "";
            }
            else if (widthType == WelriTec.WidthType.Twip)
            {
                // A twip is a twentieth of a point, so 1440 twips becomes 72.
                float num2 = table.PreferredWidth.Value / 20f;
                string text2 = text;
                text = text2 + "" + Convert.ToString(num2) + "";
            }
        }
        // Writes the combined attribute only when at least one fragment produced text.
        if (text != string.Empty)
        {
            xmlWriter.WriteAttributeString("", text);
        }
    }

    private void WriteRowProperties(WelriTec.TableRow row)
    {
        string text = null;
        // Stores the absolute value back on the row, so the change outlives this call. For
        // example, a height of -15 becomes 15 and takes the first branch.
        row.Height = Math.Abs(row.Height);
        if (row.Height > 0f)
        {
            text = XmlConvert.ToString(UnitConverter3.GetInstance().ConvertUnits(row.Height, Spire.Layouting.PrintUnits.Point)) + "";
        }
        else if (row.Cells.Count > 0 && row.Cells[0].Paragraphs.Count > 0)
        {
            text = XmlConvert.ToString(UnitConverter3.GetInstance().ConvertUnits(row.Cells[0].Paragraphs[0].BreakCharacterFormat.FontSize, Spire.Layouting.PrintUnits.Point)) + "";
        }
        else
        {
            text = "";
        }
        // The height attribute is written for every row, whichever branch chose its value.
        xmlWriter.WriteAttributeString("", "" + text);
    }

    /// <summary>
    /// Only Bottom and Center are mapped specially; every other value becomes Top.
    /// </summary>
    private WelriTec.Documents.VerticalAlignment ToVerticalAlignment(WelriTec.ShapeVerticalAlignment alignment)
    {
        if (alignment == WelriTec.ShapeVerticalAlignment.Bottom)
        {
            return WelriTec.Documents.VerticalAlignment.Bottom;
        }
        if (alignment == WelriTec.ShapeVerticalAlignment.Center)
        {
            return WelriTec.Documents.VerticalAlignment.Middle;
        }
        return WelriTec.Documents.VerticalAlignment.Top;
    }

    /// <summary>
    /// Only Right and Center are mapped specially; every other value becomes Left.
    /// </summary>
    private WelriTec.Documents.RowAlignment ToRowAlignment(WelriTec.ShapeHorizontalAlignment alignment)
    {
        if (alignment == WelriTec.ShapeHorizontalAlignment.Right)
        {
            return WelriTec.Documents.RowAlignment.Right;
        }
        if (alignment == WelriTec.ShapeHorizontalAlignment.Center)
        {
            return WelriTec.Documents.RowAlignment.Center;
        }
        return WelriTec.Documents.RowAlignment.Left;
    }

    /// <summary>
    /// Five line styles have a matching border style; any other style yields None.
    /// </summary>
    private WelriTec.Documents.BorderStyle ToBorderStyle(WelriTec.Documents.TextBoxLineStyle lineStyle)
    {
        if (lineStyle.Equals(WelriTec.Documents.TextBoxLineStyle.Double))
        {
            return WelriTec.Documents.BorderStyle.Double;
        }
        if (lineStyle.Equals(WelriTec.Documents.TextBoxLineStyle.ThinThick))
        {
            return WelriTec.Documents.BorderStyle.ThinThickMediumGap;
        }
        if (lineStyle.Equals(WelriTec.Documents.TextBoxLineStyle.Triple))
        {
            return WelriTec.Documents.BorderStyle.Triple;
        }
        if (lineStyle.Equals(WelriTec.Documents.TextBoxLineStyle.Simple))
        {
            return WelriTec.Documents.BorderStyle.Single;
        }
        if (lineStyle.Equals(WelriTec.Documents.TextBoxLineStyle.ThickThin))
        {
            return WelriTec.Documents.BorderStyle.ThickThinMediumGap;
        }
        return WelriTec.Documents.BorderStyle.None;
    }

    /// <summary>
    /// Creates the images folder at most once per writer, using directoryCreated as the guard.
    /// Nothing is created in embedded style.
    /// </summary>
    private void EnsureOutputDirectory()
    {
        if (!directoryCreated && !isEmbeddedStyle)
        {
            System.IO.Directory.CreateDirectory(basePath + fileBaseName + "/images");
            directoryCreated = true;
        }
    }

    /// <summary>
    /// The counter is increased before the name is built, so the first name ends in 1. Embedded
    /// style returns the bare counter without folder or base-name parts.
    /// </summary>
    private string NextFileName()
    {
        fileCounter++;
        string text = string.Empty;
        if (isEmbeddedStyle)
        {
            return text + fileCounter;
        }
        return fileBaseName + "/images" + fileBaseName + "" + fileCounter;
    }

    /// <summary>
    /// Appends the four paddings in left, right, top, bottom order.
    /// </summary>
    private string PaddingsToText(WelriTec.Formatting.Paddings paddings)
    {
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append("" + XmlConvert.ToString(paddings.Left) + "");
        stringBuilder.Append("" + XmlConvert.ToString(paddings.Right) + "");
        stringBuilder.Append("" + XmlConvert.ToString(paddings.Top) + "");
        stringBuilder.Append("" + XmlConvert.ToString(paddings.Bottom) + "");
        return stringBuilder.ToString();
    }

    private string RowFormatToText(WelriTec.Formatting.RowFormat rowFormat, WelriTec.Table table)
    {
        StringBuilder stringBuilder = new StringBuilder();
        // Only a positive indent is written.
        if (table.IndentFromLeft > 0f)
        {
            stringBuilder.Append("" + XmlConvert.ToString(table.IndentFromLeft) + "");
        }
        // Only a negative cell spacing adds this fragment.
        if (table.TableFormat.CellSpacing < 0f)
        {
            stringBuilder.Append("");
        }
        // An empty or white back colour is treated as no shading.
        if (rowFormat.BackColor != Color.Empty && rowFormat.BackColor != Color.White)
        {
            stringBuilder.Append("" + ColorToHex(rowFormat.BackColor) + "");
        }
        // Border fragments are built first and then appended, both from the row's own Borders.
        BuildBorders(rowFormat.Borders, stringBuilder, true);
        AppendBorders(rowFormat.Borders, rowFormat.Borders, stringBuilder);
        return stringBuilder.ToString();
    }

    private string CellFormatToText(WelriTec.Formatting.CellFormat cellFormat)
    {
        // The owner is cast with as, so the result is null when the owner is not a TableCell. It
        // is passed on to WriteCellBorderSet as is.
        TableCell tableCell = cellFormat.OwnerBase as TableCell;
        StringBuilder stringBuilder = new StringBuilder();
        // Writes the vertical alignment enum name in lower case.
        stringBuilder.Append("" + cellFormat.VerticalAlignment.ToString().ToLower() + "");
        // The ToArgb check also skips colours whose value equals white but which do not compare
        // equal to Color.White. A back colour takes precedence over the fore colour; the fore
        // colour is used only when the back colour is absent or white.
        if (cellFormat.BackColor != Color.Empty && cellFormat.BackColor != Color.White && cellFormat.BackColor.ToArgb() != Color.White.ToArgb())
        {
            stringBuilder.Append("" + TextureShadeText(cellFormat) + "");
        }
        else if (cellFormat.ForeColor != Color.Empty && cellFormat.ForeColor != Color.White && cellFormat.ForeColor.ToArgb() != Color.White.ToArgb())
        {
            stringBuilder.Append("" + ColorToHex(cellFormat.ForeColor) + "");
        }
        WriteCellBorderSet(tableCell, stringBuilder);
        return stringBuilder.ToString();
    }

    /// <summary>
    /// Darkens each channel of the back colour by the texture percentage. For example, at 25
    /// percent a red of 200 becomes 200 - 50 = 150. Convert.ToByte rounds the float result.
    /// </summary>
    private string TextureShadeText(WelriTec.Formatting.CellFormat cellFormat)
    {
        float num = GetTexturePercent(cellFormat.TextureStyle);
        byte red = Convert.ToByte(cellFormat.BackColor.R - cellFormat.BackColor.R * (num / 100f));
        byte green = Convert.ToByte(cellFormat.BackColor.G - cellFormat.BackColor.G * (num / 100f));
        byte blue = Convert.ToByte(cellFormat.BackColor.B - cellFormat.BackColor.B * (num / 100f));
        Color shade = Color.FromArgb(Convert.ToInt32(red), Convert.ToInt32(green), Convert.ToInt32(blue));
        return ColorToHex(shade);
    }

    /// <summary>
    /// Each side is compared with a base border picked by SelectCellBorder, and only the difference
    /// is appended.
    /// </summary>
    private void WriteCellBorders(WelriTec.Documents.Borders borders, WelriTec.Documents.Borders baseBorders, StringBuilder builder, WelriTec.TableCell cell)
    {
        WelriTec.Formatting.Border border = SelectCellBorder(baseBorders, cell, "");
        AppendBorderDifference(borders.Top, border, builder, "");
        border = SelectCellBorder(baseBorders, cell, "");
        AppendBorderDifference(borders.Left, border, builder, "");
        border = SelectCellBorder(baseBorders, cell, "");
        // A cell that starts a horizontal merge uses the effective right border in place of its
        // own. A cell that starts a vertical merge does the same for the bottom border.
        if (cell.CellFormat.HorizontalMerge != WelriTec.Documents.CellMerge.Start)
        {
            AppendBorderDifference(borders.Right, border, builder, "");
        }
        else
        {
            AppendBorderDifference(GetEffectiveRightBorder(cell), border, builder, "");
        }
        border = SelectCellBorder(baseBorders, cell, "");
        if (cell.CellFormat.VerticalMerge != WelriTec.Documents.CellMerge.Start)
        {
            AppendBorderDifference(borders.Bottom, border, builder, "");
        }
        else
        {
            AppendBorderDifference(GetEffectiveBottomBorder(cell), border, builder, "");
        }
    }

    private void WriteCellBorderSet(WelriTec.TableCell cell, StringBuilder builder)
    {
        WelriTec.Documents.Borders borders = ComputeMergedBorders(cell);
        // A missing or borderless set appends nothing.
        if (borders == null || borders.NoBorder)
        {
            return;
        }
        // Sides are appended in top, left, right, bottom order, and sides whose style is None are
        // skipped.
        if (borders.Top.BorderType != WelriTec.Documents.BorderStyle.None)
        {
            AppendBorderSettings(borders.Top, builder, "");
        }
        if (borders.Left.BorderType != WelriTec.Documents.BorderStyle.None)
        {
            AppendBorderSettings(borders.Left, builder, "");
        }
        if (borders.Right.BorderType != WelriTec.Documents.BorderStyle.None)
        {
            AppendBorderSettings(borders.Right, builder, "");
        }
        if (borders.Bottom.BorderType != WelriTec.Documents.BorderStyle.None)
        {
            AppendBorderSettings(borders.Bottom, builder, "");
        }
    }
}
