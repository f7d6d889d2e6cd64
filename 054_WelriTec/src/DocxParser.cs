using System;
using System.Globalization;
using System.IO;
using System.Xml;
using WelriTec;
using WelriTec.Documents;

internal partial class DocxParser : IDisposable
{
    private void ReadEmbeddedFont(XmlReader A_0, FontTableEntry A_1, EmbeddedFontStyle A_2)
    {
        // The id is looked up with the URI registered for the "id" key, so namespaceUris must
        // already hold that key or the indexer throws.
        string attribute = A_0.GetAttribute("id", namespaceUris["id"]);
        if (!string.IsNullOrEmpty(attribute))
        {
            // bookmarkPrefix stays "fontName" only while this font is read and is reset to empty
            // at the end when an id was present.
            bookmarkPrefix = "fontName";
        }

        string text = A_0.GetAttribute("fontKey", namespaceUris["fontKey"]);
        string text2 = A_0.GetAttribute("subsetted", namespaceUris["subsetted"]);
        bool subsetted = false;
        if (!string.IsNullOrEmpty(text2))
        {
            subsetted = IsTableElementName(text2);
        }

        // A missing or unresolvable id gives null here, and that null goes on to the key step and
        // AddEmbeddedFont.
        byte[] array = DecodeFontData(attribute);
        if (!string.IsNullOrEmpty(text))
        {
            // The call returns nothing, so any change happens on the array itself before it is
            // stored.
            FontKeyHelper.Deobfuscate(array, text);
        }

        A_1.AddEmbeddedFont(array, EmbeddedFontFormat.OpenType, A_2, subsetted);
        if (!string.IsNullOrEmpty(attribute))
        {
            bookmarkPrefix = string.Empty;
        }
    }

    private byte[] DecodeFontData(string A_0)
    {
        // The id is first resolved through ResolveValue; an empty result means there is no data to
        // load.
        string text = ResolveValue(A_0, false, false);
        if (string.IsNullOrEmpty(text))
        {
            return null;
        }

        return GetImageData(text);
    }

    private void FillBytesFromHex(string A_0, byte[] A_1, int A_2)
    {
        int num = 0;
        // Each pass turns two hex characters into one byte, so "0A1B" at offset 0 writes 0x0A then
        // 0x1B; an odd-length string makes the final Substring throw.
        while (num < A_0.Length)
        {
            A_1[A_2++] = (byte)ParseHexByte(A_0.Substring(num, 2));
            num += 2;
        }
    }

    private void FillBytesFromHexReversed(string A_0, byte[] A_1, int A_2)
    {
        // Writing starts at the last target byte and moves backward, so "0A1B" at offset 0 puts
        // 0x1B at index 0 and 0x0A at index 1.
        A_2 = A_2 + A_0.Length / 2 - 1;
        int num = 0;
        while (num < A_0.Length)
        {
            A_1[A_2--] = (byte)ParseHexByte(A_0.Substring(num, 2));
            num += 2;
        }
    }

    private int ParseHexByte(string A_0)
    {
        return int.Parse(A_0, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
    }

    private FontFamily ParseFontFamily(string A_0)
    {
        // The comparisons are case-sensitive; null and any unlisted value both give Auto.
        if (A_0 == null)
        {
            return FontFamily.Auto;
        }

        if (A_0 == "roman")
        {
            return FontFamily.Roman;
        }

        if (A_0 == "swiss")
        {
            return FontFamily.Swiss;
        }

        if (A_0 == "modern")
        {
            return FontFamily.Modern;
        }

        if (A_0 == "script")
        {
            return FontFamily.Script;
        }

        if (A_0 == "decorative")
        {
            return FontFamily.Decorative;
        }

        return FontFamily.Auto;
    }

    private FontPitch ParseFontPitch(string A_0)
    {
        if (A_0 == null)
        {
            return FontPitch.Default;
        }

        if (A_0 == "fixed")
        {
            return FontPitch.Fixed;
        }

        if (A_0 == "variable")
        {
            return FontPitch.Variable;
        }

        return FontPitch.Default;
    }

    private void ReadNamespaceAttributes(XmlReader A_0)
    {
        // Declarations are stored under currentName, so nothing is recorded without one; the
        // reader is left on the last attribute.
        if (A_0 == null || string.IsNullOrEmpty(currentName))
        {
            return;
        }

        int num = 0;
        while (num < A_0.AttributeCount)
        {
            A_0.MoveToAttribute(num);
            if (A_0.Prefix == "xmlns" || A_0.LocalName == "xmlns")
            {
                document.DocxNameSpace.Add(currentName, A_0.LocalName, A_0.Value);
            }

            num++;
        }
    }

    private void ReadDocument(Stream A_0)
    {
        XmlReader xmlReader = XmlReaderFactory.Create(A_0);
        if (xmlReader == null)
        {
            throw new Exception("Invalid stream");
        }

        // Skips the declaration, comments and whitespace so the root check sees the first element.
        while (xmlReader.NodeType != XmlNodeType.Element)
        {
            xmlReader.Read();
        }

        if (xmlReader.LocalName != "fonts")
        {
            throw new XmlException("root element error, " + xmlReader.LocalName);
        }

        if (xmlReader.IsEmptyElement)
        {
            return;
        }

        EnterNamespace(xmlReader, "fonts");
        autoTrim = CheckObfuscationAttribute(xmlReader);
        string localName = xmlReader.LocalName;
        bool flag = false;
        bool flag2 = true;
        xmlReader.Read();
        SkipToElement(xmlReader);
        // The loop ends when the reader reaches a node named like the root again, which is its end
        // tag, or the end of the stream.
        while (xmlReader.LocalName != localName && !xmlReader.EOF)
        {
            flag = false;
            if (xmlReader.NodeType != XmlNodeType.Element)
            {
                xmlReader.Read();
            }
            else
            {
                string localName2 = xmlReader.LocalName;
                if (localName2 == "font")
                {
                    // ReadBackground moves the reader on by itself, so flag stops the extra Read
                    // below.
                    ReadBackground(xmlReader);
                    flag = true;
                }
                else if (localName2 == "body")
                {
                    // flag2 makes only the first body add a section.
                    if (flag2)
                    {
                        document.AddSection();
                        flag2 = false;
                    }

                    ReadDocumentContent(xmlReader, null);
                }

                if (!flag)
                {
                    xmlReader.Read();
                }
            }

            SkipToElement(xmlReader);
        }

        PopNamespace();
    }

    private bool CheckObfuscationAttribute(XmlReader A_0)
    {
        // Registers "xmlns" as its own URI so the lookup below cannot fail on a missing key.
        if (!namespaceUris.ContainsKey("xmlns"))
        {
            namespaceUris.Add("xmlns", "xmlns");
        }

        string text = A_0.GetAttribute("xmlns", namespaceUris["xmlns"]);
        if (string.IsNullOrEmpty(text))
        {
            // Returns false only when the attribute equals the fixed constant; a missing or
            // different value gives true.
            return true;
        }

        if (text == na.ᜀ("此繮瀬瀲瀲瀰瀱浲潴殯琱漰挲洳楷渶灷畭㔷?"))
        {
            return false;
        }

        return true;
    }
}
