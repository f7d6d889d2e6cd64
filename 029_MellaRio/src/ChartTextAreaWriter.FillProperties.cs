/*
 * Writes chart formatting to an XmlWriter: a color with optional size values, a fill element, and
 * a chart border. Every element and attribute name comes from RecordTableEnumerator.b, called with
 * a fixed integer key in each method. WriteChartBorder passes straight to WriteChartBorderDetails.
 * That method picks one of four outputs for the line: gradient, no-line, dashed or solid, and
 * hands off to helpers such as WriteGradientFill, WriteColorElement, WriteOpacityColorElement and
 * WriteLineJoin. Each method closes every element it opens, so the writer ends at the same depth
 * it started. The static LinePatterns map is the only shared state.
 */
using System.Collections.Generic;
using MellaRio;
using System;
using System.Drawing;
using System.Xml;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class ChartTextAreaWriter
{
    /// <summary>
    /// Maps each dashed line pattern to a pair of strings. Indexing it with a pattern that has no
    /// entry throws KeyNotFoundException.
    /// </summary>
    private static Dictionary<ChartLinePatternType, KeyValuePair<string, string>> LinePatterns;

    public static void WriteColorAndSizes(XmlWriter writer, Color color, int size, 
        int secondarySize, int primarySize)
    {
        int key = 15;
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("聪聻聼聧職聿", key));
        writer.WriteStartElement(RecordTableEnumerator.b("聤聥聚", key), RecordTableEnumerator.b("聪聻聼", key));
        // Masking drops the alpha byte and keeps the RGB part, so 0x80FF8000 becomes 0xFF8000.
        int rgb = color.ToArgb() & 0xFFFFFF;
        writer.WriteAttributeString(RecordTableEnumerator.b("聪聻聼聧職聿", key), 
            rgb.ToString(RecordTableEnumerator.b("聤聥聚聩聸聘聳職聽聛", key)));
        // Size is written only when it is between 0 and 99999 inclusive. Negative or larger values
        // are skipped.
        if (size >= 0 && size < 100000)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), size.ToString());
            writer.WriteEndElement();
        }
        // primarySize wins over secondarySize. If both are negative, no size block is written and
        // the outer element closes with only the color attribute.
        if (primarySize >= 0)
        {
            writer.WriteElementString(RecordTableEnumerator.b("聤聥聚耡耠耟耥", key), 
                RecordTableEnumerator.b("聰聱聦聼聿職聬聨耶耠耟", key), string.Empty);
            writer.WriteStartElement(RecordTableEnumerator.b("聤聥聚", key), RecordTableEnumerator.b("聚聺聿聹聻聾聧", key));
            writer.WriteAttributeString(RecordTableEnumerator.b("聤聥聚", key), primarySize.ToString());
            writer.WriteEndElement();
            writer.WriteElementString(RecordTableEnumerator.b("聤聥聚", key), RecordTableEnumerator.b("聯聶聼聣聳聏聿雨將聽悞聫聭聸聡其聫摍聒聱聦聼聿職", key), 
                string.Empty);
        }
        else if (secondarySize >= 0)
        {
            writer.WriteElementString(RecordTableEnumerator.b("聤聥聚", key), RecordTableEnumerator.b("聰聱聦聼聿職聬聨耶耠耟", key), string.Empty);
            writer.WriteStartElement(RecordTableEnumerator.b("聤聥聚", key), RecordTableEnumerator.b("聚聺聿聹聻聾聧", key));
            writer.WriteAttributeString(RecordTableEnumerator.b("聤聥聚", key), secondarySize.ToString());
            writer.WriteEndElement();
            writer.WriteElementString(RecordTableEnumerator.b("聤聥聚", key), 
                RecordTableEnumerator.b("聰聱聦聼聿職聬聨耶耠耟", key), string.Empty);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes one element under the given prefix. Its attribute comes either from the fill's jjn()
    /// result or from the fill's RGB color, depending on which prefix is passed.
    /// </summary>
    public static void WriteFillProperties(XmlWriter writer, FillFormat fill, string prefix)
    {
        int key = 17;
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", key));
        writer.WriteStartElement(prefix, RecordTableEnumerator.b("聵職聪聹", key));
        if (prefix == RecordTableEnumerator.b("聵職聪聹聼聸聦聼聸聾聯聺", key)
            || prefix == RecordTableEnumerator.b("聵職聪聹聦聛聘聱", key))
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), fill.jjn());
        }
        else
        {
            // The color starts as PresetColors.Transparent and takes fill.jjm() only when that
            // differs, so either way the value written equals fill.jjm().
            Color color = PresetColors.Transparent;
            if (fill.jjm() != PresetColors.Transparent)
                color = fill.jjm();
            int rgb = color.ToArgb() & 0xFFFFFF;
            writer.WriteAttributeString(RecordTableEnumerator.b("聵職聪聹聼聸聦聼聸聾聯聺", key), 
                rgb.ToString(RecordTableEnumerator.b("聵職聪聹聼聸聦聼聸聾聯聺", key)));
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Border entry point that always passes expandNoFill as false, so the no-line case writes the
    /// short empty element.
    /// </summary>
    private static void WriteChartBorder(XmlWriter writer, XlsChartBorder border, bool option, 
        IWorkbook workbook, bool writeDefault)
    {
        WriteChartBorderDetails(writer, border, option, workbook, writeDefault, false);
    }

    private static void WriteChartBorderDetails(XmlWriter writer, XlsChartBorder border, bool option, 
        IWorkbook workbook, bool writeDefault, bool expandNoFill)
    {
        int key = 16;
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", key));
        // A null border writes nothing, not even the outer element.
        if (border == null)
            return;
        writer.WriteStartElement(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
        // When the border uses its default format and writeDefault is false, the element opened
        // above is closed with no attributes or children.
        if (!border.UseDefaultFormat || writeDefault)
        {
            int weight = (short)border.Weight;
            // A positive custom weight wins over the enumerated one. For example, 1.5f times 12700
            // gives 19050.
            if (border.CustomLineWeight > 0f)
            {
                int customWeight = (int)(border.CustomLineWeight * 12700f);
                writer.WriteAttributeString(RecordTableEnumerator.b("", key), customWeight.ToString());
            }
            else if (weight != -1)
            {
                weight = ((short)border.Weight + 1) * 12700;
                writer.WriteAttributeString(RecordTableEnumerator.b("", key), weight.ToString());
            }
            if (border.CompoundLineType != null)
                writer.WriteAttributeString(RecordTableEnumerator.b("", key), border.CompoundLineType);
            ChartLinePatternType pattern = border.Pattern;
            // A gradient fill overrides the color branches below. A dash element follows only for
            // patterns other than None and Solid.
            if (border.HasGradientFill)
            {
                WriteGradientFill(writer, border.Fill, workbook);
                if (pattern != ChartLinePatternType.None && pattern != ChartLinePatternType.Solid)
                {
                    KeyValuePair<string, string> dash = LinePatterns[pattern];
                    writer.WriteStartElement(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
                    writer.WriteAttributeString(RecordTableEnumerator.b("", key), dash.Key);
                    writer.WriteEndElement();
                }
            }
            else if (pattern == ChartLinePatternType.None)
            {
                // The same no-line state is written either as an element with one empty child
                // carrying two attributes, or as a single empty element.
                if (expandNoFill)
                {
                    writer.WriteStartElement(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
                    writer.WriteStartElement(RecordTableEnumerator.b("", key));
                    writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
                    writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                }
                else
                {
                    writer.WriteElementString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), string.Empty);
                }
            }
            else if (pattern != ChartLinePatternType.Solid)
            {
                // For dashed patterns both strings of the LinePatterns pair go to
                // WriteColorElement. Opacity is 1 minus transparency, so 0.25 becomes 0.75.
                KeyValuePair<string, string> dash = LinePatterns[pattern];
                string dashKey = dash.Key;
                string dashValue = dash.Value;
                WriteColorElement(writer, border.Color, border.UseDefaultLineColor, dashKey, dashValue, workbook, 
                    1d - border.Transparency);
            }
            else
            {
                // Only the solid branch casts the color to OColor and writes the fixed child
                // element plus the optional head and tail ends.
                WriteOpacityColorElement(writer, (OColor)border.Color, border.UseDefaultLineColor, workbook, 1d - border.Transparency);
                writer.WriteStartElement(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
                writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
                writer.WriteEndElement();
                if (border.HeadEnd != null)
                {
                    writer.WriteStartElement(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
                    writer.WriteAttributeString(RecordTableEnumerator.b("", key), border.HeadEnd);
                    writer.WriteEndElement();
                }
                // The tail end is skipped when IsUserTaiend is set, even if TailEnd is not null.
                if (border.TailEnd != null && !border.IsUserTaiend)
                {
                    writer.WriteStartElement(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
                    writer.WriteAttributeString(RecordTableEnumerator.b("", key), border.TailEnd);
                    writer.WriteEndElement();
                }
            }
            // The join type is written after whichever fill branch ran, but only when the format
            // block is entered.
            WriteLineJoin(writer, border.JoinType);
        }
        // Closes the element opened at the start of the method, whether or not the format block
        // ran.
        writer.WriteEndElement();
    }
}
