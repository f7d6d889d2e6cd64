/*
 * Reads one sheet element of an XML document into a SheetRegion registered with the schema from
 * the supplied ItemIndex. ReadSheetBody is the entry point: CheckNamespace validates the root,
 * ReadRange builds the region from the element's attributes, and each child element is then
 * dispatched to formula, cell, flag or style readers. The region field is the state they all
 * share: it stays null until ReadRange finds a range attribute, and every later reader writes into
 * it. ReadCells rebuilds the region's cell collection, and ReadItem adds one ChartSeries5 per item
 * element, numbered in document order.
 */
using System;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetReader2
{
    private RecordIndex document;
    private ItemIndex itemIndex;
    private string namespaceUri;
    private Worksheet2 schema;
    /// <summary>
    /// Null until ReadRange succeeds; ReadSheetBody treats null as "no usable range" and skips the
    /// element.
    /// </summary>
    private SheetRegion region;

    public SheetRegion Region
    {
        get
        {
            return region;
        }
        set
        {
            region = value;
        }
    }

    /// <summary>
    /// Caches the document and schema from the index once, so every reader uses the same context;
    /// region is left null here.
    /// </summary>
    internal SheetReader2(ItemIndex itemIndex)
    {
        document = itemIndex.Document;
        this.itemIndex = itemIndex;
        schema = this.itemIndex.Schema;
    }

    /// <summary>
    /// Leaves region unchanged when the element has no attributes or no range attribute, and
    /// ReadSheetBody then skips the element. Otherwise the region is created, bounded and appended
    /// to the schema's collection before any other attribute is read.
    /// </summary>
    private void ReadRange(XmlTextReader reader)
    {
        int key = 1;
        if (!reader.HasAttributes)
        {
            return;
        }
        string range = reader.GetAttribute(RecordTableEnumerator.b("", key));
        if (range == null)
        {
            // GetAttribute does not move the reader; this keeps it on the element for the caller's
            // IsEmptyElement check.
            reader.MoveToElement();
            return;
        }
        RangeBounds bounds = EnumTextConverter2.ParseRange(range);
        region = new SheetRegion(schema.jwh());
        // Bounds map X to rows and Y to columns, e.g. FirstX 2 and FirstY 5 give first row 2 and
        // first column 5.
        region.SetFirstRow(bounds.FirstX);
        region.SetFirstColumn(bounds.FirstY);
        region.SetLastRow(bounds.LastX);
        region.SetLastColumn(bounds.LastY);
        schema.jwh().Append(region);
        // Held until all attributes are read, so folding is decided once after the loop, whatever
        // the attribute order.
        string revision = null;
        while (reader.MoveToNextAttribute())
        {
            if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                region.SetBaseIndex(EnumTextConverter2.ParseInt(reader.Value));
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                region.SetBaseName(reader.Value);
            }

            // A second, separate if-chain starts here, so every attribute is also tested against
            // these names after the two branches above.
            if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                region.SetDisplayName(reader.Value);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                region.SetNote(reader.Value);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                region.SetLocked(EnumTextConverter2.IsBooleanText(reader.Value));
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                region.SetScale(EnumTextConverter2.ParseInt(reader.Value));
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                revision = reader.Value;
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                // This attribute is read but not used.
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                region.SetDirty(EnumTextConverter2.IsBooleanText(reader.Value));
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                // The six rowHeights slots, 0 to 5, are each filled by their own attribute; slots
                // whose attribute is absent keep the region's existing values.
                region.rowHeights[0] = EnumTextConverter2.ParseInt(reader.Value);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                region.rowHeights[1] = EnumTextConverter2.ParseInt(reader.Value);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                region.rowHeights[2] = EnumTextConverter2.ParseInt(reader.Value);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                region.rowHeights[3] = EnumTextConverter2.ParseInt(reader.Value);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                region.rowHeights[4] = EnumTextConverter2.ParseInt(reader.Value);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                region.rowHeights[5] = EnumTextConverter2.ParseInt(reader.Value);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                region.SetOrder(EnumTextConverter2.ParseInt(reader.Value));
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                region.SetHost(EnumTextConverter2.ParseOrientation(reader.Value));
            }
        }
        // The loop leaves the reader on the last attribute; returning to the element lets
        // ReadSheetBody test IsEmptyElement and read the children.
        reader.MoveToElement();
        // Without a revision attribute, neither the revision nor the folded state is set.
        if (revision == null)
        {
            return;
        }
        region.SetRevision(EnumTextConverter2.ParseInt(revision));
        // Any nonzero revision folds the region: "3" gives folded true, while "0" gives false.
        if (region.Revision() != 0)
        {
            region.SetFolded(true);
        }
        else
        {
            region.SetFolded(false);
        }
    }

    /// <summary>
    /// Must run with the reader at or before the sheet element, because CheckNamespace moves to
    /// content and throws if that node is not the expected element.
    /// </summary>
    internal void ReadSheetBody(XmlTextReader reader)
    {
        int key = 14;
        CheckNamespace(reader);
        ReadRange(reader);
        // No range means no region to fill, so the whole subtree is skipped.
        if (region == null)
        {
            reader.Skip();
            return;
        }
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        // Steps into the first child; the loop ends with the reader on the sheet's end tag, which
        // is not consumed here.
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                // Text, whitespace and other non-element nodes are skipped so the loop always
                // advances.
                reader.Skip();
                continue;
            }
            if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                // Formulas are read into the collection EnsureFormulas returns on the region.
                WorksheetReader6.ReadSection(reader, region.EnsureFormulas());
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                ReadCells(reader);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                ReadFlags(reader);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                // Each matching element gets a fresh ScreenModel, so a later one replaces an
                // earlier style.
                region.Style = new ScreenModel(document.Context);
                WorksheetReader6.ReadRecord(reader, region.Style);
            }
            else
            {
                reader.Skip();
            }
        }
    }

    /// <summary>
    /// An element without attributes is skipped whole and leaves the value text unchanged.
    /// </summary>
    private void ReadFlags(XmlTextReader reader)
    {
        int key = 10;
        if (!reader.HasAttributes)
        {
            reader.Skip();
            return;
        }
        // Sets a default value text first, so it applies when no attribute below overrides it.
        region.SetValueText(RecordTableEnumerator.b("", key));
        while (reader.MoveToNextAttribute())
        {
            if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                region.SetValueText(reader.Value);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                region.SetPinned(EnumTextConverter2.IsBooleanText(reader.Value));
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                region.SetProtected(EnumTextConverter2.IsBooleanText(reader.Value));
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                region.SetLinked(EnumTextConverter2.IsBooleanText(reader.Value));
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                region.SetTemporary(EnumTextConverter2.IsBooleanText(reader.Value));
            }
        }
        // Returns from the attributes to the element, then skips it with any content.
        reader.MoveToElement();
        reader.Skip();
    }

    private void ReadCells(XmlTextReader reader)
    {
        int key = 15;
        // The cell collection is replaced even for an empty element, so repeated cell sections do
        // not accumulate.
        region.SetCells(new TextItemCollection(region));
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        // Counts only matching item elements, so items get positions 0, 1, 2 in document order; a
        // nameless item still uses up a position.
        int index = 0;
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == RecordTableEnumerator.b("", key))
            {
                ReadItem(reader, index++);
            }
            else
            {
                reader.Skip();
            }
        }
        // Consumes the cells end tag so ReadSheetBody resumes at the next sibling.
        reader.ReadEndElement();
    }

    /// <summary>
    /// Copies recognised attributes onto the series; ItemIndices slots 0, 1 and 2 each come from
    /// their own integer attribute.
    /// </summary>
    private void ReadSeriesAttributes(XmlTextReader reader, ChartSeries5 series)
    {
        int key = 7;
        if (!reader.HasAttributes)
        {
            return;
        }
        while (reader.MoveToNextAttribute())
        {
            if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                series.ItemIndices[1] = EnumTextConverter2.ParseInt(reader.Value);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                series.Subtitle(reader.Value);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                series.Group(EnumTextConverter2.ParseInt(reader.Value));
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                // The attribute text is parsed as a named colour and stored as the series kind.
                series.AssignKind(EnumTextConverter2.ParseNamedColor(reader.Value));
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                series.Footer(reader.Value);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                series.ItemIndices[0] = EnumTextConverter2.ParseInt(reader.Value);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                series.ItemIndices[2] = EnumTextConverter2.ParseInt(reader.Value);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                series.GroupId = EnumTextConverter2.ParseInt(reader.Value);
            }
        }
        reader.MoveToElement();
    }

    /// <summary>
    /// Requires the name attribute; without it the method returns before any series is created or
    /// added.
    /// </summary>
    private void ReadItem(XmlTextReader reader, int index)
    {
        int key = 0;
        string name = reader.GetAttribute(RecordTableEnumerator.b("", key));
        if (name == null)
        {
            return;
        }
        // The name is unescaped before use, and the series is tied to the region's cell collection
        // at its document position.
        ChartSeries5 series = new ChartSeries5(region.Cells(), CellTokenMapper.UnescapeName(name), index);
        // The series is added before its attributes and children are read, so it is in the
        // collection even if later parsing throws.
        region.Cells().AddItem(series);
        ReadSeriesAttributes(reader, series);
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                // The flag is read first because ReadElementString moves the reader past the
                // element and its attributes.
                string captionFlag = reader.GetAttribute(RecordTableEnumerator.b("", key));
                string caption = reader.ReadElementString();
                // A missing flag means the caption is switched off.
                bool captionOn = false;
                if (captionFlag != null)
                {
                    captionOn = EnumTextConverter2.IsBooleanText(captionFlag);
                }
                series.SetCaption(caption, captionOn);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                // Each anchor element replaces any earlier anchor; all three values come from
                // attributes, and the content is skipped.
                series.Anchor = new TextLocation();
                series.Anchor.Offset = EnumTextConverter2.ParseInt(reader.GetAttribute(RecordTableEnumerator.b("", key)));
                series.Anchor.Label = reader.GetAttribute(RecordTableEnumerator.b("", key));
                series.Anchor.Text = reader.GetAttribute(RecordTableEnumerator.b("", key));
                reader.Skip();
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                // Same pattern as the caption: read the flag, then the text; a missing flag gives
                // false.
                string labelFlag = reader.GetAttribute(RecordTableEnumerator.b("", key));
                string label = reader.ReadElementString();
                bool labelOn = false;
                if (labelFlag != null)
                {
                    labelOn = EnumTextConverter2.IsBooleanText(labelFlag);
                }
                series.SetLabel(label, labelOn);
            }
            else
            {
                reader.Skip();
            }
        }
        // Consumes the item's end tag so ReadCells sees the next sibling.
        reader.ReadEndElement();
    }

    private void CheckNamespace(XmlTextReader reader)
    {
        int key = 17;
        // Keeps only significant whitespace, then MoveToContent positions the reader on the first
        // content node.
        reader.WhitespaceHandling = WhitespaceHandling.Significant;
        reader.MoveToContent();
        string uri = reader.NamespaceURI;
        // The namespace is checked before the element name, so a wrong namespace raises a
        // CriteriaException with InvalidFormat and the URI appended to its message.
        if (!CellTokenMapper.IsPresent(uri))
        {
            throw new CriteriaException(StatusCode.InvalidFormat, RecordTableEnumerator.b("", key) + uri);
        }
        // A non-element node or a different local name ends reading with an ApplicationException.
        if (reader.NodeType != XmlNodeType.Element || reader.LocalName != RecordTableEnumerator.b("", key))
        {
            throw new ApplicationException(RecordTableEnumerator.b("", key));
        }
        XmlNameTable nameTable = reader.NameTable;
        // Atomizing through the reader's name table makes the stored URI the same string instance
        // the reader reports for matching names.
        namespaceUri = nameTable.Add(uri);
    }
}
