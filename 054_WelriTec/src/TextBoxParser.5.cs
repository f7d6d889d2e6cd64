/*
 * Reads several kinds of package data into the shared document object: custom parts and property
 * streams, the VBA project stream, a document root with footer and header children, and a font
 * table. The XML readers share one pattern: advance to the first element, check its local name,
 * return early if it is empty, then read and skip whitespace until a node with the expected local
 * name appears. The root readers wrap that loop in EnterNamespace and ExitNamespace. Attributes
 * are read through the shared namespaceUris lookup, and results are appended to collections on the
 * document.
 */
#region 

using System;
using System.IO;
using System.Xml;
using WelriTec;
using WelriTec.Documents.Markup;

#endregion

internal partial class TextBoxParser : IDisposable
{
    /// <summary>
    /// Every part in the container is stored as a CustomXmlPart holding its bytes, whatever its
    /// key. Only three exact keys are also parsed as property XML.
    /// </summary>
    private void ReadCustomXmlParts(OpcPackage A_0)
    {
        PartContainer container = A_0.GetContainer("word/embeddings/vbaProject.bin");
        foreach (string text2 in container.GetParts().Keys)
        {
            // The key from the enumeration is used to index back into GetParts() for the part's
            // stream.
            Stream stream = container.GetParts()[text2].GetStream();
            CustomXmlPart customXmlPart = new CustomXmlPart();
            // The bytes are taken from the same stream that is later handed to the property
            // readers for the matching keys.
            customXmlPart.Data = DocumentIoHelpers.StreamToBytes(stream);
            document.CustomXmlParts.Add(customXmlPart);
            if (text2 == "word/header1.xml")
            {
                // xmlReader is a field rather than a local, so each matching key overwrites it; it
                // is closed right after its reader runs.
                xmlReader = DocumentIoHelpers.CreateXmlReader(stream);
                ReadExtendedProperties(xmlReader);
                xmlReader.Close();
            }
            else if (text2 == "word/embeddings/vbaProject.bin")
            {
                xmlReader = DocumentIoHelpers.CreateXmlReader(stream);
                ReadCoreProperties(xmlReader);
                xmlReader.Close();
            }
            else if (text2 == "docProps/custom.xml")
            {
                xmlReader = DocumentIoHelpers.CreateXmlReader(stream);
                ReadCustomProperties(xmlReader);
                xmlReader.Close();
            }
        }
    }


    private void ReadVbaProject(Stream A_0)
    {
        // The document keeps a reference to the caller's Stream object itself, not a copy of its
        // bytes.
        document.VbaProject = A_0;
    }


