/*
 * Reads picture and shape data from DOCX XML fragments into PictureParagraph and DocPicture
 * objects. ReadBody and ReadBodyParts build a PictureParagraph from a stream. They collect a list
 * of anchors from it, resolve each one as an image or look it up in an entry table, and, when the
 * paragraph has parts, turn a nested element into a DocPicture if its shape type is a picture
 * shape. ReadBodyContent then rewinds the same stream several times to apply anchor edges, layout,
 * name, caption and the hidden flag, so that stream must be seekable. LoadImage fetches a bitmap
 * from a web address or a file, and ReadPictureEffects and TryReadItem each handle a single
 * element.
 */
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents.Converters;
using WelriTec.Fields;
using WelriTec.Interface;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using System.Xml;

internal partial class DocxImporter : IDisposable
{
    /// <summary>
    /// Sets a picture's brightness and contrast from two attributes of the reader's current node,
    /// and only when the object is a DocPicture and that node has the expected name. Each value is
    /// tested against two patterns in order. A match on the first has a fixed substring removed and
    /// the rest is used unchanged. A match on the second is divided by 1000, so a value of 500
    /// becomes 0.5. A value that matches neither pattern leaves the property unchanged.
    /// </summary>
    private void ReadPictureEffects(MemoryStream memoryStream, IDocumentObject documentObject)
    {
        XmlReader xmlReader = XmlReaderFactory.Create(memoryStream);
        if (documentObject is DocPicture && xmlReader.LocalName == BookmarkStart.b("蒔", 8))
        {
            Regex regex = new Regex(BookmarkStart.b("蒔", 8));
            Regex regex2 = new Regex(BookmarkStart.b("蒔", 8));
            string attribute = xmlReader.GetAttribute(BookmarkStart.b("蒔", 8));
            // The first pattern is checked before the second. Parsing uses the invariant culture,
            // so the decimal separator is always '.' whatever the machine's locale.
            if (!string.IsNullOrEmpty(attribute) && regex.IsMatch(attribute))
            {
                (documentObject as DocPicture).Brightness = float.Parse(attribute.Replace(BookmarkStart.b("蒔", 8), string.Empty), NumberStyles.Float, CultureInfo.InvariantCulture);
            }
            else if (!string.IsNullOrEmpty(attribute) && regex2.IsMatch(attribute))
            {
                (documentObject as DocPicture).Brightness = float.Parse(attribute, NumberStyles.Float, CultureInfo.InvariantCulture) / 1000f;
            }
            // Contrast follows the same two-pattern rule as brightness and reuses the same Regex
            // objects.
            string attribute2 = xmlReader.GetAttribute(BookmarkStart.b("蒔", 8));
            if (!string.IsNullOrEmpty(attribute2) && regex.IsMatch(attribute2))
            {
                (documentObject as DocPicture).Contrast = float.Parse(attribute2.Replace(BookmarkStart.b("蒔", 8), string.Empty), NumberStyles.Float, CultureInfo.InvariantCulture);
            }
            else if (!string.IsNullOrEmpty(attribute2) && regex2.IsMatch(attribute2))
            {
                (documentObject as DocPicture).Contrast = float.Parse(attribute2, NumberStyles.Float, CultureInfo.InvariantCulture) / 1000f;
            }
        }
    }

