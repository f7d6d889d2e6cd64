/*
 * Reads and writes the per-cell properties of one table row in a binary record stream. Each Read
 * method takes bytes from the BinaryReader given to SetReader and stores what it finds in the
 * CellFormat objects of `cells`. That list is built by ReadCellDefinitions or ReadLegacyCells, or
 * supplied through SetCellList, so one of these must run before the other readers. The Write
 * methods send records through the RecordWriter given to SetWriter, each one an id followed by
 * bytes. WriteCellWidths passes this instance as the ISprmSink to
 * SharedAttributeWriter.WriteGrouped, so the two explicit interface methods can be called back
 * during a write.
 */
using System;
using System.Collections.Generic;
using System.IO;

internal class TableBinaryWriter : ISprmSink
{
    /// <summary>
    /// Shading cells come in groups of this size, so groups 0, 1 and 2 from GetShadingGroup cover
    /// cells 0–21, 22–43 and 44–65.
    /// </summary>
    private const int CellsPerGroup = 22;
    /// <summary>
    /// Every Read method reads from this stream, and none of them checks it for null.
    /// </summary>
    private System.IO.BinaryReader reader;
    /// <summary>
    /// Every Write method writes to this, and none of them checks it for null.
    /// </summary>
    private RecordWriter writer = null;
    /// <summary>
    /// This is the current row's cells. Only SetCellAttribute, SetCellWidths, WriteBorderColors and
    /// WriteAllBorders test it for null. The other methods expect it to be set already.
    /// </summary>
    private CellCollection2 cells = null;
    /// <summary>
    /// WriteCellsRecord writes this in place of a cell's shading when that shading is missing or
    /// has an OwnerBase.
    /// </summary>
    private static readonly ShadingInfo DefaultShading = new ShadingInfo();
    /// <summary>
    /// WriteBorderColors writes this border's color in place of a border that is missing or
    /// default.
    /// </summary>
    private static readonly WelriTec.Formatting.Border DefaultBorder = new WelriTec.Formatting.Border();

    /// <summary>
    /// Turns a property id and a single side into the CellFormat attribute key. Border ids go to
    /// GetBorderKey and padding ids go to GetPaddingKey. Any other id throws.
    /// </summary>
    int ISprmSink.GetAttributeKey(PropertyId2 id, CellFlag side)
    {
        switch (id)
        {
            case PropertyId2.TableSetBorder:
                return GetBorderKey(side);
            case PropertyId2.TableCellPadding:
                return GetPaddingKey(side);
            default:
                throw new InvalidOperationException(string.Format("Unknwon SPRM: 0x{0:x4}", id));
        }
    }

