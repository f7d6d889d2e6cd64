/*
 * Turns gradient-fill XML into a GradientStops collection and then maps that collection onto a
 * FillFormat4. ReadGradientStops2 walks the children of a stop-list element and passes each
 * matching child to ReadGradientStop. ReadGradientStop reads a position value and passes the
 * nested color element to ReadStopColor, which hands it to one of three color readers.
 * ReadGradientFill adds the gradient type and an optional fill-to rectangle to an existing stops
 * object. ApplyGradientFill picks a color type, copies the stop colors and sets style, variant and
 * degree.
 */
using System;
using System.Drawing;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class ShapeXmlReader
{
    private static void ReadGradientFill(XmlReader reader, global::MellaRio.Core.Spreadsheet.Shapes.GradientStops
         stops)
    {
        // Read this before MoveToAttribute, because once the reader sits on an attribute node
        // IsEmptyElement no longer describes the element.
        bool isEmpty = reader.IsEmptyElement;
        // The return value is not checked, so this attribute must be present; its text is parsed
        // case-insensitively, and a name with no matching GradientType member makes Enum.Parse
        // throw.
        reader.MoveToAttribute(RecordTableEnumerator.b("", 3));
        stops.GradientType = (global::MellaRio.Core.Spreadsheet.Shapes.GradientType)
        Enum.Parse(typeof(global::MellaRio.Core.Spreadsheet.Shapes.GradientType),
        reader.Value, true);
        if (!isEmpty)
        {
            // Reading from the attribute moves the reader to the first node after the start tag,
            // and only that node is tested for the rectangle element.
            reader.Read();
            if (reader.LocalName == RecordTableEnumerator.b("", 3))
            {
                // A missing side stays 0; for example, only a right value of 50000 gives
                // FromLTRB(0, 0, 50000, 0), a rectangle 50000 wide and 0 high.
                int left = 0;
                int top = 0;
                int right = 0;
                int bottom = 0;
                if (reader.MoveToAttribute(RecordTableEnumerator.b("", 3)))
                {
                    // int.Parse throws FormatException on text that is not an integer, and that
                    // ends the whole fill read.
                    left = int.Parse(reader.Value);
                }
                if (reader.MoveToAttribute(RecordTableEnumerator.b("", 3)))
                {
                    top = int.Parse(reader.Value);
                }
                if (reader.MoveToAttribute(RecordTableEnumerator.b("", 3)))
                {
                    right = int.Parse(reader.Value);
                }
                if (reader.MoveToAttribute(RecordTableEnumerator.b("", 3)))
                {
                    bottom = int.Parse(reader.Value);
                }
                stops.FillToRect = Rectangle.FromLTRB(left, top,
                    right, bottom);
                // The two reads move from the rectangle's last attribute past the next two nodes,
                // which is where the caller expects to resume.
                reader.Read();
                reader.Read();
            }
        }
    }

    private static global::MellaRio.Core.Spreadsheet.Shapes.GradientStops ReadGradientStops2
    (XmlReader reader, WorksheetXmlReader worksheetReader)
    {
        if (reader == null)
        {
            // The reader must already sit on the stop-list start element; the first Read then
            // steps into its children.
            throw new ArgumentNullException(RecordTableEnumerator.b("", 13));
        }
        if (reader.LocalName != RecordTableEnumerator.b("", 13))
        {
            throw new XmlException(RecordTableEnumerator.b("", 13));
        }
        reader.Read();
        global::MellaRio.Core.Spreadsheet.Shapes.GradientStops result
        = new global::MellaRio.Core.Spreadsheet.Shapes.GradientStops();
        string text;
        // Matching children are consumed whole by ReadGradientStop, while any other node is
        // advanced one step at a time until the list's end tag is reached.
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                if ((text = reader.LocalName) != null
                    && text == RecordTableEnumerator.b("", 13))
                {
                    global::MellaRio.Core.Spreadsheet.Shapes.XlsGradientStop value
                    = ReadGradientStop(reader, worksheetReader);
                    result.Add(value);
                }
                else
                {
                    reader.Read();
                }
            }
            else
            {
                reader.Read();
            }
        }
        // Consumes the end tag, so the caller continues after the list.
        reader.Read();
        return result;
    }

    private static global::MellaRio.Core.Spreadsheet.Shapes.XlsGradientStop ReadGradientStop
    (XmlReader reader, WorksheetXmlReader worksheetReader)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 6));
        }
        if (reader.LocalName != RecordTableEnumerator.b("", 6))
        {
            throw new XmlException(RecordTableEnumerator.b("", 6));
        }
        // A value of -1 marks a stop with no position attribute; XmlConvert parses
        // culture-invariantly.
        int value = -1;
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 6)))
        {
            value = XmlConvert.ToInt32(reader.Value);
        }
        WorksheetXmlReader.AdvanceToContent(reader);
        int tint;
        int saturation;
        int luminance;
        Color color = ReadStopColor(reader, out tint, out saturation, out luminance, worksheetReader);
        // After the color element has been read, this final Read moves past the node that is left,
        // so the next stop can be read.
        reader.Read();
        return new global::MellaRio.Core.Spreadsheet.Shapes.XlsGradientStop((global::MellaRio.OColor)color, value, tint,
        saturation, luminance);
    }

    private static Color ReadStopColor(XmlReader reader, out int tint, out int saturation,
    out int luminance, WorksheetXmlReader worksheetReader)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 17));
        }
        string text;
        // Tint, saturation and luminance start at -1, meaning not given; only the RGB reader can
        // set saturation and luminance, and the other two readers leave them at -1.
        Color result = PresetColors.Transparent;
        tint = -1;
        saturation = -1;
        luminance = -1;
        if ((text = reader.LocalName) != null)
        {
            if (text == RecordTableEnumerator.b("", 17))
            {
                return ReadRgbColor(reader, out tint, out saturation, out luminance, worksheetReader);
            }
            if (text == RecordTableEnumerator.b("", 17))
            {
                return ReadSchemeColor(reader, out tint, worksheetReader);
            }
            if (text == RecordTableEnumerator.b("", 17))
            {
                return ReadColorElement(reader, out tint, worksheetReader);
            }
        }
        // An unrecognised color element is skipped with its subtree, and the stop gets
        // Transparent.
        reader.Skip();
        return result;
    }

    private static void ApplyGradientFill(global::MellaRio.Core.Spreadsheet.Shapes.GradientStops stops, FillFormat4
         fill)
    {
        if (stops == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 0));
        }
        if (fill == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 0));
        }
        global::MellaRio.GradientPresetType preset = global::MellaRio.GradientPresetType.GradBrass;
        bool isInverted = false;
        global::MellaRio.GradientColorType colorType = GetGradientColorType(stops);
        fill.IsGradientSupported = true;
        // A negative color type means GetGradientColorType found no match, so a preset is tried
        // next; isInverted from that search later feeds the variant.
        if (colorType < 0)
        {
            preset = FindMatchingPreset(stops, out isInverted);
            if (preset >= 0)
            {
                colorType = global::MellaRio.GradientColorType.Preset;
                fill.PresetGradient(preset);
            }
        }
        // When no preset matches either, the fill falls back to TwoColor and is flagged as not
        // supported.
        if (colorType < 0)
        {
            colorType = global::MellaRio.GradientColorType.TwoColor;
            fill.IsGradientSupported = false;
        }
        if (colorType != global::MellaRio.GradientColorType.Preset)
        {
            // Non-preset fills take the fore color from the first stop and the back color from the
            // last stop; with three stops, stops[1] is not copied here. At least one stop is
            // required.
            ApplyStopColor(fill.GetForeColorObject(), stops[0]);
            ApplyStopColor(fill.GetBackColorObject(), stops[stops.Count - 1]);
            fill.FillType = global::MellaRio.ShapeFillType.Gradient;
            fill.GradientColorType = colorType;
        }
        // Set again outside the branch, so preset fills also end up with the Gradient fill type.
        fill.FillType = global::MellaRio.ShapeFillType.Gradient;
        global::MellaRio.GradientStyleType style;
        // The resolved style is kept in a local because the variant calculation also needs it.
        fill.GradientStyle = style = ResolveStyle(stops);
        fill.GradientVariant = GetGradientVariants(stops, style, colorType, isInverted);
        ApplyGradientDegree(stops, colorType, fill);
    }

    internal static void ApplyTextAreaDefaults(global::MellaRio.Core.Spreadsheet.Charts.XlsChartTextArea
        textArea)
    {
        // Any difference from the default text look (the compared font name, size 10, no emphasis
        // or script, no Latin font or language, auto color) sets the paragraph type to Default;
        // otherwise it is left as it is.
        bool hasCustomFont = textArea.Font.Language != null
            || textArea.FontName != RecordTableEnumerator.b("", 9)
            || textArea.Size != 10d
            || textArea.IsBold
            || textArea.IsItalic
            || textArea.Underline != global::MellaRio.FontUnderlineType.None
            || textArea.IsSuperscript
            || textArea.IsSubscript
            || textArea.IsStrikethrough
            || textArea.Font.HasLatin
            || !textArea.IsAutoColor;
        if (hasCustomFont)
        {
            ((IChartTextAreaExtended)textArea)
            .ParagraphType = global::MellaRio.ChartParagraphType.Default;
        }
    }

    private static void ApplyStopColor(global::MellaRio.OColor target, global::MellaRio.Core.Spreadsheet.Shapes.XlsGradientStop
         stop)
    {
        global::MellaRio.OColor color = stop.OColor;
        int tint = stop.Tint;
        // A negative tint means no tint; tint is stored in 1/100000 units, so 75000 becomes a
        // factor of 0.75 for ApplyTint.
        if (tint >= 0)
        {
            double
        factor = tint / 100000d;
            color = (global::MellaRio.OColor)WorksheetXmlReader.ApplyTint(color.ToDrawingColor(null), factor);
        }
        target.CopyFrom(color, true);
    }

    internal static void ReadRelatedContent(XmlReader reader, IChartFormat2 format, WorkbookDataHolder dataHolder, RelationsCollection
         relations)
    {
        // Delegates to ReadShapeProperties with the last flag set to false.
        ReadShapeProperties(reader, format, dataHolder, relations, false);
    }
}
