/*
 * Reads the settings of a Word document package from an XmlReader into the shared document object:
 * document variables, compatibility options, protection and view mode. It also appends paragraph
 * items, expanding an OLE object into field marks around its picture. Pictures are cached by
 * resolved name, so repeated names share one image record. Image bytes are fetched from package
 * parts by name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Xml;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

internal partial class DocxReader : IDisposable
{
    // Methods
    private void ReadBookmarks(XmlReader reader)
    {
        // Fails fast, before any node is skipped.
        if (reader == null)
        {
            throw new Exception("Reader is null.");
        }
        // Skips whitespace and other non-element nodes so the check below sees the first element.
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }
        if (reader.LocalName != "bookmarkEnd")
        {
            throw new XmlException("Unexpected element.");
        }
        if (reader.IsEmptyElement)
        {
            return;
        }
        // Steps past the start tag, then loops until the reader reaches a node with the same local
        // name again. Each element is handed to ReadCompatibilityElement, and the reader is
        // advanced only when that call returns false.
        reader.Read();
        while (reader.LocalName != "bookmarkEnd")
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
            }
            else if (!ReadCompatibilityElement(reader))
            {
                reader.Read();
            }
        }
    }

    private void ReadCompatibilitySettings(XmlReader reader)
    {
        // The option is chosen by the w:name attribute. When it is missing, or names none of the
        // cases below, the settings stay unchanged.
        string name = reader.GetAttribute("name", namespaceUris["w"]);
        if (name == null)
        {
            return;
        }
        switch (name)
        {
            case "overrideTableStyleFontSizeAndJustification":
                document.Settings.GetCompatibilityOptions().SetOption(CompatibilityOptions.overrideTableStyleFontSizeAndJustification, ReadToggleValue(reader));
                return;

            case "enableOpenTypeFeatures":
                document.Settings.GetCompatibilityOptions().SetOption(CompatibilityOptions.enableOpenTypeFeatures, ReadToggleValue(reader));
                return;

            case "doNotFlipMirrorIndents":
                document.Settings.GetCompatibilityOptions().SetOption(CompatibilityOptions.doNotFlipMirrorIndents, ReadToggleValue(reader));
                return;

            case "differentiateMultirowTableHeader":
                document.Settings.GetCompatibilityOptions().SetOption(CompatibilityOptions.differentiateMultirowTableHeader, ReadToggleValue(reader));
                return;

            case "compatibilityMode":
                // The current compatibility mode is passed as the fallback, so a missing or
                // unreadable value keeps it; the result is cast to byte.
                document.Settings.SetCompatibilityMode((byte)ReadIntAttribute(reader, document.Settings.GetCompatibilityMode()));
                return;
        }
    }

    private void ReadVariables(XmlReader reader)
    {
        // Moves off the docVars start tag to the first child. The do-while body runs at least once
        // and stops on the closing docVars node.
        reader.Read();
        do
        {
            string name = reader.GetAttribute("name", namespaceUris["w"]);
            string value = reader.GetAttribute("value", namespaceUris["w"]);
            // Entries with an empty or missing name or value are skipped. A repeated name
            // overwrites the earlier value, so the last one in the file wins.
            if (!string.IsNullOrEmpty(name) && !string.IsNullOrEmpty(value))
            {
                if (document.Variables.Items.ContainsKey(name))
                {
                    document.Variables.Items[name] = DecodeEscapedText(value);
                }
                else
                {
                    document.Variables.Items.Add(name, DecodeEscapedText(value));
                }
            }
            reader.Read();
        }
        while (reader.LocalName != "docVars");
    }

    private string DecodeEscapedText(string text)
    {
        // Replacements are made on the builder, while positions are searched in the unchanged
        // original text, so a replacement never shifts the indexes still to be scanned.
        StringBuilder builder = new StringBuilder(text);
        int position = 0;
        while (position < text.Length)
        {
            int start = text.IndexOf("&#x", position);
            if (start == -1)
            {
                break;
            }
            // Moves the start index two characters into the marker; the length measured below runs
            // from there to the semicolon.
            start += 2;
            int end = text.IndexOf(";", start);
            if (end == -1)
            {
                break;
            }
            int length = end - start;
            // Only a span of exactly four characters is decoded; any other span is left as it
            // stands and scanning resumes after it.
            if (length == 4)
            {
                string key = text.Substring(start, 4);
                int code;
                if (int.TryParse(key, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out code))
                {
                    // Replace changes every occurrence of this escape in the builder at once.
                    builder.Replace("&#x" + key + ";", char.ConvertFromUtf32(code));
                }
            }
            // Resuming at the semicolon keeps the loop moving forward, so it ends after at most
            // one pass over the text.
            position = end;
        }
        return builder.ToString();
    }

    private void ReadDocumentProtection(XmlReader reader)
    {
        string edit = reader.GetAttribute("edit", namespaceUris["w"]);
        if (edit == null)
        {
            return;
        }
        // A missing or empty edit attribute leaves both the protection type and the enforcement
        // flag unchanged.
        if (edit == string.Empty)
        {
            return;
        }
        // An unknown edit value still falls through to the enforcement check below, keeping the
        // previous protection type.
        switch (edit)
        {
            case "comments":
                document.ProtectionType = ProtectionType.AllowOnlyComments;
                break;

            case "forms":
                document.ProtectionType = ProtectionType.AllowOnlyFormFields;
                break;

            case "trackedChanges":
                document.ProtectionType = ProtectionType.AllowOnlyRevisions;
                break;

            case "readOnly":
                document.ProtectionType = ProtectionType.AllowOnlyReading;
                break;
        }
        string enforcement = reader.GetAttribute("enforcement", namespaceUris["w"]);
        if (!string.IsNullOrEmpty(enforcement))
        {
            document.EnforceDocProt = IsTableElementName(enforcement);
        }
        else
        {
            // With no enforcement attribute, protection is treated as enforced.
            document.EnforceDocProt = true;
        }
        // These attribute reads discard their results and have no effect on the document.
        reader.GetAttribute("algorithmName", namespaceUris["w"]);
        reader.GetAttribute("hashValue", namespaceUris["w"]);
        reader.GetAttribute("saltValue", namespaceUris["w"]);
        reader.GetAttribute("spinCount", namespaceUris["w"]);
        reader.GetAttribute("cryptAlgorithmClass", namespaceUris["w"]);
        string algorithmType = reader.GetAttribute("cryptAlgorithmType", namespaceUris["w"]);
        string algorithmSid = reader.GetAttribute("cryptAlgorithmSid", namespaceUris["w"]);
        if (string.IsNullOrEmpty(algorithmType) || string.IsNullOrEmpty(algorithmSid))
        {
            return;
        }
        // The decoded bytes are discarded. A value that is not valid Base64 makes
        // Convert.FromBase64String throw FormatException.
        Convert.FromBase64String(algorithmType);
        Convert.FromBase64String(algorithmSid);
    }

    private void ReadViewSetup(XmlReader reader)
    {
        string value = reader.GetAttribute("val", namespaceUris["w"]);
        if (value == null)
        {
            return;
        }
        // Only "web" and "outline" change the view type; any other value keeps the current one.
        if (value == "web")
        {
            document.ViewSetup.DocumentViewType = DocumentViewType.WebLayout;
            return;
        }
        if (value == "outline")
        {
            document.ViewSetup.DocumentViewType = DocumentViewType.OutlineLayout;
        }
    }

    private void AppendItem(ParagraphBase item, ParagraphItemCollection items)
    {
        items.Add(item);
    }

    private void AddItem(ParagraphBase item, ParagraphItemCollection items)
    {
        // The item is stored in the collection before it is registered with AddParagraphItem. An
        // OLE object is then followed by its own trailing items.
        AppendItem(item, items);
        AddParagraphItem(item);
        if (item is DocOleObject)
        {
            AddOleObject(item as DocOleObject, items);
        }
    }

    private void AddOleObject(DocOleObject oleObject, ParagraphItemCollection items)
    {
        // The separator, the picture and the end mark each go through AddItem, so all three are
        // registered and placed in this order after the OLE object.
        FieldMark separator = new FieldMark(document);
        separator.Type = FieldMarkType.FieldSeparator;
        AddItem(separator, items);
        DocPicture picture = oleObject.OlePicture;
        AddItem(picture, items);
        FieldMark end = new FieldMark(document);
        end.Type = FieldMarkType.FieldEnd;
        AddItem(end, items);
        // The run's character format is applied to the picture only after it has been added.
        if (characterFormat != null)
        {
            picture.ApplyCharacterFormat(characterFormat);
        }
    }

    private void LoadPicture(DocPicture picture, string name, bool fromPrefix, bool fromDefault)
    {
        string key = ResolveValue(name, fromPrefix, fromDefault);
        // NameIndexes maps a resolved name to an image index. On a hit the picture shares the
        // stored image record and its revision count rises by one instead of reading the bytes
        // again.
        if (NameIndexes().ContainsKey(key))
        {
            picture.SetImageRecord(document.Images.GetByIndex(NameIndexes()[key]));
            ImageData image = picture.ImageRecord;
            image.SetRevision(image.GetRevision() + 1);
            return;
        }
        byte[] bytes = ReadImageData(key);
        // Null or empty data leaves the picture without an image and adds no cache entry, so the
        // next load of that name tries again.
        if (bytes != null && bytes.Length > 0)
        {
            picture.LoadImage(bytes);
            NameIndexes().Add(key, picture.ImageRecord.GetImageIndex());
        }
    }

    internal string ResolveValue(string key, bool fromPrefix, bool fromDefault)
    {
        // The first matching branch wins: fromPrefix, then fromDefault, then the prefix tests,
        // then the instance entries. Each lookup indexes a Dictionary directly, so a key that is
        // absent throws KeyNotFoundException, while a null entry table yields the empty string.
        string str = string.Empty;
        if (fromPrefix)
        {
            Dictionary<string, DictionaryEntry> entries = LoadEntries(ValuePrefix);
            if (entries != null)
            {
                str = (string)entries[key].Value;
            }
            return str;
        }
        if (fromDefault)
        {
            Dictionary<string, DictionaryEntry> entries = LoadEntries("s");
            if (entries != null)
            {
                str = entries[key].Value.ToString();
            }
            return str;
        }
        // Unlike the other branches, this one does not check the loaded table for null.
        if (ValuePrefix.StartsWith("s"))
        {
            Dictionary<string, DictionaryEntry> entries = LoadEntries("s");
            str = entries[key].Value.ToString();
            return str;
        }
        if (!string.IsNullOrEmpty(ValuePrefix))
        {
            Dictionary<string, DictionaryEntry> entries = LoadEntries(ValuePrefix);
            if (entries != null)
            {
                str = entries[key].Value.ToString();
            }
            return str;
        }
        if (this.entries != null)
        {
            str = this.entries[key].Value.ToString();
        }
        return str;
    }

    internal byte[] ReadImageData(string name)
    {
        string path;
        // The name is trimmed to its last marker only when the marker occurs after the first
        // character. The marker is then removed to form the part key.
        if (name.LastIndexOf("s") > 0)
        {
            path = name.Substring(name.LastIndexOf("s"));
        }
        else
        {
            path = name;
        }
        string key;
        if (path.StartsWith("s"))
        {
            key = path.Replace("s", string.Empty);
        }
        else
        {
            key = path.Replace("s", string.Empty);
        }
        // Stays null when no part is found.
        byte[] buffer = null;
        AltChunkPart part = FindPart("s", key);
        if (part != null)
        {
            // After a part is read, ReloadPart is called with the same key before the bytes are
            // returned.
            buffer = ReadStreamBytes(part);
            ReloadPart(key, "s");
            return buffer;
        }
        part = FindPart("s", key);
        if (part != null)
        {
            buffer = ReadStreamBytes(part);
            ReloadPart(key, "s");
        }
        return buffer;
    }

    internal byte[] FindImageData(string name, string folder)
    {
        // Ensures the folder ends with the marker, so a folder passed as "r" stays unchanged.
        if (!folder.EndsWith("r"))
        {
            folder = folder + "r";
        }
        string path;
        if (name.LastIndexOf(folder) > 0)
        {
            path = name.Substring(name.LastIndexOf(folder));
        }
        else
        {
            path = name;
        }
        string key;
        if (path.StartsWith("r"))
        {
            key = path.Replace(folder, string.Empty);
        }
        else
        {
            key = path.Replace(folder, string.Empty);
        }
        byte[] buffer = null;
        // The prefixed folder is tried first; the plain folder is tried only when that finds
        // nothing. The result is null if neither part exists.
        AltChunkPart part = FindPart("r" + folder, key);
        if (part != null)
        {
            buffer = ReadStreamBytes(part);
            return buffer;
        }
        part = FindPart(folder, key);
        if (part != null)
        {
            buffer = ReadStreamBytes(part);
        }
        return buffer;
    }

    internal byte[] GetImageData(string name)
    {
        // Looks the name up with the fixed folder "r", which FindImageData leaves unchanged
        // because it already ends with the marker.
        return FindImageData(name, "r");
    }
}
