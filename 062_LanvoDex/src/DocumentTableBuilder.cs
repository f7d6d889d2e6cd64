/// <summary>
/// Turns a table's rows into Word binary paragraph-property records. For each row, WriteRows builds
/// a record of table sprms. While doing so, BuildRowDefinition walks every cell and visits its
/// children through the ContentVisitor, so their text and paragraph properties land in the
/// visitor's Loader before the row's own mark is appended. CreateCellDescriptor supplies one
/// descriptor per cell, and SerializeToBytes flattens the finished definition into the
/// sprmTDefTable operand. The tableDepth field is shared state: Enabled tables raise it for the
/// duration of WriteRows, and its value becomes the sprmPItap operand for cell paragraphs and row
/// marks.
/// </summary>
internal class DocumentTableBuilder {
    /// <summary>
    /// Nesting depth, starting at 1 for a top-level table; it is written as the sprmPItap operand
    /// and selects the depth-dependent branches in BuildRowDefinition.
    /// </summary>
    private int tableDepth = 1;

    /// <summary>
    /// Writes the record through a BinaryWriter over a fresh MemoryStream and returns every byte
    /// written; WriteRows uses it to turn a TableDefinition into a sprm operand.
    /// </summary>
    internal byte[] SerializeToBytes(BinaryRecord record) {
        System.IO.MemoryStream stream = new System.IO.MemoryStream();
        record.WriteTo(new System.IO.BinaryWriter(stream));
        stream.Flush();
        return stream.ToArray();
    }

    /// <summary>
    /// Builds one cell's descriptor with four zeroed borders and a default top-aligned cell format.
    /// </summary>
    public DocumentPropertyBlock CreateCellDescriptor(TableCell cell) {
        DocumentPropertyBlock block = new DocumentPropertyBlock();
        block.ThirdTable = new BorderDescriptor(0, 0, 0, 0, false, false);
        block.FirstTable = new BorderDescriptor(0, 0, 0, 0, false, false);
        block.SecondTable = new BorderDescriptor(0, 0, 0, 0, false, false);
        block.FourthTable = new BorderDescriptor(0, 0, 0, 0, false, false);
        block.Header = new CellFormat(0, CellFormat.TextFlow.grpfTFlrtb, CellFormat.VerticalMergeFlag.fvmClear, CellFormat.VerticalAlign.vaTop, CellFormat.Fts.ftsDxa, false, false, false);
        // The width in points is converted to twips and narrowed to short, so the converted width
        // must fit in 16 bits; BuildRowDefinition sums these values into cell boundaries.
        block.StructCount = (short)Units.TwipsFromPoints(cell.Width);
        return block;
    }

    /// <summary>
    /// Returns the row's TableDefinition and, as a side effect, emits every cell's content through
    /// the visitor, which places the cell text ahead of the row mark written by WriteRows.
    /// </summary>
    private TableDefinition BuildRowDefinition(ListSettings row, ContentVisitor visitor) {
        int key = 5;
        TableDefinition definition = new TableDefinition();
        // Version holds the number of cells in the row.
        definition.Version = (short)row.Entries.Count;
        // The visitor's ActionName is saved here; for nested tables it is replaced for the whole
        // row and put back at the end.
        string previousAction = visitor.ActionName;
        if (tableDepth > 1) {
            visitor.ActionName = LanvoDex.Actions.PdfNamedAction.DecryptString("", key);
        }
        for (int cellIndex = 0; cellIndex < row.Entries.Count; cellIndex++) {
            TableCell cell = (TableCell)row.Entries[cellIndex];
            DocumentPropertyBlock cellBlock = CreateCellDescriptor(cell);
            definition.Entries.Add(cellBlock);
            // ShortValues holds cell boundaries: an initial -600 before the first cell, then each
            // boundary as the previous one plus that cell's width.
            if (cellIndex == 0) {
                definition.ShortValues.Add((short)(-600));
            }
            // When this line runs, the list has cellIndex+1 entries, so index cellIndex is the
            // previous boundary; widths 2000 and 1000 give -600, 1400, 2400.
            definition.ShortValues.Add((short)((short)definition.ShortValues[cellIndex] + cellBlock.StructCount));
            // An empty cell gets one empty paragraph, so it still produces a paragraph to carry
            // the in-table properties.
            if (cell.Children.Count == 0) {
                cell.Children.Add(new Paragraph());
            }
            for (int childIndex = 0; childIndex < cell.Children.Count; childIndex++) {
                // At depth 1 the action name is switched just before the last child is visited.
                if (childIndex == cell.Children.Count - 1 && tableDepth == 1) {
                    visitor.ActionName = LanvoDex.Actions.PdfNamedAction.DecryptString("", key);
                }
                ((ContentElement)cell.Children[childIndex]).ApplyVisitor(visitor);
                // A nested table child is followed by an extra empty paragraph, visited the same
                // way.
                if (cell.Children[childIndex] is Table) {
                    Paragraph paragraph = new Paragraph();
                    paragraph.ApplyVisitor(visitor);
                }
                // ActionName is reset after each child, so the next child starts from the same
                // value.
                visitor.ActionName = LanvoDex.Actions.PdfNamedAction.DecryptString("", key);
                PropertyRecord properties = new PropertyRecord();
                properties.Version = 0;
                // After each child, the most recent paragraph properties are merged with the
                // in-table flag, the current depth and a fixed revision id, marking that paragraph
                // as table content.
                properties.Children.Add(SprmRecord.CreateFromBytes(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPFInTable, new byte[] { 1 }));
                properties.Children.Add(SprmRecord.CreateFromInt32(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPItap, tableDepth));
                properties.Children.Add(SprmRecord.CreateFromBytes(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPRsid, new byte[] { 198, 90, 254, 0 }));
                visitor.Loader.ParagraphProperties.MergeLast(properties);
            }
            // Paragraphs in nested tables also get the inner-cell flag.
            if (tableDepth > 1) {
                PropertyRecord innerCell = new PropertyRecord();
                innerCell.Version = 0;
                innerCell.Children.Add(SprmRecord.CreateFromBytes(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPFInnerTableCell, new byte[] { 1 }));
                visitor.Loader.ParagraphProperties.MergeLast(innerCell);
            }
            if (cell.Children.Count == 0) {
                TextPositionMap textMap = visitor.Loader.TextMap;
                string mark;
                if (tableDepth > 1) {
                    mark = LanvoDex.Actions.PdfNamedAction.DecryptString("", key);
                } else {
                    mark = LanvoDex.Actions.PdfNamedAction.DecryptString("", key);
                }
                textMap.AppendText(mark);
                visitor.Loader.ParagraphMarks.Add(visitor.Loader.TextMap.GetLastOffset());
                PropertyRecord markProperties = new PropertyRecord();
                markProperties.Version = 0;
                markProperties.Children.Add(SprmRecord.CreateFromBytes(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPFInTable, new byte[] { 1 }));
                markProperties.Children.Add(SprmRecord.CreateFromInt32(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPItap, tableDepth));
                markProperties.Children.Add(SprmRecord.CreateFromBytes(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPRsid, new byte[] { 198, 90, 254, 0 }));
                visitor.Loader.ParagraphProperties.Add(markProperties, visitor.Loader.TextMap.GetLastOffset());
            }
        }
        // Restores the name saved at entry; at depth 1 the value set inside the loop stays in
        // place.
        if (tableDepth > 1) {
            visitor.ActionName = previousAction;
        }
        return definition;
    }

