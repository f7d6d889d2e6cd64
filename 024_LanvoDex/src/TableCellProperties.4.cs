/*
 * Builds the properties of one table cell from a group of binary property modifiers and then emits
 * them as attribute items or as writer output. ApplySprms walks every modifier in the group, keeps
 * only those whose operand covers the cell's index, and sets the private fields. After the loop it
 * derives the cell width and the grid span from what it collected. GetAttributes and WriteCell
 * only read those fields, so ApplySprms must run first for their output to reflect the modifiers.
 * WriteCell may start the recursive WriteMergeDepth walk over the table's children.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.IO;


using LanvoDex.General.Paper.Word.Doc.Structures;

internal class TableCellProperties : ElementBase
{
    #region private members fields defintion

    /// <summary>
    /// NullValue means no merge is set; WriteCell starts the merge-depth walk only when
    /// horizontalMerge differs from it, and no shown code besides the property setter changes
    /// horizontalMerge.
    /// </summary>
    private WMergeType horizontalMerge = WMergeType.NullValue;
    private WMergeType verticalMerge = WMergeType.NullValue;
    /// <summary>
    /// Rebuilt at the end of every ApplySprms call, so after that call it is never null.
    /// </summary>
    private ColumnInfo gridSpan;
    private TableWidth width;

    /// <summary>
    /// Set only by SetShading; if no shading modifier matches, it keeps its earlier value, which
    /// may be null.
    /// </summary>
    private ShadingDescriptor shading;

    private CellBorders borders = null;
    /// <summary>
    /// Recreated at the start of each ApplySprms call and set back to null there when no side was
    /// filled, so WriteCell skips it.
    /// </summary>
    private CellMargins margins;

    private ChildElement noWrap = null;
    private TextDirectionContainer textDirection = null;
    private ChildElement fitText = null;
    private VerticalJustificationAction verticalJustification = null;

    #endregion

    #region public member function defintions
    public ColumnInfo GridSpan
    {
        get
        {
            return gridSpan;
        }
        set
        {
            gridSpan = value;
        }
    }

    public WMergeType HorizontalMerge
    {
        get
        {
            return horizontalMerge;
        }
        set
        {
            horizontalMerge = value;
        }
    }

    public WMergeType VerticalMerge
    {
        get
        {
            return verticalMerge;
        }
        set
        {
            verticalMerge = value;
        }
    }

    public TextDirectionContainer TextDirection
    {
        get
        {
            return textDirection;
        }
        set
        {
            textDirection = value;
        }
    }

    #endregion

    #region ElementBase Members

    /// <summary>
    /// Only margins and the locals are reset here; every other field keeps its value from an
    /// earlier call unless a matching modifier overwrites it. When two modifiers set the same
    /// value, such as a table definition and sprmTCellWidth both giving the width, the one later in
    /// the group wins.
    /// </summary>
    internal void ApplySprms(FontLoader element, CellGroup grpprl, int intTableMoveByIndex, int intBtapBrcIndex, Int16[] intCells)
    {
        #region reset staffs
        // These defaults survive when nothing matches, which gives a Dxa width of 0 for the cell.
        Int16 cellWidth = 0; TableCellDescriptor.Fts fts = TableCellDescriptor.Fts.ftsDxa;
        //clear old staffs
        margins = new CellMargins();
        #endregion

        #region loop grpprls
        foreach (Sprm chpx in grpprl.GetSprms())
        {
            SprmEnum sprm = (SprmEnum)chpx.Descriptor().GetCode();
            switch (sprm)
            {
                case SprmEnum.sprmTDefTable:
                    #region consume table definition
                    CellDefinition cellDef;
                    TableDefinition tdefTable = new TableDefinition();
                    // The operand bytes are parsed into a TableDefinition through a BinaryReader
                    // over an in-memory stream.
                    tdefTable.Read(new BinaryReader(new MemoryStream(chpx.OperandBytes())));
                    // The index must address a cell definition and also have a right-hand boundary
                    // at index + 1, since the width below is the gap between two boundaries. This
                    // break leaves only the switch, so the loop goes on with the next modifier.
                    if (intTableMoveByIndex < 0
                        || intTableMoveByIndex >= ((ICollection)tdefTable.GetCellDefinitions()).Count
                        || intTableMoveByIndex + 1 >= ((ICollection)tdefTable.GetBoundaries()).Count)
                    {
                        break;
                    }
                    cellDef = (CellDefinition)(tdefTable.GetCellDefinitions()[intTableMoveByIndex]);
                    // For boundaries 0, 1440, 2880 and index 1, the width is 2880 - 1440 = 1440.
                    cellWidth = (Int16)((Int16)tdefTable.GetBoundaries()[intTableMoveByIndex + 1] - (Int16)tdefTable.GetBoundaries()[intTableMoveByIndex]);

                    fts = cellDef.GetFlags().GetWidthType();
                    // An alignment value outside these three cases leaves verticalJustification as
                    // it was.
                    switch (cellDef.GetFlags().GetVerticalAlign())
                    {
                        case TableCellDescriptor.VerticalAlign.vaTop:
                            verticalJustification = new VerticalJustificationAction(VerticalJustificationAction.OmlverticalJustificationType.Top);
                            break;
                        case TableCellDescriptor.VerticalAlign.vaCenter:
                            verticalJustification = new VerticalJustificationAction(VerticalJustificationAction.OmlverticalJustificationType.Center);
                            break;
                        case TableCellDescriptor.VerticalAlign.vaBottom:
                            verticalJustification = new VerticalJustificationAction(VerticalJustificationAction.OmlverticalJustificationType.Bottom);
                            break;
                    }
                    switch (cellDef.GetFlags().GetTextFlow())
                    {
                        case TableCellDescriptor.TextFlow.grpfTFlrtb:
                            textDirection = new TextDirectionContainer(TextDirectionContainer.WtextDirectionValue.LeftRightTopBottom);
                            break;
                        case TableCellDescriptor.TextFlow.grpfTFtbrl:
                            textDirection = new TextDirectionContainer(TextDirectionContainer.WtextDirectionValue.TopBottomRightLeft);
                            break;
                        case TableCellDescriptor.TextFlow.grpfTFbtlr:
                            textDirection = new TextDirectionContainer(TextDirectionContainer.WtextDirectionValue.BottomTopLeftRight);
                            break;
                        case TableCellDescriptor.TextFlow.grpfTFlrtbv:
                            textDirection = new TextDirectionContainer(TextDirectionContainer.WtextDirectionValue.LeftRightTopBottomVertical);
                            break;
                        case TableCellDescriptor.TextFlow.grpfTFtbrlv:
                            textDirection = new TextDirectionContainer(TextDirectionContainer.WtextDirectionValue.TopBottomRightLeftVertical);
                            break;
                    }
                    // Any other merge flag leaves verticalMerge unchanged rather than clearing it.
                    switch (cellDef.GetFlags().GetVerticalMerge())
                    {
                        case TableCellDescriptor.VerticalMergeFlag.fvmMerge:
                            verticalMerge = WMergeType.Continue;
                            break;
                        case TableCellDescriptor.VerticalMergeFlag.fvmRestart:
                            verticalMerge = WMergeType.Restart;
                            break;
                    }
                    fitText = new ChildElement(cellDef.GetFlags().GetFitText());
                    noWrap = new ChildElement(cellDef.GetFlags().GetNoWrap());
                    #endregion
                    break;
                // Each of the three shading modifiers passes the cell index, shifted by 0, 21 or
                // 43, as a record number. When the shifted number is negative, SetShading returns
                // without touching the shading.
                case SprmEnum.sprmTDefTableShd:
                    SetShading(chpx.OperandBytes(), intTableMoveByIndex);
                    break;
                case SprmEnum.sprmTDefTableShd2nd:
                    SetShading(chpx.OperandBytes(), intTableMoveByIndex - 21);
                    break;
                case SprmEnum.sprmTDefTableShd3rd:
                    SetShading(chpx.OperandBytes(), intTableMoveByIndex - 43);
                    break;
                case SprmEnum.sprmTVertAlign:
                    // The operand carries a cell range in bytes 1 and 2, start inclusive and end
                    // exclusive: start 2 and end 5 covers cells 2, 3 and 4. Byte 3 holds the
                    // alignment code.
                    if (chpx.OperandBytes().Length >= 4 && intTableMoveByIndex >= chpx.OperandBytes()[1] && intTableMoveByIndex < chpx.OperandBytes()[2])
                    {
                        byte pbVertAlign = chpx.OperandBytes()[3];
                        switch (pbVertAlign)
                        {
                            case 0:
                                verticalJustification = new VerticalJustificationAction(VerticalJustificationAction.OmlverticalJustificationType.Top);
                                break;
                            case 1:
                                verticalJustification = new VerticalJustificationAction(VerticalJustificationAction.OmlverticalJustificationType.Center);
                                break;
                            case 2:
                                verticalJustification = new VerticalJustificationAction(VerticalJustificationAction.OmlverticalJustificationType.Bottom);
                                break;
                        }
                    }
                    break;
                case SprmEnum.sprmTSetBrc:
                    // The side code in byte 3 must equal one of the single values below, so a
                    // combined value such as 3 falls to the default and sets no side. The border
                    // is built from the 8 bytes that start at offset 4.
                    if (chpx.OperandBytes().Length >= 12 && intTableMoveByIndex >= chpx.OperandBytes()[1] && intTableMoveByIndex < chpx.OperandBytes()[2])
                    {
                        byte[] wWidth = new byte[8];
                        borders = new CellBorders();
                        Array.Copy(chpx.OperandBytes(), 4, wWidth, 0, 8);
                        byte b = chpx.OperandBytes()[3];
                        switch (b)
                        {
                            case 1:
                                borders.SetTop(new Border(wWidth));
                                break;
                            case 2:
                                borders.SetLeft(new Border(wWidth));
                                break;
                            case 4:
                                borders.SetBottom(new Border(wWidth));
                                break;
                            case 8:
                                borders.SetRight(new Border(wWidth));
                                break;
                            case 16:
                                borders.SetTopLeftToBottomRight(new Border(wWidth));
                                break;
                            case 32:
                                borders.SetTopRightToBottomLeft(new Border(wWidth));
                                break;
                            default:
                                break;
                        }
                    }
                    break;
                case SprmEnum.sprmTCellPadding:
                    // The operand is checked for length before the two bytes at offset 5 are read
                    // as the padding value, so a short operand is skipped whole.
                    if (chpx.OperandBytes().Length < 7)
                    {
                        break;
                    }
                    Int16 padding = BitConverter.ToInt16(chpx.OperandBytes(), 5);
                    if (intTableMoveByIndex >= chpx.OperandBytes()[1] && intTableMoveByIndex < chpx.OperandBytes()[2])
                    {
                        // The side byte is a bit mask that can set several margins at once; for
                        // example, 3 sets the top and left margins to the same padding.
                        byte sides = chpx.OperandBytes()[3];
                        if ((sides & 1) == 1)
                        {
                            margins.SetTop(new TableWidth(TableWidth.OmltableWidthPropertyType.Dxa, padding));
                        }
                        if ((sides & 2) == 2)
                        {
                            margins.SetLeft(new TableWidth(TableWidth.OmltableWidthPropertyType.Dxa, padding));
                        }
                        if ((sides & 4) == 4)
                        {
                            margins.SetBottom(new TableWidth(TableWidth.OmltableWidthPropertyType.Dxa, padding));
                        }
                        if ((sides & 8) == 8)
                        {
                            margins.SetTop(new TableWidth(TableWidth.OmltableWidthPropertyType.Dxa, padding));
                        }
                    }
                    break;
                case SprmEnum.sprmTCellWidth:
                    if (chpx.OperandBytes().Length >= 6 && intTableMoveByIndex >= chpx.OperandBytes()[1] && intTableMoveByIndex < chpx.OperandBytes()[2])
                    {
                        // Byte 3 gives the width type and bytes 4 and 5 give the width. Both
                        // replace the values taken from a table definition earlier in the group.
                        fts = (TableCellDescriptor.Fts)chpx.OperandBytes()[3];
                        cellWidth = BitConverter.ToInt16(chpx.OperandBytes(), 4);
                    }
                    break;
                case SprmEnum.sprmTFitText:
                    // Unlike the other ranged modifiers, this operand keeps its range in bytes 0
                    // and 1 and its value in byte 2.
                    if (chpx.OperandBytes().Length >= 3 && intTableMoveByIndex >= chpx.OperandBytes()[0] && intTableMoveByIndex < chpx.OperandBytes()[1])
                    {
                        fitText = new ChildElement(chpx.OperandBytes()[2]);
                    }
                    break;
                default:
                    break;
            }
        }
        #endregion

        #region cell width
        TableWidth.OmltableWidthPropertyType widthType = TableWidth.OmltableWidthPropertyType.Dxa;
        // Any width type not listed, ftsDxa included, maps to Dxa.
        switch (fts)
        {
            case TableCellDescriptor.Fts.ftsNil:
                widthType = TableWidth.OmltableWidthPropertyType.Nil;
                break;
            case TableCellDescriptor.Fts.ftsAuto:
                widthType = TableWidth.OmltableWidthPropertyType.Auto;
                break;
            case TableCellDescriptor.Fts.ftsPercent:
                widthType = TableWidth.OmltableWidthPropertyType.Pct;
                break;
            default:
                widthType = TableWidth.OmltableWidthPropertyType.Dxa;
                break;
        }
        width = new TableWidth(widthType, cellWidth);
        #endregion

        #region grid span
        int span = 1;
        // The span counts how many grid columns, starting at intBtapBrcIndex, are needed to cover
        // the cell width. For columns 1000, 500, 500, a start index of 0 and a width of 1800, the
        // total grows 1000, 1500, 2000 and stops with a span of 3. A width no wider than the first
        // column, or a start index outside the array, keeps a span of 1. If the columns run out
        // first, the span is the number of columns left.
        if (intBtapBrcIndex >= 0 && intBtapBrcIndex < intCells.Length && cellWidth > intCells[intBtapBrcIndex])
        {
            int covered = intCells[intBtapBrcIndex];
            for (int index = intBtapBrcIndex + 1; index < intCells.Length; index++)
            {
                span++;
                covered += intCells[index];
                if (covered >= cellWidth)
                {
                    break;
                }
            }
        }
        gridSpan = new ColumnInfo(span);
        #endregion

        // A margins object with no sides set is dropped, so neither WriteCell nor GetAttributes
        // gets an empty one.
        if (ActionItem.CountActions(margins) == 0)
        {
            margins = null;
        }
    }

    /// <summary>
    /// Copies one 4-byte shading record, chosen by offset, out of the operand. For a 12-byte
    /// operand, offset 1 copies bytes 4 to 7, and offset 3 would end at byte 16, past the end, so
    /// it falls back to record 0. A negative offset or an operand shorter than one record leaves
    /// shading unchanged.
    /// </summary>
    private void SetShading(byte[] data,int offset)
    {
        byte[] specified = new byte[4];
        if (offset < 0 || data.Length < specified.Length)
        {
            return;
        }
        if ((offset + 1) * specified.Length > data.Length)
        {
            offset = 0;
        }
        Array.Copy(data, offset * specified.Length, specified, 0, specified.Length);
        shading = new ShadingDescriptor(specified);
    }

    public ChildNode[] GetChildNodes()
    {
        return new ChildNode[0];
    }

    /// <summary>
    /// Always returns eleven items in a fixed order, one per field listed, with null fields
    /// included as they are; the enum merge values are passed boxed.
    /// </summary>
    public ActionItem[] GetAttributes()
    {
        ArrayList attribs = new ArrayList();
        string tableTagName = "w_tblPropException";
        attribs.Add(new ActionItem(tableTagName, width));
        attribs.Add(new ActionItem(tableTagName, gridSpan));
        attribs.Add(new ActionItem(tableTagName, horizontalMerge));
        attribs.Add(new ActionItem(tableTagName, verticalMerge));
        attribs.Add(new ActionItem(tableTagName, borders));
        attribs.Add(new ActionItem(tableTagName, shading));
        attribs.Add(new ActionItem(tableTagName, noWrap));
        attribs.Add(new ActionItem(tableTagName, margins));
        attribs.Add(new ActionItem(tableTagName, textDirection));
        attribs.Add(new ActionItem(tableTagName, fitText));
        attribs.Add(new ActionItem(tableTagName, verticalJustification));

        return (ActionItem[])attribs.ToArray(typeof(ActionItem));
    }

    #endregion

    /// <summary>
    /// Writes a w_vMergeDepth value only when the walk runs past the last child. For children A, B,
    /// C where B and C are not Restart, starting at B with tag 1 moves to C with tag 2 and then to
    /// null with tag 3, and writes 3. The walk stops and writes nothing when isAfter is false, a
    /// child has no properties, or a child's HorizontalMerge is Restart. The props and depth
    /// arguments are only passed along.
    /// </summary>
    void WriteMergeDepth(ActionWriter W, int tag, CellRecord nextRow, bool isAfter, ByteBuffer props, TableRow table, int depth)
    {
        if (nextRow == null)
        {
            //close the element
            W.Write(new ActionPair("w_vMergeDepth", tag.ToString()));
            return;
        }

        if (!isAfter || nextRow.GetProperties() == null || nextRow.GetProperties().HorizontalMerge == WMergeType.Restart)
        {
            return;
        }

        // If nextRow is not among the children, IndexOf returns -1, and the walk goes on from the
        // first child.
        int maxDepth = table.Children().IndexOf(nextRow);
        //search next rows
        if (maxDepth < table.Children().Count - 1)
        {
            WriteMergeDepth(W, tag + 1, (CellRecord)table.Children()[maxDepth + 1], true, props, table, depth);
        }
        else
        {
            WriteMergeDepth(W, tag + 1, null, true, props, table, depth);
        }
    }

    /// <summary>
    /// Writes the cell's parts in a fixed order: vertical justification, borders, shading, grid
    /// span as w_cLeft, margins, then the merge depth. Each part is written only when it is set.
    /// </summary>
    internal void WriteCell(ActionWriter W, WriteContext intg, ByteBuffer props, TableRow table, CellRecord nextRow)
    {
        if (verticalJustification != null)
        {
            verticalJustification.Write(W, intg);
        }

        if (borders != null)
        {
            borders.Write(W, intg, props, table, nextRow);
        }

        if (shading != null)
        {
            shading.WriteSprms(W);
        }

        if (gridSpan != null)
        {
            W.Write(new ActionPair("w_cLeft", gridSpan.GetValue().ToString()));
        }

        if (margins != null)
        {
            margins.Write(W);
        }

        if (horizontalMerge != WMergeType.NullValue)
        {
            int intIndex = table.Children().IndexOf(table);
            CellRecord followingRow;
            if (intIndex < table.Children().Count - 1)
            {
                followingRow = (CellRecord)table.Children()[intIndex + 1];
            }
            else
            {
                followingRow = null;
            }
            // The walk starts with tag 1 and isAfter true, so it goes on until it passes the last
            // child or meets a stop condition.
            WriteMergeDepth(W, 1, followingRow, true, props, table, 0);
        }
    }

    #region construction
    /// <summary>
    /// The other fields keep their initializers, so both merges start as NullValue and the
    /// remaining references start as null until ApplySprms runs.
    /// </summary>
    public TableCellProperties()
    {
        verticalJustification = null;

    }


    #endregion
    /// <summary>
    /// NullValue marks an unset merge and is the value that WriteCell tests against.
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
}
