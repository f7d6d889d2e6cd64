/*
 * Writes a table's formatting and its rows' formatting as XML through the shared xmlWriter.
 * WriteTableFormat drives the work. When it is given a table, it opens a wrapping element and
 * writes table-level parts. It then writes row-level parts, any stored raw nodes, tracked-change
 * formatting and revision markers. Tracked formatting is written by calling WriteTableFormat again
 * with a null table, so only the row-level parts repeat inside the author element. The
 * inTrackedChange field is shared across these nested calls and keeps the table-level tracked
 * branch from running again while it is already running.
 */
using System;
using Spire.CompoundFile.Doc;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.RTF;
using WelriTec.Tracking;
using WelriTec.Fields.Shapes;
using WelriTec.Reporting.GUtility;
using System.Xml;
using WelriTec.Reporting;
using WelriTec.Formatting;
using WelriTec;

internal partial class DocumentXmlWriter : IDisposable
{
    #region RowFormat
    /// <summary>
    /// A null table means a nested call for tracked formatting: no wrapping element is opened or
    /// closed, and title, description, look, positioning, width and alignment are skipped.
    /// </summary>
    void WriteTableFormat(RowFormat rowFormat, Table table)
    {
        if (table != null)
        {
            xmlWriter.WriteStartElement(ClipboardData.b("", 7), ClipboardData.b("", 7));
            WriteRowFormat(rowFormat);
            WriteTableLook(table);
            WriteTableTitle(table);
            WriteTableDescription(table);
            // Positioning is emitted only for tables that wrap text around them; the positioning
            // values are not read otherwise.
            if (rowFormat.WrapTextAround)
            {
                WriteTablePositioning(rowFormat.Positioning);
            }
            WriteTableWidth(table);
            WriteRowAlignment(rowFormat);
        }
        // These row-level parts are written whether or not a table was passed, so they appear both
        // in the main output and inside tracked-change author elements.
        WriteCellSpacing(rowFormat);
        WriteRowIndent(rowFormat);
        // A "no border" setting is written even when the borders otherwise count as default, so an
        // explicit absence of borders is kept.
        if (!rowFormat.Borders.IsDefault || rowFormat.Borders.NoBorder)
        {
            WriteRowBorders(rowFormat);
        }
        WriteRowShading(rowFormat);
        WriteRowProperties(rowFormat, table);
        WriteRowPaddings(rowFormat);
        if (table != null)
        {
            // Raw nodes kept from the source table are copied after the generated properties;
            // NodeArray is used when it has items, and NodeArray2010 is used only when NodeArray
            // is empty.
            if (table.DocxTableFormat.NodeArray.Count > 0)
            {
                for (int i = 0; i < table.DocxTableFormat.NodeArray.Count; i++)
                {
                    table.DocxTableFormat.NodeArray[i].WriteTo(xmlWriter);
                }
            }
            else if (table.DocxTableFormat.NodeArray2010.Count > 0)
            {
                for (int i = 0; i < table.DocxTableFormat.NodeArray2010.Count; i++)
                {
                    // Each stored item is read back through an XmlReader and copied whole;
                    // WriteNode with true also copies default attributes from the reader.
                    XmlReader r = CreateXmlReader(table.DocxTableFormat.NodeArray2010[i]);
                    xmlWriter.WriteNode(r, true);
                }
            }
        }
        if (table != null)
        {
            if (table.DocxTableFormat.NodeArray2010.Count > 0)
            {
                for (int i = 0; i < table.DocxTableFormat.NodeArray2010.Count; i++)
                {
                    XmlReader r = CreateXmlReader(table.DocxTableFormat.NodeArray2010[i]);
                    xmlWriter.WriteNode(r, true);
                }
            }
        }
        WriteXmlProperties(rowFormat);
        // WriteDocumentAuthor opens an element that the WriteEndElement below closes, and the
        // row's tracked format is written inside it without the table-level parts.
        if (rowFormat.OwnerRow != null && rowFormat.OwnerRow.ajo != null)
        {
            WriteDocumentAuthor(ClipboardData.b("", 7));
            WriteTableFormat(rowFormat.OwnerRow.TrackRowFormat, null);
            xmlWriter.WriteEndElement();
        }
        // The flag is set around the nested call so that, if the tracked format's owner is again a
        // table with a non-null bff, this branch does not run a second time inside itself.
        if (rowFormat.OwnerBase is Table && (rowFormat.OwnerBase as Table).bff != null)
        {
            if (!inTrackedChange)
            {
                inTrackedChange = true;
                WriteDocumentAuthor(ClipboardData.b("", 7));
                WriteTableFormat((rowFormat.OwnerBase as Table).TrackTblFormat.Format, null);
                xmlWriter.WriteEndElement();
                inTrackedChange = false;
            }
        }
        WriteRowRevisions(rowFormat);
        // This closes the wrapping element opened at the top; it must match that condition exactly
        // or the element nesting breaks.
        if (table != null)
        {
            xmlWriter.WriteEndElement();
        }
    }

    private void WriteTableTitle(Table table)
    {
        int l = 1;
        // No title element is written for a null or empty title.
        if (!string.IsNullOrEmpty(table.Title))
        {
            xmlWriter.WriteStartElement(ClipboardData.b("", l), ClipboardData.b("", l));
            xmlWriter.WriteAttributeString(ClipboardData.b("", l), ClipboardData.b("", l), ClipboardData.b("", l), table.Title);
            xmlWriter.WriteEndElement();
        }
    }

