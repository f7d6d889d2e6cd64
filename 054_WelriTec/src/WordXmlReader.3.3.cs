/*
 * Reads parts of a WordprocessingML package with an XmlReader and turns attribute and element text
 * into document model values: charset numbers, font families and pitches, embedded font data,
 * namespace declarations and the body of the main document part. ReadDocument2 drives the main
 * part, walking the root element's children and handing background and body elements to other
 * reader methods. ReadEmbeddedFont reads a font reference, loads its bytes through ReadFontData
 * and GetPartBytes, and passes them to the EmbeddedFont. The hex helpers fill a caller's buffer in
 * forward or reversed byte order. Attribute lookups take their namespace URIs from the
 * attributeNames dictionary, and elementPrefix is state that lives across calls.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using WelriTec;

internal partial class WordXmlReader : IDisposable
{
    /// <summary>
    /// Lowercases the name, so a null argument throws. The name is looked up in a shared
    /// dictionary, built on first use, that maps 16 names to indices 0–15, and the switch turns
    /// each index into a charset number. For example "ansi" gives index 1 and returns 77, and
    /// "auto" gives 0 and returns 0. Any name not in the dictionary returns 1.
    /// </summary>
    private int GetCharset(string charsetName)
    {
        int key = 12;
        charsetName = charsetName.ToLower();
        if (AttributeLookup.lzr == null)
        {
            AttributeLookup.lzr = new Dictionary<string, int>(16)
            {
                {"auto", 0},
                {"ansi",1},
                {"default", 2},
                {"symbol", 3},
                {"invalid", 4},
                {BookmarkStart.b("宆懈愌愊", key), 5},
                {BookmarkStart.b("攆攄", key), 6},
                {BookmarkStart.b("愆愀愀愈愠", key), 7},
                {BookmarkStart.b("愆愀愀愈愔", key), 8},
                {BookmarkStart.b("愆愀愀愉愢", key), 9},
                {BookmarkStart.b("愆愀愀愈愖", key), 10},
                {BookmarkStart.b("愆愀愀愉愤", key), 11},
                {BookmarkStart.b("愆愀愀愈愘", key), 12},
                {BookmarkStart.b("愆愀愀愉愦", key), 13},
                {BookmarkStart.b("愆愀愀愈愚", key), 14},
                {BookmarkStart.b("愆愀愀愈愜", key), 15}
            };
        }
        int index;
        if (AttributeLookup.lzr.TryGetValue(charsetName, out index))
        {
            switch (index)
            {
                case 0:
                    {
                        return 0;
                    }
                case 1:
                    {
                        return 77;
                    }
                case 2:
                    {
                        return 128;
                    }
                case 3:
                    {
                        return 129;
                    }
                case 4:
                    {
                        return 130;
                    }
                case 5:
                    {
                        return 134;
                    }
                case 6:
                    {
                        return 136;
                    }
                case 7:
                    {
                        return 161;
                    }
                case 8:
                    {
                        return 162;
                    }
                case 9:
                    {
                        return 163;
                    }
                case 10:
                    {
                        return 177;
                    }
                case 11:
                    {
                        return 178;
                    }
                case 12:
                    {
                        return 186;
                    }
                case 13:
                    {
                        return 204;
                    }
                case 14:
                    {
                        return 222;
                    }
                case 15:
                    {
                        return 238;
                    }
            }
        }
        return 1;
    }
    /// <summary>
    /// Reads the font reference, key and subsetting attributes from the current element. A missing
    /// subsetting attribute counts as false. When a reference is present, elementPrefix is set
    /// while the bytes are loaded and reset to empty afterwards. The bytes are passed to
    /// FontKeyUtil only when a key attribute is present, and are then stored in the font as
    /// OpenType with the given style. If the part cannot be resolved, fontData is null and is
    /// passed on as null.
    /// </summary>
    private void ReadEmbeddedFont(XmlReader reader, EmbeddedFont font, WelriTec.Documents.EmbeddedFontStyle style)
    {
        int key = 9;
        string fontId = reader.GetAttribute(BookmarkStart.b("改愈", key), this.attributeNames[BookmarkStart.b("ᘄ渊", key)]);
        if (!string.IsNullOrEmpty(fontId))
        {
            this.elementPrefix = BookmarkStart.b("", key);
        }
        string fontKey = reader.GetAttribute(BookmarkStart.b("愞慜愜愴恂", key), this.attributeNames[BookmarkStart.b("愨愚愞愴恂", key)]);
        string subsetted = reader.GetAttribute(BookmarkStart.b("愨愚慜愜愴恂", key), this.attributeNames[BookmarkStart.b("愨愚慜愜愴恂", key)]);
        bool isSubsetted = (string.IsNullOrEmpty(subsetted)) ? false : this.IsTableAttribute(subsetted);
        byte[] fontData = this.ReadFontData(fontId);
        if (!string.IsNullOrEmpty(fontKey))
        {
            FontKeyUtil.ᜀ(fontData, fontKey);
        }
        font.ᜀ(fontData, WelriTec.Documents.EmbeddedFontFormat.OpenType, style, isSubsetted);
        if (!string.IsNullOrEmpty(fontId))
        {
            this.elementPrefix = string.Empty;
        }
    }
    /// <summary>
    /// Resolves the part id to a path with ᜁ and returns that part's bytes, or null when the id
    /// resolves to null or an empty string.
    /// </summary>
    private byte[] ReadFontData(string partId)
    {
        string str = this.ᜁ(partId, false, false);
        if (!string.IsNullOrEmpty(str))
        {
            return this.GetPartBytes(str);
        }
        return null;
    }
    /// <summary>
    /// Writes each pair of hex digits as one byte, going up from offset. For example "0A1B" at
    /// offset 0 sets buffer[0]=0x0A and buffer[1]=0x1B. The string must have an even length, or the
    /// last Substring throws. The buffer needs hex.Length/2 bytes of room after offset.
    /// </summary>
    private void HexToBytesForward(string hex, byte[] buffer, int offset)
    {
        int num = 0;
        while (num < hex.Length)
        {
            buffer[offset++] = (byte)this.ParseHexByte(hex.Substring(num, 2));
            num += 2;
        }
    }
    /// <summary>
    /// Starts at the last byte of the target range and goes down, so the byte order is reversed.
    /// For example "0A1B" at offset 0 starts at index 1 and sets buffer[1]=0x0A and buffer[0]=0x1B.
    /// An even length is needed here too.
    /// </summary>
    private void HexToBytesReversed(string hex, byte[] buffer, int offset)
    {
        offset = offset + (hex.Length / 2) - 1;
        int i = 0;
        while (i < hex.Length)
        {
            buffer[offset--] = (byte)this.ParseHexByte(hex.Substring(i, 2));
            i += 2;
        }
    }
    /// <summary>
    /// Parsing uses the invariant culture, so the result does not depend on the current locale.
    /// Non-hex characters throw a FormatException.
    /// </summary>
    private int ParseHexByte(string hex)
    {
        return int.Parse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
    }
    /// <summary>
    /// Compares against five names with case-sensitive ordinal equality. Null or any other value
    /// returns Auto.
    /// </summary>
    private WelriTec.Documents.FontFamily ParseFontFamily(string value)
    {
        int key = 16;
        string familyName;
        if ((familyName = value) != null)
        {
            if (familyName == BookmarkStart.b("爎爎攊熊", key))
            {
                return WelriTec.Documents.FontFamily.Roman;
            }
            if (familyName == BookmarkStart.b("漆愆能愆愬愪愖", key))
            {
                return WelriTec.Documents.FontFamily.Swiss;
            }
            if (familyName == BookmarkStart.b("爎攈攎愌愎攎", key))
            {
                return WelriTec.Documents.FontFamily.Modern;
            }
            if (familyName == BookmarkStart.b("漆攄熈愄憆愀憌愢", key))
            {
                return WelriTec.Documents.FontFamily.Script;
            }
            if (familyName == BookmarkStart.b("愞慆愌愎慌愚", key))
            {
                return WelriTec.Documents.FontFamily.Decorative;
            }
        }
        return WelriTec.Documents.FontFamily.Auto;
    }
    /// <summary>
    /// Works the same way with two names. Null or any other value returns Default.
    /// </summary>
    private WelriTec.Documents.FontPitch ParseFontPitch(string value)
    {
        int key = 9;
        string pitchName;
        if ((pitchName = value) != null)
        {
            if (pitchName == BookmarkStart.b("慌愌慆愈愢恂憎", key))
            {
                return WelriTec.Documents.FontPitch.Fixed;
            }
            if (pitchName == BookmarkStart.b("慌愌攈愈愐愂憈憖", key))
            {
                return WelriTec.Documents.FontPitch.Variable;
            }
        }
        return WelriTec.Documents.FontPitch.Default;
    }
    /// <summary>
    /// Records each attribute whose prefix or local name matches under the current prefix in the
    /// document's DocxNameSpace. Does nothing when there is no current prefix. The reader is left
    /// on the last attribute visited, not on the element.
    /// </summary>
    private void ReadDocumentAttributes(XmlReader reader)
    {
        int key = 17;
        if (reader == null)
        {
            return;
        }
        if (string.IsNullOrEmpty(this.currentPrefix))
        {
            return;
        }
        int i = 0;
        while (i < reader.AttributeCount)
        {
            reader.MoveToAttribute(i);
            if (reader.Prefix == BookmarkStart.b("愨愲愈愴", key) || reader.LocalName == BookmarkStart.b("", key))
            {
                this.document.DocxNameSpace.ᜀ(this.currentPrefix, reader.LocalName, reader.Value);
            }
            i++;
        }
    }
    /// <summary>
    /// Skips leading non-element nodes to reach the root. A null reader or an unexpected root name
    /// throws, and an empty root returns before any namespace is pushed.
    /// </summary>
    private void ReadDocument2(Stream stream)
    {
        int key = 7;
        XmlReader reader = XmlReaderFactory.ᜀ(stream);
        if (reader == null)
        {
            throw new Exception(BookmarkStart.b("愰慔愌慊愖慖", key));
        }
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }
        if (reader.LocalName != BookmarkStart.b("慰愔愌愊愖愖", key))
        {
            throw new XmlException(BookmarkStart.b("愰愔愌愊愖愖", key) + reader.LocalName);
        }
        if (reader.IsEmptyElement)
        {
            return;
        }
        this.PushNamespace(reader, BookmarkStart.b("", key));
        // The flag must be read while the reader is still on the root, because its attribute
        // belongs to that element.
        this.compatibilityMode = this.ReadCompatibilityFlag(reader);
        string localName = reader.LocalName;
        bool alreadyRead = false;
        bool isFirstBody = true;
        reader.Read();
        this.SkipWhitespaceNodes(reader);
        // The loop stops on the first node whose local name equals the root's, which is normally
        // the root's end tag, or at end of file.
        while (reader.LocalName != localName && !reader.EOF)
        {
            alreadyRead = false;
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
            }
            else
            {
                string elementName = reader.LocalName;
                if (elementName == BookmarkStart.b("愨愚慜愜愴恂", key))
                {
                    this.ReadBackground(reader);
                    alreadyRead = true;
                }
                else if (elementName == BookmarkStart.b("", key))
                {
                    // Only the first body element adds a section; later ones go into the same
                    // section.
                    if (isFirstBody)
                    {
                        this.document.AddSection();
                        isFirstBody = false;
                    }
                    this.ReadDocumentXml(reader, null);
                }
                if (!alreadyRead)
                {
                    reader.Read();
                }
            }
            this.SkipWhitespaceNodes(reader);
        }
        this.PopNamespace();
    }
    private bool ReadCompatibilityFlag(XmlReader reader)
    {
        int key = 8;
        // Makes sure the namespace entry exists before the indexer below uses it, because a
        // missing key would throw.
        if (!this.attributeNames.ContainsKey(BookmarkStart.b("宆漬", key)))
        {
            this.attributeNames.Add(BookmarkStart.b("唆唊", key), BookmarkStart.b("宆漬", key));
        }
        string attribute = reader.GetAttribute(BookmarkStart.b("宆漬", key), this.attributeNames[BookmarkStart.b("宆漬", key)]);
        // A missing or empty attribute counts as true; any value other than one specific string
        // also counts as true.
        if (string.IsNullOrEmpty(attribute))
        {
            return true;
        }
        return (attribute != BookmarkStart.b("漆慜", key));
    }
}
