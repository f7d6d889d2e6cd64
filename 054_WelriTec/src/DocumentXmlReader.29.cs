/*
 * Reads picture data out of Word-style XML: VML shape and image elements become DocPicture
 * objects, and image keys become images stored in the document. ImportPictures and
 * ImportPicturesFromReader try each key with TryAddImage first and fall back to a dictionary
 * entry. After that they turn the first v:shape element into a picture, provided at least one
 * image was found. TryAddImage shares the GetIndexMap name-to-index map across calls, so a
 * repeated part name reuses its stored image instead of adding it again.
 */
using System;
using System.IO;
using WelriTec;
using System.Xml;
using System.Drawing;
using System.Collections.Generic;
using WelriTec.Documents.Converters;
using WelriTec.Interface;
using WelriTec.Fields;
using WelriTec.Collections;
using System.Collections;
using System.Net;
using System.Text.RegularExpressions;
using System.Globalization;

internal partial class DocumentXmlReader : IDisposable
{
    /// <summary>
    /// Only acts when the target is a DocPicture and the reader's current node is a pict element.
    /// Gain sets Brightness and blacklevel sets Contrast.
    /// </summary>
    private void ApplyPictureAttributes(MemoryStream stream, IDocumentObject target)
    {
        XmlReader reader = XmlReaderFactory.pdc(stream);
        if (target is WelriTec.Fields.DocPicture)
        {
            if (reader.LocalName == "pict")
            {
                Regex dashPattern = new Regex("-");
                Regex suffixPattern = new Regex("f");
                string gain = reader.GetAttribute("o:gain");
                if (!string.IsNullOrEmpty(gain))
                {
                    // A value containing "-" is parsed after removing "f", so "-0.5f" gives -0.5.
                    // Otherwise a value containing "f" is parsed and divided by 1000. A value with
                    // neither leaves the property unchanged.
                    if (dashPattern.IsMatch(gain))
                        (target as WelriTec.Fields.DocPicture).Brightness = float.Parse(gain.Replace("f", string.Empty), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture);
                    else if (suffixPattern.IsMatch(gain))
                        (target as WelriTec.Fields.DocPicture).Brightness = float.Parse(gain, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture) / 1000f;
                }
                string blackLevel = reader.GetAttribute("o:blacklevel");
                if (!string.IsNullOrEmpty(blackLevel))
                {
                    if (dashPattern.IsMatch(blackLevel))
                    {
                        (target as WelriTec.Fields.DocPicture).Contrast = float.Parse(blackLevel.Replace("f", string.Empty), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture);
                    }
                    else if (suffixPattern.IsMatch(blackLevel))
                        (target as WelriTec.Fields.DocPicture).Contrast = float.Parse(blackLevel, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture) / 1000f;
                }
            }
        }
    }

