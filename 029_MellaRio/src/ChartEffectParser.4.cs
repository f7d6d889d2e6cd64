/*
 * Reads parts of chart drawing XML with a forward-only XmlReader, turning attributes and child
 * elements into values on PicTile objects and chart text areas. Each reader method expects the
 * reader to sit on the start tag of its element and leaves it past that element, so the methods
 * can be nested. ReadShape hands child elements to ReadTextParagraphs or ReadTextContent, and
 * ReadTextParagraphs in turn calls ReadTextRotation, ReadTextArea and ReadChartAreaSize. Unknown
 * child elements are skipped rather than rejected.
 */
using System;
using System.Globalization;
using System.Xml;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;

#pragma warning disable 436, 1591

internal partial class ChartEffectParser
{
    /// <summary>
    /// Builds a fresh PicTile from the current element's attributes; attributes that match no test
    /// are ignored and leave the defaults of the new object.
    /// </summary>
    private static void ReadPicTile(XmlReader reader, out PicTile picTile)
    {
        picTile = new PicTile();
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                if (reader.LocalName == RecordTableEnumerator.b("", 4))
                {
                    // Parsing uses the invariant culture, so a decimal point is always read as
                    // '.', and a malformed value throws FormatException; for example 25400 becomes
                    // 2.
                    picTile.OffsetX = double.Parse(reader.Value, CultureInfo.InvariantCulture) / 12700d;
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 4))
                {
                    picTile.OffsetY = double.Parse(reader.Value, CultureInfo.InvariantCulture) / 12700d;
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 4))
                {
                    // Scale values are divided by 1000, so an attribute of 50000 gives 50.
                    picTile.ScaleX = double.Parse(reader.Value, CultureInfo.InvariantCulture) / 1000d;
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 4))
                {
                    picTile.ScaleY = double.Parse(reader.Value, CultureInfo.InvariantCulture) / 1000d;
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 4))
                {
                    string flip = reader.Value;
                    if (flip == RecordTableEnumerator.b("", 4))
                        picTile.TileFlipMode = TileFlipMode.Horizonal;
                    else if (flip == RecordTableEnumerator.b("", 4))
                        picTile.TileFlipMode = TileFlipMode.Vertical;
                    else if (flip == RecordTableEnumerator.b("", 4))
                        picTile.TileFlipMode = TileFlipMode.Both;
                    else
                        picTile.TileFlipMode = TileFlipMode.None;
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 4))
                {
                    string alignment = reader.Value;
                    if (alignment == RecordTableEnumerator.b("", 4))
                        picTile.RectAlignmentType = RectAlignmentType.Bottom;
                    else if (alignment == RecordTableEnumerator.b("", 4))
                        picTile.RectAlignmentType = RectAlignmentType.BottomLeft;
                    else if (alignment == RecordTableEnumerator.b("", 4))
                        picTile.RectAlignmentType = RectAlignmentType.BottomRight;
                    else if (alignment == RecordTableEnumerator.b("", 4))
                        picTile.RectAlignmentType = RectAlignmentType.Center;
                    else if (alignment == RecordTableEnumerator.b("", 4))
                        picTile.RectAlignmentType = RectAlignmentType.Left;
                    else if (alignment == RecordTableEnumerator.b("", 4))
                        picTile.RectAlignmentType = RectAlignmentType.Right;
                    else if (alignment == RecordTableEnumerator.b("", 4))
                        picTile.RectAlignmentType = RectAlignmentType.Top;
                    else if (alignment == RecordTableEnumerator.b("", 4))
                        picTile.RectAlignmentType = RectAlignmentType.TopLeft;
                    else if (alignment == RecordTableEnumerator.b("", 4))
                        picTile.RectAlignmentType = RectAlignmentType.TopRight;
                    else
                        picTile.RectAlignmentType = RectAlignmentType.Top;
                }
            }
            // Returns from the attributes to the element so that Skip below moves past the whole
            // element, not just an attribute.
            reader.MoveToElement();
        }
        reader.Skip();
    }

    /// <summary>
    /// Requires the reader on the expected start tag; colors and size are not checked here but
    /// passed down unchanged to paragraph reading.
    /// </summary>
    private static void ReadShape(XmlReader reader, ChartTextArea textArea, ChartColorContext colors, float? size)
    {
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 5));
        if (textArea == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 5));
        if (reader.LocalName != RecordTableEnumerator.b("", 5))
            throw new XmlException(RecordTableEnumerator.b("", 5));

        // Steps into the children and loops until the matching end tag; the final Read consumes
        // that end tag.
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                string name = reader.LocalName;
                if (name == RecordTableEnumerator.b("", 5))
                    ReadTextParagraphs(reader, textArea, colors, size);
                else if (name == RecordTableEnumerator.b("", 5))
                    ReadTextContent(reader, textArea);
                else
                    reader.Skip();
            }
            else
            {
                reader.Skip();
            }
        }
        reader.Read();
    }

    /// <summary>
    /// Reads the text content child of a text area, marking the area as formula-based before
    /// copying in the element's text.
    /// </summary>
    private static void ReadTextContent(XmlReader reader, ChartTextArea textArea)
    {
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 0));
        if (reader.LocalName != RecordTableEnumerator.b("", 0))
            throw new XmlException(RecordTableEnumerator.b("", 0));

        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                string name = reader.LocalName;
                if (name == RecordTableEnumerator.b("", 0))
                {
                    // Which flag is set depends on the runtime type; other ChartTextArea types
                    // only receive the text.
                    if (textArea is XlsChartTextArea)
                        (textArea as XlsChartTextArea).IsFormula = true;
                    else if (textArea is XlsChartDataLabels)
                        (textArea as XlsChartDataLabels).HasFormula = true;
                    // ReadElementContentAsString also advances past the child's end tag, so no
                    // Skip follows here.
                    textArea.Text = reader.ReadElementContentAsString();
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
        reader.Read();
    }

    /// <summary>
    /// Walks the paragraph-level children, reading rotation and text-area settings and each
    /// paragraph in document order.
    /// </summary>
    private static void ReadTextParagraphs(XmlReader reader, ChartTextArea textArea, ChartColorContext colors, float? size)
    {
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 17));
        if (textArea == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 17));
        if (reader.LocalName != RecordTableEnumerator.b("", 17))
            throw new XmlException(RecordTableEnumerator.b("", 17));

        reader.Read();
        // Tracks whether a separator is needed, so paragraphs are joined by newlines with none
        // before the first; three paragraphs add two newlines.
        bool isFirstParagraph = true;
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                string name = reader.LocalName;
                if (name == RecordTableEnumerator.b("", 17))
                {
                    ReadTextRotation(reader, (IChartTextArea)textArea);
                }
                else if (name == RecordTableEnumerator.b("", 17))
                {
                    ReadTextArea(reader, (IChartTextArea)textArea);
                }
                else if (name == RecordTableEnumerator.b("", 17))
                {
                    if (isFirstParagraph)
                        isFirstParagraph = false;
                    else
                        textArea.Text = textArea.Text + "\n";
                    // The newline is appended before this call, so whatever the paragraph adds to
                    // the text lands after the separator.
                    ReadChartAreaSize(reader, textArea, colors, size);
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
        reader.Read();
    }

    /// <summary>
    /// Reads an optional rotation attribute and stores it in whole degrees-style units on the text
    /// area.
    /// </summary>
    private static void ReadTextRotation(XmlReader reader, IChartTextArea textArea)
    {
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 13));
        if (textArea == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 13));
        if (reader.LocalName != RecordTableEnumerator.b("", 13))
            throw new XmlException(RecordTableEnumerator.b("", 13));

        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 13)))
        {
            // XmlConvert.ToInt32 throws on a non-integer or out-of-range value rather than
            // returning a default.
            int rotation = XmlConvert.ToInt32(reader.Value);
            // Values outside ±5400000 are ignored and the existing angle is kept; inside the
            // range, integer division truncates, so 5400000 gives 90 and 1000000 gives 16.
            if (rotation >= -5400000 && rotation <= 5400000)
                textArea.TextRotationAngle = rotation / 60000;
            // Moves back from the attribute to the element so Skip passes over the whole element.
            reader.MoveToElement();
        }
        reader.Skip();
    }

    /// <summary>
    /// Only validates that the reader is on the expected element and then skips it with all its
    /// children, reading no values into the text area.
    /// </summary>
    private static void ReadTextArea(XmlReader reader, IChartTextArea textArea)
    {
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 18));
        if (textArea == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 18));
        if (reader.LocalName != RecordTableEnumerator.b("", 18))
            throw new XmlException(RecordTableEnumerator.b("", 18));

        reader.Skip();
    }
}