    private void ReadDocumentRoot(Stream A_0)
    {
        string localname;
        XmlReader reader = DocumentIoHelpers.CreateXmlReader(A_0);
        if (reader == null)
        {
            throw new Exception("document");
        }
        // Skips the XML declaration, comments and whitespace before the root element.
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }
        if (reader.LocalName != "document")
        {
            throw new XmlException("document");
        }
        // An empty root has no children and no end tag, so the method returns before
        // EnterNamespace and never needs the matching ExitNamespace.
        if (reader.IsEmptyElement)
        {
            return;
        }
        EnterNamespace(reader, "w");
        reader.Read();
        SkipWhitespace(reader);
        // The loop stops on the first node whose local name is "document", which is normally the
        // root's end tag.
        while (reader.LocalName != "document")
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                localname = reader.LocalName;
                if (localname == "ftr")
                {
                    // Moves past the child's start tag before delegating; the helper then advances
                    // to the next element itself.
                    reader.Read();
                    ReadVbaData(reader);
                }
                else if (localname == "hdr")
                {
                    reader.Read();
                    ReadDocEvents(reader);
                }
            }
            reader.Read();
            SkipWhitespace(reader);
        }
        ExitNamespace();
    }


    /// <summary>
    /// Turns each "sig" element met before a "vbaData" node into a VbaDataEntry appended to
    /// document.VbaData.
    /// </summary>
    private void ReadVbaData(XmlReader A_0)
    {
        string localname;
        if (A_0 == null)
        {
            throw new Exception("ftr");
        }
        while (A_0.NodeType != XmlNodeType.Element)
        {
            A_0.Read();
        }
        if (A_0.LocalName != "ftr")
        {
            throw new XmlException("ftr");
        }
        // Unlike the root readers, this does not step past the current element first, so the loop
        // begins on the element it was positioned at.
        SkipWhitespace(A_0);
        while (A_0.LocalName != "vbaData")
        {
            if (A_0.NodeType == XmlNodeType.Element)
            {
                localname = A_0.LocalName;
                if (localname == "sig")
                {
                    VbaDataEntry entry = new VbaDataEntry();
                    // Each attribute is looked up by local name and the URI stored under the same
                    // key in namespaceUris. GetAttribute returns null when an attribute is absent,
                    // so setters may receive null.
                    entry.SetMacroName(A_0.GetAttribute("wne", namespaceUris["wne"]));
                    entry.SetName(A_0.GetAttribute("si", namespaceUris["si"]));
                    entry.SetEncryption(A_0.GetAttribute("sig", namespaceUris["sig"]));
                    document.VbaData.Add(entry);
                }
            }
            A_0.Read();
            SkipWhitespace(A_0);
        }
    }


    /// <summary>
    /// Records the local name of every element node, nested ones included, until a node named "evt"
    /// is reached. Element names are not checked against a fixed set.
    /// </summary>
    private void ReadDocEvents(XmlReader A_0)
    {
        if (A_0 == null)
        {
            throw new Exception("evt");
        }
        while (A_0.NodeType != XmlNodeType.Element)
        {
            A_0.Read();
        }
        SkipWhitespace(A_0);
        while (A_0.LocalName != "evt")
        {
            if (A_0.NodeType == XmlNodeType.Element)
            {
                // The element the reader starts on is also recorded, because the loop starts on
                // it.
                document.DocEvents.Add(A_0.LocalName);
            }
            A_0.Read();
            SkipWhitespace(A_0);
        }
    }


    /// <summary>
    /// Walks a "bins" root the same way ReadDocumentRoot walks "document", passing each "font"
    /// child to ReadFontInfo together with its "bin" attribute as the font's key.
    /// </summary>
    private void ReadFontTable(Stream A_0)
    {
        string text;
        XmlReader reader = DocumentIoHelpers.CreateXmlReader(A_0);
        if (reader == null)
        {
            throw new Exception("bins");
        }
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }
        if (reader.LocalName != "bins")
        {
            throw new XmlException("bins");
        }
        if (reader.IsEmptyElement)
        {
            return;
        }
        EnterNamespace(reader, "w");
        reader.Read();
        SkipWhitespace(reader);
        while (reader.LocalName != "bins")
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                text = reader.LocalName;
                if (text == "font")
                {
                    // The local variable is reused to hold the key. It is null if the attribute is
                    // missing.
                    text = reader.GetAttribute("bin", namespaceUris["bin"]);
                    ReadFontInfo(reader, text);
                }
            }
            reader.Read();
            SkipWhitespace(reader);
        }
        ExitNamespace();
    }


    /// <summary>
    /// Builds one FontInfo from the child elements of a "font" element and appends it to
    /// FontInfoList only after the closing node. An empty font element adds nothing.
    /// </summary>
    private void ReadFontInfo(XmlReader A_0, string A_1)
    {
        if (A_0 == null)
        {
            throw new Exception("font");
        }
        while (A_0.NodeType != XmlNodeType.Element)
        {
            A_0.Read();
        }
        if (A_0.LocalName != "font")
        {
            throw new XmlException("font");
        }
        if (A_0.IsEmptyElement)
        {
            return;
        }
        A_0.Read();
        SkipWhitespace(A_0);
        FontInfo fontInfo = new FontInfo(document, A_1);
        while (A_0.LocalName != "font")
        {
            if (A_0.NodeType == XmlNodeType.Element)
            {
                string text;
                string text2;
                string name;
                switch (A_0.LocalName)
                {
                    case "pm":
                        {
                            text = A_0.GetAttribute("pm", namespaceUris["pm"]);
                            fontInfo.SetAltName(text);
                            // Keeps one substitution per font key. A later "pm" for a key already
                            // present replaces the earlier value instead of adding a second entry.
                            if (document.FontSubstitutionTable.ContainsKey(A_1))
                            {
                                document.FontSubstitutionTable[A_1] = text;
                            }
                            else
                            {
                                document.FontSubstitutionTable.Add(A_1, text);
                            }
                            break;
                        }

                    case "rg":
                        {
                            text = A_0.GetAttribute("rg", namespaceUris["rg"]);
                            // A fresh 10-byte buffer is allocated for each "rg" element and filled
                            // from offset 0 by ParseHexBytes.
                            fontInfo.SetPanose(new byte[10]);
                            ParseHexBytes(text, fontInfo.GetPanose(), 0);
                            break;
                        }

                    case "fmt":
                        {
                            // The "fsb" value takes precedence, and "fmt" is consulted only when
                            // "fsb" is null or empty. If both are missing, the charset is left
                            // unchanged.
                            text2 = A_0.GetAttribute("fsb", namespaceUris["fsb"]);
                            if (!string.IsNullOrEmpty(text2))
                            {
                                fontInfo.SetCharset(ParseCharsetValue(text2));
                                break;
                            }
                            text2 = A_0.GetAttribute("fmt", namespaceUris["fmt"]);
                            if (!string.IsNullOrEmpty(text2))
                            {
                                fontInfo.SetCharset(ParseCharsetName(text2));
                            }
                            break;
                        }

                    case "nam":
                        {
                            string text3 = A_0.GetAttribute("nam", namespaceUris["nam"]);
                            // The TrueType flag is the negation of IsKnownTableElement applied to
                            // the attribute value.
                            fontInfo.SetTrueType(!IsKnownTableElement(text3));
                            break;
                        }

                    case "cpi":
                        {
                            name = A_0.GetAttribute("cpi", namespaceUris["cpi"]);
                            fontInfo.SetPitch(ParsePitch(name));
                            break;
                        }

                    case "fromPlatform":
                        {
                            name = A_0.GetAttribute("fromPlatform", namespaceUris["fromPlatform"]);
                            fontInfo.SetFamily(ParseFontFamily(name));
                            break;
                        }

                    case "pr2":
                        {
                            // The 24-byte signature is filled in six 4-byte slots at offsets 0, 4,
                            // 8, 12, 16 and 20, which gives 6 × 4 = 24 bytes.
                            fontInfo.SetSignature(new byte[24]);
                            string text4 = A_0.GetAttribute("pr2", namespaceUris["pr2"]);
                            WriteHexValue(text4, fontInfo.GetSignature(), 0);
                            text4 = A_0.GetAttribute("pr2", namespaceUris["pr2"]);
                            WriteHexValue(text4, fontInfo.GetSignature(), 4);
                            text4 = A_0.GetAttribute("pr2", namespaceUris["pr2"]);
                            WriteHexValue(text4, fontInfo.GetSignature(), 8);
                            text4 = A_0.GetAttribute("pr2", namespaceUris["pr2"]);
                            WriteHexValue(text4, fontInfo.GetSignature(), 12);
                            text4 = A_0.GetAttribute("pr2", namespaceUris["pr2"]);
                            WriteHexValue(text4, fontInfo.GetSignature(), 16);
                            text4 = A_0.GetAttribute("pr2", namespaceUris["pr2"]);
                            WriteHexValue(text4, fontInfo.GetSignature(), 20);
                            break;
                        }

                    case "ps0":
                        {
                            // Four child names select the Access style passed to ReadEmbeddedFont:
                            // "ps0" Regular, "sig" Bold, "dsig" Italic and "ffData" BoldItalic.
                            ReadEmbeddedFont(A_0, fontInfo, Access.Regular);
                            break;
                        }

                    case "sig":
                        {
                            ReadEmbeddedFont(A_0, fontInfo, Access.Bold);
                            break;
                        }

                    case "dsig":
                        {
                            ReadEmbeddedFont(A_0, fontInfo, Access.Italic);
                            break;
                        }

                    case "ffData":
                        {
                            ReadEmbeddedFont(A_0, fontInfo, Access.BoldItalic);
                            break;
                        }
                }
            }
            A_0.Read();
            SkipWhitespace(A_0);
        }
        // Appended only after the loop, so a font is added once its whole element has been read.
        document.FontInfoList.Add(fontInfo);
    }

}
