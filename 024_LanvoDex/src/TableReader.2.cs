/*
 * Turns the tables of a Word-style document into output records by walking its character positions
 * and reading the paragraph property entries found at each one. WriteRowRange is the entry point.
 * It measures column widths with ReadCellBoundaries, collects properties at the first row's end
 * through CollectRows, writes the column and end records, and then calls WriteTable repeatedly.
 * WriteTable calls WriteRow for each row node, and WriteRow recurses into WriteRowRange at level +
 * 1 for nested tables. The position each method returns is where the next call starts. Level 1
 * uses character 7 and the row-end flag as boundaries, while deeper levels use '\r' and the inner
 * flags.
 */
using System;

internal class TableReader
{
    #region 字段
    private DocumentContext context;
    /// <summary>
    /// Every table method reads this document, so it must be set through SetDocument first; while
    /// it is null, the first access throws.
    /// </summary>
    private Document2 document;
    #endregion

    #region 属性
    public Document2 GetDocument()
    {
        return document;
    }

    public void SetDocument(Document2 value)
    {
        document = value;
    }

    public DocumentContext GetContext()
    {
        return context;
    }

    public void SetContext(DocumentContext value)
    {
        context = value;
    }
    #endregion

    #region 方法
    /// <summary>
    /// 获取所有的文件表格信息
    /// </summary>
    /// <param name="stream">源数据</param>
    /// <returns>文件表格信息</returns>
    internal PropertyList CollectRows(StructureStream stream)
    {
        PropertyList rows = new PropertyList();
        foreach (SprmEntry entry in stream.alwi())
        {
            // Entries of table type are kept unchanged, while an entry with code 25707 sends
            // reading to a separate stream instead.
            if (entry.Descriptor().zmd() == StructureKind.SgcType.Table)
            {
                rows.xqw().Add(entry);
            }
            else if (entry.Descriptor().zmb() == 25707)
            {
                // The first four operand bytes give a position in the stream returned by
                // agch().xsi(). The stream is moved there and then passed to the list, which reads
                // from that point.
                document.agch().xsi().BaseStream.Position = System.BitConverter.ToUInt32(entry.OperandBytes(), 0);
                rows.__n5feceb66ffc86f38d952786c(document.agch().xsi());
            }
        }
        return rows;
    }

    /// <summary>
    /// 写入从指定位置开始的表格信息
    /// </summary>
    /// <param name="writer">输出记录</param>
    /// <param name="position">起始位置</param>
    /// <param name="level">层级</param>
    /// <returns>表格结束后的位置</returns>
    internal int WriteRowRange(RecordWriter writer, int position, uint level)
    {
        int current = position;
        StructureStream stream = document.agcn().__n5feceb66ffc86f38d952786c(current);
        TableReader.CellFlags flags = new CellFlags(stream);

        // Widths are measured over the whole table before any row is written, so every row of this
        // table shares one widths array.
        short[] widths = ReadCellBoundaries(current, level);
        int cellEnd = ResolveCellEnd(current, level);
        // Row properties come from the paragraph at the end position found for the first row.
        StructureStream endStream = document.agcn().__n5feceb66ffc86f38d952786c(cellEnd);
        PropertyList rows = CollectRows(endStream);
        // The column record, the table end record and the row properties are written in this
        // order, ahead of the table bodies.
        writer.ahqv(new ColumnRecord(widths));
        writer.ahqv(new TableEnd());
        writer.ahqv().ajlw(document, rows.xqw());

        // A nested level keeps going while the paragraph depth is at least this level, and the
        // outer level keeps going while the paragraph is marked in table. Each pass re-reads the
        // flags at the position WriteTable returned.
        if (level > 1)
        {
            while (flags.TableDepth >= level)
            {
                current = WriteTable(writer, current, widths, level);
                stream = document.agcn().__n5feceb66ffc86f38d952786c(current);
                flags = new TableReader.CellFlags(stream);
            }
        }
        else
        {
            while (flags.InTable)
            {
                current = WriteTable(writer, current, widths, level);
                stream = document.agcn().__n5feceb66ffc86f38d952786c(current);
                flags = new TableReader.CellFlags(stream);
            }
        }
        // The returned position is the first one that is no longer part of this table, and the
        // caller resumes from it.
        return current;
    }

