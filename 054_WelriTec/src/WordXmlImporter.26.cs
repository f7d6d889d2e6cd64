/*
 * Turns one picture node from a WordprocessingML stream into a DocPicture, or hands it to
 * ReadShape when the node does not qualify as a picture. ReadPicture copies the node into a
 * MemoryStream and then scans that buffer several times, each time from the start with a fresh
 * XmlReader, to collect blip data, cropping, rotation, outline, descriptive text and extension
 * data. ReadBlipEffects supplies the image relationship ids and colour effects,
 * ResolveColorSchemeName maps outline scheme colours through the document's colour scheme, and
 * ReadPictureExtensions sets the chroma key. When a pending field is completed, the picture is
 * added to the items together with a closing field end mark.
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

internal partial class WordXmlImporter : IDisposable
{
    private ParagraphBase ReadPicture(XmlReader reader, ParagraphItemCollection items, ref MemoryStream buffer)
    {
        // The reader must already sit on the expected element; any other element raises an
        // XmlException instead of being skipped.
        if (reader.LocalName != BookmarkStart.b("", 16))
            throw new XmlException(BookmarkStart.b("", 16));

        // The buffer is a ref parameter, so the caller also receives the copied node; every later
        // pass in this method rereads this same buffer.
        buffer = CopyNodeToStream(reader);
        XmlReader nodeReader = XmlReaderFactory.cmi(buffer);
        while (nodeReader.NodeType != XmlNodeType.Element)
            nodeReader.Read();
        // The IsCompleted result decides at the end whether the picture is returned to the caller
        // or added directly to the items along with a field end mark.
        IsCompleted = TryReadParagraphItem(nodeReader, items);

        nodeReader = XmlReaderFactory.cmi(buffer);
        while (nodeReader.NodeType != XmlNodeType.Element)
            nodeReader.Read();
        // When the attribute check fails, the node is treated as a shape and the whole buffer,
        // rewound to the start, goes to ReadShape; none of the picture code below runs.
        if (!HasMatchingAttribute(nodeReader))
        {
            buffer.Position = 0L;
            return ReadShape(buffer);
        }

        DocPicture picture = new DocPicture(document);
        string embedId = null;
        string linkId = null;
        IsMatchingElement(nodeReader, BookmarkStart.b("", 16), BookmarkStart.b("", 16));
        // The blip subtree is copied to its own stream so ReadBlipEffects can read the ids and
        // effects without moving nodeReader.
        MemoryStream blipStream = CopyNodeToStream(nodeReader);
        ReadBlipEffects(blipStream, picture, ref embedId, ref linkId);

        bool isHeader = BufferedText.StartsWith(BookmarkStart.b("", 16))
            || BufferedText.StartsWith(BookmarkStart.b("", 16));
        picture.IsHeaderPicture = isHeader;

        // An embedded id takes precedence and a link id is used only when there is no embed id.
        // The method returns null, adding nothing, when neither id exists or the linked image
        // cannot be resolved.
        if (embedId != null)
        {
            LoadPicture(picture, embedId, isHeader, false);
        }
        else
        {
            if (linkId == null)
                return null;
            Image image = ResolveImage(linkId, isHeader, false);
            if (image == null)
                return null;
            picture.LoadImage(image);
        }

        // Each following block rewinds the buffer and opens a fresh reader because
        // IsMatchingElement only moves forward; every search starts at the top of the node.
        buffer.Position = 0L;
        nodeReader = XmlReaderFactory.cmi(buffer);
        if (IsMatchingElement(nodeReader, BookmarkStart.b("", 16), BookmarkStart.b("", 16)))
        {
            using (MemoryStream extensionStream = CopyNodeToStream(nodeReader))
            {
                ReadPictureExtensions(extensionStream, picture);
            }
        }

        buffer.Position = 0L;
        nodeReader = XmlReaderFactory.cmi(buffer);
        if (IsMatchingElement(nodeReader, BookmarkStart.b("", 16), BookmarkStart.b("", 16)))
        {
            // Crop values are divided by 100000, so 25000 becomes 0.25. Missing or blank values
            // leave the property unchanged, and non-numeric text makes float.Parse throw.
            string cropBottom = nodeReader.GetAttribute(BookmarkStart.b("", 16));
            if (cropBottom != null && cropBottom.Trim().Length > 0)
                picture.CropFromBottom = float.Parse(cropBottom, NumberStyles.Float, CultureInfo.InvariantCulture) / 100000f;

            string cropLeft = nodeReader.GetAttribute(BookmarkStart.b("", 16));
            if (cropLeft != null && cropLeft.Trim().Length > 0)
                picture.CropFromLeft = float.Parse(cropLeft, NumberStyles.Float, CultureInfo.InvariantCulture) / 100000f;

            string cropRight = nodeReader.GetAttribute(BookmarkStart.b("", 16));
            if (cropRight != null && cropRight.Trim().Length > 0)
                picture.CropFromRight = float.Parse(cropRight, NumberStyles.Float, CultureInfo.InvariantCulture) / 100000f;

            string cropTop = nodeReader.GetAttribute(BookmarkStart.b("", 16));
            if (cropTop != null && cropTop.Trim().Length > 0)
                picture.CropFromTop = float.Parse(cropTop, NumberStyles.Float, CultureInfo.InvariantCulture) / 100000f;
        }

        buffer.Position = 0L;
        nodeReader = XmlReaderFactory.cmi(buffer);
        if (IsMatchingElement(nodeReader, BookmarkStart.b("", 16), BookmarkStart.b("", 16)))
        {
            // Rotation is divided by 60000, so 5400000 becomes 90. Unlike the crop values, an
            // empty string is not filtered out here before parsing.
            string rotation = nodeReader.GetAttribute(BookmarkStart.b("", 16));
            if (rotation != null)
                picture.Rotation = float.Parse(rotation, NumberStyles.Float, CultureInfo.InvariantCulture) / 60000f;
        }

        buffer.Position = 0L;
        nodeReader = XmlReaderFactory.cmi(buffer);
        if (IsMatchingElement(nodeReader, BookmarkStart.b("", 16), BookmarkStart.b("", 16)))
        {
            // Width and style are read before stepping into the children, because after the Read
            // call the reader no longer sits on this element.
            string lineWidth = nodeReader.GetAttribute(BookmarkStart.b("", 16));
            string lineStyle = nodeReader.GetAttribute(BookmarkStart.b("", 16));
            bool hasLine = false;
            nodeReader.Read();
            SkipToElement(nodeReader);
            // The loop walks the child elements until it reaches the terminating name or a
            // non-element node. Through the check below, it stops at the first child that leaves
            // hasLine false, so colour children take effect only after a child that enabled the
            // line.
            while (nodeReader.NodeType == XmlNodeType.Element && nodeReader.LocalName != BookmarkStart.b("", 16))
            {
                string name = nodeReader.LocalName;
                if (name == BookmarkStart.b("", 16))
                {
                    hasLine = false;
                }
                else if (name == BookmarkStart.b("", 16) || name == BookmarkStart.b("", 16))
                {
                    // These are defaults: a single border 0.5 wide. If width or style attributes
                    // are present, the block after the loop overrides them.
                    hasLine = true;
                    picture.Borders.BorderType = BorderStyle.Single;
                    picture.Borders.LineWidth = 0.5f;
                    picture.SetShapeAttr(459, FloatComparer.taldaren(6350f, 2));
                    picture.SetShapeAttr(508, true);
                }
                else if (name == BookmarkStart.b("", 16))
                {
                    string schemeName = nodeReader.GetAttribute(BookmarkStart.b("", 16));
                    // A scheme colour is applied only when a line is active. The scheme name is
                    // stored even when the resolved colour parses as empty.
                    string schemeColor = ResolveColorSchemeName(schemeName, document);
                    if (hasLine)
                    {
                        Color color = ParseColor(schemeColor);
                        if (!color.IsEmpty)
                        {
                            picture.Borders.Color = color;
                            picture.SetShapeAttr(448, color);
                        }
                        picture.Borders.ColorShemeName = schemeName;
                    }
                }
                else if (name == BookmarkStart.b("", 16))
                {
                    string colorValue = nodeReader.GetAttribute(BookmarkStart.b("", 16));
                    if (colorValue != null && hasLine)
                    {
                        Color color = ParseColor(colorValue);
                        picture.Borders.Color = color;
                        picture.SetShapeAttr(448, color);
                    }
                }

                if (!hasLine)
                    break;
                nodeReader.Read();
                SkipToElement(nodeReader);
            }

            if (hasLine)
            {
                if (lineWidth != null)
                {
                    // Width is divided by 12700, so 25400 becomes 2. Convert.ToSingle uses the
                    // current culture, unlike the invariant-culture parses elsewhere in this
                    // method.
                    picture.Borders.LineWidth = Convert.ToSingle(lineWidth) / 12700f;
                    picture.SetShapeAttr(459, FloatComparer.taldaren(6350f, 2));
                }
                if (lineStyle != null)
                    picture.Borders.BorderType = BorderStyleFromName(lineStyle);
            }
        }

        buffer.Position = 0L;
        nodeReader = XmlReaderFactory.cmi(buffer);
        if (IsMatchingElement(nodeReader, BookmarkStart.b("", 16), BookmarkStart.b("", 16)))
        {
            // Empty or missing attribute values leave the alternative text and the title
            // unchanged.
            string text = nodeReader.GetAttribute(BookmarkStart.b("", 16));
            if (!string.IsNullOrEmpty(text))
                picture.AlternativeText = text;
            text = nodeReader.GetAttribute(BookmarkStart.b("", 16));
            if (!string.IsNullOrEmpty(text))
                picture.Title = text;
        }

        // After the last pass, the reader is closed and a final reader positioned at the start of
        // the buffer is given to ImportPicture.
        nodeReader.Close();
        buffer.Position = 0L;
        nodeReader = XmlReaderFactory.cmi(buffer);
        picture.ImageData = picture;
        // When no pending field was completed, the imported item is returned for the caller to
        // place.
        if (!IsCompleted)
            return ImportPicture(nodeReader, picture);

        AddParagraphItem(ImportPicture(nodeReader, picture), items);
        // The picture and then a field end mark are added to the items. The mark becomes the end
        // of the current field and that field is popped only when the stack is non-empty; the mark
        // is added either way. The method returns null because the items are already added, and it
        // resets IsCompleted so the next item does not inherit the state.
        FieldMark fieldEnd = new FieldMark(document, FieldMarkType.FieldEnd);
        if (GetFieldStack().Count > 0)
        {
            GetCurrentField().End = fieldEnd;
            GetFieldStack().Pop();
        }
        AddParagraphItem(fieldEnd, items);
        IsCompleted = false;
        return null;
    }

    /// <summary>
    /// Returns the colour-scheme value for a name, or null when the name is null or empty or when
    /// neither the name nor its mapped name is a key in the document's colour scheme.
    /// </summary>
    private string ResolveColorSchemeName(string name, Document doc)
    {
        string result = null;
        if (string.IsNullOrEmpty(name))
            return result;
        if (doc.ColorScheme.ContainsKey(name))
        {
            result = doc.ColorScheme[name];
        }
        else
        {
            // The fallback looks up the name that ThemeColorMapper finds for this value, for names
            // that are not scheme keys themselves.
            string mappedName = ThemeColorMapper.FindNameByValue(name);
            if (doc.ColorScheme.ContainsKey(mappedName))
                result = doc.ColorScheme[mappedName];
        }
        return result;
    }

    /// <summary>
    /// Reads the relationship ids from the blip element and applies colour effects from its
    /// children to the picture. If the stream does not start with the expected element, it returns
    /// at once and leaves both ids as they were.
    /// </summary>
    private void ReadBlipEffects(MemoryStream stream, DocPicture picture, ref string embedId, ref string linkId)
    {
        XmlReader reader = XmlReaderFactory.cmi(stream);
        if (reader.LocalName != BookmarkStart.b("", 16))
            return;

        // Both ids are namespaced attributes whose namespace comes from attributeNames;
        // XmlReader.GetAttribute yields null when an attribute is absent.
        embedId = reader.GetAttribute(BookmarkStart.b("", 16), attributeNames[BookmarkStart.b("", 16)]);
        linkId = reader.GetAttribute(BookmarkStart.b("", 16), attributeNames[BookmarkStart.b("", 16)]);
        reader.Read();
        SkipToElement(reader);

        // An empty LocalName ends the loop, so it also ends when the stream runs out before the
        // terminating element appears.
        while (reader.LocalName != BookmarkStart.b("", 16) && !string.IsNullOrEmpty(reader.LocalName))
        {
            string name = reader.LocalName;
            if (name == BookmarkStart.b("", 16))
            {
                string alpha = reader.GetAttribute(BookmarkStart.b("", 16));
                if (!string.IsNullOrEmpty(alpha))
                    picture.AlphaModFix = float.Parse(alpha, NumberStyles.Float, CultureInfo.InvariantCulture) / 1000f;
            }
            else if (name == BookmarkStart.b("", 16))
            {
                picture.Color = PictureColor.Grayscale;
            }
            else if (name == BookmarkStart.b("", 16))
            {
                picture.Color = PictureColor.BlackAndWhite;
            }
            else if (name == BookmarkStart.b("", 16))
            {
                // The percent pattern is tried first: a match has a substring removed and is
                // parsed as it stands, while a value that matches the number pattern is divided by
                // 1000, so 20000 becomes 20. Values matching neither pattern leave the property
                // unchanged.
                Regex percentPattern = new Regex(BookmarkStart.b("", 16));
                Regex numberPattern = new Regex(BookmarkStart.b("", 16));

                string brightness = reader.GetAttribute(BookmarkStart.b("", 16));
                if (!string.IsNullOrEmpty(brightness) && percentPattern.IsMatch(brightness))
                    picture.Brightness = float.Parse(brightness.Replace(BookmarkStart.b("", 16), string.Empty), NumberStyles.Float, CultureInfo.InvariantCulture);
                else if (!string.IsNullOrEmpty(brightness) && numberPattern.IsMatch(brightness))
                    picture.Brightness = float.Parse(brightness, NumberStyles.Float, CultureInfo.InvariantCulture) / 1000f;

                string contrast = reader.GetAttribute(BookmarkStart.b("", 16));
                if (!string.IsNullOrEmpty(contrast) && percentPattern.IsMatch(contrast))
                    picture.Contrast = float.Parse(contrast.Replace(BookmarkStart.b("", 16), string.Empty), NumberStyles.Float, CultureInfo.InvariantCulture);
                else if (!string.IsNullOrEmpty(contrast) && numberPattern.IsMatch(contrast))
                    picture.Contrast = float.Parse(contrast, NumberStyles.Float, CultureInfo.InvariantCulture) / 1000f;
            }

            reader.Read();
            SkipToElement(reader);
        }
    }

    private void ReadPictureExtensions(MemoryStream stream, IDocumentObject owner)
    {
        XmlReader reader = XmlReaderFactory.cmi(stream);
        if (!(owner is DocPicture))
            return;
        // Two successive matches are required, an outer element and then one inside it; if either
        // is missing, the method returns without changing the picture.
        if (!IsMatchingElement(reader, BookmarkStart.b("", 5), BookmarkStart.b("", 5)))
            return;
        if (!IsMatchingElement(reader, BookmarkStart.b("", 5), BookmarkStart.b("", 5)))
            return;
        string colorValue = reader.GetAttribute(BookmarkStart.b("", 5));
        (owner as DocPicture).ChromaKey = ParseColor(colorValue);
    }
}
