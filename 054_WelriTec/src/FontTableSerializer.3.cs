/*
 * Reads and writes a font table and an embedded-font directory at positions kept in a CacheHeader.
 * Reading seeks the first stream to offsets taken from the header. It reads a count and that many
 * font records into the collection, then reads directory entries that point to font images in the
 * second stream. Writing stores each section's start position and byte length back into the
 * header, appends directory entries to the first stream and appends raw images to the second.
 * Embedded fonts are attached to fonts by their index in the collection, so the font records are
 * handled before the directory.
 */
using System;
using System.Text;
using System.IO;

/// <summary>
/// Reads and writes the font table and the embedded fonts of the file.
/// </summary>
internal class FontTableSerializer
{
	private const string DefaultFontName = "Times New Roman";

    static readonly Encoding unicodeEncoding = Encoding.Unicode;
    /// <summary>
    /// These zero-filled arrays stand in for a font's 10-byte panose and 24-byte signature when the
    /// font has none, which keeps every record's fixed part the same size.
    /// </summary>
    static readonly byte[] emptyPanose = new byte[10];
    static readonly byte[] emptySignature = new byte[24];
    
    private FontTableSerializer()
    { }
    
    internal static void ReadFontTable(FontInfoCollection collection, CacheHeader fib, BinaryReader ignorableStream, BinaryReader tableStream)
    {
        // The position comes from the header, while the value passed to ReadFonts only decides
        // whether anything is read: zero means there is no table.
        ignorableStream.BaseStream.Position = fib.ora();
        ReadFonts(collection, ignorableStream, fib.oqv());

		ignorableStream.BaseStream.Position = fib.otm();
		ReadEmbeddedFonts(collection, ignorableStream, fib.ony(), tableStream);
	}

    /// <summary>
    /// A zero value skips reading; otherwise a 32-bit count is followed by that many font records,
    /// each added to the collection in order.
    /// </summary>
    private static void ReadFonts(FontInfoCollection collection, BinaryReader br, int injected)
    {
        int count = 0;
        int index = 0;

        if (injected == 0)
            return;

		count = br.ReadInt32();

        for (; index < count; index++)
            collection.ila(ReadFontInfo(br));
    }

    private static void ReadEmbeddedFonts(FontInfoCollection collection, BinaryReader br, int injected, BinaryReader embedded)
    {
        int count = 0;
        int index = 0;

        if (injected == 0)
            return;

        // The directory header skips a 16-bit field, reads the entry count, then skips a 32-bit
        // field and a 16-bit field; WriteEmbeddedFonts emits 0, count, 64 and 26 in the same
        // layout.
        br.ReadInt16();
		count = br.ReadInt16();
        br.ReadInt32();
        br.ReadInt16();

        for (; index < count; index++)
        {
            int position = br.ReadInt32();
            int length = br.ReadInt16();
            WelriTec.Documents.EmbeddedFontStyle style = (WelriTec.Documents.EmbeddedFontStyle)(br.ReadInt16() & 0x0003);
            bool obfuscated = br.ReadUInt32() != uint.MaxValue;

            embedded.BaseStream.Position = position;

            // The image's first four bytes give its total size; the position is then reset so
            // those size bytes are part of the bytes read.
            int size = embedded.ReadInt32();

			embedded.BaseStream.Position = position;

            long available = embedded.BaseStream.Length - position;

            // The size is clamped to the bytes left, e.g. an image at position 1000 in a 1500-byte
            // stream that claims 800 bytes reads only 500.
            if (size > available)
                size = (int)available;

            // length here holds the font index from the entry, and ila uses it to look up the font
            // that owns the image.
            collection.ila(length).AddEmbeddedFont(embedded.ReadBytes(size), WelriTec.Documents.EmbeddedFontFormat.EmbeddedOpenType, style, obfuscated);
        }
    }
    
    internal static void WriteFontTable(FontInfoCollection collection, CacheHeader fib, BinaryWriter ignorableStream, BinaryWriter tableStream)
    {
        // The start position and the byte count returned by WriteFonts go into the header; the
        // embedded-font section starts straight after.
        fib.ora((int)ignorableStream.BaseStream.Position);
        fib.orb(WriteFonts(collection, ignorableStream));

        fib.otz((int)ignorableStream.BaseStream.Position);
        fib.oua(WriteEmbeddedFonts(collection, ignorableStream, tableStream));
    }

