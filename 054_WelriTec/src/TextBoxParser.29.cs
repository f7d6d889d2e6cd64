/*
 * Reads one picture element of a text-box paragraph into a DocPicture, or hands it to ReadShape
 * when SkipElement reports false. The picture node is copied once into a memory stream. Each later
 * step rewinds that stream, opens a fresh reader and seeks its own sub-element: the image
 * reference and colour effects, chroma key, crop, rotation, outline, and descriptive text. A field
 * opened by TryReadParagraphItem is tracked in the shared hasOpenField flag, and the method then
 * closes that field itself. ResolveColor maps scheme colour names through the document's colour
 * scheme.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;

internal partial class TextBoxParser
{
    /// <summary>
    /// Returns the item for the caller to append. It returns null when the picture has neither an
    /// image source nor an image id, or when the image fails to load. It also returns null when it
    /// has already appended the picture and a field end to items itself. The ref stream hands the
    /// copied node back to the caller.
    /// </summary>
    private ParagraphBase ReadPicture(XmlReader reader, ParagraphItemCollection items, ref MemoryStream stream)
    {
        // Precondition: the reader must sit on the expected element, otherwise an XmlException is
        // thrown.
        if (reader.LocalName != "")
        {
            throw new XmlException("");
        }

        stream = CopyNodeToStream(reader);
        XmlReader xmlReader = DocumentIoHelpers.CreateXmlReader(stream);
        // A newly created reader starts before the root, so this loop advances it to the first
        // element.
        while (xmlReader.NodeType != XmlNodeType.Element)
        {
            xmlReader.Read();
        }
        // The result is kept in the field hasOpenField and decides, at the end, who appends the
        // picture.
        hasOpenField = TryReadParagraphItem(xmlReader, items);

        // A new reader is needed because TryReadParagraphItem may have advanced the previous one.
        xmlReader = DocumentIoHelpers.CreateXmlReader(stream);
        while (xmlReader.NodeType != XmlNodeType.Element)
        {
            xmlReader.Read();
        }
        if (!SkipElement(xmlReader))
        {
            // The stream is rewound so that ReadShape parses the whole node from its start.
            stream.Position = 0L;
            return ReadShape(stream);
        }

        DocPicture picture = new DocPicture(document);
        string imageSource = null;
        string imageId = null;
        // Positions the reader on the image element and copies only that subtree for
        // ReadPictureAttributes.
        SeekElement(xmlReader, "", "");
        MemoryStream pictureStream = CopyNodeToStream(xmlReader);
        ReadPictureAttributes(pictureStream, picture, ref imageSource, ref imageId);

        // Header status depends on the partName prefix and is passed on to image loading.
        bool isHeaderPicture = partName.StartsWith("") || partName.StartsWith("");
        picture.IsHeaderPicture = isHeaderPicture;

        // An image source takes precedence over an image id. If both are absent, the picture is
        // dropped.
        if (imageSource != null)
        {
            LoadPictureImage(picture, imageSource, isHeaderPicture, false);
        }
        else
        {
            if (imageId == null)
            {
                return null;
            }
            Image image = LoadImage(imageId, isHeaderPicture, false);
            if (image == null)
            {
                return null;
            }
            picture.LoadImage(image);
        }

        // Each block below repeats the same steps: rewind, new reader, seek. When SeekElement
        // fails, the block is skipped and the picture keeps its defaults.
        stream.Position = 0L;
        xmlReader = DocumentIoHelpers.CreateXmlReader(stream);
        if (SeekElement(xmlReader, "", ""))
        {
            using (MemoryStream chromaStream = CopyNodeToStream(xmlReader))
            {
                ReadChromaKey(chromaStream, picture);
            }
        }

        stream.Position = 0L;
        xmlReader = DocumentIoHelpers.CreateXmlReader(stream);
        if (SeekElement(xmlReader, "", ""))
        {
            string cropBottom = xmlReader.GetAttribute("");
            if (cropBottom != null && cropBottom.Trim().Length > 0)
            {
                // Each crop value is divided by 100000, so 25000 becomes 0.25. Blank or whitespace
                // attributes are skipped, but non-numeric text makes float.Parse throw.
                picture.CropFromBottom = float.Parse(cropBottom, NumberStyles.Float, CultureInfo.InvariantCulture) / 100000f;
            }
            string cropLeft = xmlReader.GetAttribute("");
            if (cropLeft != null && cropLeft.Trim().Length > 0)
            {
                picture.CropFromLeft = float.Parse(cropLeft, NumberStyles.Float, CultureInfo.InvariantCulture) / 100000f;
            }
            string cropRight = xmlReader.GetAttribute("");
            if (cropRight != null && cropRight.Trim().Length > 0)
            {
                picture.CropFromRight = float.Parse(cropRight, NumberStyles.Float, CultureInfo.InvariantCulture) / 100000f;
            }
            string cropTop = xmlReader.GetAttribute("");
            if (cropTop != null && cropTop.Trim().Length > 0)
            {
                picture.CropFromTop = float.Parse(cropTop, NumberStyles.Float, CultureInfo.InvariantCulture) / 100000f;
            }
        }

        stream.Position = 0L;
        xmlReader = DocumentIoHelpers.CreateXmlReader(stream);
        if (SeekElement(xmlReader, "", ""))
        {
            string rotation = xmlReader.GetAttribute("");
            if (rotation != null)
            {
                // Divided by 60000, so 5400000 becomes 90. Only null is checked here, so an empty
                // attribute would throw.
                picture.Rotation = float.Parse(rotation, NumberStyles.Float, CultureInfo.InvariantCulture) / 60000f;
            }
        }

        stream.Position = 0L;
        xmlReader = DocumentIoHelpers.CreateXmlReader(stream);
        if (SeekElement(xmlReader, "", ""))
        {
            string lineWidth = xmlReader.GetAttribute("");
            string lineStyle = xmlReader.GetAttribute("");
            bool hasBorder = false;
            // Steps from the outline element onto its first child.
            xmlReader.Read();
            SkipWhitespace(xmlReader);
            // Walks the sibling children until the terminating name or a non-element node.
            while (xmlReader.NodeType == XmlNodeType.Element && xmlReader.LocalName != "")
            {
                string elementName = xmlReader.LocalName;
                if (elementName == "")
                {
                    // Since hasBorder starts false, a first child that is neither of the two
                    // border kinds ends the loop at the break below. Colour children only count
                    // after a border child has been seen.
                    hasBorder = false;
                }
                else if (elementName == "" || elementName == "")
                {
                    // These defaults apply when the outline has no width or style attributes. The
                    // block after the loop overwrites them otherwise.
                    hasBorder = true;
                    picture.Borders.BorderType = BorderStyle.Single;
                    picture.Borders.LineWidth = 0.5f;
                    picture.SetShapeAttr(459, FloatComparer.Round(6350f, 2));
                    picture.SetShapeAttr(508, true);
                }
                else if (elementName == "")
                {
                    string schemeColor = xmlReader.GetAttribute("");
                    string resolvedColor = ResolveColor(schemeColor, document);
                    if (hasBorder)
                    {
                        Color color = ParseColor2(resolvedColor);
                        // An empty parsed colour leaves the border colour unchanged, but the
                        // scheme name is still stored.
                        if (!color.IsEmpty)
                        {
                            picture.Borders.Color = color;
                            picture.SetShapeAttr(448, color);
                        }
                        picture.Borders.ColorShemeName = schemeColor;
                    }
                }
                else if (elementName == "")
                {
                    string colorValue = xmlReader.GetAttribute("");
                    if (colorValue != null && hasBorder)
                    {
                        Color color = ParseColor2(colorValue);
                        picture.Borders.Color = color;
                        picture.SetShapeAttr(448, color);
                    }
                }

                if (!hasBorder)
                {
                    break;
                }
                xmlReader.Read();
                SkipWhitespace(xmlReader);
            }

            if (hasBorder)
            {
                if (lineWidth != null)
                {
                    // Divided by 12700, so 6350 becomes 0.5.
                    picture.Borders.LineWidth = Convert.ToSingle(lineWidth) / 12700f;
                    picture.SetShapeAttr(459, FloatComparer.Round(6350f, 2));
                }
                if (lineStyle != null)
                {
                    picture.Borders.BorderType = LookupBorderStyle(lineStyle);
                }
            }
        }

        stream.Position = 0L;
        xmlReader = DocumentIoHelpers.CreateXmlReader(stream);
        if (SeekElement(xmlReader, "", ""))
        {
            // Empty attributes leave the existing alternative text and title unchanged.
            string text = xmlReader.GetAttribute("");
            if (!string.IsNullOrEmpty(text))
            {
                picture.AlternativeText = text;
            }
            text = xmlReader.GetAttribute("");
            if (!string.IsNullOrEmpty(text))
            {
                picture.Title = text;
            }
        }

        // The last reader is closed, and a new one over the rewound stream goes to
        // ApplyPictureFormat.
        xmlReader.Close();
        stream.Position = 0L;
        xmlReader = DocumentIoHelpers.CreateXmlReader(stream);
        picture.ImageData = picture;

        // With no open field, the caller appends the formatted picture.
        if (!hasOpenField)
        {
            return ApplyPictureFormat(xmlReader, picture);
        }

        // With an open field, the picture is appended first and then a FieldEnd mark. If the field
        // stack is not empty, that mark becomes the current field's end and the field is popped.
        // The flag is then reset so that the next picture is not treated as field content.
        AppendParagraphItem(ApplyPictureFormat(xmlReader, picture), items);
        FieldMark fieldEnd = new FieldMark(document, FieldMarkType.FieldEnd);
        if (FieldStack().Count > 0)
        {
            CurrentField().End = fieldEnd;
            FieldStack().Pop();
        }
        AppendParagraphItem(fieldEnd, items);
        hasOpenField = false;
        return null;
    }

    /// <summary>
    /// Tries the exact name first and then the normalized key. It returns null for a null or empty
    /// name or an unknown key.
    /// </summary>
    private string ResolveColor(string colorName, Document doc)
    {
        if (!string.IsNullOrEmpty(colorName))
        {
            if (doc.ColorScheme.ContainsKey(colorName))
            {
                return doc.ColorScheme[colorName];
            }

            string schemeKey = ColorKeyNormalizer.Normalize(colorName);
            if (doc.ColorScheme.ContainsKey(schemeKey))
            {
                return doc.ColorScheme[schemeKey];
            }
        }
        return null;
    }

    /// <summary>
    /// Works on the copied image subtree. If its root is not the expected element, the method
    /// returns and leaves both ref values untouched.
    /// </summary>
    private void ReadPictureAttributes(MemoryStream stream, DocPicture picture, ref string imageSource, ref string imageId)
    {
        XmlReader xmlReader = DocumentIoHelpers.CreateXmlReader(stream);
        if (xmlReader.LocalName != "")
        {
            return;
        }

        // These are namespaced attributes, and each is null when absent.
        imageSource = xmlReader.GetAttribute("", namespaceUris[""]);
        imageId = xmlReader.GetAttribute("", namespaceUris[""]);
        xmlReader.Read();
        SkipWhitespace(xmlReader);

        // Stops at the terminating name, or at an empty LocalName, which the reader reports at end
        // of input.
        while (xmlReader.LocalName != "" && !string.IsNullOrEmpty(xmlReader.LocalName))
        {
            string elementName = xmlReader.LocalName;
            if (elementName == "")
            {
                string alpha = xmlReader.GetAttribute("");
                if (!string.IsNullOrEmpty(alpha))
                {
                    // Divided by 1000, so 50000 becomes 50.
                    picture.AlphaModFix = float.Parse(alpha, NumberStyles.Float, CultureInfo.InvariantCulture) / 1000f;
                }
            }
            else if (elementName == "")
            {
                picture.Color = PictureColor.Grayscale;
            }
            else if (elementName == "")
            {
                picture.Color = PictureColor.BlackAndWhite;
            }
            else if (elementName == "")
            {
                // The two patterns choose a format. A value matching the suffix pattern is parsed
                // after the suffix is removed, and a plain number is divided by 1000. A value
                // matching neither leaves the property unchanged.
                Regex suffixPattern = new Regex("");
                Regex numberPattern = new Regex("");

                string brightness = xmlReader.GetAttribute("");
                if (!string.IsNullOrEmpty(brightness) && suffixPattern.IsMatch(brightness))
                {
                    picture.Brightness = float.Parse(brightness.Replace("", string.Empty), NumberStyles.Float, CultureInfo.InvariantCulture);
                }
                else if (!string.IsNullOrEmpty(brightness) && numberPattern.IsMatch(brightness))
                {
                    picture.Brightness = float.Parse(brightness, NumberStyles.Float, CultureInfo.InvariantCulture) / 1000f;
                }

                string contrast = xmlReader.GetAttribute("");
                if (!string.IsNullOrEmpty(contrast) && suffixPattern.IsMatch(contrast))
                {
                    picture.Contrast = float.Parse(contrast.Replace("", string.Empty), NumberStyles.Float, CultureInfo.InvariantCulture);
                }
                else if (!string.IsNullOrEmpty(contrast) && numberPattern.IsMatch(contrast))
                {
                    picture.Contrast = float.Parse(contrast, NumberStyles.Float, CultureInfo.InvariantCulture) / 1000f;
                }
            }

            // Each pass moves to the next node, skipping whitespace, so that every child is
            // inspected once.
            xmlReader.Read();
            SkipWhitespace(xmlReader);
        }
    }

    /// <summary>
    /// Acts only on DocPicture owners. Both seeks must succeed in order, and the second one
    /// searches forward from where the first one stopped.
    /// </summary>
    private void ReadChromaKey(MemoryStream stream, IDocumentObject owner)
    {
        XmlReader xmlReader = DocumentIoHelpers.CreateXmlReader(stream);
        if (owner is DocPicture && SeekElement(xmlReader, "", "") && SeekElement(xmlReader, "", ""))
        {
            string colorValue = xmlReader.GetAttribute("");
            (owner as DocPicture).ChromaKey = ParseColor2(colorValue);
        }
    }
}