    /// <summary>
    /// Writes one record for the cells from firstCell up to, but not including, lastCell. The range
    /// is end-exclusive, as in the other methods of this class. Ids not listed below throw.
    /// </summary>
    void ISprmSink.WriteSprm(PropertyId2 id, int firstCell, int lastCell, CellFlag sides, object value)
    {
        switch (id)
        {
            case PropertyId2.TableCellNoWrap:
                // Boolean records are written only for the value that needs one: NoWrap only when
                // it is false, HideMark and FitText only when they are true. Any other value
                // writes nothing.
                if (!(bool)value)
                {
                    writer.WriteId(PropertyId2.TableCellNoWrap);
                    // The leading byte is the count of bytes that follow (first, last, value). The
                    // FitText and ColumnWidth records are written without such a count.
                    writer.Write((byte)3);
                    writer.Write((byte)firstCell);
                    writer.Write((byte)lastCell);
                    writer.Write((byte)1);
                }
                break;
            case PropertyId2.TableCellHideMark:
                if ((bool)value)
                {
                    writer.WriteId(PropertyId2.TableCellHideMark);
                    writer.Write((byte)3);
                    writer.Write((byte)firstCell);
                    writer.Write((byte)lastCell);
                    writer.Write((byte)1);
                }
                break;
            case PropertyId2.TableFitText:
                if ((bool)value)
                {
                    writer.WriteId(PropertyId2.TableFitText);
                    writer.Write((byte)firstCell);
                    writer.Write((byte)lastCell);
                    writer.Write((byte)1);
                }
                break;
            case PropertyId2.TableCellWidth:
                // The width comes from firstCell alone, even when the range spans several cells.
                // If its unit matches no case, unit None with value 0 is written. Twips are points
                // × 20, so 36 pt becomes 720; percentages are scaled by 50, so 50 becomes 2500.
                // The cast to short wraps values outside ±32767.
                PreferredWidth2 width = new PreferredWidth2(WidthUnit2.None, 0);
                switch ((WelriTec.WidthType)cells.GetCell(firstCell).WidthUnit)
                {
                    case WelriTec.WidthType.Auto:
                        width = new PreferredWidth2(WidthUnit2.Auto, 0);
                        break;
                    case WelriTec.WidthType.Twip:
                        width = new PreferredWidth2(WidthUnit2.Twip, (int)(short)System.Math.Round((double)(cells.GetCell(firstCell).CellWidth * 20f)));
                        break;
                    case WelriTec.WidthType.Percentage:
                        width = new PreferredWidth2(WidthUnit2.Percent, (int)(short)System.Math.Round((double)(cells.GetCell(firstCell).CellWidth * 50f)));
                        break;
                }
                // The unit and value are written in WriteCellWidth's five-byte layout, and then
                // the width object is closed.
                WriteCellWidth(firstCell, lastCell, (int)width.GetUnit(), (int)width.GetValue());
                width.Close();
                width = null;
                break;
            case PropertyId2.TableCellPadding:
                RowCellWriter.WriteSprm(writer, PropertyId2.TableCellPadding, firstCell, lastCell, sides, value);
                break;
            case PropertyId2.TableVerticalAlign:
                WelriTec.Documents.VerticalAlignment alignment = (WelriTec.Documents.VerticalAlignment)value;
                // An alignment whose numeric value is 0 writes no record.
                if (alignment != 0)
                {
                    writer.WriteId(PropertyId2.TableVerticalAlign);
                    writer.Write((byte)3);
                    writer.Write((byte)firstCell);
                    writer.Write((byte)lastCell);
                    writer.Write((byte)alignment);
                }
                break;
            case PropertyId2.TableSetBorder:
                WriteCellBorder(firstCell, lastCell, (WelriTec.Formatting.Border)value, sides, PropertyId2.TableSetBorder);
                break;
            case PropertyId2.TableColumnWidth:
                // The value is read through its string form as a float in points and written as
                // twips, so "12.5" gives 250. float.Parse uses the current culture.
                int twip = (int)System.Math.Round((double)(float.Parse(value.ToString()) * 20f));
                writer.WriteId(PropertyId2.TableColumnWidth);
                writer.Write((byte)firstCell);
                writer.Write((byte)lastCell);
                writer.Write((short)twip);
                break;
            case PropertyId2.TableTextFlow:
                WelriTec.Documents.TextDirection direction = (WelriTec.Documents.TextDirection)value;
                // A direction of 0 writes nothing. Any other direction is written as an unsigned
                // 16-bit value.
                if (direction != 0)
                {
                    writer.WriteId(PropertyId2.TableTextFlow);
                    writer.Write((byte)firstCell);
                    writer.Write((byte)lastCell);
                    writer.Write((ushort)direction);
                }
                break;
            default:
                throw new InvalidOperationException(string.Format("Unknwon SPRM: 0x{0:x4}", id));
        }
    }

    /// <summary>
    /// range holds the first cell in its low byte and the end cell in the bits from 8 up. Both are
    /// clamped to cells.Count. For example, 0x0502 sets key on cells 2, 3 and 4.
    /// </summary>
    internal void SetCellAttribute(int range, int key, object value)
    {
        if (cells != null)
        {
            int firstCell = System.Math.Min(range & 0xff, cells.Count);
            int lastCell = System.Math.Min(range >> 8, cells.Count);
            for (int index = firstCell; index < lastCell; index++)
                cells.GetCell(index).SetAttr(key, value);
        }
    }

    /// <summary>
    /// Uses the same packed range as SetCellAttribute. width must be a boxed float in points, or
    /// the unboxing throws InvalidCastException. Each Cellx is the previous cell's Cellx plus this
    /// cell's twip width, so cells are processed left to right. For widths of 36 and 72 pt on cells
    /// 0 and 1, Cellx becomes 720 and then 2160. Cells after the range keep their old Cellx.
    /// </summary>
    internal void SetCellWidths(int range, object width)
    {
        if (cells != null)
        {
            int firstCell = System.Math.Min(range & 0xff, cells.Count);
            int lastCell = System.Math.Min(range >> 8, cells.Count);
            for (int index = firstCell; index < lastCell; index++)
            {
                // Round keeps two decimals, and the int cast then drops them, so 10.004 pt gives
                // 200 twips.
                cells.GetCell(index).TwipCellWidth = (int)System.Math.Round((double)((float)width * 20f), 2);
                WelriTec.Formatting.CellFormat format = cells.GetCell(index);
                int previousCellx = index == 0 ? 0 : cells.GetCell(index - 1).Cellx;
                format.Cellx = (short)(previousCellx + cells.GetCell(index).TwipCellWidth);
            }
        }
    }

