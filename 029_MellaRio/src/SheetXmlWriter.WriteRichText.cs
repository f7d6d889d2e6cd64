/*
 * Writes spreadsheet cell content as nested XML through a caller-supplied XmlTextWriter: rich-text
 * runs, formulas, cell values, font attributes and anchor positions. WriteRichText and
 * WriteCellFormula break a label into runs and emit one string item per run through
 * WriteStringItem. WriteStringItem, WriteCellValue and WriteElementContent all pass font details
 * to WriteCellAttributes. Anchor output goes through WriteShapeAnchor, which either hands an owned
 * node to WriteSheetProperties or writes positions divided by 4000. The methods here close each
 * element they open, so the caller's writer ends where it started in the element tree.
 */
using System;
using System.Globalization;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlWriter
{
    /// <summary>
    /// Emits one wrapper element, then the label as string items, then any raw XML from the source,
    /// and finally flushes the writer.
    /// </summary>
    internal static void WriteRichText(XmlTextWriter writer, SourceEntry entry)
    {
        // Each method passes one fixed key to every RecordTableEnumerator.b call it makes.
        int key = 19;
        writer.WriteStartElement(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), null);
        WriteTypedAttribute(writer, entry.Kind, entry.Mode);
        FontInfo2 baseFont = entry.Body;

        // With no runs, the whole label becomes a single item in the base font.
        if (entry.Items == null || entry.Items.Count == 0)
        {
            WriteStringItem(writer, baseFont, entry.Label, entry.Workbook, entry.HasFormula);
        }
        else
        {
            int count = entry.Items.Count;
            for (int i = 0; i < count; i++)
            {
                // Items must hold CellReference objects, or the cast throws InvalidCastException.
                // Row() is used as the start offset in Label and Column() as the length.
                CellReference run = (CellReference)entry.Items[i];
                // Text ahead of the first run is written in the base font. For example, with Label
                // "Hello world" and a first run at Row 6, Column 5, "Hello " is written first,
                // then "world".
                if (i == 0 && run.Row() != 0)
                {
                    WriteStringItem(writer, baseFont, entry.Label.Substring(0, run.Row()), entry.Workbook, entry.HasFormula);
                }

                // A run without its own font falls back to the entry's body font.
                FontInfo2 runFont = run.CurrentTarget();
                if (runFont == null)
                {
                    runFont = baseFont;
                }

                // Throws ArgumentOutOfRangeException if Row() + Column() is past the end of Label.
                string part = entry.Label.Substring(run.Row(), run.Column());
                WriteStringItem(writer, runFont, part, entry.Workbook, entry.HasFormula);

                // Only the last run checks for trailing text. In the "Hello world" example, 6 + 5
                // equals the length 11, so nothing is added.
                if (i == count - 1 && run.Row() + run.Column() < entry.Label.Length)
                {
                    WriteStringItem(writer, baseFont, entry.Label.Substring(run.Row() + run.Column()), entry.Workbook, entry.HasFormula);
                }
            }
        }

        if (entry.Source != null)
        {
            // The value is cast to string, so a non-null value of another type throws
            // InvalidCastException. WriteRaw inserts it without escaping.
            object raw = entry.Source.GetValue(ContentKind.Xml);
            if (raw != null)
            {
                writer.WriteRaw((string)raw);
            }
        }

        writer.WriteEndElement();
        writer.Flush();
    }

    /// <summary>
    /// Writes one element holding the typed attribute and the body font's attribute element, then
    /// flushes.
    /// </summary>
    internal static void WriteElementContent(XmlTextWriter writer, SourceEntry entry)
    {
        int key = 0;
        writer.WriteStartElement(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), null);
        WriteTypedAttribute(writer, entry.Kind, entry.Mode);
        WriteCellAttributes(writer, entry.Body, RecordTableEnumerator.b("", key), entry.Workbook);
        writer.WriteEndElement();
        writer.Flush();
    }

    /// <summary>
    /// Writes nothing when the format has neither text nor an encoded payload.
    /// </summary>
    private void WriteCellFormula(XmlTextWriter writer, CellFormat3 format)
    {
        int key = 18;
        if (format.Text() == null && format.EncodedPayload() == null)
        {
            return;
        }

        writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
        // A payload takes precedence. Any text is passed along as a one-element array, or null
        // when there is no text.
        if (format.EncodedPayload() != null)
        {
            string text = format.Text();
            string[] values = text == null ? null : new string[] { text };
            this.WriteStringArray(writer, format.EncodedPayload(), values);
        }
        else
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
            this.WriteOrientation(writer, format.VerticalAlignment(), false, format.Index2());
            writer.WriteElementString(RecordTableEnumerator.b("", key), null);
            // Without a payload, the format is turned into a SourceEntry using the styleSheet
            // field and written as rich text inside the nested element.
            SourceEntry entry = SourceEntry.FromBuffer(format, styleSheet);
            WriteRichText(writer, entry);
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes nothing when font is null. When format is null, the alignment defaults to
    /// ItemKind.Auto and no alignment or lock attributes are written.
    /// </summary>
    private void WriteCellValue(XmlTextWriter writer, FontInfo2 font, bool isVertical, int index, CellFormat3 format)
    {
        int key = 3;
        if (font == null)
        {
            return;
        }

        writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
        ItemKind alignment = ItemKind.Auto;
        if (format != null)
        {
            alignment = format.VerticalAlignment();
        }
        this.WriteOrientation(writer, alignment, isVertical, index);
        writer.WriteElementString(RecordTableEnumerator.b("", key), null);
        // The element opened here and the one on the next line are closed at the end, after
        // WriteCellAttributes has added its child element.
        writer.WriteStartElement(RecordTableEnumerator.b("", key), null);

        writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
        if (format != null)
        {
            // Attributes must come before WriteCellAttributes adds a child element, because
            // XmlTextWriter rejects attributes once element content has started.
            if (format.Alignment() != ItemKind.Unspecified)
            {
                string alignmentText = EnumTextConverter2.FormatTokenSymbol(format.Alignment());
                writer.WriteAttributeString(RecordTableEnumerator.b("", key), alignmentText);
            }
            if (format.Style() == LockMode.Locked)
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
            }
        }
        WriteCellAttributes(writer, font, RecordTableEnumerator.b("", key), styleSheet);
        writer.WriteEndElement();

        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Wraps one piece of text in an item element that holds the font attribute element and a text
    /// element with the encoded text.
    /// </summary>
    private static void WriteStringItem(XmlTextWriter writer, FontInfo2 font, string text, Workbook2 workbook, bool useUniqueId)
    {
        int key = 3;
        if (useUniqueId)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), null);
            string attributeName = RecordTableEnumerator.b("", key);
            string prefix = RecordTableEnumerator.b("", key);
            // A new GUID is generated on each call, so the same input produces different output on
            // each run. ToString(null) gives the 36-character hyphenated form.
            Guid id = Guid.NewGuid();
            writer.WriteAttributeString(attributeName, prefix + id.ToString(null, CultureInfo.InvariantCulture) + RecordTableEnumerator.b("", key));
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
        }
        else
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), null);
        }

        WriteCellAttributes(writer, font, RecordTableEnumerator.b("", key), workbook);
        writer.WriteStartElement(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), null);
        writer.WriteString(CellTokenMapper.EncodeName(text));
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Always writes one fixed attribute. Without a font, the element stays otherwise empty.
    /// </summary>
    private static void WriteCellAttributes(XmlTextWriter writer, FontInfo2 font, string ns, Workbook2 workbook)
    {
        int key = 16;
        writer.WriteStartElement(RecordTableEnumerator.b("", key), ns, null);
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));

        if (font != null)
        {
            // Size, bold, italic and name are written only when ShouldNotify reports them.
            // Underline and the ComputeRankWeight value are always written, and strikeout only
            // when it is set.
            if (font.ShouldNotify(RecordKind4.Size))
            {
                // The stored height is multiplied by 5. For example, HeightTwips 220 is written as
                // 1100.
                writer.WriteAttributeString(RecordTableEnumerator.b("", key), EnumTextConverter2.ToInvariantString(font.HeightTwips * 5));
            }

            if (font.ShouldNotify(RecordKind4.Bold))
            {
                string boldText = font.IsBold() ? RecordTableEnumerator.b("", key) : RecordTableEnumerator.b("", key);
                writer.WriteAttributeString(RecordTableEnumerator.b("", key), boldText);
            }

            if (font.ShouldNotify(RecordKind4.Italic))
            {
                string italicText = font.IsItalic() ? RecordTableEnumerator.b("", key) : RecordTableEnumerator.b("", key);
                writer.WriteAttributeString(RecordTableEnumerator.b("", key), italicText);
            }

            writer.WriteAttributeString(RecordTableEnumerator.b("", key), EnumTextConverter2.ToKeyword(font.UnderlineKind()));

            if (font.IsStrikeout())
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
            }

            writer.WriteAttributeString(RecordTableEnumerator.b("", key), EnumTextConverter2.ToInvariantString(ComputeRankWeight(font)));

            // This child element has to follow every attribute call above it, because attributes
            // cannot be added after content. The font-name elements below come after it as well.
            if (!font.formatData.fqf())
            {
                writer.WriteStartElement(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), null);
                RecordXmlWriter.WriteCellValue(writer, font.formatData, -1, workbook);
                writer.WriteEndElement();
            }

            if (font.ShouldNotify(RecordKind4.Name))
            {
                WriteAttributedElement(writer, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), font.FontName());
                WriteAttributedElement(writer, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), font.FontName());
                WriteAttributedElement(writer, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), font.FontName());
            }
        }

        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes two nested elements with one value element for each non-null field, in a fixed order.
    /// If every field is null, the two nested elements are left empty.
    /// </summary>
    private void WriteSheetProperties(XmlTextWriter writer, ChartAnchorRecord record)
    {
        int key = 2;
        writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
        writer.WriteStartElement(RecordTableEnumerator.b("", key), null);

        if (record.TopLeftRef != null)
        {
            WriteValueElement(writer, RecordTableEnumerator.b("", key), record.TopLeftRef);
        }
        if (record.TopRef != null)
        {
            WriteValueElement(writer, RecordTableEnumerator.b("", key), record.TopRef);
        }
        if (record.LeftRef != null)
        {
            WriteValueElement(writer, RecordTableEnumerator.b("", key), record.LeftRef);
        }
        if (record.RightRef != null)
        {
            WriteValueElement(writer, RecordTableEnumerator.b("", key), record.RightRef);
        }
        if (record.BottomRef != null)
        {
            WriteValueElement(writer, RecordTableEnumerator.b("", key), record.BottomRef);
        }
        if (record.WidthText != null)
        {
            WriteValueElement(writer, RecordTableEnumerator.b("", key), record.WidthText);
        }
        if (record.HeightText != null)
        {
            WriteValueElement(writer, RecordTableEnumerator.b("", key), record.HeightText);
        }
        if (record.OffsetXText != null)
        {
            WriteValueElement(writer, RecordTableEnumerator.b("", key), record.OffsetXText);
        }
        if (record.OffsetYText != null)
        {
            WriteValueElement(writer, RecordTableEnumerator.b("", key), record.OffsetYText);
        }

        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Scales positions from raw values by dividing by 4000. For example, a raw left value of 8000
    /// is written as 2.
    /// </summary>
    private void WriteShapeAnchor(XmlTextWriter writer, ViewNode node, string text, bool skipSize, bool writeEmpty, bool useMargins)
    {
        int key = 3;
        // hasMargins is true only when the node is also a CellMargins instance.
        CellMargins margins = (object)node as CellMargins;
        bool hasMargins = margins != null;

        // An owned node is written entirely from its owner record, and every other argument is
        // ignored.
        if (node.Owner != null)
        {
            this.WriteSheetProperties(writer, node.Owner);
            return;
        }

        // The writeEmpty flag, or a non-positive width or height on chartModel.StyledCell, reduces
        // the output to a single empty element.
        if (writeEmpty
            || chartModel.StyledCell.GetWidthPoints() <= 0d
            || chartModel.StyledCell.GetHeightPoints() <= 0d)
        {
            writer.WriteElementString(RecordTableEnumerator.b("", key), null);
            return;
        }

        writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
        writer.WriteStartElement(RecordTableEnumerator.b("", key), null);

        if (useMargins)
        {
            WriteValueElement(writer, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
        }
        WriteValueElement(writer, RecordTableEnumerator.b("", key), text);
        WriteValueElement(writer, RecordTableEnumerator.b("", key), text);

        // Margin values replace the node's own left and top only when useMargins is requested and
        // the node supplies margins.
        if (useMargins && hasMargins)
        {
            WriteValueElement(writer, RecordTableEnumerator.b("", key), EnumTextConverter2.ToInvariantString(margins.Left / 4000d));
            WriteValueElement(writer, RecordTableEnumerator.b("", key), EnumTextConverter2.ToInvariantString(margins.Top / 4000d));
        }
        else
        {
            WriteValueElement(writer, RecordTableEnumerator.b("", key), EnumTextConverter2.ToInvariantString(node.GetLeftRaw() / 4000d));
            WriteValueElement(writer, RecordTableEnumerator.b("", key), EnumTextConverter2.ToInvariantString(node.GetTopRaw() / 4000d));
        }

        // bottom and right are computed before the branch, even when the margin values are written
        // instead.
        if (!skipSize)
        {
            double bottom = node.GetBottom() / 4000d;
            double right = node.GetRight() / 4000d;
            if (useMargins && hasMargins)
            {
                WriteValueElement(writer, RecordTableEnumerator.b("", key), EnumTextConverter2.ToInvariantString(margins.Right / 4000d));
                WriteValueElement(writer, RecordTableEnumerator.b("", key), EnumTextConverter2.ToInvariantString(margins.Bottom / 4000d));
            }
            else
            {
                // In this branch bottom is written before right, while the margins branch writes
                // Right before Bottom.
                WriteValueElement(writer, RecordTableEnumerator.b("", key), EnumTextConverter2.ToInvariantString(bottom));
                WriteValueElement(writer, RecordTableEnumerator.b("", key), EnumTextConverter2.ToInvariantString(right));
            }
        }

        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Returns whatever RecordXmlWriter.TryWrite reports for the item, using the workbookContext
    /// field.
    /// </summary>
    private bool WriteExtensionLink(XmlTextWriter writer, ChartItem item)
    {
        return RecordXmlWriter.TryWrite(writer, workbookContext, item);
    }
}
