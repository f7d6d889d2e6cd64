using System;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlWriter
{
    private void WriteNode(System.Xml.XmlTextWriter writer, ChartElementFormat format, bool isPercent)
    {
        string type = RecordTableEnumerator.b("", 9);
        if (format.IsLocked())
        {
            type = RecordTableEnumerator.b("", 9);
        }
        writer.WriteStartElement(RecordTableEnumerator.b("", 9), null);
        if (format.IsHidden())
        {
            WriteValueElement(writer, RecordTableEnumerator.b("", 9), EnumTextConverter2.ToInvariantString(format.BlurRadius()));
        }
        WriteValueElement(writer, RecordTableEnumerator.b("", 9), type);
        if (!format.HasAlternate2())
        {
            string value = FormatValue(format.AlternateValue(), isPercent);
            WriteValueElement(writer, RecordTableEnumerator.b("", 9), value);
        }
        if (!format.IsAutomaticInternal())
        {
            string value2 = FormatValue(format.NumericValue(), isPercent);
            WriteValueElement(writer, RecordTableEnumerator.b("", 9), value2);
        }
        writer.WriteEndElement();
    }

    private string FormatValue(object value, bool isPercent)
    {
        string result = default(string);
        if (!(value is double))
        {
            if (value is System.DateTime)
            {
                System.DateTime dateTime = (System.DateTime)value;
                result = EnumTextConverter2.ToInvariantString(dateTime.ToOADate());
            }
            else
            {
                result = value.ToString();
            }
        }
        else
        {
            double d = (double)value;
            if (isPercent)
            {
                d *= 0.01;
            }
            result = EnumTextConverter2.ToInvariantString(d);
        }
        return result;
    }

    private void WriteCellBody(System.Xml.XmlTextWriter writer, ChartElementFormat format)
    {
        if (format.TextFormatOrNull() != null)
        {
            WriteNode(writer, format.TextFormatOrNull(), false);
        }
        if ((format.LineOrNull() != null && format.LineOrCreate().IsVisible()) || EnumTextConverter2.IsBasicToken(chartModel.puf()))
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", 11), null);
            WriteExtensionLink(writer, format.EffectReflection());
            writer.WriteEndElement();
        }
        if (format.SecondLineOrNull() != null && format.SecondLine().IsVisible())
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", 11), null);
            WriteExtensionLink(writer, format.EffectSoftEdge());
            writer.WriteEndElement();
        }
        if (format.IsFilled())
        {
            WriteValueElement(writer, RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11));
            writer.WriteStartElement(RecordTableEnumerator.b("", 11), null);
            if (format.Glow().FormatIsAuto())
            {
                string text = ResolveValueText(format.Glow());
                writer.WriteAttributeString(RecordTableEnumerator.b("", 11), text);
                writer.WriteAttributeString(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11));
            }
            else
            {
                string text2 = ResolveValueText(format.Glow());
                writer.WriteAttributeString(RecordTableEnumerator.b("", 11), text2);
                writer.WriteAttributeString(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11));
            }
            writer.WriteEndElement();
        }
        else
        {
            WriteValueElement(writer, RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11));
        }
        string value = EnumTextConverter2.OptionKindToString(format.FillType());
        WriteValueElement(writer, RecordTableEnumerator.b("", 11), value);
        value = EnumTextConverter2.OptionKindToString(format.LineType());
        WriteValueElement(writer, RecordTableEnumerator.b("", 11), value);
        string unit = EnumTextConverter2.ChartAxisKindToString(format.Unit());
        // chart .xlsx save path: the shown/hidden state of the chart's first control (aifv), which the reader's twin sets under the same symbol, is held in no file
#if MELLARIO_UNSETTLED_CHART_CONTROLS
        if (EnumTextConverter2.IsBasicToken(chartModel.puf()) && format.Kind() == 0 && chartModel.prp.Count > 0 && !chartModel.prp.krn(0).aifv())
        {
            unit = RecordTableEnumerator.b("", 11);
        }