    /// <summary>
    /// 获取表格定义中的列数
    /// </summary>
    /// <param name="rows">表格信息</param>
    /// <returns>列数，没有表格定义时为0</returns>
    internal int CountColumns(PropertyList rows)
    {
        // Only the first sprmTDefTable entry is decoded. TableDefinition parses its operand bytes,
        // and the number of items in qdq() is the column count; with no such entry the result is
        // 0.
        foreach (SprmEntry entry in rows.xqw())
        {
            LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum code = (LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum)entry.Descriptor().zmb();
            if (code == LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTDefTable)
            {
                TableDefinition definition = new TableDefinition();
                System.IO.BinaryReader reader = new System.IO.BinaryReader(new System.IO.MemoryStream(entry.OperandBytes()));
                definition.__n5feceb66ffc86f38d952786c(reader);
                return definition.qdq().Count;
            }
        }
        return 0;
    }

    /// <summary>
    /// 写入一个表格及其所有行
    /// </summary>
    /// <param name="writer">输出记录</param>
    /// <param name="position">起始位置</param>
    /// <param name="widths">列宽</param>
    /// <param name="level">层级</param>
    /// <returns>表格结束后的位置</returns>
    protected int WriteTable(RecordWriter writer, int position, short[] widths, uint level)
    {
        int current = position;
        StructureStream stream = document.agcn().__n5feceb66ffc86f38d952786c(current);
        TableReader.CellFlags flags = new CellFlags(stream);
        TableNode table = new TableNode();
        // Properties for this table node come from the paragraph at the end of its first row, and
        // records covers the range from cellEnd to cellEnd + 1.
        int cellEnd = ResolveCellEnd(current, level);
        StructureStream endStream = document.agcn().__n5feceb66ffc86f38d952786c(cellEnd);
        PropertyList rows = CollectRows(endStream);
        int columnCount = 0;
        StructureRecord[] records = document.agcm().alww(cellEnd, cellEnd + 1);
        if (rows != null)
        {
            table.htk(new RowMarker());
            table.htl().ahqp(document, rows, records);
            // The column count from the table definition later limits how many rows a nested table
            // node takes.
            columnCount = CountColumns(rows);
        }

        int offset = 0;
        int rowIndex = 0;
        if (level > 1)
        {
            // At a nested level the loop ends on a '\r' that closes an inner row, on leaving the
            // table, or once rowIndex reaches the column count. In that last case the position
            // moves one extra step, so with 3 columns it stops after three WriteRow calls, and
            // with no definition (count 0) it stops at once.
            while (true)
            {
                if (document.agcp().agba[current] == '\r' && flags.IsInnerTtp)
                {
                    break;
                }
                if (!flags.InTable)
                {
                    break;
                }
                if (columnCount == rowIndex)
                {
                    current++;
                    break;
                }
                current = WriteRow(table, current, rows, widths, ref offset, rowIndex, level);
                rowIndex++;
                stream = document.agcn().__n5feceb66ffc86f38d952786c(current);
                flags = new TableReader.CellFlags(stream);
            }
        }
        else
        {
            // At the outer level rows are written until a character 7 whose paragraph is marked as
            // row end, or until the paragraph leaves the table.
            while (!(document.agcp().agba[current] == 7 && flags.IsRowEnd) && flags.InTable)
            {
                current = WriteRow(table, current, rows, widths, ref offset, rowIndex, level);
                rowIndex++;
                stream = document.agcn().__n5feceb66ffc86f38d952786c(current);
                flags = new TableReader.CellFlags(stream);
            }
        }
        writer.ahqu().Add(table);
        // Stepping past the final mark makes the returned position the first one after this table
        // node.
        current++;
        return current;
    }