    /// <summary>
    /// Parses a cell-definition record: a count byte, then count+1 signed 16-bit boundaries, then
    /// per-cell data while the record still has bytes. The new list, the boundary array and the
    /// first boundary are stored on rowFormat under 5100, 5106 and 5102. Boundaries 0, 1440 and
    /// 2880 give two cells, each 1440 twips wide, with Cellx 1440 and 2880.
    /// </summary>
    internal void ReadCellDefinitions(WelriTec.Formatting.RowFormat rowFormat, int length, RowReaderContext context)
    {
        cells = new CellCollection2();
        rowFormat.SetAttr(5100, cells);
        int startPosition = (int)reader.BaseStream.Position;
        int cellCount = reader.ReadByte();
        int[] boundaries = new int[cellCount + 1];
        for (int index = 0; index < boundaries.Length; index++)
            boundaries[index] = reader.ReadInt16();
        rowFormat.SetAttr(5106, boundaries);
        rowFormat.SetAttr(5102, boundaries[0]);
        for (int index = 0; index < cellCount; index++)
        {
            WelriTec.Formatting.CellFormat format = new WelriTec.Formatting.CellFormat();
            // consumed counts from the start of the record, including the count byte and the
            // boundary table. Once length bytes have been read, the remaining cells keep the
            // defaults of a new CellFormat.
            int consumed = (int)reader.BaseStream.Position - startPosition;
            if (consumed < length)
                RowCellWriter.ReadCell(reader, format);
            int cellWidth = boundaries[index + 1] - boundaries[index];
            format.Cellx = (short)boundaries[index + 1];
            format.TwipCellWidth = cellWidth;
            // For contexts later than Word2000, the width read by ReadCell is kept. For contexts
            // later than Word97 it is also kept, but only when ReadCell set both 3014 and 3012.
            // Otherwise the width is replaced with the boundary width in points: 1440 twips gives
            // Twip unit and 72.
            bool keepWidth = context > RowReaderContext.Word2000
                || (context > RowReaderContext.Word97 && format.HasKey(3014) && format.HasKey(3012));
            if (!keepWidth)
            {
                format.WidthUnit = WidthUnit2.Twip;
                format.CellWidth = cellWidth / 20f;
            }
            cells.Add(format);
        }
    }

    /// <summary>
    /// Reads a first index, an end index and one shared signed 16-bit width. It then creates
    /// lastCell − firstCell cells, or none when lastCell ≤ firstCell. Each cell gets vertical
    /// alignment Top, true under 3180 and that twip width, while Cellx is left unset.
    /// </summary>
    internal void ReadLegacyCells(WelriTec.Formatting.RowFormat rowFormat)
    {
        cells = new CellCollection2();
        rowFormat.SetAttr(5100, cells);
        int firstCell = reader.ReadByte();
        int lastCell = reader.ReadByte();
        int cellWidth = reader.ReadInt16();
        for (int index = firstCell; index < lastCell; index++)
        {
            WelriTec.Formatting.CellFormat format = new WelriTec.Formatting.CellFormat();
            format.SetAttr(3060, WelriTec.Documents.VerticalAlignment.Top);
            format.SetAttr(3180, true);
            format.TwipCellWidth = cellWidth;
            cells.Add(format);
        }
    }

    /// <summary>
    /// Marks cells from firstCell up to lastCell under 3040: the first cell becomes Start and the
    /// rest become Continue. Both bytes are read before the bounds check, so the stream moves on
    /// even when the record is ignored.
    /// </summary>
    internal void ReadCellMerges()
    {
        int firstCell = reader.ReadByte();
        int lastCell = reader.ReadByte();
        lastCell = System.Math.Min(lastCell, cells.Count);
        if (firstCell >= cells.Count)
            return;
        cells.GetCell(firstCell).SetAttr(3040, WelriTec.Documents.CellMerge.Start);
        for (int index = firstCell + 1; index < lastCell; index++)
            cells.GetCell(index).SetAttr(3040, WelriTec.Documents.CellMerge.Continue);
    }

