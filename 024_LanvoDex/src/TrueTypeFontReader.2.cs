/*
 * Reads a font out of a DocumentTree. It chooses a node, reads a header and the table directory
 * records, creates a table object for each recognised tag and parses those tables in a fixed
 * order. It then builds a TrueTypeFont and copies name strings into it when a NameTable2 is
 * present. The two Read overloads differ only in who owns the reader. In both, end-of-stream
 * errors are ignored in Tolerant mode and other errors are wrapped.
 */
using System;
using System.IO;
using System.Collections.Generic;

internal class TrueTypeFontReader : ReaderBase {
    private ContentNode4 fontNode;
    private DocumentTree document;
    private TrueTypeFont font;
    public TrueTypeFontReader() {
    }
    /// <summary>
    /// Creates and disposes its own reader over the chosen node's data; the result is the font
    /// field, which keeps its earlier value (null on a fresh reader) when a tolerated end of stream
    /// stops parsing before the font is built.
    /// </summary>
    public ContentStream4 Read(DocumentTree tree) {
        int key = 10;
        try {
            document = tree;
            SelectFontNode();
            ReadFontData();
        }
        catch (EndOfStreamException endOfStream) {
            // In Tolerant mode a truncated stream is not an error and Read returns whatever font
            // was assigned; in any other mode it becomes a FontParseException.
            if (ParserConfig.lrz().lsc() != ParserConfig.ParsingStrictness.Tolerant) {
                throw new FontParseException(LanvoDex.Actions.PdfNamedAction.b("\x27", key), endOfStream);
            }
        }
        catch (FatalParseException) {
            throw;
        }
        catch (Exception error) {
            throw new FontParseException(LanvoDex.Actions.PdfNamedAction.b("\x27", key), error);
        }
        return font;
    }
    /// <summary>
    /// Uses the caller's reader and leaves it open, so the caller keeps ownership and disposal.
    /// </summary>
    public ContentStream4 Read(DocumentTree tree, ContentReader2 reader) {
        int key = 13;
        try {
            document = tree;
            SelectFontNode();
            ReadFontData(reader);
        }
        catch (EndOfStreamException endOfStream) {
            if (ParserConfig.lrz().lsc() != ParserConfig.ParsingStrictness.Tolerant) {
                throw new FontParseException(LanvoDex.Actions.PdfNamedAction.b("\x27", key), endOfStream);
            }
        }
        catch (FatalParseException) {
            throw;
        }
        catch (Exception error) {
            throw new FontParseException(LanvoDex.Actions.PdfNamedAction.b("\x27", key), error);
        }
        return font;
    }
    private void SelectFontNode() {
        int key = 5;
        if (document == null) {
            throw new MissingPageException(LanvoDex.Actions.PdfNamedAction.b("\x27", key));
        }
        // A lone node with a null aeud() is taken as is; in every other case, including a lone
        // node with a non-null aeud(), the loop below looks for one of the three FontInfoProvider
        // values.
        if (document.wlp().Length == 1 && document.wlp()[0].aeud() == null) {
            fontNode = document.wlp()[0];
        } else {
            // The scan runs from last to first and each match overwrites fontNode, so the match
            // with the lowest index is the one kept.
            int index = document.wlp().Length - 1;
            while (index >= 0) {
                if (document.wlp()[index].aeud() == FontInfoProvider.ogx().aqcs() || document.wlp()[index].aeud() == FontInfoProvider.ogx().aqcu() || document.wlp()[index].aeud() == FontInfoProvider.ogx().aqct()) {
                    fontNode = document.wlp()[index];
                }
                index--;
            }
        }
        // fontNode is not cleared before selection, so this throws only when no node has been
        // chosen in this call or an earlier one on the same instance.
        if (fontNode == null) {
            throw new UnsupportedContentException(LanvoDex.Actions.PdfNamedAction.b("\x27", key));
        }
    }
    private void ReadFontData() {
        ContentReader2 reader = new ContentReader2(fontNode.aeue());
        try {
            ReadTables(reader);
        }
        finally {
            if (reader != null) {
                ((IDisposable)reader).Dispose();
            }
        }
    }
    private void ReadFontData(ContentReader2 reader) {
        ReadTables(reader);
    }
    private void ReadTables(ContentReader2 reader) {
        string tag = null;
        uint checksum, offset, length;
        int tableIndex;
        int key = 11;
        TableDirectory2 directory = TableDirectory2.asxs();
        ContentWriter2 writer = new ContentWriter2(fontNode, directory);
        // iwz is used later to restore a position saved from iww, so here it moves the reader to
        // the node's aeuf() value before the header is read.
        reader.iwz(fontNode.aeuf());
        directory.asxs(new ContentHeader(reader.ixm(), reader.ixl(), reader.ixl(), reader.ixl(), reader.ixl()));
        // The number of directory records comes from the header just stored, and each record is a
        // 4-character tag followed by three ixm values: checksum, offset and length.
        for (int index = 0; index < directory.asxt().wjv(); index++) {
            tag = reader.ixa(4);
            checksum = reader.ixm();
            offset = reader.ixm();
            length = reader.ixm();
            // The tag is lowercased and trimmed before lookup, so matching ignores case and
            // surrounding whitespace.
            string name = tag.ToLower().Trim();
            // The tag-to-index dictionary is built once and then kept in a static field;
            // Dictionary.Add throws on a repeated key, so the fifteen strings must be distinct.
            if (LookupTables.StringIndexTableAvda == null) {
                Dictionary<string, int> tableIndexes = new Dictionary<string, int>(15);
                tableIndexes.Add(LanvoDex.Actions.PdfNamedAction.b("\x27", key), 0);
                tableIndexes.Add(LanvoDex.Actions.PdfNamedAction.b("\x27", key), 1);
                tableIndexes.Add(LanvoDex.Actions.PdfNamedAction.b("\x27", key), 2);
                tableIndexes.Add(LanvoDex.Actions.PdfNamedAction.b("\x27", key), 3);
                tableIndexes.Add(LanvoDex.Actions.PdfNamedAction.b("\x27", key), 4);
                tableIndexes.Add(LanvoDex.Actions.PdfNamedAction.b("\x27", key), 5);
                tableIndexes.Add(LanvoDex.Actions.PdfNamedAction.b("\x27", key), 6);
                tableIndexes.Add(LanvoDex.Actions.PdfNamedAction.b("\x27", key), 7);
                tableIndexes.Add(LanvoDex.Actions.PdfNamedAction.b("\x27", key), 8);
                tableIndexes.Add(LanvoDex.Actions.PdfNamedAction.b("\x27", key), 9);
                tableIndexes.Add(LanvoDex.Actions.PdfNamedAction.b("\x27", key), 10);
                tableIndexes.Add(LanvoDex.Actions.PdfNamedAction.b("\x27", key), 11);
                tableIndexes.Add(LanvoDex.Actions.PdfNamedAction.b("\x27", key), 12);
                tableIndexes.Add(LanvoDex.Actions.PdfNamedAction.b("\x27", key), 13);
                tableIndexes.Add(LanvoDex.Actions.PdfNamedAction.b("\x27", key), 14);
                LookupTables.StringIndexTableAvda = tableIndexes;
            }
            // Records whose tag is not in the dictionary are skipped.
            if (!LookupTables.StringIndexTableAvda.TryGetValue(name, out tableIndex)) {
                continue;
            }
            // Each recognised index creates one table class, and all of them share the same
            // ContentWriter2 built over fontNode and the directory.
            switch (tableIndex) {
                case 0:
                    directory.asxs(new NameTable2(writer, checksum, offset, length));
                    break;
                case 1:
                    directory.asxs(new MaxProfileTable(writer, checksum, offset, length));
                    break;
                case 2:
                    directory.asxs(new ClosePathOperator(writer, checksum, offset, length));
                    break;
                case 3:
                    directory.asxs(new GlyphTable(writer, checksum, offset, length));
                    break;
                case 4:
                    directory.asxs(new IndexedStream(writer, checksum, offset, length));
                    break;
                case 5:
                    directory.asxs(new CmapTable(writer, checksum, offset, length));
                    break;
                case 6:
                    directory.asxs(new MaxpTable(writer, checksum, offset, length));
                    break;
                case 7:
                    directory.asxs(new HorizontalMetricsTable(writer, checksum, offset, length));
                    break;
                case 8:
                    directory.asxs(new CffTable(writer, checksum, offset, length));
                    break;
                case 9:
                    directory.asxs(new SetDashOperator(writer, checksum, offset, length));
                    break;
                case 10:
                    directory.asxs(new LineToOperator(writer, checksum, offset, length));
                    break;
                case 11:
                    directory.asxs(new SetFillColorOperator(writer, checksum, offset, length));
                    break;
                case 12:
                    directory.asxs(new StrokePathOperator(writer, checksum, offset, length));
                    break;
                case 13:
                    directory.asxs(new SetFontOperator(writer, checksum, offset, length));
                    break;
                case 14:
                    directory.asxs(new MoveToOperator(writer, checksum, offset, length));
                    break;
            }
        }
        // Every directory slot is parsed in this fixed sequence; only the four calls without a
        // false argument are required, so a missing or out-of-range table throws there and is
        // skipped everywhere else.
        ReadTable(LanvoDex.Actions.PdfNamedAction.b("\x27", key), (TableBase)directory.asxu(), reader);
        ReadTable(LanvoDex.Actions.PdfNamedAction.b("\x27", key), (TableBase)directory.asxv(), reader, false);
        ReadTable(LanvoDex.Actions.PdfNamedAction.b("\x27", key), (TableBase)directory.asxw(), reader);
        ReadTable(LanvoDex.Actions.PdfNamedAction.b("\x27", key), (TableBase)directory.asxx(), reader, false);
        ReadTable(LanvoDex.Actions.PdfNamedAction.b("\x27", key), (TableBase)directory.asxz(), reader, false);
        ReadTable(LanvoDex.Actions.PdfNamedAction.b("\x27", key), (TableBase)directory.asya(), reader);
        ReadTable(LanvoDex.Actions.PdfNamedAction.b("\x27", key), (TableBase)directory.asyb(), reader);
        ReadTable(LanvoDex.Actions.PdfNamedAction.b("\x27", key), (TableBase)directory.asyc(), reader, false);
        ReadTable(LanvoDex.Actions.PdfNamedAction.b("\x27", key), (TableBase)directory.asxy(), reader, false);
        ReadTable(LanvoDex.Actions.PdfNamedAction.b("\x27", key), (TableBase)directory.asyd(), reader, false);
        ReadTable(LanvoDex.Actions.PdfNamedAction.b("\x27", key), (TableBase)directory.asye(), reader, false);
        ReadTable(LanvoDex.Actions.PdfNamedAction.b("\x27", key), (TableBase)directory.asyf(), reader, false);
        ReadTable(LanvoDex.Actions.PdfNamedAction.b("\x27", key), (TableBase)directory.asyg(), reader, false);
        ReadTable(LanvoDex.Actions.PdfNamedAction.b("\x27", key), (TableBase)directory.asyh(), reader, false);
        ReadTable(LanvoDex.Actions.PdfNamedAction.b("\x27", key), (TableBase)directory.asyi(), reader, false);
        // The font is built even when optional tables are missing, so those directory slots may be
        // null.
        font = new TrueTypeFont(document, directory);
        // Name strings are copied only when the name table was found; Full is read through two
        // different accessors, for the full name and for the font name.
        if (font.Directory().asxv() != null) {
            font.SetFullName(font.Directory().asxv().__nbdd2d3af3a5a1213497d4f1f(NameTable2.NameID.Full));
            font.SetFontName(font.Directory().asxv().lqx(NameTable2.NameID.Full));
            font.SetCachedFontName(font.Directory().asxv().lqx(NameTable2.NameID.PostScriptName));
            font.__n8722616204217eddb39e7df9(font.Directory().asxv().__nbdd2d3af3a5a1213497d4f1f(NameTable2.NameID.Family));
            font.SetStyleName(font.Directory().asxv().__nbdd2d3af3a5a1213497d4f1f(NameTable2.NameID.Subfamily));
        }
    }
    private void ReadTable(string tableName, TableBase table, ContentReader2 reader) {
        ReadTable(tableName, table, reader, true);
    }
    /// <summary>
    /// A null table, or one whose iwn() is not below reader.iwx(), is ignored when optional and
    /// raises a ContentException naming the table when required.
    /// </summary>
    private void ReadTable(string tableName, TableBase table, ContentReader2 reader, bool required) {
        int key = 11;
        if (table != null) {
            if ((long)table.iwn() < reader.iwx()) {
                try {
                    // The reader position is saved and restored, so each table starts from the
                    // same place; if parsing throws, the restore is skipped and the position stays
                    // where the parse stopped.
                    long position = reader.iww();
                    table.iwm(reader);
                    reader.iwz(position);
                }
                catch (EndOfStreamException endOfStream) {
                    // As in Read, a truncated table is ignored in Tolerant mode and otherwise
                    // becomes a FontParseException.
                    if (ParserConfig.lrz().lsc() != ParserConfig.ParsingStrictness.Tolerant) {
                        throw new FontParseException(LanvoDex.Actions.PdfNamedAction.b("\x27", key), endOfStream);
                    }
                }
                catch (Exception error) {
                    // Any other parse failure is wrapped in a ContentException whose message
                    // includes the table name.
                    throw new ContentException(string.Format(LanvoDex.Actions.PdfNamedAction.b("\x27", key), tableName), error);
                }
            } else if (required) {
                throw new ContentException(string.Format(LanvoDex.Actions.PdfNamedAction.b("\x27", key), tableName));
            }
        } else if (required) {
            throw new ContentException(string.Format(LanvoDex.Actions.PdfNamedAction.b("\x27", key), tableName));
        }
    }
}
