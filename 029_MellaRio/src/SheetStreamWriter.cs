/*
 * Encodes one sheet's rows and cells into a binary record stream, grouping rows into blocks of 32.
 * The constructor sizes blockOffsets from the sheet's row range. WriteOutput then either runs
 * WriteCells directly or copies bytes kept earlier. WriteCells walks rows and cells from an
 * IBlockSource. It collects runs of RK numbers or blanks and emits them through WriteRkValues and
 * WriteBlanks, sends formulas to WriteFormula and writes other kinds inline. Row records and cell
 * records wait in two memory streams until FlushBlock writes them with a per-block index, and
 * rowStart, rowEnd, columnStart and recordSpan end up describing the written range.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Runtime.CompilerServices;

partial class SheetStreamWriter
{
    private WorkbookContext sheet;
    private WorkbookWriter workbookWriter;
    private readonly bool isBuffered;
    private MemoryStream bufferedStream;
    private string tempFilePath;
    /// <summary>
    /// Written by WriteCells: rowStart is the first row holding cells and rowEnd ends up one past
    /// the last such row; both are 0 when no row had cells.
    /// </summary>
    internal int rowStart;
    internal int rowEnd;
    /// <summary>
    /// columnStart is the smallest first-cell column over all rows, and recordSpan the largest
    /// one-past-last column written in any row.
    /// </summary>
    internal int columnStart;
    internal int recordSpan;
    internal readonly int reservedIndex;
    /// <summary>
    /// One entry per 32-row block: the offset of that block's index from the start position in the
    /// output; the constructor fills it with one zero per block.
    /// </summary>
    internal IndexList blockOffsets = new IndexList();

    internal SheetStreamWriter(WorkbookWriter writer, int sheetIndex)
    {
        workbookWriter = writer;
        sheet = writer.aasw.asrb.ahgx().few(sheetIndex);
        isBuffered = false;
        reservedIndex = -1;
        if (!isBuffered)
        {
            RowCollection5 rows = sheet.ardu().xkp();
            if (rows.Count > 0)
            {
                // Scans rows from the end for the last one whose index is at most 65535, since
                // WriteCells stops at rows above that limit.
                int lastRow = -1;
                for (int index = rows.Count - 1; index > -1; index--)
                {
                    Row2 row = rows.atjd(index);
                    if (row.arjn <= 65535)
                    {
                        lastRow = row.arjn;
                        break;
                    }
                }
                if (lastRow > -1)
                {
                    // Counts the 32-row blocks from the first row's block to the last row's block;
                    // e.g. first row 5 and last row 70 give 70/32 - 5/32 + 1 = 2 - 0 + 1 = 3.
                    int blockCount = lastRow / 32 - rows.atjd(0).arjn / 32 + 1;
                    for (int block = 0; block < blockCount; block++)
                    {
                        blockOffsets.aowe(0);
                    }
                }
            }
        }
    }

    internal void WriteOutput(BinaryStreamWriter output)
    {
        // Unbuffered sheets are encoded straight into the output; otherwise the bytes kept in a
        // temporary file or in bufferedStream are copied, and the temporary file is deleted
        // afterwards.
        if (!isBuffered)
        {
            WriteCells(output, new NestedItemEnumerator(sheet));
            return;
        }
        if (tempFilePath != null)
        {
            Stream stream = File.OpenRead(tempFilePath);
            GeneralUtils.CopyStream(stream, output.BaseStream);
            stream.Close();
            File.Delete(tempFilePath);
        }
        else if (bufferedStream != null)
        {
            bufferedStream.Seek(0L, SeekOrigin.Begin);
            bufferedStream.WriteTo(output.BaseStream);
        }
    }

    private void WriteCells(BinaryStreamWriter output, IBlockSource source)
    {
        workbookWriter.aasw.asrf(sheet);
        blockOffsets.aowh();
        rowEnd = 0;
        recordSpan = 0;
        Row2 row = source.__n5feceb66ffc86f38d952786c();
        if (row == null)
        {
            rowStart = 0;
            columnStart = 0;
            return;
        }
        MemoryStream cellData = new MemoryStream(128000);
        BinaryStreamWriter cellWriter = new BinaryStreamWriter(cellData);
        MemoryStream rowData = new MemoryStream(640);
        BinaryStreamWriter rowWriter = new BinaryStreamWriter(rowData);
        // Block index offsets are measured from this position.
        int startPosition = (int)output.GetPosition();
        rowStart = -1;
        columnStart = -1;
        int rowIndex = row.arkn();
        // Last row of the current 32-row block; e.g. row 40 gives 40 - 8 + 31 = 63, so the block
        // spans rows 32 to 63.
        int blockEnd = rowIndex - rowIndex % 32 + 31;
        int firstColumn = 0;
        int nextColumn = 0;
        // rkValues, rkKinds and formatIndexes hold the single pending run of adjacent cells: an RK
        // run fills all three in step, a blank run fills only formatIndexes. blockInfo gathers the
        // index entries of the current block.
        ArrayList rkValues = new ArrayList();
        IndexList formatIndexes = new IndexList();
        ArrayList rkKinds = new ArrayList();
        ArrayList blockInfo = new ArrayList();
        while (row != null)
        {
            sheet.ards().ahhw();
            bool hasRowFormat = row.arkr();
            int rowFormat = row.arkh();
            // Format indexes of 4095 or more are replaced with 15, here for the row and below for
            // each cell.
            if (rowFormat >= 4095)
            {
                rowFormat = 15;
            }
            rowIndex = row.arkn();
            // Every block that ends before this row is flushed, including blocks with no rows, so
            // each block gets one entry in blockOffsets; a row above 65535 ends the whole walk.
            while (rowIndex > blockEnd && rowIndex <= 65535)
            {
                FlushBlock(blockInfo, cellData, rowData, output, startPosition);
                blockEnd += 32;
            }
            if (rowIndex > 65535)
            {
                break;
            }
            firstColumn = 0;
            nextColumn = 0;
            EvaluationContext2 cell = source.NextItem();
            if (cell != null)
            {
                firstColumn = cell.GetColumn();
                if (firstColumn < columnStart || columnStart < 0)
                {
                    columnStart = firstColumn;
                }
                while (cell != null)
                {
                    sheet.ards().ahhw();
                    int column = cell.GetColumn();
                    // The cell loop for this row ends at the first column above 255.
                    if (column > 255)
                    {
                        break;
                    }
                    // A gap after an RK run ends it, because a run must cover adjacent columns.
                    if (column > nextColumn && rkValues.Count > 0)
                    {
                        WriteRkValues(cellWriter, rkValues, formatIndexes, rkKinds, rowIndex, nextColumn);
                    }
                    double value;
                    CellKind kind = cell.llj(out value);
                    // A cell of any other kind ends a pending RK run.
                    if (rkValues.Count > 0)
                    {
                        if (kind != CellKind.RkNumber)
                        {
                            WriteRkValues(cellWriter, rkValues, formatIndexes, rkKinds, rowIndex, nextColumn);
                        }
                    }
                    else if (formatIndexes.aowf() > 0)
                    {
                        // A pending blank run is written when a non-blank cell follows or the gap
                        // exceeds 3 columns. A smaller gap is filled with default formats so the
                        // run stays contiguous: blanks at columns 2 and 5 give formats for 3 and
                        // 4, making one run of 4 cells from 2 to 5.
                        if (kind != CellKind.Blank || column - nextColumn > 3)
                        {
                            WriteBlanks(cellWriter, formatIndexes, rowIndex, nextColumn);
                        }
                        else
                        {
                            for (int gap = nextColumn; gap < column; gap++)
                            {
                                formatIndexes.aowe(hasRowFormat ? rowFormat : workbookWriter.aasw.asrf(gap));
                            }
                        }
                    }
                    int format = cell.llb;
                    // A format of -1 means the cell has none of its own, so the row's format is
                    // used when the row has one, otherwise the column's.
                    if (format == -1)
                    {
                        format = hasRowFormat ? rowFormat : workbookWriter.aasw.asrf(column);
                    }
                    if (format >= 4095)
                    {
                        format = 15;
                    }
                    switch (kind)
                    {
                        case CellKind.Boolean:
                        case CellKind.Error:
                            // Each record starts with a tag and its payload length. Here 8 = row 2
                            // + column 2 + format 2 + value 1 + flag 1, and the flag byte is 1 for
                            // an error and 0 for a boolean.
                            cellWriter.Write((short)517);
                            cellWriter.Write((short)8);
                            cellWriter.Write((ushort)rowIndex);
                            cellWriter.Write((short)column);
                            cellWriter.Write((short)format);
                            cellWriter.Write((byte)value);
                            if (kind != CellKind.Boolean)
                            {
                                cellWriter.Write((byte)1);
                            }
                            else
                            {
                                cellWriter.Write((byte)0);
                            }
                            break;
                        // RK numbers are not written yet; they join the pending run and are
                        // written later by WriteRkValues.
                        case CellKind.RkNumber:
                            rkValues.Add(value);
                            formatIndexes.aowe(format);
                            rkKinds.Add(kind);
                            break;
                        case CellKind.Number:
                            cellWriter.Write((short)515);
                            // Payload 14 = row, column and format shorts plus the 8-byte double.
                            cellWriter.Write((short)14);
                            cellWriter.Write((ushort)rowIndex);
                            cellWriter.Write((short)column);
                            cellWriter.Write((short)format);
                            cellWriter.Write(BitConverter.GetBytes(value));
                            break;
                        case CellKind.Formula:
                            WriteFormula(cellWriter, cell, rowIndex, column, format);
                            break;
                        case CellKind.String:
                            cellWriter.Write((short)253);
                            cellWriter.Write((short)10);
                            cellWriter.Write((ushort)rowIndex);
                            cellWriter.Write((short)column);
                            cellWriter.Write((short)format);
                            // For strings, value carries an index written as a 4-byte int, hence
                            // payload 10; negative indexes become 0.
                            int stringIndex = (int)value;
                            if (stringIndex < 0)
                            {
                                stringIndex = 0;
                            }
                            cellWriter.Write(stringIndex);
                            break;
                        // Blanks only join the pending blank run, which WriteBlanks writes later.
                        case CellKind.Blank:
                            formatIndexes.aowe(format);
                            break;
                    }
                    // nextColumn is one past the last cell handled, so it marks where a run must
                    // continue.
                    nextColumn = column + 1;
                    cell = source.NextItem();
                }
                // Any run still pending when the row's cells end is written before the row record.
                if (rkValues.Count > 0)
                {
                    WriteRkValues(cellWriter, rkValues, formatIndexes, rkKinds, rowIndex, nextColumn);
                }
                else if (formatIndexes.aowf() > 0)
                {
                    WriteBlanks(cellWriter, formatIndexes, rowIndex, nextColumn);
                }
            }
            RowRecord rowRecord = new RowRecord();
            // If the row's format was clamped above, the clamped value is set on the row only
            // while its record is written. rowFormat then holds the original value, so the later
            // check restores it.
            if (rowFormat != row.arkh())
            {
                int originalFormat = row.arkh();
                row.arjw(rowFormat);
                rowFormat = originalFormat;
            }
            rowRecord.WriteRowWithBounds(row, firstColumn, nextColumn);
            // The first row of a block adds three entries to blockInfo: the output position where
            // the block's row records will start, that row record's size, and a 0. Nothing reaches
            // the output between flushes, so the position holds. Later rows only append their row
            // record.
            if (blockInfo.Count >= 1)
            {
                rowRecord.__n5feceb66ffc86f38d952786c(rowWriter);
            }
            else
            {
                blockInfo.Add((uint)output.GetPosition());
                long rowPosition = rowData.Position;
                rowRecord.__n5feceb66ffc86f38d952786c(rowWriter);
                blockInfo.Add((uint)(rowData.Position - rowPosition));
                blockInfo.Add(0u);
            }
            if (rowFormat != row.arkh())
            {
                row.arjw(rowFormat);
            }
            // Only rows with cells widen the bounds and add the end offset of their cells within
            // cellData to blockInfo.
            if (nextColumn > 0)
            {
                if (nextColumn > recordSpan)
                {
                    recordSpan = nextColumn;
                }
                if (rowStart < 0)
                {
                    rowStart = rowIndex;
                }
                rowEnd = rowIndex;
                blockInfo.Add((uint)cellData.Position);
            }
            row = source.__n5feceb66ffc86f38d952786c();
        }
        // The last block is flushed even when it holds no rows.
        FlushBlock(blockInfo, cellData, rowData, output, startPosition);
        if (rowStart >= 0)
        {
            // Makes rowEnd one past the last row with cells.
            rowEnd++;
        }
        else
        {
            rowStart = 0;
            columnStart = 0;
        }
    }

    private void WriteFormula(BinaryStreamWriter cellWriter, EvaluationContext2 cell, int rowIndex, int column, int format)
    {
        // A formula cell without aifw writes nothing at all.
        FormulaCellRecord formula = (FormulaCellRecord)cell.llc;
        if (formula.aifw == null)
        {
            return;
        }
        object cachedValue = formula.aify;
        FormulaRecordWriter formulaWriter = new FormulaRecordWriter(formula.aifw);
        // Row and column are narrowed to ushort and byte here.
        formulaWriter.ayss((ushort)rowIndex, (byte)column, (ushort)format, cachedValue, cell.llu(), sheet.ards().ahgo().abxq, sheet.ards().ahgo().abzi());
        formulaWriter.__n5feceb66ffc86f38d952786c(cellWriter);
        // The formula record is followed by at most one extra record. It comes from aigb as an
        // ArrayFormulaWriter packet when awmt() is true or an ImageDataPacket otherwise, else from
        // aigd as a SharedFormulaWriter2 packet.
        if (formula.aigb() != null)
        {
            if (formula.aigb().awmt())
            {
                ArrayFormulaWriter arrayWriter = new ArrayFormulaWriter();
                arrayWriter.riy(formula.aigb());
                arrayWriter.__n5feceb66ffc86f38d952786c(cellWriter);
            }
            else
            {
                ImageDataPacket dataPacket = new ImageDataPacket();
                dataPacket.SetImageData(formula.aigb());
                dataPacket.__n5feceb66ffc86f38d952786c(cellWriter);
            }
        }
        else if (formula.aigd() != null)
        {
            SharedFormulaWriter2 sharedWriter = new SharedFormulaWriter2(formula.aigd());
            sharedWriter.__n5feceb66ffc86f38d952786c(cellWriter);
        }
        if (cachedValue == null)
        {
            return;
        }
        // A cached string that AddressEncoder.aius does not accept, or a Token's text, is written
        // as a following string record; other cached values add nothing.
        string text = null;
        if (cachedValue is string)
        {
            text = (string)cachedValue;
            if (AddressEncoder.aius(text))
            {
                text = null;
            }
        }
        else if (cachedValue is Token)
        {
            text = ((Token)cachedValue).text;
        }
        if (text != null)
        {
            StringRecordWriter stringWriter = new StringRecordWriter(text);
            stringWriter.__n5feceb66ffc86f38d952786c(cellWriter);
        }
    }

    private void FlushBlock(ArrayList blockInfo, MemoryStream cellData, MemoryStream rowData, BinaryStreamWriter output, int startPosition)
    {
        if (blockInfo.Count > 0)
        {
            // Entry 1 becomes the first row record's size minus the block's total row-record
            // bytes, computed in unsigned arithmetic.
            blockInfo[1] = (uint)((uint)blockInfo[1] - rowData.Position);
            // With cell data, the last row's end offset is dropped; without any, only the position
            // and size entries are kept.
            if (cellData.Length >= 1L)
            {
                blockInfo.RemoveAt(blockInfo.Count - 1);
            }
            else
            {
                blockInfo.RemoveRange(2, blockInfo.Count - 2);
            }
            Stream stream = output.BaseStream;
            // Row records go out first, then cell records, and both buffers are emptied for the
            // next block.
            rowData.WriteTo(stream);
            rowData.SetLength(0L);
            cellData.WriteTo(stream);
            cellData.SetLength(0L);
        }
        // The offset is taken before the index is written, so it points at the index itself.
        blockOffsets.aowe((int)output.GetPosition() - startPosition);
        SharedStringTableWriter blockWriter = new SharedStringTableWriter();
        blockWriter.aiwg(blockInfo);
        blockWriter.WriteTo(output);
        blockInfo.Clear();
    }

    private void WriteRkValues(BinaryStreamWriter writer, ArrayList values, IndexList formats, ArrayList kinds, int rowIndex, int column)
    {
        // column arrives one past the run, so subtracting the count gives its first column; e.g.
        // RK cells at 3, 4 and 5 give 6 - 3 = 3, and the closing short is 5.
        int count = values.Count;
        column -= count;
        // A run of several values has payload 6 plus 6 per cell, a format short and the encoded
        // value; a single value is written as a plain number record with its full double instead.
        if (count != 1)
        {
            writer.Write((short)189);
            writer.Write((short)(6 + 6 * count));
            writer.Write((ushort)rowIndex);
            writer.Write((short)column);
            for (int index = 0; index < count; index++)
            {
                writer.Write((short)formats.aowi(index));
                writer.Write(MultipleRkRecord.EncodeRkValue((double)values[index]));
                column++;
            }
            writer.Write((short)(column - 1));
        }
        else
        {
            writer.Write((short)515);
            writer.Write((short)14);
            writer.Write((ushort)rowIndex);
            writer.Write((short)column);
            writer.Write((short)formats.aowi(0));
            writer.Write(BitConverter.GetBytes((double)values[0]));
        }
        // Clearing all three lists ends the run.
        values.Clear();
        formats.aowh();
        kinds.Clear();
    }

    private void WriteBlanks(BinaryStreamWriter writer, IndexList formats, int rowIndex, int column)
    {
        // Same layout as the RK run: the first column is one past the run minus its count, the
        // payload is 6 plus 2 per cell, and a single blank becomes a 6-byte record.
        int count = formats.aowf();
        column -= count;
        if (count != 1)
        {
            writer.Write((short)190);
            writer.Write((short)(6 + 2 * count));
            writer.Write((ushort)rowIndex);
            writer.Write((short)column);
            for (int index = 0; index < count; index++)
            {
                writer.Write((short)formats.aowi(index));
                column++;
            }
            writer.Write((short)(column - 1));
        }
        else
        {
            writer.Write((short)513);
            writer.Write((short)6);
            writer.Write((ushort)rowIndex);
            writer.Write((short)column);
            writer.Write((short)formats.aowi(0));
        }
        formats.aowh();
    }
}
