// Written: the .xlsx conditional-format readers WorksheetReader6.ReadRecordTree (ReadRecordTree) calls for a
// rule's icon set (ReadSheet), colour scale (ReadCellRange) and data bar (ReadFormatRecord; with isExtension the x14
// data bar of a rule already read). Ported from the out B twin SheetReader3.13 (ReadTable, ReadSeries,
// ReadDisplayOptions; cfvo: SheetReader3.12 ReadValueElement) onto the A model as the .xlsb reader RecordParser
// (ReadIconSet, ReadColorScale, ReadDataBar, ReadConditionValue) fills it; the data bar's x14 attributes and colours
// as SheetXmlWriter9 (WriteSourceElement) writes them. Colours are read by WorksheetReader3.ReadGradientStop.
using System.Collections;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetReader6
{
    private ColorScaleFormat ReadSheet(XmlTextReader reader, FormulaCell3 rule)
    {
        ColorScaleFormat iconSet = new ColorScaleFormat(rule);
        string setType = reader.GetAttribute(RecordTableEnumerator.b("", 15));
        string showValue = reader.GetAttribute(RecordTableEnumerator.b("", 15));
        string reverse = reader.GetAttribute(RecordTableEnumerator.b("", 15));
        if (setType != null)
        {
            iconSet.SetValueType(EnumTextConverter2.ParseValueKind2(setType));
        }
        if (showValue == RecordTableEnumerator.b("", 15))
        {
            iconSet.ShowValue(false);
        }
        if (reverse == RecordTableEnumerator.b("", 15))
        {
            iconSet.IsCustom(true);
        }
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return iconSet;
        }
        int i = 0;
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType == XmlNodeType.Element)
            {
                if (reader.LocalName == RecordTableEnumerator.b("", 15))
                {
                    CellValue3 value = this.ReadConditionValue(reader, rule);
                    iconSet.CfValues().AddEntry(value);
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 15))
                {
                    // A custom icon (cfIcon): the icon set and the icon's index in it.
                    ValueSlot stop = iconSet.Colors()[i];
                    string set = reader.GetAttribute(RecordTableEnumerator.b("", 17));
                    string id = reader.GetAttribute(RecordTableEnumerator.b("", 17));
                    stop.Owner = EnumTextConverter2.ParseValueKind2(set);
                    stop.Index = EnumTextConverter2.ParseInt(id);
                    reader.Skip();
                    i++;
                }
                else
                {
                    reader.Skip();
                }
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
        return iconSet;
    }

    private CellStyle4 ReadCellRange(XmlTextReader reader, FormulaCell3 rule)
    {
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return null;
        }
        CellStyle4 colorScale = new CellStyle4(this.WorkbookContext.Context, rule);
        EntryList values = new EntryList(rule);
        ArrayList colors = new ArrayList(3);
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType == XmlNodeType.Element && object.ReferenceEquals(reader.NamespaceURI, namespaceUri))
            {
                if (reader.LocalName == RecordTableEnumerator.b("", 8))
                {
                    CellValue3 value = this.ReadConditionValue(reader, rule);
                    values.AddEntry(value);
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 8))
                {
                    ColorValue2 color = WorksheetReader3.ReadGradientStop(reader, this.WorkbookContext);
                    colors.Add(color);
                }
                else
                {
                    reader.Skip();
                }
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
        if (values.Count == 2)
        {
            colorScale.NormalStyleValue = values[0];
            colorScale.TotalStyleValue = values[1];
            colorScale.ForeColorStore = (ColorValue2)colors[0];
            colorScale.BorderColorRecords = (ColorValue2)colors[1];
        }
        else if (values.Count == 3)
        {
            colorScale.NormalStyleValue = values[0];
            colorScale.HeaderStyleValue = values[1];
            colorScale.TotalStyleValue = values[2];
            colorScale.ForeColorRecords = (ColorValue2)colors[0];
            colorScale.BackColorRecords = (ColorValue2)colors[1];
            colorScale.BorderColorRecords = (ColorValue2)colors[2];
        }
        else
        {
            colorScale = null;
        }
        return colorScale;
    }

    private DataBarFormat ReadFormatRecord(XmlTextReader reader, FormulaCell3 rule, bool isExtension)
    {
        DataBarFormat dataBar;
        if (isExtension)
        {
            dataBar = rule.Criteria;
        }
        else
        {
            dataBar = new DataBarFormat(this.WorkbookContext.Context, rule);
        }
        string minLength = reader.GetAttribute(RecordTableEnumerator.b("", 6));
        string maxLength = reader.GetAttribute(RecordTableEnumerator.b("", 6));
        string showValue = reader.GetAttribute(RecordTableEnumerator.b("", 6));
        if (minLength != null)
        {
            dataBar.MinimumLength(EnumTextConverter2.ParseInt(minLength));
        }
        if (maxLength != null)
        {
            dataBar.MaximumLength(EnumTextConverter2.ParseInt(maxLength));
        }
        if (showValue == RecordTableEnumerator.b("", 6))
        {
            dataBar.ShowValue(false);
        }
        if (isExtension)
        {
            string gradient = reader.GetAttribute(RecordTableEnumerator.b("", 6));
            string border = reader.GetAttribute(RecordTableEnumerator.b("", 6));
            string direction = reader.GetAttribute(RecordTableEnumerator.b("", 6));
            string negativeColorSame = reader.GetAttribute(RecordTableEnumerator.b("", 6));
            string negativeBorderSame = reader.GetAttribute(RecordTableEnumerator.b("", 6));
            string axisPosition = reader.GetAttribute(RecordTableEnumerator.b("", 6));
            if (gradient != null)
            {
                dataBar.FillType(LinkMode.Solid);
            }
            if (border != null)
            {
                dataBar.Conditions().Palette = PageOrder.Solid;
            }
            if (direction != null)
            {
                dataBar.Direction(EnumTextConverter2.ParseResultState(direction));
            }
            if (negativeColorSame == null)
            {
                dataBar.Ranges().SetPrimaryEffect(CfvoKind.SameAsPositive);
            }
            if (negativeBorderSame != null)
            {
                dataBar.Ranges().SetSecondaryEffect(CfvoKind.SameAsPositive);
            }
            if (axisPosition != null)
            {
                dataBar.AxisPosition(EnumTextConverter2.ParseDataBarAxisPosition(axisPosition));
            }
        }
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return dataBar;
        }
        int ruleCount = 0;
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType == XmlNodeType.Element)
            {
                if (reader.LocalName == RecordTableEnumerator.b("", 6))
                {
                    CellValue3 value = this.ReadConditionValue(reader, rule);
                    if (ruleCount == 0)
                    {
                        dataBar.MinimumRuleValue = value;
                    }
                    else
                    {
                        dataBar.MaximumRuleValue = value;
                    }
                    ruleCount++;
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 6))
                {
                    dataBar.FillColorObject(WorksheetReader3.ReadGradientStop(reader, this.WorkbookContext));
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 6))
                {
                    dataBar.Conditions().Settings = WorksheetReader3.ReadGradientStop(reader, this.WorkbookContext);
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 6))
                {
                    dataBar.Ranges().SetSecondaryPaint(WorksheetReader3.ReadGradientStop(reader, this.WorkbookContext));
                    dataBar.Ranges().SetSecondaryEffect(CfvoKind.Color);
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 6))
                {
                    dataBar.Ranges().SetPrimaryPaint(WorksheetReader3.ReadGradientStop(reader, this.WorkbookContext));
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 6))
                {
                    dataBar.BorderColorObject(WorksheetReader3.ReadGradientStop(reader, this.WorkbookContext));
                }
                else
                {
                    reader.Skip();
                }
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
        return dataBar;
    }

    // A cfvo: its type, its value (the val attribute, or in the x14 form the formula element) and gte.
    private CellValue3 ReadConditionValue(XmlTextReader reader, FormulaCell3 rule)
    {
        CellValue3 value = new CellValue3(rule);
        string gte = reader.GetAttribute(RecordTableEnumerator.b("", 10));
        if (gte == RecordTableEnumerator.b("", 10))
        {
            value.IsEnabled = false;
        }
        string type = reader.GetAttribute(RecordTableEnumerator.b("", 10));
        value.Kind(CellTokenMapper.ParseDisplayMode(type));

        if (reader.Prefix == RecordTableEnumerator.b("", 10))
        {
            ValueKind3 kind = value.Kind();
            if (kind == ValueKind3.Max || kind == ValueKind3.Min
                || kind == ValueKind3.AutoMin || kind == ValueKind3.AutoMax)
            {
                if (reader.GetAttribute(RecordTableEnumerator.b("", 10)) != null)
                {
                    value.Kind(CellTokenMapper.ParseDisplayMode(reader.GetAttribute(RecordTableEnumerator.b("", 10))));
                }
                reader.Skip();
                return value;
            }

            if (reader.IsEmptyElement)
            {
                reader.Skip();
                return value;
            }
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (reader.LocalName == RecordTableEnumerator.b("", 10))
                    {
                        value.Text = reader.ReadElementString();
                    }
                    else
                    {
                        reader.Skip();
                    }
                }
                else
                {
                    reader.Skip();
                }
            }
            reader.ReadEndElement();
            return value;
        }

        string text = reader.GetAttribute(RecordTableEnumerator.b("", 10));
        if (text != null && !text.Equals(""))
        {
            value.Text = text;
        }
        reader.Skip();
        return value;
    }
}
