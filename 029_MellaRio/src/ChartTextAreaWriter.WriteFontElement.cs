/*
 * Static helpers that write chart text parts to an XmlWriter: a font element, a text-area element,
 * a layout node copied from a stored stream, and a manual-layout element. They share no state.
 * Each call writes at the writer's current position. The methods that open elements here close
 * every element they open, so callers can chain them inside their own elements.
 */
using System;
using System.IO;
using System.Xml;
using System.Drawing;

using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Interfaces;
using MellaRio.Core.Spreadsheet;

internal partial class ChartTextAreaWriter
{
    /// <summary>
    /// Writes one element named nodeName. All attributes are written before any child element,
    /// because XmlWriter accepts attributes only until the element gets content. Arguments are
    /// checked before anything is written, so an invalid call leaves the output untouched.
    /// </summary>
    public static void WriteFontElement(XmlWriter writer, IFont font, string nodeName, IWorkbook workbook, double defaultFontSize)
    {
        int size;
        string bold;
        string italic;
        string language;

        // Stays zero unless the font is superscript or subscript, and zero writes no attribute.
        int superscriptSubscript = 0;

        if (writer == null)
            throw new ArgumentNullException("");
        if (font == null)
            throw new ArgumentNullException("");
        if (nodeName == null || nodeName.Length == 0)
            throw new ArgumentException("");

        writer.WriteStartElement(nodeName, "");

        bold = font.IsBold ? "" : "";
        italic = font.IsItalic ? "" : "";

        // The optional IInternalFont view supplies the language, text settings, underline fill and
        // underline type that IFont alone does not expose.
        IInternalFont internalFont = font as IInternalFont;
        if (internalFont != null)
        {
            language = internalFont.Font.Language;
            if (language != null)
                writer.WriteAttributeString("", language);
        }

        writer.WriteAttributeString("", bold);

        // Besides true italic, an explicit italic value in the text settings also writes the
        // attribute, so an explicit non-italic setting is kept in the output.
        if (font.IsItalic || (internalFont.Font.TextSettings != null && internalFont.Font.TextSettings.Italic.HasValue))
            writer.WriteAttributeString("", italic);

        if (font.IsStrikethrough)
        {
            if (font.StrikethroughType == "")
                writer.WriteAttributeString("", "");
            else
                writer.WriteAttributeString("", "");
        }

        // Size is stored in hundredths and truncated by the cast: 11.25 becomes 1125, and 9.999
        // becomes 999.
        size = (int)(font.Size * 100);
        writer.WriteAttributeString("", size.ToString());

        // An explicit underline type takes precedence. The underline fill's own type name is used
        // only when the font reports no underline.
        if (font.Underline != FontUnderlineType.None)
        {
            string underline = font.Underline == FontUnderlineType.Single ? "" : "";
            writer.WriteAttributeString("", underline);
        }
        else if (internalFont.Font.HasUnderLineFill && internalFont.Font.UnderLineType != null)
        {
            writer.WriteAttributeString("", internalFont.Font.UnderLineType);
        }

        // Superscript is tested first, so a font flagged as both superscript and subscript is
        // written as superscript.
        if (font.IsSuperscript)
        {
            superscriptSubscript = 30000;
        }
        else if (font.IsSubscript)
        {
            superscriptSubscript = -25000;
        }
        else
        {
            superscriptSubscript = 0;
        }

        //superscript 30000
        //subscript -25000
        if (superscriptSubscript != 0)
            writer.WriteAttributeString("", superscriptSubscript.ToString());

        // An automatic color writes no color child at all.
        if (!font.IsAutoColor)
        {
            writer.WriteStartElement("", "");
            WriteSystemColorElement(writer, font.Color);
            writer.WriteEndElement();
        }

        // The underline fill is written as two nested elements around its color, after the text
        // color.
        if (internalFont.Font.HasUnderLineFill)
        {
            writer.WriteStartElement("", "");
            writer.WriteStartElement("", "");
            WriteSystemColorElement(writer, internalFont.Font.UnderLineColor);
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        // When the name is not empty, or the size differs from 10, the name is written into three
        // separate child elements.
        if (font.FontName == "")
        {
            writer.WriteStartElement("", "");
            writer.WriteAttributeString("", font.FontName);
            writer.WriteEndElement();
        }
        else if (font.FontName != "" || font.Size != 10d)
        {
            writer.WriteStartElement("", "");
            writer.WriteAttributeString("", font.FontName);
            writer.WriteEndElement();
            writer.WriteStartElement("", "");
            writer.WriteAttributeString("", font.FontName);
            writer.WriteEndElement();
            writer.WriteStartElement("", "");
            writer.WriteAttributeString("", font.FontName);
            writer.WriteEndElement();
        }

        // Closes the nodeName element opened at the start.
        writer.WriteEndElement();
    }

    private static void WriteChartTextArea(XmlWriter writer, IChartTextArea textArea)
    {
        string text = textArea.Text;

        if (writer == null) throw new ArgumentNullException("writer");

        // Text beginning with '=' is passed through RemoveEqualSign before it is written.
        if (text[0] == '=')
        {
            text = UtilityMethods.RemoveEqualSign(text);
        }

        writer.WriteStartElement("", "");

        // Two child elements are written, and the second is always empty.
        writer.WriteElementString("", "", text);
        writer.WriteElementString("", "", string.Empty);

        writer.WriteEndElement();
    }

    internal static void WriteChartLayout(XmlWriter writer, IChartTextArea textArea)
    {
        // The layout exists only as a stream on the extended text-area interface.
        IChartTextAreaExtended extendedArea = textArea as IChartTextAreaExtended;
        Stream stream = extendedArea.LayoutStream;

        if (stream != null)
        {
            // The stream is rewound so that the whole stored node is copied even if it was read
            // before.
            stream.Position = 0;
            MellaRio.Core.Spreadsheet.XmlReaders.Shapes.ShapeParser.WriteNodeFromStream(writer, stream);
        }
    }

    /// <summary>
    /// Writes two nested elements. Each non-empty setting adds one child, in a fixed order from
    /// LayoutTarget through Height. Null or empty settings are skipped, so all-empty settings leave
    /// just the two empty wrappers.
    /// </summary>
    internal static void WriteTextAttributes(XmlWriter writer, ChartManualLayout settings)
    {
        if (writer == null)
            throw new ArgumentNullException("");

        writer.WriteStartElement("", "");
        writer.WriteStartElement("", "");

        if (!string.IsNullOrEmpty(settings.LayoutTarget))
            WriteAttributeElement(writer, "", "", settings.LayoutTarget);
        if (!string.IsNullOrEmpty(settings.XMode))
            WriteAttributeElement(writer, "", "", settings.XMode);
        if (!string.IsNullOrEmpty(settings.YMode))
            WriteAttributeElement(writer, "", "", settings.YMode);
        if (!string.IsNullOrEmpty(settings.WidthMode))
            WriteAttributeElement(writer, "", "", settings.WidthMode);
        if (!string.IsNullOrEmpty(settings.HeightMode))
            WriteAttributeElement(writer, "", "", settings.HeightMode);
        if (!string.IsNullOrEmpty(settings.Left))
            WriteAttributeElement(writer, "", "", settings.Left);
        if (!string.IsNullOrEmpty(settings.Top))
            WriteAttributeElement(writer, "", "", settings.Top);
        if (!string.IsNullOrEmpty(settings.Width))
            WriteAttributeElement(writer, "", "", settings.Width);
        if (!string.IsNullOrEmpty(settings.Height))
            WriteAttributeElement(writer, "", "", settings.Height);

        writer.WriteEndElement();
        writer.WriteEndElement();
    }
}
