// Written from its caller (ShapeXmlReader.ReadBorder, which ReadShapeProperties calls for the a:ln of a chart
// element's c:spPr on the .xlsx chart load): the DrawingML line (DrawingML a:ln) read into the chart line
// format, the settings ChartTextAreaWriter's a:ln writer (ChartTextAreaWriter.FillProperties.cs) writes back: the width (w, EMU, 12700 a point)
// as CustomLineWeight, the compound type (cmpd), no line (a:noFill: pattern None), the colour and alpha of an a:solidFill
// a:srgbClr (Transparency holds the alpha, 1 opaque by default, as the marker's MarkerTransparencyValue; the writer
// writes 1 - Transparency as the transparency), the preset dash (a:prstDash: the MS-XLS LineFormat
// patterns the dash names stand nearest to), the join (a:round, a:bevel, a:miter) and the head and tail end types.
// useDefaults is taken as the shape line reader (TextBoxXmlParser.ReadLineProperties) takes it: it changes nothing read.
using System;
using System.Drawing;
using System.Globalization;
using System.Xml;
using MellaRio;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Shapes;

internal partial class ShapeXmlReader
{
    internal static void ReadLineBorder(XmlReader reader, XlsChartBorder border, bool useDefaults, WorksheetXmlReader parser)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (border == null)
            throw new ArgumentNullException("border");

        bool isEmpty = reader.IsEmptyElement;
        if (reader.MoveToAttribute("w"))
        {
            int width;
            if (int.TryParse(reader.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out width))
                border.CustomLineWeight = width / 12700f;
        }
        if (reader.MoveToAttribute("cmpd"))
            border.CompoundLineType = reader.Value;
        reader.MoveToElement();

        border.UseDefaultFormat = false;
        reader.Read();
        if (!isEmpty)
        {
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.NodeType != XmlNodeType.Element)
                {
                    reader.Skip();
                    continue;
                }
                switch (reader.LocalName)
                {
                    case "noFill":
                        border.Pattern = ChartLinePatternType.None;
                        reader.Skip();
                        break;
                    case "solidFill":
                        ReadLineColor(reader, border, parser);
                        break;
                    case "prstDash":
                        if (reader.MoveToAttribute("val"))
                            border.Pattern = ToLinePattern(reader.Value);
                        reader.MoveToElement();
                        reader.Skip();
                        break;
                    case "round":
                        border.JoinType = XLSXBorderJoinType.Round;
                        reader.Skip();
                        break;
                    case "bevel":
                        border.JoinType = XLSXBorderJoinType.Bevel;
                        reader.Skip();
                        break;
                    case "miter":
                        border.JoinType = XLSXBorderJoinType.Mitter;
                        reader.Skip();
                        break;
                    case "headEnd":
                        if (reader.MoveToAttribute("type"))
                            border.HeadEnd = reader.Value;
                        reader.MoveToElement();
                        reader.Skip();
                        break;
                    case "tailEnd":
                        if (reader.MoveToAttribute("type"))
                            border.TailEnd = reader.Value;
                        reader.MoveToElement();
                        reader.Skip();
                        break;
                    default:
                        reader.Skip();
                        break;
                }
            }
            reader.Read();
        }
    }

    // The a:srgbClr of an a:solidFill; other colour kinds leave the automatic colour.
    private static void ReadLineColor(XmlReader reader, XlsChartBorder border, WorksheetXmlReader parser)
    {
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "srgbClr")
            {
                int alpha, firstValue, secondValue;
                Color color = ReadRgbColor(reader, out alpha, out firstValue, out secondValue, parser);
                border.Color = color;
                border.Transparency = alpha / 100000d;
            }
            else
            {
                reader.Skip();
            }
        }
        reader.Read();
    }

    // ST_PresetLineDashVal to the LineFormat patterns: the dots to Dot, the dash-dots and dash-dot-dots to theirs,
    // the other dashes to Dash.
    private static ChartLinePatternType ToLinePattern(string value)
    {
        switch (value)
        {
            case "solid":
                return ChartLinePatternType.Solid;
            case "dot":
            case "sysDot":
                return ChartLinePatternType.Dot;
            case "dashDot":
            case "lgDashDot":
            case "sysDashDot":
                return ChartLinePatternType.DashDot;
            case "lgDashDotDot":
            case "sysDashDotDot":
                return ChartLinePatternType.DashDotDot;
            default:
                return ChartLinePatternType.Dash;
        }
    }
}
