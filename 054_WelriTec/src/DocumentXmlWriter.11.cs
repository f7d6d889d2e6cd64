/*
 * Writes parts of a document model as XML through the shared xmlWriter: revision marks, ruby-style
 * segments, merge fields, tables and column width lists. Each method writes nested elements as
 * start/end pairs. WriteRevisionElement is the exception: it starts an element and returns without
 * ending it. Ids come from the shared elementCounter through NextId. Table output walks rows and
 * cells and skips merge-continuation cells while tracking horizontal position. It hands cell
 * attributes, styles, body content and list-level resets to other members of the class, and two
 * helpers find the border that closes a merged cell run.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

internal partial class DocumentXmlWriter
{
    /// <summary>
    /// Starts an element named A_0, then writes an id attribute, an author attribute and a date
    /// attribute. A_1 decides whether the insert or the delete revision supplies the author and
    /// date. With a null A_1, only the id and possibly the document author are written.
    /// </summary>
    private void WriteRevisionElement(string A_0, WelriTec.Fields.TextRange A_1)
    {
        this.xmlWriter.WriteStartElement(A_0);
        this.xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("\uf118", 18), this.NextId());
        // A null A_1 counts as a delete here, but the method returns before any revision data is
        // read in that case.
        bool isInsertRevision = A_1 != null && A_1.CharacterFormat.IsInsertRevision;
        string revisionAuthor = null;
        if (A_1 != null)
        {
            revisionAuthor = isInsertRevision
                ? A_1.CharacterFormat.InsertRevision.nun()
                : A_1.CharacterFormat.DeleteRevision.nun();
        }
        string originalAuthor;
        // The author falls back in order: the revision's own author, then the document's built-in
        // Author property, then empty.
        if (!string.IsNullOrEmpty(revisionAuthor))
        {
            originalAuthor = revisionAuthor;
        }
        else if (this.document.BuiltinDocumentProperties != null)
        {
            originalAuthor = this.document.BuiltinDocumentProperties.Author;
        }
        else
        {
            originalAuthor = string.Empty;
        }
        // An empty author leaves the attribute out altogether rather than writing an empty value.
        if (!string.IsNullOrEmpty(originalAuthor))
        {
            this.xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("\uf118", 18), originalAuthor);
        }
        // A date needs a revision record, so without a range the element keeps only its id and
        // author.
        if (A_1 == null)
        {
            return;
        }
        DateTime originalDate = isInsertRevision
            ? A_1.CharacterFormat.InsertRevision.nup()
            : A_1.CharacterFormat.DeleteRevision.nup();
        // The invariant culture keeps the date text the same whatever the machine's locale is.
        this.xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("\uf118", 18), originalDate.ToString(WelriTec.BookmarkStart.b("\uf16b", 18), CultureInfo.InvariantCulture));
    }

    private string NextId()
    {
        // Post-increment hands out the current value, then advances it. If the counter is 0, this
        // call returns "0" and the next returns "1".
        int id = this.elementCounter++;
        return id.ToString();
    }

    /// <summary>
    /// A null segment writes nothing. Otherwise it writes an outer element whose attribute is a
    /// fixed prefix plus the alignment name, then the segment's own range. Three child elements
    /// follow: fixed text, the base range, and fixed text again. The outer element is ended last.
    /// </summary>
    private void WriteSegmentElement(RubyText A_0)
    {
        if (A_0 == null)
        {
            return;
        }
        this.xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("\uf185", 13));
        this.xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("\uf177", 13), WelriTec.BookmarkStart.b("\uf162", 13) + this.GetUnitName(A_0.Alignment()));
        this.WriteTextRange(A_0);
        this.xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("\uf17c", 13));
        this.WriteText(WelriTec.BookmarkStart.b("\uf17c", 13));
        this.xmlWriter.WriteEndElement();
        this.xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("\uf17c", 13));
        this.WriteTextRange(A_0.BaseRange());
        this.xmlWriter.WriteEndElement();
        this.xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("\uf17c", 13));
        this.WriteText(WelriTec.BookmarkStart.b("\uf17c", 13));
        this.xmlWriter.WriteEndElement();
        this.xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Maps a RevisionType to the name appended to the segment's attribute. Values without a case
    /// fall to the default branch.
    /// </summary>
    private string GetUnitName(RevisionType A_0)
    {
        switch (A_0)
        {
            case RevisionType.Center:
                return WelriTec.BookmarkStart.b("\uf16c", 16);
            case RevisionType.DistributeLetter:
                return WelriTec.BookmarkStart.b("\uf16c", 16);
            case RevisionType.DistributeSpace:
                return WelriTec.BookmarkStart.b("\uf16c", 16);
            case RevisionType.Left:
                return WelriTec.BookmarkStart.b("\uf16c", 16);
            case RevisionType.Right:
                return WelriTec.BookmarkStart.b("\uf16c", 16);
            default:
                return WelriTec.BookmarkStart.b("\uf16c", 16);
        }
    }

    /// <summary>
    /// Writes a merge field as one or more text ranges. A single TextRange object is reused, and
    /// the field's character format is applied again before each write.
    /// </summary>
    private void WriteMergeField(WelriTec.Fields.MergeField A_0)
    {
        WelriTec.Fields.TextRange documentTextRange = new WelriTec.Fields.TextRange(A_0.Document);
        string text;
        // The field's own text is used when it is non-empty or the field was converted to text, so
        // a converted field with empty text writes an empty range. Otherwise a placeholder is
        // built: FieldName "City" gives "«City»".
        if (A_0.Text != string.Empty || A_0.ConvertedToText)
        {
            text = A_0.Text;
        }
        else
        {
            text = "«" + A_0.FieldName + "»";
        }
        // Splitting on '\r' turns "a\rb" into two pieces. A trailing '\r' adds a final empty
        // piece, which is still written.
        string[] lines = text.Split(new char[]
        {
            '\r'
        });
        if (lines.Length <= 1)
        {
            documentTextRange.Text = text;
            documentTextRange.ApplyCharacterFormat(A_0.CharacterFormat);
            this.WriteTextRange(documentTextRange);
            return;
        }
        // When there are several pieces, the raw fragment follows every piece, including the last
        // one.
        foreach (string line in lines)
        {
            documentTextRange.Text = line;
            documentTextRange.ApplyCharacterFormat(A_0.CharacterFormat);
            this.WriteTextRange(documentTextRange);
            this.xmlWriter.WriteRaw(WelriTec.BookmarkStart.b("\uf17c", 13));
        }
    }

    private void WriteTable(WelriTec.Table A_0)
    {
        // A table without rows writes no elements at all.
        if (A_0.Rows.Count == 0)
        {
            return;
        }
        this.ResetListLevel(-1);
        // Column boundaries are taken before the style is applied. They are later passed, together
        // with each cell's running position, to WriteCellAttributes.
        List<float> list = this.GetColumnBoundaries(A_0);
        if (A_0 != null && !A_0.IsHasCaculatedCellWidth)
        {
            A_0.ApplyStyle();
        }
        bool hasWrapper = false;
        // The extra outer element is opened only for tables that do not wrap text and are not
        // left-aligned. hasWrapper makes sure it is ended after the table.
        if (!A_0.TableFormat.WrapTextAround && A_0.TableFormat.HorizontalAlignment != WelriTec.Documents.RowAlignment.Left)
        {
            this.xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("\uf17c", 7));
            hasWrapper = true;
        }
        this.xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("\uf17c", 7));
        this.WriteTableAttributes(A_0);
        if (A_0.TableFormat.Bidi)
        {
            this.xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("\uf177", 7), WelriTec.BookmarkStart.b("\uf162", 7));
        }
        int rowCount = A_0.Rows.Count;
        for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
        {
            WelriTec.TableRow row = A_0.Rows[rowIndex];
            this.xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("\uf17c", 7));
            // Running horizontal offset of the current cell within the row. Skipped merged cells
            // still add their width. With widths 100, 50 (continuation) and 80, the third cell
            // starts at 150.
            float position = 0f;
            this.WriteRowAttributes(row);
            bool noCellWritten = true;
            int cellCount = row.Cells.Count;
            for (int cellIndex = 0; cellIndex < cellCount; cellIndex++)
            {
                WelriTec.TableCell cell = row.Cells[cellIndex];
                // Continuation cells get no element of their own; only the cell that starts the
                // merge is written.
                if (cell.CellFormat.VerticalMerge == WelriTec.Documents.CellMerge.Continue
                    || cell.CellFormat.HorizontalMerge == WelriTec.Documents.CellMerge.Continue)
                {
                    position += cell.Width;
                    continue;
                }
                noCellWritten = false;
                if (row.IsHeader)
                {
                    this.xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("\uf115", 7));
                }
                else
                {
                    this.xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("\uf17c", 7));
                }
                bool hasWidth = false;
                // WriteCellAttributes sets hasWidth by ref. When it is true, the explicit width is
                // not appended to the style string below.
                this.WriteCellAttributes(list, position, cell, ref hasWidth);
                float width = this.GetSpannedWidth(cell);
                string text = this.BuildCellStyle(cell.CellFormat);
                if (row.IsHeader)
                {
                    text += WelriTec.BookmarkStart.b("\uf162", 7);
                }
                WelriTec.Formatting.Paddings paddings;
                // Padding is resolved in this order: the table's when the cell says so, then the
                // cell's, the row's, the owning table's, and finally a new default Paddings.
                if (cell.CellFormat.SamePaddingsAsTable)
                {
                    paddings = A_0.TableFormat.Paddings;
                }
                else if (!cell.CellFormat.Paddings.IsEmpty)
                {
                    paddings = cell.CellFormat.Paddings;
                }
                else if (!cell.OwnerRow.RowFormat.Paddings.IsEmpty)
                {
                    paddings = cell.OwnerRow.RowFormat.Paddings;
                }
                else if (!cell.OwnerRow.OwnerTable.TableFormat.Paddings.IsEmpty)
                {
                    paddings = cell.OwnerRow.OwnerTable.TableFormat.Paddings;
                }
                else
                {
                    paddings = new WelriTec.Formatting.Paddings();
                }
                text += this.BuildPaddingStyle(paddings);
                // Width is appended only when it is positive, not already written, and the width
                // type is Point or anything other than Percentage or Auto.
                if (width > 0f && !hasWidth)
                {
                    if (cell.WidthType == ImageKind.Point)
                    {
                        text = string.Concat(text, WelriTec.BookmarkStart.b("\uf162", 7), width.ToString(CultureInfo.InvariantCulture), WelriTec.BookmarkStart.b("\uf162", 7));
                    }
                    else if (cell.WidthType != ImageKind.Percentage && cell.WidthType != ImageKind.Auto)
                    {
                        text = string.Concat(text, WelriTec.BookmarkStart.b("\uf162", 7), width.ToString(CultureInfo.InvariantCulture), WelriTec.BookmarkStart.b("\uf162", 7));
                    }
                }
                // The style attribute is left out when nothing was collected.
                if (text.Length > 0)
                {
                    this.xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("\uf177", 7), text);
                }
                // An empty cell still gets one child element. If the current paragraph has a
                // style, that style name and a raw fragment are written; otherwise the cell's
                // character format is.
                if (cell.Items.Count == 0)
                {
                    this.xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("\uf17c", 7));
                    if (this.currentParagraph != null && this.currentParagraph.ParaStyle != null)
                    {
                        this.xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("\uf177", 7), this.currentParagraph.StyleName);
                        this.xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("\uf17c", 7));
                        this.xmlWriter.WriteRaw(WelriTec.BookmarkStart.b("\uf162", 7));
                        this.xmlWriter.WriteEndElement();
                    }
                    else
                    {
                        this.WriteCharacterFormat(cell.CharacterFormat);
                    }
                    this.xmlWriter.WriteEndElement();
                }
                foreach (WelriTec.BodyRegion bodyRegion in cell.Items)
                {
                    this.WriteBodyRegion(bodyRegion);
                }
                // The list level is reset after each cell's content as well as before the table
                // starts.
                this.ResetListLevel(-1);
                this.xmlWriter.WriteEndElement();
                position += cell.Width;
            }
            // A row with no cells, or with only continuation cells, still gets one empty cell
            // element.
            if (row.Cells.Count == 0 || noCellWritten)
            {
                if (row.IsHeader)
                {
                    this.xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("\uf115", 7));
                }
                else
                {
                    this.xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("\uf17c", 7));
                }
                this.xmlWriter.WriteEndElement();
            }
            this.xmlWriter.WriteEndElement();
        }
        this.xmlWriter.WriteEndElement();
        if (hasWrapper)
        {
            this.xmlWriter.WriteEndElement();
        }
    }

    private WelriTec.Formatting.Border GetBottomBorder(WelriTec.TableCell A_0)
    {
        // Starts from the cell's own bottom border. It then walks down the same cell index while
        // the cell below is a vertical continuation, keeping the last one's bottom border. For a
        // cell in row 0 merged down through rows 1 and 2, row 2's border is returned. A row with
        // too few cells stops the walk.
        WelriTec.Formatting.Border border = A_0.CellFormat.Borders.Bottom;
        WelriTec.TableRow tableRow = A_0.OwnerRow;
        WelriTec.Table table = tableRow.OwnerTable;
        int rowIndex = table.Rows.IndexOf(tableRow);
        int column = tableRow.Cells.IndexOf(A_0);
        for (int row = rowIndex + 1; row < table.Rows.Count; row++)
        {
            if (column >= table.Rows[row].Cells.Count
                || table.Rows[row].Cells[column].CellFormat.VerticalMerge != WelriTec.Documents.CellMerge.Continue)
            {
                break;
            }
            border = table.Rows[row].Cells[column].CellFormat.Borders.Bottom;
        }
        return border;
    }

    private WelriTec.Formatting.Border GetRightBorder(WelriTec.TableCell A_0)
    {
        // Starts from the cell's right border and walks right while the following cells are
        // horizontal continuations. The border of the last cell in the run is returned.
        WelriTec.Formatting.Border border = A_0.CellFormat.Borders.Right;
        WelriTec.TableRow tableRow = A_0.OwnerRow;
        int index = tableRow.Cells.IndexOf(A_0);
        for (int i = index + 1; i < tableRow.Cells.Count; i++)
        {
            if (tableRow.Cells[i].CellFormat.HorizontalMerge != WelriTec.Documents.CellMerge.Continue)
            {
                break;
            }
            border = tableRow.Cells[i].CellFormat.Borders.Right;
        }
        return border;
    }

    /// <summary>
    /// Turns cumulative column boundaries into individual widths. An empty list writes nothing.
    /// </summary>
    private void WriteColumnWidths(List<float> A_0)
    {
        if (A_0.Count == 0)
        {
            return;
        }
        float num = 0f;
        this.xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("\uf10f", 5));
        this.xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("\uf0bd", 5), string.Format(WelriTec.BookmarkStart.b("\uf142", 5), WelriTec.BookmarkStart.b("\uf178", 5), WelriTec.BookmarkStart.b("\uf193", 5)));
        int count = A_0.Count;
        for (int i = 0; i < count; i++)
        {
            this.xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("\uf10f", 5));
            if (i == 0)
            {
                num = A_0[i];
            }
            else
            {
                // Each width is the step from the previous boundary, so [100, 250, 300] becomes
                // 100, 150 and 50.
                num = A_0[i] - A_0[i - 1];
            }
            // The invariant culture keeps the decimal separator fixed whatever the machine's
            // locale is.
            this.xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("\uf0bd", 5), string.Format(CultureInfo.InvariantCulture, WelriTec.BookmarkStart.b("\uf142", 5), WelriTec.BookmarkStart.b("\uf178", 5), num));
            this.xmlWriter.WriteEndElement();
        }
        this.xmlWriter.WriteEndElement();
    }
}
