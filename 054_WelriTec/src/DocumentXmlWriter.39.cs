/*
 * Rewrites identifier attributes inside XML parts for the document writer, records header/footer
 * and name entries, and loads embedded pictures. FilterXmlStream replays a source XML stream node
 * by node into a new UTF-8 memory stream. For each element it calls CopyElement, which picks one
 * attribute-copy routine by the element's name. Some routines replace non-empty identifier
 * attributes with fresh values from NextIdString or NextMergeId and append NextIdString values to
 * the caller's list. LoadPicture resolves a link to a file in the package, and
 * CreatePictureFromStream turns that file's bytes into a picture.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Xml.XPath;
using System.Collections;
using System.Security.Cryptography;
using WelriTec;
using WelriTec.Fields;

internal partial class DocumentXmlWriter : IDisposable
{
    /// <summary>
    /// Groups entries by header/footer key, creating the inner dictionary the first time a key is
    /// seen, so every later entry for the same header or footer lands in the same dictionary.
    /// </summary>
    private void RegisterHeaderFooterEntry(string name, HeaderFooter headerFooter, System.Collections.DictionaryEntry entry)
    {
        // A header or footer with no key is ignored and nothing is recorded for it.
        string key = FindHeaderFooterKey(headerFooter);
        if (key == null)
            return;
        System.Collections.Generic.Dictionary<string, System.Collections.DictionaryEntry> entries = null;
        if (HeaderFooterEntryMap().ContainsKey(key))
        {
            entries = HeaderFooterEntryMap()[key];
        }
        else
        {
            entries = new System.Collections.Generic.Dictionary<string, System.Collections.DictionaryEntry>();
            HeaderFooterEntryMap().Add(key, entries);
        }
        // Dictionary.Add throws ArgumentException when the same name is registered twice under one
        // key.
        entries.Add(name, entry);
    }

    /// <summary>
    /// The caller owns the returned stream, which is left positioned at its end after writing, so
    /// it must be rewound before it is read. The ids list receives every identifier generated while
    /// copying.
    /// </summary>
    private System.IO.Stream FilterXmlStream(System.IO.Stream source, ref System.Collections.Generic.List<string> ids)
    {
        // The source is rewound so the copy always starts from its first byte, even if the stream
        // was read before.
        source.Position = 0;
        System.Xml.XmlReader reader = TextFormatHelpers.OpenXmlReader(source);
        // The source length is only an initial capacity hint; the memory stream grows if the
        // output is larger.
        var result = new System.IO.MemoryStream((int)source.Length);
        var writer = TextFormatHelpers.CreateXmlWriter(result, System.Text.Encoding.UTF8);
        // A do-while handles whatever node the reader sits on before the first Read. Node types
        // without a case, such as comments, processing instructions and CDATA, are dropped from
        // the output.
        do
        {
            switch (reader.NodeType)
            {
                case System.Xml.XmlNodeType.Element:
                    writer.WriteStartElement(reader.Prefix, reader.LocalName, reader.NamespaceURI);
                    CopyElement(reader, writer, ref ids);
                    // CopyElement leaves the reader on an attribute, and IsEmptyElement is only
                    // meaningful on the element itself, so the reader is moved back first.
                    reader.MoveToElement();
                    // A self-closing element produces no EndElement node from the reader, so its
                    // end tag is written here or the output nesting would break.
                    if (reader.IsEmptyElement)
                        writer.WriteEndElement();
                    break;
                case System.Xml.XmlNodeType.Attribute:
                    break;
                case System.Xml.XmlNodeType.Text:
                    writer.WriteString(reader.Value);
                    break;
                case System.Xml.XmlNodeType.SignificantWhitespace:
                    writer.WriteWhitespace(reader.Value);
                    break;
                case System.Xml.XmlNodeType.EndElement:
                    writer.WriteEndElement();
                    break;
            }
        }
        while (reader.Read());
        // Flushing pushes buffered writer output into the memory stream before it is handed back.
        writer.Flush();
        result.Flush();
        return result;
    }

    /// <summary>
    /// Exactly one copy routine runs per element, chosen by the first matching name. Elements
    /// matching no name fall through to a plain copy of all attributes.
    /// </summary>
    private void CopyElement(System.Xml.XmlReader reader, System.Xml.XmlWriter writer, ref System.Collections.Generic.List<string> ids)
    {
        if (reader.LocalName == ""
            || reader.LocalName == "v" + ":" + "rect"
            || reader.LocalName == "v" + ":" + "textbox"
            || reader.LocalName == "v" + ":" + "shapetype"
            || reader.LocalName == "v" + ":" + "shape"
            || reader.LocalName == "v" + ":" + "background"
            || reader.LocalName == "")
        {
            CopyAttributes(reader, writer, ref ids);
            return;
        }
        if (reader.LocalName == "")
        {
            CopyElementAttributes(reader, writer, ref ids);
            return;
        }
        if (reader.LocalName == "v" + ":" + "group")
        {
            CopyAttributeValues(reader, writer, ref ids);
            return;
        }
        if (reader.LocalName == "w" + ":" + "txbxContent")
        {
            CopyNodeWithNumbers(reader, writer);
            return;
        }
        // Default path: every attribute is copied with its prefix, namespace and value unchanged.
        for (int index = 0; index < reader.AttributeCount; index++)
        {
            reader.MoveToAttribute(index);
            writer.WriteAttributeString(reader.Prefix, reader.LocalName, reader.NamespaceURI, reader.Value);
        }
    }

    /// <summary>
    /// For example, an element with id="a" and a second attribute writes id as the next
    /// NextIdString value, adds that value to ids, and copies the second attribute as it is. Empty
    /// id values are copied unchanged.
    /// </summary>
    private void CopyAttributes(System.Xml.XmlReader reader, System.Xml.XmlWriter writer, ref System.Collections.Generic.List<string> ids)
    {
        for (int index = 0; index < reader.AttributeCount; index++)
        {
            reader.MoveToAttribute(index);
            string name = reader.LocalName;
            if ((name == "id" || name == "r" + ":" + "id") && reader.Value != null && reader.Value.Length > 0)
            {
                string id = NextIdString();
                writer.WriteAttributeString(reader.Prefix, reader.LocalName, reader.NamespaceURI, id);
                ids.Add(id);
            }
            else
            {
                writer.WriteAttributeString(reader.Prefix, reader.LocalName, reader.NamespaceURI, reader.Value);
            }
        }
    }

    /// <summary>
    /// Same copy loop as CopyAttributes, but only the relationship identifier name is renumbered.
    /// </summary>
    private void CopyElementAttributes(System.Xml.XmlReader reader, System.Xml.XmlWriter writer, ref System.Collections.Generic.List<string> ids)
    {
        for (int index = 0; index < reader.AttributeCount; index++)
        {
            reader.MoveToAttribute(index);
            string name = reader.LocalName;
            if (name == "r" + ":" + "id" && reader.Value != null && reader.Value.Length > 0)
            {
                string id = NextIdString();
                writer.WriteAttributeString(reader.Prefix, reader.LocalName, reader.NamespaceURI, id);
                ids.Add(id);
            }
            else
            {
                writer.WriteAttributeString(reader.Prefix, reader.LocalName, reader.NamespaceURI, reader.Value);
            }
        }
    }

    /// <summary>
    /// Widens the renumbered set to include "type" alongside the identifier names, so those values
    /// are also replaced and listed.
    /// </summary>
    private void CopyAttributeValues(System.Xml.XmlReader reader, System.Xml.XmlWriter writer, ref System.Collections.Generic.List<string> ids)
    {
        for (int index = 0; index < reader.AttributeCount; index++)
        {
            reader.MoveToAttribute(index);
            string name = reader.LocalName;
            if ((name == "id" || name == "type" || name == "r" + ":" + "id" || name == "")
                && reader.Value != null && reader.Value.Length > 0)
            {
                string id = NextIdString();
                writer.WriteAttributeString(reader.Prefix, reader.LocalName, reader.NamespaceURI, id);
                ids.Add(id);
            }
            else
            {
                writer.WriteAttributeString(reader.Prefix, reader.LocalName, reader.NamespaceURI, reader.Value);
            }
        }
    }

    /// <summary>
    /// Replaces the matching attribute with a decimal string from NextMergeId. These numbers are
    /// not collected in any list.
    /// </summary>
    private void CopyNodeWithNumbers(System.Xml.XmlReader reader, System.Xml.XmlWriter writer)
    {
        for (int index = 0; index < reader.AttributeCount; index++)
        {
            reader.MoveToAttribute(index);
            string name = reader.LocalName;
            if (name == "" && reader.Value != null && reader.Value.Length > 0)
            {
                int number = NextMergeId();
                string value = number.ToString();
                writer.WriteAttributeString(reader.Prefix, reader.LocalName, reader.NamespaceURI, value);
            }
            else
            {
                writer.WriteAttributeString(reader.Prefix, reader.LocalName, reader.NamespaceURI, reader.Value);
            }
        }
    }

    /// <summary>
    /// Works on an already-loaded DOM node in place rather than on a stream. Each pass that finds
    /// an attribute named "id" in the "r" namespace overwrites its value with a new identifier and
    /// appends that identifier to ids.
    /// </summary>
    private void CollectAttributeValues(System.Xml.XmlNode node, System.Collections.Generic.List<string> ids)
    {
        XmlAttribute attribute = null;
        for (int index = 0; index < 4; index++)
        {
            switch (index)
            {
                case 0:
                    attribute = node.Attributes["id", "r"];
                    break;
                case 1:
                    attribute = node.Attributes["id", "r"];
                    break;
                case 2:
                    attribute = node.Attributes["id", "r"];
                    break;
                case 3:
                    attribute = node.Attributes["id", "r"];
                    break;
            }
            if (attribute != null)
            {
                attribute.Value = NextIdString();
                ids.Add(attribute.Value);
            }
        }
    }

    /// <summary>
    /// Stores the name with an "r:" prefix; kinds matching neither branch are not recorded.
    /// </summary>
    private void RegisterNameEntry(string kind, string name)
    {
        if (kind == "draw")
        {
            PrimaryNameEntries().Add("r" + ":" + name);
            return;
        }
        if (kind == "")
            SecondaryNameEntries().Add("r" + ":" + name);
    }

    /// <summary>
    /// Returns null when there is no package, the embed directory is missing, or the file is not
    /// found in it.
    /// </summary>
    private WelriTec.Fields.DocPicture LoadPicture(string linkId, XmlParagraphItem2 item)
    {
        if (item.Document.DocxPackage == null)
            return null;
        System.Collections.DictionaryEntry link = item.Links[linkId];
        string fileName = link.Value.ToString();
        // Replace with null removes every occurrence, so a link value of "r:embedimage1.png"
        // becomes "image1.png".
        fileName = fileName.Replace("r" + ":" + "embed", null);
        DirectoryNode directory = item.Document.DocxPackage.FindDirectory("r" + ":" + "embed");
        if (directory == null)
            return null;
        if (!directory.Files().ContainsKey(fileName))
            return null;
        return CreatePictureFromStream(directory.Files()[fileName]);
    }

    /// <summary>
    /// Copies the whole part into a byte array sized from the stream length and builds the picture
    /// from those bytes.
    /// </summary>
    private WelriTec.Fields.DocPicture CreatePictureFromStream(ContentPart part)
    {
        int length = (int)part.GetStream().Length;
        byte[] data = new byte[length];
        // Rewinding is needed because an earlier reader may have left the shared stream at its
        // end.
        part.GetStream().Position = 0;
        part.GetStream().Read(data, 0, length);
        WelriTec.Fields.DocPicture picture = new WelriTec.Fields.DocPicture(msg);
        picture.LoadImage(data);
        return picture;
    }
}
