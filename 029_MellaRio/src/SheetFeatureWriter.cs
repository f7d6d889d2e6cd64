using System.Drawing;
using System.Xml;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Writes the extension content of a worksheet
/// </summary>
internal class SheetFeatureWriter
{
    private Workbook2 m_workbook;
    private Worksheet2 m_worksheet;
    private PackageWriter4 m_packageWriter;

    internal SheetFeatureWriter(PackageWriter4 packageWriter)
    {
        m_packageWriter = packageWriter;
        m_workbook = packageWriter.ContentRegistry;
        m_worksheet = packageWriter.Workbook;
    }

    /// <summary>
    /// Writes the extension element, if the sheet has anything to put in it
    /// </summary>
    internal void WriteBody(XmlTextWriter writer, SheetXmlWriter9 sheetWriter)
    {
        if (!HasContent())
            return;

        ValueMap values = null;
        if (m_worksheet.Pictures != null && m_worksheet.Pictures.ValueCache.Values.Count > 0)
            values = m_worksheet.Pictures.ValueCache;

        writer.WriteStartElement(RecordTableEnumerator.b("", 15));
        sheetWriter.WriteRows2(writer);
        sheetWriter.WriteSheetXml(writer);

        if (values != null)
        {
            // the store key of the extension written ahead of the sparkline groups: the sheet reader (ExcelStyleReader) keeps
            // only the three below, so none is held for it
#if MELLARIO_UNSETTLED_SHEET_EXT_HEADER
            object header = values.GetValue(ContentKind.HeaderXml);
            if (header != null)
                writer.WriteRaw((string)header);
#endif
        }

        WriteConditions(writer);

        if (values != null)
        {
            object content = values.GetValue(ContentKind.Drawing);
            if (content != null)
                WriteDrawingXml(writer, (string)content);

            content = values.GetValue(ContentKind.LegacyDrawing);
            if (content != null)
                writer.WriteRaw((string)content);

            content = values.GetValue(ContentKind.Picture);
            if (content != null)
                writer.WriteRaw((string)content);
        }

        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes drawing markup, replacing picture references by their new targets
    /// </summary>
    private void WriteDrawingXml(XmlTextWriter writer, string xml)
    {
        XmlDocument document = XmlHelper2.ParseXml(xml);
        XmlNodeList nodes = document.GetElementsByTagName(RecordTableEnumerator.b("", 13), RecordTableEnumerator.b("", 13));
        foreach (XmlNode node in nodes)
        {
            XmlElement element = (XmlElement)node;
            XmlAttribute attribute = XmlHelper2.GetAttributeNs(element, RecordTableEnumerator.b("", 13), EnumTextConverter2.LeadingText);
            if (attribute == null)
                continue;

            foreach (FilePathInfo path in m_worksheet.Pictures.Records)
            {
                if (path.FullName == attribute.Value)
                    attribute.Value = path.Drive;
            }
        }
        writer.WriteRaw(XmlHelper2.GetFirstChild(document).OuterXml);
    }

    private bool HasContent()
    {
        m_worksheet.Conditions().RemoveEmptyElements();
        if (m_worksheet.Pictures != null && m_worksheet.Pictures.ValueCache.Values.Count > 0)
            return true;
        if (m_worksheet.Conditions().Count > 0)
            return true;
        return HasActiveItems();
    }

    private bool HasActiveItems()
    {
        for (int i = 0; i < m_worksheet.Subtotals2().Count; i++)
        {
            RecordTable table = m_worksheet.Subtotals2().amnw(i);
            if (table.ContainsMatchingRecord(true))
                return true;
        }

        if (m_worksheet.Colors2().Count <= 0)
            return false;

        for (int i = 0; i < m_worksheet.Colors2().Count; i++)
        {
            CellRangeScanner scanner = m_worksheet.Colors2().roc(i);
            EntryCollection8 entries = scanner.Options;
            if (entries == null || entries.Count == 0)
                continue;
            if (entries.ContainsRequiredEntry())
                return true;
            if (entries.ContainsActiveEntry())
                return true;
        }
        return false;
    }

    private void WriteConditions(XmlTextWriter writer)
    {
        if (m_worksheet.Conditions().Count == 0)
            return;

        writer.WriteStartElement(RecordTableEnumerator.b("", 13));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 13), RecordTableEnumerator.b("", 13));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 13), RecordTableEnumerator.b("", 13));
        writer.WriteStartElement(RecordTableEnumerator.b("", 13));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 13), RecordTableEnumerator.b("", 13));
        foreach (SheetContext2 group in m_worksheet.Conditions())
        {
            WriteCondition(writer, group);
        }
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    private void WriteCondition(XmlTextWriter writer, SheetContext2 group)
    {
        writer.WriteStartElement(RecordTableEnumerator.b("", 19));
        WriteConditionAttributes(writer, group);
        WriteColor(writer, RecordTableEnumerator.b("", 19), group.GetShadowColor());
        WriteColor(writer, RecordTableEnumerator.b("", 19), group.GetBorderColor());
        WriteColor(writer, RecordTableEnumerator.b("", 19), group.GetLineColor());
        WriteColor(writer, RecordTableEnumerator.b("", 19), group.GetTextColor());
        WriteColor(writer, RecordTableEnumerator.b("", 19), group.GetPatternColor());
        WriteColor(writer, RecordTableEnumerator.b("", 19), group.GetGradientColor());
        WriteColor(writer, RecordTableEnumerator.b("", 19), group.GetBackgroundColor());
        WriteColor(writer, RecordTableEnumerator.b("", 19), group.GetFontColor());

        string rangeText = group.RangeText();
        if (rangeText != null)
            writer.WriteElementString(RecordTableEnumerator.b("", 19), rangeText);

        writer.WriteStartElement(RecordTableEnumerator.b("", 19));
        foreach (DrawingShape shape in group.GetRecords())
        {
            WriteShape(writer, shape);
        }
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    private void WriteShape(XmlTextWriter writer, DrawingShape shape)
    {
        writer.WriteStartElement(RecordTableEnumerator.b("", 19));
        writer.WriteElementString(RecordTableEnumerator.b("", 19), shape.Name);
        writer.WriteElementString(RecordTableEnumerator.b("", 19), FormatDetector.FormatCellAddress(shape.Top, shape.Left));
        writer.WriteEndElement();
    }

    private void WriteColor(XmlTextWriter writer, string name, CellsColor color)
    {
        ColorValue2 value = color.bagm;
        writer.WriteStartElement(RecordTableEnumerator.b("", 5) + name);
        if (value.Kind() == FormulaErrorKind.Theme)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 5), EnumTextConverter2.ToInvariantString(value.Rgb()));
            if (value.Tint() != 0d)
                writer.WriteAttributeString(RecordTableEnumerator.b("", 5), FormatTint(value.Tint()));
        }
        else if (value.Kind() == FormulaErrorKind.Rgb)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5) + EnumTextConverter2.ColorToRgbHex(Color.FromArgb(value.Rgb())));
            if (value.Tint() != 0d)
                writer.WriteAttributeString(RecordTableEnumerator.b("", 5), FormatTint(value.Tint()));
        }
        else
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5) + EnumTextConverter2.ColorToRgbHex(color.Color));
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Gives the standard text of the usual tints, otherwise the plain number
    /// </summary>
    private string FormatTint(double tint)
    {
        double epsilon = 0.0001;
        if (tint < 0d)
        {
            double shifted = tint + 0.499984740745262;
            if (System.Math.Abs(shifted) < epsilon)
                return RecordTableEnumerator.b("", 10);
            if (shifted > 0d && System.Math.Abs(tint + 0.249977111117893) < epsilon)
                return RecordTableEnumerator.b("", 10);
            return EnumTextConverter2.ToInvariantString(tint);
        }

        double difference = tint - 0.3999755851924192;
        if (System.Math.Abs(difference) < epsilon)
            return RecordTableEnumerator.b("", 10);

        if (difference > 0d)
        {
            difference = tint - 0.499984740745262;
            if (System.Math.Abs(difference) < epsilon)
                return RecordTableEnumerator.b("", 10);
            if (difference > 0d && System.Math.Abs(tint - 0.7999816888943144) < epsilon)
                return RecordTableEnumerator.b("", 10);
            return EnumTextConverter2.ToInvariantString(tint);
        }

        difference = tint - 0.3499862666707358;
        if (System.Math.Abs(difference) < epsilon)
            return RecordTableEnumerator.b("", 10);
        if (difference < 0d && System.Math.Abs(tint - 0.249977111117893) < epsilon)
            return RecordTableEnumerator.b("", 10);
        return EnumTextConverter2.ToInvariantString(tint);
    }

    private void WriteConditionAttributes(XmlTextWriter writer, SheetContext2 group)
    {
        if (group.GetLayout() == LookupOutcome.MatchedAll)
            writer.WriteAttributeString(RecordTableEnumerator.b("", 3), EnumTextConverter2.ToInvariantString(group.GetScale()));

        if (group.GetDefaultLayout() == LookupOutcome.MatchedAll)
            writer.WriteAttributeString(RecordTableEnumerator.b("", 3), EnumTextConverter2.ToInvariantString(group.GetOffset()));

        if (group.GetMode() == 0 && group.GetMargin() != 0.75)
            writer.WriteAttributeString(RecordTableEnumerator.b("", 3), EnumTextConverter2.ToInvariantString(group.GetMargin()));

        if (group.GetMode() != 0)
            writer.WriteAttributeString(RecordTableEnumerator.b("", 3), EnumTextConverter2.DescribeOutcome(group.GetMode()));

        if (group.RangeText() != null)
            writer.WriteAttributeString(RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3));

        if (group.GetOptions() != AlignKind.Kind0)
            writer.WriteAttributeString(RecordTableEnumerator.b("", 3), EnumTextConverter2.ToDisplayText(group.GetOptions()));

        if (group.GetMode() == 0 && group.GetHasGradient())
            writer.WriteAttributeString(RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3));

        if (group.GetIsLocked())
            writer.WriteAttributeString(RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3));

        if (group.GetHasBackground())
            writer.WriteAttributeString(RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3));

        if (group.GetHasBorder())
            writer.WriteAttributeString(RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3));

        if (group.GetHasPattern())
            writer.WriteAttributeString(RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3));

        if (group.GetHasFontColor())
            writer.WriteAttributeString(RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3));

        if (group.GetHasLine())
            writer.WriteAttributeString(RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3));

        if (group.GetIsHidden())
            writer.WriteAttributeString(RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3));

        if (group.GetDefaultLayout() != 0)
            writer.WriteAttributeString(RecordTableEnumerator.b("", 3), EnumTextConverter2.DescribeLookup(group.GetDefaultLayout()));

        if (group.GetLayout() != 0)
            writer.WriteAttributeString(RecordTableEnumerator.b("", 3), EnumTextConverter2.DescribeLookup(group.GetLayout()));

        if (group.GetHasShadow())
            writer.WriteAttributeString(RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3));
    }
}
