/*
 * Parses worksheet XML into a FormulaWriter. ReadRecords walks the child elements of one element
 * and sends each to ReadAttributes, ReadNamedStyle or ReadFormatInfo; the results are stored on
 * the writer's Entries, CurrentFormatting, Prefix and IsComplete. ReadFormatInfo builds a
 * CellStyle8 from attributes and child elements, and returns null when the style is still default.
 * The instance helpers at the end search and link BuildOptions items held in the shared
 * elementList field. Every reader method expects to be positioned on a start tag and leaves the
 * reader after that element.
 */
using System;
using System.Collections;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetXmlReader2
{
    /// <summary>
    /// Consumes the whole current element. Each prompt read is appended to writer.Entries, which is
    /// created on first use. The first prompt is remembered for the post-processing after the loop.
    /// </summary>
    internal static void ReadRecords(XmlTextReader reader, FormulaWriter writer, bool nested)
    {
        // An empty element has no children, and reading into it would step past its end, so Skip
        // moves over it instead.
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }

        CellStyle8 format = null;
        ValidationPrompt first = null;
        // Read steps from the start tag into the content. The loop runs while
        // XmlElementSerializer.ValidateXmlReader accepts the current node.
        reader.Read();
        while (XmlElementSerializer.ValidateXmlReader(reader))
        {
            if (reader.LocalName == RecordTableEnumerator.ToSmallString("", 11))
            {
                ReadAttributes(reader, writer);
            }
            else if (reader.LocalName == RecordTableEnumerator.ToSmallString("", 11))
            {
                ValidationPrompt prompt = ReadNamedStyle(reader);
                if (writer.Entries == null)
                    writer.Entries = new ArrayList();
                writer.Entries.Add(prompt);
                if (first == null)
                    first = prompt;
            }
            else if (reader.LocalName == RecordTableEnumerator.ToSmallString("", 11))
            {
                // A null result means the format held only default settings, and the writer
                // records that as IsComplete.
                writer.CurrentFormatting = ReadFormatInfo(reader);
                if (writer.CurrentFormatting == null)
                    writer.IsComplete = true;
            }
            else if (reader.LocalName == RecordTableEnumerator.ToSmallString("", 11))
            {
                ValidationPrompt prompt = ReadNamedStyle(reader);
                if (writer.Entries == null)
                    writer.Entries = new ArrayList();
                writer.Entries.Add(prompt);
                if (first == null)
                    first = prompt;
            }
            else if (reader.LocalName == RecordTableEnumerator.ToSmallString("", 11))
            {
                // Once a prompt has been read, this element is kept as raw outer XML in
                // writer.Prefix. Before that, it is parsed as a format and held for the fallback
                // prompt. ReadOuterXml also advances the reader past the element.
                if (first != null)
                    writer.Prefix = reader.ReadOuterXml();
                else
                    format = ReadFormatInfo(reader);
            }
            else
            {
                reader.Skip();
            }
        }

        // Nested calls stop here, so only a top-level call changes a message or adds a fallback
        // entry.
        if (nested)
            return;

        if (first != null)
        {
            // Only the first prompt gets the fixed text put before its message.
            first.Message = RecordTableEnumerator.ToSmallString("", 11) + first.Message;
            return;
        }

        // No prompt was read, so a fallback entry is added with a fixed message. Its rule is the
        // last standalone format, which is null if there was none or it was default.
        ValidationPrompt fallback = new ValidationPrompt();
        fallback.Message = RecordTableEnumerator.ToSmallString("", 11);
        fallback.Rule = format;
        if (writer.Entries == null)
            writer.Entries = new ArrayList();
        writer.Entries.Add(fallback);
    }

    private static void ReadAttributes(XmlTextReader reader, FormulaWriter writer)
    {
        // Attributes must be read while the reader is still on the start tag; after Read they can
        // no longer be reached.
        string mode = reader.GetAttribute(RecordTableEnumerator.ToSmallString("", 12));
        string align = reader.GetAttribute(RecordTableEnumerator.ToSmallString("", 12));
        if (mode != null && mode == RecordTableEnumerator.ToSmallString("", 12))
            writer.Fallback = LockMode.Explicit;
        if (align != null)
            writer.VerticalAlign(EnumTextConverter2.ParseTokenKeyword(align));

        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }

        reader.Read();
        while (XmlElementSerializer.ValidateXmlReader(reader))
        {
            if (reader.LocalName == RecordTableEnumerator.ToSmallString("", 12))
            {
                writer.CurrentFormatting = ReadFormatInfo(reader);
                if (writer.CurrentFormatting == null)
                    writer.IsComplete = true;
            }
            else
            {
                reader.Skip();
            }
        }
    }

    /// <summary>
    /// Builds one prompt from the child elements. A later rule or message child overwrites an
    /// earlier one.
    /// </summary>
    private static ValidationPrompt ReadNamedStyle(XmlTextReader reader)
    {
        ValidationPrompt prompt = new ValidationPrompt();
        reader.Read();
        while (XmlElementSerializer.ValidateXmlReader(reader))
        {
            if (reader.LocalName == RecordTableEnumerator.ToSmallString("", 18))
            {
                CellStyle8 rule = ReadFormatInfo(reader);
                prompt.Rule = rule;
            }
            else if (reader.LocalName == RecordTableEnumerator.ToSmallString("", 18))
            {
                // WhitespaceHandling.All keeps leading and trailing whitespace in the message
                // text. Afterwards the setting goes back to Significant, whatever it was before.
                reader.WhitespaceHandling = WhitespaceHandling.All;
                prompt.Message = CellTokenMapper.UnescapeName(reader.ReadElementString());
                reader.WhitespaceHandling = WhitespaceHandling.Significant;
            }
            else
            {
                reader.Skip();
            }
        }
        return prompt;
    }

    /// <summary>
    /// Attributes are applied first, then child elements. A style that IsDefault still reports as
    /// default after both steps is returned as null.
    /// </summary>
    private static CellStyle8 ReadFormatInfo(XmlTextReader reader)
    {
        CellStyle8 style = new CellStyle8();
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                if (reader.LocalName == RecordTableEnumerator.ToSmallString("", 1))
                    style.Comment = reader.Value;
                else if (reader.LocalName == RecordTableEnumerator.ToSmallString("", 1))
                    style.Tag = reader.Value;
                else if (reader.LocalName == RecordTableEnumerator.ToSmallString("", 1))
                    style.WidthUnits = EnumTextConverter2.ParseInt(reader.Value) / 5;
                else if (reader.LocalName == RecordTableEnumerator.ToSmallString("", 1))
                    style.Italic = reader.Value == RecordTableEnumerator.ToSmallString("", 1);
                else if (reader.LocalName == RecordTableEnumerator.ToSmallString("", 1))
                    style.Bold = reader.Value == RecordTableEnumerator.ToSmallString("", 1);
                else if (reader.LocalName == RecordTableEnumerator.ToSmallString("", 1))
                    style.Hidden = reader.Value == RecordTableEnumerator.ToSmallString("", 1);
                else if (reader.LocalName == RecordTableEnumerator.ToSmallString("", 1))
                    style.Depth = (int)EnumTextConverter2.LookupFunctionId(reader.Value);
                else if (reader.LocalName == RecordTableEnumerator.ToSmallString("", 1))
                {
                    // Either of the two accepted values sets Wrapped; any other value leaves it
                    // unchanged.
                    if (reader.Value == RecordTableEnumerator.ToSmallString("", 1) || reader.Value == RecordTableEnumerator.ToSmallString("", 1))
                        style.Wrapped = true;
                }
                else if (reader.LocalName == RecordTableEnumerator.ToSmallString("", 1))
                {
                    // Only magnitudes beyond 10000 set a flag: 15000 sets Shrink, -12000 sets
                    // Merged, and 5000 or 0 sets neither.
                    double offset = EnumTextConverter2.ParseDouble(reader.Value);
                    if (offset != 0d)
                    {
                        if (offset > 10000d)
                            style.Shrink = true;
                        else if (offset < -10000d)
                            style.Merged = true;
                    }
                }
            }
            // Moves the reader back from the last attribute to the element, so that IsEmptyElement
            // and Read act on the element itself.
            reader.MoveToElement();
        }

        // An empty element gets the same default check as one with children.
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            if (style.IsDefault())
                return null;
            return style;
        }

        reader.Read();
        while (XmlElementSerializer.ValidateXmlReader(reader))
        {
            if (reader.LocalName == RecordTableEnumerator.ToSmallString("", 1))
            {
                style.Border = ColorParser.Read(reader, null);
            }
            else if (reader.LocalName == RecordTableEnumerator.ToSmallString("", 1))
            {
                style.Title = reader.GetAttribute(RecordTableEnumerator.ToSmallString("", 1));
                // Title becomes Value only when it fails HasValidPrefix and no Value is set yet.
                // Among title, subtitle and notes, the first one that qualifies in document order
                // wins.
                if (!HasValidPrefix(style.Title) && style.Value == null)
                    style.Value = style.Title;
                // GetAttribute does not move the reader, so Skip is needed to pass the child
                // element and its content.
                reader.Skip();
            }
            else if (reader.LocalName == RecordTableEnumerator.ToSmallString("", 1))
            {
                style.Subtitle = reader.GetAttribute(RecordTableEnumerator.ToSmallString("", 1));
                if (!HasValidPrefix(style.Subtitle) && style.Value == null)
                    style.Value = style.Subtitle;
                reader.Skip();
            }
            else if (reader.LocalName == RecordTableEnumerator.ToSmallString("", 1))
            {
                style.Notes = reader.GetAttribute(RecordTableEnumerator.ToSmallString("", 1));
                // Unlike title and subtitle, notes only need to be non-null to become Value.
                if (style.Notes != null && style.Value == null)
                    style.Value = style.Notes;
                reader.Skip();
            }
            else
            {
                reader.Skip();
            }
        }

        if (style.IsDefault())
            return null;
        return style;
    }

    /// <summary>
    /// Null, empty and one-character strings give false. Otherwise the three characters starting at
    /// index 1, after the first character, are compared with two fixed strings.
    /// </summary>
    internal static bool HasValidPrefix(string value)
    {
        if (string.IsNullOrEmpty(value))
            return false;
        if (value.Length <= 1)
            return false;
        if (string.Compare(value, 1, RecordTableEnumerator.ToSmallString("", 9), 0, 3) == 0)
            return true;
        if (string.Compare(value, 1, RecordTableEnumerator.ToSmallString("", 9), 0, 3) == 0)
            return true;
        return false;
    }

    /// <summary>
    /// Converts a child element's integer text into a fraction of 100000: a raw value of 25000
    /// gives (100000 - 25000) / 100000 = 0.75, and 0 gives 1.0. Text that fails to parse keeps the
    /// previous value, which starts at 0. The last matching child wins.
    /// </summary>
    private double ReadPercentage(XmlTextReader reader)
    {
        double percentage = 0d;
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return percentage;
        }

        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            // MoveToContent passes over whitespace and comments. Any remaining node that is not an
            // element is skipped.
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }

            if (reader.LocalName == RecordTableEnumerator.ToSmallString("", 16))
            {
                string text = ReadStringValue(reader);
                if (text != null)
                {
                    try
                    {
                        int raw = EnumTextConverter2.ParseInt(text);
                        percentage = (100000 - raw) / 100000d;
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            else
            {
                reader.Skip();
            }
        }
        // Consumes this element's end tag, which ended the loop above.
        reader.ReadEndElement();
        return percentage;
    }

    /// <summary>
    /// Always throws a CriteriaException with InvalidValue, using a fixed text followed by A_0.
    /// </summary>
    private void ThrowInvalid(string A_0)
    {
        throw new CriteriaException(StatusCode.InvalidValue, RecordTableEnumerator.ToSmallString("", 6) + A_0);
    }

    /// <summary>
    /// Applies each setting that is non-null on source to target.Source: a sort order, a numeric
    /// scale, and visibility, which is true only when NameSuffix equals a fixed string.
    /// </summary>
    private void CopyMappedItem(BuildOptions source, BuildOptions target)
    {
        if (source.ReferenceText != null)
            target.Source.ValueMode2(EnumTextConverter2.ParseSortOrder(source.ReferenceText));
        if (source.NamePrefix != null)
            target.Source.Scale(EnumTextConverter2.ParseDouble(source.NamePrefix));
        if (source.NameSuffix != null)
        {
            ChartElementFormat format = target.Source;
            format.IsVisible(source.NameSuffix == RecordTableEnumerator.ToSmallString("", 3));
        }
    }

    /// <summary>
    /// Linear search of elementList with an ordinal, case-sensitive string comparison. It returns
    /// the first match, or null.
    /// </summary>
    private BuildOptions FindItemByName(string name)
    {
        for (int i = 0; i < elementList.Count; i++)
        {
            BuildOptions item = (BuildOptions)elementList[i];
            if (item.SourceLabel == name)
                return item;
        }
        return null;
    }

    /// <summary>
    /// Finds the first item whose SourceLabel matches options.TargetLabel and cross-links the two,
    /// setting each one's Target to the other's Source. If nothing matches, it returns null and
    /// changes nothing.
    /// </summary>
    private BuildOptions ExchangeItem(BuildOptions options)
    {
        for (int i = 0; i < elementList.Count; i++)
        {
            BuildOptions item = (BuildOptions)elementList[i];
            if (item.SourceLabel == options.TargetLabel)
            {
                item.Target = options.Source;
                options.Target = item.Source;
                return item;
            }
        }
        return null;
    }
}
