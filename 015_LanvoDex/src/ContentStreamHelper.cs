/*
 * Builds small XML documents through an XmlContentWriter: WriteSizedMark emits a fixed header, a
 * media-size block and an orientation block, and WriteFooter emits only the header. Each public
 * method starts with WriteHeader, which opens the document with BeginDocument, and finishes with
 * EndDocument, so each call produces one complete document. The Start helpers open an element and
 * set its name attribute, and the caller must close it later with EndElement, innermost first.
 * WriteValue is the only helper that closes its own element.
 */
using System.Drawing;
using LanvoDex.Actions;

internal class ContentStreamHelper
{
    private ContentStreamHelper()
    {
    }

    public static void WriteSizedMark(XmlContentWriter writer, SizeF size, bool landscape)
    {
        // The header comes first because it opens the document that the later blocks are written
        // into.
        WriteHeader(writer);
        WriteMediaSize(writer, size);
        WriteOrientation(writer, landscape);
        writer.EndDocument();
    }

    public static void WriteFooter(XmlContentWriter writer)
    {
        WriteHeader(writer);
        writer.EndDocument();
    }

    private static void WriteHeader(XmlContentWriter writer)
    {
        int key = 15;
        writer.BeginDocument(PdfNamedAction.b("", key));
        writer.WriteAttribute(PdfNamedAction.b("", key), PdfNamedAction.b("", key));
        writer.WriteAttribute(PdfNamedAction.b("", key), PdfNamedAction.b("", key));
        writer.WriteAttribute(PdfNamedAction.b("", key), PdfNamedAction.b("", key));
        writer.WriteAttribute(PdfNamedAction.b("", key), PdfNamedAction.b("", key));
        writer.WriteAttribute(PdfNamedAction.b("", key), PdfNamedAction.b("", key));
        writer.WriteAttribute(PdfNamedAction.b("", key), PdfNamedAction.b("", key));
    }

    private static void WriteMediaSize(XmlContentWriter writer, SizeF size)
    {
        int key = 14;
        // Orientation here is worked out from the size alone, not from the landscape flag that
        // WriteSizedMark receives, so this block and the orientation block can disagree when the
        // flag does not match the size.
        bool landscape = size.Width > size.Height;
        // Width always takes the shorter side and height the longer one: for 842 by 595 points,
        // landscape is true, so width converts 595 and height converts 842. Equal sides count as
        // not landscape.
        int width = landscape
            ? UnitConverter.PointsToScaledUnitsRounded(size.Height)
            : UnitConverter.PointsToScaledUnitsRounded(size.Width);
        int height = landscape
            ? UnitConverter.PointsToScaledUnitsRounded(size.Width)
            : UnitConverter.PointsToScaledUnitsRounded(size.Height);

        StartFeature(writer, PdfNamedAction.b("", key));
        StartOption(writer, PaperSizes.GetPaperName(size, landscape));
        StartScoredProperty(writer, PdfNamedAction.b("", key));
        WriteValue(writer, PdfNamedAction.b("", key), width.ToString());
        writer.EndElement();
        StartScoredProperty(writer, PdfNamedAction.b("", key));
        WriteValue(writer, PdfNamedAction.b("", key), height.ToString());
        // The three EndElement calls close the second scored property, then the option, then the
        // feature, in that order.
        writer.EndElement();
        writer.EndElement();
        writer.EndElement();

        // The second feature picks one of two option names from the size-derived landscape value
        // and has no children.
        StartFeature(writer, PdfNamedAction.b("", key));
        StartOption(writer, landscape ? PdfNamedAction.b("", key) : PdfNamedAction.b("", key));
        writer.EndElement();
        writer.EndElement();
    }

    private static void WriteOrientation(XmlContentWriter writer, bool landscape)
    {
        int key = 6;
        // Here the flag selects the feature name, while the option name stays fixed.
        StartFeature(writer, landscape ? PdfNamedAction.b("", key) : PdfNamedAction.b("", key));
        StartOption(writer, PdfNamedAction.b("", key));
        writer.EndElement();
        writer.EndElement();
    }

    private static void StartFeature(XmlContentWriter writer, string name)
    {
        int key = 16;
        writer.StartElement(PdfNamedAction.b("", key));
        writer.WriteAttribute(PdfNamedAction.b("", key), name);
    }

    private static void StartOption(XmlContentWriter writer, string name)
    {
        int key = 12;
        writer.StartElement(PdfNamedAction.b("", key));
        writer.WriteAttribute(PdfNamedAction.b("", key), name);
    }

    private static void StartScoredProperty(XmlContentWriter writer, string name)
    {
        int key = 18;
        writer.StartElement(PdfNamedAction.b("", key));
        writer.WriteAttribute(PdfNamedAction.b("", key), name);
    }

    /// <summary>
    /// Writes a complete element: a type attribute, then the text, then its own closing tag.
    /// </summary>
    private static void WriteValue(XmlContentWriter writer, string type, string text)
    {
        int key = 9;
        writer.StartElement(PdfNamedAction.b("", key));
        writer.WriteAttribute(PdfNamedAction.b("", key), type);
        writer.WriteString(text);
        writer.EndElement();
    }
}
