/*
 * Turns table rows into Word binary table data: WriteTable walks each row of a TableSource, and
 * RowContainer visits every cell's paragraphs through the DocumentVisitor while collecting one
 * format record per cell. That row definition is serialized into a property list, which is stored
 * after a row-end mark in the text buffer. The rowLevel field is shared across calls and rises
 * while a table whose anqm() is true is written, so paragraph and row properties carry the nesting
 * depth.
 */
using System.IO;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.Doc.Structures;
internal class DocTableWriter
{
    /// <summary>
    /// Current table depth: 1 for a top-level table, raised and restored by WriteTable.
    /// </summary>
    private int rowLevel = 1;
    /// <summary>
    /// Serializes the given structure into a byte array.
    /// </summary>
    /// <param name="dgv">
    /// Specifies the structure to serialize.
    /// </param>
    /// <returns></returns>
    internal byte[] Serialize(SerializableBase dgv)
    {
        // ToArray returns every byte written whatever the stream position is, so no rewind is
        // needed.
        MemoryStream ms = new MemoryStream();
        dgv.Write(new BinaryWriter(ms));
        ms.Flush();

        return ms.ToArray();
    }

    /// <summary>
    /// Builds the format record of a cell, including its width.
    /// </summary>
    /// <returns></returns>
    public SerializableRecord BuildRowFormat(ObservableSettings column)
    {
        // All four flag records are zero and the header uses fixed cell settings, so only the
        // width in Version differs between cells.
        SerializableRecord tg = new SerializableRecord();
        tg.Trailer = new PackedFlagsRecord(0, 0, 0, 0, false, false);
        tg.Body = new PackedFlagsRecord(0, 0, 0, 0, false, false);
        tg.Footer = new PackedFlagsRecord(0, 0, 0, 0, false, false);
        tg.Appendix = new PackedFlagsRecord(0, 0, 0, 0, false, false);

        tg.Header = new CellProperties(0, CellProperties.TextFlow.grpfTFlrtb, CellProperties.VerticalMergeFlag.fvmClear, CellProperties.VerticalAlign.vaTop, CellProperties.WidthKind.ftsDxa, false, false, false);
        // Version holds the cell width taken from column.Ratio; the short cast wraps for results
        // above 32767, and RowContainer sums these widths into cell boundaries.
        tg.Version = (short)UnitConverter.PointsToTwipsRounded(column.Ratio);

        return tg;
    }
    /// <summary>
    /// The method is to write the cells of a row and to build its table definition.
    /// </summary>
    private SectionTable RowContainer(ScaleHolder dgv, DocumentVisitor doc)
    {
        SerializableRecord tg;
        // Sections gets one format record per cell, ShortValues the cell boundaries, and Revision
        // the cell count.
        SectionTable rowContainer = new SectionTable();
        rowContainer.Revision = (short)dgv.Items.Count;
        // The caller's ActionName is saved and, for nested rows, put back after all cells, so the
        // enclosing table continues with its own value.
        string measure = doc.ActionName;
        if (rowLevel > 1)
        {
            doc.ActionName = PdfNamedAction.b("̍", 17);
        }

        for (int cellIndex = 0; cellIndex < dgv.Items.Count; cellIndex++)
        {
            ObservableSettings column = (ObservableSettings)dgv.Items[cellIndex];

            tg = BuildRowFormat(column);
            rowContainer.Sections.Add(tg);
            // Boundaries start at -600 and each cell adds its width to the previous boundary, so n
            // cells give n+1 values; widths 100 and 200 yield -600, -500, -300.
            if (cellIndex == 0)
            {
                rowContainer.ShortValues.Add((short)(-600));
            }
            rowContainer.ShortValues.Add((short)((short)rowContainer.ShortValues[cellIndex] + tg.Version));

            // An empty cell gets a blank paragraph, so every cell emits at least one paragraph and
            // its properties.
            if (column.Items.Count == 0)
            {
                column.Items.Add(new Paragraph2());
            }

            for (int paragraphIndex = 0; paragraphIndex < column.Items.Count; paragraphIndex++)
            {
                // In a top-level table the last paragraph of each cell is visited with a different
                // ActionName than the others; the value is reset after each paragraph.
                if (paragraphIndex == column.Items.Count - 1 && rowLevel == 1)
                {
                    doc.ActionName = PdfNamedAction.b("ऍ", 17);
                }

                ((IListenerRegistry)column.Items[paragraphIndex]).__n5feceb66ffc86f38d952786c(doc);

                // A nested table item is followed by an empty paragraph, visited right after it.
                if (column.Items[paragraphIndex] is TableSource)
                {
                    Paragraph2 paragraph = new Paragraph2();
                    paragraph.__n5feceb66ffc86f38d952786c((Visitor)doc);
                }

                doc.ActionName = PdfNamedAction.b("̍", 17);
                // After each paragraph, a property list marking it as inside a table at depth
                // rowLevel is handed to adfc().vun.
                RecordList cellGrpPPr_1 = new RecordList();
                cellGrpPPr_1.Tag = 0;
                cellGrpPPr_1.Entries.Add(Sprm.CreateFromBytes(SprmEnum.sprmPFInTable, new byte[] { 1 }));
                cellGrpPPr_1.Entries.Add(Sprm.CreateFromInt(SprmEnum.sprmPItap, rowLevel));
                cellGrpPPr_1.Entries.Add(Sprm.CreateFromBytes(SprmEnum.sprmPRsid, new byte[] { 0xC6, 0x5A, 0xFE, 00 }));
                doc.Source.adfc().vun(cellGrpPPr_1);
            }

            // Cells of nested tables get one more list, marking an inner table cell.
            if (rowLevel > 1)
            {
                RecordList cellGrpPPr = new RecordList();
                cellGrpPPr.Tag = 0;
                cellGrpPPr.Entries.Add(Sprm.CreateFromBytes(SprmEnum.sprmPFInnerTableCell, new byte[] { 1 }));
                doc.Source.adfc().vun(cellGrpPPr);
            }

            if (column.Items.Count == 0)
            {
                TextRunBuffer buffer = doc.Source.adfe();
                string endTrow = rowLevel > 1 ? PdfNamedAction.b("̍", 17) : PdfNamedAction.b("ऍ", 17);
                buffer.AppendText(endTrow);
                doc.Source.adfb().aiel(doc.Source.adfe().GetLastOffset());

                RecordList rowGrpPPr = new RecordList();
                rowGrpPPr.Tag = 0;
                rowGrpPPr.Entries.Add(Sprm.CreateFromBytes(SprmEnum.sprmPFInTable, new byte[] { 1 }));
                rowGrpPPr.Entries.Add(Sprm.CreateFromInt(SprmEnum.sprmPItap, rowLevel));
                rowGrpPPr.Entries.Add(Sprm.CreateFromBytes(SprmEnum.sprmPRsid, new byte[] { 0xC6, 0x5A, 0xFE, 00 }));
                doc.Source.adfc().__n5feceb66ffc86f38d952786c(rowGrpPPr, doc.Source.adfe().GetLastOffset());
            }
        }

        if (rowLevel > 1)
        {
            doc.ActionName = measure;
        }

        return rowContainer;

    }