    /// <summary>
    /// 添加表格行
    /// </summary>
    /// <param name="table">表格</param>
    /// <param name="position">起始位置</param>
    /// <param name="rows">表格信息</param>
    /// <param name="widths">列宽</param>
    /// <param name="offset">上一行宽度</param>
    /// <param name="rowIndex">行索引</param>
    /// <param name="level">层级</param>
    /// <returns>行结束后的位置</returns>
    protected int WriteRow(TableNode table, int position, PropertyList rows, short[] widths, ref int offset, int rowIndex, uint level)
    {
        int current = position;
        RowNode row = new RowNode();
        // cellEnd is the position just past the current cell mark, so the loop below covers only
        // this cell's paragraphs.
        int cellEnd = AdvanceCell(position, level);
        if (rows != null)
        {
            row.apco(new RowProperties());
            // offset carries the running total of earlier row widths into this row. Once the
            // properties are built, this row's width from aduf().alur() is added for the next
            // call.
            row.apcp().adug(document, rows, rowIndex, offset, widths);
            offset = offset + row.apcp().aduf().alur();
        }
        while (current < cellEnd)
        {
            StructureStream stream = document.agcn().__n5feceb66ffc86f38d952786c(current);
            TableReader.CellFlags flags = new CellFlags(stream);
            // Paragraphs at or above this nesting level become plain cell markers. Deeper ones
            // start a nested table, which goes into its own RecordWriter through a recursive
            // WriteRowRange call at level + 1; that call returns the position after the nested
            // table.
            if (flags.TableDepth <= level)
            {
                CellMarker marker = new CellMarker();
                row.apcn().Add(marker);
            }
            else
            {
                RecordWriter nested = new RecordWriter();
                row.apcn().Add(nested);
                current = WriteRowRange(nested, current, level + 1u);
            }
        }
        table.htk().Add(row);
        return current;
    }
    #region protected
    /// <summary>
    /// 获取列宽的list
    /// </summary>
    /// <param name="position">起始位置</param>
    /// <param name="level">层级</param>
    /// <returns>列宽的list</returns>
    protected short[] ReadCellBoundaries(int position, uint level)
    {
        // boundaries holds the distinct cell edge values gathered from all rows of the table, and
        // widths is derived from them after sorting.
        System.Collections.ArrayList boundaries = new System.Collections.ArrayList();
        System.Collections.ArrayList widths = new System.Collections.ArrayList();
        int current = position;
        StructureStream stream = document.agcn().__n5feceb66ffc86f38d952786c(current);
        TableReader.CellFlags flags = new CellFlags(stream);
        // current moves to the position after each row, and cellEnd is the row end whose paragraph
        // supplies the flags and entries for the next pass.
        int cellEnd = FindCellEnd(current, out current, level);
        System.Console.Out.WriteLine(LanvoDex.Actions.PdfNamedAction.b("", 0) + cellEnd);
        while (flags.InTable)
        {
            foreach (SprmEntry entry in stream.alwi())
            {
                // In operands of code 54792, byte 2 holds a count and the edge values follow from
                // byte 3 as signed 16-bit integers.
                if (entry.Descriptor().zmb() == 54792)
                {
                    byte[] operand = entry.OperandBytes();
                    if (operand == null || operand.Length < 3)
                    {
                        continue;
                    }
                    byte count = operand[2];
                    for (int i = 0; i < count; i++)
                    {
                        // The loop stops when the right edge at offset 3 + (i + 1) * 2 would run
                        // past the operand. With count 2 the operand needs 9 bytes, and edges are
                        // read at offsets 3, 5 and 7.
                        if (3 + (i + 1) * 2 + 2 > operand.Length)
                        {
                            break;
                        }
                        short left = System.BitConverter.ToInt16(operand, 3 + i * 2);
                        // Contains compares boxed shorts by value, so an edge shared by several
                        // rows is stored only once.
                        if (!boundaries.Contains(left))
                        {
                            boundaries.Add(left);
                        }
                        short right = System.BitConverter.ToInt16(operand, 3 + (i + 1) * 2);
                        if (!boundaries.Contains(right))
                        {
                            boundaries.Add(right);
                        }
                    }
                }
            }
            // The stream and flags for the next pass are taken at the end mark of the row just
            // scanned.
            stream = document.agcn().__n5feceb66ffc86f38d952786c(cellEnd);
            flags = new TableReader.CellFlags(stream);
            int previous = current;
            cellEnd = FindCellEnd(current, out current, level);
            System.Console.Out.WriteLine(LanvoDex.Actions.PdfNamedAction.b("", 0) + cellEnd + LanvoDex.Actions.PdfNamedAction.b("", 0) + level);
            // If FindCellEnd made no progress, the scan would repeat the same row forever, so the
            // loop stops here.
            if (current <= previous)
            {
                break;
            }
        }
        // Sorted edges become widths as the differences between neighbours. Edges 0, 1440 and 3600
        // give widths 1440 and 2160, and fewer than two edges give an empty array.
        boundaries.Sort();
        for (int index = 0; index < boundaries.Count - 1; index++)
        {
            widths.Add((short)((short)boundaries[index + 1] - (short)boundaries[index]));
        }
        return (short[])widths.ToArray(typeof (short));
    }
    /// <summary>
    /// 获取下一个表格数据索引
    /// </summary>
    /// <param name="position">起始位置</param>
    /// <param name="next">下一个表格数据索引</param>
    /// <param name="level">层级</param>
    /// <returns>单元格结束的位置</returns>
    internal int FindCellEnd(int position, out int next, uint level)
    {
        int current = position;
        int cellEnd = current;
        StructureStream stream = document.agcn().__n5feceb66ffc86f38d952786c(current);
        TableReader.CellFlags flags = new CellFlags(stream);
        // Both branches step through paragraph marks. Each pass scans to the next mark, records it
        // as cellEnd, reads the flags there and moves one past it. If the starting paragraph
        // already ends the loop, cellEnd and next both equal position.
        if (level > 1)
        {
            while (true)
            {
                // A nested row ends at a paragraph marked as inner row end or outside the table,
                // as long as it is not nested deeper than this level.
                if ((flags.IsInnerTtp || !flags.InTable) && flags.TableDepth <= level)
                {
                    break;
                }
                while (document.agcp().agba[current] != '\r' && document.agcp().agba.Length - 1 != current)
                {
                    current++;
                }
                cellEnd = current;
                stream = document.agcn().__n5feceb66ffc86f38d952786c(current);
                flags = new TableReader.CellFlags(stream);
                // Reaching the last character stops the scan without stepping past it, so next
                // never exceeds the last index.
                if (document.agcp().agba.Length - 1 == current)
                {
                    break;
                }
                current++;
            }
        }
        else
        {
            // At the outer level the marks are character 7, and the loop ends on a paragraph
            // marked as row end or outside the table.
            while (!flags.IsRowEnd && flags.InTable)
            {
                while (document.agcp().agba[current] != 7 && document.agcp().agba.Length - 1 != current)
                {
                    current++;
                }
                cellEnd = current;
                stream = document.agcn().__n5feceb66ffc86f38d952786c(current);
                flags = new TableReader.CellFlags(stream);
                if (document.agcp().agba.Length - 1 == current)
                {
                    break;
                }
                current++;
            }
        }
        // next is one past the final mark reached, and cellEnd is that mark itself.
        next = current;
        return cellEnd;
    }
    /// <summary>
    /// 获取下一个表格数据索引
    /// </summary>
    /// <param name="position">起始位置</param>
    /// <param name="level">层级</param>
    /// <returns>下一个表格数据索引</returns>
    protected int ResolveCellEnd(int position, uint level)
    {
        int next;
        return FindCellEnd(position, out next, level);
    }
    /// <summary>
    /// 获取单元格结束后的位置
    /// </summary>
    /// <param name="position">起始位置</param>
    /// <param name="level">层级</param>
    /// <returns>单元格结束后的位置</returns>
    protected int AdvanceCell(int position, uint level)
    {
        int current = position;
        // Nested cells end at the first paragraph flagged as inner cell, and outer cells end at
        // the next character 7. Either scan stops at the last index, and the result is one past
        // the end found, so position 10 with a 7 at 14 gives 15.
        if (level > 1)
        {
            StructureStream stream = document.agcn().__n5feceb66ffc86f38d952786c(position);
            TableReader.CellFlags flags = new CellFlags(stream);
            while (!flags.IsInnerCell && current < document.agcp().agba.Length - 1)
            {
                current++;
                stream = document.agcn().__n5feceb66ffc86f38d952786c(current);
                flags = new TableReader.CellFlags(stream);
            }
            current++;
        }
        else
        {
            while (current < document.agcp().agba.Length - 1 && document.agcp().agba[current] != 7)
            {
                current++;
            }
            current++;
        }
        return current;
    }
    #endregion
    #endregion
    /// <summary>
    /// Table flags for one paragraph, decoded from the property entries of one stream; flags
    /// missing from the stream stay false and the depth stays 0.
    /// </summary>
    internal class CellFlags
    {
        #region 字段
        public bool InTable;
        public bool IsRowEnd;
        public bool IsInnerTtp;
        public bool IsInnerCell;
        public uint TableDepth;
        #endregion
        #region 构造


