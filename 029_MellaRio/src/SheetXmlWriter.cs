/*
 * Writes one sheet model as an XML document with an html root that declares the VML, Office and
 * Excel namespaces, all through a caller-supplied XmlTextWriter. The constructor takes the sheet
 * model and the workbook from the parent context, and WriteWorksheet is the single entry point: it
 * rebuilds the cell index, writes the header, the optional notice text, the head element with its
 * sections, then the trailing parts in a fixed order. The document is then closed and flushed, and
 * the model's dirty flag is cleared. Every other method appends to the same writer, so calling one
 * out of that order would nest its elements in the wrong parent.
 */
using System.Collections;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlWriter
{
    private readonly SheetContext chartModel;

    private readonly Workbook2 styleSheet;

    private readonly PictureContext workbookContext;

    /// <summary>
    /// Maps entry and style keys to sequential output positions; it is null when the model has no
    /// items, and it is replaced on every WriteWorksheet call.
    /// </summary>
    private Hashtable cellIndex;

    internal SheetXmlWriter(PictureContext parent)
    {
        workbookContext =parent;
        chartModel =parent.Shape;
        styleSheet =parent.Writer.Workbook;
    }

    /// <summary>
    /// Numbers entries group by group, not by entry index: with three entries where only entry 1
    /// matches group 0 and entries 0 and 2 match group 1, the keys become 1→0, 0→1, 2→2. An entry
    /// is numbered only when both its record and its value kind match the group, and entries
    /// matching no group get no key.
    /// </summary>
    private void BuildCellIndex()
    {
        if (this.chartModel.put().PeekItems() == null)
        {
            this.cellIndex = null;
            return;
        }
        // The local and the field refer to the same table, so the keys added below land in the
        // field directly.
        Hashtable index = this.cellIndex = new Hashtable();
        int position = 0;
        // Style positions start after the entry count, so they sit in a separate range from the
        // entry positions, which count up from 0.
        int extraPosition = this.chartModel.GetEntries().Count;
        GroupItemCollection groups = this.chartModel.GroupItems;
        for (int groupIndex = 0; groupIndex < groups.Count; ++groupIndex)
        {
            ChartOptions group = groups.GetItem(groupIndex);
            for (int entryIndex = 0; entryIndex < this.chartModel.GetEntries().Count; ++entryIndex)
            {
                CellEntry entry = this.chartModel.GetEntries().GetAt(entryIndex);
                if (entry.CurrentRecord() != group || entry.ValueKind() != group.Kind())
                    continue;
                // Hashtable.Add throws on a duplicate key, so an entry numbered twice would abort
                // the build.
                index.Add(entryIndex, position);
                entry.ResolvedIndex = position;
                ++position;
                if (entry.PeekStyleList() != null && entry.PeekStyleList().Count > 0)
                {
                    for (int styleIndex = 0; styleIndex < entry.StyleList().Count; ++styleIndex)
                        index.Add(entry.StyleList()[styleIndex].Index() + this.chartModel.GetEntries().Count, extraPosition++);
                }
            }
        }
    }

    internal void WriteWorksheet(XmlTextWriter io_xmlWriter)
    {
        // The index is rebuilt first so this pass works from the model's current entries.
        this.BuildCellIndex();
        io_xmlWriter.WriteStartDocument(true);
        io_xmlWriter.WriteStartElement("html", null);
        io_xmlWriter.WriteAttributeString("xmlns", "v", null, "urn:schemas-microsoft-com:vml");
        io_xmlWriter.WriteAttributeString("xmlns", "o", null, "urn:schemas-microsoft-com:office:office");
        io_xmlWriter.WriteAttributeString("xmlns", "x", null, "urn:schemas-microsoft-com:office:excel");
        WriteValueElement(io_xmlWriter, RecordTableEnumerator.b("", 8), this.chartModel.IsHeaderShown ? RecordTableEnumerator.b("", 8) : RecordTableEnumerator.b("", 8));
        this.WriteRawHeader(io_xmlWriter);
        if (this.chartModel.ReferenceText != null)
            this.WriteStringValue(io_xmlWriter);
        this.WriteBodyElements(io_xmlWriter);
        this.WriteExtensionLink(io_xmlWriter, this.chartModel.GetView().GetTransition());
        if (this.chartModel.GetView().ResolveDisplay() != null)
            this.WriteCellValue(io_xmlWriter, this.chartModel.GetView().ResolveDisplay(), false, 0, null);
        this.WriteEmptyTag(io_xmlWriter);
        this.WriteRawContent(io_xmlWriter);
        io_xmlWriter.WriteEndElement();
        io_xmlWriter.WriteEndDocument();
        io_xmlWriter.Flush();
        // This line is reached only after a successful flush, so an exception while writing leaves
        // the model marked dirty.
        this.chartModel.SetDirty(false);
    }

    private void WriteRawHeader(XmlTextWriter io_writer)
    {
        // A stored Detail replaces the whole generated header and is written verbatim, without
        // escaping.
        if (this.chartModel.Reference != null && this.chartModel.Reference.Detail != null)
        {
            io_writer.WriteRaw(this.chartModel.Reference.Detail);
            return;
        }
        int index = this.chartModel.GetZoom();
        // A zoom of -1 means no header is written at all.
        if (index == -1)
            return;
        io_writer.WriteStartElement("meta");
        io_writer.WriteAttributeString("charset", "UTF-8");
        io_writer.WriteStartElement("title");
        io_writer.WriteAttributeString("charset", string.Empty);
        io_writer.WriteAttributeString(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6));
        // The first title carries the zoom plus 100 and the second carries the zoom itself; a zoom
        // of 5 writes 105 and then 5.
        WriteValueElement(io_writer, RecordTableEnumerator.b("", 6), EnumTextConverter2.ToInvariantString(index + 100));
        io_writer.WriteEndElement();
        io_writer.WriteStartElement("title");
        WriteValueElement(io_writer, RecordTableEnumerator.b("", 6), EnumTextConverter2.ToInvariantString(index));
        io_writer.WriteEndElement();
        // This closes the meta element, so both title elements are nested inside it.
        io_writer.WriteEndElement();
    }

    private void WriteRawContent(XmlTextWriter io_writer)
    {
        if (this.chartModel.Reference == null)
            return;
        if (this.chartModel.Reference.Comment != null)
        {
            // WriteRaw does not escape, so the comment must already be well-formed markup.
            io_writer.WriteRaw(this.chartModel.Reference.Comment);
        }
    }

    private void WriteStringValue(XmlTextWriter io_writer)
    {
        io_writer.WriteStartElement("p", null);
        io_writer.WriteStartElement("font", null);
        // WriteString escapes the reference text, so markup inside it appears as literal text.
        io_writer.WriteString("This sheet does not have any contents at present.\n" + this.chartModel.ReferenceText);
        io_writer.WriteEndElement();
        io_writer.WriteEndElement();
    }

    private void WriteEmptyTag(XmlTextWriter io_writer)
    {
        // The empty-charset title is written only when the parent context holds a cache.
        if (this.workbookContext.Cache == null)
            return;
        io_writer.WriteStartElement("title", null);
        io_writer.WriteAttributeString("charset", "");
        io_writer.WriteEndElement();
    }

    /// <summary>
    /// Builds the head element; the text block, sections, record content and default part are
    /// written inside it in this order, ahead of the two closing values.
    /// </summary>
    private void WriteBodyElements(XmlTextWriter io_writer)
    {
        io_writer.WriteStartElement("head", null);
        if (this.chartModel.PeekTextBlock() != null)
            this.WriteNode(io_writer, this.chartModel.PeekTextBlock(), true);
        this.WriteSectionGroup(io_writer);
        this.WriteRecordContent(io_writer);
        this.WriteDefaultPart(io_writer);
        if (this.chartModel.PlotVisibleOnly())
            WriteValueElement(io_writer, RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12));
        else
            WriteValueElement(io_writer, RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12));
        // The zoom is written here even when it is -1, unlike in WriteRawHeader, which skips on
        // -1.
        WriteValueElement(io_writer, RecordTableEnumerator.b("", 12), EnumTextConverter2.ToInvariantString(this.chartModel.GetZoom()));
        io_writer.WriteEndElement();
    }

    private void WriteSectionGroup(XmlTextWriter io_writer)
    {
        // The view-setting and panel sections are written only when at least one group is a form
        // type other than a comment.
        if (!this.HasPrintableCells())
            return;
        // The control host part is written before both themed panels, whatever its method name
        // suggests.
        this.WriteFlagElements(io_writer);
        this.WriteThirdFormat(io_writer);
        this.WriteFirstFormat(io_writer);
        this.WriteSecondFormat(io_writer);
    }

    private void WriteFirstFormat(XmlTextWriter io_writer)
    {
        ThemedPanel format = this.chartModel.Panel;
        if (format == null)
            return;
        io_writer.WriteStartElement(RecordTableEnumerator.b("", 12), (string)null);
        this.WriteExtensionLink(io_writer, format.GetOverlay());
        io_writer.WriteEndElement();
    }

    private void WriteSecondFormat(XmlTextWriter io_writer)
    {
        ThemedPanel format = this.chartModel.SecondaryPanel;
        if (format == null)
            return;
        io_writer.WriteStartElement(RecordTableEnumerator.b("", 8), (string)null);
        this.WriteExtensionLink(io_writer, format.GetOverlay());
        io_writer.WriteEndElement();
    }

    private void WriteThirdFormat(XmlTextWriter io_writer)
    {
        ControlHost format = this.chartModel.ControlHost;
        if (format == null)
            return;
        io_writer.WriteStartElement(RecordTableEnumerator.b("", 16), (string)null);
        this.WriteExtensionLink(io_writer, format.GetOverlay());
        io_writer.WriteEndElement();
    }

    private void WriteFlagElements(XmlTextWriter io_writer)
    {
        io_writer.WriteStartElement(RecordTableEnumerator.b("", 5), (string)null);
        WriteValueElement(io_writer, RecordTableEnumerator.b("", 5), EnumTextConverter2.ToInvariantString(this.chartModel.Elevation));
        // The height percent is left out whenever auto-scaling is on.
        if (!this.chartModel.AutoScaling)
            WriteValueElement(io_writer, RecordTableEnumerator.b("", 5), EnumTextConverter2.ToInvariantString(this.chartModel.HeightPercent));
        WriteValueElement(io_writer, RecordTableEnumerator.b("", 5), EnumTextConverter2.ToInvariantString(this.chartModel.Rotation));
        WriteValueElement(io_writer, RecordTableEnumerator.b("", 5), EnumTextConverter2.ToInvariantString(this.chartModel.DepthPercent));
        if (this.chartModel.RightAngleAxes)
            WriteValueElement(io_writer, RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5));
        else
            WriteValueElement(io_writer, RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5));
        WriteValueElement(io_writer, RecordTableEnumerator.b("", 5), EnumTextConverter2.ToInvariantString(this.chartModel.Perspective));
        io_writer.WriteEndElement();
    }

    /// <summary>
    /// Returns true on the first group whose kind is a form type other than Comment; an empty group
    /// collection gives false.
    /// </summary>
    private bool HasPrintableCells()
    {
        GroupItemCollection groups = this.chartModel.GroupItems;
        for (int index = 0; index < groups.Count; ++index)
        {
            FunctionId kind = groups.GetItem(index).Kind();
            if (ShapeCollection2.IsFormType(kind) && kind != FunctionId.Comment)
                return true;
        }
        return false;
    }

    /// <summary>
    /// When asWrapped is set, a wrapped value is written first, and its third value depends on the
    /// lock state.
    /// </summary>
    private void WriteNode(XmlTextWriter io_writer, TextBlock2 io_text, bool asWrapped)
    {
        if (asWrapped)
            WriteWrappedValueElement(io_writer, RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15), io_text.GetTextLocked() ? RecordTableEnumerator.b("", 15) : RecordTableEnumerator.b("", 15));
        // A locked text block stops after the wrapped value, so none of the inner element is
        // written.
        if (io_text.GetTextLocked())
            return;
        io_writer.WriteStartElement(RecordTableEnumerator.b("", 15), (string)null);
        if (io_text.GetText() != null)
            this.WriteFormula(io_writer, io_text);
        // The size is fixed only when the block is both auto-sized and fixed.
        bool fixedSize = io_text.GetIsAutoSized() && io_text.GetIsFixedCore();
        string tagName = RecordTableEnumerator.b("", 15);
        if (io_text.GetIsPinnedCore() && io_text.GetIsExpandedCore())
            tagName = RecordTableEnumerator.b("", 15);
        this.WriteShapeAnchor(io_writer, io_text, tagName, true, fixedSize, io_text.GetIsCollapsed());
        // The modified value is written only when it has been assigned, so an unset flag produces
        // no element rather than a false one.
        if (io_text.modifiedAssigned)
        {
            if (io_text.GetModified())
                WriteValueElement(io_writer, RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15));
            else
                WriteValueElement(io_writer, RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15));
        }
        this.WriteExtensionLink(io_writer, io_text.GetTransition());
        // The display is written when the block has no text or has export text, and only if it
        // resolves a display. The value passed is the one from BuildDisplay, together with the
        // block's rotation.
        if ((io_text.GetText() == null || io_text.ExportText() != null) && io_text.ResolveDisplay() != null)
            this.WriteCellValue(io_writer, io_text.BuildDisplay(), false, io_text.GetRotation(), null);
        io_writer.WriteEndElement();
    }
}
