/*
 * Reads picture-tile settings and chart text markup from an XmlReader into shape and chart
 * objects. ReadPicTile turns the attributes of one element into a PicTile, using
 * ParseRectAlignment to map an alignment string through a shared lookup table that is built on
 * first use. ReadChartSection walks its child elements and passes them to ReadChartText or
 * ReadChartTextValue, and ReadChartText in turn hands rotation, property and paragraph children to
 * their own readers. The element readers expect the reader on their start element and finish past
 * it, so the caller's sibling loop can continue with the next node.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;

internal partial class ShapeXmlReader
{
    private static void ReadPicTile(XmlReader reader, out PicTile tile)
    {
        // A fresh PicTile is always returned, so any attribute that is absent keeps the PicTile
        // default for its field.
        tile = new PicTile();
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                // Each attribute's local name is compared with names produced by
                // RecordTableEnumerator.b, and a match sets one tile field; attributes that match
                // nothing are ignored.
                if (reader.LocalName == RecordTableEnumerator.b("", 17))
                {
                    // double.Parse with the invariant culture throws FormatException on malformed
                    // text, and that exception is not caught here; for example, "127000" gives an
                    // OffsetX of 10.0.
                    tile.OffsetX = double.Parse(reader.Value, CultureInfo.InvariantCulture) / 12700.0;
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 17))
                {
                    tile.OffsetY = double.Parse(reader.Value, CultureInfo.InvariantCulture) / 12700.0;
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 17))
                {
                    // Scale values are divided by 1000, so "100000" becomes 100.0.
                    tile.ScaleX = double.Parse(reader.Value, CultureInfo.InvariantCulture) / 1000.0;
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 17))
                {
                    tile.ScaleY = double.Parse(reader.Value, CultureInfo.InvariantCulture) / 1000.0;
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 17))
                {
                    string flip = reader.Value;
                    if (flip == RecordTableEnumerator.b("", 17))
                    {
                        tile.TileFlipMode = TileFlipMode.Horizonal;
                    }
                    else if (flip == RecordTableEnumerator.b("", 17))
                    {
                        tile.TileFlipMode = TileFlipMode.Vertical;
                    }
                    else if (flip == RecordTableEnumerator.b("", 17))
                    {
                        tile.TileFlipMode = TileFlipMode.Both;
                    }
                    else
                    {
                        // Any flip value that matches none of the three names falls back to
                        // TileFlipMode.None.
                        tile.TileFlipMode = TileFlipMode.None;
                    }
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 17))
                {
                    tile.RectAlignmentType = ParseRectAlignment(reader.Value);
                }
            }
            // Attribute iteration leaves the reader on the last attribute; moving back to the
            // element lets the Skip below pass over the whole element.
            reader.MoveToElement();
        }
        // Skip runs whether or not there were attributes, so the element and any children are
        // always consumed.
        reader.Skip();
    }

    private static RectAlignmentType ParseRectAlignment(string value)
    {
        // A null value, an unknown key and the switch default all give RectAlignmentType.Top.
        if (value == null)
        {
            return RectAlignmentType.Top;
        }
        // The table is built once and stored in LookupTables.LookupTable003, so later calls reuse
        // it; each key maps to a small index that the switch below turns into an enum value.
        if (LookupTables.LookupTable003 == null)
        {
            Dictionary<string, int> table = new Dictionary<string, int>(9);
            table.Add(RecordTableEnumerator.b("", 17), 0);
            table.Add(RecordTableEnumerator.b("", 17), 1);
            table.Add(RecordTableEnumerator.b("", 17), 2);
            table.Add(RecordTableEnumerator.b("", 17), 3);
            table.Add(RecordTableEnumerator.b("", 17), 4);
            table.Add(RecordTableEnumerator.b("", 17), 5);
            table.Add(RecordTableEnumerator.b("", 17), 6);
            table.Add(RecordTableEnumerator.b("", 17), 7);
            table.Add(RecordTableEnumerator.b("", 17), 8);
            LookupTables.LookupTable003 = table;
        }
        int index;
        if (!LookupTables.LookupTable003.TryGetValue(value, out index))
        {
            return RectAlignmentType.Top;
        }
        switch (index)
        {
            case 0:
                return RectAlignmentType.Bottom;
            case 1:
                return RectAlignmentType.BottomLeft;
            case 2:
                return RectAlignmentType.BottomRight;
            case 3:
                return RectAlignmentType.Center;
            case 4:
                return RectAlignmentType.Left;
            case 5:
                return RectAlignmentType.Right;
            case 6:
                return RectAlignmentType.Top;
            case 7:
                return RectAlignmentType.TopLeft;
            case 8:
                return RectAlignmentType.TopRight;
            default:
                return RectAlignmentType.Top;
        }
    }

    private static void ReadChartSection(XmlReader reader, IChartTextAreaExtended textArea, WorksheetXmlReader worksheetReader, float? size)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 9));
        }
        if (textArea == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 9));
        }
        // The reader must already be on the section's start element; any other element name raises
        // XmlException.
        if (reader.LocalName != RecordTableEnumerator.b("", 9))
        {
            throw new XmlException(RecordTableEnumerator.b("", 9));
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            // Text, whitespace and other non-element nodes between children are skipped, so only
            // element children are dispatched.
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            string name = reader.LocalName;
            if (name == null)
            {
                reader.Skip();
            }
            else if (name == RecordTableEnumerator.b("", 9))
            {
                ReadChartText(reader, textArea, worksheetReader, size);
            }
            else if (name == RecordTableEnumerator.b("", 9))
            {
                ReadChartTextValue(reader, textArea);
            }
            else
            {
                reader.Skip();
            }
        }
        // Reads past the section's end element so the caller resumes at the next sibling.
        reader.Read();
    }

    private static void ReadChartTextValue(XmlReader reader, IChartTextAreaExtended textArea)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 10));
        }
        if (reader.LocalName != RecordTableEnumerator.b("", 10))
        {
            throw new XmlException(RecordTableEnumerator.b("", 10));
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            string name = reader.LocalName;
            // Only the one expected child name is handled; every other element is skipped whole.
            if (name == null || name != RecordTableEnumerator.b("", 10))
            {
                reader.Skip();
                continue;
            }
            // Before the text is stored, the target is flagged as formula-based: XlsChartTextArea
            // uses IsFormula and XlsChartDataLabels uses HasFormula, while other implementations
            // are left unflagged.
            XlsChartTextArea chartTextArea = textArea as XlsChartTextArea;
            if (chartTextArea != null)
            {
                chartTextArea.IsFormula = true;
            }
            else
            {
                XlsChartDataLabels dataLabels = textArea as XlsChartDataLabels;
                if (dataLabels != null)
                {
                    dataLabels.HasFormula = true;
                }
            }
            // ReadElementContentAsString moves past the child's end tag, so no Skip is needed; if
            // several matching children occur, the last one's text wins.
            textArea.Text = reader.ReadElementContentAsString();
        }
        reader.Read();
    }

    private static void ReadChartText(XmlReader reader, IChartTextAreaExtended textArea, WorksheetXmlReader worksheetReader, float? size)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 16));
        }
        if (textArea == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 16));
        }
        if (reader.LocalName != RecordTableEnumerator.b("", 16))
        {
            throw new XmlException(RecordTableEnumerator.b("", 16));
        }
        reader.Read();
        // Paragraphs are joined with newlines: a newline is appended before every paragraph except
        // the first, so three paragraphs give two separators.
        bool isFirstParagraph = true;
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            string name = reader.LocalName;
            if (name == null)
            {
                reader.Skip();
            }
            else if (name == RecordTableEnumerator.b("", 16))
            {
                ReadTextRotation(reader, textArea);
            }
            else if (name == RecordTableEnumerator.b("", 16))
            {
                ReadTextAreaProperties(reader, textArea);
            }
            else if (name == RecordTableEnumerator.b("", 16))
            {
                if (isFirstParagraph)
                {
                    isFirstParagraph = false;
                }
                else
                {
                    textArea.Text = textArea.Text + '\n';
                }
                // The worksheet reader and the optional size are passed on unchanged to the
                // paragraph reader.
                ReadAreaSize(reader, textArea, worksheetReader, size);
            }
            else
            {
                reader.Skip();
            }
        }
        reader.Read();
    }

    private static void ReadTextRotation(XmlReader reader, IChartTextArea textArea)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 4));
        }
        if (textArea == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 4));
        }
        if (reader.LocalName != RecordTableEnumerator.b("", 4))
        {
            throw new XmlException(RecordTableEnumerator.b("", 4));
        }
        // Rotation is optional; without the attribute the angle is left unchanged.
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 4)))
        {
            // XmlConvert.ToInt32 throws on non-integer or out-of-range text.
            int rotation = XmlConvert.ToInt32(reader.Value);
            // Values outside ±5,400,000 are ignored rather than clamped; inside the range the
            // division gives at most ±90.
            if (rotation >= -5400000 && rotation <= 5400000)
            {
                // Integer division truncates toward zero: -2,700,000 gives -45 and 1,000,000 gives
                // 16.
                textArea.TextRotationAngle = rotation / 60000;
            }
            reader.MoveToElement();
        }
        reader.Skip();
    }

    private static void ReadTextAreaProperties(XmlReader reader, IChartTextArea textArea)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 2));
        }
        if (textArea == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 2));
        }
        if (reader.LocalName != RecordTableEnumerator.b("", 2))
        {
            throw new XmlException(RecordTableEnumerator.b("", 2));
        }
        // The element is consumed without reading any of its content, which keeps the caller's
        // loop positioned on the next sibling.
        reader.Skip();
    }
}
