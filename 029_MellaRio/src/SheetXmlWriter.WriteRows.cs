using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlWriter
{
    private void WriteRows(XmlTextWriter writer, CellEntryList entries)
    {
        for (int index = 0; index < entries.Count; index++)
        {
            SpreadsheetShape shape = entries[index];
            writer.WriteStartElement(RecordTableEnumerator.b("", 11), null);
            if (!shape.IsActive())
            {
                writer.WriteElementString(RecordTableEnumerator.b("", 11), shape.Caption());
            }
            WriteExtensionLink(writer, shape.GetConnector());
            string styleText = EnumTextConverter2.DescribeStyle(shape.Style());
            WriteWrappedValueElement(writer, RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11), styleText);

            DataType2 style = shape.Style();
            if (style == DataType2.Polynomial)
            {
                WriteWrappedValueElement(writer, RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11), EnumTextConverter2.ToInvariantString(shape.Level()));
            }
            if (style == DataType2.MovingAverage)
            {
                WriteWrappedValueElement(writer, RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11), EnumTextConverter2.ToInvariantString(shape.Depth()));
            }
            if (style != DataType2.MovingAverage)
            {
                if (shape.Spacing() != 0d)
                {
                    WriteWrappedValueElement(writer, RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11), EnumTextConverter2.ToInvariantString(shape.Spacing()));
                }
                if (shape.Ratio() != 0d)
                {
                    WriteWrappedValueElement(writer, RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11), EnumTextConverter2.ToInvariantString(shape.Ratio()));
                }
                if (style != DataType2.Logarithmic && style != DataType2.Power && shape.Offset() != 0d)
                {
                    WriteWrappedValueElement(writer, RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11), EnumTextConverter2.ToInvariantString(shape.Offset()));
                }
                if (shape.IsDrawn())
                {
                    WriteWrappedValueElement(writer, RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11));
                }
                if (shape.IsVisible())
                {
                    WriteWrappedValueElement(writer, RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11));
                }
            }

            CellFormat3 format = shape.CurrentShapeData();
            if (format != null)
            {
                writer.WriteStartElement(RecordTableEnumerator.b("", 11), null);
                if (!format.GetIsHorizontalAuto() || format.GetIsDirty())
                {
                    WriteSegments(writer, format, 2);
                }
                if (format.Text() != null && format.Text().Length > 0)
                {
                    WriteCellFormula(writer, format);
                }
                else if (format.RootNode() != null || format.Index2() != 0)
                {
                    FontInfo2 font = format.ResolveDisplay();
                    if (font == null && format.Index2() != 0)
                    {
                        font = format.BuildDisplay();
                    }
                    WriteCellValue(writer, font, false, format.Index2(), format);
                }
                if (format.HasFlagSet())
                {
                    writer.WriteStartElement(RecordTableEnumerator.b("", 11), null);
                    string altText = ResolveAltText(format);
                    writer.WriteAttributeString(RecordTableEnumerator.b("", 11), altText);
                    if (format.AutoSize2())
                    {
                        writer.WriteAttributeString(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11));
                    }
                    writer.WriteEndElement();
                }
                bool written = WriteExtensionLink(writer, format.GetTransition());
                if (!written && format.Index2() != 0)
                {
                    writer.WriteElementString(RecordTableEnumerator.b("", 11), null);
                }
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
    }

    private void WriteRow(XmlTextWriter writer, BinaryPart part)
    {
        if (part.PeekItems() == null)
        {
            return;
        }
        int count = part.Items.Count;
        if (count == 0)
        {
            return;
        }
        for (int index = 0; index < count; index++)
        {
            CellRef item = part.Items.GetAt(index);
            // SheetContext.GetRowCursor (the cursor the legend entry index is set on) is held nowhere; this chart writer is the .xlsb save's, on no job path
#if MELLARIO_UNSETTLED_CHART_ROW_CURSOR
            chartModel.GetRowCursor().SetRow(index);
#endif
            bool sameItem = IsSameRankedItem(part.ResolveDisplay(), item.FindCurrent());
            if (!item.Finished && sameItem)
            {
                continue;
            }
            writer.WriteStartElement(RecordTableEnumerator.b("", 4), null);
            int level = item.Level;
            if (cellIndex != null)
            {
                object mapped = cellIndex[level];
                if (mapped != null)
                {
                    level = (int)mapped;
                }
            }
            WriteValueElement(writer, RecordTableEnumerator.b("", 4), EnumTextConverter2.ToInvariantString(level));
            if (item.Finished)
            {
                WriteValueElement(writer, RecordTableEnumerator.b("", 4), RecordTableEnumerator.b("", 4));
            }
            else if (!sameItem)
            {
                WriteCellValue(writer, item.FindCurrent(), false, 0, null);
            }
            writer.WriteEndElement();
        }
    }

    private void WriteCell(XmlTextWriter writer, CellEntry cell)
    {
        string text = cell.CellTextValue;
        if (text == null || text.Length == 0)
        {
            return;
        }
        writer.WriteStartElement(RecordTableEnumerator.b("", 10), null);
        if (text[0] == '=')
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", 10), null);
            writer.WriteStartElement(RecordTableEnumerator.b("", 10), null);
            writer.WriteString(text.Substring(1));
            writer.WriteEndElement();
            if (cell.cellText != null)
            {
                writer.WriteStartElement(RecordTableEnumerator.b("", 10), null);
                writer.WriteStartElement(RecordTableEnumerator.b("", 10), null);
                writer.WriteAttributeString(RecordTableEnumerator.b("", 10), RecordTableEnumerator.b("", 10));
                writer.WriteEndElement();
                writer.WriteStartElement(RecordTableEnumerator.b("", 10), null);
                writer.WriteAttributeString(RecordTableEnumerator.b("", 10), RecordTableEnumerator.b("", 10));
                writer.WriteStartElement(RecordTableEnumerator.b("", 10), null);
                writer.WriteString(cell.cellText);
                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
        else
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", 10), null);
            writer.WriteString(CellTokenMapper.EncodeName(text));
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    private void WriteStringValue(XmlTextWriter writer, string value)
    {
        value = CellTokenMapper.EncodeName(value);
        writer.WriteStartElement(RecordTableEnumerator.b("", 12), null);
        writer.WriteStartElement(RecordTableEnumerator.b("", 12), null);
        writer.WriteString(value);
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    private void WriteStringArray(XmlTextWriter writer, string name, string[] values)
    {
        name = CellTokenMapper.EncodeName(name);
        writer.WriteStartElement(RecordTableEnumerator.b("", 3), null);
        writer.WriteStartElement(RecordTableEnumerator.b("", 3), null);
        writer.WriteString(name);
        writer.WriteEndElement();
        if (values != null && values.Length != 0)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", 3), null);
            writer.WriteStartElement(RecordTableEnumerator.b("", 3), null);
            writer.WriteAttributeString(RecordTableEnumerator.b("", 3), EnumTextConverter2.ToInvariantString(values.Length));
            writer.WriteEndElement();
            for (int index = 0; index < values.Length; index++)
            {
                writer.WriteStartElement(RecordTableEnumerator.b("", 3), null);
                writer.WriteAttributeString(RecordTableEnumerator.b("", 3), EnumTextConverter2.ToInvariantString(index));
                writer.WriteElementString(RecordTableEnumerator.b("", 3), values[index]);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    private void WriteOrientation(XmlTextWriter writer, ItemKind kind, bool skipRotation, int rotation)
    {
        writer.WriteStartElement(RecordTableEnumerator.b("", 10), null);
        if (!skipRotation)
        {
            if (rotation != 255)
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 10), EnumTextConverter2.ToInvariantString(rotation * -60000));
            }
            else
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 10), RecordTableEnumerator.b("", 10));
            }
        }
        if (kind != ItemKind.None)
        {
            string kindName = EnumTextConverter2.FormatTokenKind(kind);
            writer.WriteAttributeString(RecordTableEnumerator.b("", 10), kindName);
        }
        writer.WriteEndElement();
    }

    private static void WriteTypedAttribute(XmlTextWriter writer, ItemKind kind, LockMode mode)
    {
        writer.WriteStartElement(RecordTableEnumerator.b("", 2), null);
        if (kind != ItemKind.Standard)
        {
            string kindCode = EnumTextConverter2.FormatTokenSymbol(kind);
            writer.WriteAttributeString(RecordTableEnumerator.b("", 2), kindCode);
        }
        if (mode == LockMode.Locked)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 2), RecordTableEnumerator.b("", 2));
        }
        writer.WriteElementString(RecordTableEnumerator.b("", 2), null);
        writer.WriteEndElement();
    }

    private void WriteFormula(XmlTextWriter writer, TextBlock2 block)
    {
        string exported = block.ExportText();
        if (exported == null && block.GetText() == null)
        {
            return;
        }
        writer.WriteStartElement(RecordTableEnumerator.b("", 12), null);
        if (exported == null)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", 12), null);
            WriteOrientation(writer, block.GetTrailingStyle(), false, block.GetRotation());
            writer.WriteElementString(RecordTableEnumerator.b("", 12), null);
            SourceEntry source = SourceEntry.FromReader(block, styleSheet);
            WriteRichText(writer, source);
            writer.WriteEndElement();
        }
        else
        {
            WriteStringValue(writer, exported);
        }
        writer.WriteEndElement();
    }
}
