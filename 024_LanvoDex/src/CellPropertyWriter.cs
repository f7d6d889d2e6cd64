/*
 * Converts one table cell's binary property records into cell settings, keeps them in fields, and
 * writes them out later. ApplyCellProperties must run first: it walks the row's property records
 * in order, so a later matching record overwrites an earlier one, and it leaves width, span,
 * alignment, shading, borders, margins, text direction and merge state in the fields.
 * GetNamedProperties exposes those fields as named pairs. WriteCell emits the non-null ones and,
 * for a horizontally merged cell, walks the following cells of the row to count the merge.
 */
using System;
using System.Collections;
using System.IO;
using System.ComponentModel;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.Doc.Structures;


internal class CellPropertyWriter : ActionBase4
{
    /// <summary>
    /// Built from the unit and width found in ApplyCellProperties; stays null until that method
    /// runs.
    /// </summary>
    private TableWidth cellWidth;
    private NumberValue columnSpan;
    private BorderSet2 borders;
    private ShadingProperties shading;
    private ActionSource noWrap;
    private TableCellProperties cellMargins;
    private ColumnSpacingSetting direction;
    /// <summary>
    /// The DescriptionAttribute texts give each value a readable name; NullValue marks a cell with
    /// no merge setting.
    /// </summary>
    internal enum WMergeType
    {
        [DescriptionAttribute("continue")]
        Continue = 0,
        [DescriptionAttribute("restart")]
        Restart = 1,
        [DescriptionAttribute("null value")]
        NullValue = 2
    }

    /// <summary>
    /// NullValue by default, so WriteCell writes no horizontal merge unless a caller sets another
    /// value.
    /// </summary>
    private WMergeType horizontalMerge = WMergeType.NullValue;
    private ActionSource fitText;
    private VerticalAlignmentProperty verticalAlignment;


    /// <summary>
    /// ApplyCellProperties replaces any value set here with the span it computes from the grid
    /// widths.
    /// </summary>
    public NumberValue ColumnSpan
    {
        get
        {
            return this.columnSpan;
        }
        set
        {
            columnSpan = value;
        }
    }


    public WMergeType HorizontalMerge
    {
        get
        {
            return this.horizontalMerge;
        }
        set
        {
            horizontalMerge = value;
        }
    }

    /// <summary>
    /// Set only from the vertical merge flag in a sprmTDefTable record; a flag other than merge or
    /// restart leaves NullValue.
    /// </summary>
    private WMergeType verticalMerge = WMergeType.NullValue;

    public WMergeType VerticalMerge
    {
        get
        {
            return this.verticalMerge;
        }
        set
        {
            verticalMerge = value;
        }
    }


    /// <summary>
    /// ApplyCellProperties replaces this value when a sprmTDefTable record carries one of the five
    /// text flows it maps.
    /// </summary>
    public ColumnSpacingSetting Direction
    {
        get
        {
            return this.direction;
        }
        set
        {
            direction = value;
        }
    }


