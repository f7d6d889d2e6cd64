/*
 * Reads picture settings and embedded parts from XML fragments into document objects.
 * ReadChromakey and ReadBrightnessContrast open a reader over a stream and copy attribute values
 * onto a DocPicture, ignoring any other owner. ReadEmbeddedPart and ReadEmbeddedPartFromReader
 * build an XmlParagraphItem2, register images for its relation ids through AddImageRelation and
 * record link entries for the rest. They then look for a shape node that becomes the item's
 * picture when it is a picture shape. Image lookups share a counter map from GetCounters, so a
 * part already loaded is reused instead of being added again, and LoadImageFromPath loads an image
 * over the web or from a file.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using System.Xml;
using Spire.CompoundFile.Doc;
using WelriTec.Collections;
using WelriTec.Documents.Converters;
using WelriTec.Fields;
using WelriTec.Interface;

internal partial class ShapeXmlReader : IDisposable
{
    /// <summary>
    /// Descends through two nested elements in order and parses the chromakey colour from an
    /// attribute of the inner one; if either element is missing, the picture is left unchanged.
    /// </summary>
    private void ReadChromakey(MemoryStream stream, IDocumentObject owner)
    {
        var reader = TextFormatHelpers.OpenXmlReader(stream);
        if (owner is DocPicture)
        {
            var found = reader.ReadToFollowing(ClipboardData.b("", 11), ClipboardData.b("", 11));
            if (found)
            {
                var foundInner = reader.ReadToFollowing(ClipboardData.b("", 11), ClipboardData.b("", 11));
                if (foundInner)
                {
                    var colorValue = reader.GetAttribute(ClipboardData.b("", 11));
                    (owner as DocPicture).Chromakey = ParseColor2(colorValue);
                }
            }
        }
    }

    /// <summary>
    /// Reads brightness and contrast attributes from the current element. A value matching the
    /// first pattern has a marker removed and is parsed as it stands, while one matching only the
    /// second is read as thousandths, so 500 becomes 0.5. Empty, missing or unmatched values leave
    /// the picture's property unchanged.
    /// </summary>
    private void ReadBrightnessContrast(MemoryStream stream, IDocumentObject owner)
    {
        var reader = TextFormatHelpers.OpenXmlReader(stream);
        if (owner is DocPicture)
        {
            if (reader.LocalName == ClipboardData.b("", 14))
            {
                var suffixedPattern = new Regex(ClipboardData.b("", 14));
                var scaledPattern = new Regex(ClipboardData.b("", 14));
                var brightness = reader.GetAttribute(ClipboardData.b("", 14));
                if (!string.IsNullOrEmpty(brightness))
                {
                    if (suffixedPattern.IsMatch(brightness))
                    {
                        (owner as DocPicture).Brightness = float.Parse(brightness.Replace(ClipboardData.b("", 14), string.Empty), NumberStyles.Float, CultureInfo.InvariantCulture);
                    }
                    else if (scaledPattern.IsMatch(brightness))
                    {
                        (owner as DocPicture).Brightness = float.Parse(brightness, NumberStyles.Float, CultureInfo.InvariantCulture) / 1000f;
                    }
                }

                // Contrast follows the same two-pattern rules as brightness and reuses the same
                // compiled patterns.
                var contrast = reader.GetAttribute(ClipboardData.b("", 14));
                if (!string.IsNullOrEmpty(contrast))
                {
                    if (suffixedPattern.IsMatch(contrast))
                    {
                        (owner as DocPicture).Contrast = float.Parse(contrast.Replace(ClipboardData.b("", 14), string.Empty), NumberStyles.Float, CultureInfo.InvariantCulture);
                    }
                    else if (scaledPattern.IsMatch(contrast))
                    {
                        (owner as DocPicture).Contrast = float.Parse(contrast, NumberStyles.Float, CultureInfo.InvariantCulture) / 1000f;
                    }
                }
            }
        }
    }

    /// <summary>
    /// The result of ReadToFollowing is not used and the local-name check decides instead. When no
    /// matching element follows, the reader ends on an empty name, so the method returns false
    /// without reading a field.
    /// </summary>
    private bool TryReadHyperlinkField(XmlReader reader, ParagraphItemCollection items)
    {
        reader.ReadToFollowing(ClipboardData.b("", 11), ClipboardData.b("", 11));
        if (reader.LocalName == ClipboardData.b("", 11))
        {
            ReadHyperlinkField(reader, items);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns null for a null or empty path. Paths with either of the first two prefixes are
    /// fetched with an HTTP request, and all others are opened as files. Before opening, a path
    /// with the third prefix is reduced: when it splits on '/' into exactly two non-empty segments,
    /// only the second is used, with a substitution applied.
    /// </summary>
    private Image LoadImageFromPath(string path)
    {
        if (string.IsNullOrEmpty(path))
        {
            return null;
        }

        Image image = null;
        try
        {
            if (path.StartsWith(ClipboardData.b("", 16)) || path.StartsWith(ClipboardData.b("", 16)))
            {
                var request = (HttpWebRequest)WebRequest.Create(path);
                request.AllowWriteStreamBuffering = true;
                var response = request.GetResponse();
                var responseStream = response.GetResponseStream();
                image = Image.FromStream(responseStream);
                response.Close();
            }
            else
            {
                if (path.StartsWith(ClipboardData.b("", 16)))
                {
                    var parts = path.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
                    if (parts.Length == 2)
                    {
                        path = parts[1].Replace(ClipboardData.b("", 16), ClipboardData.b("", 16));
                    }
                }

                image = Image.FromFile(path);
            }
        }
        catch
        {
            // Any failure ends up here, so the caller gets whatever image was assigned before it,
            // which is null when loading failed.
            new FileLoadException(ClipboardData.b("", 16) + path);
        }

        return image;
    }

    /// <summary>
    /// Builds the item, copies the current character format onto it, and returns it at once when
    /// there are no relation ids or no relationship map. Each id is first tried as an image
    /// relation, and ids that do not become one are stored as link entries.
    /// </summary>
    private XmlParagraphItem2 ReadEmbeddedPart(Stream stream)
    {
        var item = new XmlParagraphItem2(stream, document);
        item.ApplyCharFormat(characterFormat);
        var relationIds = ReadAttributeValues(stream);
        if (relationIds.Count <= 0 || RelationshipMap == null)
        {
            return item;
        }

        ApplyKnownValues(item, relationIds);
        var index = 0;
        var count = relationIds.Count;
        for (; index < count; index++)
        {
            var relationId = relationIds[index];
            if (AddImageRelation(item, relationId))
            {
                continue;
            }

            // An entry from the clipboard text package takes priority and is reloaded for each id.
            // Without clipboard text the relationship map is used, and an id absent from it is
            // stored with an empty entry.
            var entry = default(DictionaryEntry);
            if (ClipboardText != null && ClipboardText != string.Empty)
            {
                var entries = LoadPackageEntries(ClipboardText);
                if (entries != null)
                {
                    entry = entries[relationId];
                }
            }
            else if (RelationshipMap.ContainsKey(relationId))
            {
                entry = RelationshipMap[relationId];
            }

            // For a duplicate id only the first entry is kept.
            if (!item.Links().ContainsKey(relationId))
            {
                item.Links().Add(relationId, entry);
            }
        }

        // A shape node is looked for only when at least one image relation was added.
        var reader = TextFormatHelpers.OpenXmlReader(stream);
        if (item.Relations().Count > 0
            && reader.ReadToFollowing(ClipboardData.b("", 5), ClipboardData.b("", 5))
            && reader.LocalName == ClipboardData.b("", 5))
        {
            var shapeStream = CopyNodeToStream(reader);
            var shapeType = DetectShapeType(shapeStream);
            if (shapeType == ShapeType.PictureShape)
            {
                var picture = new DocPicture(document);
                // The copy is rewound so the picture reader starts at the beginning of the node.
                // Attributes are read before ReadPicture2 advances the same reader.
                shapeStream.Position = 0;
                var pictureReader = TextFormatHelpers.OpenXmlReader(shapeStream);
                ReadPictureAttributes(pictureReader, picture);
                picture.IsShape = true;
                ReadPicture2(pictureReader, picture);
                item.Picture(picture);
            }
        }

        return item;
    }

    /// <summary>
    /// Follows the same flow as ReadEmbeddedPart, except that the shape node is sought with the
    /// caller's reader, which this advances, and with a different element name. When there are no
    /// ids or no map, the relation loop is skipped rather than the method returning early.
    /// </summary>
    private XmlParagraphItem2 ReadEmbeddedPartFromReader(XmlReader reader, Stream stream)
    {
        var item = new XmlParagraphItem2(stream, document);
        item.ApplyCharFormat(characterFormat);
        var relationIds = ReadAttributeValues(stream);
        if (relationIds.Count > 0 && RelationshipMap != null)
        {
            ApplyKnownValues(item, relationIds);
            var index = 0;
            var count = relationIds.Count;
            for (; index < count; index++)
            {
                var relationId = relationIds[index];
                if (AddImageRelation(item, relationId))
                {
                    continue;
                }

                var entry = default(DictionaryEntry);
                if (ClipboardText != null && ClipboardText != string.Empty)
                {
                    var entries = LoadPackageEntries(ClipboardText);
                    if (entries != null)
                    {
                        entry = entries[relationId];
                    }
                }
                else if (RelationshipMap.ContainsKey(relationId))
                {
                    entry = RelationshipMap[relationId];
                }

                if (!item.Links().ContainsKey(relationId))
                {
                    item.Links().Add(relationId, entry);
                }
            }
        }

        if (item.Relations().Count > 0
            && reader.ReadToFollowing(ClipboardData.b("", 2), ClipboardData.b("", 2))
            && reader.LocalName == ClipboardData.b("", 2))
        {
            var shapeStream = CopyNodeToStream(reader);
            var shapeType = DetectShapeType(shapeStream);
            if (shapeType == ShapeType.PictureShape)
            {
                var picture = new DocPicture(document);
                shapeStream.Position = 0;
                var pictureReader = TextFormatHelpers.OpenXmlReader(shapeStream);
                ReadPictureAttributes(pictureReader, picture);
                picture.IsShape = true;
                ReadPicture2(pictureReader, picture);
                item.Picture(picture);
            }
        }

        return item;
    }

    /// <summary>
    /// Resolves the id to a part key, choosing the lookup form by whether the clipboard text starts
    /// with either prefix. A key already in the counter map reuses the recorded image and raises
    /// its urw value by one through urx. Otherwise the part bytes are added as a new image and its
    /// urs value is recorded under the key. Returns false when no bytes were found, so the caller
    /// treats the id as a link.
    /// </summary>
    private bool AddImageRelation(XmlParagraphItem2 item, string relationId)
    {
        ImageData2 image = null;
        bool isPackageText = ClipboardText.StartsWith(ClipboardData.b("", 1)) || ClipboardText.StartsWith(ClipboardData.b("", 1));
        var key = LookupValue(relationId, isPackageText, false);
        if (GetCounters().ContainsKey(key))
        {
            image = document.Images.hjc(GetCounters()[key]);
            image.urx(image.urw() + 1);
        }
        else
        {
            var data = ExtractPartBytes(key);
            if (data != null && data.Length > 0)
            {
                image = document.Images.hjd(data);
                GetCounters().Add(key, image.urs());
            }
        }

        // Relations keep only the first image recorded for an id.
        if (image != null && !item.Relations().ContainsKey(relationId))
        {
            item.Relations().Add(relationId, image);
        }

        return image != null;
    }
}
