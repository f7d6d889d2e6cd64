/*
 * Serializes chart formatting objects into nested XML elements through an XmlTextWriter. Each
 * writer method opens one element, writes child values through shared helpers and closes the
 * element itself, so the writer's nesting stays balanced. WriteAxisPair calls WriteAxis, which can
 * call WriteSeries, which can call WriteSeriesBody, so one format becomes a tree of elements. The
 * other writers read their source objects from the shared chartModel field. Several of them write
 * a display value only when it differs from the one resolved from chartModel.pum().
 */
using System.Xml;

internal partial class SheetXmlWriter
{
    /// <summary>
    /// Writes one "xf" element for a format, taking some values from format and others from
    /// baseFormat. The percent flag divides the "sz" and "relIndent" sizes by 100, and keepValue
    /// controls the "pivotButton" value.
    /// </summary>
    private void WriteAxisPair(XmlTextWriter writer, ChartElementFormat format, ChartElementFormat baseFormat, bool percent, bool inherit, bool keepValue)
    {
        string value = null;
        double num = 0;
        double num3 = 0;
        writer.WriteStartElement("xf", null);
        WriteValueElement(writer, "xfId", EnumTextConverter2.ToInvariantString(format.GetHashCode()));
        WriteNode(writer, format, percent);
        string text = ResolveCellText(format, baseFormat, true, inherit);
        WriteValueElement(writer, "dxfId", text);
        WriteCellBody(writer, format);
        WriteValueElement(writer, "numFmtId", EnumTextConverter2.ToInvariantString(baseFormat.GetHashCode()));
        // Numeric value modes write the base format's scale, and every other mode writes the mode
        // itself as text.
        if (baseFormat.ValueMode2() == ValueKind5.Numeric)
        {
            WriteValueElement(writer, "pivotButton", EnumTextConverter2.ToInvariantString(baseFormat.Scale()));
        }
        else
        {
            WriteValueElement(writer, "horizontal", EnumTextConverter2.SortOrderToString(baseFormat.ValueMode2()));
        }
        // The value is "c" unless keepValue is false and the base format is visible, in which case
        // it becomes "u".
        value = "c";
        if (!keepValue && baseFormat.IsVisible())
        {
            value = "u";
        }
        WriteValueElement(writer, "pivotButton", value);
        WriteAxis(writer, format);
        if (!format.IsDefaultInternal())
        {
            // The width is written only for non-default formats; with percent set, a width of 150
            // becomes 1.5.
            num = format.Width();
            if (percent)
            {
                num *= 0.01;
            }
            WriteValueElement(writer, "sz", EnumTextConverter2.ToInvariantString(num));
        }
        if (!format.IsAutoSizeInternal())
        {
            // The minimum size is written only when auto-size is off and is scaled the same way,
            // so 25 becomes 0.25 when percent is set.
            num3 = format.MinimumSize();
            if (percent)
            {
                num3 *= 0.01;
            }
            WriteValueElement(writer, "relIndent", EnumTextConverter2.ToInvariantString(num3));
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes a "c" element holding the linked series number when it is non-zero. The data labels
    /// are nested inside it only when they exist and the format is enabled.
    /// </summary>
    private void WriteAxis(XmlTextWriter writer, ChartElementFormat format)
    {
        writer.WriteStartElement("c", null);
        if (format.LinkedSeries() != 0)
        {
            WriteValueElement(writer, "s", EnumTextConverter2.ToText(format.LinkedSeries()));
        }
        if (format.DataLabelsRaw() != null && format.IsEnabled())
        {
            WriteSeries(writer, format.DataLabels());
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes a "fill" element for a label: its anchor, then its text body, then its transition
    /// link and finally its display value.
    /// </summary>
    private void WriteSeries(XmlTextWriter writer, ChartLabel label)
    {
        writer.WriteStartElement("fill", null);
        bool preserveColorType = label.GetIsFixedCore();
        // The stop flag is true only when the label is both auto-sized and fixed-core;
        // preserveColorType needs just fixed-core.
        bool stop = label.GetIsAutoSized() && label.GetIsFixedCore();
        WriteShapeAnchor(writer, label, "patternFill", preserveColorType, stop, label.GetIsCollapsed());
        if (label.Text() != null)
        {
            WriteSeriesBody(writer, label);
        }
        WriteExtensionLink(writer, label.GetTransition());
        // The display is written only when it ranks differently from the one resolved from
        // chartModel.pum(), so a label matching it adds no value element.
        if (!IsSameRankedItem(chartModel.pum().ResolveDisplay(), label.ResolveDisplay()))
        {
            WriteCellValue(writer, label.BuildDisplay(), false, label.Rotation(), null);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Returns without writing anything when either the text or the serialized data is missing, so
    /// no empty "stop" element appears.
    /// </summary>
    private void WriteSeriesBody(XmlTextWriter writer, ChartLabel label)
    {
        if (label.Text() == null || label.Serialized() == null)
        {
            return;
        }
        writer.WriteStartElement("stop", null);
        string attvalue = label.RawText();
        string[] key = null;
        if (attvalue != null)
        {
            // The raw text becomes a one-element key array; when there is no raw text,
            // WriteStringArray receives a null key instead.
            key = new string[1] { attvalue };
        }
        WriteStringArray(writer, label.Serialized(), key);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes a "font" element for the model's binary part, but only when chartModel.puz() is true.
    /// </summary>
    private void WriteDefaultPart(XmlTextWriter writer)
    {
        if (!chartModel.puz())
        {
            return;
        }
        BinaryPart part = chartModel.put();
        writer.WriteStartElement("font", null);
        string attvalue = EnumTextConverter2.FormulaTokenTypeToString(part.Mode);
        // For superscript parts the name comes from header byte 16 shifted right by one bit. For
        // example, a byte of 6 gives 3 and the name "darkGray", while any result above 4 falls to
        // "solid".
        if (part.Mode == AlignmentKind.Superscript && part.RawHeader.Length >= 16)
        {
            int num = part.RawHeader[16] >> 1;
            switch (num)
            {
                case 0:
                    attvalue = "none";
                    break;
                case 1:
                    attvalue = "lightGray";
                    break;
                case 2:
                    attvalue = "gray125";
                    break;
                case 3:
                    attvalue = "darkGray";
                    break;
                case 4:
                    attvalue = "gray0625";
                    break;
                default:
                    attvalue = "solid";
                    break;
            }
        }
        WriteValueElement(writer, "name", attvalue);
        WriteRow(writer, part);
        bool preserveColorType = part.GetIsFixedCore();
        bool stop = part.GetIsAutoSized() && part.GetIsFixedCore();
        WriteShapeAnchor(writer, part, "fgColor", preserveColorType, stop, part.GetIsCollapsed());
        // An underline is written only for modified parts: "single" when the part is visible,
        // "double" otherwise.
        if (part.IsModified)
        {
            if (part.IsVisible)
            {
                WriteValueElement(writer, "underline", "single");
            }
            else
            {
                WriteValueElement(writer, "underline", "double");
            }
        }
        WriteExtensionLink(writer, part.GetTransition());
        if (!IsSameRankedItem(chartModel.pum().ResolveDisplay(), part.ResolveDisplay()))
        {
            WriteCellValue(writer, part.BuildDisplay(), false, 0, null);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes a "border" element only when chartModel.puw() returns a state, adding one flag
    /// element for each enabled, selectable, checkable or editable property.
    /// </summary>
    private void WriteErrorBars(XmlTextWriter writer)
    {
        NodeState state = chartModel.puw();
        if (state == null)
        {
            return;
        }
        writer.WriteStartElement("border", null);
        if (state.IsEnabled())
        {
            WriteValueElement(writer, "outline", "1");
        }
        if (state.IsSelectable())
        {
            WriteValueElement(writer, "start", "start");
        }
        if (state.IsCheckable())
        {
            WriteValueElement(writer, "diagonalDown", "1");
        }
        if (state.IsEditable())
        {
            WriteValueElement(writer, "diagonalUp", "1");
        }
        if (state.PeekSorter() != null)
        {
            // The formatter link is written only when the state already holds a sorter.
            WriteExtensionLink(writer, state.GetFormatter());
        }
        if (!IsSameRankedItem(chartModel.pum().ResolveDisplay(), state.ResolveItem()))
        {
            WriteCellValue(writer, state.CurrentItem(), false, 0, null);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes start and end values from one of two model pairs chosen by options.Enabled(). Each
    /// value is the text form of an object's hash code, and "center" is added only for chart kinds.
    /// </summary>
    private void WriteLegend(XmlTextWriter writer, ChartOptions options)
    {
        string attval = null;
        string attval2 = null;
        if (options.Enabled())
        {
            attval = EnumTextConverter2.ToInvariantString(chartModel.puq().GetHashCode());
            attval2 = EnumTextConverter2.ToInvariantString(chartModel.pup().GetHashCode());
        }
        else
        {
            attval = EnumTextConverter2.ToInvariantString(chartModel.pun().GetHashCode());
            attval2 = EnumTextConverter2.ToInvariantString(chartModel.puo().GetHashCode());
        }
        WriteValueElement(writer, "start", attval);
        WriteValueElement(writer, "end", attval2);
        if (ShapeCollection2.IsChartType(options.Kind()))
        {
            string attvalue = EnumTextConverter2.ToInvariantString(chartModel.pur().GetHashCode());
            WriteValueElement(writer, "center", attvalue);
        }
    }

    /// <summary>
    /// Writes a "cellStyleXfs" element holding the enabled flag, the alignment and the kind as
    /// wrapped values, followed by kind-dependent content.
    /// </summary>
    private void WriteDataPoint(XmlTextWriter writer, CellFormulaSettings settings)
    {
        string value;
        writer.WriteStartElement("cellStyleXfs", null);
        if (settings.Enabled)
        {
            value = "1";
        }
        else
        {
            value = "0";
        }
        WriteWrappedValueElement(writer, "xf", "applyFill", value);
        value = EnumTextConverter2.DescribeUnit(settings.Alignment);
        WriteWrappedValueElement(writer, "xf", "applyAlignment", value);
        value = EnumTextConverter2.DescribeFormat(settings.Kind);
        WriteWrappedValueElement(writer, "xf", "numFmtId", value);
        // The None kind writes the formula and array-formula records that exist, Fixed writes
        // nothing more, and any other kind writes the width as a count.
        if (settings.Kind != EdgeCode.None)
        {
            if (settings.Kind != EdgeCode.Fixed)
            {
                WriteWrappedValueElement(writer, "cellXfs", "count", EnumTextConverter2.ToInvariantString(settings.Width));
            }
        }
        else
        {
            if (settings.Formula != null)
            {
                writer.WriteStartElement("xf", null);
                WriteRecordElement(writer, settings.Formula, false, false);
                writer.WriteEndElement();
            }
            if (settings.ArrayFormula != null)
            {
                writer.WriteStartElement("cellXfs", null);
                WriteRecordElement(writer, settings.ArrayFormula, false, false);
                writer.WriteEndElement();
            }
        }
        // The "cellStyles" count of 1 appears only for unlocked settings.
        if (!settings.Locked)
        {
            WriteWrappedValueElement(writer, "cellStyles", "count", "1");
        }
        WriteExtensionLink(writer, settings.Elements);
        writer.WriteEndElement();
    }
}
