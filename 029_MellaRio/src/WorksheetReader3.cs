using System;
using System.Collections;
using System.Drawing;
using System.Globalization;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal class WorksheetReader3
{
    private RecordIndex m_book;

    private string _sPrefix;

    private WorkbookContext m_wbook;

    private ArrayList m_fonts;

    private ArrayList m_fills;

    private ArrayList m_borders;

    private ArrayList m_arrStyleXFs;

    private ArrayList m_arrCellXFs;

    private ArrayList m_styles;

    internal WorksheetReader3(RecordIndex book)
    {
        m_book = book;
        m_wbook = m_book.Context.Sheets();
    }

    internal void ReadSheetViews(XmlTextReader reader)
    {
        ReadRootElement(reader);
        if (reader.IsEmptyElement)
        {
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == RecordTableEnumerator.b("", 19))
            {
                ReadColors(reader);
            }
            else
            {
                reader.Skip();
            }
        }
    }

    internal void ReadWorksheet(XmlTextReader reader)
    {
        ReadRootElement(reader);
        if (reader.IsEmptyElement)
        {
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
            string name = reader.LocalName;
            if (name == RecordTableEnumerator.b("", 8))
            {
                ReadNumberFormats(reader);
            }
            else if (name == RecordTableEnumerator.b("", 8))
            {
                ReadFonts(reader);
            }
            else if (name == RecordTableEnumerator.b("", 8))
            {
                ReadFills(reader);
            }
            else if (name == RecordTableEnumerator.b("", 8))
            {
                ReadBorders(reader);
            }
            else if (name == RecordTableEnumerator.b("", 8))
            {
                ReadCellStyleXfs(reader);
            }
            else if (name == RecordTableEnumerator.b("", 8))
            {
                ReadCellXfs(reader);
            }
            else if (name == RecordTableEnumerator.b("", 8))
            {
                ReadCellStyles(reader);
            }
            else if (name == RecordTableEnumerator.b("", 8))
            {
                ReadDxfs(reader);
            }
            else if (name == RecordTableEnumerator.b("", 8))
            {
                ReadTableStyles(reader);
            }
            else if (name == RecordTableEnumerator.b("", 8))
            {
                ReadExtensions(reader);
            }
            else
            {
                reader.Skip();
            }
        }
        BuildFormats();
        UpdateColumnWidths();
    }

    private void ReadExtensions(XmlTextReader reader)
    {
        m_book.Context.adae.Context.SetValue(ContentKind.ExtensionList, reader.ReadOuterXml());
    }

    private void ReadTableStyles(XmlTextReader reader)
    {
        ObjectNameCollection tableStyles = m_wbook.TableStyles();
        tableStyles.SetText(reader.GetAttribute(RecordTableEnumerator.b("", 8)));
        tableStyles.SetBaseName(reader.GetAttribute(RecordTableEnumerator.b("", 8)));
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == RecordTableEnumerator.b("", 8))
            {
                ReadTableStyle(reader);
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    private void ReadTableStyle(XmlTextReader reader)
    {
        NamedStyle style = null;
        string name = null;
        string pivot = null;
        string table = null;
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                if (reader.LocalName == RecordTableEnumerator.b("", 3))
                {
                    name = reader.Value;
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 3))
                {
                    pivot = reader.Value;
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 3))
                {
                    table = reader.Value;
                }
            }
            reader.MoveToElement();
        }
        if (name != null)
        {
            int index = m_wbook.TableStyles().AddEntryPlain(name);
            style = m_wbook.TableStyles().Item(index);
            if (pivot != null)
            {
                style.SetIsEnabled(pivot == RecordTableEnumerator.b("", 3));
            }
            if (table != null)
            {
                style.SetIsLocked(table == RecordTableEnumerator.b("", 3));
            }
        }
        if (name == null || reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        style.SetEntries(new EntryList6(style));
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == RecordTableEnumerator.b("", 3))
            {
                ReadTableStyleElement(reader, style);
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    private void ReadTableStyleElement(XmlTextReader reader, NamedStyle style)
    {
        string type = null;
        string size = null;
        string formatId = null;
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                if (reader.LocalName == RecordTableEnumerator.b("", 5))
                {
                    type = reader.Value;
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 5))
                {
                    size = reader.Value;
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 5))
                {
                    formatId = reader.Value;
                }
            }
            reader.MoveToElement();
        }
        if (type != null)
        {
            try
            {
                CommentKind kind = EnumTextConverter2.ParseCode2(type);
                if (style.IsEnabled() || !style.IsLocked())
                {
                    if (kind == CommentKind.FirstRowStripe)
                    {
                        kind = CommentKind.PivotFirstRowStripe;
                    }
                    else if (kind == CommentKind.FirstColumnStripe)
                    {
                        kind = CommentKind.PivotFirstColumnStripe;
                    }
                }
                CellReference2 entry = new CellReference2(style.Entries(), kind);
                if (formatId != null)
                {
                    entry.Index = EnumTextConverter2.ParseInt(formatId);
                }
                if (size != null)
                {
                    entry.valueIndex = EnumTextConverter2.ParseInt(size);
                }
                style.Entries().AddEntry(entry);
            }
            catch
            {
            }
        }
        reader.Skip();
    }

    private void UpdateColumnWidths()
    {
        WorkbookContext context = m_book.Context.Sheets();
        context.MeasureStandardFont();
        int width = ((context.MaxDigitWidth() * 8 + context.CellPadding()) / 8 + 1) * 8;
        double ratio = (double)(width - context.CellPadding()) / (double)context.MaxDigitWidth();
        for (int i = 0; i < context.Count; i++)
        {
            Allocator rows = context.GetWorksheet(i).Context();
            rows.MarkZoomChanged(ratio);
        }
    }

    private string[] GetStyleNames()
    {
        CellFormatRecords records = m_wbook.StyleRecords();
        ArrayList names = new ArrayList();
        for (int i = 0; i < records.Count; i++)
        {
            CellFormat7 record = records.GetRecord(i);
            if (record.GetText() != null)
            {
                names.Add(record.GetText());
            }
        }
        string[] result = new string[names.Count];
        for (int i = 0; i < result.Length; i++)
        {
            result[i] = (string)names[i];
        }
        return result;
    }

    private void BuildFormats()
    {
        CreateFonts();
        CellFormatRecords records = m_wbook.StyleRecords();
        string[] styleNames = GetStyleNames();
        int styleCount = m_styles != null ? m_styles.Count : 0;
        int styleXfCount = m_arrStyleXFs != null ? m_arrStyleXFs.Count : 0;
        for (int i = 0; i < styleCount; i++)
        {
            IndexRange cellStyle = (IndexRange)m_styles[i];
            if (cellStyle.FirstIndex < styleXfCount)
            {
                RangeFormat styleXf = (RangeFormat)m_arrStyleXFs[cellStyle.FirstIndex];
                styleXf.DataBar = cellStyle;
            }
        }
        Hashtable xfIndexes = new Hashtable(styleXfCount);
        for (int i = 0; i < styleXfCount; i++)
        {
            RangeFormat xf = (RangeFormat)m_arrStyleXFs[i];
            CellFormat7 format = new CellFormat7(m_wbook);
            ApplyXf(xf, format, false);
            format.SetMerged(false);
            format.SheetIndex(-1);
            string name = null;
            if (i == 0)
            {
                name = RecordTableEnumerator.b("", 3);
            }
            else if (xf.DataBar != null)
            {
                name = xf.DataBar.Label;
                if (name.Equals(RecordTableEnumerator.b("", 3)))
                {
                    name = RecordTableEnumerator.b("", 3);
                }
            }
            if (name == null)
            {
                xfIndexes[i] = m_wbook.AddFormat(format);
                continue;
            }
            format.SetText(name);
            if (name.Equals(RecordTableEnumerator.b("", 3)))
            {
                records.SetRecordAt(0, format);
                xfIndexes[i] = 0;
                if (!format.HasBottomBorder())
                {
                    format.Rules().CopyFrom((FontInfo2)m_wbook.Fonts()[0]);
                    format.HasBottomBorder(true);
                }
                continue;
            }
            bool isKnown = false;
            for (int j = 0; j < styleNames.Length; j++)
            {
                if (name == styleNames[j])
                {
                    isKnown = true;
                    break;
                }
            }
            if (isKnown)
            {
                xfIndexes[i] = m_wbook.StyleRecords().FindOrAppendReference(format);
            }
            else
            {
                xfIndexes[i] = m_wbook.StyleRecords().AppendDetached(format);
                m_wbook.Formats().Register(format);
            }
        }
        if (styleCount == 0)
        {
            CellFormat7 normal = new CellFormat7(m_wbook);
            normal.SetMerged(true);
            normal.SheetIndex(0);
            records.SetRecordAt(15, normal);
        }
        m_book.Sheets = new Hashtable(m_arrCellXFs.Count);
        m_book.Names = new Hashtable(m_arrCellXFs.Count);
        int firstIndex = -1;
        for (int i = 0; i < m_arrCellXFs.Count; i++)
        {
            RangeFormat xf = (RangeFormat)m_arrCellXFs[i];
            int parentIndex = 0;
            if (xf.RuleType > 0)
            {
                parentIndex = (int)xfIndexes[xf.RuleType];
            }
            CellFormat7 format = new CellFormat7(m_wbook);
            format.SetMerged(true);
            format.SheetIndex(parentIndex);
            ApplyXf(xf, format, true);
            if (i == 0 && styleXfCount > 0 && styleCount > 0)
            {
                firstIndex = 0;
                records.SetRecordAt(15, format);
                format.SheetIndex(0);
                m_book.Sheets.Add(0, 15);
                continue;
            }
            int index = records.Append(format);
            m_book.Sheets.Add(i, index);
            if (firstIndex != -1 && xf.MatchesFormat((RangeFormat)m_arrCellXFs[firstIndex]))
            {
                m_book.Names.Add(i, true);
            }
        }
    }

    private CellFormat7 ApplyXf(RangeFormat xf, CellFormat7 format, bool isCellXf)
    {
        if (xf.EndRow != -1)
        {
            CellStyle8 font = (CellStyle8)m_fonts[xf.EndRow];
            format.Rules().CopyFrom((FontInfo2)m_wbook.Fonts()[font.Index]);
        }
        if (xf.StartRow != -1 && (xf.StopIfTrue || isCellXf))
        {
            DefinedNameRecord3 numberFormat = m_wbook.GetNumberFormat(xf.StartRow);
            if (numberFormat != null)
            {
                format.SetTagChecked(xf.StartRow, numberFormat.Name(), numberFormat.IsHidden);
            }
            else
            {
                format.SetTagChecked(xf.StartRow, "", false);
            }
        }
        if (xf.EndColumn != -1)
        {
            ApplyBorder(xf, format);
        }
        if (xf.StartColumn != -1)
        {
            ApplyFill(xf, format);
        }
        format.Alignment(ItemKind.General);
        if (xf.Operand != null && (xf.IsText || isCellXf))
        {
            xf.Operand.WriteTo(format, false);
        }
        if (xf.SecondOperand != null)
        {
            xf.SecondOperand.Write(format);
        }
        format.HasLeftBorder(xf.IsText || xf.Operand != null);
        format.HasRightBorder(xf.IsRank);
        format.HasBottomBorder(xf.IsPercent);
        format.HasTopBorder(xf.StopIfTrue);
        format.HasDiagonal(xf.IsBottom);
        format.HasPattern(xf.IsTimePeriod || xf.SecondOperand != null);
        format.IsVisible(xf.IsAboveAverage);
        return format;
    }

    private void ApplyFill(RangeFormat xf, CellFormat7 format)
    {
        if (xf.StartColumn == -1)
        {
            return;
        }
        if (m_fills.Count <= xf.StartColumn)
        {
            return;
        }
        FormatRecord4 fill = (FormatRecord4)m_fills[xf.StartColumn];
        if (fill == null)
        {
            return;
        }
        if (fill.Range != null)
        {
            ShapeTemplate.ApplyTo(fill.Range, format);
            return;
        }
        if (fill.Style != null)
        {
            fill.Style.Write(format);
        }
    }

    private void ApplyBorder(RangeFormat xf, CellFormat7 format)
    {
        if (xf.EndColumn == -1)
        {
            return;
        }
        if (m_borders == null || m_borders.Count == 0)
        {
            return;
        }
        if (m_borders.Count > xf.EndColumn)
        {
            CellStyleSet border = (CellStyleSet)m_borders[xf.EndColumn];
            border.Serialize(format);
        }
    }

    private void CreateFonts()
    {
        for (int i = 0; i < m_fonts.Count; i++)
        {
            CellStyle8 font = (CellStyle8)m_fonts[i];
            CreateFont(m_wbook, font, i == 0);
        }
    }

    private static FontInfo2 CreateFont(WorkbookContext context, CellStyle8 styleFont, bool isDefault)
    {
        FontInfo2 font = new FontInfo2(context, null, false);
        styleFont.ExportTo(font);
        if (isDefault)
        {
            font.Index(0);
            styleFont.Index = 0;
            context.Fonts()[0] = font;
            return font;
        }
        if (context.Fonts().Count <= 3)
        {
            font.Index(context.Fonts().Count);
        }
        else
        {
            font.Index(context.Fonts().Count + 1);
        }
        styleFont.Index = context.Fonts().Count;
        context.Fonts().Add(font);
        return font;
    }

    private void ReadIndexedColors(XmlTextReader reader)
    {
        if (reader.IsEmptyElement)
        {
            throw new CriteriaException(StatusCode.InvalidFormat, RecordTableEnumerator.b("", 1));
        }
        reader.Read();
        int index = 0;
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == RecordTableEnumerator.b("", 1))
            {
                if (index >= 8)
                {
                    string value = reader.GetAttribute(RecordTableEnumerator.b("", 1), "");
                    if (value != null)
                    {
                        int argb = int.Parse(value, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                        m_book.Context.SetPaletteColor(Color.FromArgb(argb), index - 8);
                    }
                }
                index++;
                reader.Skip();
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    private void ReadColors(XmlTextReader reader)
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
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == RecordTableEnumerator.b("", 0) && !reader.IsEmptyElement)
            {
                ReadIndexedColors(reader);
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    private void ReadNumberFormats(XmlTextReader reader)
    {
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        CellTokenMapper.ReadIntAttribute(reader);
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == RecordTableEnumerator.b("", 9))
            {
                DefinedNameRecord3 numberFormat = ReadNumberFormat(reader);
                if (numberFormat.Payload() != null)
                {
                    m_wbook.NumberFormats().Add(numberFormat);
                }
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    private DefinedNameRecord3 ReadNumberFormat(XmlTextReader reader)
    {
        DefinedNameRecord3 numberFormat = new DefinedNameRecord3();
        if (reader.HasAttributes)
        {
            ushort id = 0;
            string code = null;
            while (reader.MoveToNextAttribute())
            {
                if (reader.NamespaceURI != "")
                {
                    continue;
                }
                if (reader.LocalName == RecordTableEnumerator.b("", 3))
                {
                    id = ushort.Parse(reader.Value, CultureInfo.InvariantCulture);
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 3))
                {
                    code = reader.Value;
                }
            }
            if (code != null)
            {
                numberFormat.SetName(code, id);
                numberFormat.IsHidden = FormatHelper.MatchesPattern(code);
                if (id > m_wbook.MaxNumberFormatId())
                {
                    m_wbook.SetMaxNumberFormatId(id);
                }
            }
            reader.MoveToElement();
        }
        reader.Skip();
        return numberFormat;
    }

    private void ReadCellStyles(XmlTextReader reader)
    {
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        int count = CellTokenMapper.ReadIntAttribute(reader);
        m_styles = new ArrayList(count);
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == RecordTableEnumerator.b("", 13))
            {
                IndexRange cellStyle = ReadCellStyle(reader);
                m_styles.Add(cellStyle);
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    private IndexRange ReadCellStyle(XmlTextReader reader)
    {
        IndexRange cellStyle = new IndexRange();
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                if (reader.NamespaceURI != "")
                {
                    continue;
                }
                if (reader.LocalName == RecordTableEnumerator.b("", 7))
                {
                    cellStyle.Label = reader.Value;
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 7))
                {
                    cellStyle.FirstIndex = EnumTextConverter2.ParseInt(reader.Value);
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 7))
                {
                    cellStyle.LastIndex = EnumTextConverter2.ParseInt(reader.Value);
                }
            }
            reader.MoveToElement();
        }
        reader.Skip();
        if (cellStyle.FirstIndex < 0 || cellStyle.FirstIndex >= m_arrStyleXFs.Count)
        {
            throw new CriteriaException(StatusCode.InvalidFormat, RecordTableEnumerator.b("", 7));
        }
        return cellStyle;
    }

    private void ReadCellXfs(XmlTextReader reader)
    {
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        int count = CellTokenMapper.ReadIntAttribute(reader);
        m_arrCellXFs = new ArrayList(count);
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == RecordTableEnumerator.b("", 16))
            {
                RangeFormat xf = ReadXf(reader, false);
                xf.IsEnabled = false;
                m_arrCellXFs.Add(xf);
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    private void ReadCellStyleXfs(XmlTextReader reader)
    {
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        int count = CellTokenMapper.ReadIntAttribute(reader);
        m_arrStyleXFs = new ArrayList(count);
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == RecordTableEnumerator.b("", 11))
            {
                RangeFormat xf = ReadXf(reader, true);
                xf.IsEnabled = false;
                m_arrStyleXFs.Add(xf);
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    private RangeFormat ReadXf(XmlTextReader reader, bool isStyleXf)
    {
        RangeFormat xf = new RangeFormat();
        if (isStyleXf)
        {
            xf.StopIfTrue = true;
            xf.IsPercent = true;
            xf.IsBottom = true;
            xf.IsRank = true;
            xf.IsText = true;
            xf.IsTimePeriod = true;
        }
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                string name = reader.LocalName;
                if (name == RecordTableEnumerator.b("", 12))
                {
                    xf.StartRow = EnumTextConverter2.ParseInt(reader.Value);
                }
                else if (name == RecordTableEnumerator.b("", 12))
                {
                    xf.EndRow = EnumTextConverter2.ParseInt(reader.Value);
                }
                else if (name == RecordTableEnumerator.b("", 12))
                {
                    xf.StartColumn = EnumTextConverter2.ParseInt(reader.Value);
                }
                else if (name == RecordTableEnumerator.b("", 12))
                {
                    xf.EndColumn = EnumTextConverter2.ParseInt(reader.Value);
                }
                else if (name == RecordTableEnumerator.b("", 12))
                {
                    xf.RuleType = EnumTextConverter2.ParseInt(reader.Value);
                }
                else if (name == RecordTableEnumerator.b("", 12))
                {
                    xf.StopIfTrue = EnumTextConverter2.IsBooleanText(reader.Value);
                }
                else if (name == RecordTableEnumerator.b("", 12))
                {
                    xf.IsPercent = EnumTextConverter2.IsBooleanText(reader.Value);
                }
                else if (name == RecordTableEnumerator.b("", 12))
                {
                    xf.IsBottom = EnumTextConverter2.IsBooleanText(reader.Value);
                }
                else if (name == RecordTableEnumerator.b("", 12))
                {
                    xf.IsRank = EnumTextConverter2.IsBooleanText(reader.Value);
                }
                else if (name == RecordTableEnumerator.b("", 12))
                {
                    xf.IsText = EnumTextConverter2.IsBooleanText(reader.Value);
                }
                else if (name == RecordTableEnumerator.b("", 12))
                {
                    xf.IsTimePeriod = EnumTextConverter2.IsBooleanText(reader.Value);
                }
                else if (name == RecordTableEnumerator.b("", 12))
                {
                    xf.IsAboveAverage = EnumTextConverter2.IsBooleanText(reader.Value);
                }
            }
            reader.MoveToElement();
        }
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return xf;
        }
        reader.Read();
        while (XmlHelper.AdvanceToElement(reader))
        {
            string name = reader.LocalName;
            if (name == RecordTableEnumerator.b("", 12))
            {
                xf.Operand = ReadAlignment(reader);
            }
            else if (name == RecordTableEnumerator.b("", 12))
            {
                xf.SecondOperand = ReadProtection(reader);
            }
            else
            {
                reader.Skip();
            }
        }
        return xf;
    }

    private ChannelState ReadAlignment(XmlTextReader reader)
    {
        if (!reader.HasAttributes)
        {
            reader.Skip();
            return null;
        }
        ChannelState alignment = new ChannelState();
        while (reader.MoveToNextAttribute())
        {
            if (reader.NamespaceURI != "")
            {
                continue;
            }
            string name = reader.LocalName;
            if (name == RecordTableEnumerator.b("", 15))
            {
                alignment.Label = reader.Value;
            }
            else if (name == RecordTableEnumerator.b("", 15))
            {
                alignment.Tag = reader.Value;
            }
            else if (name == RecordTableEnumerator.b("", 15))
            {
                alignment.Level = EnumTextConverter2.ParseInt(reader.Value);
                if (alignment.Level != 255 && (alignment.Level < 0 || alignment.Level > 180))
                {
                    throw new CriteriaException(StatusCode.InvalidFormat, RecordTableEnumerator.b("", 15));
                }
            }
            else if (name == RecordTableEnumerator.b("", 15))
            {
                if (reader.Value == RecordTableEnumerator.b("", 15) || reader.Value.ToLower() == RecordTableEnumerator.b("", 15))
                {
                    alignment.Underline = true;
                }
            }
            else if (name == RecordTableEnumerator.b("", 15))
            {
                alignment.IndentLevel = EnumTextConverter2.ParseInt(reader.Value);
            }
            else if (name == RecordTableEnumerator.b("", 15))
            {
                if (reader.Value == RecordTableEnumerator.b("", 15))
                {
                    alignment.Shrink = true;
                }
            }
            else if (name == RecordTableEnumerator.b("", 15))
            {
                alignment.Anchor = EnumTextConverter2.ParseAlignmentModeLenient(reader.Value);
            }
        }
        reader.MoveToElement();
        reader.Skip();
        return alignment;
    }

    private ToggleState2 ReadProtection(XmlTextReader reader)
    {
        if (!reader.HasAttributes)
        {
            reader.Skip();
            return null;
        }
        ToggleState2 protection = new ToggleState2();
        while (reader.MoveToNextAttribute())
        {
            if (reader.NamespaceURI != "")
            {
                continue;
            }
            if (reader.LocalName == RecordTableEnumerator.b("", 13))
            {
                protection.Locked = !(reader.Value == RecordTableEnumerator.b("", 13));
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 13))
            {
                protection.Enabled = !(reader.Value == RecordTableEnumerator.b("", 13));
            }
        }
        reader.MoveToElement();
        reader.Skip();
        return protection;
    }

    private void ReadBorders(XmlTextReader reader)
    {
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        int count = CellTokenMapper.ReadIntAttribute(reader);
        m_borders = new ArrayList(count);
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == RecordTableEnumerator.b("", 4))
            {
                CellStyleSet border;
                if (reader.IsEmptyElement)
                {
                    border = new CellStyleSet();
                    reader.Skip();
                }
                else
                {
                    border = ReadBorder(reader, false);
                }
                m_borders.Add(border);
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    private CellStyleSet ReadBorder(XmlTextReader reader, bool isDifferential)
    {
        CellStyleSet border = new CellStyleSet();
        string custom = reader.GetAttribute(RecordTableEnumerator.b("", 14));
        string primary = reader.GetAttribute(RecordTableEnumerator.b("", 14));
        border.IsCustom = custom == RecordTableEnumerator.b("", 14);
        border.IsPrimary = primary == RecordTableEnumerator.b("", 14);
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return null;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType == XmlNodeType.Element)
            {
                ReadBorderLine(reader, border, isDifferential);
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
        return border;
    }

    private void ReadBorderLine(XmlTextReader reader, CellStyleSet border, bool isDifferential)
    {
        TextStyle2 line = new TextStyle2();
        string name = reader.LocalName;
        if (name == RecordTableEnumerator.b("", 6))
        {
            border.TopBorder = line;
        }
        else if (name == RecordTableEnumerator.b("", 6))
        {
            border.BottomBorder = line;
        }
        else if (name == RecordTableEnumerator.b("", 6))
        {
            border.LeftBorder = line;
        }
        else if (name == RecordTableEnumerator.b("", 6))
        {
            border.RightBorder = line;
        }
        else if (name == RecordTableEnumerator.b("", 6))
        {
            border.Pattern = line;
        }
        else if (name == RecordTableEnumerator.b("", 6))
        {
            border.Style = line;
        }
        else if (name == RecordTableEnumerator.b("", 6))
        {
            border.Extension = line;
        }
        else
        {
            reader.Skip();
            return;
        }
        string style = reader.GetAttribute(RecordTableEnumerator.b("", 6), "");
        if (style != null)
        {
            line.FontName = style;
        }
        else if (isDifferential)
        {
            line.FontName = RecordTableEnumerator.b("", 6);
        }
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == RecordTableEnumerator.b("", 6))
            {
                line.Formatting = ReadGradientStop(reader, m_book);
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    private void ReadFills(XmlTextReader reader)
    {
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        int count = CellTokenMapper.ReadIntAttribute(reader);
        m_fills = new ArrayList(count);
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == RecordTableEnumerator.b("", 3) && !reader.IsEmptyElement)
            {
                FormatRecord4 fill = ReadFill(reader);
                m_fills.Add(fill);
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    private FormatRecord4 ReadFill(XmlTextReader reader)
    {
        FormatRecord4 fill = new FormatRecord4();
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 19))
            {
                fill.Style = ReadPatternFill(reader);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 19))
            {
                fill.Range = ReadGradientFill(reader);
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
        if (fill.Style != null || fill.Range != null)
        {
            return fill;
        }
        return null;
    }

    private ShapeTemplate ReadGradientFill(XmlTextReader reader)
    {
        ShapeTemplate gradient = new ShapeTemplate();
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                if (reader.NamespaceURI != "")
                {
                    continue;
                }
                string name = reader.LocalName;
                if (name == RecordTableEnumerator.b("", 6))
                {
                    gradient.SkewY = EnumTextConverter2.ParseDouble(reader.Value);
                }
                else if (name == RecordTableEnumerator.b("", 6))
                {
                    gradient.Angle = EnumTextConverter2.ParseInt(reader.Value);
                }
                else if (name == RecordTableEnumerator.b("", 6))
                {
                    gradient.ScaleX = EnumTextConverter2.ParseDouble(reader.Value);
                }
                else if (name == RecordTableEnumerator.b("", 6))
                {
                    gradient.ScaleY = EnumTextConverter2.ParseDouble(reader.Value);
                }
                else if (name == RecordTableEnumerator.b("", 6))
                {
                    gradient.SkewX = EnumTextConverter2.ParseDouble(reader.Value);
                }
                else if (name == RecordTableEnumerator.b("", 6))
                {
                    gradient.Pattern = reader.Value;
                }
            }
            reader.MoveToElement();
        }
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return gradient;
        }
        ArrayList positions = new ArrayList(4);
        ArrayList colors = new ArrayList(4);
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == RecordTableEnumerator.b("", 6) && !reader.IsEmptyElement)
            {
                double position = 0d;
                string value = reader.GetAttribute(RecordTableEnumerator.b("", 6));
                if (value != null)
                {
                    position = EnumTextConverter2.ParseDouble(value);
                }
                reader.Read();
                while (reader.NodeType != XmlNodeType.EndElement)
                {
                    reader.MoveToContent();
                    if (reader.NodeType == XmlNodeType.Element && reader.LocalName == RecordTableEnumerator.b("", 6))
                    {
                        ColorValue2 color = ReadGradientStop(reader, m_book);
                        if (color.IsSystem())
                        {
                            color.SetColor(FormulaErrorKind.Rgb, Color.White.ToArgb());
                        }
                        positions.Add(position);
                        colors.Add(color);
                    }
                    else
                    {
                        reader.Skip();
                    }
                }
                reader.ReadEndElement();
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
        int count = positions.Count;
        gradient.Weights = new double[count];
        gradient.Colors = new ColorValue2[count];
        for (int i = 0; i < count; i++)
        {
            gradient.Weights[i] = (double)positions[i];
            gradient.Colors[i] = (ColorValue2)colors[i];
        }
        return gradient;
    }

    private CellEntry3 ReadPatternFill(XmlTextReader reader)
    {
        CellEntry3 pattern = new CellEntry3();
        string type = reader.GetAttribute(RecordTableEnumerator.b("", 2), "");
        if (type != null)
        {
            EnumTextConverter2.ParseFieldKind(type);
            pattern.Pattern = type;
        }
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return pattern;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 2))
            {
                pattern.ForegroundColor = ReadGradientStop(reader, m_book);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 2))
            {
                pattern.BackgroundColor = ReadGradientStop(reader, m_book);
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
        return pattern;
    }

    private void ReadFonts(XmlTextReader reader)
    {
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        int count = CellTokenMapper.ReadIntAttribute(reader);
        m_fonts = new ArrayList(count);
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == RecordTableEnumerator.b("", 11) && !reader.IsEmptyElement)
            {
                CellStyle8 font = ReadRow(reader, m_book, RecordTableEnumerator.b("", 11));
                m_fonts.Add(font);
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    internal static CellStyle8 ReadRow(XmlTextReader reader, RecordIndex index, string nameElement)
    {
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return null;
        }
        // WorkbookContext.EnsureInitialized is held nowhere (no twin reader of styles calls a set-up before reading a font or colour); .xlsx load path (styles)
#if MELLARIO_UNSETTLED_STYLES_ENSUREINITIALIZED
        index.Context.Sheets().EnsureInitialized();
#endif
        reader.Read();
        CellStyle8 font = new CellStyle8();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            string name = reader.LocalName;
            if (name == RecordTableEnumerator.b("", 14))
            {
                string size = reader.GetAttribute(RecordTableEnumerator.b("", 14), "");
                if (size != null)
                {
                    font.Width = EnumTextConverter2.ParseDouble(size);
                }
                reader.Skip();
            }
            else if (name == nameElement)
            {
                string fontName = reader.GetAttribute(RecordTableEnumerator.b("", 14), "");
                if (fontName != null)
                {
                    font.Value = CellTokenMapper.UnescapeName(fontName);
                }
                reader.Skip();
            }
            else if (name == RecordTableEnumerator.b("", 14))
            {
                string value = reader.GetAttribute(RecordTableEnumerator.b("", 14), "");
                if (value != null)
                {
                    font.Indentation = EnumTextConverter2.ParseInt(value);
                }
                reader.Skip();
            }
            else if (name == RecordTableEnumerator.b("", 14))
            {
                string value = reader.GetAttribute(RecordTableEnumerator.b("", 14), "");
                if (value == RecordTableEnumerator.b("", 14))
                {
                    font.Italic = false;
                }
                else
                {
                    font.Italic = true;
                }
                reader.Skip();
            }
            else if (name == RecordTableEnumerator.b("", 14))
            {
                string value = reader.GetAttribute(RecordTableEnumerator.b("", 14), "");
                if (value == RecordTableEnumerator.b("", 14))
                {
                    font.Bold = false;
                }
                else
                {
                    font.Bold = true;
                }
                reader.Skip();
            }
            else if (name == RecordTableEnumerator.b("", 14))
            {
                string value = reader.GetAttribute(RecordTableEnumerator.b("", 14), "");
                if (value != null)
                {
                    font.Font = EnumTextConverter2.ParseKindOf(value);
                }
                else
                {
                    font.Font = MellaRio.FontUnderlineType.Single;
                }
                reader.Skip();
            }
            else if (name == RecordTableEnumerator.b("", 14))
            {
                font.Border = ReadGradientStop(reader, index);
            }
            else if (name == RecordTableEnumerator.b("", 14))
            {
                string value = reader.GetAttribute(RecordTableEnumerator.b("", 14), "");
                if (value != null)
                {
                    font.Depth = Convert.ToInt16(value);
                }
                reader.Skip();
            }
            else if (name == RecordTableEnumerator.b("", 14))
            {
                string value = reader.GetAttribute(RecordTableEnumerator.b("", 14), "");
                if (value == RecordTableEnumerator.b("", 14))
                {
                    font.Wrapped = false;
                }
                else
                {
                    font.Wrapped = true;
                }
                reader.Skip();
            }
            else if (name == RecordTableEnumerator.b("", 14))
            {
                string value = reader.GetAttribute(RecordTableEnumerator.b("", 14), "");
                if (value == RecordTableEnumerator.b("", 14))
                {
                    font.Shrink = true;
                }
                else if (value == RecordTableEnumerator.b("", 14))
                {
                    font.Merged = true;
                }
                reader.Skip();
            }
            else if (name == RecordTableEnumerator.b("", 14))
            {
                font.Name = reader.GetAttribute(RecordTableEnumerator.b("", 14), "");
                reader.Skip();
                Workbook2 workbook = index.Context;
                CellKind kind = CellKind.Default;
                int currentLcid = workbook.Locale.FontNames.GetLcid(CultureInfo.CurrentCulture.Name);
                if (workbook.Document().ActiveFormat() != CellKind.Unknown)
                {
                    kind = workbook.Document().ActiveFormat();
                }
                int themeLcid = ColumnWidthCalculator.GetLcidForKey(kind);
                if (currentLcid != themeLcid)
                {
                    bool isMajor = true;
                    if (font.Name.ToLower() == RecordTableEnumerator.b("", 14))
                    {
                        isMajor = false;
                    }
                    string localName = workbook.Locale.FontNames.GetNameOrDefault(CultureInfo.CurrentCulture.Name, isMajor);
                    if (localName != null)
                    {
                        font.DisplayValue = font.Value;
                        font.Value = localName;
                    }
                }
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
        return font;
    }

    internal static ColorValue2 ReadGradientStop(XmlTextReader reader, RecordIndex index)
    {
        // WorkbookContext.EnsureInitialized is held nowhere (no twin reader of styles calls a set-up before reading a font or colour); .xlsx load path (styles)
#if MELLARIO_UNSETTLED_STYLES_ENSUREINITIALIZED
        index.Context.Sheets().EnsureInitialized();
#endif
        ColorValue2 color = new ColorValue2(false);
        string indexed = reader.GetAttribute(RecordTableEnumerator.b("", 6));
        string rgb = reader.GetAttribute(RecordTableEnumerator.b("", 6));
        string theme = reader.GetAttribute(RecordTableEnumerator.b("", 6));
        string tint = reader.GetAttribute(RecordTableEnumerator.b("", 6));
        reader.Skip();
        if (indexed != null)
        {
            int value = EnumTextConverter2.ParseInt(indexed);
            if (value >= 0 && value < 64)
            {
                color.SetColor(FormulaErrorKind.Indexed, value);
            }
            else
            {
                color.IsSystem(true);
            }
        }
        else if (rgb != null)
        {
            Color argb = EnumTextConverter2.ParseHexColor(rgb);
            color.SetColor(FormulaErrorKind.Rgb, argb.ToArgb());
        }
        else if (theme != null)
        {
            int themeIndex = EnumTextConverter2.ParseInt(theme);
            color.SetColor(FormulaErrorKind.Theme, themeIndex);
        }
        else
        {
            color.IsSystem(true);
        }
        if (tint != null)
        {
            color.Tint(EnumTextConverter2.ParseDouble(tint));
        }
        return color;
    }

    private void ReadRootElement(XmlTextReader reader)
    {
        reader.WhitespaceHandling = WhitespaceHandling.None;
        reader.MoveToContent();
        string namespaceUri = reader.NamespaceURI;
        if (!CellTokenMapper.IsPresent(namespaceUri))
        {
            throw new CriteriaException(StatusCode.InvalidFormat, RecordTableEnumerator.b("", 9) + namespaceUri);
        }
        if (reader.NodeType != XmlNodeType.Element || reader.LocalName != RecordTableEnumerator.b("", 9))
        {
            throw new CriteriaException(StatusCode.InvalidFormat, RecordTableEnumerator.b("", 9));
        }
        XmlNameTable nameTable = reader.NameTable;
        _sPrefix = nameTable.Add(namespaceUri);
        if (!reader.HasAttributes)
        {
            return;
        }
        ArrayList attributes = new ArrayList();
        while (reader.MoveToNextAttribute())
        {
            if (reader.Name == RecordTableEnumerator.b("", 9) || reader.Name == RecordTableEnumerator.b("", 9))
            {
                continue;
            }
            attributes.Add(new NamePair(reader.Name, reader.Value));
        }
        reader.MoveToElement();
        if (attributes.Count > 0)
        {
            m_book.Context.adae.Context.SetValue(ContentKind.RootAttributes, attributes);
        }
    }

    private void ReadDxfs(XmlTextReader reader)
    {
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        CellTokenMapper.ReadIntAttribute(reader);
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == RecordTableEnumerator.b("", 6) && !reader.IsEmptyElement)
            {
                WorkbookParts parts = ReadTableDefinition(reader);
                CellFormat7 format = new CellFormat7(m_wbook);
                WorksheetReader6.WriteStyleProperties(format, parts);
                m_wbook.DifferentialFormats().Add(format);
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    internal WorkbookParts ReadTableDefinition(XmlTextReader reader)
    {
        WorkbookParts parts = new WorkbookParts();
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return parts;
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
            string name = reader.LocalName;
            if (name == RecordTableEnumerator.b("", 16))
            {
                parts.Sheets = ReadRow(reader, m_book, RecordTableEnumerator.b("", 16));
            }
            else if (name == RecordTableEnumerator.b("", 16))
            {
                parts.Formats = ReadFill(reader);
            }
            else if (name == RecordTableEnumerator.b("", 16))
            {
                parts.Styles = ReadBorder(reader, true);
            }
            else if (name == RecordTableEnumerator.b("", 16))
            {
                parts.Charts = ReadNumberFormat(reader);
            }
            else if (name == RecordTableEnumerator.b("", 16))
            {
                parts.State = ReadAlignment(reader);
            }
            else if (name == RecordTableEnumerator.b("", 16))
            {
                parts.Toggle = ReadProtection(reader);
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
        return parts;
    }
}
