/*
 * Writes package parts into `archive`: embedded font binaries with a listing part, the main
 * document part, a relationships part and the VBA project. Each part-writing method repoints the
 * shared `namespaceMap` field, builds a new `writer` over a fresh `MemoryStream`, closes its
 * elements and adds the stream to `archive` under a name. `WriteFontProperties` creates no writer
 * of its own, so it relies on whatever `writer` and `namespaceMap` the caller last set. Embedded
 * OpenType data goes to `Binaries()` under names from `NextPartName`, whose `depth` counter
 * `ResetPartCounter` zeroes. The hex helpers turn bytes into two-character groups, optionally
 * walking a range backwards.
 */
using AS = WelriTec.BookmarkStart;
using System.Collections.Generic;
using System;
using System.Globalization;
using System.IO;
using System.Text;
using WelriTec.Documents;

partial class DocumentExporter : IDisposable
{
    /// <summary>
    /// Writes the embedded true type fonts
    /// </summary>
    private void WriteEmbeddedFonts(Dictionary<string, byte[]> fonts)
    {
        // A null or empty dictionary returns before `namespaceMap` and `writer` are replaced, so
        // the caller's writer state is left untouched.
        if (fonts == null || fonts.Count <= 0)
        {
            return;
        }
        // `namespaceMap` is a shared field, so every later writer call in this class sees this
        // namespace set until another part method reassigns it.
        namespaceMap = document.DocxNameSpace.ᜃ()[AS.b("", 13)];
        MemoryStream fhn;
        fhn = new MemoryStream();
        writer = CreateWriter(fhn);
        writer.ᜃ(AS.b("", 13), namespaceMap[AS.b("", 13)]);
        foreach (string key in fonts.Keys)
        {
            byte[] data;
            data = fonts[key];
            string partName;
            partName = AS.b("", 13) + key.Replace(AS.b("", 13), string.Empty) + AS.b("", 13);

            // The property entry is written for every key, even when the check below then skips
            // storing the bytes.
            WriteSanitizedProperty(fhn, key, AS.b("", 13), partName.Replace(AS.b("", 13), string.Empty));
            
            // When the lookup returns anything other than -1, the font bytes are not added again.
            if (archive.ᜆ(partName.Replace(AS.b("", 13), AS.b("", 13))) != -1)
            {
                continue;
            }

            archive.ᜁ(partName, new MemoryStream(data), false, FileAttributes.Archive);

        }
        // The writer calls finish the content before `fhn` is handed to the archive as its own
        // part.
        writer.ᜁ();
        writer.ᜅ();
        archive.ᜁ(AS.b("", 13), fhn, false, FileAttributes.Archive);
    }
    /// <summary>
    /// Emits one font element and optional child elements, each gated by `HasKey(n)`, all through
    /// the caller's current `writer` and `namespaceMap`.
    /// </summary>
    private void WriteFontProperties(FontTableEntry font)
    {
        writer.ᜃ(AS.b("", 12), namespaceMap[AS.b("", 12)]);
        writer.ᜁ(AS.b("", 12), namespaceMap[AS.b("", 12)], font.ᜅ());
        if (font.HasKey(1))
        {
            writer.ᜃ(AS.b("", 12), namespaceMap[AS.b("", 12)]);
            string text;
            text = font.ᜉ();
            // The text is cut at the first match of the separator, then embedded NULs become
            // semicolons; for example "A\0B" becomes "A;B".
            if (text.IndexOf(AS.b("", 12)) >= 0)
            {
                text = text.Substring(0, text.IndexOf(AS.b("", 12)));
            }
            text = text.Replace('\0', ';');
            writer.ᜁ(AS.b("", 12), namespaceMap[AS.b("", 12)], text);
            writer.ᜁ();
        }
        if (font.HasKey(2))
        {
            writer.ᜃ(AS.b("", 12), namespaceMap[AS.b("", 12)]);
            writer.ᜁ(AS.b("", 12), namespaceMap[AS.b("", 12)], ToHexString(font.ᜋ()));
            writer.ᜁ();
        }
        // This empty element is written only when `font.ᜀ()` is false.
        if (!font.ᜀ())
        {
            writer.ᜃ(AS.b("", 12), namespaceMap[AS.b("", 12)]);
            writer.ᜁ();
        }
        if (font.HasKey(3))
        {
            writer.ᜃ(AS.b("", 12), namespaceMap[AS.b("", 12)]);
            writer.ᜁ(AS.b("", 12), namespaceMap[AS.b("", 12)], IntToFormattedString(font.ᜇ()));
            writer.ᜁ();
        }
        if (font.HasKey(4))
        {
            writer.ᜃ(AS.b("", 12), namespaceMap[AS.b("", 12)]);
            writer.ᜁ(AS.b("", 12), namespaceMap[AS.b("", 12)], GetFontFamilyName(font.ᜃ()));
            writer.ᜁ();
        }
        if (font.HasKey(5))
        {
            writer.ᜃ(AS.b("", 12), namespaceMap[AS.b("", 12)]);
            writer.ᜁ(AS.b("", 12), namespaceMap[AS.b("", 12)], GetFontPitchName(font.ᜌ()));
            writer.ᜁ();
        }
        if (font.HasKey(6))
        {
            writer.ᜃ(AS.b("", 12), namespaceMap[AS.b("", 12)]);
            // The array from `font.ᜆ()` is written as six 4-byte groups, each in reversed byte
            // order. Bytes 01 02 03 04 give "04030201". The array needs at least 24 bytes, or the
            // indexing in `ToHexStringRange` throws.
            writer.ᜁ(AS.b("", 12), namespaceMap[AS.b("", 12)], ToHexStringRange(font.ᜆ(), 0, 4, true));
            writer.ᜁ(AS.b("", 12), namespaceMap[AS.b("", 12)], ToHexStringRange(font.ᜆ(), 4, 4, true));
            writer.ᜁ(AS.b("", 12), namespaceMap[AS.b("", 12)], ToHexStringRange(font.ᜆ(), 8, 4, true));
            writer.ᜁ(AS.b("", 12), namespaceMap[AS.b("", 12)], ToHexStringRange(font.ᜆ(), 12, 4, true));
            writer.ᜁ(AS.b("", 12), namespaceMap[AS.b("", 12)], ToHexStringRange(font.ᜆ(), 16, 4, true));
            writer.ᜁ(AS.b("", 12), namespaceMap[AS.b("", 12)], ToHexStringRange(font.ᜆ(), 20, 4, true));
            writer.ᜁ();
        }
        EmbeddedFontRecord[] embeddedFonts;
        // Only OpenType records are requested; a null result writes no font-part elements.
        embeddedFonts = font.ᜀ(EmbeddedFontFormat.OpenType);
        if (embeddedFonts != null)
        {
            WriteFontParts(embeddedFonts);
        }
        writer.ᜁ();
    }
    private string IntToInvariantString(int value)
    {
        return value.ToString(CultureInfo.InvariantCulture);
    }
    private string IntToFormattedString(int value)
    {
        return value.ToString(AS.b("", 10), CultureInfo.InvariantCulture);
    }
    private string ToHexString(byte[] data)
    {
        // A null array throws at `data.Length`.
        return ToHexStringRange(data, 0, data.Length, false);
    }
    /// <summary>
    /// With `reverse` set, reading starts at the last byte of the range and steps back. For offset
    /// 4 and count 4 it reads indexes 7, 6, 5, 4. The builder is presized to two characters per
    /// byte.
    /// </summary>
    private string ToHexStringRange(byte[] data, int offset, int count, bool reverse)
    {
        StringBuilder builder;
        builder = new StringBuilder(count * 2);
        int step;
        step = reverse ? -1 : 1;
        if (reverse)
        {
            offset += count - 1;
        }
        for (int i = 0; i < count; i++)
        {
            builder.Append(ByteToHexChars(data[offset]));
            offset += step;
        }
        return builder.ToString();
    }
    private char[] ByteToHexChars(byte value)
    {
        char[] chars;
        chars = new char[2];
        // The high nibble comes first; 0xA7 looks up `HexDigits[10]`, then `HexDigits[7]`.
        chars[0] = HexDigits[value >> 4 & 15];
        chars[1] = HexDigits[value & 15];
        return chars;
    }
    private string GetFontFamilyName(FontFamily family)
    {
        // Unlisted enum values fall to the default return instead of throwing.
        switch (family)
        {
            case FontFamily.Roman:
                return AS.b("", 3);
            case FontFamily.Swiss:
                return AS.b("", 3);
            case FontFamily.Decorative:
                return AS.b("", 3);
            case FontFamily.Modern:
                return AS.b("", 3);
            case FontFamily.Script:
                return AS.b("", 3);
            default:
                return AS.b("", 3);
        }
    }
    private string GetFontPitchName(FontPitch pitch)
    {
        // Values other than `Fixed` and `Variable` take the default branch rather than throwing.
        switch (pitch)
        {
            case FontPitch.Fixed:
                return AS.b("", 9);
            case FontPitch.Variable:
                return AS.b("", 9);
            default:
                return AS.b("", 9);
        }
    }
    private void WriteFontParts(EmbeddedFontRecord[] fonts)
    {
        foreach (EmbeddedFontRecord font in fonts)
        {
            // Null slots in the array are skipped without consuming a counter value.
            if (font == null)
            {
                continue;
            }
            string value;
            value = AS.b("", 13);
            int num;
            // This is a post-increment: `num` gets the old value. When `fontCounter` is 0, `num`
            // is 0 and the counter becomes 1.
            fontCounter = (num = fontCounter) + 1;
            string text;
            text = value + IntToInvariantString(num) + AS.b("", 13);

            WriteFontPart(font, text);
        }
    }
    private void WriteFontPart(EmbeddedFontRecord font, string name)
    {
        // `ToArray` copies the bytes out before the `using` block disposes the stream.
        using (MemoryStream memoryStream = new MemoryStream())
        {
            string partName;
            partName = NextPartName();
            string fontKey;
            // `FontKeyHelper.ᜀ` fills `memoryStream` and returns the key string, which is written
            // as the element's last attribute.
            fontKey = FontKeyHelper.ᜀ(font, memoryStream);
            Binaries().Add(partName, memoryStream.ToArray());
            writer.ᜂ(AS.b("", 10), GetFontStyleName(font.ᜇ()), namespaceMap[AS.b("", 10)]);
            writer.ᜀ(AS.b("", 10), AS.b("", 10), namespaceMap[AS.b("", 10)], partName);
            // This extra attribute is added only when `font.ᜆ()` is true.
            if (font.ᜆ())
            {
                writer.ᜀ(AS.b("", 10), AS.b("", 10), namespaceMap[AS.b("", 10)], AS.b("", 10));
            }
            writer.ᜀ(AS.b("", 10), AS.b("", 10), namespaceMap[AS.b("", 10)], fontKey);
            writer.ᜁ();
            // `fontWritten` is set only after an element has been fully closed.
            fontWritten = true;
        }
    }
    private void ResetPartCounter()
    {
        // After this reset, the next `NextPartName` call formats 1.
        depth = 0;
    }
    private string NextPartName()
    {
        string format;
        format = AS.b("", 14);
        int num;
        // This is a pre-increment, so names count from 1 after a reset, and each call yields a new
        // number.
        depth = num = depth + 1;
        return string.Format(format, num);
    }
    private string GetFontStyleName(EmbeddedFontStyle style)
    {
        switch (style)
        {
            case EmbeddedFontStyle.Regular:
                return AS.b("", 16);
            case EmbeddedFontStyle.Bold:
                return AS.b("", 16);
            case EmbeddedFontStyle.Italic:
                return AS.b("", 16);
            case EmbeddedFontStyle.BoldItalic:
                return AS.b("", 16);
            default:
                // Unlike the family and pitch mappers, an unlisted style throws
                // `ArgumentException`.
                throw new ArgumentException(AS.b("", 16));
        }
    }
    private void WriteDocumentPart()
    {
        namespaceMap = document.DocxNameSpace.ᜃ()[AS.b("", 12)];
        MemoryStream stream;
        // The initial capacity of 5000 only presizes the buffer; the stream grows as needed.
        stream = new MemoryStream(5000);
        writer = CreateWriter(stream);
        // The root element is opened here, followed by fifteen attribute writes that take a null
        // value.
        writer.ᜂ(AS.b("", 12), AS.b("", 12), namespaceMap[AS.b("", 12)]);
        writer.ᜀ(AS.b("", 12), AS.b("", 12), (string)null, namespaceMap[AS.b("", 12)]);
        writer.ᜀ(AS.b("", 12), AS.b("", 12), (string)null, namespaceMap[AS.b("", 12)]);
        writer.ᜀ(AS.b("", 12), AS.b("", 12), (string)null, namespaceMap[AS.b("", 12)]);
        writer.ᜀ(AS.b("", 12), AS.b("", 12), (string)null, namespaceMap[AS.b("", 12)]);
        writer.ᜀ(AS.b("", 12), AS.b("", 12), (string)null, namespaceMap[AS.b("", 12)]);
        writer.ᜀ(AS.b("", 12), AS.b("", 12), (string)null, namespaceMap[AS.b("", 12)]);
        writer.ᜀ(AS.b("", 12), AS.b("", 12), (string)null, namespaceMap[AS.b("", 12)]);
        writer.ᜀ(AS.b("", 12), AS.b("", 12), (string)null, namespaceMap[AS.b("", 12)]);
        writer.ᜀ(AS.b("", 12), AS.b("", 12), (string)null, namespaceMap[AS.b("", 12)]);
        writer.ᜀ(AS.b("", 12), AS.b("", 12), (string)null, namespaceMap[AS.b("", 12)]);
        writer.ᜀ(AS.b("", 12), AS.b("", 12), (string)null, namespaceMap[AS.b("", 12)]);
        writer.ᜀ(AS.b("", 12), AS.b("", 12), (string)null, namespaceMap[AS.b("", 12)]);
        writer.ᜀ(AS.b("", 12), AS.b("", 12), (string)null, namespaceMap[AS.b("", 12)]);
        writer.ᜀ(AS.b("", 12), AS.b("", 12), (string)null, namespaceMap[AS.b("", 12)]);
        writer.ᜀ(AS.b("", 12), AS.b("", 12), (string)null, namespaceMap[AS.b("", 12)]);
        // One extra attribute is written only when `document.ᝑ()` returns 15.
        if (document.ᝑ() == 15)
        {
            writer.ᜀ(AS.b("", 12), AS.b("", 12), (string)null, namespaceMap[AS.b("", 12)]);
        }
        string namespaceUri;
        // The same check picks which namespace the final attribute uses.
        if (document.ᝑ() == 15)
        {
            namespaceUri = AS.b("", 12);
        }
        else
        {
            namespaceUri = AS.b("", 12);
        }
        writer.ᜀ(AS.b("", 12), AS.b("", 12), (string)null, namespaceUri);
        // The background is written before the sections. The root is then closed and the writer
        // finished before the stream is added to the archive.
        WriteBackground(document.Background);
        WriteSections();
        writer.ᜁ();
        writer.ᜅ();
        archive.ᜁ(AS.b("", 12), stream, false, FileAttributes.Archive);
    }
    private void WriteRelationshipsPart()
    {
        namespaceMap = document.DocxNameSpace.ᜃ()[AS.b("", 11)];
        MemoryStream stream;
        stream = new MemoryStream();
        writer = CreateWriter(stream);
        writer.ᜃ(AS.b("", 11), namespaceMap[AS.b("", 11)]);
        // Exactly one entry is written, and its id comes from `NextIdName`.
        WriteSanitizedProperty(stream, NextIdName(), AS.b("", 11), AS.b("", 11));
        writer.ᜁ();
        writer.ᜅ();
        archive.ᜁ(AS.b("", 11), stream, false, FileAttributes.Archive);
    }
    private void WriteVbaProject()
    {
        // `document.VbaProject` is passed straight to the archive as the part content.
        archive.ᜁ(AS.b("", 0), document.VbaProject, false, FileAttributes.Archive);
    }
}
