/*
 * Converts between the binary font table and the document's FontInformation entries, plus a table
 * of EmbeddedOpenType fonts whose raw bytes live in a second stream. Reading seeks to the Fib
 * offsets, adds one FontInformation per entry, then attaches embedded data to those entries by
 * index, so the font table must be read first. Writing appends both tables at the main writer's
 * position, stores each offset and length back into the Fib, and copies font bytes into the second
 * writer.
 */
using System;
using System.IO;
using WelriTec.Documents;

/// <summary>
/// Represents font table
/// </summary>
internal class FontTableSerializer
{
    #region Variables
    private const string DefaultFontName = "Times New Roman";
    /// <summary>
    /// All-zero buffers of the Panose (10) and signature (24) sizes, written in place of missing
    /// values so every entry keeps its fixed layout.
    /// </summary>
    private static readonly byte[] DefaultPanose;
    private static readonly byte[] DefaultSignature;
    #endregion

    #region Constructors
    private FontTableSerializer()
    {
    }

    static FontTableSerializer()
    {
        DefaultPanose = new byte[10];
        DefaultSignature = new byte[24];
    }
    #endregion

    #region Methods
    internal static void ReadFontTables(DocumentContext A_0, Fib A_1, BinaryReader A_2, BinaryReader A_3)
    {
        A_2.BaseStream.Position = A_1.FcLcb.FontTable.Offset;
        ReadFontTable(A_0, A_2, A_1.FcLcb.FontTable.Length);

        A_2.BaseStream.Position = A_1.FcLcb.EmbeddedFonts.Offset;
        ReadEmbeddedFontTable(A_0, A_2, A_1.FcLcb.EmbeddedFonts.Length, A_3);
    }

    private static void ReadFontTable(DocumentContext A_0, BinaryReader A_1, int A_2)
    {
        if (A_2 != 0)
        {
            var counts = A_1.ReadInt32();
            for (int i = 0; i < counts; i++)
            {
                A_0.AddFontInfo(ReadFontInfo(A_1));
            }
        }
    }

    private static void ReadEmbeddedFontTable(DocumentContext A_0, BinaryReader A_1, int A_2, BinaryReader A_3)
    {
        if (A_2 != 0)
        {
            // The ten-byte header is skipped except for its 16-bit font count; the writer fills
            // the other fields with 0, 64 and 26.
            A_1.ReadInt16();
            int fontCount = A_1.ReadInt16();
            A_1.ReadInt32();
            A_1.ReadInt16();

            for (int i = 0; i < fontCount; i++)
            {
                int position = A_1.ReadInt32();
                int id = A_1.ReadInt16();

                // Each record is 12 bytes: stream offset, font table index, a style of which the
                // low two bits are kept, and a 32-bit value where 0xFFFFFFFF marks a font written
                // without the subsetted flag.
                EmbeddedFontStyle style = (EmbeddedFontStyle)(A_1.ReadInt16() & 0x0003);
                bool lf = A_1.ReadUInt32() != 0xFFFFFFFF;

                // Four bytes at the recorded offset are peeked as a length and the stream is
                // rewound, so the bytes read start at the offset itself and include that length
                // field.
                A_3.BaseStream.Position = position;
                int lc = A_3.ReadInt32();
                A_3.BaseStream.Position = position;

                long available = A_3.BaseStream.Length - A_3.BaseStream.Position;
                // A length past the end of the stream is clamped to what remains; for example,
                // offset 100 in a 150-byte stream with a stored length of 80 reads 50 bytes.
                if (lc > available)
                {
                    lc = (int)Math.Max(0L, available);
                }

                A_0.GetFontInfo(id).AddFont(A_3.ReadBytes(lc),
                    EmbeddedFontFormat.EmbeddedOpenType,
                    style, lf);
            }
        }
    }

