/*
 * Turns one buffered shape element into a picture item, or hands it to ParseShapes when the shape
 * is not the picture kind. ParseShape copies the element into a MemoryStream once, then rewinds it
 * and opens a fresh reader for each part it reads: image reference, effects, image attributes,
 * crop, rotation, outline and descriptive text. A forward-only reader cannot go back, so each
 * lookup needs its own pass. The hasNestedGroup field, set by TryReadParagraphItem, decides
 * whether the picture is returned or added to the collection together with a closing field mark.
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

internal partial class DocGraphicsReader : IDisposable
{
    /// <summary>
    /// The caller gets the buffered copy back through bufferedStream. The first check throws
    /// XmlException when the reader is not on the expected element, so the reader must already be
    /// positioned on it.
    /// </summary>
    private ParagraphBase ParseShape(XmlReader reader, ParagraphItemCollection collection, ref MemoryStream bufferedStream)
    {
        if (reader.LocalName != BookmarkStart.b("", 5))
        {
            throw new XmlException(BookmarkStart.b("", 5));
        }
        bufferedStream = CopyNodeToStream(reader);
        reader = XmlReaderFactory.Create(bufferedStream);
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }
        // This first pass only sets hasNestedGroup. The stream is then read again from a new
        // reader, because this pass may have moved past the nodes the checks below need.
        hasNestedGroup = TryReadParagraphItem(reader, collection);
        reader = XmlReaderFactory.Create(bufferedStream);
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }
        // Shapes that fail the attribute test go to ParseShapes. The stream is rewound first so
        // that it sees the whole element.
        if (!MatchesAttributeValue(reader))
        {
            bufferedStream.Position = 0;
            return ParseShapes(bufferedStream);
        }

        DocPicture picture = new DocPicture(document);
        string blipId = null;
        string blipEmbedId = null;
        // ApplyPictureEffects fills blipId and blipEmbedId. They stay null if the found node is
        // not the element it expects.
        FindElement(reader, BookmarkStart.b("", 5), BookmarkStart.b("", 5));
        MemoryStream effectStream = CopyNodeToStream(reader);
        ApplyPictureEffects(effectStream, picture, ref blipId, ref blipEmbedId);

        bool isHeaderPicture = bookmarkPrefix.StartsWith(BookmarkStart.b("", 5)) || bookmarkPrefix.StartsWith(BookmarkStart.b("", 5));
        picture.IsHeaderPicture = isHeaderPicture;
        // blipId takes priority over blipEmbedId. With neither id, or with an embedded image that
        // LoadImage returns as null, no item is produced and null is returned.
        if (blipId != null)
        {
            LoadPicture(picture, blipId, isHeaderPicture, false);
        }
        else if (blipEmbedId != null)
        {
            Image image = LoadImage(blipEmbedId, isHeaderPicture, false);
            if (image == null)
            {
                return null;
            }
            picture.LoadImage(image);
        }
        else
        {
            return null;
        }

        // From here on, each optional part rewinds bufferedStream and creates a new reader,
        // because FindElement moves the previous reader forward past earlier nodes.
        bufferedStream.Position = 0;
        reader = XmlReaderFactory.Create(bufferedStream);
        if (FindElement(reader, BookmarkStart.b("", 5), BookmarkStart.b("", 5)))
        {
            using (MemoryStream attributeStream = CopyNodeToStream(reader))
            {
                ApplyImageAttributes(attributeStream, picture);
            }
        }

        bufferedStream.Position = 0;
        reader = XmlReaderFactory.Create(bufferedStream);
        if (FindElement(reader, BookmarkStart.b("", 5), BookmarkStart.b("", 5)))
        {
            string bottom = reader.GetAttribute(BookmarkStart.b("", 5));
            if (bottom != null && bottom.Trim().Length > 0)
            {
                // Crop values are stored as fractions of 100000. For example, "25000" becomes
                // 0.25. An attribute that is missing or blank leaves that side unchanged.
                picture.CropFromBottom = float.Parse(bottom, NumberStyles.Float, CultureInfo.InvariantCulture) / 100000f;
            }
            string left = reader.GetAttribute(BookmarkStart.b("", 5));
            if (left != null && left.Trim().Length > 0)
            {
                picture.CropFromLeft = float.Parse(left, NumberStyles.Float, CultureInfo.InvariantCulture) / 100000f;
            }
            string right = reader.GetAttribute(BookmarkStart.b("", 5));
            if (right != null && right.Trim().Length > 0)
            {
                picture.CropFromRight = float.Parse(right, NumberStyles.Float, CultureInfo.InvariantCulture) / 100000f;
            }
            string top = reader.GetAttribute(BookmarkStart.b("", 5));
            if (top != null && top.Trim().Length > 0)
            {
                picture.CropFromTop = float.Parse(top, NumberStyles.Float, CultureInfo.InvariantCulture) / 100000f;
            }
        }

        bufferedStream.Position = 0;
        reader = XmlReaderFactory.Create(bufferedStream);
        if (FindElement(reader, BookmarkStart.b("", 5), BookmarkStart.b("", 5)))
        {
            string rotation = reader.GetAttribute(BookmarkStart.b("", 5));
            if (rotation != null)
            {
                // Rotation is divided by 60000, so "5400000" becomes 90.
                picture.Rotation = float.Parse(rotation, NumberStyles.Float, CultureInfo.InvariantCulture) / 60000f;
            }
        }

        bufferedStream.Position = 0;
        reader = XmlReaderFactory.Create(bufferedStream);
        if (FindElement(reader, BookmarkStart.b("", 5), BookmarkStart.b("", 5)))
        {
            string lineWidth = reader.GetAttribute(BookmarkStart.b("", 5));
            string lineStyle = reader.GetAttribute(BookmarkStart.b("", 5));
            // hasLine starts false, and the loop breaks after any child that leaves it false. So
            // color children count only when they follow one of the two elements that set hasLine.
            // A leading no-line element or color element ends the scan at once.
            bool hasLine = false;
            reader.Read();
            SkipToElement(reader);
            // The scan ends at the closing-name element or at the first node that is not an
            // element after SkipToElement.
            while (reader.NodeType == XmlNodeType.Element && reader.LocalName != BookmarkStart.b("", 5))
            {
                string name = reader.LocalName;
                if (name == BookmarkStart.b("", 5))
                {
                    hasLine = false;
                }
                else if (name == BookmarkStart.b("", 5) || name == BookmarkStart.b("", 5))
                {
                    hasLine = true;
                    // A line element first applies a default single border of 0.5. The line width
                    // and style read from the outline element override these defaults after the
                    // loop.
                    picture.Borders.BorderType = BorderStyle.Single;
                    picture.Borders.LineWidth = 0.5f;
                    picture.SetShapeAttr(459, FloatComparer.Round(6350f, 2));
                    picture.SetShapeAttr(508, true);
                }
                else if (name == BookmarkStart.b("", 5))
                {
                    string schemeName = reader.GetAttribute(BookmarkStart.b("", 5));
                    string colorHex = ResolveSchemeColor(schemeName, document);
                    // A scheme color changes the border only when a line is active, and only when
                    // ParseColor gives a non-empty color. The scheme name is still recorded even
                    // when the color is empty.
                    if (hasLine)
                    {
                        Color color = ParseColor(colorHex);
                        if (!color.IsEmpty)
                        {
                            picture.Borders.Color = color;
                            picture.SetShapeAttr(448, color);
                        }
                        picture.Borders.ColorShemeName = schemeName;
                    }
                }
                else if (name == BookmarkStart.b("", 5))
                {
                    string colorValue = reader.GetAttribute(BookmarkStart.b("", 5));
                    if (colorValue != null && hasLine)
                    {
                        Color color = ParseColor(colorValue);
                        picture.Borders.Color = color;
                        picture.SetShapeAttr(448, color);
                    }
                }
                if (!hasLine)
                {
                    break;
                }
                reader.Read();
                SkipToElement(reader);
            }
            if (hasLine)
            {
                if (lineWidth != null)
                {
                    // The width is divided by 12700, so "12700" becomes 1 and "6350" becomes 0.5.
                    picture.Borders.LineWidth = Convert.ToSingle(lineWidth) / 12700f;
                    picture.SetShapeAttr(459, FloatComparer.Round(6350f, 2));
                }
                if (lineStyle != null)
                {
                    picture.Borders.BorderType = LookupBorderStyle(lineStyle);
                }
            }
        }

        bufferedStream.Position = 0;
        reader = XmlReaderFactory.Create(bufferedStream);
        if (FindElement(reader, BookmarkStart.b("", 5), BookmarkStart.b("", 5)))
        {
            string text = reader.GetAttribute(BookmarkStart.b("", 5));
            if (!string.IsNullOrEmpty(text))
            {
                picture.AlternativeText = text;
            }
            text = reader.GetAttribute(BookmarkStart.b("", 5));
            if (!string.IsNullOrEmpty(text))
            {
                picture.Title = text;
            }
        }

        // The last pass gives ApplyPictureFormat a reader over the whole buffered shape from the
        // start.
        reader.Close();
        bufferedStream.Position = 0;
        reader = XmlReaderFactory.Create(bufferedStream);
        ((ShapeObject)picture).ImageData = picture;
        // In a nested group, the formatted picture and a field end mark are added straight to the
        // collection. The end mark is attached to the current field and popped only when the field
        // stack is not empty. hasNestedGroup is cleared, and null tells the caller there is
        // nothing more to add.
        if (!hasNestedGroup)
        {
            return ApplyPictureFormat(reader, picture);
        }
        AddItem(ApplyPictureFormat(reader, picture), collection);
        FieldMark fieldEnd = new FieldMark(document, FieldMarkType.FieldEnd);
        if (FieldStack().Count > 0)
        {
            CurrentField().End = fieldEnd;
            FieldStack().Pop();
        }
        AddItem(fieldEnd, collection);
        hasNestedGroup = false;
        return null;
    }

    /// <summary>
    /// Resolves a theme color name to the document's scheme value. It tries the name as given
    /// first, then the name from ThemeColorResolver.FindColorName. It returns null for a null or
    /// empty name, or when neither key is in ColorScheme.
    /// </summary>
    private string ResolveSchemeColor(string themeColor, Document doc)
    {
        string id = null;
        if (string.IsNullOrEmpty(themeColor))
        {
            return id;
        }
        if (doc.ColorScheme.ContainsKey(themeColor))
        {
            id = doc.ColorScheme[themeColor];
        }
        else
        {
            string colorName = ThemeColorResolver.FindColorName(themeColor);
            if (doc.ColorScheme.ContainsKey(colorName))
            {
                id = doc.ColorScheme[colorName];
            }
        }
        return id;
    }

    /// <summary>
    /// Reads the image ids from the first element of the stream, then walks its child elements. The
    /// walk stops at the closing-name element or when LocalName is empty at the end of input.
    /// </summary>
    private void ApplyPictureEffects(MemoryStream bufferedStream, DocPicture picture, ref string blipId, ref string blipEmbedId)
    {
        XmlReader reader = XmlReaderFactory.Create(bufferedStream);
        if (reader.LocalName != BookmarkStart.b("", 13))
        {
            return;
        }
        blipId = reader.GetAttribute(BookmarkStart.b("", 13), namespaceUris[BookmarkStart.b("", 13)]);
        blipEmbedId = reader.GetAttribute(BookmarkStart.b("", 13), namespaceUris[BookmarkStart.b("", 13)]);
        reader.Read();
        SkipToElement(reader);
        while (reader.LocalName != BookmarkStart.b("", 13) && !string.IsNullOrEmpty(reader.LocalName))
        {
            string name = reader.LocalName;
            if (name == BookmarkStart.b("", 13))
            {
                string alphaModFix = reader.GetAttribute(BookmarkStart.b("", 13));
                if (!string.IsNullOrEmpty(alphaModFix))
                {
                    // The alpha value is divided by 1000, so "50000" becomes 50.
                    picture.AlphaModFix = float.Parse(alphaModFix, NumberStyles.Float, CultureInfo.InvariantCulture) / 1000f;
                }
            }
            else if (name == BookmarkStart.b("", 13))
            {
                picture.Color = PictureColor.Grayscale;
            }
            else if (name == BookmarkStart.b("", 13))
            {
                picture.Color = PictureColor.BlackAndWhite;
            }
            else if (name == BookmarkStart.b("", 13))
            {
                // Brightness and contrast can each take one of two forms, told apart by these
                // patterns. A value matching the first pattern has a marker text removed and is
                // kept at its own scale. A value matching the second is divided by 1000. A value
                // matching neither, or a missing value, leaves the property unchanged.
                Regex same = new Regex(BookmarkStart.b("", 13));
                Regex threshold = new Regex(BookmarkStart.b("", 13));
                string bright = reader.GetAttribute(BookmarkStart.b("", 13));
                if (!string.IsNullOrEmpty(bright) && same.IsMatch(bright))
                {
                    picture.Brightness = float.Parse(bright.Replace(BookmarkStart.b("", 13), string.Empty), NumberStyles.Float, CultureInfo.InvariantCulture);
                }
                else if (!string.IsNullOrEmpty(bright) && threshold.IsMatch(bright))
                {
                    // For example, "20000" matching the second pattern gives a brightness of 20.
                    picture.Brightness = float.Parse(bright, NumberStyles.Float, CultureInfo.InvariantCulture) / 1000f;
                }
                string contrast = reader.GetAttribute(BookmarkStart.b("", 13));
                if (!string.IsNullOrEmpty(contrast) && same.IsMatch(contrast))
                {
                    picture.Contrast = float.Parse(contrast.Replace(BookmarkStart.b("", 13), string.Empty), NumberStyles.Float, CultureInfo.InvariantCulture);
                }
                else if (!string.IsNullOrEmpty(contrast) && threshold.IsMatch(contrast))
                {
                    picture.Contrast = float.Parse(contrast, NumberStyles.Float, CultureInfo.InvariantCulture) / 1000f;
                }
            }
            reader.Read();
            SkipToElement(reader);
        }
    }

    /// <summary>
    /// Does nothing unless the object is a DocPicture and both elements are found in turn. The
    /// second search continues from where the first one stopped, so it finds the inner element only
    /// after the outer one. The attribute found there becomes the picture's ChromaKey color.
    /// </summary>
    private void ApplyImageAttributes(MemoryStream bufferedStream, IDocumentObject documentObject)
    {
        XmlReader reader = XmlReaderFactory.Create(bufferedStream);
        if (!(documentObject is DocPicture))
        {
            return;
        }
        if (!FindElement(reader, BookmarkStart.b("", 1), BookmarkStart.b("", 1)))
        {
            return;
        }
        if (!FindElement(reader, BookmarkStart.b("", 1), BookmarkStart.b("", 1)))
        {
            return;
        }
        string sourceStr = reader.GetAttribute(BookmarkStart.b("", 1));
        (documentObject as DocPicture).ChromaKey = ParseColor(sourceStr);
    }
}
