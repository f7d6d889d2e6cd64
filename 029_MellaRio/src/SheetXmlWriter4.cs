/*
 * Serializes a SheetRegion and its columns into an XML document through an XmlTextWriter.
 * WriteDocument writes the declaration and root element, then the region's attributes, an optional
 * formula tree and style (both written by SheetXmlWriter9), a column collection with one element
 * per column, and a final element of flag attributes. Numeric settings on the region and its
 * columns use -1 (or 0 for Kind and Host) to mean "not set", and those values are left out of the
 * output. The writer is flushed but not closed, so the caller keeps ownership of it.
 */
using RecordTableEnumerator = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator;

internal partial class SheetXmlWriter4
{
    private PackageWriter4 packageWriter;
    private SheetRegion region;

    /// <summary>
    /// Every write method reads from the stored region, so a null region surfaces as a
    /// NullReferenceException at the first attribute write rather than here.
    /// </summary>
    internal SheetXmlWriter4(PackageWriter4 packageWriter, SheetRegion region)
    {
        this.region = region;
        this.packageWriter = packageWriter;
    }

    /// <summary>
    /// The root element's attributes must all be written, through WriteAttributes, before any child
    /// element, because an XmlTextWriter cannot add attributes to an element once its content has
    /// started.
    /// </summary>
    internal void WriteDocument(System.Xml.XmlTextWriter writer)
    {
        writer.WriteStartDocument(true);
        writer.WriteStartElement(RecordTableEnumerator.b("", 4));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 4), EnumTextConverter2.akpl);
        WriteAttributes(writer);
        // The formula tree is written only when it exists and its Extent is positive, so an empty
        // tree produces no element.
        if (region.GetFormulas() != null && region.GetFormulas().Extent > 0)
        {
            SheetXmlWriter9.WriteTreeNode(writer, region.GetFormulas());
        }

        if (region.Style != null)
        {
            SheetXmlWriter9.WriteSheetItem(writer, region.Style);
        }

        WriteColumns(writer);
        WriteStyleInfo(writer);
        writer.WriteEndElement();
        writer.WriteEndDocument();
        // Flush pushes buffered output to the underlying stream; closing the writer is left to the
        // caller.
        writer.Flush();
    }

    private void WriteStyleInfo(System.Xml.XmlTextWriter writer)
    {
        writer.WriteStartElement(RecordTableEnumerator.b("", 1));
        // The value-text attribute is left out both when the text is null and when it equals the
        // string returned by the same RecordTableEnumerator.b call.
        if (region.GetValueText() != null && region.GetValueText() != RecordTableEnumerator.b("", 1))
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 1), region.GetValueText());
        }

        // Each of the four flags below always produces an attribute, with its value chosen by the
        // region's boolean.
        string value = region.IsPinned() ? RecordTableEnumerator.b("", 1) : RecordTableEnumerator.b("", 1);
        writer.WriteAttributeString(RecordTableEnumerator.b("", 1), value);

        value = region.IsProtected() ? RecordTableEnumerator.b("", 1) : RecordTableEnumerator.b("", 1);
        writer.WriteAttributeString(RecordTableEnumerator.b("", 1), value);

        value = region.IsLinked() ? RecordTableEnumerator.b("", 1) : RecordTableEnumerator.b("", 1);
        writer.WriteAttributeString(RecordTableEnumerator.b("", 1), value);

        value = region.IsTemporary() ? RecordTableEnumerator.b("", 1) : RecordTableEnumerator.b("", 1);
        writer.WriteAttributeString(RecordTableEnumerator.b("", 1), value);

        writer.WriteEndElement();
    }

    private void WriteColumns(System.Xml.XmlTextWriter writer)
    {
        writer.WriteStartElement(RecordTableEnumerator.b("", 17));
        // The column count is written as an attribute before the column elements, and Cells() is
        // queried again for each item.
        int count = region.Cells().Count;
        writer.WriteAttributeString(RecordTableEnumerator.b("", 17), EnumTextConverter2.ToInvariantString(count));
        for (int index = 0; index < count; index++)
        {
            ChartSeries5 column = region.Cells().Item(index);
            WriteColumn(writer, column);
        }

        writer.WriteEndElement();
    }

    private void WriteColumn(System.Xml.XmlTextWriter writer, ChartSeries5 column)
    {
        writer.WriteStartElement(RecordTableEnumerator.b("", 8));
        // The column's zero-based Offset is written one-based, so offset 0 becomes "1".
        int id = column.Offset() + 1;
        writer.WriteAttributeString(RecordTableEnumerator.b("", 8), EnumTextConverter2.ToInvariantString(id));
        if (column.Subtitle() != null)
        {
            // Subtitle and Name pass through CellTokenMapper.EncodeNameLenient, while Footer and
            // the Anchor strings are written unchanged.
            writer.WriteAttributeString(RecordTableEnumerator.b("", 8), CellTokenMapper.EncodeNameLenient(column.Subtitle()));
        }

        writer.WriteAttributeString(RecordTableEnumerator.b("", 8), CellTokenMapper.EncodeNameLenient(column.Name()));

        // Column format ids are read from ItemIndices slots in the order 1, 0, 2, and the
        // attributes appear in that same order.
        string formatId = GetColumnFormatId(column, 1);
        if (formatId != null)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 8), formatId);
        }

        // A Group of -1 and a Kind of 0 count as unset and produce no attribute.
        if (column.Group() != -1)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 8), EnumTextConverter2.ToInvariantString(column.Group()));
        }

        if (column.Kind() != 0)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 8), EnumTextConverter2.ToDisplayText(column.Kind()));
        }

        if (column.Footer() != null)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 8), column.Footer());
        }

        formatId = GetColumnFormatId(column, 0);
        if (formatId != null)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 8), formatId);
        }

        formatId = GetColumnFormatId(column, 2);
        if (formatId != null)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 8), formatId);
        }

        // Anchor, Caption and Label are child elements, so they come after every attribute of the
        // column element.
        if (column.Anchor != null)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", 8));
            writer.WriteAttributeString(RecordTableEnumerator.b("", 8), EnumTextConverter2.ToInvariantString(column.Anchor.Offset));
            writer.WriteAttributeString(RecordTableEnumerator.b("", 8), column.Anchor.Label);
            writer.WriteAttributeString(RecordTableEnumerator.b("", 8), column.Anchor.Text);
            writer.WriteEndElement();
        }

        if (column.Caption() != null)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", 8));
            if (column.ShowCaption())
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8));
            }

            writer.WriteString(column.Caption());
            writer.WriteEndElement();
        }

        if (column.Label() != null)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", 8));
            if (column.ShowCaption())
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8));
            }

            writer.WriteString(column.Label());
            writer.WriteEndElement();
        }

        writer.WriteEndElement();
    }

    /// <summary>
    /// Builds the region's address from its first and last row and column and formats it with
    /// EnumTextConverter2.FormatRangeAddress.
    /// </summary>
    private string GetRangeReference()
    {
        RangeBounds bounds = default(RangeBounds);
        bounds.FirstX = region.FirstRow();
        bounds.FirstY = region.FirstColumn();
        bounds.LastX = region.LastRow();
        // When the region covers a single row, the last row is moved one further down, so rows 5
        // to 5 are written as 5 to 6.
        if (region.LastRow() - region.FirstRow() == 0)
        {
            bounds.LastX = bounds.LastX + 1;
        }

        bounds.LastY = region.LastColumn();
        return EnumTextConverter2.FormatRangeAddress(bounds);
    }

    private void WriteAttributes(System.Xml.XmlTextWriter writer)
    {
        // BaseIndex and the range reference are always written; BaseName, DisplayName and Note are
        // written only when they are non-null.
        writer.WriteAttributeString(RecordTableEnumerator.b("", 13), EnumTextConverter2.ToInvariantString(region.BaseIndex()));

        string value = region.BaseName();
        if (value != null)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 13), value);
        }

        value = region.DisplayName();
        if (value != null)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 13), value);
        }

        writer.WriteAttributeString(RecordTableEnumerator.b("", 13), GetRangeReference());

        // A Host of 0 counts as unset and is not written.
        if (region.Host() != 0)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 13), EnumTextConverter2.ToText(region.Host()));
        }

        value = region.Note();
        if (value != null)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 13), value);
        }

        if (region.IsLocked())
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 13), RecordTableEnumerator.b("", 13));
        }

        // A Scale of -1 is treated as 1, and 1 is the default, so the value is written only for
        // other values: -1 or 1 write nothing, 3 writes "3".
        int headerCount = region.Scale() == -1 ? 1 : region.Scale();
        if (headerCount != 1)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 13), EnumTextConverter2.ToInvariantString(headerCount));
        }

        // For a folded region, Revision is clamped to at least 1, so 0 writes "1" and 4 writes
        // "4". An unfolded region writes a fixed attribute value instead.
        if (region.IsFolded())
        {
            int totalsCount = region.Revision() > 1 ? region.Revision() : 1;
            writer.WriteAttributeString(RecordTableEnumerator.b("", 13), EnumTextConverter2.ToInvariantString(totalsCount));
        }
        else
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 13), RecordTableEnumerator.b("", 13));
        }

        if (region.IsDirty())
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 13), RecordTableEnumerator.b("", 13));
        }

        // Region format ids come from rowHeights slots 0 to 5, and each slot holding -1 is
        // skipped.
        value = GetFormatId(0);
        if (value != null)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 13), value);
        }

        value = GetFormatId(1);
        if (value != null)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 13), value);
        }

        value = GetFormatId(2);
        if (value != null)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 13), value);
        }

        value = GetFormatId(3);
        if (value != null)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 13), value);
        }

        value = GetFormatId(4);
        if (value != null)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 13), value);
        }

        value = GetFormatId(5);
        if (value != null)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 13), value);
        }

        // An Order of -1 counts as unset and is omitted.
        if (region.Order() != -1)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 13), EnumTextConverter2.ToInvariantString(region.Order()));
        }
    }

    /// <summary>
    /// Returns null when there is no rowHeights array, when the index is outside 0..5, or when the
    /// slot holds -1. Otherwise it returns the slot value as an invariant-culture string.
    /// </summary>
    private string GetFormatId(int index)
    {
        if (region.rowHeights == null)
            return null;
        if (index < 0 || index > 5)
            return null;
        if (region.rowHeights[index] == -1)
            return null;
        return EnumTextConverter2.ToInvariantString(region.rowHeights[index]);
    }

    /// <summary>
    /// Works like GetFormatId but over the column's ItemIndices with slots 0..2, returning null for
    /// a missing array, an out-of-range index or a -1 slot.
    /// </summary>
    private string GetColumnFormatId(ChartSeries5 column, int index)
    {
        if (column.ItemIndices == null)
            return null;
        if (index < 0 || index > 2)
            return null;
        if (column.ItemIndices[index] == -1)
            return null;
        return EnumTextConverter2.ToInvariantString(column.ItemIndices[index]);
    }
}