    internal static void WriteFontTables(DocumentContext A_0, Fib A_1, BinaryWriter A_2, BinaryWriter A_3)
    {
        // Each offset is taken before its table is written and each length is how far the writer
        // advanced, so the embedded table directly follows the font table.
        A_1.FcLcb.FontTable.Offset = (int)A_2.BaseStream.Position;
        A_1.FcLcb.FontTable.Length = WriteFontTable(A_0, A_2);

        A_1.FcLcb.EmbeddedFonts.Offset = (int)A_2.BaseStream.Position;
        A_1.FcLcb.EmbeddedFonts.Length = WriteEmbeddedFontTable(A_0, A_2, A_3);
    }

    private static int WriteFontTable(DocumentContext A_0, BinaryWriter A_1)
    {
        int initOffset = (int)A_1.BaseStream.Position;

        A_1.Write(A_0.FontInfoCount());
        foreach (FontInformation font in A_0)
        {
            WriteFontInfo(font, A_1);
        }

        var length = (int)(A_1.BaseStream.Position) - initOffset;
        return length;
    }

    private static int WriteEmbeddedFontTable(DocumentContext A_0, BinaryWriter A_1, BinaryWriter A_2)
    {
        int initOffset = (int)A_1.BaseStream.Position;

        A_1.Write((short)0); // version
        // This count must equal the records written below; CountEmbeddedFonts skips null arrays
        // and null entries exactly as the loop does.
        A_1.Write((short)CountEmbeddedFonts(A_0));
        A_1.Write((int)64); // fontinfo length
        A_1.Write((short)26); // service

        int order = 0;
        // Records carry the font's GetFontInfo index, which the reader resolves with
        // GetFontInfo(id), while order counts only the fonts actually written.
        for (int position = 0; position < A_0.FontInfoCount(); position++) // position in FontTable
        {
            EmbeddedFontData[] fonts = A_0.GetFontInfo(position).GetFonts(EmbeddedFontFormat.EmbeddedOpenType);
            if (fonts != null)
            {
                foreach (EmbeddedFontData embeddedFont in fonts)
                {
                    if (embeddedFont != null)
                    {
                        WriteEmbeddedFont(embeddedFont, position, order, A_1, A_2);
                        order++;
                    }
                }
            }
        }

        var length = (int)(A_1.BaseStream.Position) - initOffset;
        return length;
    }

    private static void WriteEmbeddedFont(EmbeddedFontData A_0, int A_1, int A_2, BinaryWriter A_3, BinaryWriter A_4)
    {
        A_3.Write((int)A_4.BaseStream.Position);        // FontTable position
        A_3.Write((short)A_1);                          // number of font in FontTable
        A_3.Write((short)(int)A_0.Style());             // font style
        // A subsetted font stores its running order and any other font stores -1, which the cast
        // turns into 0xFFFFFFFF, the value the reader maps to false.
        A_3.Write((uint)(A_0.Subsetted() ? A_2 : -1));  // DestPosition
        A_4.Write(A_0.Data());                          // Binary source buffer
    }

    private static int CountEmbeddedFonts(DocumentContext A_0)
    {
        int count = 0;
        EmbeddedFontData[] fonts;
        foreach (FontInformation font in A_0)
        {
            fonts = font.GetFonts(EmbeddedFontFormat.EmbeddedOpenType);
            if (fonts != null)
            {
                foreach (EmbeddedFontData fontResource in fonts)
                {
                    if (fontResource != null)
                    {
                        count++;
                    }
                }
            }
        }
        return count;
    }

