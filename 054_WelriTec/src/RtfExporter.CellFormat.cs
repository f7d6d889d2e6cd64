internal partial class RtfExporter : LayoutConstants, System.IDisposable {
    /// <summary>
    /// Maps a vertical position to controlPrefix followed by the keyword from BookmarkStart.b. Only
    /// the default branch, reached by values other than the five named ones, also appends the
    /// offset multiplied by 20 as unrounded text, so an offset of 1.5 yields "30" and 0.25 yields
    /// "5".
    /// </summary>
    private string FormatVerticalPosition(WelriTec.VerticalPosition position, float offset) {
        switch (position) {
        case WelriTec.VerticalPosition.Top:
            {
                return controlPrefix + WelriTec.BookmarkStart.b("Éw\u0001“\u0007Š\u0005‘\u0005“", 9);
            }

        case WelriTec.VerticalPosition.Center:
            {
                return controlPrefix + WelriTec.BookmarkStart.b("Éw\u0001“\u0007Š\u0005‘\u0005“", 9);
            }

        case WelriTec.VerticalPosition.Bottom:
            {
                return controlPrefix + WelriTec.BookmarkStart.b("Éw\u0001“\u0007Š\u0005‘\u0005“", 9);
            }

        case WelriTec.VerticalPosition.Inside:
            {
                return controlPrefix + WelriTec.BookmarkStart.b("Éw\u0001“\u0007Š\u0005‘\u0005“", 9);
            }

        case WelriTec.VerticalPosition.Outside:
            {
                return controlPrefix + WelriTec.BookmarkStart.b("Éw\u0001“\u0007Š\u0005‘\u0005“", 9);
            }

        default:
            {
                // The offset is scaled with float arithmetic and converted with ToString, not cast
                // to int, so a fractional product keeps its decimals in the output.
                return controlPrefix + WelriTec.BookmarkStart.b("Éw\u0001“\u0007Š\u0005‘\u0005“", 9) + (offset * 20f).ToString();
            }
        }
    }

    /// <summary>
    /// Returns controlPrefix plus a keyword for Paragraph, for Page and for any other relation
    /// value, so every input produces a non-empty string.
    /// </summary>
    private string FormatVerticalRelation(WelriTec.VerticalRelation relation) {
        switch (relation) {
        case WelriTec.VerticalRelation.Paragraph:
            {
                return controlPrefix + WelriTec.BookmarkStart.b("éw\u0001“\u0007“\u0007‘\u0005„", 5);
            }

        case WelriTec.VerticalRelation.Page:
            {
                return controlPrefix + WelriTec.BookmarkStart.b("éw\u0001“\u0007“\u0007‘\u0005„", 5);
            }

        default:
            {
                return controlPrefix + WelriTec.BookmarkStart.b("éw\u0001“\u0007“\u0007‘\u0005„", 5);
            }
        }
    }

    /// <summary>
    /// Builds a fresh buffer of spacing keywords. Any spacing above -1 counts as set, so -1 or
    /// lower means no value is given.
    /// </summary>
    private RtfExporter.BufferedTextWriter WriteSpacing(float spacing) {
        RtfExporter.BufferedTextWriter cgVar = new RtfExporter.BufferedTextWriter();
        // With spacing set, four keywords each carry (int)spacing, which truncates toward zero:
        // 12.7 gives 12, and -0.5 passes the test and gives 0.
        if (spacing > -1f) {
            cgVar.Append(controlPrefix + WelriTec.BookmarkStart.b("Èw\u0001“\u0007’\u0007“\u0005", 6) + (int)spacing);
            cgVar.Append(controlPrefix + WelriTec.BookmarkStart.b("Èw\u0001“\u0007’\u0007“\u0005", 6) + (int)spacing);
            cgVar.Append(controlPrefix + WelriTec.BookmarkStart.b("Èw\u0001“\u0007’\u0007“\u0005", 6) + (int)spacing);
            cgVar.Append(controlPrefix + WelriTec.BookmarkStart.b("Èw\u0001“\u0007’\u0007“\u0005", 6) + (int)spacing);
        }
        // These four keywords are appended on every call, with or without a spacing value, and
        // carry no number.
        cgVar.Append(controlPrefix + WelriTec.BookmarkStart.b("Èw\u0001“\u0007’\u0007“\u0005", 6));
        cgVar.Append(controlPrefix + WelriTec.BookmarkStart.b("Èw\u0001“\u0007’\u0007“\u0005", 6));
        cgVar.Append(controlPrefix + WelriTec.BookmarkStart.b("Èw\u0001“\u0007’\u0007“\u0005", 6));
        cgVar.Append(controlPrefix + WelriTec.BookmarkStart.b("Èw\u0001“\u0007’\u0007“\u0005", 6));
        return cgVar;
    }

    /// <summary>
    /// Builds the cell-level keywords in a fixed order: merge flags, vertical alignment, borders,
    /// background, wrap flag, preferred width, paddings, the cell's right edge, and fit-text.
    /// cellFormat.OwnerBase must be a TableCell whose row has an owning section. Otherwise the cast
    /// yields null and the next lines throw.
    /// </summary>
    private RtfExporter.BufferedTextWriter WriteCellFormat(WelriTec.Formatting.CellFormat cellFormat) {
        WelriTec.TableCell tableCell = cellFormat.OwnerBase as WelriTec.TableCell;
        WelriTec.TableRow ownerRow = tableCell.OwnerRow;
        WelriTec.Formatting.RowFormat rowFormat = ownerRow.RowFormat;
        float clientWidth = ownerRow.OwnerSection().PageSetup.ClientWidth;
        RtfExporter.BufferedTextWriter cgVar = new RtfExporter.BufferedTextWriter();
        // Only Start and Continue emit a horizontal merge keyword. Any other merge value writes
        // nothing here.
        if (tableCell.CellFormat.HorizontalMerge == WelriTec.Documents.CellMerge.Start) {
            cgVar.Append(controlPrefix + WelriTec.BookmarkStart.b("¹w\u0001“\u0007w\u0007˜\u0005„", 8));
        }
        else if (tableCell.CellFormat.HorizontalMerge == WelriTec.Documents.CellMerge.Continue) {
            cgVar.Append(controlPrefix + WelriTec.BookmarkStart.b("¹w\u0001“\u0007w\u0007˜\u0005„", 8));
        }
        // Every vertical merge branch ends with the vertical alignment string. That string is
        // empty for alignments other than Top, Middle and Bottom, so nothing extra appears then.
        if (tableCell.CellFormat.VerticalMerge == WelriTec.Documents.CellMerge.Start) {
            cgVar.Append(controlPrefix + WelriTec.BookmarkStart.b("¹w\u0001“\u0007w\u0007˜\u0005„", 8));
            cgVar.Append(FormatVerticalAlignment(tableCell.CellFormat.VerticalAlignment));
        }
        else if (tableCell.CellFormat.VerticalMerge == WelriTec.Documents.CellMerge.Continue) {
            cgVar.Append(controlPrefix + WelriTec.BookmarkStart.b("¹w\u0001“\u0007w\u0007˜\u0005„", 8));
            cgVar.Append(FormatVerticalAlignment(cellFormat.VerticalAlignment));
        }
        else {
            cgVar.Append(FormatVerticalAlignment(cellFormat.VerticalAlignment));
        }
        // Row borders are the fallback set unless the row has no border and is still default while
        // the table does have borders. In that case the table's borders stand in.
        WelriTec.Documents.Borders borders = rowFormat.Borders;
        if (rowFormat.Borders.NoBorder && rowFormat.Borders.IsDefault && !ownerRow.OwnerTable.TableFormat.Borders.NoBorder) {
            borders = ownerRow.OwnerTable.TableFormat.Borders;
        }
        // When the cell's borders carry no border-type value, they are passed with the fallback
        // set. Otherwise the fallback set goes first and the third argument is null.
        if (!cellFormat.Borders.HasBorderTypeValue) {
            cgVar.Append(WriteCellBorders(tableCell, cellFormat.Borders, borders));
        }
        else {
            cgVar.Append(WriteCellBorders(tableCell, borders, null));
        }
        // An empty back color writes nothing. Any other color is handed to ColorReference together
        // with a keyword.
        System.Drawing.Color backColor = cellFormat.BackColor;
        if (!backColor.IsEmpty) {
            cgVar.Append(ColorReference(cellFormat.BackColor, controlPrefix + WelriTec.BookmarkStart.b("¹w\u0001“\u0007w\u0007˜\u0005„", 8)));
        }
        // A keyword is added only when text wrapping is off. Wrapping on writes nothing.
        if (!cellFormat.TextWrap) {
            cgVar.Append(controlPrefix + WelriTec.BookmarkStart.b("¹w\u0001“\u0007w\u0007˜\u0005„", 8));
        }
        // The width number follows two keywords and is rounded with Math.Round's default to-even
        // rule. Percentage is scaled by 50, so 25 gives 1250. Point is scaled by 20, so 72 gives
        // 1440 and 36.025 gives 720.5, which rounds to 720. Any other width type writes one
        // keyword and no number.
        switch (tableCell.WidthType) {
        case WidthType2.Percentage:
            {
                cgVar.Append(controlPrefix + WelriTec.BookmarkStart.b("¹w\u0001“\u0007w\u0007˜\u0005„", 8));
                cgVar.Append(controlPrefix + WelriTec.BookmarkStart.b("¹w\u0001“\u0007w\u0007˜\u0005„", 8));
                cgVar.Append((int)System.Math.Round((double)(tableCell.Scaling * 50f)));
                break;
            }

        case WidthType2.Point:
            {
                cgVar.Append(controlPrefix + WelriTec.BookmarkStart.b("¹w\u0001“\u0007w\u0007˜\u0005„", 8));
                cgVar.Append(controlPrefix + WelriTec.BookmarkStart.b("¹w\u0001“\u0007w\u0007˜\u0005„", 8));
                cgVar.Append((int)System.Math.Round((double)(tableCell.Width * 20f)));
                break;
            }

        default:
            {
                cgVar.Append(controlPrefix + WelriTec.BookmarkStart.b("¹w\u0001“\u0007w\u0007˜\u0005„", 8));
                break;
            }
        }
        // Paddings are written only when the cell does not share the table's paddings. The false
        // argument selects the cell sequence in WritePaddings.
        if (!cellFormat.SamePaddingsAsTable) {
            cgVar.Append(WritePaddings(cellFormat.Paddings, false));
        }
        // Cellx is appended as stored and is not computed here, so it must already hold the cell's
        // right boundary before this method runs.
        cgVar.Append(controlPrefix + WelriTec.BookmarkStart.b("¹w\u0001“\u0007w\u0007˜\u0005„", 8));
        cgVar.Append(cellFormat.Cellx);
        if (cellFormat.FitText) {
            cgVar.Append(controlPrefix + WelriTec.BookmarkStart.b("¹w\u0001“\u0007w\u0007˜\u0005„", 8));
        }
        return cgVar;
    }

    /// <summary>
    /// For each of the six sides, in the order top, bottom, left, right, horizontal, vertical,
    /// writes a keyword followed by BuildBorderCss(side, true), but only when that side's border is
    /// defined. An undefined side contributes nothing, so a set with no defined side yields an
    /// empty buffer.
    /// </summary>
    private RtfExporter.BufferedTextWriter WriteBorders(WelriTec.Documents.Borders borders) {
        RtfExporter.BufferedTextWriter cgVar = new RtfExporter.BufferedTextWriter();
        if (borders.Top.IsBorderDefined) {
            cgVar.Append(controlPrefix + WelriTec.BookmarkStart.b("Ãw\u0001“\u0007x\u0007Ž\u0005„", 16));
            cgVar.Append(BuildBorderCss(borders.Top, true));
        }
        if (borders.Bottom.IsBorderDefined) {
            cgVar.Append(controlPrefix + WelriTec.BookmarkStart.b("Ãw\u0001“\u0007x\u0007Ž\u0005„", 16));
            cgVar.Append(BuildBorderCss(borders.Bottom, true));
        }
        if (borders.Left.IsBorderDefined) {
            cgVar.Append(controlPrefix + WelriTec.BookmarkStart.b("Ãw\u0001“\u0007x\u0007Ž\u0005„", 16));
            cgVar.Append(BuildBorderCss(borders.Left, true));
        }
        if (borders.Right.IsBorderDefined) {
            cgVar.Append(controlPrefix + WelriTec.BookmarkStart.b("Ãw\u0001“\u0007x\u0007Ž\u0005„", 16));
            cgVar.Append(BuildBorderCss(borders.Right, true));
        }
        if (borders.Horizontal.IsBorderDefined) {
            cgVar.Append(controlPrefix + WelriTec.BookmarkStart.b("Ãw\u0001“\u0007x\u0007Ž\u0005„", 16));
            cgVar.Append(BuildBorderCss(borders.Horizontal, true));
        }
        if (borders.Vertical.IsBorderDefined) {
            cgVar.Append(controlPrefix + WelriTec.BookmarkStart.b("Ãw\u0001“\u0007x\u0007Ž\u0005„", 16));
            cgVar.Append(BuildBorderCss(borders.Vertical, true));
        }
        return cgVar;
    }

    /// <summary>
    /// Every call writes all four sides taken from cell.CellFormat.Borders, in the order top,
    /// bottom, left, right. Each side is written whether or not it is defined, so the output always
    /// holds four keyword-and-border pairs.
    /// </summary>
    private RtfExporter.BufferedTextWriter WriteCellBorders(WelriTec.TableCell cell, WelriTec.Documents.Borders cellBorders, WelriTec.Documents.Borders rowBorders) {
        RtfExporter.BufferedTextWriter result = new RtfExporter.BufferedTextWriter();
        result.Append(controlPrefix + WelriTec.BookmarkStart.b("?w\u0001“\u0007?\u0007", 19));
        result.Append(BuildBorderCss(cell.CellFormat.Borders.Top, true));
        result.Append(controlPrefix + WelriTec.BookmarkStart.b("?w\u0001“\u0007?\u0007", 19));
        result.Append(BuildBorderCss(cell.CellFormat.Borders.Bottom, true));
        result.Append(controlPrefix + WelriTec.BookmarkStart.b("?w\u0001“\u0007?\u0007", 19));
        result.Append(BuildBorderCss(cell.CellFormat.Borders.Left, true));
        result.Append(controlPrefix + WelriTec.BookmarkStart.b("?w\u0001“\u0007?\u0007", 19));
        result.Append(BuildBorderCss(cell.CellFormat.Borders.Right, true));
        return result;
    }

    /// <summary>
    /// Writes the cell's body items first, then the closing text straight into the page buffer,
    /// then a newline. Items must be written before the closing text is added.
    /// </summary>
    private void WriteCellContent(WelriTec.TableCell cell) {
        WriteBodyItems(cell.Items);
        // The closing text uses the last paragraph's break character format. When the cell has no
        // last paragraph, it uses the cell's own character format.
        WelriTec.Documents.Paragraph value = cell.LastParagraph;
        WelriTec.Formatting.CharacterFormat characterFormat = value != null ? value.BreakCharacterFormat : cell.CharacterFormat;
        // The branch is chosen by whether nestingDepth is greater than 1. Both branches wrap the
        // formatted character properties with BookmarkStart.b strings and controlPrefix.
        if (nestingDepth > 1) {
            GetPageBuffer().AppendText(WelriTec.BookmarkStart.b("Õw\u0001“\u0007“\u0007’\u0005†", 9) + CharacterFormatToRtf(characterFormat) + controlPrefix + WelriTec.BookmarkStart.b("Õw\u0001“\u0007“\u0007’\u0005†", 9));
        }
        else {
            GetPageBuffer().AppendText(WelriTec.BookmarkStart.b("Õw\u0001“\u0007“\u0007’\u0005†", 9) + CharacterFormatToRtf(characterFormat) + controlPrefix + WelriTec.BookmarkStart.b("Õw\u0001“\u0007“\u0007’\u0005†", 9));
        }
        GetPageBuffer().AppendText(System.Environment.NewLine);
    }

    /// <summary>
    /// Writes the left, top, bottom and right paddings, each rounded to the nearest whole after
    /// scaling by 20, so 5.4 becomes 108. Four keywords without values follow. isRow chooses
    /// between the cell sequence and the row sequence.
    /// </summary>
    private RtfExporter.BufferedTextWriter WritePaddings(WelriTec.Formatting.Paddings paddings, bool isRow) {
        RtfExporter.BufferedTextWriter cgVar = new RtfExporter.BufferedTextWriter();
        if (!isRow) {
            cgVar.Append(controlPrefix + WelriTec.BookmarkStart.b("Ìw\u0001“\u0007v\u0007‘\u0005", 1));
            // The padding value is converted to double before rounding. Math.Round then applies
            // to-even rounding, so an exact half such as 12.5 becomes 12.
            cgVar.Append((int)System.Math.Round((double)(paddings.Left * 20f)));
            cgVar.Append(controlPrefix + WelriTec.BookmarkStart.b("Ìw\u0001“\u0007v\u0007‘\u0005", 1));
            cgVar.Append((int)System.Math.Round((double)(paddings.Top * 20f)));
            cgVar.Append(controlPrefix + WelriTec.BookmarkStart.b("Ìw\u0001“\u0007v\u0007‘\u0005", 1));
            cgVar.Append((int)System.Math.Round((double)(paddings.Bottom * 20f)));
            cgVar.Append(controlPrefix + WelriTec.BookmarkStart.b("Ìw\u0001“\u0007v\u0007‘\u0005", 1));
            cgVar.Append((int)System.Math.Round((double)(paddings.Right * 20f)));
            cgVar.Append(controlPrefix + WelriTec.BookmarkStart.b("Ìw\u0001“\u0007v\u0007‘\u0005", 1));
            cgVar.Append(controlPrefix + WelriTec.BookmarkStart.b("Ìw\u0001“\u0007v\u0007‘\u0005", 1));
            cgVar.Append(controlPrefix + WelriTec.BookmarkStart.b("Ìw\u0001“\u0007v\u0007‘\u0005", 1));
            cgVar.Append(controlPrefix + WelriTec.BookmarkStart.b("Ìw\u0001“\u0007v\u0007‘\u0005", 1));
        }
        else {
            cgVar.Append(controlPrefix + WelriTec.BookmarkStart.b("Ìw\u0001“\u0007v\u0007‘\u0005", 1));
            cgVar.Append((int)System.Math.Round((double)(paddings.Left * 20f)));
            cgVar.Append(controlPrefix + WelriTec.BookmarkStart.b("Ìw\u0001“\u0007v\u0007‘\u0005", 1));
            cgVar.Append((int)System.Math.Round((double)(paddings.Top * 20f)));
            cgVar.Append(controlPrefix + WelriTec.BookmarkStart.b("Ìw\u0001“\u0007v\u0007‘\u0005", 1));
            cgVar.Append((int)System.Math.Round((double)(paddings.Bottom * 20f)));
            cgVar.Append(controlPrefix + WelriTec.BookmarkStart.b("Ìw\u0001“\u0007v\u0007‘\u0005", 1));
            cgVar.Append((int)System.Math.Round((double)(paddings.Right * 20f)));
            cgVar.Append(controlPrefix + WelriTec.BookmarkStart.b("Ìw\u0001“\u0007v\u0007‘\u0005", 1));
            cgVar.Append(controlPrefix + WelriTec.BookmarkStart.b("Ìw\u0001“\u0007v\u0007‘\u0005", 1));
            cgVar.Append(controlPrefix + WelriTec.BookmarkStart.b("Ìw\u0001“\u0007v\u0007‘\u0005", 1));
            cgVar.Append(controlPrefix + WelriTec.BookmarkStart.b("Ìw\u0001“\u0007v\u0007‘\u0005", 1));
        }
        return cgVar;
    }

    /// <summary>
    /// Returns a keyword for Top, Middle and Bottom. Any other alignment returns an empty string,
    /// so callers can append the result unconditionally.
    /// </summary>
    private string FormatVerticalAlignment(WelriTec.Documents.VerticalAlignment alignment) {
        switch (alignment) {
        case WelriTec.Documents.VerticalAlignment.Top:
            {
                return controlPrefix + WelriTec.BookmarkStart.b("Îw\u0001“\u0007)\u0007u", 10);
            }

        case WelriTec.Documents.VerticalAlignment.Middle:
            {
                return controlPrefix + WelriTec.BookmarkStart.b("Îw\u0001“\u0007)\u0007u", 10);
            }

        case WelriTec.Documents.VerticalAlignment.Bottom:
            {
                return controlPrefix + WelriTec.BookmarkStart.b("Îw\u0001“\u0007)\u0007u", 10);
            }

        default:
            {
                return string.Empty;
            }
        }
    }

    /// <summary>
    /// Decides neighbors purely from sibling links. Left and right look at the cell's own siblings,
    /// while top and bottom look at the owning row's siblings. A missing sibling or a sibling of
    /// another type counts as no neighbor, and a side outside the four named ones returns false.
    /// </summary>
    private bool HasNeighborCell(WelriTec.TableCell cell, RtfExporter.NeighborSide side) {
        WelriTec.TableRow ownerRow = cell.OwnerRow;
        switch (side) {
        case RtfExporter.NeighborSide.Right:
            {
                if (cell.NextSibling is WelriTec.TableCell) {
                    return true;
                }
                break;
            }

        case RtfExporter.NeighborSide.Left:
            {
                if (cell.PreviousSibling is WelriTec.TableCell) {
                    return true;
                }
                break;
            }

        // The top and bottom checks only see whether an adjacent row exists. They do not check
        // that the row has a cell at the same position.
        case RtfExporter.NeighborSide.Top:
            {
                if (ownerRow.PreviousSibling is WelriTec.TableRow) {
                    return true;
                }
                break;
            }

        case RtfExporter.NeighborSide.Bottom:
            {
                if (ownerRow.NextSibling is WelriTec.TableRow) {
                    return true;
                }
                break;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns a BookmarkStart.b string chosen by the flag. Unlike the other helpers, it does not
    /// prepend controlPrefix, so callers must supply any prefix themselves.
    /// </summary>
    private string FormatToggle(bool value) {
        if (value) {
            return WelriTec.BookmarkStart.b("Áw\u0001“\u000b*\u0007#\u0007•¨\u0003—", 11);
        }
        return WelriTec.BookmarkStart.b("Áw\u0001“\u000b*\u0007#\u0007•¨\u0003—", 11);
    }
}