    /// <summary>
    /// Reads a cell index and a flag byte: 3 gives Start, 1 gives Continue and anything else gives
    /// None. The result is stored under 3030. An index past the end is ignored, after both bytes
    /// have been read.
    /// </summary>
    internal void ReadCellVerticalAlignment()
    {
        int cellIndex = reader.ReadByte();
        int mergeFlag = reader.ReadByte();
        WelriTec.Documents.CellMerge merge;
        if (mergeFlag == 3)
            merge = WelriTec.Documents.CellMerge.Start;
        else if (mergeFlag == 1)
            merge = WelriTec.Documents.CellMerge.Continue;
        else
            merge = WelriTec.Documents.CellMerge.None;
        if (cellIndex >= cells.Count)
            return;
        cells.GetCell(cellIndex).SetAttr(3030, merge);
    }

    /// <summary>
    /// Reads the range, a side mask, and a width made of a unit byte and a signed 16-bit value. If
    /// the width reports no value, no cell changes. Otherwise each selected side gets value/20, so
    /// 100 becomes 5, and the cell stops sharing the table's paddings.
    /// </summary>
    internal void ReadCellPadding()
    {
        int firstCell = reader.ReadByte();
        int lastCell = reader.ReadByte();
        CellFlag sides = (CellFlag)reader.ReadByte();
        PreferredWidth2 padding = ReadPreferredWidth(reader);
        if (!padding.HasValue())
            return;
        firstCell = System.Math.Min(firstCell, cells.Count);
        lastCell = System.Math.Min(lastCell, cells.Count);
        int value = (int)padding.GetValue();
        for (int index = firstCell; index < lastCell; index++)
        {
            WelriTec.Formatting.CellFormat format = cells.GetCell(index);
            format.SamePaddingsAsTable = false;
            if ((sides & CellFlag.Left) != 0)
                format.SetAttr(3090, value / 20f);
            if ((sides & CellFlag.Top) != 0)
                format.SetAttr(3070, value / 20f);
            if ((sides & CellFlag.Bottom) != 0)
                format.SetAttr(3080, value / 20f);
            if ((sides & CellFlag.Right) != 0)
                format.SetAttr(3100, value / 20f);
        }
    }

    /// <summary>
    /// Reads shading into the cells. For TableDefShading80 the count is length/2 cells, starting at
    /// cell 0. For the other ids, each cell takes 10 bytes, starting at the group's first cell.
    /// </summary>
    internal void WriteRecord(PropertyId2 id, int length)
    {
        if (id == PropertyId2.TableDefShading80)
        {
            int count = System.Math.Min(length / 2, cells.Count);
            for (int index = 0; index < count; index++)
                ReadShading(reader, cells.GetCell(index), id);
            return;
        }
        // A length that is not a multiple of 10 throws unless the remainder is 4. In that case 256
        // is added, so 224 becomes 480 and covers 48 cells from the group start, clamped to
        // cells.Count.
        int remainder = length % 10;
        if (remainder != 0)
        {
            if (remainder != 4)
                throw new InvalidOperationException("invalid SPRM: 0x{0:X4}");
            length += 256;
        }
        int firstCell = GetShadingGroup(id) * CellsPerGroup;
        int endCell = System.Math.Min(firstCell + length / 10, cells.Count);
        for (int index = firstCell; index < endCell; index++)
            ReadShading(reader, cells.GetCell(index), id);
    }

    /// <summary>
    /// Each cell takes four style bytes: top, left, bottom, right. All of them are read, even past
    /// cells.Count, so the stream stays aligned. A style is applied only where that side's border
    /// already exists.
    /// </summary>
    internal void ReadBorderStyles(int length)
    {
        int count = length / 4;
        for (int index = 0; index < count; index++)
        {
            WelriTec.Documents.BorderStyle top = (WelriTec.Documents.BorderStyle)reader.ReadByte();
            WelriTec.Documents.BorderStyle left = (WelriTec.Documents.BorderStyle)reader.ReadByte();
            WelriTec.Documents.BorderStyle bottom = (WelriTec.Documents.BorderStyle)reader.ReadByte();
            WelriTec.Documents.BorderStyle right = (WelriTec.Documents.BorderStyle)reader.ReadByte();
            if (index >= cells.Count)
                continue;
            WelriTec.Formatting.CellFormat format = cells.GetCell(index);
            SetBorderStyle(format, 3110, top);
            SetBorderStyle(format, 3120, left);
            SetBorderStyle(format, 3130, bottom);
            SetBorderStyle(format, 3140, right);
        }
    }

