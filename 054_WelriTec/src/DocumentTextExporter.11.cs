/*
 * Builds the formatted text pieces for tables, cells, borders, paddings and positions, and decides
 * whether an item lies inside an open field. Most Format helpers return either a string or a fresh
 * OutputBuffer made of the shared separator plus a BookmarkStart.b fragment, sometimes followed by
 * a number, and the caller appends the result. FormatCellFormat is the main consumer: it gathers
 * merge, alignment, border, shading, width, padding and position pieces in a fixed order.
 * WriteCellContent writes a cell's items and then its closing text to EndnoteBuffer. IsInsideField
 * reads the shared fieldStack and can pop it, so the order of its calls matters.
 */
using System;

using WelriTec;
using WelriTec.Formatting;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class DocumentTextExporter : LayoutConstants, IDisposable
{
    /// <summary>
    /// For the five named positions only the fragment is returned; any other value also appends the
    /// offset scaled by 20 through string concatenation, so an offset of 1.5 adds "30" and 0.25
    /// adds "5".
    /// </summary>
    private string FormatVerticalPosition(WelriTec.VerticalPosition position, float offset)
    {
        switch (position)
        {
            case WelriTec.VerticalPosition.Top:
            case WelriTec.VerticalPosition.Center:
            case WelriTec.VerticalPosition.Bottom:
            case WelriTec.VerticalPosition.Inside:
            case WelriTec.VerticalPosition.Outside:
                return this.separator + BookmarkStart.b("Ãøüÿ", 17);
            default:
                return this.separator + BookmarkStart.b("Ãøüÿ", 17) +  (offset * 20) + string.Empty;
        }
        
    }


    /// <summary>
    /// Values outside the three listed cases skip the switch and reach the return after it.
    /// </summary>
    private string FormatVerticalRelation(WelriTec.VerticalRelation relation)
    {
        switch (relation)
        {
            case WelriTec.VerticalRelation.Margin:
            case WelriTec.VerticalRelation.Page:
            case WelriTec.VerticalRelation.Paragraph:
                return this.separator + BookmarkStart.b("Ãøüÿ", 16);
        }

        return this.separator + BookmarkStart.b("Ãøüÿ", 16);
    }

    /// <summary>
    /// The test indent &gt; -1 lets zero and small negatives through, and the int cast truncates
    /// toward zero, so 12.7 writes 12 and -0.5 writes 0. The four pieces without a value are
    /// written whatever the indent is.
    /// </summary>
    private OutputBuffer FormatTableIndent(float indent)
    {
        OutputBuffer l_buffer = new OutputBuffer();
        if (indent > -1)
        {
            l_buffer.aesp(this.separator + BookmarkStart.b("Ãøüÿ", 11) + (int)indent);
            l_buffer.aesp(this.separator + BookmarkStart.b("Ãøüÿ", 11) + (int)indent);
            l_buffer.aesp(this.separator + BookmarkStart.b("Ãøüÿ", 11) + (int)indent);
            l_buffer.aesp(this.separator + BookmarkStart.b("Ãøüÿ", 11) + (int)indent);
        }

        l_buffer.aesp(this.separator + BookmarkStart.b("Ãøüÿ", 11));
        l_buffer.aesp(this.separator + BookmarkStart.b("Ãøüÿ", 11));
        l_buffer.aesp(this.separator + BookmarkStart.b("Ãøüÿ", 11));
        l_buffer.aesp(this.separator + BookmarkStart.b("Ãøüÿ", 11));

        return l_buffer;
    }

    /// <summary>
    /// format.OwnerBase must be a TableCell that has an owner row; otherwise the as cast yields
    /// null and reading OwnerRow throws. The pieces are appended in this order: merge, vertical
    /// alignment, borders, shading, no-wrap, width, paddings, position and fit-text.
    /// </summary>
    private OutputBuffer FormatCellFormat(WelriTec.Formatting.CellFormat format)
    {
        OutputBuffer l_buffer = new OutputBuffer();
        TableCell l_cell = format.OwnerBase as TableCell;
        TableRow l_row = l_cell.OwnerRow;
        RowFormat l_rx = l_row.RowFormat;

        #region Cell horizontal merge
        if (l_cell.CellFormat.HorizontalMerge == CellMerge.Start)
        {
            l_buffer.aesp(this.separator + BookmarkStart.b("Ãøüÿ", 8));
        }
        else if (l_cell.CellFormat.HorizontalMerge == CellMerge.Continue)
        {
            l_buffer.aesp(this.separator + BookmarkStart.b("Ãøüÿ", 8));
        }
        #endregion

        #region Cell Vertical Alignment
        // At the start of a vertical merge the alignment comes from the cell's own CellFormat; for
        // a continued merge or no merge it comes from the format argument.
        if (l_cell.CellFormat.VerticalMerge == CellMerge.Start)
        {
            l_buffer.aesp(this.separator + BookmarkStart.b("Ãøüÿ", 8));
            l_buffer.aesp(this.FormatVerticalAlignment(l_cell.CellFormat.VerticalAlignment));
        }
        else if (l_cell.CellFormat.VerticalMerge == CellMerge.Continue) 
        {
            l_buffer.aesp(this.separator + BookmarkStart.b("Ãøüÿ", 8));
            l_buffer.aesp(this.FormatVerticalAlignment(format.VerticalAlignment));
        }
        else
        {
            l_buffer.aesp(this.FormatVerticalAlignment(format.VerticalAlignment));
        }
        #endregion

        #region Border table
        // Row borders are replaced by the table's borders only when the row has no border, is
        // still at its default, and the table does have a border.
        WelriTec.Documents.Borders l_borders = l_rx.Borders;
        if (l_rx.Borders.NoBorder && l_rx.Borders.IsDefault
            && !l_row.OwnerTable.TableFormat.Borders.NoBorder)
        {
            l_borders = l_row.OwnerTable.TableFormat.Borders;
        }

        // When the cell's borders carry a border type, the row or table borders are passed with no
        // fallback; otherwise the cell's own borders are passed, with the row or table borders as
        // the fallback.
        if (format.Borders.HasBorderTypeValue)
        {
            l_buffer.aesp(this.FormatCellBorders(l_cell, l_borders, null));
        }
        else
        {
            l_buffer.aesp(this.FormatCellBorders(l_cell, format.Borders, l_borders));
        }
        #endregion

        #region Cell Shading
        // Shading is written only for a non-empty back color, and GetColorClass receives the piece
        // to put in front of the color.
        if (!format.BackColor.IsEmpty)
        {
            l_buffer.aesp(this.GetColorClass(format.BackColor, this.separator + BookmarkStart.b("Ãøüÿ", 8)));
        }
        #endregion

        // The piece is added only when wrapping is switched off.
        if (!format.TextWrap) 
        {
            l_buffer.aesp(this.separator + BookmarkStart.b("Ãøüÿ", 8));
        }

        #region Width
        // Percentage widths write Math.Round(Scaling * 50) and point widths write Math.Round(Width
        // * 20), so a 36-point width writes 720. Math.Round rounds halves to even, so 12.5 gives
        // 12. Any other width type writes a single piece and no number.
        switch (l_cell.WidthType)
        {
            case ImageKind.Percentage:
                l_buffer.aesp(this.separator + BookmarkStart.b("Ãøüÿ", 8));
                l_buffer.aesp(this.separator + BookmarkStart.b("Ãøüÿ", 8));
                l_buffer.aesp((int)(Math.Round(l_cell.Scaling * 50)));
                break;
            case ImageKind.Point:
                l_buffer.aesp(this.separator + BookmarkStart.b("Ãøüÿ", 8));
                l_buffer.aesp(this.separator + BookmarkStart.b("Ãøüÿ", 8));
                l_buffer.aesp((int)(Math.Round(l_cell.Width * 20)));
                break;
            default:
                l_buffer.aesp(this.separator + BookmarkStart.b("Ãøüÿ", 8));
                break;
        }
        #endregion

        #region Cell padings
        // Paddings are written only when they differ from the table's, and isTable is false for
        // cells.
        if (!format.SamePaddingsAsTable)
        {
            l_buffer.aesp(this.FormatPaddings(format.Paddings, false));
        }
        #endregion

        #region Cellx
        l_buffer.aesp(this.separator + BookmarkStart.b("Ãøüÿ", 8));
        // The cast truncates Cellx, so 1439.9 writes 1439.
        l_buffer.aesp((int)format.Cellx);
        #endregion

        if (format.FitText)
        {
            l_buffer.aesp(this.separator + BookmarkStart.b("Ãøüÿ", 8));
        }

        return l_buffer;
    }

    /// <summary>
    /// Each side whose IsBorderDefined is true adds a piece followed by its FormatBorder output, in
    /// the order top, bottom, left, right, horizontal, vertical. When no side is defined the buffer
    /// comes back empty.
    /// </summary>
    private OutputBuffer FormatBorders(WelriTec.Documents.Borders borders)
    {
        OutputBuffer l_buffer = new OutputBuffer();

        if (borders.Top.IsBorderDefined)
        {
            l_buffer.aesp(this.separator + BookmarkStart.b("Ãøüÿ", 18));
            l_buffer.aesp(this.FormatBorder(borders.Top, true));
        }

        if (borders.Bottom.IsBorderDefined)
        {
            l_buffer.aesp(this.separator + BookmarkStart.b("Ãøüÿ", 18));
            l_buffer.aesp(this.FormatBorder(borders.Bottom, true));
        }

        if (borders.Left.IsBorderDefined)
        {
            l_buffer.aesp(this.separator + BookmarkStart.b("Ãøüÿ", 18));
            l_buffer.aesp(this.FormatBorder(borders.Left, true));
        }

        if (borders.Right.IsBorderDefined)
        {
            l_buffer.aesp(this.separator + BookmarkStart.b("Ãøüÿ", 18));
            l_buffer.aesp(this.FormatBorder(borders.Right, true));
        }

        if (borders.Horizontal.IsBorderDefined)
        {
            l_buffer.aesp(this.separator + BookmarkStart.b("Ãøüÿ", 18));
            l_buffer.aesp(this.FormatBorder(borders.Horizontal, true));
        }

        if (borders.Vertical.IsBorderDefined)
        {
            l_buffer.aesp(this.separator + BookmarkStart.b("Ãøüÿ", 18));
            l_buffer.aesp(this.FormatBorder(borders.Vertical, true));
        }

        return l_buffer;
    }

    /// <summary>
    /// The four sides are read from the cell's own CellFormat.Borders, in the order top, bottom,
    /// left, right, each after its own piece.
    /// </summary>
    private OutputBuffer FormatCellBorders(WelriTec.TableCell cell, WelriTec.Documents.Borders rowBorders, WelriTec.Documents.Borders fallbackBorders)
    {
        OutputBuffer l_buffer = new OutputBuffer();

        l_buffer.aesp(this.separator + BookmarkStart.b("Ãøüÿ", 11));
        l_buffer.aesp(this.FormatBorder(cell.CellFormat.Borders.Top, true));

        l_buffer.aesp(this.separator + BookmarkStart.b("Ãøüÿ", 11));
        l_buffer.aesp(this.FormatBorder(cell.CellFormat.Borders.Bottom, true));

        l_buffer.aesp(this.separator + BookmarkStart.b("Ãøüÿ", 11));
        l_buffer.aesp(this.FormatBorder(cell.CellFormat.Borders.Left, true));

        l_buffer.aesp(this.separator + BookmarkStart.b("Ãøüÿ", 11));
        l_buffer.aesp(this.FormatBorder(cell.CellFormat.Borders.Right, true));

        return l_buffer;
    }

    /// <summary>
    /// The items are written first, so the closing text follows the cell's content in
    /// EndnoteBuffer.
    /// </summary>
    private void WriteCellContent(WelriTec.TableCell cell)
    {
        this.WriteBodyItems(cell.Items);

        WelriTec.Documents.Paragraph l_paragraph = cell.ayl();
        // The character format comes from the paragraph returned by cell.ayl(); when that is null,
        // the cell's own CharacterFormat is used instead.
        CharacterFormat l_chf = (null != (l_paragraph)) ? (l_paragraph.BreakCharacterFormat) : (cell.CharacterFormat);

        if (this.bodyDepth > 1)
        {
            EndnoteBuffer().aesl(
                BookmarkStart.b("Ãøüÿ", 4) + this.WriteCharacterFormat(l_chf) + this.separator + BookmarkStart.b("Ãøüÿ", 4));
        }
        else
        {
            EndnoteBuffer().aesl(
                BookmarkStart.b("Ãøüÿ", 4) + this.WriteCharacterFormat(l_chf) + this.separator + 
                BookmarkStart.b("Ãøüÿ", 4));
        }
    

        EndnoteBuffer().aesl(Environment.NewLine );
    }





    /// <summary>
    /// Each side is multiplied by 20 and then rounded, in the order left, top, bottom, right, so a
    /// padding of 5.4 writes 108. The four pieces after them carry no value.
    /// </summary>
    private OutputBuffer FormatPaddings(WelriTec.Formatting.Paddings paddings, bool isTable)
    {
        OutputBuffer l_buffer = new OutputBuffer();
        if (isTable)
        {
            l_buffer.aesp(this.separator + BookmarkStart.b("Ãøüÿ", 19));
            l_buffer.aesp((int)Math.Round(paddings.Left * 20));

            l_buffer.aesp(this.separator + BookmarkStart.b("Ãøüÿ", 19));
            l_buffer.aesp((int)Math.Round(paddings.Top * 20));

            l_buffer.aesp(this.separator + BookmarkStart.b("Ãøüÿ", 19));
            l_buffer.aesp((int)Math.Round(paddings.Bottom * 20));

            l_buffer.aesp(this.separator + BookmarkStart.b("Ãøüÿ", 19));
            l_buffer.aesp((int)Math.Round(paddings.Right * 20));

            l_buffer.aesp(this.separator + BookmarkStart.b("Ãøüÿ", 19));
            l_buffer.aesp(this.separator + BookmarkStart.b("Ãøüÿ", 19));
            l_buffer.aesp(this.separator + BookmarkStart.b("Ãøüÿ", 19));
            l_buffer.aesp(this.separator + BookmarkStart.b("Ãøüÿ", 19));
        }
        else
        {
            l_buffer.aesp(this.separator + BookmarkStart.b("Ãøüÿ", 19));
            l_buffer.aesp((int)Math.Round(paddings.Left * 20));

            l_buffer.aesp(this.separator + BookmarkStart.b("Ãøüÿ", 19));
            l_buffer.aesp((int)Math.Round(paddings.Top * 20));

            l_buffer.aesp(this.separator + BookmarkStart.b("Ãøüÿ", 19));
            l_buffer.aesp((int)Math.Round(paddings.Bottom * 20));

            l_buffer.aesp(this.separator + BookmarkStart.b("Ãøüÿ", 19));
            l_buffer.aesp((int)Math.Round(paddings.Right * 20));

            l_buffer.aesp(this.separator + BookmarkStart.b("Ãøüÿ", 19));
            l_buffer.aesp(this.separator + BookmarkStart.b("Ãøüÿ", 19));
            l_buffer.aesp(this.separator + BookmarkStart.b("Ãøüÿ", 19));
            l_buffer.aesp(this.separator + BookmarkStart.b("Ãøüÿ", 19));
        }

        return l_buffer;
    }

    /// <summary>
    /// Any alignment other than Top, Middle or Bottom returns an empty string, so the caller
    /// appends nothing.
    /// </summary>
    private string FormatVerticalAlignment(WelriTec.Documents.VerticalAlignment alignment)
    {
        switch (alignment)
        {
            case WelriTec.Documents.VerticalAlignment.Top:
                return this.separator + BookmarkStart.b("Ãøüÿ", 17);
            case WelriTec.Documents.VerticalAlignment.Middle:
                return this.separator + BookmarkStart.b("Ãøüÿ", 17);
            case WelriTec.Documents.VerticalAlignment.Bottom:
                return this.separator + BookmarkStart.b("Ãøüÿ", 17);
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Right and Left look at the cell's siblings, Top and Bottom at the row's siblings. The result
    /// is true only when that sibling is a cell or a row, and a neighbor value not listed gives
    /// false.
    /// </summary>
    private bool HasAdjacentSibling(WelriTec.TableCell cell, CellNeighbor neighbor)
    {
        WelriTec.TableRow l_row = cell.OwnerRow;
        switch (neighbor)
        {
            case CellNeighbor.Right:
                if (cell.NextSibling is WelriTec.TableCell)
                    return true;
                break;

            case CellNeighbor.Left:
                if (cell.PreviousSibling is WelriTec.TableCell)
                    return true;
                break;
            case CellNeighbor.Top:
                if (l_row.PreviousSibling is WelriTec.TableRow)
                    return true;
                break;
            case CellNeighbor.Bottom:
                if (l_row.NextSibling is WelriTec.TableRow)
                    return true;
                break;
        }

        return false;
    }

    /// <summary>
    /// No separator is added in front of this piece, unlike most of the helpers here.
    /// </summary>
    private string FormatToggle(bool value)
    {
        if (value)
            return BookmarkStart.b("Ãøüÿ", 7);
        
        return BookmarkStart.b("Ãøüÿ", 7);
    }

    /// <summary>
    /// The tests run in three stages. A picture is inside when the innermost field is an embed and
    /// not inside when it is a shape; other pictures fall through to the later tests. A field or
    /// field mark counts as inside only when the innermost field is an embed. Any other item is
    /// inside when any field is open.
    /// </summary>
    private bool IsInsideField(WelriTec.Fields.ParagraphBase item)
    {
        if (item is WelriTec.Fields.DocPicture && this.fieldStack != null && this.fieldStack.Count > 0)
        {
            WelriTec.Fields.Field l_field = this.fieldStack.Peek();
            if (l_field != null)
            {
                if (l_field.Type == WelriTec.FieldType.FieldEmbed)
                    return true;

                if (l_field.Type == WelriTec.FieldType.FieldShape )
                    return false;
            }
        }

        if (item is WelriTec.Fields.Field || item is WelriTec.Fields.FieldMark)
        {
            if (this.fieldStack == null || this.fieldStack.Count <= 0)
                return false;

            WelriTec.Fields.Field l_parentField = this.fieldStack.Peek();

            if (l_parentField == null || l_parentField.Type != WelriTec.FieldType.FieldEmbed)
                return false;

            if (item is WelriTec.Fields.FieldMark
                && (item as WelriTec.Fields.FieldMark).Type == WelriTec.Documents.FieldMarkType.FieldEnd)
            {
                // Popping here ends the embed at its end mark, so each end mark must be checked
                // only once; a second call would pop another entry.
                this.fieldStack.Pop();
            }

            return true;
        }

        // A missing stack means no field is open, so the result is false.
        if (this.fieldStack == null)
            return false;

        return this.fieldStack.Count != 0;
    }
}
