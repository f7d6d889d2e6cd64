/*
 * Reads document settings, document variables, protection and view options from WordprocessingML
 * settings XML into the document model, and resolves embedded pictures and OLE objects when
 * paragraph items are added. Settings readers take an XmlReader at an element and copy attribute
 * values onto document.Settings, document.Variables or document properties. Picture loading first
 * resolves a key through LookupValue, then reuses a cached image id or extracts the bytes from a
 * package part through ExtractEmbeddedBytes. Adding an OLE object appends a separator mark, its
 * picture and a field end after it, so the object forms a complete field in the item collection.
 */
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Xml;

internal partial class WordXmlImporter : IDisposable
{
    /// <summary>
    /// Throws a plain Exception for a null reader and an XmlException when the first element is not
    /// documentProtection. An empty element returns without reading anything.
    /// </summary>
    private void ReadSettingsBlock(XmlReader reader)
    {
        if (reader == null)
        {
            throw new Exception("Invalid feature protection node .");
        }
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }
        if (reader.LocalName != "documentProtection")
        {
            throw new XmlException("Invalid XML!");
        }
        if (reader.IsEmptyElement)
        {
            return;
        }
        reader.Read();
        // Stops when the reader is back at the documentProtection end tag. When
        // TryReadSettingElement returns true the loop does not call Read, so that method must have
        // moved the reader past the element, or the loop sees the same node again.
        while (reader.LocalName != "documentProtection")
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
            }
            else if (!this.TryReadSettingElement(reader))
            {
                reader.Read();
            }
        }
    }

    /// <summary>
    /// The "type" attribute picks which compatibility option gets the element's boolean value. A
    /// missing attribute, or an unmatched value, changes nothing.
    /// </summary>
    private void ReadSettingAttributes(XmlReader reader)
    {
        string attribute = reader.GetAttribute("type", this.attributeNames["type"]);
        if (attribute == null)
        {
            return;
        }
        if (attribute == "first")
        {
            this.document.Settings.GetCompatibilityOptions().SetOption(CompatibilityOption.OverrideTableStyleFontSize, this.ReadBooleanProperty(reader));
            return;
        }
        if (attribute == "default")
        {
            this.document.Settings.GetCompatibilityOptions().SetOption(CompatibilityOption.EnableOpenTypeFeatures, this.ReadBooleanProperty(reader));
            return;
        }
        if (attribute == "odd")
        {
            this.document.Settings.GetCompatibilityOptions().SetOption(CompatibilityOption.DoNotFlipMirrorIndents, this.ReadBooleanProperty(reader));
            return;
        }
        if (attribute == "even")
        {
            this.document.Settings.GetCompatibilityOptions().SetOption(CompatibilityOption.DifferentiateMultirowTableHeaders, this.ReadBooleanProperty(reader));
            return;
        }
        if (attribute == "default")
        {
            this.document.Settings.SetCompatibilityMode((byte)this.ReadIntAttribute(reader, this.document.Settings.GetCompatibilityMode()));
        }
    }

    /// <summary>
    /// Reads nodes until one named defaultTab is reached; the do-while handles at least one node
    /// after the first Read. A node is stored only when both its val (the name) and w (the value)
    /// attributes are non-empty, and a repeated name overwrites the earlier value.
    /// </summary>
    private void ReadVariables(XmlReader reader)
    {
        reader.Read();
        do
        {
            string attribute = reader.GetAttribute("val", this.attributeNames["val"]);
            string str2 = reader.GetAttribute("w", this.attributeNames["w"]);
            if (!string.IsNullOrEmpty(attribute) && !string.IsNullOrEmpty(str2))
            {
                if (this.document.Variables.Items.ContainsKey(attribute))
                {
                    this.document.Variables.Items[attribute] = this.UnescapeHexEscapes(str2);
                }
                else
                {
                    this.document.Variables.Items.Add(attribute, this.UnescapeHexEscapes(str2));
                }
            }
            reader.Read();
        }
        while (reader.LocalName != "defaultTab");
    }

    /// <summary>
    /// Replaces each \'XXXX\' sequence of exactly four hex digits with the character of that code
    /// point. Example: "a\'0041\'b" finds the opening at 1, the digits at 3 to 6 and the closing at
    /// 7, parses 0x41 = 65 and returns "aAb".
    /// </summary>
    private string UnescapeHexEscapes(string text)
    {
        StringBuilder builder = new StringBuilder(text);
        int index = 0;
        while (index < text.Length)
        {
            int startIndex = text.IndexOf("\\'", index);
            if (startIndex == -1)
            {
                break;
            }
            startIndex += 2;
            // A sequence whose closing delimiter is missing ends the scan and leaves the rest of
            // the text as it is.
            int endIndex = text.IndexOf("\\'", startIndex);
            if (endIndex == -1)
            {
                break;
            }
            if (endIndex - startIndex == 4)
            {
                string s = text.Substring(startIndex, 4);
                int result = 0;
                if (int.TryParse(s, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out result))
                {
                    // Replace on the builder swaps every identical sequence at once, while the
                    // search keeps using the unchanged original text.
                    builder.Replace("\\'" + s + "\\'", char.ConvertFromUtf32(result));
                }
            }
            // Resuming at the closing delimiter lets it serve as the opening of the next sequence.
            index = endIndex;
        }
        return builder.ToString();
    }

    /// <summary>
    /// An empty or missing edit attribute leaves protection untouched. Unrecognised edit values
    /// keep the current ProtectionType but still go on to set enforcement.
    /// </summary>
    private void ReadProtection(XmlReader reader)
    {
        string edit = reader.GetAttribute("edit", this.attributeNames["edit"]);
        if (edit == null || edit == string.Empty)
        {
            return;
        }
        if (edit == "comments")
        {
            this.document.ProtectionType = ProtectionType.AllowOnlyComments;
        }
        else if (edit == "forms")
        {
            this.document.ProtectionType = ProtectionType.AllowOnlyFormFields;
        }
        else if (edit == "trackedChanges")
        {
            this.document.ProtectionType = ProtectionType.AllowOnlyRevisions;
        }
        else if (edit == "readOnly")
        {
            this.document.ProtectionType = ProtectionType.AllowOnlyReading;
        }
        string enforcement = reader.GetAttribute("enforcement", this.attributeNames["enforcement"]);
        if (!string.IsNullOrEmpty(enforcement))
        {
            this.document.EnforceDocProt = this.IsKnownAttributeName(enforcement);
        }
        else
        {
            // With no enforcement attribute, protection counts as enforced.
            this.document.EnforceDocProt = true;
        }
        string hashValue = reader.GetAttribute("hashValue", this.attributeNames["hashValue"]);
        string saltValue = reader.GetAttribute("saltValue", this.attributeNames["saltValue"]);
        // Both hash and salt must be present before either is Base64-decoded.
        if (string.IsNullOrEmpty(hashValue) || string.IsNullOrEmpty(saltValue))
        {
            return;
        }
        Convert.FromBase64String(hashValue);
        Convert.FromBase64String(saltValue);
    }

    /// <summary>
    /// Only webView and outline change the view type; any other value keeps the current one.
    /// </summary>
    private void ReadViewSetup(XmlReader reader)
    {
        string value = reader.GetAttribute("val", this.attributeNames["val"]);
        if (value == null)
        {
            return;
        }
        if (value == "webView")
        {
            this.document.ViewSetup.DocumentViewType = DocumentViewType.WebLayout;
        }
        else if (value == "outline")
        {
            this.document.ViewSetup.DocumentViewType = DocumentViewType.OutlineLayout;
        }
    }

    private void AppendToCollection(ParagraphBase item, ParagraphItemCollection items)
    {
        items.Add(item);
    }

    /// <summary>
    /// Each item is appended before its bookmarks and OLE handling, so an OLE object's field marks
    /// and picture follow it in the collection.
    /// </summary>
    private void AddParagraphItem(ParagraphBase item, ParagraphItemCollection items)
    {
        this.AppendToCollection(item, items);
        this.SkipBookmarks(item);
        if (item is DocOleObject)
        {
            this.AddOleObject(item as DocOleObject, items);
        }
    }

    /// <summary>
    /// The picture sits between a field separator and a field end, so an OLE object is laid out as
    /// a field: object, separator, picture, end. The current character format, when set, is applied
    /// to the picture after it has been added.
    /// </summary>
    private void AddOleObject(DocOleObject oleObject, ParagraphItemCollection items)
    {
        FieldMark separator = new FieldMark(this.document);
        separator.Type = FieldMarkType.FieldSeparator;
        this.AddParagraphItem(separator, items);
        DocPicture picture = oleObject.OlePicture;
        this.AddParagraphItem(picture, items);
        FieldMark fieldEnd = new FieldMark(this.document);
        fieldEnd.Type = FieldMarkType.FieldEnd;
        this.AddParagraphItem(fieldEnd, items);
        if (this.characterFormat != null)
        {
            picture.ApplyCharacterFormat(this.characterFormat);
        }
    }

    /// <summary>
    /// An image key already in the id map reuses that image record and raises its reference count
    /// by one, so a shared image is loaded only once. Otherwise the bytes are extracted, and the
    /// key is mapped only when data is non-empty.
    /// </summary>
    private void LoadPicture(DocPicture picture, string name, bool useBuffered, bool useDefault)
    {
        string key = this.LookupValue(name, useBuffered, useDefault);
        if (this.GetIntIdMap().ContainsKey(key))
        {
            picture.SetImageRecord(this.document.Images.FindById(this.GetIntIdMap()[key]));
            ImageReference record = picture.ImageRecord;
            record.SetReferenceCount(record.GetReferenceCount() + 1);
            return;
        }
        byte[] data = this.ExtractEmbeddedBytes(key);
        if ((data != null) && (data.Length > 0))
        {
            picture.LoadImage(data);
            this.GetIntIdMap().Add(key, picture.ImageRecord.GetImageId());
        }
    }

    /// <summary>
    /// Order of sources: the buffered text when useBuffered, the ID-area marker when useDefault,
    /// then the buffered text, chosen by whether it starts with that marker or is non-empty, and
    /// last attributeEntries. With no usable source the result is the empty string. Dictionary
    /// indexers throw KeyNotFoundException, so key must exist in whichever dictionary is chosen.
    /// </summary>
    internal string LookupValue(string key, bool useBuffered, bool useDefault)
    {
        string result = string.Empty;
        if (useBuffered)
        {
            Dictionary<string, DictionaryEntry> entries = this.LoadPartProperties(this.BufferedText);
            if (entries != null)
            {
                result = (string)entries[key].Value;
            }
        }
        else if (useDefault)
        {
            Dictionary<string, DictionaryEntry> entries = this.LoadPartProperties("*ID-Area*");
            if (entries != null)
            {
                result = entries[key].Value.ToString();
            }
        }
        else if (this.BufferedText.StartsWith("*ID-Area*"))
        {
            Dictionary<string, DictionaryEntry> entries = this.LoadPartProperties("*ID-Area*");
            result = entries[key].Value.ToString();
        }
        else if (!string.IsNullOrEmpty(this.BufferedText))
        {
            Dictionary<string, DictionaryEntry> entries = this.LoadPartProperties(this.BufferedText);
            if (entries != null)
            {
                result = entries[key].Value.ToString();
            }
        }
        else if (this.attributeEntries != null)
        {
            result = this.attributeEntries[key].Value.ToString();
        }
        return result;
    }

    /// <summary>
    /// The name is cut from its last product marker, but only when the marker is past position 0,
    /// and then every marker is removed. Example: "x*Product*img.png" gives "*Product*img.png" and
    /// then the part name "img.png". Returns null when no part is found.
    /// </summary>
    internal byte[] ExtractEmbeddedBytes(string name)
    {
        int index = name.LastIndexOf("*Product*");
        string text = (index > 0) ? name.Substring(name.LastIndexOf("*Product*")) : name;
        string partName = text.Replace("*Product*", string.Empty);
        byte[] data = null;
        StreamHolder part = this.GetPackagePart("*Product*", partName);
        if (part == null)
        {
            part = this.GetPackagePart("*Product*", partName);
        }
        if (part != null)
        {
            data = this.ReadPartBytes(part);
            this.RemovePart(partName, "*Product*");
        }
        return data;
    }

    /// <summary>
    /// The suffix is made to end with the product marker, and the part is tried first with the
    /// marker prefixed, then under the suffix alone. Example: with suffix "FormField",
    /// "a/FormField*Product*b" yields the part name "b".
    /// </summary>
    internal byte[] ExtractPartBytes(string name, string suffix)
    {
        if (!suffix.EndsWith("*Product*"))
        {
            suffix = suffix + "*Product*";
        }
        int index = name.LastIndexOf(suffix);
        string text = (index > 0) ? name.Substring(name.LastIndexOf(suffix)) : name;
        string partName = text.Replace(suffix, string.Empty);
        StreamHolder part = this.GetPackagePart("*Product*" + suffix, partName);
        if (part != null)
        {
            return this.ReadPartBytes(part);
        }
        part = this.GetPackagePart(suffix, partName);
        if (part != null)
        {
            return this.ReadPartBytes(part);
        }
        return null;
    }

    /// <summary>
    /// Looks up the part under the FormField suffix.
    /// </summary>
    internal byte[] ExtractDefaultBytes(string name)
    {
        return this.ExtractPartBytes(name, "FormField");
    }
}
