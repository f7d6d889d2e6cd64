/*
 * Reads shape and picture settings from DOCX markup fragments into the document model.
 * ParseDocument and ParseDocumentFromXml build a ShapeData from a stream. They collect relation
 * ids, resolve each id through LoadRelation or a fallback entry table, and, when the fragment
 * holds a picture shape, copy that node out and read it into a DocPicture. ParseShapeStyle and
 * ParseShapeGeometry each rewind the same stream and parse it again with a fresh reader, so they
 * can run in either order. Helpers scale picture brightness and contrast, load images from a web
 * address or a file path, and pass hyperlink elements to ParseHyperlinkField.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Net;
using System.Globalization;
using WelriTec;
using System.Xml;
using WelriTec.Documents;
using System.Text.RegularExpressions;
using System.Drawing.Imaging;
using WelriTec.Fields;
using WelriTec.Interface;
using WelriTec.Documents.Converters;
using WelriTec.Fields.Shapes;
using WelriTec.Fields.OMath;
using WelriTec.Documents.Layout;
using WelriTec.Collections;
using System.Collections;
using System.Xml.XPath;
using WelriTec.Formatting;

internal partial class DocxXmlParser : IDisposable
{
    /// <summary>
    /// Sets Brightness and Contrast on a DocPicture from two attributes of the element at the
    /// reader's position; any other object type or element changes nothing. A value matching the
    /// suffixed pattern is stored as written once the suffix is removed. A value matching only the
    /// plain pattern is divided by 1000, so "50000" becomes 50. The suffixed test runs first, so a
    /// value matching both is treated as suffixed, and a value matching neither leaves the property
    /// unchanged.
    /// </summary>
    private void ApplyPictureAttributes(MemoryStream A_0, IDocumentObject A_1)
    {
        XmlReader reader = XmlReaderFactory.Create(A_0);
        if (A_1 is DocPicture && reader.LocalName == Tag.sprᮁ)
        {
            Regex suffixedPattern = new Regex(Tag.id);
            Regex plainPattern = new Regex(Tag.ie);
            string brightness = reader.GetAttribute(Tag.iho);
            if (!string.IsNullOrEmpty(brightness) && suffixedPattern.IsMatch(brightness))
            {
                (A_1 as DocPicture).Brightness = float.Parse(brightness.Replace(Tag.ic, string.Empty), NumberStyles.Float, CultureInfo.InvariantCulture);
            }
            else if (!string.IsNullOrEmpty(brightness) && plainPattern.IsMatch(brightness))
            {
                (A_1 as DocPicture).Brightness = float.Parse(brightness, NumberStyles.Float, CultureInfo.InvariantCulture) / 1000f;
            }
            string contrast = reader.GetAttribute(Tag.sprᮀ);
            if (!string.IsNullOrEmpty(contrast) && suffixedPattern.IsMatch(contrast))
            {
                (A_1 as DocPicture).Contrast = float.Parse(contrast.Replace(Tag.ic, string.Empty), NumberStyles.Float, CultureInfo.InvariantCulture);
            }
            else if (!string.IsNullOrEmpty(contrast) && plainPattern.IsMatch(contrast))
            {
                (A_1 as DocPicture).Contrast = float.Parse(contrast, NumberStyles.Float, CultureInfo.InvariantCulture) / 1000f;
            }
        }
    }
    /// <summary>
    /// Returns true only when ReadToElement stops on the first tag, which is then parsed as a
    /// hyperlink field into A_1. Any other stopping point, including the second tag, adds nothing
    /// and returns false so the caller can handle it.
    /// </summary>
    private bool TryReadParagraphItem(XmlReader A_0, ParagraphItemCollection A_1)
    {
        ReadToElement(A_0, Tag.id, Tag.is_);
        if (A_0.LocalName == Tag.id)
        {
            ParseHyperlinkField(A_0, A_1);
        }
        else
        {
            return false;
        }
        return true;
    }
    /// <summary>
    /// Returns null for a null or empty source. Sources starting with either web prefix are fetched
    /// over HTTP and decoded from the response stream, and anything else is opened as a file path.
    /// </summary>
    private Image LoadImage(string A_0)
    {
        Image image = null;
        if (string.IsNullOrEmpty(A_0))
        {
            return null;
        }
        try
        {
            if (A_0.StartsWith(Tag.ig) || A_0.StartsWith(Tag.ix))
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(A_0);
                request.AllowWriteStreamBuffering = true;
                WebResponse response = request.GetResponse();
                Stream responseStream = response.GetResponseStream();
                image = Image.FromStream(responseStream);
                response.Close();
            }
            else
            {
                if (A_0.StartsWith(Tag.if_))
                {
                    // Empty entries are dropped, so "a/b" and "a//b" both give two parts and the
                    // second one is used after the replacement. Any other part count leaves the
                    // source unchanged.
                    string[] parts = A_0.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
                    if (parts.Length == 2)
                    {
                        A_0 = parts[1].Replace(Tag.ih, Tag.ii);
                    }
                }
                image = Image.FromFile(A_0);
            }
        }
        catch
        {
            // Exceptions from the request, the file open or the decode are caught and not passed
            // on, so the caller gets null when the load itself failed.
            new FileLoadException(Tag.ib + A_0);
        }
        return image;
    }

    /// <summary>
    /// Reads fill stretch insets into A_1. The stream is rewound first so earlier readers'
    /// positions do not matter. After reaching the two container elements, the loop scans until the
    /// reader comes back to a node with the container's name, normally its end tag.
    /// </summary>
    private void ParseShapeStyle(Stream A_0, ShapeData A_1)
    {
        A_0.Position = 0;
        XmlReader reader = XmlReaderFactory.Create(A_0);
        if (!ReadToElement(reader, Tag.is_, Tag.is_))
        {
            return;
        }
        if (!ReadToElement(reader, Tag.iq, Tag.iq))
        {
            return;
        }
        // Keeping the container name lets the loop stop at its close, so a stretch element outside
        // this container is never read.
        string elementName = reader.LocalName;
        reader.Read();
        SkipToElement(reader);
        while (reader.LocalName != elementName)
        {
            // Only the first matching element is used. Its four insets are each divided by 1000,
            // so "25000" gives 25. Absent attributes keep the value from default(FillStretch), and
            // the method returns as soon as the stretch is stored.
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == Tag.ir)
            {
                FillStretch stretch = default(FillStretch);
                string left = reader.GetAttribute(Tag.hx);
                string top = reader.GetAttribute(Tag.ib_);
                string right = reader.GetAttribute(Tag.ie_);
                string bottom = reader.GetAttribute(Tag.if_);
                if (!string.IsNullOrEmpty(left))
                {
                    stretch.Left = float.Parse(left, NumberStyles.Float, CultureInfo.CurrentCulture) / 1000f;
                }
                if (!string.IsNullOrEmpty(top))
                {
                    stretch.Top = float.Parse(top, NumberStyles.Float, CultureInfo.CurrentCulture) / 1000f;
                }
                if (!string.IsNullOrEmpty(right))
                {
                    stretch.Right = float.Parse(right, NumberStyles.Float, CultureInfo.CurrentCulture) / 1000f;
                }
                if (!string.IsNullOrEmpty(bottom))
                {
                    stretch.Bottom = float.Parse(bottom, NumberStyles.Float, CultureInfo.CurrentCulture) / 1000f;
                }
                A_1.SetFillStretch(stretch);
                return;
            }
            // Read returning false means the input has ended, which stops the scan without setting
            // any stretch.
            if (!reader.Read())
            {
                break;
            }
        }
    }
    /// <summary>
    /// Marks the shape as tiled and stores its tile rectangle only when both elements are found;
    /// otherwise the shape is left unchanged.
    /// </summary>
    private void ParseShapeGeometry(Stream A_0, ShapeData A_1)
    {
        A_0.Position = 0;
        XmlReader reader = XmlReaderFactory.Create(A_0);
        if (!ReadToElement(reader, Tag.id, Tag.id))
        {
            return;
        }
        if (!ReadToElement(reader, Tag.iw, Tag.iw))
        {
            return;
        }
        A_1.SetTiled(true);
        // Attributes that are absent keep the values given by this constructor.
        AlignedRect rect = new AlignedRect(100f, 100f);
        string offsetX = reader.GetAttribute(Tag.hʼ);
        string offsetY = reader.GetAttribute(Tag.hʹ);
        string positionX = reader.GetAttribute(Tag.ʹn);
        string positionY = reader.GetAttribute(Tag.hʽ);
        string flip = reader.GetAttribute(Tag.hʾ);
        string alignment = reader.GetAttribute(Tag.hʿ);
        if (!string.IsNullOrEmpty(offsetX))
        {
            // Offsets are divided by 12700, so "25400" becomes 2, while positions below are
            // divided by 1000, so "50000" becomes 50.
            rect.OffsetX = float.Parse(offsetX, NumberStyles.Float, CultureInfo.CurrentCulture) / 12700f;
        }
        if (!string.IsNullOrEmpty(offsetY))
        {
            rect.OffsetY = float.Parse(offsetY, NumberStyles.Float, CultureInfo.CurrentCulture) / 12700f;
        }
        if (!string.IsNullOrEmpty(positionX))
        {
            rect.PositionX = float.Parse(positionX, NumberStyles.Float, CultureInfo.CurrentCulture) / 1000f;
        }
        if (!string.IsNullOrEmpty(positionY))
        {
            rect.PositionY = float.Parse(positionY, NumberStyles.Float, CultureInfo.CurrentCulture) / 1000f;
        }
        if (!string.IsNullOrEmpty(flip))
        {
            rect.Flip = ShapeEnumConverter.ParseFlipOrientation(flip);
        }
        if (!string.IsNullOrEmpty(alignment))
        {
            rect.Alignment = ShapeEnumConverter.ParseRectAlignment(alignment);
        }
        A_1.SetTile(rect);
    }

    /// <summary>
    /// Same as ParseDocument with the embedded picture step enabled.
    /// </summary>
    private ShapeData Parse(Stream A_0)
    {
        return ParseDocument(A_0, false);
    }
    /// <summary>
    /// Builds a ShapeData for the stream using the parser's current character format. Setting A_1
    /// to true skips the embedded picture step, while style and geometry are read either way. The
    /// shape is returned early, and bare, when no relation ids are found, when entryCache is null,
    /// or when no relations end up loaded.
    /// </summary>
    private ShapeData ParseDocument(Stream A_0, bool A_1)
    {
        ShapeData shape = new ShapeData(A_0, document);
        shape.CopyCharFormatFrom(characterFormat);
        List<string> relationIds = ReadRelationIds(A_0);
        if (relationIds.Count <= 0 || entryCache == null)
        {
            return shape;
        }
        // LoadRelations handles the whole list first, and each id that LoadRelation then reports
        // as not loaded gets a fallback entry.
        LoadRelations(shape, relationIds);
        int index = 0;
        int count = relationIds.Count;
        while (index < count)
        {
            string relationId = relationIds[index];
            bool loaded = LoadRelation(shape, relationId);
            if (!loaded)
            {
                DictionaryEntry entry = default(DictionaryEntry);
                // With MarkupPrefix set, the entry comes from that part's table through its
                // indexer. Otherwise it comes from entryCache, and an id missing there gets an
                // empty DictionaryEntry.
                if (!string.IsNullOrEmpty(MarkupPrefix))
                {
                    Dictionary<string, DictionaryEntry> partEntries = LoadPartEntries(MarkupPrefix);
                    if (partEntries != null)
                    {
                        entry = partEntries[relationId];
                    }
                }
                else if (entryCache.ContainsKey(relationId))
                {
                    entry = entryCache[relationId];
                }
                // The first entry stored for an id is kept, so a duplicate id neither adds a
                // second entry nor overwrites the first.
                if (!shape.AttributeMap().ContainsKey(relationId))
                {
                    shape.AttributeMap().Add(relationId, entry);
                }
            }
            index++;
        }
        XmlReader reader = XmlReaderFactory.Create(A_0);
        if (shape.Relations().Count <= 0)
        {
            return shape;
        }
        if (!A_1 && ReadToElement(reader, Tag.ij, Tag.ij) && reader.LocalName == Tag.ik)
        {
            // The shape node is copied into its own stream so ParseShapeType can classify it and a
            // new reader can then read it again from the start.
            MemoryStream shapeStream = CopyNodeToStream(reader);
            DocxParserShapeType shapeType = ParseShapeType(shapeStream);
            if (shapeType == DocxParserShapeType.PictureShape)
            {
                DocPicture picture = new DocPicture(document);
                shapeStream.Position = 0;
                XmlReader pictureReader = XmlReaderFactory.Create(shapeStream);
                // ReadPictureShape and ReadPicture share pictureReader, so ReadPicture continues
                // from wherever ReadPictureShape left it.
                ReadPictureShape(pictureReader, picture);
                picture.IsShape = true;
                ReadPicture(pictureReader, picture);
                shape.SetPicture(picture);
            }
        }
        // Both parsers rewind A_0 themselves, so they do not depend on how far the reader above
        // consumed the stream.
        ParseShapeStyle(A_0, shape);
        ParseShapeGeometry(A_0, shape);
        return shape;
    }
    /// <summary>
    /// Resolves relations the same way as ParseDocument. The shape node is searched on the caller's
    /// reader A_0, not on a new reader over A_1, the picture step always runs, and style and
    /// geometry are not read.
    /// </summary>
    private ShapeData ParseDocumentFromXml(XmlReader A_0, Stream A_1)
    {
        ShapeData shape = new ShapeData(A_1, document);
        shape.CopyCharFormatFrom(characterFormat);
        List<string> relationIds = ReadRelationIds(A_1);
        if (relationIds.Count > 0 && entryCache != null)
        {
            LoadRelations(shape, relationIds);
            int index = 0;
            int count = relationIds.Count;
            while (index < count)
            {
                string relationId = relationIds[index];
                bool loaded = LoadRelation(shape, relationId);
                if (!loaded)
                {
                    DictionaryEntry entry = default(DictionaryEntry);
                    if (!string.IsNullOrEmpty(MarkupPrefix))
                    {
                        Dictionary<string, DictionaryEntry> partEntries = LoadPartEntries(MarkupPrefix);
                        if (partEntries != null)
                        {
                            entry = partEntries[relationId];
                        }
                    }
                    else if (entryCache.ContainsKey(relationId))
                    {
                        entry = entryCache[relationId];
                    }
                    if (!shape.AttributeMap().ContainsKey(relationId))
                    {
                        shape.AttributeMap().Add(relationId, entry);
                    }
                }
                index++;
            }
        }
        if (shape.Relations().Count <= 0)
        {
            return shape;
        }
        // This moves the caller's reader, which stays at its new position after the method
        // returns.
        if (ReadToElement(A_0, Tag.ij, Tag.ij) && A_0.LocalName == Tag.ik)
        {
            MemoryStream shapeStream = CopyNodeToStream(A_0);
            DocxParserShapeType shapeType = ParseShapeType(shapeStream);
            if (shapeType == DocxParserShapeType.PictureShape)
            {
                DocPicture picture = new DocPicture(document);
                shapeStream.Position = 0;
                XmlReader pictureReader = XmlReaderFactory.Create(shapeStream);
                ReadPictureShape(pictureReader, picture);
                picture.IsShape = true;
                ReadPicture(pictureReader, picture);
                shape.SetPicture(picture);
            }
        }
        return shape;
    }
}
