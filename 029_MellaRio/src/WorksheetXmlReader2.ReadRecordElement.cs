/*
 * Parses record elements from worksheet XML into ChartOptions objects, each registered with the
 * shared relationships object and stored in cellTexts along with its joined text.
 * ReadRecordElement, ReadRecordGroup and ReadRecordValue each create and register an options
 * instance, then walk the child elements in one loop: recognised children update the options and
 * unknown ones are skipped. After the loop each method sets the final kind, stores the text and
 * passes that kind to relationships.ptz. ReadNestedRecords and ReadOptionalRecord are helpers that
 * fill sub-parts of the same options instance. Each method expects the reader on the opening tag
 * and leaves it past the matching end tag.
 */
using System.Text;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetXmlReader2
{
    /// <summary>
    /// The primary flag and whether a style value was read decide among four kinds. For example,
    /// with primary false and a style value that differs from the comparison string, isLong becomes
    /// true and the kind is LongSecondaryToken. With no style element, isLong stays false and the
    /// kind is ShortPrimaryToken or ShortSecondaryToken.
    /// </summary>
    private void ReadRecordElement(XmlTextReader reader, bool primary)
    {
        string style = null;
        string text = null;
        // The options instance is created and registered before any child is read, so format
        // children handled by VisitMatching below can be matched against it.
        ChartOptions options = new ChartOptions(relationships.pug());
        relationships.pug().kro(options);
        // This is an initial kind only; it is replaced after the loop once isLong is known.
        options.Kind(FunctionId.ShortPrimaryToken);
        bool isLong = false;
        StringBuilder builder = new StringBuilder(20);
        reader.Read();

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            // Moves past whitespace and other non-content nodes. Anything that is still not an
            // element is skipped, so the loop ends only at the end tag of this record.
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }

            if (reader.LocalName == RecordTableEnumerator.b("", 17))
            {
                style = ReadStringValue(reader);
                if (style != null)
                {
                    // isLong is set only when a style value was read, so a null read leaves the
                    // previous result in place.
                    isLong = style != RecordTableEnumerator.b("", 17);
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 17))
            {
                ReadSheet(reader, options);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 17))
            {
                text = ReadStringValue(reader);
                if (text != null)
                {
                    // A separator goes in front of every text piece except the first. Two pieces
                    // "a" and "b" therefore join as "a", separator, "b", with no leading
                    // separator.
                    if (builder.Length > 0)
                    {
                        builder.Append(RecordTableEnumerator.b("", 17));
                    }
                    builder.Append(text);
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 17) && !reader.IsEmptyElement)
            {
                CellFormat3 format = new CellFormat3(relationships, relationships);
                ReadSheetPropertiesDetail(reader, format, null);
                relationships.puh().VisitMatching(options, format);
            }
            else
            {
                reader.Skip();
            }
        }

        reader.ReadEndElement();
        if (!isLong)
        {
            options.Kind(primary ? FunctionId.ShortPrimaryToken : FunctionId.ShortSecondaryToken);
        }
        else
        {
            options.Kind(primary ? FunctionId.LongPrimaryToken : FunctionId.LongSecondaryToken);
        }

        // The text is stored even when it is empty, so every record read produces an entry in
        // cellTexts.
        cellTexts.Add(options, builder.ToString());
        relationships.ptz(options.Kind());
    }

    /// <summary>
    /// When alternate is true the kind is fixed to AlternateGroupToken at the end; otherwise it is
    /// worked out from the code value and a scan of the format records.
    /// </summary>
    private void ReadRecordGroup(XmlTextReader reader, bool alternate)
    {
        ChartOptions options = new ChartOptions(relationships.pug());
        relationships.pug().kro(options);
        options.Kind(FunctionId.GroupToken);
        if (alternate)
        {
            options.Kind(FunctionId.AlternateGroupToken);
        }

        // This default is kept when no code element appears, and ResolveResultCode then receives
        // it.
        string code = RecordTableEnumerator.b("", 14);
        StringBuilder builder = new StringBuilder(20);
        reader.Read();

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }

            if (reader.LocalName == RecordTableEnumerator.b("", 14))
            {
                code = ReadStringValue(reader);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 14))
            {
                string printable = ReadStringValue(reader);
                if (printable != null)
                {
                    // Printable is set to false only when the value equals the comparison string.
                    // Any other value sets it to true, and a missing element leaves the flag
                    // unchanged.
                    options.Printable(!(printable == RecordTableEnumerator.b("", 14)));
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 14))
            {
                ReadSheet(reader, options);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 14))
            {
                // These flags are set as soon as their element is present, even if it is empty and
                // ReadOptionalRecord reads nothing into the item.
                options.Transparent(true);
                ReadOptionalRecord(reader, options.DataLabels());
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 14))
            {
                options.IsEditable(true);
                ReadOptionalRecord(reader, options.ErrorBars());
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 14))
            {
                options.Hidden(true);
                ReadNestedRecords(reader, options);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 14))
            {
                string text = ReadStringValue(reader);
                if (text != null)
                {
                    if (builder.Length > 0)
                    {
                        builder.Append(RecordTableEnumerator.b("", 14));
                    }
                    builder.Append(text);
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 14) && !reader.IsEmptyElement)
            {
                CellFormat3 format = new CellFormat3(relationships, relationships);
                ReadSheetPropertiesDetail(reader, format, null);
                relationships.puh().VisitMatching(options, format);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 14))
            {
                string value = ReadStringValue(reader);
                if (value != null)
                {
                    relationships.pve(EnumTextConverter2.ParseInt(value));
                }
            }
            else
            {
                reader.Skip();
            }
        }

        reader.ReadEndElement();
        // The scan looks for an entry whose current record is this same options instance (compared
        // by reference), whose resolved format properties are not null and whose HorizontalAlign
        // is Bold. The first such entry clears resolved and ends the loop.
        bool resolved = true;
        RecordList5 records = relationships.puh();
        for (int index = 0; index < records.Count; index++)
        {
            CellEntry entry = records.aicp(index);
            if (ReferenceEquals(entry.CurrentRecord(), options)
                && entry.ResolveFormatProperties() != null
                && entry.HorizontalAlign == FontWeight.Bold)
            {
                resolved = false;
                break;
            }
        }

        if (!alternate)
        {
            // For example, when a matching bold entry was found, resolved is false and that result
            // is combined with the code read above, or with its default.
            options.Kind(EnumTextConverter2.ResolveResultCode(resolved, code));
        }
        else
        {
            options.Kind(FunctionId.AlternateGroupToken);
        }

        cellTexts.Add(options, builder.ToString());
        relationships.ptz(options.Kind());
    }

    /// <summary>
    /// Fills the zoom percentage and the left and right border parts of the given options from
    /// child elements. An empty element is skipped and changes nothing.
    /// </summary>
    private void ReadNestedRecords(XmlTextReader reader, ChartOptions options)
    {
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

            if (reader.LocalName == RecordTableEnumerator.b("", 19))
            {
                string value = ReadStringValue(reader);
                if (value != null)
                {
                    options.ZoomPercent(EnumTextConverter2.ParseInt(value));
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 19))
            {
                ReadOptionalRecord(reader, options.LeftBorder().BorderPart);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 19))
            {
                ReadOptionalRecord(reader, options.RightBorder().BorderPart);
            }
            else
            {
                reader.Skip();
            }
        }

        reader.ReadEndElement();
    }

    /// <summary>
    /// Returns true when at least one matching non-empty child was read into the item. An empty
    /// element, or one with no matching child, returns false. Several matching children are all
    /// read into the same item.
    /// </summary>
    private bool ReadOptionalRecord(XmlTextReader reader, ChartItem item)
    {
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return false;
        }

        bool found = false;
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType == XmlNodeType.Element
                && reader.LocalName == RecordTableEnumerator.b("", 15)
                && !reader.IsEmptyElement)
            {
                ReadSectionBody(reader, item);
                found = true;
            }
            else
            {
                reader.Skip();
            }
        }

        reader.ReadEndElement();
        return found;
    }

    private void ReadRecordValue(XmlTextReader reader, bool resolveOperand)
    {
        ChartOptions options = new ChartOptions(relationships.pug());
        relationships.pug().kro(options);
        options.Kind(FunctionId.ValueToken);
        // first, second and operand start with defaults. first and second take whatever
        // ReadStringValue returns, while operand keeps its default when that read gives null.
        string first = RecordTableEnumerator.b("", 17);
        string second = RecordTableEnumerator.b("", 17);
        string operand = RecordTableEnumerator.b("", 17);
        StringBuilder builder = new StringBuilder(20);
        reader.Read();

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }

            if (reader.LocalName == RecordTableEnumerator.b("", 17))
            {
                first = ReadStringValue(reader);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 17))
            {
                second = ReadStringValue(reader);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 17))
            {
                string printable = ReadStringValue(reader);
                if (printable != null)
                {
                    options.Printable(!(printable == RecordTableEnumerator.b("", 17)));
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 17))
            {
                ReadSheet(reader, options);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 17))
            {
                string overlap = ReadStringValue(reader);
                if (overlap != null)
                {
                    options.Overlap(EnumTextConverter2.ParseInt(overlap));
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 17))
            {
                string zoom = ReadStringValue(reader);
                if (zoom != null)
                {
                    options.ZoomPercent(EnumTextConverter2.ParseInt(zoom));
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 17))
            {
                string value = ReadStringValue(reader);
                if (value != null)
                {
                    relationships.pve(EnumTextConverter2.ParseInt(value));
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 17))
            {
                string text = ReadStringValue(reader);
                if (text != null)
                {
                    if (builder.Length > 0)
                    {
                        builder.Append(RecordTableEnumerator.b("", 17));
                    }
                    builder.Append(text);
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 17))
            {
                string value = ReadStringValue(reader);
                if (value != null)
                {
                    operand = value;
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 17) && !reader.IsEmptyElement)
            {
                CellFormat3 format = new CellFormat3(relationships, relationships);
                ReadSheetPropertiesDetail(reader, format, null);
                relationships.puh().VisitMatching(options, format);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 17))
            {
                ReadOptionalRecord(reader, options.Markers());
                // Auto-size is turned on whenever this element appears, whatever
                // ReadOptionalRecord returns.
                options.SetAutoSize(true);
            }
            else
            {
                reader.Skip();
            }
        }

        reader.ReadEndElement();
        // The kind comes from both name parts together with the operand. The operand is then
        // applied separately below only when resolveOperand is true.
        options.SetKind(EnumTextConverter2.ParseToken(first, second, resolveOperand, operand));
        if (resolveOperand && operand != null)
        {
            // Details are created on demand here, so an existing instance is reused and not
            // replaced.
            if (options.Details() == null)
            {
                options.Details(new ViewState2(options));
            }
            options.Details().AssignTarget(EnumTextConverter2.ParseOperandKind(operand));
        }

        cellTexts.Add(options, builder.ToString());
        relationships.ptz(options.Kind());
    }
}