    /// <summary>
    /// Moves forward to the next v:imagedata element. It returns true and hands the reader to
    /// ReadHyperlink only when one was found; otherwise the reader is left at the end of its input.
    /// </summary>
    private bool TryReadPicture(XmlReader reader, ParagraphItemCollection items)
    {
        reader.ReadToFollowing("imagedata", "v");
        if (reader.LocalName == "imagedata")
        {
            this.ReadHyperlink(reader, items);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns null for a null or empty path and for any failure while loading. A failure is
    /// swallowed rather than passed to the caller.
    /// </summary>
    private Image LoadImage(string path)
    {
        Image image = null;
        if (string.IsNullOrEmpty(path))
        {
            return null;
        }
        try
        {
            if (path.StartsWith("http://") || path.StartsWith("https://"))
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(path);
                request.AllowWriteStreamBuffering = true;
                WebResponse response = request.GetResponse();
                Stream responseStream = response.GetResponseStream();

                image = Image.FromStream(responseStream);
                // The response is closed only after Image.FromStream has read from its stream.
                response.Close();
            }
            else
            {
                if (path.StartsWith("file:///"))
                {
                    string[] parts = path.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
                    if (parts.Length == 2)
                    {
                        path = parts[1].Replace("file:///", "");
                    }
                }
                image = Image.FromFile(path);
            }
        }
        catch
        {
            new FileLoadException("file:///" + path);
        }
        return image;
    }

    /// <summary>
    /// Returns the wrapper early when there are no keys or entryMap is null, so no shape is read in
    /// those cases.
    /// </summary>
    private ContentWrapper ImportPictures(Stream stream)
    {
        ContentWrapper wrapper = new ContentWrapper(stream, document);
        wrapper.umy(characterFormat);
        List<string> keys = ReadEntries(stream);
        if (keys.Count <= 0)
            return wrapper;
        if (entryMap == null)
            return wrapper;
        ApplyKeys(wrapper, keys);
        int count = keys.Count;
        for (int index = 0; index < count; index++)
        {
            string key = keys[index];
            if (TryAddImage(wrapper, key))
                continue;
            // A key with no image falls back to an entry. If header is non-empty, the entry comes
            // from the XML entries loaded from header; otherwise it comes from entryMap. If
            // neither has it, the default entry is stored.
            DictionaryEntry entry = default(DictionaryEntry);
            if (header != null && header != string.Empty)
            {
                Dictionary<string, DictionaryEntry> entries = LoadXmlEntries(header);
                if (entries != null)
                    entry = entries[key];
            }
            else if (entryMap.ContainsKey(key))
            {
                entry = entryMap[key];
            }
            if (!wrapper.unb().ContainsKey(key))
                wrapper.unb().Add(key, entry);
        }

        XmlReader reader = XmlReaderFactory.pdc(stream);
        // The una collection is filled by TryAddImage, so the shape is only read when at least one
        // key produced an image.
        if (wrapper.una().Count <= 0)
            return wrapper;
        if (!reader.ReadToFollowing("shape", "v"))
            return wrapper;
        if (reader.LocalName != "shape")
            return wrapper;
        MemoryStream shapeStream = hhk(reader);
        ShapeType shapeType = ParseShapeType(shapeStream);
        if (shapeType == ShapeType.PictureShape)
        {
            WelriTec.Fields.DocPicture docPicture = new WelriTec.Fields.DocPicture(document);
            // Rewinds the copied shape XML so the new reader starts from its beginning.
            // ReadPicture2 runs before ReadPicture, and IsShape is set between the two calls, on
            // the same reader.
            shapeStream.Position = 0;
            XmlReader shapeReader = XmlReaderFactory.pdc(shapeStream);
            this.ReadPicture2(shapeReader, docPicture);
            WelriTec.Fields.DocPicture picture = docPicture;
            picture.IsShape = true;
            this.ReadPicture(shapeReader, docPicture);
            wrapper.umy(picture);
        }
        return wrapper;
    }

    /// <summary>
    /// Same steps as ImportPictures, but it finds the shape through the caller's reader, moving it
    /// forward. Here missing keys or a null entryMap skip only the key loop, not the shape step.
    /// </summary>
    private ContentWrapper ImportPicturesFromReader(XmlReader reader, Stream stream)
    {
        ContentWrapper wrapper = new ContentWrapper(stream, document);
        wrapper.umy(characterFormat);
        List<string> keys = ReadEntries(stream);
        if (keys.Count > 0 && entryMap != null)
        {
            ApplyKeys(wrapper, keys);
            int count = keys.Count;
            for (int index = 0; index < count; index++)
            {
                string key = keys[index];
                if (TryAddImage(wrapper, key))
                    continue;
                DictionaryEntry entry = default(DictionaryEntry);
                if (header != null && header != string.Empty)
                {
                    Dictionary<string, DictionaryEntry> entries = LoadXmlEntries(header);
                    if (entries != null)
                        entry = entries[key];
                }
                else if (entryMap.ContainsKey(key))
                {
                    entry = entryMap[key];
                }
                if (!wrapper.unb().ContainsKey(key))
                    wrapper.unb().Add(key, entry);
            }
        }

        if (wrapper.una().Count <= 0)
            return wrapper;
        if (!reader.ReadToFollowing("shape", "v"))
            return wrapper;
        if (reader.LocalName != "shape")
            return wrapper;
        MemoryStream shapeStream = hhk(reader);
        ShapeType shapeType = ParseShapeType(shapeStream);
        if (shapeType == ShapeType.PictureShape)
        {
            WelriTec.Fields.DocPicture docPicture = new WelriTec.Fields.DocPicture(document);
            shapeStream.Position = 0;
            XmlReader shapeReader = XmlReaderFactory.pdc(shapeStream);
            this.ReadPicture2(shapeReader, docPicture);
            WelriTec.Fields.DocPicture picture = docPicture;
            picture.IsShape = true;
            this.ReadPicture(shapeReader, docPicture);
            wrapper.umy(picture);
        }
        return wrapper;
    }

    private bool TryAddImage(ContentWrapper wrapper, string key)
    {
        ImageData image = null;
        // A header starting with "mime:" or "data:" marks inline content. ResolveSetting uses that
        // flag to turn the key into a part name.
        bool isInline = header.StartsWith("mime:") || header.StartsWith("data:");
        string name = ResolveSetting(key, isInline, false);
        if (GetIndexMap().ContainsKey(name))
        {
            // A name seen before reuses the stored image by its recorded index and raises its
            // revision by one each time it is reused.
            image = document.Images.hio(GetIndexMap()[name]);
            image.SetRevision(image.GetRevision() + 1);
        }
        else
        {
            // Null or empty part bytes add nothing, so the method returns false and the caller
            // uses the entry fallback instead.
            byte[] data = GetPartBytes(name);
            if (data != null)
            {
                if (data.Length > 0)
                {
                    image = document.Images.hip(data);
                    // Recording the new index lets later keys that resolve to the same name reuse
                    // this image.
                    GetIndexMap().Add(name, image.GetImageIndex());
                }
            }
        }
        if (image == null)
            return false;
        // A duplicate key keeps its first image but still counts as a success.
        if (!wrapper.una().ContainsKey(key))
            wrapper.una().Add(key, image);
        return true;
    }
}
