/*
 * Reads shape and picture markup from XML held in streams and turns it into document objects,
 * using the instance fields document, characterFormat, attributeEntries and BufferedText.
 * ReadShape hands off to ReadShapeTree, which, like ReadNestedShape, creates a ShapeContainer3,
 * fills its yma table from the keys ReadValueList returns and, when the container's ylz collection
 * is non-empty, copies a matching node into its own stream and reads it as a DocPicture if
 * ReadShapeElement reports a picture. ReadShapeOffsets and ReadShapeStyle each rewind the shared
 * stream and open a fresh reader, so neither depends on where the other left the stream.
 * ApplyPictureAdjustments sets brightness and contrast on a picture, and LoadImage fetches an
 * image over the network or from a file.
 */
using System;
using System.IO;
using System.Xml;
using System.Text.RegularExpressions;
using System.Globalization;
using System.Drawing;
using System.Net;
using System.Collections;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Documents;
using WelriTec.Collections;
using WelriTec.Formatting;
using WelriTec.Reporting;
using WelriTec.Interface;

internal partial class WordXmlImporter : System.IDisposable
{

#region Methods
    /// <summary>
    /// Changes nothing unless obj is a DocPicture and the reader sits on the expected element. Each
    /// attribute is tested against two patterns. On a match of the first, some text is removed and
    /// the number is kept as written. On a match of the second, the number is divided by 1000, so
    /// "50000" becomes 50. A missing or non-matching attribute leaves the property as it was.
    /// </summary>
    private void ApplyPictureAdjustments(MemoryStream ms, IDocumentObject obj)
    {
        // LocalName is checked right after creation with no Read call, so the comparison uses
        // whatever node cmi leaves the reader on.
        XmlReader reader = XmlReaderFactory.cmi(ms);
        if(!(obj is DocPicture))
        {
            return;
        }

        if(reader.LocalName != BookmarkStart.b("", 12))
        {
            return;
        }

        Regex regex = new Regex(BookmarkStart.b("", 12));
        Regex regex1 = new Regex(BookmarkStart.b("", 12));
        string value = reader.GetAttribute(BookmarkStart.b("", 12));

        if(!string.IsNullOrEmpty(value) && regex.IsMatch(value))
        {
            (obj as DocPicture).Brightness = float.Parse(value.Replace(BookmarkStart.b("", 12), string.Empty), NumberStyles.Float, CultureInfo.InvariantCulture);
        }
        else if(!string.IsNullOrEmpty(value) && regex1.IsMatch(value))
        {
            (obj as DocPicture).Brightness = float.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture) / 1000;
        }

        // Contrast follows the same two rules, and the return after the first rule only skips the
        // second test.
        value = reader.GetAttribute(BookmarkStart.b("", 12));

        if(!string.IsNullOrEmpty(value) && regex.IsMatch(value))
        {
            (obj as DocPicture).Contrast = float.Parse(value.Replace(BookmarkStart.b("", 12), string.Empty), NumberStyles.Float, CultureInfo.InvariantCulture);
            return;
        }