#endif
        WriteValueElement(writer, RecordTableEnumerator.b("", 11), unit);
        WriteExtensionLink(writer, format.EffectShadow());
        if (!IsSameRankedItem(chartModel.pum().ResolveDisplay(), format.Glow().aiby()) || format.Glow().aicg() != 0)
        {
            FontInfo2 font = format.Glow().aiby();
            if (font == null && format.Glow().aicg() != 0)
            {
                font = format.Glow().BuildRecords();
            }
            WriteCellValue(writer, font, format.Glow().AngleIsAuto(), format.Glow().aicg(), null);
        }
    }

    private void WriteWorkbookPart(System.Xml.XmlTextWriter writer)
    {
        ChartElementFormat spr = chartModel.pur();
        writer.WriteStartElement(RecordTableEnumerator.b("", 18), null);
        WriteValueElement(writer, RecordTableEnumerator.b("", 18), EnumTextConverter2.ToInvariantString(spr.GetHashCode()));
        WriteNode(writer, spr, false);
        WriteValueElement(writer, RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18));
        WriteCellBody(writer, spr);
        ChartElementFormat spr2 = chartModel.puo();
        WriteValueElement(writer, RecordTableEnumerator.b("", 18), EnumTextConverter2.ToInvariantString(spr2.GetHashCode()));
        if (spr2.ValueMode2() == ValueKind5.Fixed)
        {
            double value = spr2.Scale();
            WriteValueElement(writer, RecordTableEnumerator.b("", 18), EnumTextConverter2.ToInvariantString(value));
        }
        else
        {
            string value2 = EnumTextConverter2.SortOrderToString(spr2.ValueMode2());
            WriteValueElement(writer, RecordTableEnumerator.b("", 18), value2);
        }
        WriteValueElement(writer, RecordTableEnumerator.b("", 18), EnumTextConverter2.ToInvariantString(spr.ColumnCount()));
        WriteValueElement(writer, RecordTableEnumerator.b("", 18), EnumTextConverter2.ToInvariantString(spr.ColumnIndex()));
        writer.WriteEndElement();
    }

    private void WriteCellPair(System.Xml.XmlTextWriter writer, ChartElementFormat format, ChartElementFormat valueFormat, bool isPercent, bool isSecondary)
    {
        double num = default(double);
        if (format.Marker() != Precision2.Custom)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", 11), null);
        }
        else
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", 11), null);
        }
        WriteValueElement(writer, RecordTableEnumerator.b("", 11), EnumTextConverter2.ToInvariantString(format.GetHashCode()));
        WriteNode(writer, format, false);
        string value5 = ResolveCellText(format, valueFormat, false, isSecondary);
        WriteValueElement(writer, RecordTableEnumerator.b("", 11), value5);
        WriteCellBody(writer, format);
        WriteValueElement(writer, RecordTableEnumerator.b("", 11), EnumTextConverter2.ToInvariantString(valueFormat.GetHashCode()));
        if (valueFormat.ValueMode2() == ValueKind5.Fixed)
        {
            num = valueFormat.Scale();
            if (isPercent)
            {
                num *= 0.01;
            }
            WriteValueElement(writer, RecordTableEnumerator.b("", 11), EnumTextConverter2.ToInvariantString(num));
        }
        else
        {
            string value = EnumTextConverter2.SortOrderToString(valueFormat.ValueMode2());
            WriteValueElement(writer, RecordTableEnumerator.b("", 11), value);
        }
        if (format.IsLinked)
        {
            if (format.Marker() != 0)
            {
                WriteValueElement(writer, RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11));
            }
            else
            {
                WriteValueElement(writer, RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11));
            }
        }
        if (format.Marker() != Precision2.Custom)
        {
            WriteValueElement(writer, RecordTableEnumerator.b("", 11), EnumTextConverter2.ToInvariantString(format.Glow().Scale()));
            if (!format.HasHeader())
            {
                WriteValueElement(writer, RecordTableEnumerator.b("", 11), EnumTextConverter2.ToInvariantString(format.ColumnCount()));
            }
            if (format.ColumnIndex() != 1)
            {
                WriteValueElement(writer, RecordTableEnumerator.b("", 11), EnumTextConverter2.ToInvariantString(format.ColumnIndex()));
            }
        }
        else
        {
            if (!format.FrameVisible())
            {
                string value2 = EnumTextConverter2.DescribeMode(format.Frame());
                WriteValueElement(writer, RecordTableEnumerator.b("", 11), value2);
            }
            if (!format.IsDefaultInternal())
            {
                WriteValueElement(writer, RecordTableEnumerator.b("", 11), EnumTextConverter2.ToInvariantString(format.Width()));
                string value3 = EnumTextConverter2.DescribeMode(format.SecondFrame());
                WriteValueElement(writer, RecordTableEnumerator.b("", 11), value3);
            }
            if (!format.IsAutoSizeInternal())
            {
                WriteValueElement(writer, RecordTableEnumerator.b("", 11), EnumTextConverter2.ToInvariantString(format.MinimumSize()));
                string value4 = EnumTextConverter2.DescribeMode(format.ThirdFrame());
                WriteValueElement(writer, RecordTableEnumerator.b("", 11), value4);
            }
        }
        WriteValueElement(writer, RecordTableEnumerator.b("", 11), format.IsInitialized() ? RecordTableEnumerator.b("", 11) : RecordTableEnumerator.b("", 11));
        writer.WriteEndElement();
    }

    private string ResolveCellText(ChartElementFormat format, ChartElementFormat valueFormat, bool checkKind, bool isSecondary)
    {
        string result = null;
        if (checkKind)
        {
            if (format.Kind() != 0)
            {
                if (isSecondary)
                {
                    if (valueFormat.IsLocked())
                    {
                        result = RecordTableEnumerator.b("", 13);
                    }
                    else
                    {
                        result = RecordTableEnumerator.b("", 13);
                    }
                }
                else if (valueFormat.IsLocked())
                {
                    result = RecordTableEnumerator.b("", 13);
                }
                else
                {
                    result = RecordTableEnumerator.b("", 13);
                }
            }
            else if (valueFormat.IsLocked())
            {
                result = RecordTableEnumerator.b("", 13);
            }
            else
            {
                result = RecordTableEnumerator.b("", 13);
            }
        }
        else if (isSecondary)
        {
            if (valueFormat.IsLocked())
            {
                result = RecordTableEnumerator.b("", 13);
            }
            else
            {
                result = RecordTableEnumerator.b("", 13);
            }
        }
        else if (valueFormat.IsLocked())
        {
            result = RecordTableEnumerator.b("", 13);
        }
        else
        {
            result = RecordTableEnumerator.b("", 13);
        }
        return result;
    }
}