    private void WriteTableDescription(Table table)
    {
        int l = 8;
        {
            xmlWriter.WriteStartElement(ClipboardData.b("", l), ClipboardData.b("", l));
            xmlWriter.WriteAttributeString(ClipboardData.b("", l), ClipboardData.b("", l), ClipboardData.b("", l), table.TableDescription);
            xmlWriter.WriteEndElement();
        }
    }

    /// <summary>
    /// Checks the owning row's table and then OwnerBase as a row, independently, so up to two
    /// markers can be written. Each marker is an author element closed at once, with no content.
    /// </summary>
    private void WriteRowRevisions(RowFormat rowFormat)
    {
        int l = 12;
        if (rowFormat.OwnerRow != null)
        {
            Table temptable;
            if (rowFormat.OwnerRow.OwnerTable != null)
            {
                temptable = rowFormat.OwnerRow.OwnerTable;
                if (temptable.IsDeleteRevision)
                {
                    WriteDocumentAuthor(ClipboardData.b("", l));
                    xmlWriter.WriteEndElement();
                }
                else if (temptable.IsInsertRevision)
                {
                    WriteDocumentAuthor(ClipboardData.b("", l));
                    xmlWriter.WriteEndElement();
                }
            }
        }
        if (rowFormat.OwnerBase != null)
        {
            if (rowFormat.OwnerBase is TableRow)
            {
                TableRow temprow = rowFormat.OwnerBase as TableRow;
                if (temprow.IsDeleteRevision)
                {
                    WriteDocumentAuthor(ClipboardData.b("", l));
                    xmlWriter.WriteEndElement();
                }
                else if (temprow.IsInsertRevision)
                {
                    WriteDocumentAuthor(ClipboardData.b("", l));
                    xmlWriter.WriteEndElement();
                }
            }
        }
    }

    private void WriteRowPaddings(RowFormat rowFormat)
    {
        int l = 15;
        // The paddings wrapper is written when the paddings differ from default or when
        // HasValue(3) is set. In the second case it can be written with no child elements.
        if (!rowFormat.Paddings.IsDefault || rowFormat.HasValue(3))
        {
            xmlWriter.WriteStartElement(ClipboardData.b("", l), ClipboardData.b("", l));
            WritePaddings(rowFormat.Paddings);
            xmlWriter.WriteEndElement();
        }
    }

    private void WritePaddings(WelriTec.Formatting.Paddings paddings)
    {
        int ident = 5;
        // Each side is written only when it is non-negative and its key is present. The value is
        // scaled by 20 before rounding, so a Top of 5.5 becomes "110".
        if (paddings.Top >= 0 && paddings.HasKey(2))
        {
            xmlWriter.WriteStartElement(ClipboardData.b("", ident), ClipboardData.b("", ident));
            xmlWriter.WriteAttributeString(ClipboardData.b("", ident), ClipboardData.b("", ident), FloatToRoundedString(paddings.Top * 20));
            xmlWriter.WriteAttributeString(ClipboardData.b("", ident), ClipboardData.b("", ident), ClipboardData.b("", ident));
            xmlWriter.WriteEndElement();
        }
        if (paddings.Left >= 0 && paddings.HasKey(1))
        {
            xmlWriter.WriteStartElement(ClipboardData.b("", ident), ClipboardData.b("", ident));
            xmlWriter.WriteAttributeString(ClipboardData.b("", ident), ClipboardData.b("", ident), FloatToRoundedString(paddings.Left * 20));
            xmlWriter.WriteAttributeString(ClipboardData.b("", ident), ClipboardData.b("", ident), ClipboardData.b("", ident));
            xmlWriter.WriteEndElement();
        }
        if (paddings.Bottom >= 0 && paddings.HasKey(3))
        {
            xmlWriter.WriteStartElement(ClipboardData.b("", ident), ClipboardData.b("", ident));
            xmlWriter.WriteAttributeString(ClipboardData.b("", ident), ClipboardData.b("", ident), FloatToRoundedString(paddings.Bottom * 20));
            xmlWriter.WriteAttributeString(ClipboardData.b("", ident), ClipboardData.b("", ident), ClipboardData.b("", ident));
            xmlWriter.WriteEndElement();
        }
        if (paddings.Right >= 0 && paddings.HasKey(4))
        {
            xmlWriter.WriteStartElement(ClipboardData.b("", ident), ClipboardData.b("", ident));
            xmlWriter.WriteAttributeString(ClipboardData.b("", ident), ClipboardData.b("", ident), FloatToRoundedString(paddings.Right * 20));
            xmlWriter.WriteAttributeString(ClipboardData.b("", ident), ClipboardData.b("", ident), ClipboardData.b("", ident));
            xmlWriter.WriteEndElement();
        }
    }

    private void WriteRowProperties(RowFormat rowFormat, Table table)
    {
        int l = 6;
        // Only the Fixed layout emits an element; any other layout type writes nothing here.
        if (rowFormat.LayoutType == LayoutType.Fixed)
        {
            xmlWriter.WriteStartElement(ClipboardData.b("", l), ClipboardData.b("", l));
            xmlWriter.WriteAttributeString(ClipboardData.b("", l), ClipboardData.b("", l), ClipboardData.b("", l));
            xmlWriter.WriteEndElement();
        }
    }
    #endregion

}
