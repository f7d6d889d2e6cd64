/*
 * Turns one shape element into a picture: either a paragraph returned to the caller, items added
 * to the caller's collection, or a result from ReadDocument2 when the shape is not read as a
 * picture. The element is first copied into a memory stream. That stream is then rewound and
 * re-read in several separate passes, each looking for one child element that carries image data,
 * options, cropping, rotation, border or descriptive text. ResolveColor, ReadPictureAttributes and
 * ReadPictureOptions handle the color, image and option parts. The FieldOpen flag and the field
 * stack link the first pass to the final field-end handling.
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

internal partial class CharacterFormatReader
{
    /// <summary>
    /// Loads the shape data.
    /// </summary>
    private ParagraphBase ReadShapeParagraph(XmlReader shapeReader, ParagraphItemCollection items, ref MemoryStream shapeStream)
    {
        // The reader must be positioned on the expected element; any other element raises an
        // XmlException before anything is read.
        if (shapeReader.LocalName != BookmarkStart.b("", 0))
        {
            throw new XmlException(BookmarkStart.b("", 0));
        }

        // The whole element is copied into shapeStream, which the caller also receives through the
        // ref parameter. Every later pass opens its own reader over this same stream.
        shapeStream = ReadNodeToStream(shapeReader);
        XmlReader reader = XmlReaderFactory.cnm(shapeStream);
        // Advances past non-element nodes so the reader starts on the root element.
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }
        // FieldOpen records the result of TryReadParagraphItem and decides how the method ends.
        FieldOpen = TryReadParagraphItem(reader, items);

        reader = XmlReaderFactory.cnm(shapeStream);
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }

        // When IsDefaultAttribute returns false, the stream is rewound and ReadDocument2 builds
        // the result, so no picture is created.
        if (!IsDefaultAttribute(reader))
        {
            shapeStream.Position = 0L;
            return ReadDocument2(shapeStream);
        }

        DocPicture picture = new DocPicture(document);
        string imageReference = null;
        string imageSource = null;
        // The located child is copied on its own and handed to ReadPictureAttributes, which fills
        // imageReference and imageSource. Both stay null if that child is not the expected
        // element.
        MoveToNamedElement(reader, BookmarkStart.b("", 0), BookmarkStart.b("", 0));
        MemoryStream imageDataStream = ReadNodeToStream(reader);
        ReadPictureAttributes(imageDataStream, picture, ref imageReference, ref imageSource);

        // The header flag depends on pendingText starting with either of two prefixes. It is
        // passed to both AddPicture and LoadImage.
        bool isHeader = pendingText.StartsWith(BookmarkStart.b("", 0)) || pendingText.StartsWith(BookmarkStart.b("", 0));
        picture.IsHeaderPicture = isHeader;

        // A reference takes priority over a source. If neither was found, or the image cannot be
        // loaded, the method returns null and adds nothing to items.
        if (imageReference != null)
        {
            AddPicture(picture, imageReference, isHeader, false);
        }
        else
        {
            if (imageSource == null)
            {
                return null;
            }
            Image image = LoadImage(imageSource, isHeader, false);
            if (image == null)
            {
                return null;
            }
            picture.LoadImage(image);
        }

        // Each remaining pass rewinds and reopens the stream. When its element is absent, that
        // block is skipped and the picture keeps its defaults.
        shapeStream.Position = 0L;
        reader = XmlReaderFactory.cnm(shapeStream);
        if (MoveToNamedElement(reader, BookmarkStart.b("", 0), BookmarkStart.b("", 0)))
        {
            using (MemoryStream optionsStream = ReadNodeToStream(reader))
            {
                ReadPictureOptions(optionsStream, picture);
            }
        }

        shapeStream.Position = 0L;
        reader = XmlReaderFactory.cnm(shapeStream);
        if (MoveToNamedElement(reader, BookmarkStart.b("", 0), BookmarkStart.b("", 0)))
        {
            string cropBottom = reader.GetAttribute(BookmarkStart.b("", 0));
            if (cropBottom != null && cropBottom.Trim().Length > 0)
            {
                // Each crop attribute is divided by 100000, so 25000 becomes 0.25. Null or blank
                // attributes are skipped, and parsing uses the invariant culture.
                picture.CropFromBottom = float.Parse(cropBottom, NumberStyles.Float, CultureInfo.InvariantCulture) / 100000f;
            }
            string cropLeft = reader.GetAttribute(BookmarkStart.b("", 0));
            if (cropLeft != null && cropLeft.Trim().Length > 0)
            {
                picture.CropFromLeft = float.Parse(cropLeft, NumberStyles.Float, CultureInfo.InvariantCulture) / 100000f;
            }
            string cropRight = reader.GetAttribute(BookmarkStart.b("", 0));
            if (cropRight != null && cropRight.Trim().Length > 0)
            {
                picture.CropFromRight = float.Parse(cropRight, NumberStyles.Float, CultureInfo.InvariantCulture) / 100000f;
            }
            string cropTop = reader.GetAttribute(BookmarkStart.b("", 0));
            if (cropTop != null && cropTop.Trim().Length > 0)
            {
                picture.CropFromTop = float.Parse(cropTop, NumberStyles.Float, CultureInfo.InvariantCulture) / 100000f;
            }
        }

        shapeStream.Position = 0L;
        reader = XmlReaderFactory.cnm(shapeStream);
        if (MoveToNamedElement(reader, BookmarkStart.b("", 0), BookmarkStart.b("", 0)))
        {
            string rotation = reader.GetAttribute(BookmarkStart.b("", 0));
            if (rotation != null)
            {
                // Rotation is divided by 60000, so 5400000 becomes 90.
                picture.Rotation = float.Parse(rotation, NumberStyles.Float, CultureInfo.InvariantCulture) / 60000f;
            }
        }

        shapeStream.Position = 0L;
        reader = XmlReaderFactory.cnm(shapeStream);
        if (MoveToNamedElement(reader, BookmarkStart.b("", 0), BookmarkStart.b("", 0)))
        {
            string lineWidth = reader.GetAttribute(BookmarkStart.b("", 0));
            string lineStyle = reader.GetAttribute(BookmarkStart.b("", 0));
            // hasBorder turns true only when one of two fill children is seen. The loop walks
            // sibling elements until it reaches the closing element name.
            bool hasBorder = false;
            reader.Read();
            SkipWhitespace(reader);
            while (reader.NodeType == XmlNodeType.Element && reader.LocalName != BookmarkStart.b("", 0))
            {
                string name = reader.LocalName;
                if (name != null)
                {
                    if (name == BookmarkStart.b("", 0))
                    {
                        // This child clears hasBorder, so the check below stops the scan.
                        hasBorder = false;
                    }
                    else if (name == BookmarkStart.b("", 0) || name == BookmarkStart.b("", 0))
                    {
                        // A fill child sets default border values: single style, width 0.5, plus
                        // shape attributes 459 and 508. A later width or style attribute can
                        // override them.
                        hasBorder = true;
                        picture.Borders.BorderType = BorderStyle.Single;
                        picture.Borders.LineWidth = 0.5f;
                        picture.SetShapeAttr(459, FloatComparer.cnw(6350f, 2));
                        picture.SetShapeAttr(508, true);
                    }
                    else if (name == BookmarkStart.b("", 0))
                    {
                        string colorName = reader.GetAttribute(BookmarkStart.b("", 0));
                        // The color is applied only if a fill child has already set hasBorder, so
                        // a color child before it has no effect. An empty parsed color leaves
                        // Borders.Color unchanged, but the scheme name is still stored.
                        string schemeColor = ResolveColor(colorName, document);
                        if (hasBorder)
                        {
                            Color color = ParseColor(schemeColor);
                            if (!color.IsEmpty)
                            {
                                picture.Borders.Color = color;
                                picture.SetShapeAttr(448, color);
                            }
                            picture.Borders.ColorShemeName = colorName;
                        }
                    }
                    else if (name == BookmarkStart.b("", 0))
                    {
                        string colorValue = reader.GetAttribute(BookmarkStart.b("", 0));
                        if (colorValue != null && hasBorder)
                        {
                            Color color = ParseColor(colorValue);
                            picture.Borders.Color = color;
                            picture.SetShapeAttr(448, color);
                        }
                    }
                }

                // The scan ends at the first child that leaves hasBorder false, including an
                // unrecognised first child.
                if (!hasBorder)
                {
                    break;
                }
                reader.Read();
                SkipWhitespace(reader);
            }

            if (hasBorder)
            {
                if (lineWidth != null)
                {
                    // The width is divided by 12700, so 12700 becomes 1. Convert.ToSingle parses
                    // with the current culture, unlike the invariant parsing used elsewhere in
                    // this method.
                    picture.Borders.LineWidth = Convert.ToSingle(lineWidth) / 12700f;
                    picture.SetShapeAttr(459, FloatComparer.cnw(6350f, 2));
                }
                if (lineStyle != null)
                {
                    picture.Borders.BorderType = LookupBorderStyle(lineStyle);
                }
            }
        }

        shapeStream.Position = 0L;
        reader = XmlReaderFactory.cnm(shapeStream);
        if (MoveToNamedElement(reader, BookmarkStart.b("", 0), BookmarkStart.b("", 0)))
        {
            // Alternative text and title are overwritten only by non-empty attribute values.
            string text = reader.GetAttribute(BookmarkStart.b("", 0));
            if (!string.IsNullOrEmpty(text))
            {
                picture.AlternativeText = text;
            }
            text = reader.GetAttribute(BookmarkStart.b("", 0));
            if (!string.IsNullOrEmpty(text))
            {
                picture.Title = text;
            }
        }

        // The earlier reader is closed, and a fresh one over the rewound stream feeds
        // ReadPictureParagraph.
        reader.Close();
        shapeStream.Position = 0L;
        reader = XmlReaderFactory.cnm(shapeStream);
        // ImageData is set to the picture itself.
        picture.ImageData = picture;

        // With no field open, the paragraph goes straight back to the caller.
        if (!FieldOpen)
        {
            return ReadPictureParagraph(reader, picture);
        }

        // With a field open, the paragraph and a new field-end mark are appended to items. The end
        // mark is attached to the current field and popped only if the stack is non-empty. The
        // method returns null because the output is already in items.
        AddParagraphItems(ReadPictureParagraph(reader, picture), items);
        FieldMark fieldEnd = new FieldMark(document, FieldMarkType.FieldEnd);
        if (FieldStack().Count > 0)
        {
            CurrentField().End = fieldEnd;
            FieldStack().Pop();
        }
        AddParagraphItems(fieldEnd, items);
        FieldOpen = false;
        return null;
    }

    /// <summary>
    /// Converts the color from OOXML color name 
    /// </summary>
    private string ResolveColor(string colorName, Document targetDocument)
    {
        // Null or empty names give null. A direct color scheme key is tried first, then the name
        // mapped by ColorSchemeHelper.hrd. If neither key exists, the result is null.
        string result = null;
        if (string.IsNullOrEmpty(colorName))
        {
            return result;
        }

        if (targetDocument.ColorScheme.ContainsKey(colorName))
        {
            result = targetDocument.ColorScheme[colorName];
            return result;
        }

        string mappedName = ColorSchemeHelper.hrd(colorName);
        if (targetDocument.ColorScheme.ContainsKey(mappedName))
        {
            result = targetDocument.ColorScheme[mappedName];
        }
        return result;
    }

    /// <summary>
    ///  Loads the vml image shape data
    /// </summary>
    private void ReadPictureAttributes(MemoryStream imageDataStream, DocPicture picture, ref string imageReference, ref string imageSource)
    {
        XmlReader reader = XmlReaderFactory.cnm(imageDataStream);
        // If the root is not the expected element, the method returns without touching either ref
        // argument.
        if (reader.LocalName != BookmarkStart.b("", 15))
        {
            return;
        }

        imageReference = reader.GetAttribute(BookmarkStart.b("", 15), namespaceUris[BookmarkStart.b("", 15)]);
        imageSource = reader.GetAttribute(BookmarkStart.b("", 15), namespaceUris[BookmarkStart.b("", 15)]);
        reader.Read();
        SkipWhitespace(reader);

        // The loop stops at the closing element name or at a node with no local name, such as the
        // end of the stream.
        while (reader.LocalName != BookmarkStart.b("", 15) && !string.IsNullOrEmpty(reader.LocalName))
        {
            string name = reader.LocalName;
            if (name == BookmarkStart.b("", 15))
            {
                string alpha = reader.GetAttribute(BookmarkStart.b("", 15));
                if (!string.IsNullOrEmpty(alpha))
                {
                    // Alpha is divided by 1000, so 50000 becomes 50.
                    picture.AlphaModFix = float.Parse(alpha, NumberStyles.Float, CultureInfo.InvariantCulture) / 1000f;
                }
            }
            else if (name == BookmarkStart.b("", 15))
            {
                picture.Color = PictureColor.Grayscale;
            }
            else if (name == BookmarkStart.b("", 15))
            {
                picture.Color = PictureColor.BlackAndWhite;
            }
            else if (name == BookmarkStart.b("", 15))
            {
                // A value matching the first pattern has a fixed substring removed and is used
                // unscaled. Otherwise, a value matching the second pattern is divided by 1000, so
                // 40000 becomes 40. Values matching neither are ignored.
                Regex primaryPattern = new Regex(BookmarkStart.b("", 15));
                Regex fallbackPattern = new Regex(BookmarkStart.b("", 15));

                string brightness = reader.GetAttribute(BookmarkStart.b("", 15));
                if (!string.IsNullOrEmpty(brightness) && primaryPattern.IsMatch(brightness))
                {
                    picture.Brightness = float.Parse(brightness.Replace(BookmarkStart.b("", 15), string.Empty), NumberStyles.Float, CultureInfo.InvariantCulture);
                }
                else if (!string.IsNullOrEmpty(brightness) && fallbackPattern.IsMatch(brightness))
                {
                    picture.Brightness = float.Parse(brightness, NumberStyles.Float, CultureInfo.InvariantCulture) / 1000f;
                }

                string contrast = reader.GetAttribute(BookmarkStart.b("", 15));
                if (!string.IsNullOrEmpty(contrast) && primaryPattern.IsMatch(contrast))
                {
                    picture.Contrast = float.Parse(contrast.Replace(BookmarkStart.b("", 15), string.Empty), NumberStyles.Float, CultureInfo.InvariantCulture);
                }
                else if (!string.IsNullOrEmpty(contrast) && fallbackPattern.IsMatch(contrast))
                {
                    picture.Contrast = float.Parse(contrast, NumberStyles.Float, CultureInfo.InvariantCulture) / 1000f;
                }
            }

            reader.Read();
            SkipWhitespace(reader);
        }
    }

    /// <summary>
    /// ChromaKey is set only when owner is a DocPicture and two nested elements are found in turn.
    /// The attribute value is passed unchanged to ParseColor.
    /// </summary>
    private void ReadPictureOptions(MemoryStream optionsStream, IDocumentObject owner)
    {
        XmlReader reader = XmlReaderFactory.cnm(optionsStream);
        if (!(owner is DocPicture))
        {
            return;
        }
        if (!MoveToNamedElement(reader, BookmarkStart.b("", 19), BookmarkStart.b("", 19)))
        {
            return;
        }
        if (!MoveToNamedElement(reader, BookmarkStart.b("", 19), BookmarkStart.b("", 19)))
        {
            return;
        }
        string colorValue = reader.GetAttribute(BookmarkStart.b("", 19));
        (owner as DocPicture).ChromaKey = ParseColor(colorValue);
    }
}
