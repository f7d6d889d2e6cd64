/*
 * Writes table and paragraph markup as WordprocessingML through the shared xmlWriter. Table grid
 * columns come from the differences between consecutive grid positions, and the table look flags
 * are packed into a hex bit mask alongside one attribute per flag. Style identifiers are mapped
 * back to names through the document's StyleNameIds, falling back to the identifier with its
 * spaces removed. A paragraph is written as an optional page break, then its properties and items,
 * then any pending range or bookmark segments, then column break handling that either writes an
 * extra paragraph or edits the next sibling.
 */
using System;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Collections;
using WelriTec.Fields;
using WelriTec.Interface;
using WelriTec.Reporting;

internal partial class WordXmlWriter : IDisposable
{
    /// <summary>
    /// Picks a style name for the row format's owner and writes it as the val of a tblLook element.
    /// A Table owner with a non-default direct format and no StyleName returns early, so nothing is
    /// written.
    /// </summary>
    private void WriteRowStyle(RowFormat A_0)
    {
        string text = "";
        Table table = null;
        if (A_0.OwnerBase != null && A_0.OwnerBase is Table)
        {
            table = A_0.OwnerBase as Table;
            if (table.DocxTableFormat.HasFormat && !table.DocxTableFormat.Format.IsDefault && string.IsNullOrEmpty(table.DocxTableFormat.StyleName))
            {
                return;
            }
        }

        if (table != null)
        {
            if (!string.IsNullOrEmpty(table.DocxTableFormat.StyleName))
                text = (A_0.OwnerBase as Table).DocxTableFormat.StyleName;

            // This runs after the StyleName check, so a resolved TableStyleName overrides
            // StyleName when both are set.
            if (table.TableStyleName != null)
            {
                string styleId = table.TableStyleName;
                text = ResolveStyleName(styleId);
            }
        }
        else if (A_0.OwnerBase as TableRow != null && (A_0.OwnerBase as TableRow).OwnerTable != null)
        {
            // For a row owner, the owning table's StyleName is used, replaced by the resolved
            // TableStyleName when present; if the result is null, text stays "".
            string styleName = (A_0.OwnerBase as TableRow).OwnerTable.DocxTableFormat.StyleName;
            if ((A_0.OwnerBase as TableRow).OwnerTable.TableStyleName != null)
            {
                string styleId = (A_0.OwnerBase as TableRow).OwnerTable.TableStyleName;
                styleName = ResolveStyleName(styleId);
            }

            if (styleName != null)
            {
                text = styleName;
            }
        }

        // The element is still written when no name was found, with an empty val.
        xmlWriter.WriteStartElement("tblLook", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
        xmlWriter.WriteAttributeString("w", "val", "http://schemas.openxmlformats.org/wordprocessingml/2006/main", text);
        xmlWriter.WriteEndElement();
    }
    // Methods
    private string ResolveStyleName(string A_0)
    {
        string text = "";
        // Reverse lookup that returns the first key, in enumeration order, whose value equals the
        // id. An id that is not a value has its spaces stripped instead, e.g. "Light List" gives
        // "LightList".
        if (document.StyleNameIds.ContainsValue(A_0))
        {
            foreach (KeyValuePair<string, string> styleNameId in document.StyleNameIds)
            {
                if (styleNameId.Value == A_0)
                {
                    text = styleNameId.Key;
                    break;
                }
            }
            return text;
        }
        return A_0.Replace(" ", string.Empty);
    }
    private void WriteTableLook(Table A_0)
    {
        string text3;
        string text4;
        string text5;
        string text = text3 = (text4 = (text5 = "0"));
        string text2;
        // After the chained assignments, all six flags hold "0".
        string text6 = text2 = (text4 = (text5 = text));
        if (A_0.ApplyStyleForHeaderRow)
        {
            text3 = "1";
        }

        if (A_0.ApplyStyleForFirstColumn)
        {
            text = "1";
        }

        if (A_0.ApplyStyleForLastRow)
        {
            text2 = "1";
        }

        if (A_0.ApplyStyleForLastColumn)
        {
            text5 = "1";
        }

        // The banding flags are inverted because the attributes they feed are noHBand and noVBand.
        if (!A_0.ApplyStyleForBandedRows)
        {
            text4 = "1";
        }

        if (!A_0.ApplyStyleForBandedColumns)
        {
            text6 = "1";
        }

        // Produces an 11-bit string: noVBand (0x400), noHBand (0x200), lastColumn (0x100),
        // firstColumn (0x80), lastRow (0x40), firstRow (0x20), then five zero bits. Example:
        // header row and first column set, banded rows on, banded columns off gives "10010100000"
        // = 0x4A0.
        string @string = text6 + text4 + text5 + text + text2 + text3 + "00000";
        // X4 already pads to four hex digits, so 0x4A0 becomes "04A0"; the largest possible mask
        // is 0x7E0.
        @string = $"{(int)Convert.ToInt64(@string, 2):X4}".PadLeft(4, '0');
        xmlWriter.WriteStartElement("tblLook", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
        xmlWriter.WriteAttributeString("w", "val", "http://schemas.openxmlformats.org/wordprocessingml/2006/main", @string);
        xmlWriter.WriteAttributeString("w", "firstRow", "http://schemas.openxmlformats.org/wordprocessingml/2006/main", text3);
        xmlWriter.WriteAttributeString("w", "lastRow", "http://schemas.openxmlformats.org/wordprocessingml/2006/main", text2);
        xmlWriter.WriteAttributeString("w", "firstColumn", "http://schemas.openxmlformats.org/wordprocessingml/2006/main", text);
        xmlWriter.WriteAttributeString("w", "lastColumn", "http://schemas.openxmlformats.org/wordprocessingml/2006/main", text5);
        xmlWriter.WriteAttributeString("w", "noHBand", "http://schemas.openxmlformats.org/wordprocessingml/2006/main", text4);
        xmlWriter.WriteAttributeString("w", "noVBand", "http://schemas.openxmlformats.org/wordprocessingml/2006/main", text6);
        xmlWriter.WriteEndElement();
    }
    private void WriteTable(Table A_0)
    {
        xmlWriter.WriteStartElement("tbl", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
        // FormatIntList reads element 0 unconditionally, so an empty list must not reach it.
        if (A_0.TableGrid.Count != 0)
        {
            FormatIntList(A_0.TableGrid);
        }
        // A second grid, built from TrackTableGrid, is nested in an lpr element inside tblPr, and
        // tblPr carries an id attribute from NextId.
        if (A_0.aie != null && A_0.TrackTableGrid.Count != 0)
        {
            xmlWriter.WriteStartElement("tblPr", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
            xmlWriter.WriteAttributeString("th", "http://schemas.microsoft.com/office/word/2003/wordml", NextId());
            xmlWriter.WriteStartElement("lpr", "http://schemas.microsoft.com/office/word/2003/wordml");
            FormatIntList(A_0.TrackTableGrid);
            xmlWriter.WriteEndElement();
            xmlWriter.WriteEndElement();
        }
        xmlWriter.WriteEndElement();
    }
    private void FormatIntList(List<float> A_0)
    {
        // Positions become Count-1 widths, e.g. [0, 1440, 3600] writes 1440 and 2160; a single
        // entry writes nothing.
        float num = A_0[0];
        float num2 = 0f;
        for (int i = 1; i < A_0.Count; i++)
        {
            num2 = A_0[i];
            WriteGridColumn(num2 - num);
            num = num2;
        }
    }
    private void WriteGridColumn(float A_0)
    {
        // Math.Round uses round-half-to-even by default, so 2.5 becomes 2 and 3.5 becomes 4.
        int val = (int)Math.Round(A_0);
        xmlWriter.WriteStartElement("gridCol", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
        xmlWriter.WriteAttributeString("w", "http://schemas.openxmlformats.org/wordprocessingml/2006/main", val.ToString());
        xmlWriter.WriteEndElement();
    }
    private void WriteParagraph(Paragraph A_0, bool A_1)
    {
        if (A_0 == null)
        {
            throw new ArgumentException("Paragraph couldn't be null.");
        }
        // A skipped paragraph writes nothing at all, including its page and column breaks.
        if (A_0.Text == string.Empty && A_0.RemoveEmpty)
        {
            return;
        }
        // The page break is emitted before the paragraph's own element.
        if (A_0.Format.PageBreakAfter && !IsInNonBodyContent(A_0))
        {
            InsertPageBreak(A_0);
        }
        xmlWriter.WriteStartElement("w", "p", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
        xmlWriter.WriteStartElement("pPr", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
        WriteParagraphProperties(A_0.Format, A_0);
        xmlWriter.WriteEndElement();
        WriteParagraphItems(A_0.Items);
        xmlWriter.WriteEndElement();
        // Pending segments are exported after the paragraph closes, then the state is cleared so
        // the next paragraph does not export them again.
        if (currentRange != null)
        {
            ExportSegments();
            currentRange = null;
            bookmarkNames = null;
        }
        else if (bookmarkNames != null && bookmarkNames.Length > 0)
        {
            ExportSegments();
            currentRange = null;
            bookmarkNames = null;
        }
        WriteColumnBreak(A_0);
    }
    private void WriteColumnBreak(IDocumentObject A_0)
    {
        if (A_0 is Paragraph && (A_0 as Paragraph).Format.IsColumnBreakAfter)
        {
            // A null NextSibling also takes this branch, so the column break gets a paragraph of
            // its own.
            if (!(A_0.NextSibling is Paragraph))
            {
                xmlWriter.WriteStartElement("p", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
                WriteBreakType(BreakType.ColumnBreak);
                xmlWriter.WriteEndElement();
            }
            else
            {
                Paragraph paragraph = A_0.NextSibling as Paragraph;
                // This changes the document model: the break is only written when the next
                // paragraph's items are written, which relies on that sibling being written after
                // this one.
                paragraph.Items.Insert(0, new Break((IDocument)paragraph.Document, BreakType.ColumnBreak));
            }
        }
    }
    private void WriteParagraphItems(ParagraphItemCollection A_0)
    {
        for (int i = 0; i < A_0.Count; i++)
        {
            // Each item goes to the single-argument WriteParagraph overload.
            WriteParagraph(A_0[i]);
        }
    }
}