    /// <summary>
    /// cellIndex picks this cell inside each record's per-cell data, and gridIndex is the grid
    /// column where the cell starts, used to work out how many grid columns its width covers. Width
    /// starts at zero with unit ftsDxa, so a row with no width record gives a zero-width cell.
    /// cellMargins is replaced on each call, so margins never carry over from a previous cell.
    /// </summary>
    internal void ApplyCellProperties(DocumentContext5 document, ObjectInfo info, int cellIndex, int gridIndex, short[] gridWidths)
    {
        short width;
        BrushRecord.WidthUnit widthUnit;
        TableWidth.OmltableWidthPropertyType type;
        int span;

        width = 0;
        widthUnit = BrushRecord.WidthUnit.ftsDxa;
        cellMargins = new TableCellProperties();
        // Records are handled in the order GetSprms returns them, so when two records set the same
        // value, the last one wins.
        foreach(SprmRecord record in info.GetSprms())
        {
            switch((SprmEnum)record.Sprm().GetCode())
            {
                case SprmEnum.sprmTDefTable:
                {
                    // The operand holds the column boundaries and one cell record per cell;
                    // indexing with cellIndex and cellIndex + 1 requires the cell to exist in both
                    // lists.
                    TableIndexReader reader = new TableIndexReader();
                    BinaryReader re = new BinaryReader(new MemoryStream(record.OperandData()));
                    reader.Read(re);
                    ShapeStyleRecord current = (ShapeStyleRecord)reader.GetCellRecords()[cellIndex];
                    // The cell width is the distance between its two boundaries, e.g. boundaries
                    // 1440 and 4320 give a width of 2880.
                    width = (short)(((short)reader.GetBoundaries()[cellIndex + 1]) - ((short)reader.GetBoundaries()[cellIndex]));
                    widthUnit = current.GetBrush().GetWidthUnit();
                    // Alignments other than the three mapped ones leave any earlier vertical
                    // alignment in place.
                    switch(current.GetBrush().GetVerticalAlign())
                    {
                        case BrushRecord.VerticalAlign.vaTop:
                            this.verticalAlignment = new VerticalAlignmentProperty(VerticalAlignmentProperty.OmlverticalJustificationType.Top);
                            break;

                        case BrushRecord.VerticalAlign.vaCenter:
                            this.verticalAlignment = new VerticalAlignmentProperty(VerticalAlignmentProperty.OmlverticalJustificationType.Center);
                            break;

                        case BrushRecord.VerticalAlign.vaBottom:
                            this.verticalAlignment = new VerticalAlignmentProperty(VerticalAlignmentProperty.OmlverticalJustificationType.Bottom);
                            break;
                    }
                    switch(current.GetBrush().GetTextFlow())
                    {
                        case BrushRecord.TextFlow.grpfTFlrtb:
                            this.direction = new ColumnSpacingSetting(ColumnSpacingSetting.WtextDirectionValue.Lr_tb);
                            break;

                        case BrushRecord.TextFlow.grpfTFtbrl:
                            this.direction = new ColumnSpacingSetting(ColumnSpacingSetting.WtextDirectionValue.Tb_rl);
                            break;

                        case BrushRecord.TextFlow.grpfTFbtlr:
                            this.direction = new ColumnSpacingSetting(ColumnSpacingSetting.WtextDirectionValue.Bt_lr);
                            break;

                        case BrushRecord.TextFlow.grpfTFlrtbv:
                            this.direction = new ColumnSpacingSetting(ColumnSpacingSetting.WtextDirectionValue.Lr_tb_v);
                            break;

                        case BrushRecord.TextFlow.grpfTFtbrlv:
                            this.direction = new ColumnSpacingSetting(ColumnSpacingSetting.WtextDirectionValue.Tb_rl_v);
                            break;
                    }
                    switch(current.GetBrush().GetVerticalMerge())
                    {
                        case BrushRecord.VerticalMergeFlag.fvmMerge:
                            this.verticalMerge = WMergeType.Continue;
                            break;

                        case BrushRecord.VerticalMergeFlag.fvmRestart:
                            this.verticalMerge = WMergeType.Restart;
                            break;
                    }
                    this.fitText = new ActionSource(current.GetBrush().GetFitText());
                    this.noWrap = new ActionSource(current.GetBrush().GetNoWrap());
                    break;
                }

                case SprmEnum.sprmTDefTableShd3rd:
                    this.SetShading(record.OperandData(), cellIndex - 43);
                    break;

                case SprmEnum.sprmTDefTableShd:
                    this.SetShading(record.OperandData(), cellIndex);
                    break;

                case SprmEnum.sprmTDefTableShd2nd:
                    this.SetShading(record.OperandData(), cellIndex - 21);
                    break;

                // Bytes 1 and 2 of the operand give a half-open cell range [first, limit), so the
                // record applies only when first <= cellIndex < limit. The same check is used by
                // the records that follow.
                case SprmEnum.sprmTSetBrc:
                    if(cellIndex >= record.OperandData()[1] && cellIndex < record.OperandData()[2])
                    {
                        byte[] border = new byte[8];
                        this.borders = new BorderSet2();
                        // The border data is the 8 bytes starting at offset 4; byte 3 is a
                        // single-bit side selector, and values other than the six listed set no
                        // side.
                        Array.Copy(record.OperandData(), 4, border, 0, 8);
                        switch(record.OperandData()[3])
                        {
                            case 1:
                                this.borders.SetTop(new Border2(border));
                                break;

                            case 2:
                                this.borders.SetLeft(new Border2(border));
                                break;

                            case 4:
                                this.borders.SetBottom(new Border2(border));
                                break;

                            case 8:
                                this.borders.SetRight(new Border2(border));
                                break;

                            case 16:
                                this.borders.SetDiagonalDown(new Border2(border));
                                break;

                            case 32:
                                this.borders.SetDiagonalUp(new Border2(border));
                                break;
                        }
                    }
                    break;

                case SprmEnum.sprmTVertAlign:
                    // Byte 3 is 0, 1 or 2 for top, center or bottom; any other value leaves the
                    // alignment unchanged.
                    if(cellIndex >= record.OperandData()[1] && cellIndex < record.OperandData()[2])
                    {
                        switch(record.OperandData()[3])
                        {
                            case 0:
                                this.verticalAlignment = new VerticalAlignmentProperty(VerticalAlignmentProperty.OmlverticalJustificationType.Top);
                                break;

                            case 1:
                                this.verticalAlignment = new VerticalAlignmentProperty(VerticalAlignmentProperty.OmlverticalJustificationType.Center);
                                break;

                            case 2:
                                this.verticalAlignment = new VerticalAlignmentProperty(VerticalAlignmentProperty.OmlverticalJustificationType.Bottom);
                                break;
                        }
                    }
                    break;

                case SprmEnum.sprmTCellPadding:
                {
                    // The padding is read from offset 5 before the range check, so every
                    // sprmTCellPadding operand must be at least 7 bytes long.
                    short padding = BitConverter.ToInt16(record.OperandData(), 5);
                    if(cellIndex >= record.OperandData()[1] && cellIndex < record.OperandData()[2])
                    {
                        // Byte 3 is a bit mask, so one record can set several margins to the same
                        // padding.
                        byte sides = record.OperandData()[3];
                        if((sides & 1) == 1)
                        {
                            cellMargins.PreferredWidth(new TableWidth(TableWidth.OmltableWidthPropertyType.Dxa, padding));
                        }
                        if((sides & 2) == 2)
                        {
                            cellMargins.CellWidth(new TableWidth(TableWidth.OmltableWidthPropertyType.Dxa, padding));
                        }
                        if((sides & 4) == 4)
                        {
                            cellMargins.SpacingBefore(new TableWidth(TableWidth.OmltableWidthPropertyType.Dxa, padding));
                        }
                        if((sides & 8) == 8)
                        {
                            cellMargins.PreferredWidth(new TableWidth(TableWidth.OmltableWidthPropertyType.Dxa, padding));
                        }
                    }
                    break;
                }

                case SprmEnum.sprmTCellWidth:
                    // This overrides the width and unit taken from sprmTDefTable only when it
                    // comes later in the record list.
                    if(cellIndex >= record.OperandData()[1] && cellIndex < record.OperandData()[2])
                    {
                        widthUnit = (BrushRecord.WidthUnit)record.OperandData()[3];
                        width = BitConverter.ToInt16(record.OperandData(), 4);
                    }
                    break;

                case SprmEnum.sprmTFitText:
                    // Unlike the other ranged records, this operand keeps its range in bytes 0 and
                    // 1 and its value in byte 2.
                    if(cellIndex >= record.OperandData()[0] && cellIndex < record.OperandData()[1])
                    {
                        this.fitText = new ActionSource((int)record.OperandData()[2]);
                    }
                    break;
            }
        }

        // Dxa is the default, so a unit outside the listed cases is written as Dxa.
        type = TableWidth.OmltableWidthPropertyType.Dxa;
        switch(widthUnit)
        {
            case BrushRecord.WidthUnit.ftsNil:
                type = TableWidth.OmltableWidthPropertyType.Nil;
                break;

            case BrushRecord.WidthUnit.ftsAuto:
                type = TableWidth.OmltableWidthPropertyType.Auto;
                break;

            case BrushRecord.WidthUnit.ftsPercent:
                type = TableWidth.OmltableWidthPropertyType.Pct;
                break;

            case BrushRecord.WidthUnit.ftsDxa:
            case BrushRecord.WidthUnit.ftsDxaSys:
                type = TableWidth.OmltableWidthPropertyType.Dxa;
                break;
        }
        this.cellWidth = new TableWidth(type, width);
        // The span counts grid columns from gridIndex until their summed width reaches the cell
        // width. With gridWidths {1000, 1500, 2000}, gridIndex 0 and width 2400, the first column
        // is too narrow, the second brings the total to 2500, and span is 2. If the width is never
        // reached, the span covers every remaining column. A gridIndex past the end of the grid,
        // or a width that fits in one column, gives 1.
        span = 1;
        if(gridIndex < gridWidths.Length && width > gridWidths[gridIndex])
        {
            int total = gridWidths[gridIndex];
            int next = gridIndex + 1;
            while(next < gridWidths.Length)
            {
                span++;
                total += gridWidths[next];
                if(total >= width)
                {
                    break;
                }
                next++;
            }
        }
        this.columnSpan = new NumberValue(span);
        // An empty margins object is dropped so that WriteCell writes no margin element for it.
        if(FormField.CountNodes(this.cellMargins) == 0)
        {
            this.cellMargins = null;
        }
    }