    /// <summary>
    /// Appends one mark per row to the text map, each with its own property record placed at the
    /// mark's offset; a null table does nothing.
    /// </summary>
    public void WriteRows(Table table, ContentVisitor visitor) {
        int key = 6;
        if (table == null) {
            return;
        }
        try {
            // An Enabled table counts as nested and raises the depth before any row is processed.
            // The finally block lowers it again even when a row throws, so later tables see the
            // right depth.
            if (table.Enabled) {
                tableDepth++;
            }
            foreach (ListSettings row in table.Children) {
                PropertyRecord rowProperties = new PropertyRecord();
                // Rows of nested tables also carry the inner-cell flag.
                if (table.Enabled) {
                    rowProperties.Children.Add(SprmRecord.CreateFromBytes(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPFInnerTableCell, new byte[] { 1 }));
                }
                rowProperties.Children.Add(SprmRecord.CreateFromBytes(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPFInTable, new byte[] { 1 }));
                rowProperties.Children.Add(SprmRecord.CreateFromInt16(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTJc90, table.Level));
                rowProperties.Children.Add(SprmRecord.CreateFromBytes(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPFTtp, new byte[] { 1 }));
                rowProperties.Children.Add(SprmRecord.CreateFromInt32(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPItap, tableDepth));
                // Building the definition here visits all cell content, so the cells' text is
                // appended before this row's mark below.
                rowProperties.Children.Add(SprmRecord.CreateFromBytes(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTDefTable, SerializeToBytes(BuildRowDefinition(row, visitor))));
                rowProperties.Children.Add(SprmRecord.CreateFromBytes((LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum)29706, new byte[] { 0, 0, 160, 4 }));
                rowProperties.Children.Add(SprmRecord.CreateFromBytes((LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum)62996, new byte[] { 1, 0, 0 }));
                rowProperties.Children.Add(SprmRecord.CreateFromBytes((LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum)13845, new byte[] { 0 }));
                // Row height is the row's Spacing in points, converted to twips.
                rowProperties.Children.Add(SprmRecord.CreateFromInt16(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTDyaRowHeight, (short)Units.TwipsFromPoints(row.Spacing)));
                rowProperties.Children.Add(SprmRecord.CreateFromBytes((LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum)63073, new byte[] { 3, 0, 0 }));
                rowProperties.Children.Add(SprmRecord.CreateFromBytes(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTRsid, new byte[] { 120, 34, 215, 0 }));
                rowProperties.Children.Add(SprmRecord.CreateFromInt16(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTJc, table.Level));
                TextPositionMap textMap = visitor.Loader.TextMap;
                string mark;
                if (table.Enabled) {
                    mark = LanvoDex.Actions.PdfNamedAction.DecryptString("", key);
                } else {
                    mark = LanvoDex.Actions.PdfNamedAction.DecryptString("", key);
                }
                // The mark follows the cells, and its end offset is recorded both as a paragraph
                // mark and as the position of this row's property record.
                textMap.AppendText(mark);
                visitor.Loader.ParagraphMarks.Add(visitor.Loader.TextMap.GetLastOffset());
                // Size is recomputed after all sprms are added and before the record is stored.
                rowProperties.RecalculateSize();
                visitor.Loader.ParagraphProperties.Add(rowProperties, visitor.Loader.TextMap.GetLastOffset());
            }
        } finally {
            if (table.Enabled) {
                tableDepth--;
            }
        }
    }
}