    /// <summary>
    /// Writes the font count as a 32-bit value, then each font record, and returns the bytes
    /// written from the starting position.
    /// </summary>
    private static int WriteFonts(FontInfoCollection collection, BinaryWriter bw)
    {
        int offset = (int)bw.BaseStream.Position;

        bw.Write(collection.iky());

        foreach (FontInfo item in collection)            
            WriteFontInfo(item, bw);
        
        return (int)bw.BaseStream.Position - offset;
    }

    private static int WriteEmbeddedFonts(FontInfoCollection collection, BinaryWriter ignorableStream, BinaryWriter tableStream)
    {
        int offset = (int)ignorableStream.BaseStream.Position;
        
        ignorableStream.Write((short)0);
        // This count must equal the entries written below; CountEmbeddedFonts skips null entries
        // exactly as the loop does.
        ignorableStream.Write((short)CountEmbeddedFonts(collection));
        ignorableStream.Write(64);
        ignorableStream.Write((short)26);

        int treatedCount = 0;
        int index = 0;
        
        while (index < collection.iky())
        {
            // The font's index in the collection is written as the family index, so reading it
            // back through ila returns the same font.
            EmbeddedFont[] runs1 = collection.ila(index).GetEmbeddedFonts(WelriTec.Documents.EmbeddedFontFormat.EmbeddedOpenType);

            if (runs1 != null)
            {
                int run = 0;

                while (run < runs1.Length)
                {
                    if (runs1[run] != null)
                    {
                        WriteEmbeddedFont(runs1[run], index, treatedCount, ignorableStream, tableStream);

                        treatedCount++;
                    }

                    run++;
                }
            }

            index++;
        }

        return (int)ignorableStream.BaseStream.Position - offset;
    }

    private static void WriteEmbeddedFont(EmbeddedFont run, int fontIndex, int fileOffsetIndex, BinaryWriter ignorableStream, BinaryWriter tableStream)
    {
        // Image Position
        ignorableStream.Write((int)tableStream.BaseStream.Position);
        // Family Name Index
        ignorableStream.Write((short)fontIndex);
        // Embedded Style
        ignorableStream.Write((short)run.ryi());
        // Compressed File Offset
        ignorableStream.Write(run.ryj() ? (uint)fileOffsetIndex : uint.MaxValue);
        // Embedded File Image
        tableStream.Write(run.ryg());
    }
    
    /// <summary>
    /// Counts the non-null embedded-font entries across every font in the collection.
    /// </summary>
    private static int CountEmbeddedFonts(FontInfoCollection collection)
    {
        int result = 0;
        
        foreach (FontInfo item in collection)
        {
            EmbeddedFont[] runs = item.GetEmbeddedFonts(WelriTec.Documents.EmbeddedFontFormat.EmbeddedOpenType);

            if (runs != null)
            {
                foreach (var run in runs)
                {
                    if (run != null)
                    {
                        result++;
                    }
                }
            }
        }

        return result;
    }
    
    /// <summary>
    /// Record layout: a length byte counting the bytes after itself, a flags byte, a 16-bit
    /// FontIndex, a charset byte, one skipped byte, a 10-byte panose, a 24-byte signature, then the
    /// names.
    /// </summary>
    private static FontInfo ReadFontInfo(BinaryReader reader)
    {
        FontInfo result = new FontInfo();
        int offset = (int)reader.BaseStream.Position;

        int length = reader.ReadByte();
        int codePageFlags = reader.ReadByte();

        // Bits 0 and 1 give the pitch, bit 2 TrueType and bits 4 to 6 the family; e.g. 0x26 gives
        // pitch 2, TrueType and family 2.
        result.Pitch = (WelriTec.Documents.FontPitch)(codePageFlags & 0x03);
        result.TrueType = (codePageFlags & 0x04) != 0;
        result.Family = (WelriTec.Documents.FontFamily)((codePageFlags & 0x70) >> 4);
        result.FontIndex = reader.ReadInt16();
        result.Charset = reader.ReadByte();
        reader.ReadByte();
        result.Panose = new byte[10];
        reader.Read(result.Panose, 0, result.Panose.Length);
        result.Signature = new byte[24];
        reader.Read(result.Signature, 0, result.Signature.Length);

        // The fixed part just read is 40 bytes.
        int readed = (int)reader.BaseStream.Position - offset;
        string names = string.Empty;

        // The names take length + 1 - 40 bytes; e.g. length 73 gives 34 bytes, which
        // ReadFontString turns into 16 characters after dropping the terminator.
        if (length > 41)
        {
            int namesLength = length - readed + 1;

            names = ReadFontString(reader, namesLength);
        }

        // A null character inside the names separates the primary name from the alternative name;
        // an empty primary name falls back to the alternative or to a default string.
        int index = names.IndexOf('\0');

        if (index >= 0)
        {
            string name = names.Substring(0, index);
            string alternativeName = names.Substring(index + 1);

            if (string.IsNullOrEmpty(name))
                name = !string.IsNullOrEmpty(alternativeName) ? alternativeName : Spire.CompoundFile.Doc.ClipboardData.b("", 11);

            result.SetAltNames(name);
            result.AltName = alternativeName;
        }
        else
        {
            if (string.IsNullOrEmpty(names))
                names = Spire.CompoundFile.Doc.ClipboardData.b("", 11);

            result.SetAltNames(names);
        }

		return result;
	}
    