    /// <summary>
    /// The data is read as a list of 4-byte shading entries, and entry index starts at byte index *
    /// 4, so index 2 reads bytes 8 to 11. Data shorter than one entry leaves the existing shading
    /// unchanged.
    /// </summary>
    private void SetShading(byte[] data, int index)
    {
        byte[] b = new byte[4];
        if(data == null || data.Length < b.Length)
        {
            return;
        }
        // A negative or out-of-range index falls back to the first entry. The long cast keeps the
        // multiplication from overflowing for large indexes.
        if(index < 0 || ((long)index * b.Length) + b.Length > data.Length)
        {
            index = 0;
        }
        Array.Copy(data, index * b.Length, b, 0, b.Length);
        this.shading = new ShadingProperties(b);
    }


    /// <summary>
    /// A cell property set has no child nodes, so the array is always empty.
    /// </summary>
    public ChildNode[] GetChildNodes()
    {
        return new ChildNode[0];
    }

    /// <summary>
    /// Fields are listed in a fixed order, and fields that are still null are included as well.
    /// </summary>
    public FormField[] GetNamedProperties()
    {
        int num = 4;
        ArrayList list = new ArrayList();
        list.Add(new FormField(PdfNamedAction.Decrypt("%~vf", num), this.cellWidth));
        list.Add(new FormField(PdfNamedAction.Decrypt("%~vf", num), this.columnSpan));
        list.Add(new FormField(PdfNamedAction.Decrypt("%~vf", num), this.horizontalMerge));
        list.Add(new FormField(PdfNamedAction.Decrypt("%~vf", num), this.verticalMerge));
        list.Add(new FormField(PdfNamedAction.Decrypt("%~vf", num), this.borders));
        list.Add(new FormField(PdfNamedAction.Decrypt("%~vf", num), this.shading));
        list.Add(new FormField(PdfNamedAction.Decrypt("%~vf", num), this.noWrap));
        list.Add(new FormField(PdfNamedAction.Decrypt("%~vf", num), this.cellMargins));
        list.Add(new FormField(PdfNamedAction.Decrypt("%~vf", num), this.direction));
        list.Add(new FormField(PdfNamedAction.Decrypt("%~vf", num), this.fitText));
        list.Add(new FormField(PdfNamedAction.Decrypt("%~vf", num), this.verticalAlignment));
        return (FormField[])list.ToArray(typeof(FormField));
    }

