/*
 * Reads and writes a TrueType-style character map table. Parse checks for a zero version, reads
 * the encoding records and picks one subtable by a fixed preference, which it wraps in a concrete
 * subclass. BuildMapping builds a mapping object from the stored CharMap or from a caller's
 * char-to-glyph dictionary, looking each glyph up in a WidthTable. Write emits the header, then a
 * record directory with computed offsets, then the subtable bytes that subclasses supply through
 * GetGlyphRecords.
 */
using LanvoDex.General.Paper.Drawing.Fonts.TrueType;
using System;
using System.Collections;
using System.Collections.Generic;

internal abstract class CharMapTable : sprᷬ
{
    /// <summary>
    /// Set once by the constructor, and readable only by subclasses.
    /// </summary>
    protected readonly int TableOffset;
    protected spr᜔ CharMap;
    internal const int PlatformUnicode = 0;
    internal const int PlatformMacintosh = 1;
    internal const int PlatformIso = 2;
    internal const int PlatformWindows = 3;
    internal const int EncodingSymbol = 0;
    internal const int EncodingUnicodeBmp = 1;
    internal const int EncodingUcs4 = 10;
    internal const int LanguageNeutral = 0;
    internal const int LanguageEnglish = 1;
    internal const int LanguageFrench = 2;
    internal const int LanguageGerman = 3;
    internal const int MaxNameLength = 25;
    internal const int EnglishUsLanguageId = 0x409;
    internal const int DefaultEncoding = 0;
    public const int FormatFour = 4;
    public const int FormatTwelve = 12;

    protected CharMapTable(spr᜔ table, int tableOffset)
    {
        this.CharMap = table;
        this.TableOffset = tableOffset;
    }

