using System;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetXmlReader2
{
    private void ReadSheetProperties(XmlTextReader reader, CellEntry entry)
    {
        int key = 1;
        TabState level = null;
        CellFormat3 format = null;
        reader.Read();
        bool hasFlagElement = false;
        bool hasItemEntry = false;
        while (true)
        {
            if (reader.NodeType == XmlNodeType.EndElement)
            {
                reader.ReadEndElement();
                break;
            }
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            if (reader.LocalName == RecordTableEnumerator.Decrypt("", key))
            {
                string value = this.ReadStringValue(reader);
                if (value != null)
                {
                    int index = EnumTextConverter2.ParseInt(value);
                    level = entry.TextRun()[index];
                    format = level.Adapter();
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.Decrypt("", key))
            {
                string value = this.ReadStringValue(reader);
                if (value == null)
                {
                    format.Locked(true);
                }
                else
                {
                    format.Locked(EnumTextConverter2.IsBooleanText(value));
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.Decrypt("", key))
            {
                hasFlagElement = true;
                format.SetFlag(true);
                string attribute = reader.GetAttribute(RecordTableEnumerator.Decrypt("", key));
                if (attribute != null)
                {
                    format.Label(attribute);
                }
                attribute = reader.GetAttribute(RecordTableEnumerator.Decrypt("", key));
                if (attribute != null)
                {
                    format.AutoSize2(attribute != RecordTableEnumerator.Decrypt("", key));
                }
                reader.Skip();
            }
            else if (reader.LocalName == RecordTableEnumerator.Decrypt("", key))
            {
                string value = this.ReadStringValue(reader);
                if (value != null && format != null)
                {
                    format.Editable2(value != RecordTableEnumerator.Decrypt("", key));
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.Decrypt("", key))
            {
                string value = this.ReadStringValue(reader);
                if (value != null && format != null)
                {
                    format.Enabled2(value != RecordTableEnumerator.Decrypt("", key));
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.Decrypt("", key))
            {
                string value = this.ReadStringValue(reader);
                if (value != null && format != null)
                {
                    format.SetRequired(value != RecordTableEnumerator.Decrypt("", key));
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.Decrypt("", key))
            {
                string value = this.ReadStringValue(reader);
                if (value != null && format != null)
                {
                    format.Editable(value != RecordTableEnumerator.Decrypt("", key));
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.Decrypt("", key))
            {
                string value = this.ReadStringValue(reader);
                if (value != null && format != null)
                {
                    format.ReadOnly(value != RecordTableEnumerator.Decrypt("", key));
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.Decrypt("", key))
            {
                string value = this.ReadStringValue(reader);
                if (value != null && format != null)
                {
                    format.ReadOnly2(value != RecordTableEnumerator.Decrypt("", key));
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.Decrypt("", key))
            {
                reader.WhitespaceHandling = WhitespaceHandling.All;
                string value = this.ReadStringValue(reader);
                if (value != null && format != null)
                {
                    format.Border(EnumTextConverter2.ParseFlag(value));
                }
                reader.WhitespaceHandling = WhitespaceHandling.Significant;
            }
            else if (reader.LocalName == RecordTableEnumerator.Decrypt("", key))
            {
                hasItemEntry = true;
                FormulaWriter writer = this.ReadItemEntry(reader);
                if (format != null)
                {
                    writer.WriteSegments(format, this.workbookContext);
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.Decrypt("", key))
            {
                FormulaWriter shapes = this.ReadShapeCollection(reader);
                if (shapes != null && format != null)
                {
                    shapes.WriteSegments(format, this.workbookContext);
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.Decrypt("", key))
            {
                string value = this.ReadStringValue(reader);
                if (value != null)
                {
                    format.SetKindInternal(EnumTextConverter2.LookupTokenKind(value));
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.Decrypt("", key) && !reader.IsEmptyElement)
            {
                this.ReadSectionBody(reader, format.GetTransition());
            }
            else if (reader.LocalName == RecordTableEnumerator.Decrypt("", key) && entry != null)
            {
                ChartAnchorRecord anchor = this.ReadOptionalRecord(reader);
                if (anchor != null)
                {
                    anchor.ApplyPosition(this.relationships, format);
                }
            }
            else
            {
                reader.Skip();
            }
        }

        if (format == null)
        {
            this.ThrowInvalid(RecordTableEnumerator.Decrypt("", key));
            return;
        }
        if (!hasFlagElement && hasItemEntry)
        {
            format.SetFlag(true);
        }
    }

    private void ReadCellRecord(XmlTextReader reader, CellEntry entry)
    {
        int key = 8;
        TabState level = new TabState(entry, 0);
        string version = null;
        reader.Read();
        while (true)
        {
            if (reader.NodeType == XmlNodeType.EndElement)
            {
                reader.ReadEndElement();
                break;
            }
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            if (reader.LocalName == RecordTableEnumerator.Decrypt("", key))
            {
                version = this.ReadStringValue(reader);
            }
            else if (reader.LocalName == RecordTableEnumerator.Decrypt("", key))
            {
                string start = this.ReadStringValue(reader);
                if (start != null)
                {
                    level.SelectItem(EnumTextConverter2.ParseInt(start));
                }
                this.isDirty = true;
            }
            else if (reader.LocalName == RecordTableEnumerator.Decrypt("", key))
            {
                string value = this.ReadStringValue(reader);
                ShapeColorFormat color = level.Anchor();
                color.IsDirty(value != RecordTableEnumerator.Decrypt("", key));
            }
            else if (reader.LocalName == RecordTableEnumerator.Decrypt("", key) && !reader.IsEmptyElement)
            {
                this.ReadSectionBody(reader, level.Observers());
            }
            else if (reader.LocalName == RecordTableEnumerator.Decrypt("", key) && !reader.IsEmptyElement)
            {
                level.SetEnabled(this.ReadFontProperties(reader, level.Appearance()));
                if (level.Appearance().Kind == FontWeight.Default)
                {
                    level.Appearance().Kind = entry.FormatProperties().Kind;
                }
            }
            else
            {
                reader.Skip();
            }
        }

        if (version == null)
        {
            this.ThrowInvalid(RecordTableEnumerator.Decrypt("", key));
        }
        int number = EnumTextConverter2.ParseInt(version);
        if (!this.isDirty)
        {
            level.SelectItem(entry.IndentLevel);
        }
        level.Version = number;
        entry.TextRun().InsertSorted(level);
    }

    private bool ReadFontProperties(XmlTextReader reader, ShapeStyle7 style)
    {
        int key = 19;
        reader.Read();
        while (true)
        {
            if (reader.NodeType == XmlNodeType.EndElement)
            {
                reader.ReadEndElement();
                return style.Shadow.HasFill;
            }
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            if (reader.LocalName == RecordTableEnumerator.Decrypt("", key))
            {
                string kind = this.ReadStringValue(reader);
                if (kind != null)
                {
                    style.Kind = EnumTextConverter2.ParseTokenKind(kind);
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.Decrypt("", key))
            {
                string size = this.ReadStringValue(reader);
                if (size != null)
                {
                    style.FontSize = EnumTextConverter2.ParseInt(size);
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.Decrypt("", key) && !reader.IsEmptyElement)
            {
                this.ReadSectionBody(reader, style.Shadow);
            }
            else
            {
                reader.Skip();
            }
        }
    }

    private void ReadTextElement(XmlTextReader reader, CellEntry entry)
    {
        int key = 19;
        reader.Read();
        while (true)
        {
            if (reader.NodeType == XmlNodeType.EndElement)
            {
                reader.ReadEndElement();
                return;
            }
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element || reader.IsEmptyElement)
            {
                reader.Skip();
                continue;
            }
            if (reader.LocalName == RecordTableEnumerator.Decrypt("", key))
            {
                entry.VerticalAlign = EnumTextConverter2.ParseInt(reader.ReadElementString());
            }
            else if (reader.LocalName == RecordTableEnumerator.Decrypt("", key))
            {
                reader.Read();
                while (true)
                {
                    if (reader.NodeType == XmlNodeType.EndElement)
                    {
                        reader.ReadEndElement();
                        break;
                    }
                    reader.MoveToContent();
                    if (reader.NodeType == XmlNodeType.Element
                        && reader.LocalName == RecordTableEnumerator.Decrypt("", key)
                        && !reader.IsEmptyElement)
                    {
                        string text = reader.ReadElementString();
                        try
                        {
                            if (text.ToUpper().IndexOf(RecordTableEnumerator.Decrypt("", key)) == -1)
                            {
                                entry.ParseCellInput(RecordTableEnumerator.Decrypt("", key) + text);
                            }
                            else
                            {
                                entry.ParseCellInput(RecordTableEnumerator.Decrypt("", key));
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                    else if (reader.NodeType == XmlNodeType.Element
                        && reader.LocalName == RecordTableEnumerator.Decrypt("", key)
                        && !reader.IsEmptyElement)
                    {
                        this.ReadTextElement2(reader, entry);
                    }
                    else
                    {
                        reader.Skip();
                    }
                }
            }
            else
            {
                reader.Skip();
            }
        }
    }
}
