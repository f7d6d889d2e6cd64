/*
 * Builds the text that defines one table row for the exporter. FormatRow appends control words in
 * a fixed order: last-row and header markers, style entries, indents, style borders, spacing,
 * height, preferred and grid widths, layout, paddings, alignment and row borders. It then adds the
 * floating-frame text from FormatFrameProperties and one block per cell from WriteCellFormat.
 * FormatFrameProperties returns text only for rows that wrap text, and builds it from the
 * relation, position and distance helpers below. Lengths in points are multiplied by 20 before
 * output. FormatRow sets the shared leftIndentTwips field just before its cell loop and sets it
 * back to zero afterwards.
 */
using System;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class RtfExporter : LayoutConstants, IDisposable
{
    /// <summary>
    /// Returns the row definition as one string. The order of the appends fixes the order of
    /// control words in the output. The string is read from the writer before the using block
    /// disposes it.
    /// </summary>
    private string FormatRow(RowFormat rowFormat)
    {
        string result;
        using (BufferedTextWriter writer = new BufferedTextWriter())
        {
            TableRow tableRow = rowFormat.OwnerRow;
            writer.Append(controlPrefix + BookmarkStart.b("", 11));

            // The extra marker is written only when this row is the same object as its table's
            // LastRow, compared by reference rather than by value.
            if (tableRow != null && tableRow.OwnerTable != null
                && object.ReferenceEquals(tableRow, tableRow.OwnerTable.LastRow))
            {
                writer.Append(controlPrefix + BookmarkStart.b("", 11));
            }

            if (tableRow != null && tableRow.IsHeader)
            {
                writer.Append(controlPrefix + BookmarkStart.b("", 11));
            }

            if (tableRow != null && tableRow.OwnerTable != null && tableRow.OwnerTable.TableStyleName != null)
            {
                // Appends the value of every GetFontNames entry whose key equals the table style
                // name once a fixed substring is removed from that name. If no key matches,
                // nothing is appended.
                foreach (KeyValuePair<string, string> pair in GetFontNames())
                {
                    string tableStyleName = tableRow.OwnerTable.TableStyleName.Replace(BookmarkStart.b("", 11), string.Empty);
                    if (tableStyleName == pair.Key)
                    {
                        writer.Append(pair.Value);
                    }
                }
            }

            writer.Append(controlPrefix + BookmarkStart.b("", 11));
            // float.MinValue means the row indent is unset. In that case the table's left padding,
            // multiplied by 20, is written instead.
            if (rowFormat.OwnerRow.OwnerTable.TableFormat.RowIndent == float.MinValue)
            {
                writer.Append(controlPrefix + BookmarkStart.b("", 11)
                    + (rowFormat.OwnerRow.OwnerTable.TableFormat.Paddings.Left * 20f));
            }
            else
            {
                int indent;
                CellFormat firstCellFormat = tableRow.Cells[0].CellFormat;
                RowFormat tableFormat = rowFormat.OwnerRow.OwnerTable.TableFormat;
                // Key 107 or a nonzero RowIndent selects the RowIndent path, which subtracts a
                // left padding before scaling. Example: a RowIndent of 10 and a padding of 5.4
                // give Math.Round(4.6 * 20) = 92.
                if (tableFormat.HasKey(107) || tableFormat.RowIndent != 0f)
                {
                    // The first cell decides which padding is subtracted: the table's padding when
                    // the cell shares it, otherwise the cell's own left padding.
                    if (firstCellFormat.SamePaddingsAsTable)
                    {
                        indent = (int)Math.Round((tableFormat.RowIndent - tableFormat.Paddings.Left) * 20f);
                    }
                    else
                    {
                        indent = (int)Math.Round((tableFormat.RowIndent - firstCellFormat.Paddings.Left) * 20f);
                    }
                }
                else
                {
                    // With no explicit row indent, the fallback is the table's LeftIndent minus
                    // its left padding, so 0 and 5 give -100.
                    indent = (int)Math.Round((tableFormat.LeftIndent - tableFormat.Paddings.Left) * 20f);
                }
                writer.Append(controlPrefix + BookmarkStart.b("", 11) + indent.ToString());
            }

            if (tableRow != null && tableRow.OwnerTable != null && tableRow.OwnerTable.TableStyleName != null)
            {
                RowFormat styleBorderSpec = tableRow.OwnerTable.TableStyle.GetTableFormat();
                Borders styleBorders = styleBorderSpec.Borders;
                writer.Append(WriteBorders(styleBorders));
            }

            // A CellSpacing of -1 or less counts as unset. Only then is the LeftIndent check
            // reached, so the two writes never both happen.
            if (rowFormat.CellSpacing > -1f)
            {
                writer.Append(WriteSpacing(rowFormat.CellSpacingEx));
            }
            else if (rowFormat.LeftIndent > 0f)
            {
                writer.Append(controlPrefix + BookmarkStart.b("", 11));
            }

            if (rowFormat.Height != 0f)
            {
                // For Exactly rows a positive value is negated. Example: 15 pt gives 300, which is
                // written as -300. A height that rounds to 0 stays 0.
                int height = (int)Math.Round(tableRow.Height * 20f);
                if (tableRow.HeightType == TableRowHeightType.Exactly && height > 0)
                {
                    height = -height;
                }
                writer.Append(controlPrefix + BookmarkStart.b("", 11) + height.ToString());
            }

            // The preferred table width is written only for rows that are not auto-resized.
            // Percentage values are multiplied by 50, so 50 becomes 2500, while Point values are
            // written as they are.
            if (!rowFormat.IsAutoResized && tableRow != null && tableRow.OwnerTable != null)
            {
                switch (tableRow.OwnerTable.PreferredTableWidth.GetWidthType())
                {
                    case WidthType2.None:
                        writer.Append(controlPrefix + BookmarkStart.b("", 11));
                        writer.Append(controlPrefix + BookmarkStart.b("", 11));
                        break;
                    case WidthType2.Auto:
                        writer.Append(controlPrefix + BookmarkStart.b("", 11));
                        writer.Append(controlPrefix + BookmarkStart.b("", 11));
                        break;
                    case WidthType2.Percentage:
                        writer.Append(controlPrefix + BookmarkStart.b("", 11)
                            + (tableRow.OwnerTable.PreferredTableWidth.WidthValue * 50f).ToString());
                        writer.Append(controlPrefix + BookmarkStart.b("", 11));
                        break;
                    case WidthType2.Point:
                        writer.Append(controlPrefix + BookmarkStart.b("", 11)
                            + tableRow.OwnerTable.PreferredTableWidth.WidthValue.ToString());
                        writer.Append(controlPrefix + BookmarkStart.b("", 11));
                        break;
                }
            }

            if (tableRow != null)
            {
                // Grid-before and grid-after widths use the same scaling, but the valued control
                // word comes second for grid-before and first for grid-after. None writes two
                // words and Auto writes one.
                switch (rowFormat.GridBeforeWidth.GetWidthType())
                {
                    case WidthType2.None:
                        writer.Append(controlPrefix + BookmarkStart.b("", 11));
                        writer.Append(controlPrefix + BookmarkStart.b("", 11));
                        break;
                    case WidthType2.Auto:
                        writer.Append(controlPrefix + BookmarkStart.b("", 11));
                        break;
                    case WidthType2.Percentage:
                        writer.Append(controlPrefix + BookmarkStart.b("", 11));
                        writer.Append(controlPrefix + BookmarkStart.b("", 11)
                            + (rowFormat.GridBeforeWidth.WidthValue * 50f).ToString());
                        break;
                    case WidthType2.Point:
                        writer.Append(controlPrefix + BookmarkStart.b("", 11));
                        writer.Append(controlPrefix + BookmarkStart.b("", 11)
                            + rowFormat.GridBeforeWidth.WidthValue.ToString());
                        break;
                }

                switch (rowFormat.GridAfterWidth.GetWidthType())
                {
                    case WidthType2.None:
                        writer.Append(controlPrefix + BookmarkStart.b("", 11));
                        writer.Append(controlPrefix + BookmarkStart.b("", 11));
                        break;
                    case WidthType2.Auto:
                        writer.Append(controlPrefix + BookmarkStart.b("", 11));
                        break;
                    case WidthType2.Percentage:
                        writer.Append(controlPrefix + BookmarkStart.b("", 11)
                            + (rowFormat.GridAfterWidth.WidthValue * 50f).ToString());
                        writer.Append(controlPrefix + BookmarkStart.b("", 11));
                        break;
                    case WidthType2.Point:
                        writer.Append(controlPrefix + BookmarkStart.b("", 11)
                            + rowFormat.GridAfterWidth.WidthValue.ToString());
                        writer.Append(controlPrefix + BookmarkStart.b("", 11));
                        break;
                }
            }

            // Only AutoFit adds a control word here; any other layout type writes nothing.
            if (rowFormat.LayoutType == LayoutType.AutoFit)
            {
                writer.Append(controlPrefix + BookmarkStart.b("", 11));
            }

            // Paddings are written only when they differ from the defaults. The true argument is
            // passed through to WritePaddings.
            if (!rowFormat.Paddings.IsDefault)
            {
                writer.Append(WritePaddings(rowFormat.Paddings, true));
            }

            // Exactly one alignment control word is always written. Any value other than Right or
            // Center takes the last branch.
            if (rowFormat.HorizontalAlignment == RowAlignment.Right)
            {
                writer.Append(controlPrefix + BookmarkStart.b("", 11));
            }
            else if (rowFormat.HorizontalAlignment == RowAlignment.Center)
            {
                writer.Append(controlPrefix + BookmarkStart.b("", 11));
            }
            else
            {
                writer.Append(controlPrefix + BookmarkStart.b("", 11));
            }

            Borders rowBorders;
            // The row's own borders are kept when they are set, when they differ from the
            // defaults, or when the table itself has no borders. Otherwise the table's borders are
            // used. Example: a row with default, borderless settings inside a bordered table
            // writes the table's borders.
            if (!rowFormat.Borders.NoBorder || !rowFormat.Borders.IsDefault
                || tableRow.OwnerTable.TableFormat.Borders.NoBorder)
            {
                rowBorders = rowFormat.Borders;
            }
            else
            {
                rowBorders = tableRow.OwnerTable.TableFormat.Borders;
            }
            writer.Append(WriteBorders(rowBorders));
            writer.Append(FormatFrameProperties(rowFormat));

            // With an owning section and a row LeftIndent of 0, leftIndentTwips comes from the
            // section's right page margin multiplied by 20. Otherwise it comes from the row's
            // LeftIndent.
            Section section = FindOwningSection(tableRow);
            if (section != null && rowFormat.LeftIndent == 0f)
            {
                leftIndentTwips = (int)Math.Round(section.PageSetup.Margins.Right * 20f);
            }
            else
            {
                leftIndentTwips = (int)Math.Round(rowFormat.LeftIndent * 20f);
            }

            if (tableRow != null)
            {
                int cellCount = tableRow.Cells.Count;
                for (int i = 0; i < cellCount; i++)
                {
                    TableCell cell = tableRow.Cells[i];
                    // Cells that are null or have no CellFormat are skipped. Each cell block that
                    // is written starts on a new line.
                    if (cell != null && cell.CellFormat != null)
                    {
                        writer.Append(Environment.NewLine);
                        writer.Append(WriteCellFormat(cell.CellFormat));
                    }
                }
            }

            // Setting the field back to zero means later readers of leftIndentTwips outside this
            // loop find 0 rather than this row's value.
            leftIndentTwips = 0;
            writer.Append(Environment.NewLine);
            result = writer.ToString();
        }

        return result;
    }

    private string FormatFrameProperties(RowFormat rowFormat)
    {
        // Returns the frame text only for rows that wrap text, and an empty string otherwise, so
        // FormatRow then appends nothing. The order is fixed: horizontal relation, vertical
        // relation, horizontal and vertical positions, distances, then the overlap word.
        if (rowFormat.WrapTextAround)
        {
            BufferedTextWriter writer = new BufferedTextWriter();
            writer.Append(FormatHorizontalRelation(rowFormat.Positioning.HorizRelationTo));
            writer.Append(FormatVerticalRelation(rowFormat.Positioning.VertRelationTo));
            writer.Append(FormatHorizontalPosition(rowFormat.Positioning.HorizPositionAbs, rowFormat.Positioning.HorizPositionEx));
            writer.Append(FormatVerticalPosition(rowFormat.Positioning.VertPositionAbs, rowFormat.Positioning.VertPositionEx));
            writer.Append(BuildTablePositioning(rowFormat.Positioning));
            writer.Append(controlPrefix + BookmarkStart.b("", 17)
                + (rowFormat.Positioning.TableOverlap ? BookmarkStart.b("", 17) : BookmarkStart.b("", 17)));
            return writer.ToString();
        }

        return string.Empty;
    }

    /// <summary>
    /// Appends each nonzero distance from the surrounding text, multiplied by 20, so 0.5 pt becomes
    /// 10. Distances of zero are left out. The writer itself is returned, not a string.
    /// </summary>
    private BufferedTextWriter BuildTablePositioning(RowFormat.TablePositioning tpSettings)
    {
        BufferedTextWriter css = new BufferedTextWriter();

        if (tpSettings.DistanceFromLeft != 0f)
        {
            css.Append(controlPrefix
                + BookmarkStart.b("", 15)
                + (tpSettings.DistanceFromLeft * 20f).ToString());
        }

        if (tpSettings.DistanceFromTop != 0f)
        {
            css.Append(controlPrefix
                + BookmarkStart.b("", 15)
                + (tpSettings.DistanceFromTop * 20f).ToString());
        }

        if (tpSettings.DistanceFromRight != 0f)
        {
            css.Append(controlPrefix
                + BookmarkStart.b("", 15)
                + (tpSettings.DistanceFromRight * 20f).ToString());
        }

        if (tpSettings.DistanceFromBottom != 0f)
        {
            css.Append(controlPrefix
                + BookmarkStart.b("", 15)
                + (tpSettings.DistanceFromBottom * 20f).ToString());
        }

        return css;
    }

    /// <summary>
    /// Each named position maps to a control word with no value. Any other enum value writes
    /// horizPositionEx multiplied by 20, so 36 pt yields 720.
    /// </summary>
    private string FormatHorizontalPosition(HorizontalPosition horizPositionAbs, float horizPositionEx)
    {
        switch (horizPositionAbs)
        {
            case HorizontalPosition.Left:
                return controlPrefix + BookmarkStart.b("", 14);
            case HorizontalPosition.Center:
                return controlPrefix + BookmarkStart.b("", 14);
            case HorizontalPosition.Right:
                return controlPrefix + BookmarkStart.b("", 14);
            case HorizontalPosition.Inside:
                return controlPrefix + BookmarkStart.b("", 14);
            case HorizontalPosition.Outside:
                return controlPrefix + BookmarkStart.b("", 14);
            default:
                return controlPrefix + BookmarkStart.b("", 14) + (horizPositionEx * 20f).ToString();
        }
    }

    /// <summary>
    /// Page and Margin have their own cases. Every other relation falls through to the default
    /// branch.
    /// </summary>
    private string FormatHorizontalRelation(HorizontalRelation horizontalRelationTo)
    {
        switch (horizontalRelationTo)
        {
            case HorizontalRelation.Page:
                return controlPrefix + BookmarkStart.b("", 16);
            case HorizontalRelation.Margin:
                return controlPrefix + BookmarkStart.b("", 16);
            default:
                return controlPrefix + BookmarkStart.b("", 16);
        }
    }
}