    private static FontInformation ReadFontInfo(BinaryReader A_0)
    {
        var font = new FontInformation();
        int offset = (int)A_0.BaseStream.Position;

        // The entry begins with its total size minus one and a flags byte, and the fixed part
        // brings the header to 40 bytes before the names.
        int startOffset = A_0.ReadByte(); // cbFfnM1
        int ffdDef = A_0.ReadByte();      // ffnD

        // Example: a flags byte of 0x26 gives pitch 2, the embedded bit set and family 2.
        font.Pitch((FontPitch)(ffdDef & 3));  // fPitch = (1..0 bits of ffdef)
        font.Embedded((ffdDef & 4) != 0);     // fTrueType = (2 bit of ffdef)== 1
        font.FontFamily((FontFamily)((ffdDef & 0x70) >> 4)); // fontFamily (6..4 bits of ffdef)

        font.Revision(A_0.ReadInt16());       // wWeight
        font.Charset(A_0.ReadByte());         // chs

        A_0.ReadByte(); // ixchSzAlt

        font.Panose(new byte[10]);
        A_0.Read(font.Panose(), 0, font.Panose().Length);

        font.Signature(new byte[24]);
        A_0.Read(font.Signature(), 0, font.Signature().Length);

        int length = (int)A_0.BaseStream.Position - offset;

        string fontNames;

        // The names take startOffset - 40 + 1 bytes, the entry size minus the fixed part, so
        // startOffset 51 passes 12; startOffset up to 41 counts as no names.
        if (startOffset <= 41)
        {
            fontNames = "";
        }
        else
        {
            fontNames = BinaryDocStrings.ReadUnicodeBytes(A_0, startOffset - length + 1);
        }

        // The first NUL splits the main name from the alternate name; a main name left empty after
        // removing the replaced value falls back to the alternate name, or to the fallback value.
        int separator = fontNames.IndexOf('\0');
        if (separator >= 0)
        {
            string fontName = fontNames.Substring(0, separator);
            string altName = fontNames.Substring(separator + 1);
            fontName = fontName.Replace(WelriTec.BookmarkStart.b("", 3), string.Empty);

            if (!Utilities2.HasText(fontName))
            {
                fontName = Utilities2.HasText(altName) ? altName : WelriTec.BookmarkStart.b("", 3);
            }

            font.ValidateAndSetName(fontName);
            font.AltName(altName);
        }
        else
        {
            if (!Utilities2.HasText(fontNames))
            {
                fontNames = WelriTec.BookmarkStart.b("", 3);
            }

            font.ValidateAndSetName(fontNames);
        }

        return font;
    }

    private static void WriteFontInfo(FontInformation A_0, BinaryWriter A_1)
    {
        int start = (int)A_1.BaseStream.Position;

        A_1.Write((byte)0);
        int ffdDef = 0;

        ffdDef |= (int)A_0.Pitch();             // fPitch
        ffdDef |= A_0.Embedded() ? 0x04 : 0;    // fTrueType
        ffdDef |= (int)A_0.FontFamily() << 4;   // fontFamily
        A_1.Write((byte)ffdDef);
        A_1.Write((short)A_0.Revision()); // wWeight
        A_1.Write((byte)A_0.Charset());   // chs

        // ixchSzAlt points just past the main name, so Name "Arial" gives 6, and 0 means no
        // alternate name; ReadFontInfo skips this byte and splits on NUL instead.
        int altNameIndex = Utilities2.HasText(A_0.AltName()) ? A_0.Name().Length + 1 : 0;
        A_1.Write((byte)altNameIndex);    // ixchSzAlt

        A_1.Write(A_0.Panose() != null ? A_0.Panose() : DefaultPanose); // Panose
        A_1.Write(A_0.Signature() != null ? A_0.Signature() : DefaultSignature); // FFS
        BinaryDocStrings.WriteUnicodeBytes(A_0.Name(), A_1); // fontName

        if (Utilities2.HasText(A_0.AltName()))
        {
            BinaryDocStrings.WriteUnicodeBytes(A_0.AltName(), A_1); // altFontName
        }

        int end = (int)A_1.BaseStream.Position;
        // The placeholder byte becomes the entry size minus one, which ReadFontInfo expects first,
        // and the writer then returns to the end so the next entry follows.
        var entryLength = end - start - 1;

        A_1.BaseStream.Seek(start, SeekOrigin.Begin);
        A_1.Write((byte)entryLength);
        A_1.BaseStream.Seek(end, SeekOrigin.Begin);
    }
    #endregion
}
