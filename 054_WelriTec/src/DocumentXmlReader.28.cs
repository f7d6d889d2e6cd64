/*
 * Builds a picture item from one serialized shape element. ReadShape copies the element into a
 * memory stream, then rescans that stream from the start in several passes, each looking for one
 * child element: the image source, a chroma key, cropping and border lines. ReadBlip collects the
 * embedded or linked image id plus alpha, grayscale, brightness and contrast settings, and
 * ReadChromakey reads a transparent color. The finished picture goes through ImportPictureFormat;
 * when TryReadPicture reports a field, the result and a closing field mark are appended to the
 * item collection instead of being returned.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml;
using Spire.CompoundFile.Doc;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;

internal partial class DocumentXmlReader : IDisposable
{
    private ParagraphBase ReadShape(XmlReader reader, ParagraphItemCollection items, ref MemoryStream shapeStream)
    {
        // The reader must stand on the shape element itself; any other element is rejected with an
        // exception before anything is consumed.
        if (reader.LocalName != ClipboardData.b("", 2))
        {
            throw new XmlException(ClipboardData.b("", 2));
        }
        // The caller receives the buffered copy through the ref parameter, so it can reuse the
        // stream after this method returns.
        shapeStream = ReadElementToStream(reader);
        XmlReader shapeReader = XmlReaderFactory.CreateReader(shapeStream);
        // Skips declaration and whitespace nodes so the new reader stands on the root element
        // before it is inspected.
        while (shapeReader.NodeType != XmlNodeType.Element)
        {
            shapeReader.Read();
        }
        // TryReadPicture runs first on its own reader and may add items; its result decides, at
        // the very end, whether the picture is returned or appended with a field end mark.
        bool isPictureField = TryReadPicture(shapeReader, items);
        shapeReader = XmlReaderFactory.CreateReader(shapeStream);
        while (shapeReader.NodeType != XmlNodeType.Element)
        {
            shapeReader.Read();
        }
        // When this check fails, the whole buffered element is handed to ImportPictures from its
        // start, and none of the picture parsing below runs.
        if (!SeekElementAttribute(shapeReader))
        {
            shapeStream.Position = 0L;
            return ImportPictures(shapeStream);
        }

        DocPicture picture = new DocPicture(document);
        string embedId = null;
        string linkId = null;
        shapeReader.ReadToFollowing(ClipboardData.b("", 2), ClipboardData.b("", 2));
        MemoryStream blipStream = ReadElementToStream(shapeReader);
        ReadBlip(blipStream, picture, ref embedId, ref linkId);

        // The header name prefix sets the header flag, which is stored on the picture and passed
        // to whichever image loader is used.
        bool isHeaderPicture = header.StartsWith(ClipboardData.b("", 2)) || header.StartsWith(ClipboardData.b("", 2));
        picture.IsHeaderPicture = isHeaderPicture;
        // An embedded image id takes precedence; the linked id is only tried when no embedded id
        // was read.
        if (embedId != null)
        {
            EmbedPicture(picture, embedId, isHeaderPicture, false);
        }
        else
        {
            if (linkId == null)
            {
                // With neither id there is no image source, so null is returned and nothing is
                // added to items.
                return null;
            }
            Image image = LoadImage(linkId, isHeaderPicture, false);
            if (image == null)
            {
                return null;
            }
            picture.LoadImage(image);
        }

        // Each pass resets the stream and opens a fresh reader because ReadToFollowing only moves
        // forward, so the passes find their elements whatever order the children appear in.
        shapeStream.Position = 0L;
        shapeReader = XmlReaderFactory.CreateReader(shapeStream);
        if (shapeReader.ReadToFollowing(ClipboardData.b("", 2), ClipboardData.b("", 2)))
        {
            using (MemoryStream chromakeyStream = ReadElementToStream(shapeReader))
            {
                ReadChromakey(chromakeyStream, picture);
            }
        }

        shapeStream.Position = 0L;
        shapeReader = XmlReaderFactory.CreateReader(shapeStream);
        if (shapeReader.ReadToFollowing(ClipboardData.b("", 2), ClipboardData.b("", 2)))
        {
            string cropBottom = shapeReader.GetAttribute(ClipboardData.b("", 2));
            if (cropBottom != null && cropBottom.Trim().Length > 0)
            {
                // Values are divided by 100000, so 25000 becomes 0.25; a missing or blank
                // attribute leaves that crop side unchanged.
                picture.CropFromBottom = float.Parse(cropBottom, NumberStyles.Float, CultureInfo.InvariantCulture) / 100000f;
            }
            string cropLeft = shapeReader.GetAttribute(ClipboardData.b("", 2));
            if (cropLeft != null && cropLeft.Trim().Length > 0)
            {
                picture.CropFromLeft = float.Parse(cropLeft, NumberStyles.Float, CultureInfo.InvariantCulture) / 100000f;
            }
            string cropRight = shapeReader.GetAttribute(ClipboardData.b("", 2));
            if (cropRight != null && cropRight.Trim().Length > 0)
            {
                picture.CropFromRight = float.Parse(cropRight, NumberStyles.Float, CultureInfo.InvariantCulture) / 100000f;
            }
            string cropTop = shapeReader.GetAttribute(ClipboardData.b("", 2));
            if (cropTop != null && cropTop.Trim().Length > 0)
            {
                picture.CropFromTop = float.Parse(cropTop, NumberStyles.Float, CultureInfo.InvariantCulture) / 100000f;
            }
        }

        shapeStream.Position = 0L;
        shapeReader = XmlReaderFactory.CreateReader(shapeStream);
        if (shapeReader.ReadToFollowing(ClipboardData.b("", 2), ClipboardData.b("", 2)))
        {
            string lineWidth = shapeReader.GetAttribute(ClipboardData.b("", 2));
            string lineStyle = shapeReader.GetAttribute(ClipboardData.b("", 2));
            bool hasLine = false;
            shapeReader.Read();
            // Only consecutive child elements are walked; a whitespace node, an end tag or the
            // named terminating element ends the loop.
            while (shapeReader.NodeType == XmlNodeType.Element && shapeReader.LocalName != ClipboardData.b("", 2))
            {
                string name = shapeReader.LocalName;
                // This child means no line, so hasLine stays false and the check below breaks out
                // with the border untouched.
                if (name == ClipboardData.b("", 2))
                {
                    hasLine = false;
                }
                else if (name == ClipboardData.b("", 2))
                {
                    // Sets a single 0.5 default border, which the width and style attributes may
                    // override after the loop.
                    hasLine = true;
                    picture.Borders.BorderType = BorderStyle.Single;
                    picture.Borders.LineWidth = 0.5f;
                }
                else if (name == ClipboardData.b("", 2))
                {
                    hasLine = true;
                    picture.Borders.BorderType = BorderStyle.Single;
                    picture.Borders.LineWidth = 0.5f;
                }
                else if (name == ClipboardData.b("", 2))
                {
                    string schemeName = shapeReader.GetAttribute(ClipboardData.b("", 2));
                    // A scheme color is looked up in the document's scheme table and applied only
                    // if an earlier child already turned the line on; unknown names are ignored.
                    if (schemeName != null && document.ColorScheme.ContainsKey(schemeName))
                    {
                        string schemeColor = document.ColorScheme[schemeName];
                        if (hasLine)
                        {
                            picture.Borders.Color = ParseColor(schemeColor);
                            picture.Borders.ColorShemeName = schemeName;
                        }
                    }
                }
                else if (name == ClipboardData.b("", 2))
                {
                    string color = shapeReader.GetAttribute(ClipboardData.b("", 2));
                    if (color != null && hasLine)
                    {
                        picture.Borders.Color = ParseColor(color);
                    }
                }
                // The first child that leaves hasLine false stops the scan, so a color child seen
                // before any line child ends the loop without effect.
                if (!hasLine)
                {
                    break;
                }
                shapeReader.Read();
            }
            if (hasLine)
            {
                if (lineWidth != null)
                {
                    // The width attribute is divided by 12700, so 19050 gives 1.5, replacing the
                    // 0.5 default.
                    picture.Borders.LineWidth = Convert.ToSingle(lineWidth) / 12700f;
                }
                if (lineStyle != null)
                {
                    picture.Borders.BorderType = ParseBorderStyle(lineStyle);
                }
            }
        }

        shapeReader.Close();
        shapeStream.Position = 0L;
        shapeReader = XmlReaderFactory.CreateReader(shapeStream);
        if (!isPictureField)
        {
            // Without a field the formatted item is returned for the caller to place.
            return ImportPictureFormat(shapeReader, picture);
        }
        // For a field the formatted item and a FieldEnd mark are appended here, and null is
        // returned because both are already in items.
        AppendItem(ImportPictureFormat(shapeReader, picture), items);
        FieldMark fieldMark = new FieldMark(document, FieldMarkType.FieldEnd);
        AppendItem(fieldMark, items);
        return null;
    }

    /// <summary>
    /// Reads image source ids and color adjustments from the buffered image element into the
    /// picture, writing the ids back through the ref parameters.
    /// </summary>
    private void ReadBlip(MemoryStream blipStream, DocPicture picture, ref string embedId, ref string linkId)
    {
        XmlReader reader = XmlReaderFactory.CreateReader(blipStream);
        // If the stream does not start on the expected element, the ids keep the values passed in,
        // which ReadShape leaves null.
        if (reader.LocalName != ClipboardData.b("", 17))
        {
            return;
        }
        embedId = reader.GetAttribute(ClipboardData.b("", 17), ClipboardData.b("", 17));
        linkId = reader.GetAttribute(ClipboardData.b("", 17), ClipboardData.b("", 17));
        reader.Read();
        SkipToElement(reader);
        // Loops over child elements until the closing name is reached or LocalName is empty,
        // meaning the reader has run past the last node.
        while (reader.LocalName != ClipboardData.b("", 17) && !string.IsNullOrEmpty(reader.LocalName))
        {
            string name = reader.LocalName;
            if (name == ClipboardData.b("", 17))
            {
                string alpha = reader.GetAttribute(ClipboardData.b("", 17));
                if (!string.IsNullOrEmpty(alpha))
                {
                    // The attribute is divided by 1000, so 50000 gives 50.
                    picture.AlphaModFix = float.Parse(alpha, NumberStyles.Float, CultureInfo.InvariantCulture) / 1000f;
                }
            }
            else if (name == ClipboardData.b("", 17))
            {
                picture.Color = PictureColor.Grayscale;
            }
            else if (name == ClipboardData.b("", 17))
            {
                Regex percentPattern = new Regex(ClipboardData.b("", 17));
                Regex thousandthsPattern = new Regex(ClipboardData.b("", 17));
                string brightness = reader.GetAttribute(ClipboardData.b("", 17));
                // A value matching the first pattern is parsed as-is after one substring is
                // removed; one matching only the second is divided by 1000, so 20000 gives 20;
                // anything else leaves the property unchanged.
                if (!string.IsNullOrEmpty(brightness) && percentPattern.IsMatch(brightness))
                {
                    picture.Brightness = float.Parse(brightness.Replace(ClipboardData.b("", 17), string.Empty), NumberStyles.Float, CultureInfo.InvariantCulture);
                }
                else if (!string.IsNullOrEmpty(brightness) && thousandthsPattern.IsMatch(brightness))
                {
                    picture.Brightness = float.Parse(brightness, NumberStyles.Float, CultureInfo.InvariantCulture) / 1000f;
                }
                // Contrast follows the same two forms and scaling as brightness above.
                string contrast = reader.GetAttribute(ClipboardData.b("", 17));
                if (!string.IsNullOrEmpty(contrast) && percentPattern.IsMatch(contrast))
                {
                    picture.Contrast = float.Parse(contrast.Replace(ClipboardData.b("", 17), string.Empty), NumberStyles.Float, CultureInfo.InvariantCulture);
                }
                else if (!string.IsNullOrEmpty(contrast) && thousandthsPattern.IsMatch(contrast))
                {
                    picture.Contrast = float.Parse(contrast, NumberStyles.Float, CultureInfo.InvariantCulture) / 1000f;
                }
            }
            reader.Read();
            SkipToElement(reader);
        }
    }

    private void ReadChromakey(MemoryStream effectStream, IDocumentObject item)
    {
        XmlReader reader = XmlReaderFactory.CreateReader(effectStream);
        // Non-picture items are ignored, and both elements must be found in sequence, the second
        // after the first; otherwise the chroma key stays unset.
        if (item is DocPicture
            && reader.ReadToFollowing(ClipboardData.b("", 2), ClipboardData.b("", 2))
            && reader.ReadToFollowing(ClipboardData.b("", 2), ClipboardData.b("", 2)))
        {
            string color = reader.GetAttribute(ClipboardData.b("", 2));
            (item as DocPicture).Chromakey = ParseColor(color);
        }
    }
}