    /// <summary>
    /// Walks the cells after the merged one, one recursion level per cell, and adds one to count
    /// each time. A null cell means the row has ended, and only then is the count written. A
    /// following cell with no properties or with a restart merge stops the walk without writing
    /// anything.
    /// </summary>
    private void WriteHorizontalSpan(ElementWriter writer, int count, Cell2 cell, bool isContinuation, StreamObject stream, ContentNode row, int level)
    {
        int num = 1;
        if(cell == null)
        {
            writer.AddEntry(new ActionEntry(PdfNamedAction.Decrypt("%~vf", num), count.ToString()));
            return;
        }
        // A restart marks the start of a new merge, so counting stops there and the new merge is
        // not counted into this one.
        if(!isContinuation || cell.GetProperties() == null || cell.GetProperties().HorizontalMerge == WMergeType.Restart)
        {
            return;
        }
        // IndexOf returns -1 for a cell that is not in the row, which makes the next lookup start
        // at the first child.
        int index = row.GetChildren().IndexOf(cell);
        Cell2 next = null;
        if(index < (row.GetChildren().Count - 1))
        {
            next = (Cell2)row.GetChildren()[index + 1];
        }
        this.WriteHorizontalSpan(writer, count + 1, next, true, stream, row, level);
    }

    /// <summary>
    /// Writes the properties in a fixed order, and the cell must be a child of row for the merge
    /// lookup to find its neighbour. Each part is written only if it is set, so calling this before
    /// ApplyCellProperties writes only a horizontal merge, if a caller has set one.
    /// </summary>
    internal void WriteCell(ElementWriter writer, RenderContext2 context, StreamObject stream, ContentNode row, Cell2 cell)
    {
        if(this.verticalAlignment != null)
        {
            this.verticalAlignment.Write(writer, context);
        }
        if(this.borders != null)
        {
            this.borders.Write(writer, context, stream, row, cell);
        }
        if(this.shading != null)
        {
            this.shading.WriteShading(writer);
        }
        if(this.columnSpan != null)
        {
            writer.AddEntry(new ActionEntry(PdfNamedAction.Decrypt("%~vf", 13), this.columnSpan.Number().ToString()));
        }
        if(this.cellMargins != null)
        {
            this.cellMargins.WriteActions(writer);
        }
        // Counting starts at 1 for this cell and begins with the cell that follows it. For the
        // last cell in the row, next is null, so a count of 1 is written at once.
        if(this.horizontalMerge != WMergeType.NullValue)
        {
            int index = row.GetChildren().IndexOf(cell);
            Cell2 next = null;
            if(index < (row.GetChildren().Count - 1))
            {
                next = (Cell2)row.GetChildren()[index + 1];
            }
            this.WriteHorizontalSpan(writer, 1, next, true, stream, row, 0);
        }
    }
}
