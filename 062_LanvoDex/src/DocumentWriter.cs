/*
 * Parses a CFF-style font program from a SubStreamReader into its FontBase2. Write reads the
 * header, then the name, top-dict, string and global-subroutine indexes back to back, and parses
 * top-dict entry 0 to learn the offsets of the remaining structures before seeking to each. The
 * font-info flag decides between decoding the private dictionary and reading a font-dict array
 * plus its selection table. All helper readers share one reader, so every seek moves the position
 * for each of them, and the steps must run in this order.
 */
using System;

using LanvoDex.Graphics;
using System.Drawing.Printing;

using LanvoDex.General;
using LanvoDex.Lists;
using LanvoDex.Ocg;
using LanvoDex.Tables;
using LanvoDex.fonts;
using LanvoDex.Grid;
using LanvoDex.Widget;
using LanvoDex.Security;
using LanvoDex.Exporting;
using LanvoDex.Exporting.XPS.Schema;
using LanvoDex.Tag.Attribute;
using LanvoDex.General.ICC;
using LanvoDex.Exporting.XPS.Converter;
using LanvoDex.Annotations;
using LanvoDex.Annotations.Builtin;
using Spire.PdfViewer.Asp;
using LanvoDex.General.Encryption;
using LanvoDex.Tag.Attribute.General;
using LanvoDex.Conversion.Oxps.Draw;
using LanvoDex.Attachments.Builtin;

internal partial class DocumentWriter
{
    private SubStreamReader reader;
    private byte headerSize;
    private CffIndexReader indexReader;
    private DictParser dictParser;
    private TableBuilder tableBuilder;
    private DataDecoder decoder;
    private ContentStreamWriter3 contentWriter;

    public DocumentWriter(SubStreamReader reader, FontBase2 font)
    {
        this.reader = reader;
        this.font = font;
        this.indexReader = new CffIndexReader(reader);
        this.dictParser = new DictParser(this, reader);
        this.tableBuilder = new TableBuilder(font, reader);
        this.decoder = new DataDecoder(font, reader);
        this.contentWriter = new ContentStreamWriter3(font, reader);
    }

    public FontBase2 Write()
    {
        // The first two header bytes are skipped. The third is the header length, which is also
        // the absolute offset where the name index starts.
        this.reader.ReadByte();
        this.reader.ReadByte();
        headerSize = this.reader.ReadByte();
        this.reader.ReadByteChecked();

        reader.Seek(headerSize);

        font.Target().Header().SetHeaderSize(headerSize);
        // These four indexes are read with no seek between them, so they must stay in this order.
        this.indexReader.ReadIndex(font.Target().NameIndex());
        this.indexReader.ReadIndex(font.Target().TopDictIndex());

        this.indexReader.ReadIndex(font.Target().StringIndex());
        this.indexReader.ReadIndex(font.Target().GlobalSubrIndex());

        // Every later seek uses offsets that come from parsing top-dict entry 0 into this fresh
        // state.
        this.font.SetHeadTable(new ParseState2(true));
        int a, b;
        font.Target().TopDictIndex().GetRange(0, out a, out b);
        dictParser.Parse(font.GetHeadTable(), font.Target().TopDictIndex().Data(), a, b);

        this.reader.Seek(font.GetHeadTable().Header2().CharStringsOffset);

        this.indexReader.ReadIndex(font.Target().CharStringsIndex());
        this.tableBuilder.Build(font.Target().Charset());

        if (!((IFlag)font.GetFontInfo()).IsSet())
        {
            this.decoder.Decode(font.Target().PrivateDict());
        }
        if (((IFlag)font.GetFontInfo()).IsSet())
        {
            this.reader.Seek(font.GetHeadTable().Header2().FontDictArrayOffset);
            this.indexReader.ReadIndex(font.Target().FontDictIndex());
            // Each font-dict entry j is parsed into its own ParseState2(false) from byte range
            // aa..bb of the index. This happens before the selection table is read.
            this.font.SetTables(new ParseState2[font.Target().FontDictIndex().Count()]);
            for (int j = 0; j < font.Target().FontDictIndex().Count(); j++)
            {
                this.font.GlyphNames()[j] = new ParseState2(false);
                int aa, bb;
                font.Target().FontDictIndex().GetRange(j, out aa, out bb);
                dictParser.Parse(font.GlyphNames()[j], font.Target().FontDictIndex().Data(), aa, bb);
            }
            this.contentWriter.WriteContent(font.Target().FontDictSelect());
        }
        // The global subroutine bias is derived from the number of global subroutines.
        this.font.Target().Header().SetGlobalSubrBias(this.ConvertChar((ushort)((int)font.Target().GlobalSubrIndex().Count())));


        return font;
    }

    /// <summary>
    /// Returns 0 for charstring type 1. Otherwise it returns 107 below 1240 entries, 1131 below
    /// 33900, and 32768 at or above that; for example, 500 gives 107 and 2000 gives 1131.
    /// </summary>
    internal int ConvertChar(ushort count)
    {
        int result = 0;
        if ((int)font.GetHeadTable().Header2().CharstringType == 1)
        {
            result = 0;
        }
        else
        {
            if (count < 1240)
            {
                result = 107;
            }
            else if (count < 33900)
            {
                result = 1131;
            }
            else
            {
                result = 32768;
            }
        }
        return result;
    }



}
