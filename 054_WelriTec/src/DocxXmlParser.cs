/*
 * Reads a shape element from document XML into a DocPicture by copying the shape node into a
 * memory stream and re-reading that stream once for each group of properties. ReadPicture drives
 * the flow: TryReadItem first checks whether a field is left open, ReadKeyedAttribute decides
 * whether the shape is a picture at all, and ReadImageEffects supplies the image references and
 * colour effects. Crop, rotation, border line, alternative text and title are then applied, with
 * each block rewinding the shared stream first. ResolveColor looks scheme colour names up in the
 * document, and ReadPictureAttributes sets a chroma key. When a field was open, the picture and a
 * closing field mark are appended to the items.
 */
using System;
using System.Drawing;
using System.IO;
using System.Xml;
using System.Globalization;
using WelriTec;
using WelriTec.Documents;
using System.Text.RegularExpressions;
using WelriTec.Interface;
using WelriTec.Fields;
using WelriTec.Collections;

internal partial class DocxXmlParser : IDisposable
{
    /// <summary>
    /// Returns the imported picture item, or null when no image could be loaded or when the picture
    /// was already appended to items because a field was open; the captured shape stream is handed
    /// back through stream.
    /// </summary>
    private ParagraphBase ReadPicture(XmlReader reader, ParagraphItemCollection items, ref System.IO.MemoryStream stream)
    {
        int key = 19;
        // Only a shape element is accepted; any other element raises XmlException.
        if (reader.LocalName != "shape")
        {
            throw new XmlException(BookmarkStart.b("", key));
        }
        // Copying the shape node lets the same XML be read again by each property block below.
        stream = CaptureNodeToStream(reader);
        XmlReader shapeReader = XmlReaderFactory.Create(stream);
        // A new reader over the captured stream is advanced to the first element before it is
        // used.
        while (shapeReader.NodeType != XmlNodeType.Element)
        {
            shapeReader.Read();
        }
        // hasOpenField is shared with the end of this method: a true result means a field end mark
        // must follow the picture.
        hasOpenField = TryReadItem(shapeReader, items);
        // TryReadItem has consumed the previous reader, so a new one is created over the same
        // stream.
        shapeReader = XmlReaderFactory.Create(stream);
        while (shapeReader.NodeType != XmlNodeType.Element)
        {
            shapeReader.Read();
        }
        // When ReadKeyedAttribute returns false, the shape is not treated as a picture and the
        // whole captured stream is parsed by ReadBody from its start.
        if (!ReadKeyedAttribute(shapeReader))
        {
            stream.Position = 0;
            return ReadBody(stream);
        }

        DocPicture picture = new DocPicture(document);
        string embedId = null;
        string linkId = null;
        // The matched child element is captured on its own so ReadImageEffects can read it and
        // fill embedId and linkId.
        MoveToElement(shapeReader, BookmarkStart.b("", key), BookmarkStart.b("", key));
        MemoryStream effectsStream = CaptureNodeToStream(shapeReader);
        ReadImageEffects(effectsStream, picture, ref embedId, ref linkId);

        // The header flag comes from elementPrefix and is passed to both image loading paths.
        bool isHeaderPicture = elementPrefix.StartsWith(BookmarkStart.b("", key))
            || elementPrefix.StartsWith(BookmarkStart.b("", key));
        picture.IsHeaderPicture = isHeaderPicture;
        // An embedded image id takes precedence; a linked id is used only when no embedded id
        // exists, and with neither, or a link that yields no image, no picture is produced.
        if (embedId != null)
        {
            LoadPictureImage(picture, embedId, isHeaderPicture, false);
        }
        else
        {
            if (linkId == null)
            {
                return null;
            }
            Image image = LoadImage(linkId, isHeaderPicture, false);
            if (image == null)
            {
                return null;
            }
            picture.LoadImage(image);
        }

        // MoveToElement only moves forward, so each block rewinds the stream and starts a fresh
        // reader.
        stream.Position = 0;
        shapeReader = XmlReaderFactory.Create(stream);
        if (MoveToElement(shapeReader, BookmarkStart.b("", key), BookmarkStart.b("", key)))
        {
            using (MemoryStream attributesStream = CaptureNodeToStream(shapeReader))
            {
                ReadPictureAttributes(attributesStream, picture);
            }
        }

        stream.Position = 0;
        shapeReader = XmlReaderFactory.Create(stream);
        if (MoveToElement(shapeReader, BookmarkStart.b("", key), BookmarkStart.b("", key)))
        {
            string cropBottom = shapeReader.GetAttribute(BookmarkStart.b("", key));
            // Crop attributes that are missing or only whitespace are ignored; each present value
            // is divided by 100000, so 25000 becomes 0.25.
            if (cropBottom != null && cropBottom.Trim().Length > 0)
            {
                picture.CropFromBottom = float.Parse(cropBottom, NumberStyles.Float, CultureInfo.InvariantCulture) / 100000f;
            }
            string cropLeft = shapeReader.GetAttribute("cropleft");
            if (cropLeft != null && cropLeft.Trim().Length > 0)
            {
                picture.CropFromLeft = float.Parse(cropLeft, NumberStyles.Float, CultureInfo.InvariantCulture) / 100000f;
            }
            string cropRight = shapeReader.GetAttribute("cropright");
            if (cropRight != null && cropRight.Trim().Length > 0)
            {
                picture.CropFromRight = float.Parse(cropRight, NumberStyles.Float, CultureInfo.InvariantCulture) / 100000f;
            }
            string cropTop = shapeReader.GetAttribute(BookmarkStart.b("", key));
            if (cropTop != null && cropTop.Trim().Length > 0)
            {
                picture.CropFromTop = float.Parse(cropTop, NumberStyles.Float, CultureInfo.InvariantCulture) / 100000f;
            }
        }

        stream.Position = 0;
        shapeReader = XmlReaderFactory.Create(stream);
        if (MoveToElement(shapeReader, BookmarkStart.b("", key), BookmarkStart.b("", key)))
        {
            string rotation = shapeReader.GetAttribute(BookmarkStart.b("", key));
            if (rotation != null)
            {
                // Rotation is divided by 60000, so 5400000 becomes 90.
                picture.Rotation = float.Parse(rotation, NumberStyles.Float, CultureInfo.InvariantCulture) / 60000f;
            }
        }

        stream.Position = 0;
        shapeReader = XmlReaderFactory.Create(stream);
        // Width and style are read from the line element itself before the reader moves into its
        // children.
        if (MoveToElement(shapeReader, "w", "v"))
        {
            string lineWidth = shapeReader.GetAttribute("a");
            string lineStyle = shapeReader.GetAttribute("on");
            bool hasLine = false;
            shapeReader.Read();
            SkipWhitespaceNodes(shapeReader);
            // Children are walked until the terminating name; the first child that leaves hasLine
            // false also ends the walk.
            while (shapeReader.NodeType == XmlNodeType.Element
                && shapeReader.LocalName != BookmarkStart.b("", key))
            {
                string name = shapeReader.LocalName;
                if (name == BookmarkStart.b("", key))
                {
                    hasLine = false;
                }
                else if (name == BookmarkStart.b("", key) || name == BookmarkStart.b("", key))
                {
                    // A line child sets default border values (single style, 0.5 width) together
                    // with the matching shape attributes, which later children and the width and
                    // style attributes may override.
                    hasLine = true;
                    picture.Borders.BorderType = BorderStyle.Single;
                    picture.Borders.LineWidth = 0.5f;
                    picture.SetShapeAttr(459, NumericHelper.Round(6350f, 2));
                    picture.SetShapeAttr(508, true);
                }
                else if (name == BookmarkStart.b("", key))
                {
                    // A scheme colour is resolved through the document's colour scheme; an empty
                    // parsed colour leaves the border colour unchanged, but the scheme name is
                    // still stored.
                    string schemeName = shapeReader.GetAttribute(BookmarkStart.b("", key));
                    string schemeColor = ResolveColor(schemeName, document);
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
                else if (name == BookmarkStart.b("", key))
                {
                    // A literal colour is applied only after a line child has been seen.
                    string colorValue = shapeReader.GetAttribute(BookmarkStart.b("", key));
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
                shapeReader.Read();
                SkipWhitespaceNodes(shapeReader);
            }
            if (hasLine)
            {
                if (lineWidth != null)
                {
                    // Width is divided by 12700, so 6350 becomes 0.5 and 12700 becomes 1.
                    picture.Borders.LineWidth = Convert.ToSingle(lineWidth) / 12700f;
                    picture.SetShapeAttr(459, NumericHelper.Round(6350f, 2));
                }
                if (lineStyle != null)
                {
                    picture.Borders.BorderType = LookUpBorderStyle(lineStyle);
                }
            }
        }

        stream.Position = 0;
        shapeReader = XmlReaderFactory.Create(stream);
        if (MoveToElement(shapeReader, BookmarkStart.b("", key), BookmarkStart.b("", key)))
        {
            // Alternative text and title are set only when the attribute is present and non-empty.
            string text = shapeReader.GetAttribute(BookmarkStart.b("", key));
            if (!string.IsNullOrEmpty(text))
            {
                picture.AlternativeText = text;
            }
            text = shapeReader.GetAttribute("title");
            if (!string.IsNullOrEmpty(text))
            {
                picture.Title = text;
            }
        }

        // A fresh reader positioned at the stream start is handed to ImportPicture.
        shapeReader.Close();
        stream.Position = 0;
        shapeReader = XmlReaderFactory.Create(stream);
        ((ShapeObject)picture).ImageData = picture;
        // With no open field, the imported item is returned for the caller to place.
        if (!hasOpenField)
        {
            return ImportPicture(shapeReader, picture);
        }
        // With an open field, the picture is appended first and then a field end mark; if the
        // field stack is not empty, the current field's End is set to that mark and the field is
        // popped.
        AppendItem(ImportPicture(shapeReader, picture), items);
        FieldMark mark = new FieldMark(document, FieldMarkType.FieldEnd);
        if (FieldStack().Count > 0)
        {
            CurrentField().End = mark;
            FieldStack().Pop();
        }
        AppendItem(mark, items);
        // The flag is cleared so a later call does not close the same field again.
        hasOpenField = false;
        return null;
    }

    /// <summary>
    /// Returns null for a null or empty name; otherwise tries the name as given, then the name
    /// mapped by ColorSchemeNames.Map, and returns null when neither key is in the scheme.
    /// </summary>
    private string ResolveColor(string colorName, Document doc)
    {
        string key = null;
        string returnValue = null;
        if (string.IsNullOrEmpty(colorName))
        {
            return returnValue;
        }
        if (doc.ColorScheme.ContainsKey(colorName))
        {
            returnValue = doc.ColorScheme[colorName];
            return returnValue;
        }
        key = ColorSchemeNames.Map(colorName);
        if (doc.ColorScheme.ContainsKey(key))
        {
            returnValue = doc.ColorScheme[key];
        }
        return returnValue;
    }

    /// <summary>
    /// If the reader is not on an imagedata element, nothing is set and embedId and linkId keep
    /// their incoming values.
    /// </summary>
    private void ReadImageEffects(MemoryStream stream, DocPicture pic, ref string embedId, ref string linkId)
    {
        int key = 3;
        XmlReader reader = XmlReaderFactory.Create(stream);
        if (reader.LocalName != "imagedata")
        {
            return;
        }
        // Both ids are namespace-qualified attributes whose namespaces come from attributeNames.
        embedId = reader.GetAttribute(BookmarkStart.b("", key), attributeNames[BookmarkStart.b("", key)]);
        linkId = reader.GetAttribute(BookmarkStart.b("", key), attributeNames[BookmarkStart.b("", key)]);
        reader.Read();
        SkipWhitespaceNodes(reader);
        // The walk stops at the terminating name or when LocalName is empty at the end of input.
        while (reader.LocalName != BookmarkStart.b("", key) && !string.IsNullOrEmpty(reader.LocalName))
        {
            string name = reader.LocalName;
            if (name == BookmarkStart.b("", key))
            {
                string alpha = reader.GetAttribute("val");
                if (!string.IsNullOrEmpty(alpha))
                {
                    // The alpha value is divided by 1000, so 50000 becomes 50.
                    pic.AlphaModFix = float.Parse(alpha, NumberStyles.Float, CultureInfo.InvariantCulture) / 1000f;
                }
            }
            else if (name == "grayscl")
            {
                // Grayscale and black-and-white set the same Color property, so the later element
                // wins.
                pic.Color = PictureColor.Grayscale;
            }
            else if (name == "obi")
            {
                pic.Color = PictureColor.BlackAndWhite;
            }
            else if (name == "bright")
            {
                // Brightness and contrast each accept two forms, and the percent pattern is tested
                // first: a percent value is parsed after removing its marker, while a plain value
                // is divided by 1000, so 20000 becomes 20.
                Regex percentPattern = new Regex(BookmarkStart.b("", key));
                Regex valuePattern = new Regex(BookmarkStart.b("", key));
                string brightness = reader.GetAttribute(BookmarkStart.b("", key));
                if (!string.IsNullOrEmpty(brightness) && percentPattern.IsMatch(brightness))
                {
                    pic.Brightness = float.Parse(brightness.Replace(BookmarkStart.b("", key), string.Empty), NumberStyles.Float, CultureInfo.InvariantCulture);
                }
                else if (!string.IsNullOrEmpty(brightness) && valuePattern.IsMatch(brightness))
                {
                    pic.Brightness = float.Parse(brightness, NumberStyles.Float, CultureInfo.InvariantCulture) / 1000f;
                }
                string contrast = reader.GetAttribute(BookmarkStart.b("", key));
                if (!string.IsNullOrEmpty(contrast) && percentPattern.IsMatch(contrast))
                {
                    // For example, "40%" becomes 40.
                    pic.Contrast = float.Parse(contrast.Replace("%", string.Empty), NumberStyles.Float, CultureInfo.InvariantCulture);
                }
                else if (!string.IsNullOrEmpty(contrast) && valuePattern.IsMatch(contrast))
                {
                    pic.Contrast = float.Parse(contrast, NumberStyles.Float, CultureInfo.InvariantCulture) / 1000f;
                }
            }
            reader.Read();
            SkipWhitespaceNodes(reader);
        }
    }

    /// <summary>
    /// Acts only on a DocPicture, and only when an imageAspect element and then a key element are
    /// found in that order; otherwise it returns without changes.
    /// </summary>
    private void ReadPictureAttributes(MemoryStream stream, IDocumentObject element)
    {
        XmlReader reader = XmlReaderFactory.Create(stream);
        if (!(element is DocPicture))
        {
            return;
        }
        bool flag = MoveToElement(reader, "imageAspect", "imageAspect");
        if (!flag)
        {
            return;
        }
        bool hasKey = MoveToElement(reader, "key", "key");
        if (!hasKey)
        {
            return;
        }
        // The whichIndex attribute is parsed by ParseColor and stored as the picture's chroma key.
        string whichIndex = reader.GetAttribute("whichIndex");
        (element as DocPicture).ChromaKey = ParseColor(whichIndex);
    }
}
