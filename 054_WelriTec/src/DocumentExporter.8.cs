/*
 * Writes document parts for export into a memory stream and an archive. The dictionary helpers
 * pass each key and value to WriteSanitizedProperty. Image and font data also become archive
 * entries. Images are deduplicated through the shared partHashes map, which is keyed by content
 * hash, so identical bytes reuse one archive name. Headers and footers are written in a fixed
 * order of six types, and backgrounds go through the shared writer as one element whose attributes
 * depend on the background type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using WelriTec;
using WelriTec.Core.DataStreamParser.Escher;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class DocumentExporter : IDisposable
    {
        /// <summary>
        /// Passes each pair unchanged to WriteSanitizedProperty with an empty middle argument, in
        /// the dictionary's key order; a null dictionary writes nothing.
        /// </summary>
        private void WriteEntries(MemoryStream stream, Dictionary<string, string> entries)
        {
            if (entries == null)
            {
                return;
            }
            foreach (string key in entries.Keys)
            {
                string value = entries[key];
                WriteSanitizedProperty(stream, key, "", value);
            }
        }

        /// <summary>
        /// Writes one property per image key and stores each distinct image's bytes in the archive
        /// under a name built from its key.
        /// </summary>
        private void WriteContentParts(MemoryStream stream, Dictionary<string, EmbeddedImage> entries)
        {
            if (entries == null)
            {
                return;
            }
            // Created on first use and kept across calls, so an image seen in an earlier call
            // still reuses its stored name.
            if (partHashes == null)
            {
                partHashes = new Dictionary<string, string>();
            }
            string text = string.Empty;
            foreach (string key in entries.Keys)
            {
                EmbeddedImage value = entries[key];
                // A null image still gets a property written, so its key is not dropped from the
                // output.
                if (value == null)
                {
                    text = "{TOC";
                    WriteSanitizedProperty(stream, key, "", text.Replace("{TOC ", ""));
                    continue;
                }
                string hash = ContentHasher.ComputeHash(value.ResolvedBytes);
                // For example, if two keys hold the same bytes, the first adds a name to
                // partHashes and to the archive, and the second takes this branch and only writes
                // the stored name.
                if (partHashes.ContainsKey(hash))
                {
                    text = partHashes[hash];
                }
                else if (value.ResolvedBytes != null)
                {
                    // The name is the key with the prefix removed, followed by a suffix chosen by
                    // IsMetafile.
                    string text5 = "TOC ";
                    string text6 = key.Replace("{TOC ", "");
                    string text7 = value.IsMetafile ? ";PAGEREF " : "}";
                    text = text5 + text6 + text7;
                    partHashes.Add(hash, text);
                    // The archive is checked by name before adding, so an entry that is already
                    // present is not added a second time.
                    if (archive.IndexOf(text.Replace("{TOC ", "")) == -1)
                    {
                        archive.AddEntry(text, new MemoryStream(value.ResolvedBytes), false, FileAttributes.Archive);
                    }
                }
                // Runs for both newly built and reused names, writing the name with the prefix
                // stripped as the value.
                WriteSanitizedProperty(stream, key, "", text.Replace("{TOC ", ""));
            }
        }

        /// <summary>
        /// The order is fixed: even pages, then the first page, then odd pages, with the footer
        /// before the header in each pair. Properties appear in the stream in this order.
        /// </summary>
        private void WriteAllHeadersFooters(MemoryStream stream)
        {
            WriteHeaderFooter2(HeaderFooterType.FooterEven, stream);
            WriteHeaderFooter2(HeaderFooterType.HeaderEven, stream);
            WriteHeaderFooter2(HeaderFooterType.FooterFirstPage, stream);
            WriteHeaderFooter2(HeaderFooterType.HeaderFirstPage, stream);
            WriteHeaderFooter2(HeaderFooterType.FooterOdd, stream);
            WriteHeaderFooter2(HeaderFooterType.HeaderOdd, stream);
        }

        /// <summary>
        /// Writes one property per key in the map for the given type. A type with no entry in
        /// HeaderFooterMap writes nothing.
        /// </summary>
        private void WriteHeaderFooter2(HeaderFooterType type, MemoryStream stream)
        {
            string text = string.Empty;
            if (!HeaderFooterMap().ContainsKey(type))
            {
                return;
            }
            Dictionary<string, HeaderFooter> dictionary = HeaderFooterMap()[type];
            foreach (string key in dictionary.Keys)
            {
                string text2;
                if (type == HeaderFooterType.HeaderEven || type == HeaderFooterType.HeaderFirstPage || type == HeaderFooterType.HeaderOdd)
                {
                    // The written value is the key with every '{' removed.
                    text = "" + key.Replace("{", "") + "";
                    text2 = "";
                }
                else
                {
                    text = "" + key.Replace("{", "") + "";
                    text2 = "";
                }
                WriteSanitizedProperty(stream, key, text2, text);
            }
        }

        /// <summary>
        /// Unlike WriteEntries, this overload also returns early on an empty dictionary.
        /// </summary>
        private void WriteContentParts(MemoryStream stream, Dictionary<string, string> entries)
        {
            if (entries == null || entries.Count <= 0)
            {
                return;
            }
            foreach (string key in entries.Keys)
            {
                string value = entries[key];
                WriteSanitizedProperty(stream, key, "", value);
            }
        }

        /// <summary>
        /// Each DictionaryEntry supplies the middle and last arguments. Both are cast to string, so
        /// a non-string Key or Value throws InvalidCastException.
        /// </summary>
        private void WriteContentParts(MemoryStream stream, Dictionary<string, DictionaryEntry> entries)
        {
            if (entries.Count == 0)
            {
                return;
            }
            foreach (string key in entries.Keys)
            {
                DictionaryEntry value = entries[key];
                WriteSanitizedProperty(stream, key, (string)value.Key, (string)value.Value);
            }
        }

        /// <summary>
        /// Adds each font stream to the archive under its key, so nothing is written to the memory
        /// stream here.
        /// </summary>
        private void WriteEmbeddedFonts(Dictionary<string, Stream> entries)
        {
            string text = null;
            if (entries.Count <= 0)
            {
                return;
            }
            foreach (KeyValuePair<string, Stream> item in entries)
            {
                text = "" + item.Key;
                archive.AddEntry(text, item.Value, false, FileAttributes.Archive);
            }
        }

        /// <summary>
        /// Opens one element, adds attributes according to the background type, and closes it.
        /// NoBackground writes nothing, while a picture or texture without image bytes still writes
        /// the outer element with no attributes.
        /// </summary>
        private void WriteBackground(Background background)
        {
            if (background.Type == BackgroundType.NoBackground)
            {
                return;
            }
            writer.WriteStartElement("", namespaceMap[""]);
            switch (background.Type)
            {
                case BackgroundType.Gradient:
                    {
                        BackgroundGradient gradient = background.Gradient;
                        writer.WriteAttribute("", namespaceMap[""], ColorToRgbString(gradient.Color1));
                        WriteGradient2(gradient);
                        break;
                    }
                case BackgroundType.Picture:
                case BackgroundType.Texture:
                    if (background.ImageBytes == null)
                    {
                        break;
                    }
                    writer.WriteAttribute("", namespaceMap[""], ColorToRgbString(background.Color));
                    writer.WriteStartElement("", namespaceMap[""]);
                    if (background.FillType != BackgroundFillType.msofillPicture)
                    {
                        writer.WriteAttribute("", ColorToRgbString(background.Color));
                    }
                    writer.WriteStartElement("", namespaceMap[""]);
                    // The picture is loaded from the raw bytes so that its image record can be
                    // registered, and GetOrAddImageKey returns the key written as the next
                    // attribute.
                    DocPicture picture = new DocPicture(background.Document);
                    picture.LoadImage(background.ImageBytes);
                    TrackPictureKind(picture);
                    string text = GetOrAddImageKey(Templates(), picture.ImageRecord);
                    writer.WriteAttribute("", namespaceMap[""], text);
                    writer.WriteAttribute("", namespaceMap[""], background.FillBlipName);
                    writer.WriteAttribute("", "" + ColorToRgbString(background.Gradient.Color2));
                    // Pattern fills take their own attribute; otherwise the value depends on
                    // whether the type is Picture or Texture.
                    if (background.FillType == BackgroundFillType.msofillPattern)
                    {
                        writer.WriteAttribute("", "");
                    }
                    else
                    {
                        writer.WriteAttribute("", background.Type == BackgroundType.Picture ? "" : "");
                    }
                    // These two closes match the two elements opened in this case; the outer
                    // element is closed after the switch.
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                    break;
                case BackgroundType.Color:
                    writer.WriteAttribute("", namespaceMap[""], ColorToRgbString(background.Color));
                    break;
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes two nested elements. Color1 is added as an attribute only when it is not white,
        /// and the inner element holds the background color output followed by the gradient output.
        /// </summary>
        private void WriteGradient2(BackgroundGradient gradient)
        {
            writer.WriteStartElement("", namespaceMap[""]);
            if (gradient.Color1 != Color.White)
            {
                writer.WriteAttribute("", "" + ColorToRgbString(gradient.Color1));
            }
            writer.WriteStartElement("", namespaceMap[""]);
            WriteBackgroundColor(gradient);
            WriteBackgroundGradient(gradient);
            writer.WriteEndElement();
            writer.WriteEndElement();
        }
    }
