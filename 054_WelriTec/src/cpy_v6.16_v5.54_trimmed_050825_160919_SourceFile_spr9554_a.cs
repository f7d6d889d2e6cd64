/*
 * Reads XML describing a text box and copies what it finds into the box's Format settings: layout
 * flow, wrap mode, internal margins, vertical anchor, rotation, fit-to-text and a solid fill
 * color. All three methods follow one pattern. Each advances to the first element and returns if
 * it is empty, then walks nodes until it meets a node with the same local name, calling
 * SkipWhitespace after each step. ReadFillProperties and ReadTextBoxContent2 take a buffered
 * MemoryStream and rewind it themselves, and ReadTextBoxContent2 hands the fill child to
 * ReadFillProperties as a separate copied stream.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Xml;
using WelriTec;
using WelriTec.Fields;

internal partial class TextBoxParser : IDisposable
{
    /// <summary>
    /// Expects the reader to be positioned on the body element so that GetAttribute sees its
    /// attributes. isVerticalRotated only decides the fallback layout flow for an unrecognized
    /// value.
    /// </summary>
    private void ReadBodyProperties(XmlReader reader, TextBox textBox, bool isVerticalRotated)
    {
        // An element with no attributes returns here, so its child elements are not read either.
        if (reader.AttributeCount == 0)
        {
            return;
        }

        string elementName = reader.LocalName;
        string value = reader.GetAttribute(BookmarkStart.b("", 11));
        // Layout flow is left unchanged when the attribute is missing or empty, and any unmatched
        // value falls to one of the two top-to-bottom directions.
        if (!string.IsNullOrEmpty(value))
        {
            if (value == BookmarkStart.b("", 11))
            {
                textBox.Format.LayoutFlowAlt = WelriTec.Documents.TextDirection.RightToLeft;
            }
            else if (value == BookmarkStart.b("", 11))
            {
                textBox.Format.LayoutFlowAlt = WelriTec.Documents.TextDirection.LeftToRight;
            }
            else if (value == BookmarkStart.b("", 11))
            {
                textBox.Format.LayoutFlowAlt = WelriTec.Documents.TextDirection.RightToLeftRotated;
            }
            else if (isVerticalRotated)
            {
                textBox.Format.LayoutFlowAlt = WelriTec.Documents.TextDirection.TopToBottomRotated;
            }
            else
            {
                textBox.Format.LayoutFlowAlt = WelriTec.Documents.TextDirection.TopToBottom;
            }
        }

        value = reader.GetAttribute(BookmarkStart.b("", 11));
        // This is assigned even when the attribute is absent, so whatever ParseTextBoxWrapMode
        // returns for null replaces the current mode.
        textBox.Format.TextBoxWrapMode = ParseTextBoxWrapMode(value);

        value = reader.GetAttribute(BookmarkStart.b("", 11));
        if (!string.IsNullOrEmpty(value))
        {
            // The divisor scales the raw value, so "91440" becomes 7.2. A non-numeric value makes
            // float.Parse throw FormatException and stops the whole read.
            textBox.Format.InternalMargin.Left = float.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture) / 12700f;
        }

        value = reader.GetAttribute(BookmarkStart.b("", 11));
        if (!string.IsNullOrEmpty(value))
        {
            textBox.Format.InternalMargin.Top = float.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture) / 12700f;
        }

        value = reader.GetAttribute(BookmarkStart.b("", 11));
        if (!string.IsNullOrEmpty(value))
        {
            textBox.Format.InternalMargin.Right = float.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture) / 12700f;
        }

        value = reader.GetAttribute(BookmarkStart.b("", 11));
        if (!string.IsNullOrEmpty(value))
        {
            textBox.Format.InternalMargin.Bottom = float.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture) / 12700f;
        }

        value = reader.GetAttribute(BookmarkStart.b("", 11));
        // The anchor is always assigned: a missing or unmatched value resets it to Top.
        if (value == BookmarkStart.b("", 11))
        {
            textBox.Format.TextAnchor = ShapeVerticalAlignment.Bottom;
        }
        else if (value == BookmarkStart.b("", 11))
        {
            textBox.Format.TextAnchor = ShapeVerticalAlignment.Center;
        }
        else
        {
            textBox.Format.TextAnchor = ShapeVerticalAlignment.Top;
        }

        value = reader.GetAttribute(BookmarkStart.b("", 11));
        if (!string.IsNullOrEmpty(value))
        {
            // Rotate-text is the inverse of IsKnownTableElement for this value and is left
            // unchanged when the attribute is absent.
            textBox.Format.TextboxRotateText = !IsKnownTableElement(value);
        }

        // GetAttribute does not move the reader, so this loop normally does nothing while the
        // reader is still on the body element.
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }

        if (reader.IsEmptyElement)
        {
            return;
        }

        reader.Read();
        SkipWhitespace(reader);

        // Every node is visited in document order, so matching names are found at any depth, not
        // only among direct children.
        while (reader.LocalName != elementName && !reader.EOF)
        {
            bool consumed = false;
            if (reader.NodeType == XmlNodeType.Element)
            {
                string name = reader.LocalName;
                if (name == BookmarkStart.b("", 11))
                {
                    textBox.Format.IsFitShapeToText = true;
                }
                else if (name == BookmarkStart.b("", 11))
                {
                    textBox.Format.IsFitShapeToText = false;
                }
                else if (name == BookmarkStart.b("", 11))
                {
                    // The buffered subtree consumes the whole element from the outer reader, which
                    // is why consumed is set and the extra Read below is skipped.
                    using (XmlReader subtree = ReadBufferedSubtree(reader))
                    {
                        if (SeekElement(subtree, BookmarkStart.b("", 11), BookmarkStart.b("", 11)))
                        {
                            string rotation = subtree.GetAttribute(BookmarkStart.b("", 11));
                            if (rotation != null)
                            {
                                // The value is scaled and its sign flipped, so "5400000" becomes
                                // -90.
                                textBox.Format.Rotation = -(float.Parse(rotation, NumberStyles.Float, CultureInfo.InvariantCulture) / 60000f);
                            }
                        }
                    }
                    consumed = true;
                }

                if (!consumed)
                {
                    reader.Read();
                }
            }
            else
            {
                reader.Read();
            }
            SkipWhitespace(reader);
        }
    }

    private void ReadFillProperties(MemoryStream stream, TextBox textBox)
    {
        // The stream may already have been written or read, so it is rewound before parsing.
        stream.Position = 0L;
        XmlReader reader = DocumentIoHelpers.CreateXmlReader(stream);

        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }

        // A different root element throws, with its local name appended to the message.
        if (reader.LocalName != BookmarkStart.b("", 15))
        {
            throw new XmlException(BookmarkStart.b("", 15) + reader.LocalName);
        }

        if (reader.IsEmptyElement)
        {
            return;
        }

        string elementName = reader.LocalName;
        reader.Read();
        SkipWhitespace(reader);
        // Color.Empty marks "no color found". When several color elements match, the last one read
        // wins.
        Color color = Color.Empty;

        while (reader.LocalName != elementName && !reader.EOF)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                string name = reader.LocalName;
                if (name == BookmarkStart.b("", 15))
                {
                    string schemeKey = reader.GetAttribute(BookmarkStart.b("", 15));
                    // A scheme key with no entry in the document's color scheme is ignored, and
                    // any color found earlier is kept.
                    if (!string.IsNullOrEmpty(schemeKey) && document.ColorScheme.ContainsKey(schemeKey))
                    {
                        string schemeColor = document.ColorScheme[schemeKey];
                        color = ParseColor2(schemeColor);
                    }
                }
                else if (name == BookmarkStart.b("", 15))
                {
                    string colorValue = reader.GetAttribute(BookmarkStart.b("", 15));
                    if (!string.IsNullOrEmpty(colorValue))
                    {
                        color = ParseColor2(colorValue);
                    }
                }
            }
            reader.Read();
            SkipWhitespace(reader);
        }

        // The fill is changed only when a color was found, and the fill type is then forced to a
        // solid color.
        if (!color.IsEmpty)
        {
            textBox.Format.FillEfects.Color = color;
            textBox.Format.FillEfects.Type = WelriTec.Documents.BackgroundType.Color;
        }
    }

    private void ReadTextBoxContent2(MemoryStream stream, TextBox textBox)
    {
        stream.Position = 0L;
        XmlReader reader = DocumentIoHelpers.CreateXmlReader(stream);

        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }

        // The same root check as in ReadFillProperties, applied to the content element.
        if (reader.LocalName != BookmarkStart.b("", 3))
        {
            throw new XmlException(string.Concat(BookmarkStart.b("", 3), reader.LocalName));
        }

        if (reader.IsEmptyElement)
        {
            return;
        }

        string elementName = reader.LocalName;
        reader.Read();
        SkipWhitespace(reader);

        while (reader.LocalName != elementName && !reader.EOF)
        {
            bool consumed = false;
            if (reader.NodeType == XmlNodeType.Element)
            {
                string name = reader.LocalName;
                if (name == BookmarkStart.b("", 3)
                    || name == BookmarkStart.b("", 3))
                {
                    // Copying the node advances the reader past the whole element, so these
                    // elements are passed over without their descendants being examined here.
                    using (CopyNodeToStream(reader))
                    {
                    }
                    consumed = true;
                }
                else if (name == BookmarkStart.b("", 3))
                {
                    using (MemoryStream fillStream = CopyNodeToStream(reader))
                    {
                        // ReadFillProperties rewinds the copy itself and parses it with its own
                        // reader, leaving this reader on the node after the fill element.
                        ReadFillProperties(fillStream, textBox);
                    }
                    consumed = true;
                }
                else if (name == BookmarkStart.b("", 3)
                    || name == BookmarkStart.b("", 3))
                {
                    using (CopyNodeToStream(reader))
                    {
                    }
                    consumed = true;
                }

                // Elements that were not copied are stepped into with a single Read, so their
                // descendants are still visited by this loop.
                if (!consumed)
                {
                    reader.Read();
                }
            }
            else
            {
                reader.Read();
            }
            SkipWhitespace(reader);
        }
    }
}
