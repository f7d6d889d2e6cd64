/*
 * Writes table row style references, table style look options, table grid widths and paragraphs to
 * the shared xmlWriter. WriteRowStyle chooses a style id from the owning table or the row's owning
 * table, turning style names into ids through ResolveStyleName and document.StyleNameIds.
 * WriteTableGrid turns cumulative grid positions into column widths through IntsToString and
 * WriteGridColumnWidth. WriteParagraph writes the paragraph's properties and items, then writes
 * and clears the pending split-paragraph state held in dns and paragraphLines, and handles page
 * breaks before and column breaks after the paragraph. Every element these methods open is closed
 * before they return.
 */
using System;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class OOXmlReader : IDisposable
{
	#region Methods

	#region Write row style
	/// <summary>
	/// Write row style.
	/// </summary>
	/// <param name="rowFormat">Row format.</param>
    private void WriteRowStyle(RowFormat rowFormat)
    {
        string styleId = "", styleName = null;
        Table table = null;
        if (rowFormat.OwnerBase != null && rowFormat.OwnerBase is Table)
        {
            table = rowFormat.OwnerBase as Table;
            // A table with its own non-default direct format and no style name gets no row style
            // element at all.
            if (table.DocxTableFormat.HasFormat && !table.DocxTableFormat.Format.IsDefault
                && string.IsNullOrEmpty(table.DocxTableFormat.StyleName))
            {
                return;
            }
        }

        // Default id, kept unless the table or the row's table supplies a style below.
        styleId = BookmarkStart.b("", 9);
        if (table != null)
        {
            if (!string.IsNullOrEmpty(table.DocxTableFormat.StyleName))
            {
                styleId = table.DocxTableFormat.StyleName;
            }
            // Checked after DocxTableFormat.StyleName, so a TableStyleName wins when both are set.
            if (table.TableStyleName != null)
            {
                styleId = ResolveStyleName(table.TableStyleName);
            }
        }
        else if (rowFormat.OwnerBase is TableRow && (rowFormat.OwnerBase as TableRow).OwnerTable != null)
        {
            // The row's table is used the same way, again with TableStyleName taking precedence.
            TableRow row = rowFormat.OwnerBase as TableRow;
            styleName = row.OwnerTable.DocxTableFormat.StyleName;
            if (row.OwnerTable.TableStyleName != null)
            {
                styleName = ResolveStyleName(row.OwnerTable.TableStyleName);
            }
            // A null name from both sources leaves the default id in place.
            if (styleName != null)
            {
                styleId = styleName;
            }
        }
        xmlWriter.WriteStartElement(BookmarkStart.b("", 9), BookmarkStart.b("", 9));
        xmlWriter.WriteAttributeString(BookmarkStart.b("", 9), BookmarkStart.b("", 9), BookmarkStart.b("", 9), styleId);
        xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Get style id from style name.
    /// </summary>
    /// <param name="styleName"></param>
    /// <returns></returns>
    private string ResolveStyleName(string styleName)
    {
        string styleId = "";
        // Style ids are the keys and names the values, so finding a name needs a linear scan; with
        // duplicate names the first key in enumeration order is returned.
        if (document.StyleNameIds.ContainsValue(styleName))
        {
            foreach (KeyValuePair<string,string> styles in document.StyleNameIds)
            {
                if (styles.Value == styleName)
                {
                    styleId = styles.Key;
                    break;
                }
            }
            return styleId;
        }

        // Names not registered in the document are returned with "TableGrid" removed, for example
        // "MyTableGrid" becomes "My".
        return styleName.Replace("TableGrid", string.Empty);
    }
	#endregion
	
	#region Write table style options
	/// <summary>
	/// Write table style options.
	/// </summary>
	/// <param name="table">Table.</param>
    private void WriteTableStyleOptions(Table table)
    {
        string firstRow = BookmarkStart.b("", 13);
        string lastRow = BookmarkStart.b("", 13);
        string firstColumn = BookmarkStart.b("", 13);
        string lastColumn = BookmarkStart.b("", 13);
        string noHBand = BookmarkStart.b("", 13);
        string noVBand = BookmarkStart.b("", 13);

        // Each option only replaces its default when set; the banding values are chosen on the
        // negated flags because they mark banding that is turned off.
        if (table.ApplyStyleForHeaderRow)
            firstRow = BookmarkStart.b("", 13);
        if (table.ApplyStyleForLastRow)
            lastRow = BookmarkStart.b("", 13);
        if (table.ApplyStyleForFirstColumn)
            firstColumn = BookmarkStart.b("", 13);
        if (table.ApplyStyleForLastColumn)
            lastColumn = BookmarkStart.b("", 13);
        if (!table.ApplyStyleForBandedRows)
            noHBand = BookmarkStart.b("", 13);
        if (!table.ApplyStyleForBandedColumns)
            noVBand = BookmarkStart.b("", 13);

        // The six option strings plus a suffix are read as one base-2 number, so each must contain
        // only binary digits; noVBand is the most significant part and firstRow sits just before
        // the suffix.
        string str = noVBand + noHBand + lastColumn + firstColumn + lastRow + firstRow + BookmarkStart.b("", 13);
        // The number is formatted and left-padded with zeros to at least four characters.
        str = string.Format(BookmarkStart.b("", 13), Convert.ToInt64(str, 2)).PadLeft(4, '0');
        xmlWriter.WriteStartElement(BookmarkStart.b("", 13), BookmarkStart.b("", 13));
        xmlWriter.WriteAttributeString(BookmarkStart.b("", 13), BookmarkStart.b("", 13), BookmarkStart.b("", 13), str);
        xmlWriter.WriteAttributeString(BookmarkStart.b("", 13), BookmarkStart.b("", 13), BookmarkStart.b("", 13), firstRow);
        xmlWriter.WriteAttributeString(BookmarkStart.b("", 13), BookmarkStart.b("", 13), BookmarkStart.b("", 13), lastRow);
        xmlWriter.WriteAttributeString(BookmarkStart.b("", 13), BookmarkStart.b("", 13), BookmarkStart.b("", 13), firstColumn);
        xmlWriter.WriteAttributeString(BookmarkStart.b("", 13), BookmarkStart.b("", 13), BookmarkStart.b("", 13), lastColumn);
        xmlWriter.WriteAttributeString(BookmarkStart.b("", 13), BookmarkStart.b("", 13), BookmarkStart.b("", 13), noHBand);
        xmlWriter.WriteAttributeString(BookmarkStart.b("", 13), BookmarkStart.b("", 13), BookmarkStart.b("", 13), noVBand);
        xmlWriter.WriteEndElement();
    }
	#endregion
	
	#region Write table grid
	/// <summary>
	/// Write table grid.
	/// </summary>
	/// <param name="table">Table.</param>
    private void WriteTableGrid(Table table)
    {
        xmlWriter.WriteStartElement(BookmarkStart.b("", 7), BookmarkStart.b("", 7));

        // An empty grid is skipped because IntsToString reads widths[0] and would throw on an
        // empty list.
        if (table.TableGrid.Count != 0)
        {
            IntsToString(table.TableGrid);
        }

        // A tracked grid change is written only when aha is set and there is a tracked grid, with
        // a fresh id from NextId().
        if (table.aha != null && table.TrackTableGrid.Count != 0)
        {
            xmlWriter.WriteStartElement(BookmarkStart.b("", 7), BookmarkStart.b("", 7));
            xmlWriter.WriteAttributeString(BookmarkStart.b("", 7), BookmarkStart.b("", 7), NextId());
            xmlWriter.WriteStartElement(BookmarkStart.b("", 7), BookmarkStart.b("", 7));
            IntsToString(table.TrackTableGrid);
            xmlWriter.WriteEndElement();
            xmlWriter.WriteEndElement();
        }

        xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Write grid.
    /// </summary>
    /// <param name="widths">Widths.</param>
    private void IntsToString(List<float> widths)
    {
        // The list holds cumulative column edge positions, so n positions give n-1 widths; a
        // single position writes nothing. For [0, 1440, 2880.4] the widths written are 1440 and
        // 1440.4.
        float prevPosition = widths[0];
        float newPosition = 0.0f;
        for (int i = 1; i < widths.Count; i++)
        {
            newPosition = widths[i];
            WriteGridColumnWidth(newPosition - prevPosition);
            prevPosition = newPosition;
        }
    }

    /// <summary>
    /// Write grid col.
    /// </summary>
    /// <param name="width">Width.</param>
    private void WriteGridColumnWidth(float width)
    {
        // Math.Round uses round-half-to-even here, so 2.5 becomes 2 and 3.5 becomes 4; 1440.4
        // becomes 1440.
        int val = (int)Math.Round(width);
        xmlWriter.WriteStartElement(BookmarkStart.b("", 4), BookmarkStart.b("", 4));
        xmlWriter.WriteAttributeString(BookmarkStart.b("", 4), BookmarkStart.b("", 4), val.ToString());
        xmlWriter.WriteEndElement();
    }
	#endregion

	#region Write paragraph
	/// <summary>
	/// Write paragraph.
	/// </summary>
	/// <param name="p">Paragraph.</param>
    /// <param name="isTableCell">If set to <c>true</c> is table cell.</param>
    private void WriteParagraph(Paragraph p, bool isTableCell)
    {
        // Null paragraphs are rejected instead of being skipped.
        if (p == null)
            throw new ArgumentException(BookmarkStart.b("", 0));

        // An empty paragraph marked RemoveEmpty produces no output and also skips its column break
        // handling.
        if (p.Text == string.Empty && p.RemoveEmpty)
            return;

        // The page break is written before the paragraph element, except inside footnotes or text
        // boxes.
        if (p.Format.PageBreakAfter && !IsInFootnoteOrTextBox(p))
        {
            InsertPageBreak(p);
        }

        xmlWriter.WriteStartElement(BookmarkStart.b("", 0), BookmarkStart.b("", 0), BookmarkStart.b("", 0));
        // The properties element is closed before the items so that properties precede the runs
        // inside the paragraph.
        xmlWriter.WriteStartElement(BookmarkStart.b("", 0), BookmarkStart.b("", 0));
        WriteParagraphProperties(p.Format, p);
        xmlWriter.WriteEndElement();
        WriteParagraphItems(p.Items);
        xmlWriter.WriteEndElement();

        // Pending split-paragraph state is written after this paragraph and then cleared, so it is
        // not written again after the next paragraph.
        if (dns != null || (paragraphLines != null && paragraphLines.Length > 0))
        {
            WriteSplitParagraphs();
            dns = null;
            paragraphLines = null;
        }

        InsertColumnBreak(p);
    }
	#endregion
	
	#region Write paragraph items
	/// <summary>
	/// Write paragraph items.
	/// </summary>
	/// <param name="items">Items.</param>
    private void WriteParagraphItems(ParagraphItemCollection items)
    {
        for (int i = 0; i < items.Count; i++)
        {
            WriteParagraph2(items[i]);
        }
    }
	#endregion
	
	#region Insert column break
	/// <summary>
	/// Insert column break.
	/// </summary>
	/// <param name="p">Document object.</param>
    private void InsertColumnBreak(IDocumentObject p)
    {
        // Only paragraphs flagged with IsColumnBreakAfter need a break.
        if (!(p is Paragraph) || !(p as Paragraph).Format.IsColumnBreakAfter)
            return;

        // When a paragraph follows, the break is inserted as its first item in the document model
        // and is written with that paragraph, so nothing is written here.
        if (p.NextSibling is Paragraph)
        {
            Paragraph par = p.NextSibling as Paragraph;
            par.Items.Insert(0, new Break(par.Document, BreakType.ColumnBreak));
            return;
        }

        // Without a following paragraph, the break is written directly in its own element.
        xmlWriter.WriteStartElement(BookmarkStart.b("", 9), BookmarkStart.b("", 9));
        WriteBreakType(BreakType.ColumnBreak);
        xmlWriter.WriteEndElement();
    }
	#endregion
	#endregion
}