        if(!string.IsNullOrEmpty(value) && regex1.IsMatch(value))
        {
            (obj as DocPicture).Contrast = float.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture) / 1000;
        }
    }

    /// <summary>
    /// The result of IsMatchingElement is ignored and the current local name is checked directly.
    /// On a match, the reader and collection go to ReadHyperlinkField, and true reports that the
    /// node was handled.
    /// </summary>
    private bool TryReadParagraphItem(XmlReader reader, ParagraphItemCollection collection)
    {
        IsMatchingElement(reader, BookmarkStart.b("", 17), BookmarkStart.b("", 17));
        if(reader.LocalName == BookmarkStart.b("", 17))
        {
            ReadHyperlinkField(reader, collection);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns null for a null or empty identifier, and also whenever loading throws, because the
    /// catch block swallows every exception.
    /// </summary>
    private Image LoadImage(string imageRID)
    {
        if(string.IsNullOrEmpty(imageRID))
        {
            return null;
        }

        Image image = null;
        try
        {
            // Identifiers with the checked prefix are fetched with a web request. The response
            // stream is decoded by Image.FromStream before the response is closed.
            if(imageRID.StartsWith(BookmarkStart.b("", 5)) || imageRID.StartsWith(BookmarkStart.b("", 5)))
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(imageRID);
                request.AllowWriteStreamBuffering = true;
                WebResponse response = request.GetResponse();
                Stream stream = response.GetResponseStream();
                image = Image.FromStream(stream);
                response.Close();
            }
            else
            {
                // For this prefix, a value that splits on '/' into exactly two non-empty pieces is
                // replaced by its second piece, with a text substitution applied. For example,
                // "x/y" keeps "y". Any other value is used as a file path unchanged.
                if(imageRID.StartsWith(BookmarkStart.b("", 5)))
                {
                    string[] strText = imageRID.Split(new char[] {'/'}, StringSplitOptions.RemoveEmptyEntries);
                    if(strText.Length == 2)
                    {
                        imageRID = strText[1].Replace(BookmarkStart.b("", 5), BookmarkStart.b("", 5));
                    }
                }

                image = Image.FromFile(imageRID);
            }
        }
        catch
        {
        }

        return image;
    }

    /// <summary>
    /// Rewinds the stream and needs three successive IsMatchingElement steps, stopping silently at
    /// the first that fails. The four attributes of the element reached become crop margins, each
    /// divided by 1000, so "12500" gives 12.5. Parsing uses the current culture, so the decimal
    /// separator follows the machine's settings.
    /// </summary>
    private void ReadShapeOffsets(Stream stream, ShapeContainer3 container)
    {
        stream.Position = 0;
        XmlReader reader = XmlReaderFactory.cmi(stream);
        if(!IsMatchingElement(reader, BookmarkStart.b("", 2), BookmarkStart.b("", 2)))
        {
            return;
        }

        if(!IsMatchingElement(reader, BookmarkStart.b("", 2), BookmarkStart.b("", 2)))
        {
            return;
        }

        if(!IsMatchingElement(reader, BookmarkStart.b("", 2), BookmarkStart.b("", 2)))
        {
            return;
        }

        CropMargins margins = default(CropMargins);
        string left = reader.GetAttribute(BookmarkStart.b("", 2));
        string top = reader.GetAttribute(BookmarkStart.b("", 2));
        string right = reader.GetAttribute(BookmarkStart.b("", 2));
        string bottom = reader.GetAttribute(BookmarkStart.b("", 2));

        if(!string.IsNullOrEmpty(left))
        {
            margins.agpn = float.Parse(left, NumberStyles.Float, CultureInfo.CurrentCulture) / 1000;
        }

        if(!string.IsNullOrEmpty(top))
        {
            margins.agpo = float.Parse(top, NumberStyles.Float, CultureInfo.CurrentCulture) / 1000;
        }

        if(!string.IsNullOrEmpty(right))
        {
            margins.agpp = float.Parse(right, NumberStyles.Float, CultureInfo.CurrentCulture) / 1000;
        }

        if(!string.IsNullOrEmpty(bottom))
        {
            margins.agpq = float.Parse(bottom, NumberStyles.Float, CultureInfo.CurrentCulture) / 1000;
        }

        // The margins are passed on even when all four attributes were missing, leaving each field
        // at its default value.
        container.ylr(margins);
    }

    /// <summary>
    /// Needs two successive element matches. Once both succeed, ylu(true) is called before any
    /// attribute is read, so it is set even when every attribute is absent.
    /// </summary>
    private void ReadShapeStyle(Stream stream, ShapeContainer3 container)
    {
        stream.Position = 0;
        XmlReader reader = XmlReaderFactory.cmi(stream);
        if(!IsMatchingElement(reader, BookmarkStart.b("", 5), BookmarkStart.b("", 5)))
        {
            return;
        }

        if(!IsMatchingElement(reader, BookmarkStart.b("", 5), BookmarkStart.b("", 5)))
        {
            return;
        }

        container.ylu(true);
        // The tile starts from 100, 100, and each attribute that is present overrides one
        // property. Scale values are divided by 12700, so "1270000" gives 100. Offsets are divided
        // by 1000. Alignment and flip text are converted by EnumFormatter.aewa and aevt.
        FillTile tile = new FillTile(100, 100);

        string scaleX = reader.GetAttribute(BookmarkStart.b("", 5));
        string scaleY = reader.GetAttribute(BookmarkStart.b("", 5));
        string offsetX = reader.GetAttribute(BookmarkStart.b("", 5));
        string offsetY = reader.GetAttribute(BookmarkStart.b("", 5));
        string alignment = reader.GetAttribute(BookmarkStart.b("", 5));
        string flip = reader.GetAttribute(BookmarkStart.b("", 5));

        if(!string.IsNullOrEmpty(scaleX))
        {
            tile.ScaleX = float.Parse(scaleX, NumberStyles.Float, CultureInfo.CurrentCulture) / 12700;
        }

        if(!string.IsNullOrEmpty(scaleY))
        {
            tile.ScaleY = float.Parse(scaleY, NumberStyles.Float, CultureInfo.CurrentCulture) / 12700;
        }

        if(!string.IsNullOrEmpty(offsetX))
        {
            tile.OffsetX = float.Parse(offsetX, NumberStyles.Float, CultureInfo.CurrentCulture) / 1000;
        }

        if(!string.IsNullOrEmpty(offsetY))
        {
            tile.OffsetY = float.Parse(offsetY, NumberStyles.Float, CultureInfo.CurrentCulture) / 1000;
        }

        if(!string.IsNullOrEmpty(alignment))
        {
            tile.agpt = EnumFormatter.aewa(alignment);
        }

        if(!string.IsNullOrEmpty(flip))
        {
            tile.agps = EnumFormatter.aevt(flip);
        }

        container.ylr(tile);
    }

    /// <summary>
    /// Passing false lets ReadShapeTree look for an embedded picture element.
    /// </summary>
    private ShapeContainer3 ReadShape(Stream stream)
    {
        return ReadShapeTree(stream, false);
    }

    /// <summary>
    /// The key and picture pass runs only when ReadValueList returned values and attributeEntries
    /// is set. The two later passes run in every case and each reads attributes from the first
    /// matched element.
    /// </summary>
    private ShapeContainer3 ReadShapeTree(Stream stream, bool isNested)
    {
        ShapeContainer3 container = new ShapeContainer3(stream, document);
        container.ylr(characterFormat);
        List<string> values = ReadValueList(stream);

        if(values.Count > 0 && attributeEntries != null)
        {
            ApplyEntries(container, values);
            for(int i = 0; i < values.Count; i++)
            {
                string key = values[i];
                // Keys that ResolveImage handles are not added to the yma table.
                if(ResolveImage(container, key))
                {
                    continue;
                }

                DictionaryEntry entry = default(DictionaryEntry);
                // When BufferedText holds text, LoadPartProperties is called for each key and its
                // result is indexed directly, so a key it lacks raises KeyNotFoundException.
                // Otherwise, a key absent from attributeEntries keeps the empty default entry.
                if(BufferedText != null && BufferedText != string.Empty)
                {
                    Dictionary<string, DictionaryEntry> properties = LoadPartProperties(BufferedText);
                    if(properties != null)
                    {
                        entry = properties[key];
                    }
                }
                else if(attributeEntries.ContainsKey(key))
                {
                    entry = attributeEntries[key];
                }

                // Only the first entry for a repeated key is stored, and later duplicates are
                // skipped.
                if(!container.yma().ContainsKey(key))
                {
                    container.yma().Add(key, entry);
                }
            }

            // Unlike the later passes, this reader is opened without rewinding the stream first.
            XmlReader shapeReader = XmlReaderFactory.cmi(stream);
            if(container.ylz().Count > 0)
            {
                // Nested calls skip the picture lookup. The local-name test confirms that the
                // reader stopped on the wanted element.
                if(!isNested
                    && IsMatchingElement(shapeReader, BookmarkStart.b("", 8), BookmarkStart.b("", 8))
                    && shapeReader.LocalName == BookmarkStart.b("", 8))
                {
                    MemoryStream shapeStream = CopyNodeToStream(shapeReader);
                    ShapeKind2 kind = ReadShapeElement(shapeStream);
                    if(kind == ShapeKind2.Picture)
                    {
                        DocPicture picture = new DocPicture(document);
                        // Rewound after ReadShapeElement so the picture reader starts at the
                        // beginning of the copied node. ReadPictureAttributes2 and
                        // ReadPictureAttributes share this reader, and IsShape is set between the
                        // two calls.
                        shapeStream.Position = 0;
                        XmlReader pictureReader = XmlReaderFactory.cmi(shapeStream);
                        ReadPictureAttributes2(pictureReader, picture);
                        picture.IsShape = true;
                        ReadPictureAttributes(pictureReader, picture);
                        container.ylr(picture);
                    }
                }

                // Offsets and tiling are read only on this top-level path with a non-empty ylz.
                ReadShapeOffsets(stream, container);
                ReadShapeStyle(stream, container);
            }
        }

        // Rewound so this pass does not depend on where earlier readers stopped. Each non-empty
        // attribute goes to the string overload of ylr or ylu.
        stream.Position = 0;
        XmlReader reader = XmlReaderFactory.cmi(stream);
        if(IsMatchingElement(reader, BookmarkStart.b("", 8), BookmarkStart.b("", 8)))
        {
            string value = reader.GetAttribute(BookmarkStart.b("", 8));
            if(!string.IsNullOrEmpty(value))
            {
                container.ylr(value);
            }

            value = reader.GetAttribute(BookmarkStart.b("", 8));
            if(!string.IsNullOrEmpty(value))
            {
                container.ylu(value);
            }
        }

        // The name attribute is passed through IsKnownAttributeName, and its result is what ylr
        // receives.
        stream.Position = 0;
        reader = XmlReaderFactory.cmi(stream);
        if(IsMatchingElement(reader, BookmarkStart.b("", 8), BookmarkStart.b("", 8)))
        {
            string name = reader.GetAttribute(BookmarkStart.b("", 8));
            if(!string.IsNullOrEmpty(name))
            {
                container.ylr(IsKnownAttributeName(name));
            }
        }

        reader.Close();
        return container;
    }

    /// <summary>
    /// Builds the yma table with the same steps as ReadShapeTree. The picture lookup uses the
    /// caller's reader instead of one opened on the stream, and no offsets, tiling or later
    /// attributes are read.
    /// </summary>
    private ShapeContainer3 ReadNestedShape(XmlReader reader, Stream stream)
    {
        ShapeContainer3 container = new ShapeContainer3(stream, document);
        container.ylr(characterFormat);
        List<string> values = ReadValueList(stream);

        if(values.Count > 0 && attributeEntries != null)
        {
            ApplyEntries(container, values);
            for(int i = 0; i < values.Count; i++)
            {
                string key = values[i];
                if(ResolveImage(container, key))
                {
                    continue;
                }

                DictionaryEntry entry = default(DictionaryEntry);
                if(BufferedText != null && BufferedText != string.Empty)
                {
                    Dictionary<string, DictionaryEntry> properties = LoadPartProperties(BufferedText);
                    if(properties != null)
                    {
                        entry = properties[key];
                    }
                }
                else if(attributeEntries.ContainsKey(key))
                {
                    entry = attributeEntries[key];
                }

                if(!container.yma().ContainsKey(key))
                {
                    container.yma().Add(key, entry);
                }
            }
        }

        // An empty ylz returns the container before anything is read from reader.
        if(container.ylz().Count <= 0)
        {
            return container;
        }

        if(!IsMatchingElement(reader, BookmarkStart.b("", 14), BookmarkStart.b("", 14)))
        {
            return container;
        }

        if(reader.LocalName != BookmarkStart.b("", 14))
        {
            return container;
        }

        // The matched node is copied to its own stream so it can be read twice, first by
        // ReadShapeElement and then by the picture reader.
        MemoryStream shapeStream = CopyNodeToStream(reader);
        ShapeKind2 kind = ReadShapeElement(shapeStream);
        if(kind == ShapeKind2.Picture)
        {
            DocPicture picture = new DocPicture(document);
            shapeStream.Position = 0;
            XmlReader pictureReader = XmlReaderFactory.cmi(shapeStream);
            ReadPictureAttributes2(pictureReader, picture);
            picture.IsShape = true;
            ReadPictureAttributes(pictureReader, picture);
            container.ylr(picture);
        }

        return container;
    }

    #endregion
}