    /// <summary>
    /// Reads the range, a side mask and one border, in the extended form for TableSetBorder and in
    /// the 80 form otherwise. That border is merged into every selected side of every cell in the
    /// clamped range. The sides use the same keys as GetBorderKey.
    /// </summary>
    internal void ReadCellBorders(PropertyId2 id)
    {
        int firstCell = reader.ReadByte();
        int lastCell = reader.ReadByte();
        CellFlag sides = (CellFlag)reader.ReadByte();
        WelriTec.Formatting.Border border;
        if (id == PropertyId2.TableSetBorder)
            border = BorderCodec.ReadBorder(reader, null);
        else
            border = BorderCodec.ReadBorder80(reader, null);
        firstCell = System.Math.Min(firstCell, cells.Count);
        lastCell = System.Math.Min(lastCell, cells.Count);
        for (int index = firstCell; index < lastCell; index++)
        {
            WelriTec.Formatting.CellFormat format = cells.GetCell(index);
            if ((sides & CellFlag.Left) != 0)
                MergeBorder(format, 3120, border);
            if ((sides & CellFlag.Top) != 0)
                MergeBorder(format, 3110, border);
            if ((sides & CellFlag.Bottom) != 0)
                MergeBorder(format, 3130, border);
            if ((sides & CellFlag.Right) != 0)
                MergeBorder(format, 3140, border);
            if ((sides & CellFlag.DiagonalDown) != 0)
                MergeBorder(format, 3150, border);
            if ((sides & CellFlag.DiagonalUp) != 0)
                MergeBorder(format, 3160, border);
        }
    }

    /// <summary>
    /// Copies every entry of the source into the target. Shared keys are overwritten, and keys that
    /// only the target has are kept.
    /// </summary>
    private void CopyBorderProperties(WelriTec.Formatting.Border target, WelriTec.Formatting.Border source)
    {
        Dictionary<int, object> propertiesHash = source.PropertiesHash;
        foreach (KeyValuePair<int, object> entry in propertiesHash)
            target[entry.Key] = entry.Value;
    }

    /// <summary>
    /// The color id selects the side key, and any other id leaves the key at 0. The method reads
    /// length/4 four-byte COLORREF values, one per cell index. A value is applied only to a cell
    /// that already has a border under that key, but every value is consumed.
    /// </summary>
    internal void ReadBorderSet(PropertyId2 id, int length)
    {
        int key = 0;
        switch (id)
        {
            case PropertyId2.TableCellTopColor:
                key = 3110;
                break;
            case PropertyId2.TableCellLeftColor:
                key = 3120;
                break;
            case PropertyId2.TableCellBottomColor:
                key = 3130;
                break;
            case PropertyId2.TableCellRightColor:
                key = 3140;
                break;
        }
        int count = length / 4;
        for (int index = 0; index < count; index++)
        {
            int color = reader.ReadInt32();
            if (index < cells.Count && cells.GetCell(index).HasKey(key))
            {
                WelriTec.Formatting.Border border = (WelriTec.Formatting.Border)cells.GetCell(index).GetAttrValue(key);
                border.Color = ColorCodec.FromColorRef(color);
            }
        }
    }

    /// <summary>
    /// Nothing is written when alreadyInserted is true. Otherwise the record's value is the cell
    /// count shifted left by 8, plus a fixed constant.
    /// </summary>
    internal void WriteTableHeader(bool alreadyInserted)
    {
        if (!alreadyInserted)
            writer.WriteIdAndValue(PropertyId2.TableInsert, (GetCellList().Count << 8) + 23592960);
    }

    /// <summary>
    /// A Start opens a run. The next Start or None closes the open run, which is written from its
    /// start up to that index. A Continue extends the run. A run still open at the end closes at
    /// cells.Count. Start, Continue, None, Start gives merges [0,2) and [3,4). A Continue with no
    /// open run writes nothing.
    /// </summary>
    internal void WriteHorizontalMerges()
    {
        int mergeStart = -1;
        for (int index = 0; index < cells.Count; index++)
        {
            WelriTec.Documents.CellMerge merge = cells.GetCell(index).HorizontalMerge;
            if (merge == WelriTec.Documents.CellMerge.Start || merge == WelriTec.Documents.CellMerge.None)
            {
                if (mergeStart >= 0)
                    WriteHorizontalMerge(mergeStart, index);
                mergeStart = merge == WelriTec.Documents.CellMerge.Start ? index : -1;
            }
        }
        if (mergeStart >= 0)
            WriteHorizontalMerge(mergeStart, cells.Count);
    }