    /// <summary>
    /// Returns true only when the reader ends up on the target element, which is then handed to
    /// ReadHyperlinkField to add its content to the collection. On false, the reader has still been
    /// moved by MoveToElement.
    /// </summary>
    private bool TryReadItem(XmlReader xmlReader, ParagraphItemCollection paragraphItemCollection)
    {
        MoveToElement(xmlReader, BookmarkStart.b("春秋", 10), BookmarkStart.b("春秋", 10));
        // MoveToElement may stop on some other node, so the local name is checked before anything
        // is read.
        if (xmlReader.LocalName == BookmarkStart.b("春秋", 10))
        {
            ReadHyperlinkField(xmlReader, paragraphItemCollection);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns null for a null or empty path and also when loading fails, because the catch takes
    /// every exception. Callers must therefore handle a null image.
    /// </summary>
    private Image LoadImage(string path)
    {
        Image result = null;
        if (string.IsNullOrEmpty(path))
        {
            return null;
        }
        try
        {
            // Web addresses are fetched with HttpWebRequest, and the image is decoded from the
            // response stream before the response is closed.
            if (path.StartsWith(BookmarkStart.b("秌蔔", 18)) || path.StartsWith(BookmarkStart.b("秌蔔", 18)))
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(path);
                request.AllowWriteStreamBuffering = true;
                WebResponse response = request.GetResponse();
                Stream responseStream = response.GetResponseStream();
                result = Image.FromStream(responseStream);
                response.Close();
            }
            else
            {
                // For a path with this prefix, the path is split on '/' with empty pieces dropped.
                // Only when exactly two pieces remain is the second one, after a substring
                // replacement, used as the file path. For example, "a//b" yields "a" and "b",
                // while "a/b/c" yields three pieces and leaves the path as it was.
                if (path.StartsWith(BookmarkStart.b("秌蔔", 18)))
                {
                    string[] array = path.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
                    if (array.Length == 2)
                    {
                        path = array[1].Replace(BookmarkStart.b("秌蔔", 18), BookmarkStart.b("秌蔔", 18));
                    }
                }
                result = Image.FromFile(path);
            }
        }
        catch
        {
            new FileLoadException(BookmarkStart.b("秌蔔", 18) + path);
        }
        // Still null here if any step above threw.
        return result;
    }

    /// <summary>
    /// Rewinds the stream and walks down three nested elements. The anchor is applied only if all
    /// three moves succeed. Four edge attributes are read from the innermost element and each is
    /// divided by 1000, so "2500" becomes 2.5. Any attribute that is missing or empty leaves its
    /// edge at the default of zero.
    /// </summary>
    private void ReadShapeProperties(Stream stream, PictureParagraph pictureParagraph)
    {
        stream.Position = 0L;
        XmlReader xmlReader = XmlReaderFactory.Create(stream);
        if (MoveToElement(xmlReader, BookmarkStart.b("蒐", 3), BookmarkStart.b("蒐", 3))
            && MoveToElement(xmlReader, BookmarkStart.b("蒐", 3), BookmarkStart.b("蒐", 3))
            && MoveToElement(xmlReader, BookmarkStart.b("蒐", 3), BookmarkStart.b("蒐", 3)))
        {
            ShapeAnchor value = default(ShapeAnchor);
            string attribute = xmlReader.GetAttribute(BookmarkStart.b("蒐", 3));
            string attribute2 = xmlReader.GetAttribute(BookmarkStart.b("蒐", 3));
            string attribute3 = xmlReader.GetAttribute(BookmarkStart.b("蒐", 3));
            string attribute4 = xmlReader.GetAttribute(BookmarkStart.b("蒐", 3));
            if (!string.IsNullOrEmpty(attribute))
            {
                value.Left = float.Parse(attribute, NumberStyles.Float, CultureInfo.CurrentCulture) / 1000f;
            }
            if (!string.IsNullOrEmpty(attribute2))
            {
                value.Top = float.Parse(attribute2, NumberStyles.Float, CultureInfo.CurrentCulture) / 1000f;
            }
            if (!string.IsNullOrEmpty(attribute3))
            {
                value.Right = float.Parse(attribute3, NumberStyles.Float, CultureInfo.CurrentCulture) / 1000f;
            }
            if (!string.IsNullOrEmpty(attribute4))
            {
                value.Bottom = float.Parse(attribute4, NumberStyles.Float, CultureInfo.CurrentCulture) / 1000f;
            }
            pictureParagraph.Anchor(value);
        }
    }

    /// <summary>
    /// Rewinds the stream and, once two nested elements are found, marks the paragraph as anchored
    /// before any attribute is read, so it stays anchored even if every attribute is absent.
    /// Offsets are in EMUs and are divided by 12700 EMUs per point, so 254000 becomes 20 points.
    /// Scales are divided by 1000, so 50000 becomes 50. Flip and rotation text is parsed by
    /// ValueConverter.
    /// </summary>
    private void ReadShape(Stream stream, PictureParagraph pictureParagraph)
    {
        stream.Position = 0L;
        XmlReader xmlReader = XmlReaderFactory.Create(stream);
        if (MoveToElement(xmlReader, BookmarkStart.b("春秋蒸", 5), BookmarkStart.b("春秋蒸", 5))
            && MoveToElement(xmlReader, BookmarkStart.b("春秋蒸", 5), BookmarkStart.b("春秋蒸", 5)))
        {
            pictureParagraph.IsAnchored(true);
            // Scale values not given in the XML keep the 100 passed to the constructor.
            ShapeLayout value = new ShapeLayout(100f, 100f);
            string attribute = xmlReader.GetAttribute(BookmarkStart.b("春秋蒸", 5));
            string attribute2 = xmlReader.GetAttribute(BookmarkStart.b("春秋蒸", 5));
            string attribute3 = xmlReader.GetAttribute(BookmarkStart.b("春秋蒸", 5));
            string attribute4 = xmlReader.GetAttribute(BookmarkStart.b("春秋蒸", 5));
            string attribute5 = xmlReader.GetAttribute(BookmarkStart.b("春秋蒸", 5));
            string attribute6 = xmlReader.GetAttribute(BookmarkStart.b("春秋蒸", 5));
            if (!string.IsNullOrEmpty(attribute))
            {
                value.OffsetX = float.Parse(attribute, NumberStyles.Float, CultureInfo.CurrentCulture) / 12700f;
            }
            if (!string.IsNullOrEmpty(attribute2))
            {
                value.OffsetY = float.Parse(attribute2, NumberStyles.Float, CultureInfo.CurrentCulture) / 12700f;
            }
            if (!string.IsNullOrEmpty(attribute3))
            {
                value.ScaleX = float.Parse(attribute3, NumberStyles.Float, CultureInfo.CurrentCulture) / 1000f;
            }
            if (!string.IsNullOrEmpty(attribute4))
            {
                value.ScaleY = float.Parse(attribute4, NumberStyles.Float, CultureInfo.CurrentCulture) / 1000f;
            }
            if (!string.IsNullOrEmpty(attribute5))
            {
                value.Flip = ValueConverter.ParseFlip(attribute5);
            }
            if (!string.IsNullOrEmpty(attribute6))
            {
                value.Rotation = ValueConverter.ParseRotation(attribute6);
            }
            pictureParagraph.Layout(value);
        }
    }

    /// <summary>
    /// Same as ReadBodyContent with the picture-shape step enabled.
    /// </summary>
    private PictureParagraph ReadBody(Stream stream)
    {
        return ReadBodyContent(stream, false);
    }

    /// <summary>
    /// Builds the paragraph in up to three passes over the same stream: anchor and entry resolution
    /// with an optional picture shape, then name and caption, then the hidden flag. Setting
    /// skipPictureShape only skips turning the nested shape into a DocPicture. The anchor edges and
    /// layout are still read whenever the paragraph has parts.
    /// </summary>
    private PictureParagraph ReadBodyContent(Stream stream, bool skipPictureShape)
    {
        PictureParagraph pictureParagraph = new PictureParagraph(stream, document);
        pictureParagraph.ImportCharFormat(characterFormat);
        // The anchor loop and the shape step run only when the list is non-empty and the shared
        // Entries table exists.
        List<string> list = ReadAttributeList(stream);
        if (list.Count > 0 && Entries != null)
        {
            ApplyMatchingName(pictureParagraph, list);
            int num = 0;
            int count = list.Count;
            while (num < count)
            {
                string anchor = list[num];
                // An anchor that ResolveImage does not resolve as an image is recorded as an XML
                // entry instead.
                bool flag = ResolveImage(pictureParagraph, anchor);
                if (!flag)
                {
                    DictionaryEntry value = default(DictionaryEntry);
                    // With a non-empty elementPrefix, the lookup uses the table from LoadEntries
                    // and ignores Entries. Without one, Entries is used only if it has the key. An
                    // anchor found in neither place is stored with a default DictionaryEntry.
                    if (elementPrefix != null && elementPrefix != string.Empty)
                    {
                        Dictionary<string, DictionaryEntry> dictionary = LoadEntries(elementPrefix);
                        if (dictionary != null)
                        {
                            value = dictionary[anchor];
                        }
                    }
                    else if (Entries.ContainsKey(anchor))
                    {
                        value = Entries[anchor];
                    }
                    // If the list repeats an anchor, only its first entry is kept.
                    if (!pictureParagraph.XmlEntries().ContainsKey(anchor))
                    {
                        pictureParagraph.XmlEntries().Add(anchor, value);
                    }
                }
                num++;
            }
            XmlReader xmlReader = XmlReaderFactory.Create(stream);
            // The shape step needs at least one part; with none, only name, caption and hidden are
            // read.
            if (pictureParagraph.Parts().Count > 0)
            {
                if (!skipPictureShape
                    && MoveToElement(xmlReader, BookmarkStart.b("春秋蒸", 7), BookmarkStart.b("春秋蒸", 7))
                    && xmlReader.LocalName == BookmarkStart.b("春秋蒸", 7))
                {
                    // The node is copied to its own stream so its shape type can be detected first
                    // and the picture then re-read from position zero.
                    MemoryStream shapeStream = CaptureNodeToStream(xmlReader);
                    DocxParserShapeType docxParserShapeType = GetShapeType(shapeStream);
                    if (docxParserShapeType == DocxParserShapeType.PictureShape)
                    {
                        DocPicture docPicture = new DocPicture(document);
                        shapeStream.Position = 0L;
                        XmlReader pictureReader = XmlReaderFactory.Create(shapeStream);
                        // Properties are read before IsShape is set and ReadPicture runs, both
                        // from the same reader over the copied node.
                        ReadPictureProperties(pictureReader, docPicture);
                        docPicture.IsShape = true;
                        ReadPicture(pictureReader, docPicture);
                        pictureParagraph.Picture(docPicture);
                    }
                }
                // Both methods rewind the stream themselves, so the reader used above does not
                // affect them.
                ReadShapeProperties(stream, pictureParagraph);
                ReadShape(stream, pictureParagraph);
            }
        }
        // Name and caption are read whether or not any anchors or entries were found.
        stream.Position = 0L;
        XmlReader propertyReader = XmlReaderFactory.Create(stream);
        if (MoveToElement(propertyReader, BookmarkStart.b("春秋蒸", 7), BookmarkStart.b("春秋蒸", 7)))
        {
            string attribute = propertyReader.GetAttribute(BookmarkStart.b("春秋蒸", 7));
            if (!string.IsNullOrEmpty(attribute))
            {
                pictureParagraph.Name(attribute);
            }
            attribute = propertyReader.GetAttribute(BookmarkStart.b("春秋蒸", 7));
            if (!string.IsNullOrEmpty(attribute))
            {
                pictureParagraph.Caption(attribute);
            }
        }
        // Rewinds again because the previous reader has moved past the element needed for the
        // hidden flag.
        stream.Position = 0L;
        propertyReader = XmlReaderFactory.Create(stream);
        if (MoveToElement(propertyReader, BookmarkStart.b("春秋蒸", 7), BookmarkStart.b("春秋蒸", 7)))
        {
            string attribute = propertyReader.GetAttribute(BookmarkStart.b("春秋蒸", 7));
            if (!string.IsNullOrEmpty(attribute))
            {
                // The attribute text is turned into a bool by IsTableAttribute.
                pictureParagraph.IsHidden(IsTableAttribute(attribute));
            }
        }
        propertyReader.Close();
        return pictureParagraph;
    }

    /// <summary>
    /// Resolves anchors like ReadBodyContent, with three differences. The shape step uses the
    /// caller's reader at its current position. That step does not require Entries. Anchor edges,
    /// layout, name, caption and hidden are not read.
    /// </summary>
    private PictureParagraph ReadBodyParts(XmlReader xmlReader, Stream stream)
    {
        PictureParagraph pictureParagraph = new PictureParagraph(stream, document);
        pictureParagraph.ImportCharFormat(characterFormat);
        List<string> list = ReadAttributeList(stream);
        if (list.Count > 0 && Entries != null)
        {
            ApplyMatchingName(pictureParagraph, list);
            int num = 0;
            int count = list.Count;
            while (num < count)
            {
                string anchor = list[num];
                bool flag = ResolveImage(pictureParagraph, anchor);
                if (!flag)
                {
                    DictionaryEntry value = default(DictionaryEntry);
                    if (elementPrefix != null && elementPrefix != string.Empty)
                    {
                        Dictionary<string, DictionaryEntry> dictionary = LoadEntries(elementPrefix);
                        if (dictionary != null)
                        {
                            value = dictionary[anchor];
                        }
                    }
                    else if (Entries.ContainsKey(anchor))
                    {
                        value = Entries[anchor];
                    }
                    if (!pictureParagraph.XmlEntries().ContainsKey(anchor))
                    {
                        pictureParagraph.XmlEntries().Add(anchor, value);
                    }
                }
                num++;
            }
        }
        // Because this check sits outside the entry block, a picture shape is still read when
        // Entries is null, as long as the paragraph has parts. When it has none, the caller's
        // reader is not moved.
        if (pictureParagraph.Parts().Count > 0
            && MoveToElement(xmlReader, BookmarkStart.b("春秋蒸", 7), BookmarkStart.b("春秋蒸", 7))
            && xmlReader.LocalName == BookmarkStart.b("春秋蒸", 7))
        {
            MemoryStream shapeStream = CaptureNodeToStream(xmlReader);
            DocxParserShapeType docxParserShapeType = GetShapeType(shapeStream);
            if (docxParserShapeType == DocxParserShapeType.PictureShape)
            {
                DocPicture docPicture = new DocPicture(document);
                shapeStream.Position = 0L;
                XmlReader pictureReader = XmlReaderFactory.Create(shapeStream);
                ReadPictureProperties(pictureReader, docPicture);
                docPicture.IsShape = true;
                ReadPicture(pictureReader, docPicture);
                pictureParagraph.Picture(docPicture);
            }
        }
        return pictureParagraph;
    }
}