        /// <summary>
        /// 构造单元数据
        /// </summary>
        /// <param name="stream">源数据</param>
        public CellFlags(StructureStream stream)
        {
            foreach (SprmEntry entry in stream.alwi())
            {
                switch ((LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum)entry.Descriptor().zmb())
                {
                    case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPFInTable:
                        InTable = entry.OperandBytes()[0] == 1;
                        break;
                    case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPItap:
                        // The depth is read as four bytes from the operand. Any positive depth
                        // marks the paragraph as in a table even without sprmPFInTable, but a
                        // later sprmPFInTable entry in the same stream still overwrites InTable.
                        TableDepth = System.BitConverter.ToUInt32(entry.OperandBytes(), 0);
                        if (TableDepth > 0)
                            InTable = true;
                        break;
                    case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPFTtp:
                        IsRowEnd = entry.OperandBytes()[0] == 1;
                        break;
                    case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPFInnerTableCell:
                        IsInnerCell = entry.OperandBytes()[0] == 1;
                        break;
                    case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPFInnerTtp:
                        IsInnerTtp = entry.OperandBytes()[0] == 1;
                        break;
                }
            }
        }
        #endregion
    }

    #region 构造


    /// <summary>
    /// 构造文件表格输出对象
    /// </summary>
    public TableReader()
    {
    }
    #endregion
}