    /// <summary>
    /// When shared is true, widths are grouped under key 3012 by SharedAttributeWriter, with this
    /// instance as the sink. Otherwise each cell whose unit is Auto or None gets its own record,
    /// with unit code 3 and its TwipCellWidth.
    /// </summary>
    internal void WriteCellWidths(bool shared)
    {
        if (shared)
        {
            SharedAttributeWriter.WriteGrouped(cells, 3012, PropertyId2.TableCellWidth, this);
            return;
        }
        for (int index = 0; index < cells.Count; index++)
        {
            WidthUnit2 unit = cells.GetCell(index).WidthUnit;
            if (unit == WidthUnit2.Auto || unit == WidthUnit2.None)
                WriteCellWidth(index, index + 1, 3, cells.GetCell(index).TwipCellWidth);
        }
    }

    /// <summary>
    /// Uses the same flag codes that ReadCellVerticalAlignment decodes: 3 for Start and 1 for
    /// Continue. Cells with any other VerticalMerge value write no record.
    /// </summary>
    internal void MarkVerticalMerges()
    {
        for (int index = 0; index < cells.Count; index++)
        {
            if (cells.GetCell(index).VerticalMerge == WelriTec.Documents.CellMerge.Start)
                WriteVerticalMerge(index, 3);
            else if (cells.GetCell(index).VerticalMerge == WelriTec.Documents.CellMerge.Continue)
                WriteVerticalMerge(index, 1);
        }
    }

    /// <summary>
    /// Swaps in cellList so the shading writer below works on it, then puts the previous list back.
    /// </summary>
    internal void WriteCellsRecord(CellCollection2 cellList, PropertyId2 id)
    {
        CellCollection2 previousCells = cells;
        cells = cellList;
        WriteCellsRecord(id);
        cells = previousCells;
    }

    /// <summary>
    /// Writes nothing when HasShading finds no cell in the id's group with key 3170. For
    /// TableDefShading80 that group is cells 0–21, even though the record spans every cell.
    /// </summary>
    internal void WriteCellsRecord(PropertyId2 id)
    {
        if (!HasShading(id))
            return;
        int group = GetShadingGroup(id);
        bool extended = id != PropertyId2.TableDefShading80;
        int firstCell;
        int endCell;
        if (extended)
        {
            firstCell = group * CellsPerGroup;
            if (firstCell >= cells.Count)
                return;
            endCell = System.Math.Min(cells.Count, (group + 1) * CellsPerGroup);
        }
        else
        {
            firstCell = 0;
            endCell = cells.Count;
        }
        // The length is the cell count times TextureCodec's per-cell size for the chosen form.
        // Anything over 220 throws before any byte is written.
        int length = (endCell - firstCell) * TextureCodec.GetColorLength(extended);
        if (length > 220)
            throw new InvalidOperationException($"");
        writer.WriteId(id);
        writer.Write((byte)length);
        for (int index = firstCell; index < endCell; index++)
        {
            ShadingInfo shading = (ShadingInfo)cells.GetCell(index).GetAttr(3170);
            // Every cell in the span is written, with DefaultShading filling gaps, so entry
            // positions match cell positions.
            if (shading == null || shading.OwnerBase != null)
                shading = DefaultShading;
            TextureCodec.WriteColorOptional(shading, writer, extended);
        }
    }

    /// <summary>
    /// Maps each shading id to its group 0, 1 or 2. Any other id throws.
    /// </summary>
    private static int GetShadingGroup(PropertyId2 id)
    {
        switch (id)
        {
            case PropertyId2.TableDefShading80:
            case PropertyId2.TableDefShading:
            case PropertyId2.TableDefShadingRaw:
                return 0;
            case PropertyId2.TableDefShading2nd:
            case PropertyId2.TableDefShadingRaw2nd:
                return 1;
            case PropertyId2.TableDefShading3rd:
            case PropertyId2.TableDefShadingRaw3rd:
                return 2;
            default:
                throw new InvalidOperationException($"");
        }
    }

    private bool HasShading(PropertyId2 id)
    {
        int group = GetShadingGroup(id);
        int firstCell = group * CellsPerGroup;
        int endCell = System.Math.Min(cells.Count, (group + 1) * CellsPerGroup);
        for (int index = firstCell; index < endCell; index++)
        {
            if (cells.GetCell(index).HasKey(3170))
                return true;
        }
        return false;
    }