    public static CharMapTable Parse(BigEndianReader2 reader)
    {
        int format = reader.ReadUInt16();
        // Any version other than zero is rejected before a single record is read.
        if (format != 0)
        {
            throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 12));
        }
        int recordCount = reader.ReadUInt16();
        spr᭱[] idRangeHeaders = ReadRecords(reader, recordCount);
        return CreateTable(reader, idRangeHeaders);
    }

    private static spr᭱[] ReadRecords(BigEndianReader2 reader, int recordCount)
    {
        // Format and record count took 4 bytes, so this backs up to the table start, against which
        // every record offset is measured.
        long num = reader.BaseStream.Position - 4L;
        spr᭱[] records = new spr᭱[recordCount];
        for (int i = 0; i < recordCount; i++)
        {
            int platformId = reader.ReadUInt16();
            int encodingId = reader.ReadUInt16();
            int offset = reader.ReadInt32();
            long position = reader.BaseStream.Position;
            long num4 = num + offset;
            // Seeks to the subtable only to read its first 16-bit value, then restores the
            // position so the next record is read in sequence.
            reader.BaseStream.Position = num4;
            int scriptId = reader.ReadUInt16();
            reader.BaseStream.Position = position;
            // Passes the absolute subtable position rather than the relative offset, so later
            // reads can seek straight to it.
            records[i] = new spr᭱(platformId, encodingId, scriptId, num4);
        }
        return records;
    }

    private static CharMapTable CreateTable(BigEndianReader2 reader, spr᭱[] idRangeHeaders)
    {
        // Preference order is platform 3 encoding 10 with subtable value 12, then platform 3
        // encodings 1 and 0 with value 4, then any platform 0 record with value 4. Within each
        // search the first match in record order wins, so later duplicates are ignored.
        spr᭱ record = FindRecord(idRangeHeaders, 3, EncodingUcs4, 12);
        if (record != null)
        {
            sprᵗ block = sprᵗ.Read(reader, record);
            return new sprᲆ(block.ᜃ(), block.Tag);
        }
        record = FindRecord(idRangeHeaders, 3, 1, 4);
        if (record == null)
        {
            record = FindRecord(idRangeHeaders, 3, 0, 4);
        }
        if (record == null)
        {
            record = FindRecord(idRangeHeaders, 0, 4);
        }
        if (record == null)
        {
            // If no record matches any of the accepted forms, parsing fails with an exception
            // rather than returning an empty table.
            throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 0x12));
        }
        sprᾹ objs = sprᾹ.Read(reader, record);
        return new sprΆ(objs.ᜃ(), objs.Count, record.ᜂ(), record.ᜀ());
    }

    private static spr᭱ FindRecord(spr᭱[] idRanges, int platformId, int scriptId)
    {
        // Encoding is not compared here, so a platform 0 record with any encoding qualifies if its
        // subtable value matches.
        foreach (spr᭱ r in idRanges)
        {
            if ((r.ᜂ() == platformId) && (r.ᜁ() == scriptId))
            {
                return r;
            }
        }
        return null;
    }

    private static spr᭱ FindRecord(spr᭱[] idRanges, int platformId, int encodingId, int scriptId)
    {
        foreach (spr᭱ r in idRanges)
        {
            if (((r.ᜂ() == platformId) && (r.ᜀ() == encodingId)) && (r.ᜁ() == scriptId))
            {
                return r;
            }
        }
        return null;
    }

    public sprᩤ BuildMapping(WidthTable nameDatabase, bool canDisplayControlCharacters, Dictionary<char, int> glyphIndexTable)
    {
        sprᩤ objs = new sprᩤ(canDisplayControlCharacters);
        // With no dictionary, or an empty one, every CharMap entry is mapped. Otherwise only the
        // dictionary's characters are mapped and CharMap is not read.
        if ((glyphIndexTable == null) || (glyphIndexTable.Count == 0))
        {
            for (int i = 0; i < this.CharMap.ᜆ(); i++)
            {
                int code = this.CharMap.ᜅ(i);
                int index = (int) this.CharMap.ᜁ(i);
                GlyphInfo glyph = nameDatabase.GetEntry(index);
                Bounds3 entry = new Bounds3(code, index, glyph.mpf, glyph.ᜁ);
                objs.ᜀ(entry);
                // Entries whose GetTop returns zero go to ᜁ as well as to ᜀ.
                if (entry.GetTop() == 0)
                {
                    objs.ᜁ(entry);
                }
            }
            return objs;
        }
        foreach (char ch in glyphIndexTable.Keys)
        {
            int index = glyphIndexTable[ch];
            GlyphInfo glyph = nameDatabase.GetEntry(index);
            Bounds3 entry = new Bounds3(ch, index, glyph.mpf, glyph.ᜁ);
            objs.ᜀ(entry);
            if (entry.GetTop() == 0)
            {
                objs.ᜁ(entry);
            }
        }
        return objs;
    }

    internal override void Write(sprṮ wordWriter)
    {
        // Subtable bytes are collected first so their lengths are known before the directory,
        // which holds their offsets, is written.
        sprᰮ[] headers = this.GetGlyphRecords();
        ArrayList a = new ArrayList();
        int num2 = 0;
        while (num2 < headers.Length)
        {
            a.Add(headers[num2].ᜄ());
            num2++;
        }
        // The first offset lies past the 4-byte header and 8 bytes per record. For example, with 2
        // records and a 20-byte first subtable, the offsets written are 20 and 40.
        int val = 4 + (8 * headers.Length);
        wordWriter.WriteInt16(0);
        wordWriter.WriteInt16(headers.Length);
        int num3 = 0;
        while (num3 < headers.Length)
        {
            wordWriter.WriteInt16(headers[num3].ᜂ());
            wordWriter.WriteInt16(headers[num3].ᜁ());
            wordWriter.WriteUInt32((uint) val);
            val += ((byte[]) a[num3]).Length;
            num3++;
        }
        int num4 = 0;
        while (num4 < headers.Length)
        {
            // Blobs are written in record order, matching the offsets written above.
            wordWriter.WriteBytes((byte[]) a[num4]);
            num4++;
        }
    }

    public void SetCharMap(spr᜔ simpleTable)
    {
        // Replaces the map that BuildMapping reads when no dictionary is given.
        this.CharMap = simpleTable;
    }

    protected abstract sprᰮ[] GetGlyphRecords();

    public abstract bool IsValid { get; }
}
