/*
 * Reads and writes a document's font table and its embedded font list in the binary document
 * format. Both regions of the table stream are located through offset and size pairs held in
 * fib.ᝃ, with font entries handled before embedded fonts. Each embedded font record in the table
 * stream points at a blob in a separate data stream. Reading must keep this order, because each
 * embedded record is checked against the entries already added to the document. Writing records
 * each region's start position and measures its byte size afterwards.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Collections;
using WelriTec.Documents;
using System.Drawing;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Collections;
using WelriTec.Documents.Converters.BinaryDoc.fib;
using WelriTec.Documents.Converters.BinaryDoc.evnelin;
using WelriTec.Documents.Converters.BinaryDoc.idk;
using WelriTec.Documents.Converters.BinaryDoc.itm;
using WelriTec.Documents.Converters.BinaryDoc.fsp;
using WelriTec.Documents.Converters.BinaryDoc.ole;
using WelriTec.Documents.Converters.BinaryDoc.dop;
using WelriTec.Documents.Converters.BinaryDoc.plf;
using WelriTec.Documents.Converters.BinaryDoc.msd;
using WelriTec.Documents.Converters.BinaryDoc.ord;

internal class FontTableSerializer
{
    private const string DefaultFontName = "Times New Roman";

    private FontTableSerializer()
    {
    }

    /// <summary>
    /// Seeks to each stored offset before reading. The sizes only decide whether a region is
    /// present, since each reader stops at its own record count.
    /// </summary>
    internal static void ReadFontTable(DocumentInfo document, sprᷪ fib, BinaryReader tableReader, BinaryReader dataReader)
    {
        tableReader.BaseStream.Position = (long)fib.ᝃ.ᜏ.ldp;
        ReadFontEntries(document, tableReader, fib.ᝃ.ᜏ.ᜁ);

        tableReader.BaseStream.Position = (long)fib.ᝃ.fsw.ldp;
        ReadEmbeddedFonts(document, tableReader, fib.ᝃ.fsw.ᜁ, dataReader);
    }

    /// <summary>
    /// A zero size means no table. Otherwise a 32-bit count is followed by that many
    /// variable-length entries, each passed to document.ᜀ in file order.
    /// </summary>
    private static void ReadFontEntries(DocumentInfo document, BinaryReader reader, int size)
    {
        if (size != 0)
        {
            int count = reader.ReadInt32();
            int i = 0;
            while (i < count)
            {
                document.ᜀ(ReadFontEntry(reader));
                i++;
            }
        }
    }

    private static void ReadEmbeddedFonts(DocumentInfo document, BinaryReader reader, int size, BinaryReader dataReader)
    {
        // The header mirrors WriteEmbeddedFonts: only the 16-bit record count is kept, and the
        // other fields are skipped.
        if (size != 0)
        {
            reader.ReadInt16();
            int count = (int)reader.ReadInt16();
            reader.ReadInt32();
            reader.ReadInt16();
            int i = 0;
            while (i < count)
            {
                // Each record is 12 bytes: data offset, font index, style, and a 32-bit value
                // where uint.MaxValue clears isIndexed and any other value sets it.
                int offset = reader.ReadInt32();
                short fontIndex = reader.ReadInt16();
                // Only the low two bits are kept, so a stored 6 yields style 2.
                EmbeddedFontStyle style = (EmbeddedFontStyle)(reader.ReadInt16() & 3);
                bool isIndexed = reader.ReadUInt32() != uint.MaxValue;
                long dataLength = dataReader.BaseStream.Length;
                // The offset must leave room for the 4-byte length field. In a 100-byte data
                // stream, offset 96 passes and 97 throws.
                if (offset < 0 || (long)offset + 4L > dataLength)
                {
                    throw new DocFormatException("Invalid embedded font offset.");
                }
                // The index must name an entry already read, which is why entries are read first.
                if (fontIndex < 0 || (int)fontIndex >= document.ᜃ())
                {
                    throw new DocFormatException("Invalid embedded font index.");
                }
                dataReader.BaseStream.Position = (long)offset;
                int length = dataReader.ReadInt32();
                // Checked against the bytes remaining from offset. For example, offset 60 in a
                // 100-byte stream allows a length of up to 40.
                if (length < 0 || (long)length > dataLength - (long)offset)
                {
                    throw new DocFormatException("Invalid embedded font length.");
                }
                // Rewinds to offset, so the bytes passed on begin with the length field itself and
                // the length covers that whole run.
                dataReader.BaseStream.Position = (long)offset;
                document.ᜁ((int)fontIndex).ᜀ(dataReader.ReadBytes(length), EmbeddedFontFormat.EmbeddedOpenType, style, isIndexed);
                i++;
            }
        }
    }

    internal static void WriteFontTable(DocumentInfo document, sprᷪ fib, BinaryWriter tableWriter, BinaryWriter dataWriter)
    {
        fib.ᝃ.ᜏ.ldp = (int)tableWriter.BaseStream.Position;
        fib.ᝃ.ᜏ.ᜁ = WriteFontEntries(document, tableWriter);

        fib.ᝃ.fsw.ldp = (int)tableWriter.BaseStream.Position;
        fib.ᝃ.fsw.ᜁ = WriteEmbeddedFonts(document, tableWriter, dataWriter);
    }

    /// <summary>
    /// The 32-bit count ᜃ() must match the number of entries enumerated, or ReadFontEntries
    /// misreads. Returns the bytes written.
    /// </summary>
    private static int WriteFontEntries(DocumentInfo document, BinaryWriter writer)
    {
        int position = (int)writer.BaseStream.Position;
        writer.Write(document.ᜃ());
        IEnumerator enumerator = document.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                FontTableEntry entry = (FontTableEntry)enumerator.Current;
                WriteFontEntry(entry, writer);
            }
        }
        finally
        {
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
        return (int)writer.BaseStream.Position - position;
    }

    private static int WriteEmbeddedFonts(DocumentInfo document, BinaryWriter tableWriter, BinaryWriter dataWriter)
    {
        int position = (int)tableWriter.BaseStream.Position;
        // Writes 0, the count, 64 and 26. The reader keeps only the count.
        tableWriter.Write((short)0);
        // The count is truncated to 16 bits. It matches the records emitted below because
        // CountEmbeddedFonts skips the same null slots.
        tableWriter.Write((short)CountEmbeddedFonts(document));
        tableWriter.Write(64);
        tableWriter.Write((short)26);
        // Runs across all fonts and counts only non-null records. Font 0 holding [a, null, b] and
        // font 1 holding [c] give (0, 0), (0, 1), (1, 2).
        int embeddedIndex = 0;
        int fontIndex = 0;
        // The written font index is the value the reader checks against ᜃ() and passes to
        // document.ᜁ.
        while (fontIndex < document.ᜃ())
        {
            EmbeddedFontRecord[] fonts = document.ᜁ(fontIndex).ᜀ(EmbeddedFontFormat.EmbeddedOpenType);
            if (fonts != null)
            {
                int j = 0;
                while (j < fonts.Length)
                {
                    EmbeddedFontRecord font = fonts[j];
                    if (font != null)
                    {
                        WriteEmbeddedFont(font, fontIndex, embeddedIndex, tableWriter, dataWriter);
                        embeddedIndex++;
                    }
                    j++;
                }
            }
            fontIndex++;
        }
        return (int)tableWriter.BaseStream.Position - position;
    }

    private static void WriteEmbeddedFont(EmbeddedFontRecord font, int fontIndex, int embeddedIndex, BinaryWriter tableWriter, BinaryWriter dataWriter)
    {
        // The offset is the data position before the blob is written, so blobs are laid out back
        // to back in call order.
        tableWriter.Write((int)dataWriter.BaseStream.Position);
        tableWriter.Write((short)fontIndex);
        tableWriter.Write((short)(int)font.ᜇ());
        // -1 reads back as uint.MaxValue, which clears isIndexed.
        tableWriter.Write((!font.ᜆ()) ? (-1) : embeddedIndex);
        // Written as-is. Since the reader takes the first four bytes as the blob length, ᜂ() must
        // already start with it.
        dataWriter.Write(font.ᜂ());
    }

    /// <summary>
    /// Same null filter as WriteEmbeddedFonts; a null array contributes zero.
    /// </summary>
    private static int CountEmbeddedFonts(DocumentInfo document)
    {
        int count = 0;
        IEnumerator enumerator = document.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                EmbeddedFontRecord[] fonts = ((FontTableEntry)enumerator.Current).ᜀ(EmbeddedFontFormat.EmbeddedOpenType);
                if (fonts != null)
                {
                    int j = 0;
                    while (j < fonts.Length)
                    {
                        if (fonts[j] != null)
                        {
                            count++;
                        }
                        j++;
                    }
                }
            }
        }
        finally
        {
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
        return count;
    }

    private static FontTableEntry ReadFontEntry(BinaryReader reader)
    {
        FontTableEntry entry = new FontTableEntry();
        long position = reader.BaseStream.Position;
        // Counts the entry's bytes after this one, as WriteFontEntry back-patches it.
        int length = (int)reader.ReadByte();
        // Bits 0-1 are the pitch, bit 2 is a flag and bits 4-6 are the family. For example, 0x25
        // gives pitch 1, the flag set and family 2.
        int flags = (int)reader.ReadByte();
        entry.ᜀ((FontPitch)(flags & 3));
        entry.ᜀ((flags & 4) != 0);
        entry.ᜀ((WelriTec.Documents.FontFamily)((flags & 112) >> 4));
        entry.ᜀ((int)reader.ReadInt16());
        entry.ᜂ((int)reader.ReadByte());
        // Skips the alternate-name offset byte; the split is found from the null separator
        // instead.
        reader.ReadByte();
        entry.ᜀ(new byte[10]);
        reader.Read(entry.ᜋ(), 0, entry.ᜋ().Length);
        entry.ᜁ(new byte[24]);
        reader.Read(entry.ᜆ(), 0, entry.ᜆ().Length);
        // A full header is 40 bytes: 1+1+2+1+1+10+24.
        int headerSize = (int)reader.BaseStream.Position - (int)position;
        string name;
        if (length > 41)
        {
            // With a 40-byte header, charCount is length - 39, so length 73 gives 34. A length of
            // 41 or less yields an empty name.
            int charCount = length - headerSize + 1;
            name = StringCodec.ReadUnicodeChars(reader, charCount);
        }
        else
        {
            name = "";
        }
        // The first null splits the primary name from the alternate. Everything after it,
        // including any later nulls, becomes the alternate.
        int separator = name.IndexOf('\0');
        if (separator >= 0)
        {
            string primaryName = name.Substring(0, separator);
            string altName = name.Substring(separator + 1);
            primaryName = primaryName.Replace("\0", string.Empty);
            // An empty primary part falls back to the alternate, so a name beginning with the
            // separator gets the alternate as both names.
            if (string.IsNullOrEmpty(primaryName))
            {
                primaryName = string.IsNullOrEmpty(altName) ? "" : altName;
            }
            entry.ᜁ(primaryName);
            entry.ᜀ(altName);
        }
        else
        {
            if (string.IsNullOrEmpty(name))
            {
                name = "";
            }
            entry.ᜁ(name);
        }
        return entry;
    }

    private static void WriteFontEntry(FontTableEntry entry, BinaryWriter writer)
    {
        // Writes a placeholder length byte, then patches it once the entry's size is known.
        int position = (int)writer.BaseStream.Position;
        writer.Write((byte)0);
        int flags = 0;
        flags |= (int)entry.ᜌ();
        flags |= (entry.ᜀ() ? 4 : 0);
        flags |= (int)entry.ᜃ() << 4;
        writer.Write((byte)flags);
        writer.Write((short)entry.ᜁ());
        writer.Write((byte)entry.ᜇ());
        // The primary name's length plus one, or 0 when there is no alternate; the value is
        // truncated to a byte.
        int altNameOffset = 0;
        if (!string.IsNullOrEmpty(entry.ᜉ()))
        {
            altNameOffset = entry.ᜅ().Length + 1;
        }
        writer.Write((byte)altNameOffset);
        // Zero-filled arrays keep the header at 40 bytes when the entry has none.
        writer.Write((entry.ᜋ() != null) ? entry.ᜋ() : EmptyPanose);
        writer.Write((entry.ᜆ() != null) ? entry.ᜆ() : EmptySignature);
        StringCodec.WriteUnicodeBytes(entry.ᜅ(), writer);
        if (!string.IsNullOrEmpty(entry.ᜉ()))
        {
            StringCodec.WriteUnicodeBytes(entry.ᜉ(), writer);
        }
        int endPosition = (int)writer.BaseStream.Position;
        // Excludes the length byte. The byte cast keeps only the low 8 bits, so 300 would be
        // stored as 44.
        int count = endPosition - position - 1;
        // Returns to endPosition afterwards so that the next entry is appended.
        writer.BaseStream.Seek((long)position, SeekOrigin.Begin);
        writer.Write((byte)count);
        writer.BaseStream.Seek((long)endPosition, SeekOrigin.Begin);
    }

    private static readonly byte[] EmptyPanose = new byte[10];

    private static readonly byte[] EmptySignature = new byte[24];
}