    /// <summary>
    /// Writes the counterpart of what ReadCellDefinitions reads. The length is a count byte,
    /// count+1 shorts, 20 bytes per cell and one extra byte, so 3 cells give 1+8+60+1 = 70.
    /// Boundaries begin at the chosen edge plus offset and then add each TwipCellWidth, so 0 with
    /// widths 1440 and 1440 gives 0, 1440, 2880. Stored Cellx values are not read here.
    /// </summary>
    internal void WriteCellDefinitions(bool useRight, int leftPosition, int rightPosition, int offset)
    {
        writer.WriteId(PropertyId2.TableDefTable);
        int length = 1 + (cells.Count + 1) * 2 + cells.Count * 20 + 1;
        writer.Write((short)length);
        writer.Write((byte)cells.Count);
        int position = (useRight ? rightPosition : leftPosition) + offset;
        writer.Write((short)position);
        for (int index = 0; index < cells.Count; index++)
        {
            position += cells.GetCell(index).TwipCellWidth;
            writer.Write((short)position);
        }
        for (int index = 0; index < cells.Count; index++)
        {
            RowCellWriter.WriteCell(cells.GetCell(index), writer);
        }
    }

    /// <summary>
    /// Writes four color records, in the order top, left, bottom, right. Each one does nothing when
    /// cells is null.
    /// </summary>
    internal void WriteBorderDefaults()
    {
        WriteBorderColors(PropertyId2.TableCellTopColor, 3110);
        WriteBorderColors(PropertyId2.TableCellLeftColor, 3120);
        WriteBorderColors(PropertyId2.TableCellBottomColor, 3130);
        WriteBorderColors(PropertyId2.TableCellRightColor, 3140);
    }

    private void WriteBorderColors(PropertyId2 id, int key)
    {
        if (cells == null)
            return;
        writer.WriteId(id);
        // The length byte is four bytes per cell, and one COLORREF follows for each cell in order.
        writer.Write((byte)(cells.Count * 4));
        for (int index = 0; index < cells.Count; index++)
        {
            WelriTec.Formatting.Border border = (WelriTec.Formatting.Border)cells.GetCell(index).GetAttr(key);
            if (border == null || border.IsDefault)
                border = DefaultBorder;
            writer.Write(ColorCodec.ToColorRef(border.Color));
        }
    }

    /// <summary>
    /// The length byte 5 covers the first index, end index, unit byte and two-byte width that
    /// follow.
    /// </summary>
    private void WriteCellWidth(int firstCell, int lastCell, int unit, int width)
    {
        writer.WriteId(PropertyId2.TableCellWidth);
        writer.Write((byte)5);
        writer.Write((byte)firstCell);
        writer.Write((byte)lastCell);
        writer.Write((byte)unit);
        writer.Write((short)width);
    }

    /// <summary>
    /// Writes the start and end-exclusive cell index with no length byte.
    /// </summary>
    private void WriteHorizontalMerge(int firstCell, int lastCell)
    {
        writer.WriteId(PropertyId2.TableMerge);
        writer.Write((byte)firstCell);
        writer.Write((byte)lastCell);
    }

    private void WriteVerticalMerge(int cellIndex, int mergeFlag)
    {
        writer.WriteId(PropertyId2.TableVerticalMerge);
        writer.Write((byte)2);
        writer.Write((byte)cellIndex);
        writer.Write((byte)mergeFlag);
    }

    /// <summary>
    /// Each cell's diagonal-down (3150) and diagonal-up (3160) borders are written twice, first in
    /// the 80 form and then in the extended form. WriteCellBorder skips any border that is null or
    /// default.
    /// </summary>
    internal void WriteAllBorders()
    {
        if (cells != null)
        {
            for (int index = 0; index < cells.Count; index++)
            {
                WriteCellBorder(index, index + 1, (WelriTec.Formatting.Border)cells.GetCell(index).GetAttr(3150), CellFlag.DiagonalDown, PropertyId2.TableSetBorder80);
                WriteCellBorder(index, index + 1, (WelriTec.Formatting.Border)cells.GetCell(index).GetAttr(3150), CellFlag.DiagonalDown, PropertyId2.TableSetBorder);
                WriteCellBorder(index, index + 1, (WelriTec.Formatting.Border)cells.GetCell(index).GetAttr(3160), CellFlag.DiagonalUp, PropertyId2.TableSetBorder80);
                WriteCellBorder(index, index + 1, (WelriTec.Formatting.Border)cells.GetCell(index).GetAttr(3160), CellFlag.DiagonalUp, PropertyId2.TableSetBorder);
            }
        }
    }

