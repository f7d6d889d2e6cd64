/*
 * Reads a binary directory of tagged tables for a tree node and wraps the parsed tables in a
 * PageResult. Each public entry point stores the node, SelectNode picks one of its children, and
 * ReadTables reads from a reader that is either opened over that child's data or supplied by the
 * caller. ReadTables reads a header at the child's offset, then one directory record per counted
 * entry, and stores a typed object for each recognized tag in a shared context. It then has a
 * fixed list of those objects parse themselves through ReadTable. The fields carry the node, child
 * and result between these steps, so the steps must run in this order, and an instance keeps their
 * values after a call ends.
 */
using System;
using System.Collections.Generic;
using System.IO;
using LanvoDex.Actions;

/// <summary>
/// Both entry points return the PageResult built by the last ReadTables run as an IFontFace.
/// </summary>
internal class PageLoader : IFontResolver {
    private PageNode selectedNode;
    private PageTreeNode treeNode;
    private PageResult result;
    public PageLoader() {
    }
    /// <summary>
    /// Opens and disposes its own reader over the selected child's data. In Tolerant strictness an
    /// end-of-stream error is swallowed, and the method returns whatever result then holds: null if
    /// no run has finished yet, or the result of an earlier call. ParserFault passes through
    /// unchanged, and every other error is wrapped in PageParseException.
    /// </summary>
    public IFontFace __n5feceb66ffc86f38d952786c(PageTreeNode node) {
        int flagNumber12 = 12;
        try {
            treeNode = node;
            SelectNode();
            LoadFromNode();
        } catch (EndOfStreamException ex) {
            if (ParserConfig.lkz().llb() != ParserConfig.ParsingStrictness.Tolerant) {
                throw new PageParseException(PdfNamedAction.b("", flagNumber12), ex);
            }
        } catch (ParserFault) {
            throw;
        } catch (Exception ex) {
            throw new PageParseException(PdfNamedAction.b("", flagNumber12), ex);
        }
        return result;
    }
    /// <summary>
    /// Same flow and error handling as the other overload, but it reads from the caller's reader
    /// and leaves disposing it to the caller.
    /// </summary>
    public IFontFace __n5feceb66ffc86f38d952786c(PageTreeNode node, BinaryStateReader reader) {
        int flagNumber9 = 9;
        try {
            treeNode = node;
            SelectNode();
            LoadFrom(reader);
        } catch (EndOfStreamException ex) {
            if (ParserConfig.lkz().llb() != ParserConfig.ParsingStrictness.Tolerant) {
                throw new PageParseException(PdfNamedAction.b("", flagNumber9), ex);
            }
        } catch (ParserFault) {
            throw;
        } catch (Exception ex) {
            throw new PageParseException(PdfNamedAction.b("", flagNumber9), ex);
        }
        return result;
    }
    private void SelectNode() {
        int flagNumber18 = 18;
        if (treeNode == null) {
            throw new PageTreeException(PdfNamedAction.b("", flagNumber18));
        }
        // A lone child whose acmn() is null is taken directly, without any type check.
        if (treeNode.uzo().Length == 1 && treeNode.uzo()[0].acmn() == null) {
            selectedNode = treeNode.uzo()[0];
        } else {
            // The scan runs from the last child to the first and every match overwrites
            // selectedNode, so the lowest-index match wins. For example, with matches at indices 1
            // and 3, index 3 is assigned first and then index 1.
            for (int num = treeNode.uzo().Length - 1; num >= 0; num--) {
                if (treeNode.uzo()[num].acmn() == ObjectTypes.nun().amfp()
                    || treeNode.uzo()[num].acmn() == ObjectTypes.nun().amfr()
                    || treeNode.uzo()[num].acmn() == ObjectTypes.nun().amfq()) {
                    selectedNode = treeNode.uzo()[num];
                }
            }
        }
        // Thrown when neither rule picked a child.
        if (selectedNode == null) {
            throw new InvalidPageException(PdfNamedAction.b("", flagNumber18));
        }
    }
    private void LoadFromNode() {
        BinaryStateReader reader = new BinaryStateReader(this.selectedNode.acmo());
        // The using block disposes the reader even when ReadTables throws.
        using (reader)
        {
            this.ReadTables(reader);
        }
    }
    private void LoadFrom(BinaryStateReader reader) {
        this.ReadTables(reader);
    }
    private void ReadTables(BinaryStateReader reader) {
        int flagNumber8 = 8;
        DocumentContext2 context = DocumentContext2.aovt();
        FontTableSource source = new FontTableSource(selectedNode, context);
        // Seeks to the child's offset acmp() before reading the header, which is one itr value
        // followed by four itq values.
        reader.ite(selectedNode.acmp());
        context.aovt(new StreamHeader(reader.itr(), reader.itq(), reader.itq(), reader.itq(), reader.itq()));
        // The record count comes from the header just stored. Each record is read in full as a
        // 4-character tag, checksum, offset and length, so the reader stays aligned for the next
        // record.
        for (int index = 0; index < context.aovu().uxu(); index++) {
            string tag = reader.itf(4);
            uint checksum = reader.itr();
            uint offset = reader.itr();
            uint length = reader.itr();
            // Lowercasing and trimming lets tags that differ only in case or padding spaces map to
            // the same key.
            string key = tag.ToLower().Trim();
            // The static map is built once, on first use, and shared by every instance; its 15
            // values 0 to 14 match the switch cases below.
            if (OperatorTable.arew == null) {
                Dictionary<string, int> tableIndices = new Dictionary<string, int>(15);
                tableIndices.Add(PdfNamedAction.b("", flagNumber8), 0);
                tableIndices.Add(PdfNamedAction.b("", flagNumber8), 1);
                tableIndices.Add(PdfNamedAction.b("", flagNumber8), 2);
                tableIndices.Add(PdfNamedAction.b("", flagNumber8), 3);
                tableIndices.Add(PdfNamedAction.b("", flagNumber8), 4);
                tableIndices.Add(PdfNamedAction.b("", flagNumber8), 5);
                tableIndices.Add(PdfNamedAction.b("", flagNumber8), 6);
                tableIndices.Add(PdfNamedAction.b("", flagNumber8), 7);
                tableIndices.Add(PdfNamedAction.b("", flagNumber8), 8);
                tableIndices.Add(PdfNamedAction.b("", flagNumber8), 9);
                tableIndices.Add(PdfNamedAction.b("", flagNumber8), 10);
                tableIndices.Add(PdfNamedAction.b("", flagNumber8), 11);
                tableIndices.Add(PdfNamedAction.b("", flagNumber8), 12);
                tableIndices.Add(PdfNamedAction.b("", flagNumber8), 13);
                tableIndices.Add(PdfNamedAction.b("", flagNumber8), 14);
                OperatorTable.arew = tableIndices;
            }
            int tableIndex;
            // Unknown tags are skipped; their records are already consumed, so the loop stays
            // aligned.
            if (!OperatorTable.arew.TryGetValue(key, out tableIndex)) {
                continue;
            }
            // Each case only creates the table object with the shared source and the record's
            // checksum, offset and length, and stores it in the context; parsing happens later in
            // ReadTable.
            switch (tableIndex) {
                case 0:
                    context.aovt(new NameTableEntry(source, checksum, offset, length));
                    break;
                case 1:
                    context.aovt(new ExtGStateOperator(source, checksum, offset, length));
                    break;
                case 2:
                    context.aovt(new GraphicsStateOperator(source, checksum, offset, length));
                    break;
                case 3:
                    context.aovt(new TrueTypeGlyphTable(source, checksum, offset, length));
                    break;
                case 4:
                    context.aovt(new ClipOperator(source, checksum, offset, length));
                    break;
                case 5:
                    context.aovt(new CMap(source, checksum, offset, length));
                    break;
                case 6:
                    context.aovt(new TextOperator(source, checksum, offset, length));
                    break;
                case 7:
                    context.aovt(new ImageOperator(source, checksum, offset, length));
                    break;
                case 8:
                    context.aovt(new FontState(source, checksum, offset, length));
                    break;
                case 9:
                    context.aovt(new MarkedContentOperator(source, checksum, offset, length));
                    break;
                case 10:
                    context.aovt(new AnnotationOperator(source, checksum, offset, length));
                    break;
                case 11:
                    context.aovt(new ColorSpaceOperator(source, checksum, offset, length));
                    break;
                case 12:
                    context.aovt(new ShadingOperator(source, checksum, offset, length));
                    break;
                case 13:
                    context.aovt(new PatternOperator(source, checksum, offset, length));
                    break;
                case 14:
                    context.aovt(new FontOperator(source, checksum, offset, length));
                    break;
            }
        }
        // Tables are parsed in this fixed order. Calls without false are required (aovv, aovx,
        // aowb, aowc) and throw when the table is missing; the other tables are skipped when
        // absent.
        this.ReadTable(PdfNamedAction.b("", flagNumber8), context.aovv(), reader);
        this.ReadTable(PdfNamedAction.b("", flagNumber8), context.aovw(), reader, false);
        this.ReadTable(PdfNamedAction.b("", flagNumber8), context.aovx(), reader);
        this.ReadTable(PdfNamedAction.b("", flagNumber8), context.aovy(), reader, false);
        this.ReadTable(PdfNamedAction.b("", flagNumber8), context.aowa(), reader, false);
        this.ReadTable(PdfNamedAction.b("", flagNumber8), context.aowb(), reader);
        this.ReadTable(PdfNamedAction.b("", flagNumber8), context.aowc(), reader);
        this.ReadTable(PdfNamedAction.b("", flagNumber8), context.aowd(), reader, false);
        this.ReadTable(PdfNamedAction.b("", flagNumber8), context.aovz(), reader, false);
        this.ReadTable(PdfNamedAction.b("", flagNumber8), context.aowe(), reader, false);
        this.ReadTable(PdfNamedAction.b("", flagNumber8), context.aowf(), reader, false);
        this.ReadTable(PdfNamedAction.b("", flagNumber8), context.aowg(), reader, false);
        this.ReadTable(PdfNamedAction.b("", flagNumber8), context.aowh(), reader, false);
        this.ReadTable(PdfNamedAction.b("", flagNumber8), context.aowi(), reader, false);
        this.ReadTable(PdfNamedAction.b("", flagNumber8), context.aowj(), reader, false);
        // The result is built only after every table has been parsed, and it wraps the tree node
        // and the filled context.
        this.result = new PageResult(this.treeNode, context);
        // Runs only when the optional aovw() table exists. Values looked up by NameID are passed
        // into result, and __n7f2253d7e228b22a08bda1f0 is called twice, first with a FullName
        // value and then with a PostScriptName value.
        if (result.__nbdd2d3af3a5a1213497d4f1f().aovw() != null)
        {
            result.__n7f2253d7e228b22a08bda1f0(result.__nbdd2d3af3a5a1213497d4f1f().aovw()
                .__nbdd2d3af3a5a1213497d4f1f(NameTableEntry.NameID.FullName));
            result.tef(result.__nbdd2d3af3a5a1213497d4f1f().aovw()
                .ljx(NameTableEntry.NameID.FullName));
            result.__n7f2253d7e228b22a08bda1f0(result.__nbdd2d3af3a5a1213497d4f1f().aovw()
                .ljx(NameTableEntry.NameID.PostScriptName));
            result.__n8722616204217eddb39e7df9(result.__nbdd2d3af3a5a1213497d4f1f().aovw()
                .__nbdd2d3af3a5a1213497d4f1f(NameTableEntry.NameID.FontFamily));
            result.__n96061e92f58e4bdcdee73df3(result.__nbdd2d3af3a5a1213497d4f1f().aovw()
                .__nbdd2d3af3a5a1213497d4f1f(NameTableEntry.NameID.FontSubfamily));
        }
    }
    /// <summary>
    /// Treats the table as required.
    /// </summary>
    private void ReadTable(string name, FontTableBase table, BinaryStateReader reader) {
        this.ReadTable(name, table, reader, true);
    }
    private void ReadTable(string name, FontTableBase table, BinaryStateReader reader, bool required) {
        int flagNumber16 = 16;
        // A table is read only when it exists and iss() is below reader.itc(). Otherwise nothing
        // is read, and only a required table raises an error.
        if (table != null && table.iss() < reader.itc())
        {
            try
            {
                // Restoring the saved position means one table's parse does not shift the reader
                // for the next ReadTable call. On an exception the restore is skipped.
                long position = reader.itb();
                table.isr(reader);
                reader.ite(position);
            }
            catch (EndOfStreamException ex)
            {
                // In Tolerant strictness an end-of-stream error leaves the table partly read and
                // the reader wherever the read stopped.
                if (ParserConfig.lkz().llb() != ParserConfig.ParsingStrictness.Tolerant)
                {
                    throw new PageParseException(PdfNamedAction.b("", flagNumber16), ex);
                }
            }
            catch (Exception ex)
            {
                // Any other error is wrapped with the table name formatted into the message.
                throw new ContentParseException(string.Format(PdfNamedAction.b("", flagNumber16), name), ex);
            }
        }
        else if (required)
        {
            // A missing or out-of-range required table raises this error even in Tolerant
            // strictness.
            throw new ContentParseException(string.Format(PdfNamedAction.b("", flagNumber16), name));
        }
    }
}