    /// <summary>
    /// The method is to write the rows of a table to the document.
    /// </summary>
    /// <param name="table">Specify the table to be written.</param>
    /// <param name="doc">Specify the document visitor.</param>
    public void WriteTable(TableSource table, DocumentVisitor doc)
    {
        if (table == null)
        {
            return;
        }

        try
        {
            // Depth rises only for tables where anqm() is true; the finally block undoes it even
            // if writing throws, keeping rowLevel right for later tables.
            if (table.anqm())
            {
                rowLevel++;
            }

            foreach (ScaleHolder row in table.anql())
            {
                RecordList head = new RecordList();
                if (table.anqm())
                {
                    head.Entries.Add(Sprm.CreateFromBytes(SprmEnum.sprmPFInnerTableCell, new byte[] { 1 }));
                }
                head.Entries.Add(Sprm.CreateFromBytes(SprmEnum.sprmPFInTable, new byte[] { 1 }));
                head.Entries.Add(Sprm.CreateFromShort(SprmEnum.sprmTJc90, table.anqn()));
                head.Entries.Add(Sprm.CreateFromBytes(SprmEnum.sprmPFTtp, new byte[] { 0x01 }));
                head.Entries.Add(Sprm.CreateFromInt(SprmEnum.sprmPItap, rowLevel));
                // RowContainer runs while this list is being built, so each cell's paragraphs
                // reach the text buffer before the row-end text appended below.
                head.Entries.Add(Sprm.CreateFromBytes(SprmEnum.sprmTDefTable, Serialize((SerializableBase)RowContainer(row, doc))));
                head.Entries.Add(Sprm.CreateFromBytes(SprmEnum.sprmTTlp, new byte[] { 0x00, 0x00, 0xA0, 0x04 }));
                head.Entries.Add(Sprm.CreateFromBytes(SprmEnum.sprmTTableWidth, new byte[] { 0x01, 0x00, 0x00 }));
                head.Entries.Add(Sprm.CreateFromBytes(SprmEnum.sprmTFAutofit, new byte[] { 0x00 }));
                head.Entries.Add(Sprm.CreateFromShort(SprmEnum.sprmTDyaRowHeight, (short)UnitConverter.PointsToTwipsRounded(row.ScaleFactor)));
                head.Entries.Add(Sprm.CreateFromBytes(SprmEnum.sprmTWidthIndent, new byte[] { 0x03, 0x00, 0x00 }));
                head.Entries.Add(Sprm.CreateFromBytes(SprmEnum.sprmTRsid, new byte[] { 0x78, 0x22, 0xD7, 0x00 }));
                head.Entries.Add(Sprm.CreateFromShort(SprmEnum.sprmTJc, table.anqn()));

                TextRunBuffer buffer = doc.Source.adfe();
                // Nested and top-level rows end with different text; the offset after it is
                // recorded with adfb().aiel and used to place the row properties.
                string rowEnd = table.anqm() ? PdfNamedAction.b("ः", 7) : PdfNamedAction.b("̃", 7);
                buffer.AppendText(rowEnd);
                doc.Source.adfb().aiel(doc.Source.adfe().GetLastOffset());
                // UpdateSize is called once all entries are in, before the list is handed on with
                // the row-end offset.
                head.UpdateSize();
                doc.Source.adfc().__n5feceb66ffc86f38d952786c(head, doc.Source.adfe().GetLastOffset());
            }
        }
        finally
        {
            if (table.anqm())
            {
                rowLevel--;
            }
        }
    }
}