    /// <summary>
    /// The length is three range and side bytes plus the codec's border size for the chosen form. A
    /// border equal to a newly built Border is handed to the codec as null.
    /// </summary>
    private void WriteCellBorder(int firstCell, int lastCell, WelriTec.Formatting.Border border, CellFlag sides, PropertyId2 id)
    {
        if (border == null || border.IsDefault)
            return;
        bool extended = id == PropertyId2.TableSetBorder;
        writer.WriteId(id);
        int length = 3 + BorderCodec.GetBorderLength(extended);
        writer.Write((byte)length);
        writer.Write((byte)firstCell);
        writer.Write((byte)lastCell);
        writer.Write((byte)sides);
        WelriTec.Formatting.Border borderToWrite = border.Equals(new WelriTec.Formatting.Border()) ? null : border;
        BorderCodec.WriteBorder(borderToWrite, writer, false, extended);
    }

    /// <summary>
    /// Reads the texture form for TableDefShading80 and the color form otherwise, passing in the
    /// cell's current shading. The attribute is replaced only when the codec returns a non-null
    /// result.
    /// </summary>
    private static void ReadShading(System.IO.BinaryReader input, WelriTec.Formatting.WordAttrCollection attributes, PropertyId2 id)
    {
        ShadingInfo current = (ShadingInfo)attributes.GetAttr(3170);
        ShadingInfo shading;
        if (id == PropertyId2.TableDefShading80)
            shading = TextureCodec.ReadTexture(input, current);
        else
            shading = TextureCodec.ReadColor(input, current);
        if (shading != null)
            attributes.SetAttr(3170, shading);
    }

    /// <summary>
    /// Reads a unit byte followed by a signed 16-bit width.
    /// </summary>
    private static PreferredWidth2 ReadPreferredWidth(System.IO.BinaryReader input)
    {
        WidthUnit2 unit = (WidthUnit2)input.ReadByte();
        int width = input.ReadInt16();
        return new PreferredWidth2(unit, width);
    }

    /// <summary>
    /// Whatever GetOrCreateAttr returns for key is stored back under key when the incoming border
    /// is null. Otherwise the incoming border's properties are copied into it.
    /// </summary>
    private void MergeBorder(WelriTec.Formatting.CellFormat format, int key, WelriTec.Formatting.Border border)
    {
        WelriTec.Formatting.Border existing = (WelriTec.Formatting.Border)format.GetOrCreateAttr(key);
        if (border == null)
            format.SetAttr(key, existing);
        else
            CopyBorderProperties(existing, border);
    }

    /// <summary>
    /// A style for a side that has no border yet is dropped.
    /// </summary>
    private static void SetBorderStyle(WelriTec.Formatting.CellFormat format, int key, WelriTec.Documents.BorderStyle style)
    {
        WelriTec.Formatting.Border border = (WelriTec.Formatting.Border)format.GetAttr(key);
        if (border != null)
            border.BorderType = style;
    }

    /// <summary>
    /// Accepts a single side only. Combined flags throw, as do values not listed.
    /// </summary>
    private static int GetBorderKey(CellFlag side)
    {
        switch (side)
        {
            case CellFlag.Top:
                return 3110;
            case CellFlag.Left:
                return 3120;
            case CellFlag.Bottom:
                return 3130;
            case CellFlag.Right:
                return 3140;
            case CellFlag.DiagonalDown:
                return 3150;
            case CellFlag.DiagonalUp:
                return 3160;
            default:
                throw new InvalidOperationException();
        }
    }

    /// <summary>
    /// Diagonals have no padding and map to 0. Combined flags and unlisted values throw.
    /// </summary>
    private static int GetPaddingKey(CellFlag side)
    {
        switch (side)
        {
            case CellFlag.Top:
                return 3070;
            case CellFlag.Left:
                return 3090;
            case CellFlag.Bottom:
                return 3080;
            case CellFlag.Right:
                return 3100;
            case CellFlag.DiagonalDown:
            case CellFlag.DiagonalUp:
                return 0;
            default:
                throw new InvalidOperationException();
        }
    }

    internal CellCollection2 GetCellList()
    {
        return cells;
    }

    /// <summary>
    /// Later reads and writes act on the given collection itself.
    /// </summary>
    internal void SetCellList(CellCollection2 cellList)
    {
        cells = cellList;
    }

    internal void SetReader(System.IO.BinaryReader input)
    {
        reader = input;
    }

    internal void SetWriter(RecordWriter output)
    {
        writer = output;
    }
}
