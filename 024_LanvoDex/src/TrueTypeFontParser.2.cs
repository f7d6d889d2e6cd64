/*
 * Loads TrueType fonts and single faces from font collections into FontDocument objects, lists the
 * faces a file holds, and writes full or subset copies of a font back out. Every public or
 * internal entry point opens a fresh stream from a FontFile, builds a new FontReader over it, and
 * calls SelectFace to place the reader at the chosen face's header; the stream is disposed in a
 * finally block. The Read* helpers each seek the reader to one table and store the parsed result
 * in an instance field. Later steps read those fields, so the read order in Parse and in the write
 * methods matters. Instance state is overwritten on each call, so one instance should serve one
 * operation at a time.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Fonts.TrueType;
using LanvoDex.Graphics;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Xml;
internal partial class TrueTypeFontParser
{
    /// <summary>
    /// Table keys that WriteSubsetFull copies unchanged from the source font; a key is copied only
    /// when the source holds that table.
    /// </summary>
    private static readonly string[] copiedTables = new string[]
    {
			PdfNamedAction.b("", 12),
			PdfNamedAction.b("", 12),
			PdfNamedAction.b("", 12),
			PdfNamedAction.b("", 12),
			PdfNamedAction.b("", 12),
			PdfNamedAction.b("", 12),
			PdfNamedAction.b("", 12),
			PdfNamedAction.b("", 12)
    };
    /// <summary>
    /// Maps every full-name string of each face in a collection to that face's offset; filled by
    /// IndexCollectionFaces and read by SelectFace. A later face with the same name overwrites the
    /// earlier entry.
    /// </summary>
    private readonly IDictionary faceOffsets;
    private CharMap charMap;
    private PostTable postTable;
    private GlyphTable glyphTable;
    private bool isCollection;
    private StyleInfo styleInfo;
    private HeadTable headTable;
    private Os2Table os2Table;
    private NameTable nameTable;
    private MemoryStream glyphDataStream;
    private MemoryStream metricsStream;
    private MemoryStream locationStream;
    /// <summary>
    /// Face count and per-face header offsets from the collection header; both are set only by
    /// ReadCollectionHeader after its bounds check passes.
    /// </summary>
    private int faceCount;
    private uint[] faceOffsetList;
    private VerticalTable verticalTable;
    private string fontName;
    private FontReader reader;
    internal Dictionary<char, int> usedChars;
    internal ByteReader2 byteReader;
    internal FontContext context;
    public TrueTypeFontParser()
    {
        this.faceOffsets = DictionaryFactory.amrv();
    }
    public FontDocument ParseSource(FontFile fontFile, string faceName)
    {
        // The stream is disposed in the finally block even when Parse throws, so an exception
        // leaves no open stream.
        Stream stream = fontFile.__n4e07408562bedb8b60ce05c1();
        FontDocument result;
        try
        {
            FontDocument document = this.Parse(stream, faceName);
            document.vkw(fontFile);
            result = document;
        }
        finally
        {
            if (stream != null)
            {
                stream.Dispose();
            }
        }
        return result;
    }
    public FontDocument ParseFile(string path, string faceName)
    {
        return this.ParseSource(new FontFileItem(path), faceName);
    }
    public FontDocument ParseBytes(byte[] data, string faceName)
    {
        return this.ParseSource(new ByteSource(data), faceName);
    }
    public FontDocument ParseNamedBytes(byte[] data, string name, string faceName)
    {
        // fontName is used by GetFontStyle only as a fallback source of bold and italic flags when
        // the tables give a regular style.
        this.fontName = name;
        return this.ParseSource(new ByteSource(data), faceName);
    }
    private FontDocument Parse(Stream stream, string faceName)
    {
        // Order matters: ReadGlyphTable needs postTable and headTable and throws without them, and
        // CreateDocument reads every field that these steps set.
        this.reader = new FontReader(stream);
        this.SelectFace(faceName);
        this.ReadCharMapReader();
        this.ReadNameTable();
        this.ReadOs2Table();
        this.ReadPostTable();
        this.ReadHeadTable();
        this.ReadGlyphTable();
        this.ReadCharMap();
        this.ReadStyleInfo();
        return this.CreateDocument();
    }
    internal FontFaceInfo[] TryReadFaces(FontFile fontFile)
    {
        FontFaceInfo[] result;
        try
        {
            // Any failure, including a bad header or an exception while reading, yields an empty
            // array rather than an error.
            if (!fontFile.__n4b227777d4dd1fc61c6f884f())
            {
                return new FontFaceInfo[0];
            }
            Stream stream = fontFile.__n4e07408562bedb8b60ce05c1();
            try
            {
                this.reader = new FontReader(stream);
                // A collection header is tried first; if it is absent, a single face header at
                // offset 0 is tried instead.
                if (this.ReadCollectionHeader())
                {
                    result = this.ReadCollectionFaces(fontFile);
                }
                else if (this.ReadHeaderAt(0))
                {
                    FontFaceInfo item = this.CreateFaceInfo(fontFile, false);
                    result = new FontFaceInfo[]
					{
						item
					};
                }
                else
                {
                    result = new FontFaceInfo[0];
                }
            }
            finally
            {
                if (stream != null)
                {
                    stream.Dispose();
                }
            }
        }
        catch (Exception)
        {
            result = new FontFaceInfo[0];
        }
        return result;
    }
    private FontFaceInfo CreateFaceInfo(FontFile fontFile, bool inCollection)
    {
        // The three reads must come first, because GetFontStyle below uses os2Table, alhs and
        // nameTable.
        this.ReadCharMapReader();
        this.ReadNameTable();
        this.ReadOs2Table();
        bool undesired_glyphs = this.reader.ltz().ContainsKey(PdfNamedAction.b("", 0));
        FontStyle fntNormal = this.GetFontStyle();
        string name = this.nameTable.tul(NameString.FullFontName);
        string familyName = this.nameTable.tul(NameString.FamilyName);
        // Both sets are filled by using each string as its own key, so repeated names across
        // languages are stored once.
        StringSet languagesList = new StringSet(false);
        string[] array = this.nameTable.tum(NameString.FullFontName);
        string[] array2 = array;
        for (int i = 0; i < array2.Length; i = checked(i + 1))
        {
            string key = array2[i];
            languagesList[key] = key;
        }
        StringSet styles = new StringSet(false);
        string[] array3 = this.nameTable.tum(NameString.FamilyName);
        string[] array4 = array3;
        for (int j = 0; j < array4.Length; j = checked(j + 1))
        {
            string key2 = array4[j];
            styles[key2] = key2;
        }
        return new FontFaceInfo(fontFile, name, familyName, languagesList, styles, fntNormal, inCollection, undesired_glyphs);
    }
    private FontFaceInfo[] ReadCollectionFaces(FontFile fontFile)
    {
        // A zero count gives an empty list; faceCount cannot be negative, because
        // ReadCollectionHeader rejects negative counts.
        if (this.faceCount <= 0)
        {
            return new FontFaceInfo[0];
        }
        ArrayList arrayList = new ArrayList();
        checked
        {
            for (int i = 0; i < this.faceCount; i++)
            {
                // Each face is visited by jumping to its stored header offset; the offsets are
                // unsigned and are widened to long for the stream position.
                this.reader.ltx().Position = (long)((ulong)this.faceOffsetList[i]);
                this.reader.lua();
                arrayList.Add(this.CreateFaceInfo(fontFile, true));
            }
            return (FontFaceInfo[])arrayList.ToArray(typeof(FontFaceInfo));
        }
    }
    private void IndexCollectionFaces()
    {
        // Only valid after ReadCollectionHeader has set a positive face count; otherwise nothing
        // can be indexed, so this throws.
        if (this.faceCount <= 0)
        {
            throw new InvalidOperationException(PdfNamedAction.b("", 17));
        }
        checked
        {
            for (int i = 0; i < this.faceCount; i++)
            {
                this.reader.ltx().Position = (long)((ulong)this.faceOffsetList[i]);
                this.reader.lua();
                // For each face it seeks the header, reads the names table and records every
                // full-name string against the face offset, so SelectFace can look up faces by any
                // of their names.
                this.reader.lua(PdfNamedAction.b("", 17));
                this.ReadNames();
                string[] array = this.nameTable.tum(NameString.FullFontName);
                string[] array2 = array;
                for (int j = 0; j < array2.Length; j++)
                {
                    string key = array2[j];
                    this.faceOffsets[key] = this.faceOffsetList[i];
                }
            }
        }
    }
    internal void WriteDocument(FontDocument document, Stream output)
    {
        if (document == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 14));
        }
        // The font is read again from the document's source, and the face name stored in the
        // document picks the face within a collection.
        Stream stream = document.vma().__n4e07408562bedb8b60ce05c1();
        try
        {
            this.reader = new FontReader(stream);
            this.SelectFace(document.vku());
            FontWriter writer = new FontWriter(this.reader.lty().tvj);
            // Every table present in the selected face is copied byte for byte into the writer
            // before it is emitted.
            System.Collections.IEnumerator enumerator = this.reader.ltz().Keys.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    string name = (string)enumerator.Current;
                    writer.aljc(name, this.reader.lty(name));
                }
            }
            finally
            {
                IDisposable disposable;
                if ((disposable = (enumerator as IDisposable)) != null)
                {
                    disposable.Dispose();
                }
            }
            writer.aljc(output);
        }
        finally
        {
            if (stream != null)
            {
                stream.Dispose();
            }
        }
    }
    /// <summary>
    /// Writes a font that holds only the glyphs in glyphIndex, with a rebuilt character map and
    /// vertical table. It throws if the mapper's glyph count differs from glyphIndex.aipu().
    /// </summary>
    internal void WriteSubset(FontDocument document, ObjectIndex charIndex, ObjectIndex glyphIndex, Stream output)
    {
        if (document == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 8));
        }
        if (glyphIndex == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 8));
        }
        if (output == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 8));
        }
        Stream stream = document.vma().__n4e07408562bedb8b60ce05c1();
        try
        {
            this.reader = new FontReader(stream);
            this.SelectFace(document.vku());
            this.ReadCharMapReader();
            this.ReadPostTable();
            this.ReadHeadTable();
            this.ReadGlyphTable();
            this.ReadCharMap();
            // All of these reads must finish before mapping, because the tables below are changed
            // and then written by WriteTables.
            this.ReadVerticalTable();
            GlyphMapper mapper = new GlyphMapper(this.reader.ltw(), this.alhs.aezw());
            // The result is narrowed to ushort, so counts above 65535 wrap around before the
            // comparison.
            ushort cluts = (ushort)mapper.amtc(this.GetTable(PdfNamedAction.b("", 8)), this.GetTable(PdfNamedAction.b("", 8)), this.glyphTable, glyphIndex);
            if (cluts != glyphIndex.aipu())
            {
                throw new InvalidOperationException(PdfNamedAction.b("", 8));
            }
            this.locationStream = mapper.amsz();
            this.glyphDataStream = mapper.amta();
            this.metricsStream = mapper.amtb();
            // The new glyph count is written into the same headTable and postTable fields that
            // ReadGlyphTable passed to GlyphTable, so the written tables describe the subset. It
            // must come after ReadGlyphTable, which used the original values.
            this.headTable.apel = cluts;
            this.postTable.aigf = cluts;
            this.charMap.__nef2d127de37b942baad06145(charIndex);
            this.verticalTable.vmu(glyphIndex);
            this.WriteTables(output);
        }
        finally
        {
            if (stream != null)
            {
                stream.Dispose();
            }
        }
    }
    /// <summary>
    /// Like WriteSubset but without the glyph-count check or the character-map and vertical-table
    /// updates. The vertical table is still read, because WriteTables serializes it.
    /// </summary>
    internal void WriteSubsetBasic(FontDocument document, ObjectIndex glyphIndex, Stream output)
    {
        if (document == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 2));
        }
        if (output == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 2));
        }
        Stream stream = document.vma().__n4e07408562bedb8b60ce05c1();
        try
        {
            this.reader = new FontReader(stream);
            this.SelectFace(document.vku());
            this.ReadCharMapReader();
            this.ReadPostTable();
            this.ReadHeadTable();
            this.ReadGlyphTable();
            this.ReadCharMap();
            this.ReadVerticalTable();
            GlyphMapper mapper = new GlyphMapper(this.reader.ltw(), this.alhs.aezw());
            ushort cluts = (ushort)mapper.amtc(this.GetTable(PdfNamedAction.b("", 2)), this.GetTable(PdfNamedAction.b("", 2)), this.glyphTable, glyphIndex);
            this.locationStream = mapper.amsz();
            this.glyphDataStream = mapper.amta();
            this.metricsStream = mapper.amtb();
            this.headTable.apel = cluts;
            this.postTable.aigf = cluts;
            this.WriteTables(output);
        }
        finally
        {
            if (stream != null)
            {
                stream.Dispose();
            }
        }
    }
    internal void WriteSubsetFull(FontDocument document, ObjectIndex glyphIndex, Stream output, bool tableOnly)
    {
        if (document == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 18));
        }
        if (glyphIndex == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 18));
        }
        if (output == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 18));
        }
        Stream stream = document.vma().__n4e07408562bedb8b60ce05c1();
        try
        {
            this.reader = new FontReader(stream);
            this.SelectFace(document.vku());
            this.reader.lua(PdfNamedAction.b("", 18));
            TableBuilder builder = TableBuilder.ray(this.reader.ltw());
            builder.ray(glyphIndex);
            // With tableOnly the builder writes just its own output; otherwise a full font is
            // built from the builder's table plus every present table in copiedTables.
            if (!tableOnly)
            {
                FontWriter writer = new FontWriter(this.reader.lty().tvj);
                writer.aljc(PdfNamedAction.b("", 18), builder.rba());
                string[] array = TrueTypeFontParser.copiedTables;
                for (int i = 0; i < array.Length; i = checked(i + 1))
                {
                    string text = array[i];
                    if (this.reader.ltz().ContainsKey(text))
                    {
                        writer.aljc(text, this.reader.lty(text));
                    }
                }
                writer.aljc(output);
            }
            else
            {
                builder.ray(output);
            }
        }
        finally
        {
            if (stream != null)
            {
                stream.Dispose();
            }
        }
    }
    internal System.Collections.Hashtable GetGlyphMap(FontDocument document, ObjectIndex glyphIndex, int count)
    {
        if (document == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 10));
        }
        if (glyphIndex == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 10));
        }
        Stream stream = document.vma().__n4e07408562bedb8b60ce05c1();
        System.Collections.Hashtable result;
        try
        {
            this.reader = new FontReader(stream);
            this.SelectFace(document.vku());
            this.ReadCharMapReader();
            // The same glyph mapping as the subset writers, but only the resulting Hashtable is
            // returned and nothing is written.
            GlyphMapper mapper = new GlyphMapper(this.reader.ltw(), this.alhs.aezw());
            result = mapper.amtc(this.GetTable(PdfNamedAction.b("", 10)), this.GetTable(PdfNamedAction.b("", 10)), glyphIndex, count);
        }
        finally
        {
            if (stream != null)
            {
                stream.Dispose();
            }
        }
        return result;
    }
    private void ReadVerticalTable()
    {
        this.reader.lua(PdfNamedAction.b("", 17));
        this.verticalTable = new VerticalTable(this.reader.ltw());
    }
    private void SelectFace(string faceName)
    {
        // isCollection is reset first, so a previous call cannot leave it set for a single-face
        // file.
        this.isCollection = false;
        if (!this.ReadCollectionHeader())
        {
            if (!this.ReadHeaderAt(0))
            {
                throw new InvalidOperationException(PdfNamedAction.b("", 16));
            }
            return;
        }
        this.isCollection = true;
        this.IndexCollectionFaces();
        // The requested face name must be one of the full-name strings recorded by
        // IndexCollectionFaces for this file.
        uint offset = (uint)this.faceOffsets[faceName];
        if (!this.ReadHeaderAt((int)offset))
        {
            throw new InvalidOperationException(PdfNamedAction.b("", 16));
        }
    }
    private bool ReadHeaderAt(int offset)
    {
        this.reader.ltx().Position = (long)offset;
        return this.reader.lub();
    }
    private void ReadCharMapReader()
    {
        this.reader.lua(PdfNamedAction.b("", 15));
        this.alhs = CharMapReader.aezw(this.reader.ltw());
    }
    private void ReadPostTable()
    {
        this.reader.lua(PdfNamedAction.b("", 18));
        this.postTable = new PostTable(this.reader.ltw());
    }
    private void ReadHeadTable()
    {
        this.reader.lua(PdfNamedAction.b("", 6));
        this.headTable = new HeadTable(this.reader.ltw());
    }
    private void ReadNameTable()
    {
        this.reader.lua(PdfNamedAction.b("", 3));
        this.ReadNames();
    }
    private void ReadOs2Table()
    {
        this.reader.lua(PdfNamedAction.b("", 16));
        this.os2Table = new Os2Table(this.reader.ltw());
    }
    /// <summary>
    /// Both guards enforce call order: the glyph table is built from one postTable field and one
    /// headTable field, so those tables must be read first.
    /// </summary>
    private void ReadGlyphTable()
    {
        if (this.postTable == null)
        {
            throw new InvalidOperationException(PdfNamedAction.b("", 8));
        }
        if (this.headTable == null)
        {
            throw new InvalidOperationException(PdfNamedAction.b("", 8));
        }
        this.reader.lua(PdfNamedAction.b("", 8));
        this.glyphTable = new GlyphTable(this.reader.ltw(), this.postTable.aigf, this.headTable.apel);
    }
    private void ReadCharMap()
    {
        this.reader.lua(PdfNamedAction.b("", 16));
        this.charMap = CharMap.__nef2d127de37b942baad06145(this.reader.ltw());
    }
    private void ReadStyleInfo()
    {
        // Fonts without this table get a default StyleInfo, so CreateDocument can always call
        // styleInfo.agnv().
        if (this.reader.ltz().ContainsKey(PdfNamedAction.b("", 2)))
        {
            this.reader.lua(PdfNamedAction.b("", 2));
            this.styleInfo = StyleInfo.agnv(this.reader.ltw());
            return;
        }
        this.styleInfo = new StyleInfo();
    }
    private FontDocument CreateDocument()
    {
        FontDocument document = new FontDocument();
        document.vkw(this.isCollection);
        // The bool overload of vlg is set only when the table exists; the int overload is called
        // right after either way.
        if (this.reader.ltz().ContainsKey(PdfNamedAction.b("", 16)))
        {
            document.vlg(true);
        }
        document.vlg((int)this.alhs.aezq);
        document.vkx((int)this.alhs.aezt);
        document.vlu((int)this.alhs.aezv);
        document.vky((int)this.alhs.aezs);
        document.vkt((int)this.alhs.aezu);
        document.vkw(this.os2Table);
        document.vkw(this.nameTable);
        // Three ways to set the vertical metrics: when document.vlz() is true, vnv and vnw are
        // used as they stand; when os2Table.vok() is true, vne and the negated vnf are used, and
        // the line height also adds vng.
        if (document.vlz())
        {
            document.vlh((int)this.os2Table.vnv);
            document.vks((int)this.os2Table.vnw);
            document.vll(this.os2Table.vnv + this.os2Table.vnw);
        }
        else if (this.os2Table.vok())
        {
            document.vlh((int)this.os2Table.vne);
            document.vks(-this.os2Table.vnf);
            document.vll(this.os2Table.vne - this.os2Table.vnf + this.os2Table.vng);
        }
        else
        {
            document.vlh((int)this.os2Table.vnv);
            document.vks((int)this.os2Table.vnw);
            // The extra gap is the part of aigb not already covered by vnv + vnw beyond aifw -
            // aiga, clamped at zero. Example: vnv 800, vnw 200, aifw 900, aiga -100, aigb 1200
            // gives max(0, 1200 - (1000 - 1000)) = 1200, so line height 2200.
            int lineGap = Math.Max(0, this.postTable.aigb - (this.os2Table.vnv + this.os2Table.vnw - (this.postTable.aifw - this.postTable.aiga)));
            document.vll(this.os2Table.vnv + this.os2Table.vnw + lineGap);
        }
        if (this.os2Table.voj())
        {
            int excess = document.vlh() + document.vli() - this.alhs.aezq;
            int ascentShift = excess / 2;
            int descentShift = excess - ascentShift;
            int gap = (int)(0.3 * (document.vlh() + document.vli()));
            gap -= excess;
            int extraGap = gap > 0 ? gap : 0;
            document.vlh(document.vlh() + ascentShift);
            document.vks(document.vli() + descentShift);
            document.vll(document.vlh() + document.vli() + extraGap);
        }
        // Converts the slope given by the two post-table fields into degrees and negates it; for
        // example, aifz 1 and aify 1 give -45.
        document.vkw((float)(-Math.Atan2((double)this.postTable.aifz, (double)this.postTable.aify) * 180.0 / 3.1415926535897931));
        document.vkz((int)this.os2Table.voa);
        document.vla((int)this.os2Table.vnz);
        document.vlr((int)this.os2Table.voe);
        document.vku((int)this.os2Table.vod);
        document.vlo((int)this.os2Table.voi);
        document.vlk((int)this.os2Table.voh);
        document.vkw(this.GetFontStyle());
        document.vls((int)this.os2Table.vnc);
        // The combined value is the bitwise OR of the character map's flags and the OS/2 table's
        // flags.
        document.vll(this.charMap.__nef2d127de37b942baad06145() | this.os2Table.vol());
        document.vkw(this.charMap.__nef2d127de37b942baad06145(this.glyphTable, document.vmb(), this.usedChars));
        document.vkw(this.charMap);
        // True only when bit value 4 is set and bit value 8 is clear in vna; for example, 4 gives
        // true, while 12 or 8 give false.
        document.vlr((this.os2Table.vna & 4) != 0 && (this.os2Table.vna & 8) == 0);
        document.vkw(this.styleInfo.agnv());
        return document;
    }
    private FontStyle GetFontStyle()
    {
        FontStyle fontStyle;
        // A nonzero vmz means the OS/2 table decides the base style; otherwise alhs supplies it.
        if (this.os2Table.vmz != 0)
        {
            fontStyle = this.os2Table.vom();
        }
        else
        {
            fontStyle = this.alhs.aezx();
        }
        // Bold and italic found in the subfamily name are only added on top of the base style and
        // never removed.
        string text = this.nameTable.tuk(NameString.SubFamilyName);
        if (StringHelper.zot(text, PdfNamedAction.b("", 2), true))
        {
            fontStyle |= FontStyle.Bold;
        }
        if (StringHelper.zot(text, PdfNamedAction.b("", 2), true))
        {
            fontStyle |= FontStyle.Italic;
        }
        // The stored fontName is checked only when no style was found at all; it is set only by
        // ParseNamedBytes.
        if (fontStyle == FontStyle.Regular)
        {
            if (StringHelper.zot(this.fontName, PdfNamedAction.b("", 2), true))
            {
                fontStyle |= FontStyle.Bold;
            }
            if (StringHelper.zot(this.fontName, PdfNamedAction.b("", 2), true))
            {
                fontStyle |= FontStyle.Italic;
            }
        }
        return fontStyle;
    }
    private FontTable GetTable(string tableName)
    {
        // A missing key yields null from the lookup, which is turned into an exception that names
        // the table.
        FontTable table = (FontTable)this.reader.ltz()[tableName];
        if (table == null)
        {
            throw new InvalidOperationException(string.Format(PdfNamedAction.b("", 0), tableName));
        }
        return table;
    }
    private bool ReadCollectionHeader()
    {
        // Always reads from position 0, so the check does not depend on where the reader was left.
        this.reader.ltw().zrc().Position = 0L;
        string text = new string(this.reader.ltw().zrf(4));
        if (text == PdfNamedAction.b("", 18))
        {
            int version = this.reader.ltw().zrd();
            int version2 = 131072;
            // Only the two version values 65536 and 131072 are accepted; anything else is treated
            // as not a collection.
            if (version == 65536 || version == version2)
            {
                int count = this.reader.ltw().zrd();
                Stream source = this.reader.ltw().zrc();
                // Rejects counts that could not fit in the bytes left, at four bytes per offset.
                // Example: 40 bytes left allow at most 10 faces, so a count of 11 returns false
                // before any array is allocated.
                if (count < 0 || (long)count > (source.Length - source.Position) / 4L)
                {
                    return false;
                }
                this.faceCount = count;
                this.faceOffsetList = new uint[this.faceCount];
                for (int i = 0; i < this.faceCount; i++)
                {
                    this.faceOffsetList[i] = this.reader.ltw().zrf();
                }
                // For the higher version, three more 32-bit values follow the offsets; they are
                // read and discarded.
                if (version == version2)
                {
                    this.reader.ltw().zrf();
                    this.reader.ltw().zrf();
                    this.reader.ltw().zrf();
                }
                return true;
            }
        }
        return false;
    }
    private void ReadNames()
    {
        // Records the table start, because string data is addressed from it: start + stringOffset
        // + record offset. Example: start 1000, stringOffset 200 and offset 16 read from 1216.
        long position = this.reader.ltw().zrc().Position;
        ushort format = this.reader.ltw().zrh();
        // Only format 0 is supported; any other format throws.
        if (format != 0)
        {
            throw new InvalidOperationException(PdfNamedAction.b("", 12));
        }
        ushort count = this.reader.ltw().zrh();
        ushort stringOffset = this.reader.ltw().zrh();
        this.nameTable = new NameTable();
        for (int i = 0; i < (int)count; i++)
        {
            ushort platformId = this.reader.ltw().zrh();
            ushort encodingId = this.reader.ltw().zrh();
            ushort langID = this.reader.ltw().zrh();
            ushort nameId = this.reader.ltw().zrh();
            ushort nameLength = this.reader.ltw().zrh();
            ushort offset = this.reader.ltw().zrh();
            System.Text.Encoding encoding = null;
            // Platform 0 always uses big-endian UTF-16. Platform 1 uses code page 1252 only for
            // encodings 0, 1, 2, 3 and 25, and platform 3 uses big-endian UTF-16 only for 0, 1 and
            // 10. Platform 2 always gets an encoding, while other platforms or encodings leave it
            // null, and such records are skipped.
            switch (platformId)
            {
                case 0:
                    encoding = System.Text.Encoding.BigEndianUnicode;
                    break;
                case 1:
                    if (encodingId == 0 || encodingId == 1 || encodingId == 2 || encodingId == 3 || encodingId == 25)
                    {
                        encoding = System.Text.Encoding.GetEncoding(1252);
                    }
                    break;
                case 2:
                    {
                        string encodingName;
                        switch (encodingId)
                        {
                            case 0:
                                encodingName = PdfNamedAction.b("", 12);
                                break;
                            case 1:
                                encodingName = PdfNamedAction.b("", 12);
                                break;
                            case 2:
                                encodingName = PdfNamedAction.b("", 12);
                                break;
                            default:
                                encodingName = PdfNamedAction.b("", 12);
                                break;
                        }
                        encoding = System.Text.Encoding.GetEncoding(encodingName);
                        break;
                    }
                case 3:
                    if (encodingId == 0 || encodingId == 1 || encodingId == 10)
                    {
                        encoding = System.Text.Encoding.BigEndianUnicode;
                    }
                    break;
            }
            if (encoding != null)
            {
                // The record-list position is saved and restored around the string read, so the
                // next record's fields are read in sequence.
                long position2 = this.reader.ltw().zrc().Position;
                this.reader.ltw().zrc().Position = position + (long)((ulong)stringOffset) + (long)((ulong)offset);
                byte[] bytes = this.reader.ltw().zrg((int)nameLength);
                this.nameTable.tuj((NameString)nameId, langID, encoding.GetString(bytes));
                this.reader.ltw().zrc().Position = position2;
            }
        }
    }
    /// <summary>
    /// Source tables are copied only when present, while regenerated tables (post, head, metrics,
    /// location, glyph data, character map, vertical) are always added. All of the latter must have
    /// been set by a subset method before this is called.
    /// </summary>
    private void WriteTables(Stream output)
    {
        FontWriter writer = new FontWriter(this.reader.lty().tvj);
        this.CopyTable(writer, PdfNamedAction.b("", 8));
        this.AddTable(writer, PdfNamedAction.b("", 8), this.postTable.lts());
        this.AddTable(writer, PdfNamedAction.b("", 8), this.headTable.lts());
        this.AddTable(writer, PdfNamedAction.b("", 8), this.metricsStream.ToArray());
        this.CopyTable(writer, PdfNamedAction.b("", 8));
        this.CopyTable(writer, PdfNamedAction.b("", 8));
        this.CopyTable(writer, PdfNamedAction.b("", 8));
        this.AddTable(writer, PdfNamedAction.b("", 8), this.locationStream.ToArray());
        this.AddTable(writer, PdfNamedAction.b("", 8), this.glyphDataStream.ToArray());
        this.AddTable(writer, PdfNamedAction.b("", 8), this.charMap.lts());
        this.CopyTable(writer, PdfNamedAction.b("", 8));
        this.CopyTable(writer, PdfNamedAction.b("", 8));
        this.AddTable(writer, PdfNamedAction.b("", 8), this.verticalTable.lts());
        writer.aljc(output);
    }
    private void CopyTable(FontWriter writer, string tableName)
    {
        if (this.reader.ltz().ContainsKey(tableName))
        {
            writer.aljc(tableName, this.reader.lty(tableName));
        }
    }
    private void AddTable(FontWriter writer, string tableName, byte[] data)
    {
        writer.aljc(tableName, data);
    }
}
