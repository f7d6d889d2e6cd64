/*
 * Converts one table cell's binary property records into cell settings and writes them out again.
 * ApplyCellProperties walks the records once and fills the fields. These are width, column span,
 * vertical alignment, text direction, vertical merge, margins, shading, borders and padding. Each
 * later matching record replaces what an earlier one set. GetNamedProperties exposes the fields as
 * a fixed list of entries. WriteTableCell emits only the non-null ones and, for a horizontal
 * merge, walks the following cells of the row through WriteMergeSpan. The fields are the shared
 * state, so ApplyCellProperties has to run before either output method to give them values.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using LanvoDex.Actions;


internal class TableCellConverter : PropertyBase2
{
    /// <summary>
    /// NullValue marks a cell with no merge setting; WriteTableCell writes no merge span when
    /// horizontalMerge holds it.
    /// </summary>
    internal enum WMergeType
    {
        [Description("continue")]
        Continue,
        [Description("restart")]
        Restart,
        [Description("null value")]
        NullValue
    }

    /// <summary>
    /// Built only at the end of ApplyCellProperties, from the last width and unit that any record
    /// supplied.
    /// </summary>
    private TableWidth width;

    private CellSpanValue cellSpan;

    /// <summary>
    /// ApplyCellProperties never assigns this, so it changes only through the HorizontalMerge
    /// setter.
    /// </summary>
    private WMergeType horizontalMerge = WMergeType.NullValue;

    private WMergeType verticalMerge = WMergeType.NullValue;

    private MultiActionNode borders;

    private ShadingProperties shading;

    private CellMargin secondaryMargin;

    /// <summary>
    /// Recreated at the start of each ApplyCellProperties call and set to null there when no
    /// padding entry was added.
    /// </summary>
    private CellWidths cellMargins;

    private ExtendedSettings textDirection;

    private CellMargin margin;

    private VerticalJustification verticalJustification;

    public CellSpanValue CellSpan
    {
        get { return cellSpan; }
        set { cellSpan = value; }
    }

    public WMergeType HorizontalMerge
    {
        get { return horizontalMerge; }
        set { horizontalMerge = value; }
    }

    public WMergeType VerticalMerge
    {
        get { return verticalMerge; }
        set { verticalMerge = value; }
    }

    public ExtendedSettings TextDirection
    {
        get { return textDirection; }
        set { textDirection = value; }
    }

    /// <summary>
    /// cellIndex picks this cell inside records that cover a range of cells. gridColumn and
    /// gridWidths are used only at the end to turn the width into a column span. Records are
    /// applied in stream order, so a later record for the same field overwrites an earlier one.
    /// </summary>
    internal void ApplyCellProperties(CellContext context, PropertyStream properties, int cellIndex, int gridColumn, short[] gridWidths)
    {
        // Width defaults to 0 in dxa units when no record gives one.
        short num4 = 0;
        RecordHeader4.PreferredWidthUnit fts = RecordHeader4.PreferredWidthUnit.ftsDxa;
        cellMargins = new CellWidths();
        foreach (PropertyReader item in properties.xsb())
        {
            LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum sprmEnum = (LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum)item.anpx().znh();
            switch (sprmEnum)
            {
                // The width is the gap between this cell's boundary and the next one, so the
                // boundary list needs at least cellIndex + 2 entries. For example, boundaries 0,
                // 1440, 2880 with cellIndex 1 give 2880 - 1440 = 1440.
                case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTDefTable:
                    {
                        TableDefinition tableDefinition = new TableDefinition();
                        BinaryReader reader = new BinaryReader(new MemoryStream(item.anqa()));
                        tableDefinition.__n5feceb66ffc86f38d952786c(reader);
                        ExtendedRecord record = (ExtendedRecord)tableDefinition.qev()[cellIndex];
                        num4 = (short)((short)tableDefinition.qeu()[cellIndex + 1] - (short)tableDefinition.qeu()[cellIndex]);
                        fts = record.GetHeader().kuf();
                        // Alignment values other than these three leave any earlier
                        // verticalJustification in place.
                        switch (record.GetHeader().kue())
                        {
                            case RecordHeader4.VerticalAlign.vaTop:
                                verticalJustification = new VerticalJustification(VerticalJustification.OmlverticalJustificationType.Top);
                                break;
                            case RecordHeader4.VerticalAlign.vaCenter:
                                verticalJustification = new VerticalJustification(VerticalJustification.OmlverticalJustificationType.Center);
                                break;
                            case RecordHeader4.VerticalAlign.vaBottom:
                                verticalJustification = new VerticalJustification(VerticalJustification.OmlverticalJustificationType.Bottom);
                                break;
                        }
                        // Text flows not listed here leave textDirection unchanged.
                        switch (record.GetHeader().kuc())
                        {
                            case RecordHeader4.TextFlow.grpfTFlrtb:
                                textDirection = new ExtendedSettings(ExtendedSettings.WtextDirectionValue.Lr_tb);
                                break;
                            case RecordHeader4.TextFlow.grpfTFtbrl:
                                textDirection = new ExtendedSettings(ExtendedSettings.WtextDirectionValue.Tb_rl);
                                break;
                            case RecordHeader4.TextFlow.grpfTFbtlr:
                                textDirection = new ExtendedSettings(ExtendedSettings.WtextDirectionValue.Bt_lr);
                                break;
                            case RecordHeader4.TextFlow.grpfTFlrtbv:
                                textDirection = new ExtendedSettings(ExtendedSettings.WtextDirectionValue.Lr_tb_v);
                                break;
                            case RecordHeader4.TextFlow.grpfTFtbrlv:
                                textDirection = new ExtendedSettings(ExtendedSettings.WtextDirectionValue.Tb_rl_v);
                                break;
                        }
                        // Other flag values leave verticalMerge as it was, NullValue by default.
                        switch (record.GetHeader().kud())
                        {
                            case RecordHeader4.VerticalMergeFlag.fvmMerge:
                                verticalMerge = WMergeType.Continue;
                                break;
                            case RecordHeader4.VerticalMergeFlag.fvmRestart:
                                verticalMerge = WMergeType.Restart;
                                break;
                        }
                        margin = new CellMargin(record.GetHeader().kug());
                        secondaryMargin = new CellMargin(record.GetHeader().kuh());
                        break;
                    }
                case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTDefTableShd:
                    ReadShading(item.anqa(), cellIndex);
                    break;
                // The second and third shading records index from an offset of 21 and 43. For
                // example, cellIndex 25 in the second record reads entry 4, bytes 16 to 19.
                case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTDefTableShd2nd:
                    ReadShading(item.anqa(), cellIndex - 21);
                    break;
                case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTDefTableShd3rd:
                    ReadShading(item.anqa(), cellIndex - 43);
                    break;
                // Byte 1 is the first cell covered and byte 2 the end, exclusive, so 0 and 3 cover
                // cells 0, 1 and 2. Byte 3 is the width unit and bytes 4 to 5 the width.
                case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTCellWidth:
                    if (cellIndex >= item.anqa()[1] && cellIndex < item.anqa()[2])
                    {
                        fts = (RecordHeader4.PreferredWidthUnit)item.anqa()[3];
                        num4 = BitConverter.ToInt16(item.anqa(), 4);
                    }
                    break;
                case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTFitText:
                    // This record keeps its cell range in bytes 0 and 1 and its value in byte 2,
                    // one byte earlier than the other range records.
                    if (cellIndex >= item.anqa()[0] && cellIndex < item.anqa()[1])
                    {
                        margin = new CellMargin((int)item.anqa()[2]);
                    }
                    break;
                case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTVertAlign:
                    if (cellIndex >= item.anqa()[1] && cellIndex < item.anqa()[2])
                    {
                        // Values 0, 1 and 2 map to top, center and bottom; any other value is
                        // ignored.
                        switch (item.anqa()[3])
                        {
                            case 0:
                                verticalJustification = new VerticalJustification(VerticalJustification.OmlverticalJustificationType.Top);
                                break;
                            case 1:
                                verticalJustification = new VerticalJustification(VerticalJustification.OmlverticalJustificationType.Center);
                                break;
                            case 2:
                                verticalJustification = new VerticalJustification(VerticalJustification.OmlverticalJustificationType.Bottom);
                                break;
                        }
                    }
                    break;
                case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTSetBrc:
                    // Each matching record builds a new border set, so borders from an earlier
                    // matching record are dropped. Byte 3 is a single bit choosing the slot, and 8
                    // bytes from offset 4 form the border data. A byte 3 that is not one of the
                    // six listed bits leaves an empty set.
                    if (cellIndex >= item.anqa()[1] && cellIndex < item.anqa()[2])
                    {
                        byte[] array = new byte[8];
                        borders = new MultiActionNode();
                        Array.Copy(item.anqa(), 4, array, 0, 8);
                        byte b = item.anqa()[3];
                        switch (b)
                        {
                            case 1:
                                borders.First(new BorderData(array));
                                break;
                            case 2:
                                borders.Second(new BorderData(array));
                                break;
                            case 4:
                                borders.Third(new BorderData(array));
                                break;
                            case 8:
                                borders.Fourth(new BorderData(array));
                                break;
                            case 16:
                                borders.Seventh(new BorderData(array));
                                break;
                            case 32:
                                borders.Eighth(new BorderData(array));
                                break;
                        }
                    }
                    break;
                case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTCellPadding:
                    {
                        // The padding value comes from bytes 5 to 6 and is read before the range
                        // check. Each set bit of byte 3 then adds that same value in dxa to a
                        // side.
                        short padding = BitConverter.ToInt16(item.anqa(), 5);
                        if (cellIndex >= item.anqa()[1] && cellIndex < item.anqa()[2])
                        {
                            byte flags = item.anqa()[3];
                            if ((flags & 1) == 1)
                            {
                                cellMargins.anmt(new TableWidth(TableWidth.OmltableWidthPropertyType.Dxa, padding));
                            }
                            if ((flags & 2) == 2)
                            {
                                cellMargins.anmv(new TableWidth(TableWidth.OmltableWidthPropertyType.Dxa, padding));
                            }
                            if ((flags & 4) == 4)
                            {
                                cellMargins.anmw(new TableWidth(TableWidth.OmltableWidthPropertyType.Dxa, padding));
                            }
                            if ((flags & 8) == 8)
                            {
                                cellMargins.anmt(new TableWidth(TableWidth.OmltableWidthPropertyType.Dxa, padding));
                            }
                        }
                        break;
                    }
            }
        }
        // ftsDxa and any unit not listed stay Dxa.
        TableWidth.OmltableWidthPropertyType omltableWidthPropertyType = TableWidth.OmltableWidthPropertyType.Dxa;
        switch (fts)
        {
            case RecordHeader4.PreferredWidthUnit.ftsNil:
                omltableWidthPropertyType = TableWidth.OmltableWidthPropertyType.Nil;
                break;
            case RecordHeader4.PreferredWidthUnit.ftsAuto:
                omltableWidthPropertyType = TableWidth.OmltableWidthPropertyType.Auto;
                break;
            case RecordHeader4.PreferredWidthUnit.ftsPercent:
                omltableWidthPropertyType = TableWidth.OmltableWidthPropertyType.Pct;
                break;
        }
        width = new TableWidth(omltableWidthPropertyType, num4);
        // num counts the grid columns the cell spans. If the width exceeds its starting column,
        // following column widths are added until the sum reaches it. With gridWidths {1000, 1000,
        // 1000}, gridColumn 0 and width 2500, the sum goes 2000 then 3000, giving a span of 3. A
        // gridColumn past the array end keeps the span at 1.
        int num = 1;
        if (gridColumn < gridWidths.Length && num4 > gridWidths[gridColumn])
        {
            int num2 = gridWidths[gridColumn];
            for (int i = gridColumn + 1; i < gridWidths.Length; i++)
            {
                num++;
                num2 += gridWidths[i];
                if (num2 >= num4)
                {
                    break;
                }
            }
        }
        cellSpan = new CellSpanValue(num);
        // An empty padding set becomes null, so WriteTableCell skips it.
        if (ActionEntry.CountEntries(cellMargins) == 0)
        {
            cellMargins = null;
        }
    }

    /// <summary>
    /// Copies the 4-byte entry at offset index * 4. When index * 2 reaches the data length, entry 0
    /// is used instead. For example, 40 bytes with index 4 give bytes 16 to 19.
    /// </summary>
    private void ReadShading(byte[] data, int index)
    {
        byte[] array = new byte[4];
        if (index * 2 >= data.Length)
        {
            index = 0;
        }
        Array.Copy(data, index * array.Length, array, 0, array.Length);
        shading = new ShadingProperties(array);
    }

    /// <summary>
    /// This cell type exposes no actions.
    /// </summary>
    public ActionInfo[] GetActions()
    {
        return new ActionInfo[0];
    }

    /// <summary>
    /// Returns one entry per field in a fixed order, null fields included. Every name is built by
    /// the same call with the same arguments.
    /// </summary>
    public ActionEntry[] GetNamedProperties()
    {
        ArrayList arrayList = new ArrayList();
        int istate = 18;
        arrayList.Add(new ActionEntry(PdfNamedAction.b("", istate), width));
        arrayList.Add(new ActionEntry(PdfNamedAction.b("", istate), cellSpan));
        arrayList.Add(new ActionEntry(PdfNamedAction.b("", istate), horizontalMerge));
        arrayList.Add(new ActionEntry(PdfNamedAction.b("", istate), verticalMerge));
        arrayList.Add(new ActionEntry(PdfNamedAction.b("", istate), borders));
        arrayList.Add(new ActionEntry(PdfNamedAction.b("", istate), shading));
        arrayList.Add(new ActionEntry(PdfNamedAction.b("", istate), secondaryMargin));
        arrayList.Add(new ActionEntry(PdfNamedAction.b("", istate), cellMargins));
        arrayList.Add(new ActionEntry(PdfNamedAction.b("", istate), textDirection));
        arrayList.Add(new ActionEntry(PdfNamedAction.b("", istate), margin));
        arrayList.Add(new ActionEntry(PdfNamedAction.b("", istate), verticalJustification));
        return (ActionEntry[])arrayList.ToArray(typeof(ActionEntry));
    }

    /// <summary>
    /// Recursive. Each step moves to the next cell of the row and adds one to count while that cell
    /// is continued and its style's merge is not Restart. Reaching the row end, where cell is null,
    /// writes the final count. If the chain meets a Restart or a cell without a style, the method
    /// returns without writing. For example, a cell followed by two Continue cells ends with count
    /// 3.
    /// </summary>
    private void WriteMergeSpan(PropertyWriter writer, int count, ContentBlock cell, bool continued, ResourceMap resources, ElementList row, int rowIndex)
    {
        int num = 1;
        if (cell == null)
        {
            writer.ajmd(new ActionEntry2(PdfNamedAction.b("", num), count.ToString()));
            return;
        }
        if (continued && cell.GetStyle() != null && cell.GetStyle().HorizontalMerge != WMergeType.Restart)
        {
            int index = row.huh().IndexOf(cell);
            ContentBlock next = null;
            if (index < row.huh().Count - 1)
            {
                next = (ContentBlock)row.huh()[index + 1];
            }
            WriteMergeSpan(writer, count + 1, next, true, resources, row, rowIndex);
        }
    }

    /// <summary>
    /// Writes the non-null settings in a fixed order: alignment, borders, shading, span, padding,
    /// then the merge span. Changing this order changes the order of the output.
    /// </summary>
    internal void WriteTableCell(PropertyWriter writer, DocumentContext2 context, ResourceMap resources, ElementList row, ContentBlock cell)
    {
        int istate = 18;
        if (verticalJustification != null)
        {
            verticalJustification.__n5feceb66ffc86f38d952786c(writer, context);
        }
        if (borders != null)
        {
            borders.WriteSlots(writer, context, resources, row, cell);
        }
        if (shading != null)
        {
            shading.WriteBorders(writer);
        }
        if (cellSpan != null)
        {
            writer.ajmd(new ActionEntry2(PdfNamedAction.b(string.Empty, istate), cellSpan.alvr().ToString()));
        }
        if (cellMargins != null)
        {
            cellMargins.anmw(writer);
        }
        // Starts the merge chain at the cell after this one with count 1; if this cell is last in
        // the row, the next cell is null and 1 is written at once.
        if (horizontalMerge != WMergeType.NullValue)
        {
            int index = row.huh().IndexOf(cell);
            ContentBlock next = null;
            if (index < row.huh().Count - 1)
            {
                next = (ContentBlock)row.huh()[index + 1];
            }
            WriteMergeSpan(writer, 1, next, true, resources, row, 0);
        }
    }
}