    /// <summary>
    /// Reads a Unicode string of the given byte length and drops its terminating null character.
    /// </summary>
    internal static string ReadFontString(BinaryReader reader, int length)
    {
        // For any nonzero length, the last two bytes (one UTF-16 character) are left out of the
        // decoded text.
        if (length == 0)
			return string.Empty;

		return Encoding.Unicode.GetString(reader.ReadBytes(length), 0, length - 2);
    }

    /// <summary>
    /// The buffer is one character longer than the string and its last two bytes stay zero, so a
    /// UTF-16 null terminator is written too; e.g. "Arial" writes and returns 12 bytes.
    /// </summary>
    internal static int WriteUnicodeString(string value, BinaryWriter bw)
    {
        byte[] content = new byte[GetUnicodeByteCount(value)];

        Encoding.Unicode.GetBytes(value, 0, value.Length, content, 0);

        bw.Write(content);

        return content.Length;
    }

    /// <summary>
    /// The 32-bit prefix is the byte count including the terminator.
    /// </summary>
    internal static void WritePrefixedString(string value, BinaryWriter bw)
    {
        bw.Write(GetUnicodeByteCount(value));
        WriteUnicodeString(value, bw);
    }
    
    internal static int GetUnicodeByteCount(string value)
    {
        return GetCharCount(value) * 2;
    }
    
    internal static int GetCharCount(string value)
    {
        return value.Length + 1;
    }

    /// <summary>
    /// Writes a placeholder length byte and then the fields in the order ReadFontInfo expects. It
    /// then seeks back to fill in the number of bytes written after that length byte, and returns
    /// to the end.
    /// </summary>
    private static void WriteFontInfo(FontInfo font, BinaryWriter bw)
    {
        int offset = (int)bw.BaseStream.Position;

        bw.Write((byte)0);
				
        int codePageFlags = 0;

        codePageFlags |= (int)font.Pitch;
        codePageFlags |= font.TrueType ? 0x04 : 0;
        codePageFlags |= ((int) font.Family)<<4;

        bw.Write((byte)codePageFlags);
        bw.Write((short)font.FontIndex);
        bw.Write((byte)font.Charset);

        // The offset is the primary name's character count plus its terminator, e.g. 6 for
        // "Arial", or zero with no alternative name; it fills the byte ReadFontInfo skips.
        int altNameOffset = !string.IsNullOrEmpty(font.AltName) ? font.FontName.Length + 1 : 0;

        bw.Write((byte)altNameOffset);
        bw.Write(font.Panose != null ? font.Panose : emptyPanose); // 10-byte panose
        bw.Write(font.Signature != null ? font.Signature : emptySignature); // 24-byte signature

        // Each name ends with a null terminator, which gives ReadFontInfo the separator it splits
        // on.
        WriteUnicodeString(font.FontName, bw);

        if (! string.IsNullOrEmpty(font.AltName))
        {
            WriteUnicodeString(font.AltName, bw);
        }

        int current = (int)bw.BaseStream.Position;
        int fontlength = current - offset - 1;

        bw.BaseStream.Seek(offset, SeekOrigin.Begin);
        bw.Write((byte)fontlength);
        bw.BaseStream.Seek(current, SeekOrigin.Begin);
    }
}
