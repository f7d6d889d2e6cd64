/*
 * Stores font data in the package and builds related XML streams. WriteEmbeddedFiles adds each
 * supplied font binary as an archive entry and lists it in a relationships stream. WriteFontRecord
 * emits one font's element with optional children, then passes its OpenType loaders to WriteParts
 * and WritePart, which record each binary in BinaryParts under a counter-generated name.
 * WriteMainDocument and WriteRelationshipsPart each build another XML stream and add it to the
 * archive. These methods share the writer and namespaceMap fields, which each stream-building
 * method replaces, so WriteFontRecord writes into whichever writer is current when it is called.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;

internal partial class DocxPackageWriter : IDisposable
{
    #region Methods
    /// <summary>
    /// Returns without adding any entry when the map is null or empty. Otherwise the writer field
    /// is replaced by one writing into a fresh stream, a relationship is written for every key, and
    /// that stream becomes an archive entry once the root element is closed and flushed.
    /// </summary>
    void WriteEmbeddedFiles(Dictionary<string, byte[]> fonts)
    {

        if (fonts == null || fonts.Count <= 0)
            return;
        namespaceMap = document.DocxNameSpace.GetNamespaces()[""];
        MemoryStream fontStream = new MemoryStream();
        writer = CreateWriter(fontStream);
        writer.WriteStartElement("", namespaceMap[""]);
        byte[] fontObfuscatedData;
        string fontName;
        foreach (string fontPath in fonts.Keys)
        {
            fontObfuscatedData = fonts[fontPath];
            // The key with every slash removed, plus one trailing slash, becomes the entry name;
            // the relationship target strips that trailing slash again.
            fontName = "" + fontPath.Replace("/", string.Empty) + "/";

            WriteRelationship(fontStream, fontPath, "/", fontName.Replace("/", string.Empty));
            // A key whose backslash form already names an archive entry still gets its
            // relationship, but its bytes are not added a second time.
            if (archive.IndexOfEntry(fontName.Replace("/", "\\")) != -1)
                continue;
            // The byte array is wrapped in a new stream and passed to the archive as is; nothing
            // here changes its contents.
            archive.AddEntry(fontName, new MemoryStream(fontObfuscatedData), false, FileAttributes.Archive);
        }
        writer.WriteEndElement();
        // Flushing before AddEntry ensures that the buffered XML has reached fontStream.
        writer.Flush();
        archive.AddEntry("", fontStream, false, FileAttributes.Archive);
    }

    private void WriteFontRecord(FontInfo font)
    {
        writer.WriteStartElement("", namespaceMap[""]);
        writer.WriteAttributeString("", namespaceMap[""], font.FontName);

        // Each optional child is written only when the font reports that key, and the children
        // always appear in this fixed order.
        if (font.HasKey(1))
        {
            writer.WriteStartElement("", namespaceMap[""]);
            string altName = font.AltName;
            if (altName.IndexOf("") >= 0)
                altName = altName.Substring(0, altName.IndexOf(""));
            // NUL separators in the alternate name are turned into semicolons so that the list
            // fits in one attribute value.
            altName = altName.Replace('\0', ';');
            writer.WriteAttributeString("", namespaceMap[""], altName);
            writer.WriteEndElement();
        }

        if (font.HasKey(2))
        {
            writer.WriteStartElement("", namespaceMap[""]);
            writer.WriteAttributeString("", namespaceMap[""], BytesToHex(font.Panose));
            writer.WriteEndElement();
        }

        // This child has no attributes; its presence alone marks a font that is not TrueType.
        if (!font.IsTrueType)
        {
            writer.WriteStartElement("", namespaceMap[""]);
            writer.WriteEndElement();
        }

        if (font.HasKey(3))
        {
            writer.WriteStartElement("", namespaceMap[""]);
            writer.WriteAttributeString("", namespaceMap[""], FormatNumber(font.Charset));
            writer.WriteEndElement();
        }

        if (font.HasKey(4))
        {
            writer.WriteStartElement("", namespaceMap[""]);
            writer.WriteAttributeString("", namespaceMap[""], FontFamilyName(font.Family));
            writer.WriteEndElement();
        }

        if (font.HasKey(5))
        {
            writer.WriteStartElement("", namespaceMap[""]);
            writer.WriteAttributeString("", namespaceMap[""], FontPitchName(font.Pitch));
            writer.WriteEndElement();
        }

        // The signature is read as six consecutive 4-byte groups, so it needs at least 24 bytes;
        // each group is written with its bytes reversed.
        if (font.HasKey(6))
        {
            writer.WriteStartElement("", namespaceMap[""]);
            writer.WriteAttributeString("", namespaceMap[""], BytesToHexRange(font.Signature, 0, 4, true));
            writer.WriteAttributeString("", namespaceMap[""], BytesToHexRange(font.Signature, 4, 4, true));
            writer.WriteAttributeString("", namespaceMap[""], BytesToHexRange(font.Signature, 8, 4, true));
            writer.WriteAttributeString("", namespaceMap[""], BytesToHexRange(font.Signature, 12, 4, true));
            writer.WriteAttributeString("", namespaceMap[""], BytesToHexRange(font.Signature, 16, 4, true));
            writer.WriteAttributeString("", namespaceMap[""], BytesToHexRange(font.Signature, 20, 4, true));
            writer.WriteEndElement();
        }

        // Only OpenType loaders are requested, and their elements are nested inside this font's
        // element before it is closed.
        EmbeddedFontLoader[] parts = font.GetEmbeddedFonts(EmbeddedFontFormat.OpenType);
        if (parts != null)
            WriteParts(parts);

        writer.WriteEndElement();
    }

    private string IndexToString(int value)
    {
        return value.ToString(CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Invariant culture keeps the text independent of the thread's regional settings.
    /// </summary>
    private string FormatNumber(int value)
    {
        return value.ToString("", CultureInfo.InvariantCulture);
    }

    private string BytesToHex(byte[] bytes)
    {
        return BytesToHexRange(bytes, 0, bytes.Length, false);
    }

    /// <summary>
    /// With reverse set, start moves to the last byte of the range and walks backward. For bytes 01
    /// 02 03 04 with start 0, length 4 and reverse true, start becomes 3 and the output is
    /// 04030201; without reverse it is 01020304. The builder is sized at two characters per byte.
    /// </summary>
    private string BytesToHexRange(byte[] bytes, int start, int length, bool reverse)
    {
        StringBuilder builder = new StringBuilder(length * 2);
        int step = reverse ? -1 : 1;
        if (reverse)
            start += length - 1;
        for (int i = 0; i < length; i++)
        {
            builder.Append(ByteToHexChars(bytes[start]));
            start += step;
        }
        return builder.ToString();
    }

    private char[] ByteToHexChars(byte value)
    {
        char[] chars = new char[2];
        // The high nibble is masked after the shift, so each index stays within 0 to 15: for 0xAB
        // the indices are 10 and 11.
        chars[0] = HexDigits[value >> 4 & 15];
        chars[1] = HexDigits[value & 15];
        return chars;
    }

    private string FontFamilyName(FontFamily family)
    {
        switch (family)
        {
            case FontFamily.Roman:
                return "";
            case FontFamily.Swiss:
                return "";
            case FontFamily.Decorative:
                return "";
            case FontFamily.Modern:
                return "";
            case FontFamily.Script:
                return "";
            // Any family value not listed maps to the default branch instead of throwing;
            // FontPitchName below does the same for pitch.
            default:
                return "";
        }
    }

    private string FontPitchName(FontPitch pitch)
    {
        switch (pitch)
        {
            case FontPitch.Fixed:
                return "";
            case FontPitch.Variable:
                return "";
            default:
                return "";
        }
    }

    private void WriteParts(EmbeddedFontLoader[] parts)
    {
        // Null loaders are skipped before indexCounter advances, so they use up no index.
        foreach (EmbeddedFontLoader part in parts)
        {
            if (part == null)
                continue;
            string id = "" + IndexToString(indexCounter++) + "";
            WritePart(part, id);
        }
    }

    private void WritePart(EmbeddedFontLoader part, string id)
    {
        using (MemoryStream stream = new MemoryStream())
        {
            // NextPartName advances idCounter, so each written part gets a new name until
            // ResetPartCounter runs.
            string partName = NextPartName();
            // The call writes the font's bytes into stream and returns the key string that is
            // later written as an attribute.
            string fontKey = FontObfuscator.ObfuscateFont(part, stream);
            BinaryParts.Add(partName, stream.ToArray());
            // The element name comes from the part's style; an unmapped style throws here, after
            // BinaryParts already holds the entry added above.
            writer.WriteStartElement("", FontStyleName(part.GetOptions()), namespaceMap[""]);
            writer.WriteAttributeString("", "", namespaceMap[""], partName);
            // This attribute is added only for parts that report being embedded.
            if (part.GetIsEmbedded())
                writer.WriteAttributeString("", "", namespaceMap[""], "");
            writer.WriteAttributeString("", "", namespaceMap[""], fontKey);
            writer.WriteEndElement();
            // hasContent is set once any part has been written.
            hasContent = true;
        }
    }

    private void ResetPartCounter()
    {
        // After a reset, the next NextPartName call formats its name from 1.
        idCounter = 0;
    }

    private string NextPartName()
    {
        idCounter = idCounter + 1;
        return string.Format("", idCounter);
    }

    private string FontStyleName(EmbeddedFontStyle style)
    {
        switch (style)
        {
            case EmbeddedFontStyle.Regular:
                return "";
            case EmbeddedFontStyle.Bold:
                return "";
            case EmbeddedFontStyle.Italic:
                return "";
            case EmbeddedFontStyle.BoldItalic:
                return "";
            default:
                // Styles other than the four listed are rejected instead of being given a default
                // name.
                throw new ArgumentException("");
        }
    }

    private void WriteMainDocument()
    {
        namespaceMap = document.DocxNameSpace.GetNamespaces()[""];
        // 5000 is only the initial buffer capacity; the stream grows as needed.
        MemoryStream stream = new MemoryStream(5000);
        writer = CreateWriter(stream);
        // Fifteen namespace declarations are always written, plus one more when the Word version
        // is 15.
        writer.WriteStartElement("", "", namespaceMap[""]);
        writer.WriteAttributeString("", "", null, namespaceMap[""]);
        writer.WriteAttributeString("", "", null, namespaceMap[""]);
        writer.WriteAttributeString("", "", null, namespaceMap[""]);
        writer.WriteAttributeString("", "", null, namespaceMap[""]);
        writer.WriteAttributeString("", "", null, namespaceMap[""]);
        writer.WriteAttributeString("", "", null, namespaceMap[""]);
        writer.WriteAttributeString("", "", null, namespaceMap[""]);
        writer.WriteAttributeString("", "", null, namespaceMap[""]);
        writer.WriteAttributeString("", "", null, namespaceMap[""]);
        writer.WriteAttributeString("", "", null, namespaceMap[""]);
        writer.WriteAttributeString("", "", null, namespaceMap[""]);
        writer.WriteAttributeString("", "", null, namespaceMap[""]);
        writer.WriteAttributeString("", "", null, namespaceMap[""]);
        writer.WriteAttributeString("", "", null, namespaceMap[""]);
        writer.WriteAttributeString("", "", null, namespaceMap[""]);
        if (document.GetWordVersion() == 15)
            writer.WriteAttributeString("", "", null, namespaceMap[""]);
        // The ignorable value also depends on whether the version is 15.
        string ignorable = document.GetWordVersion() == 15 ? "" : "";
        writer.WriteAttributeString("", "", null, ignorable);
        // The background is written before the sections, which fixes their order within the root
        // element.
        WriteBackground(document.Background);
        WriteSections();
        writer.WriteEndElement();
        writer.Flush();
        // As in the other part writers, the stream is handed to the archive only after the flush.
        archive.AddEntry("", stream, false, FileAttributes.Archive);
    }

    private void WriteRelationshipsPart()
    {
        namespaceMap = document.DocxNameSpace.GetNamespaces()[""];
        MemoryStream stream = new MemoryStream();
        writer = CreateWriter(stream);
        writer.WriteStartElement("", namespaceMap[""]);
        // The part holds a single relationship whose identifier comes from NextIdentifier.
        WriteRelationship(stream, NextIdentifier(), "", "");
        writer.WriteEndElement();
        writer.Flush();
        archive.AddEntry("", stream, false, FileAttributes.Archive);
    }
    #endregion
}
