/*
 * Reads and writes the cell-level table properties (SPRMs) of one row in the binary document
 * format. ReadRowFormat or ReadCellFormats create the shared cell list and attach it to the row
 * format. Later read methods (merges, margins, borders, colors, shading) then change cells by
 * index, taking their operands from Reader. Out-of-range indexes are clamped, skipped or read into
 * throwaway objects, so the stream stays aligned. The write methods walk the same list and emit
 * SPRM codes and operands through Writer. Reader, Writer and Cells must be set before the methods
 * that use them run.
 */
using WelriTec.Documents;
using WelriTec.Documents.Converters.BinaryDoc.Tables;
using WelriTec.Formatting;
using System;
using System.IO;

namespace WelriTec.Documents.Converters.BinaryDoc
{
    internal class CellSprmHandler : ICellSprmHandler
    {
        /// <summary>
        /// Shading SPRMs cover the cells in slices of this size: group 0 is cells 0-21, group 1 is
        /// cells 22-43 and group 2 is cells 44-65.
        /// </summary>
        private const int CellsPerShadingGroup = 22;
        /// <summary>
        /// Source of operand bytes for every Read* method, and also for WriteCellOperand and
        /// WriteCellBorder, which consume input too; it is set through the Reader property.
        /// </summary>
        private BinaryReader reader;
        private SprmWriter writer;
        /// <summary>
        /// Cells of the row being processed, shared by all read and write methods; it is replaced
        /// by ReadRowFormat, ReadCellFormats or the Cells setter, and WithCells swaps it
        /// temporarily.
        /// </summary>
        private CellFormatList cells;
        private static readonly ShadingTexture DefaultTexture;
        private static readonly Border DefaultBorder;

        /// <summary>
        /// Maps a SPRM and a single side to the attribute key under which that side is stored. For
        /// example, TSetBrc with Left gives 3120, and TCellPadding with Left gives 3090.
        /// </summary>
        int ICellSprmHandler.GetAttributeKey(SprmCode code, CellAlign align)
        {
            switch (code)
            {
            case SprmCode.TSetBrc:
                return GetBorderKey(align);

            case SprmCode.TCellPadding:
                return GetPaddingKey(align);

            default: throw new InvalidOperationException(string.Format("SPRM {0} not handled!", code));
            }
        }

        /// <summary>
        /// Emits one SPRM covering cells firstCell up to lastCell. The meaning of value depends on
        /// the code: a bool, an alignment, a number, a Border or padding data.
        /// </summary>
        void ICellSprmHandler.WriteCellSprm(SprmCode code, int firstCell, int lastCell, CellAlign align, object value)
        {
            switch (code)
            {
            // The operand is a length byte of 3, then the first cell, the last cell and a flag
            // byte; a true value writes nothing.
            case SprmCode.TFCellNoWrap:
                if ((bool)value)
                    return;
                writer.WriteSprmCode(SprmCode.TFCellNoWrap);
                writer.Write((byte)3);
                writer.Write((byte)firstCell);
                writer.Write((byte)lastCell);
                writer.Write((byte)1);
                break;

            case SprmCode.TCellWidth:
                // The unit comes from the first cell of the range only, and the value argument is
                // not used. A width type outside the three cases keeps None with value 0.
                PreferredWidth preferredWidth = new PreferredWidth(FtsWidth.None, 0);
                var widthType = (WidthType)cells.GetCell(firstCell).WidthUnit;
                switch (widthType)
                {
                case WidthType.Auto:
                    preferredWidth = new PreferredWidth(FtsWidth.Auto, 0);
                    break;

                case WidthType.Twip:
                    // CellWidth is in points, so it is scaled by 20 to twips: 72 pt becomes 1440.
                    preferredWidth = new PreferredWidth(FtsWidth.Point, (short)Math.Round(cells.GetCell(firstCell).CellWidth * (float)20));
                    break;

                case WidthType.Percentage:
                    // Percentages are scaled by 50: 25% becomes 1250.
                    preferredWidth = new PreferredWidth(FtsWidth.Percentage, (short)Math.Round(cells.GetCell(firstCell).CellWidth * (float)50));
                    break;
                }

                this.WriteCellWidth(firstCell, lastCell, (int)preferredWidth.GetUnit(), (int)preferredWidth.GetValue());
                preferredWidth.Close();
                preferredWidth = null;
                break;

            case SprmCode.TVertAlign:
                // Top writes nothing; any other alignment writes length 3, the range and the
                // alignment as one byte.
                var verticalAlignment = (VerticalAlignment)value;
                if (verticalAlignment == VerticalAlignment.Top)
                    return;
                writer.WriteSprmCode(SprmCode.TVertAlign);
                writer.Write((byte)3);
                writer.Write((byte)firstCell);
                writer.Write((byte)lastCell);
                writer.Write((byte)verticalAlignment);
                break;

            case SprmCode.TDxaCol:
                writer.WriteSprmCode(SprmCode.TDxaCol);
                // The value is parsed from its string form, so any boxed number or numeric string
                // works; for example, "36" becomes 720 twips. This operand has no length byte,
                // unlike the other cases.
                int width = (int)Math.Round(float.Parse(value.ToString()) * 20f);
                writer.Write((byte)firstCell);
                writer.Write((byte)lastCell);
                writer.Write((short)width);
                break;

            case SprmCode.TFitText:
                if ((bool)value)
                {
                    writer.WriteSprmCode(SprmCode.TFitText);
                    writer.Write((byte)firstCell);
                    writer.Write((byte)lastCell);
                    writer.Write((byte)1);
                }

                break;

            case SprmCode.TCellHideMark:
                if ((bool)value)
                {
                    writer.WriteSprmCode(SprmCode.TCellHideMark);
                    writer.Write((byte)3);
                    writer.Write((byte)firstCell);
                    writer.Write((byte)lastCell);
                    writer.Write((byte)1);
                }

                break;

            case SprmCode.TTextFlow:
                var textDirection = (TextDirection)value;
                // A direction of zero writes nothing; any other direction is written as two bytes
                // after the range.
                if (textDirection != 0)
                {
                    writer.WriteSprmCode(SprmCode.TTextFlow);
                    writer.Write((byte)firstCell);
                    writer.Write((byte)lastCell);
                    writer.Write((ushort)textDirection);
                }

                break;

            case SprmCode.TSetBrc:
                this.WriteBorderOperand(firstCell, lastCell, (Border)value, align, SprmCode.TSetBrc);
                break;

            case SprmCode.TCellPadding:
                CellFormatCodec.WritePadding(writer, SprmCode.TCellPadding, firstCell, lastCell, align, value);
                break;

            default: throw new InvalidOperationException(string.Format("SPRM {0} not handled!", code));
            }
        }

        /// <summary>
        /// range packs the start index in its low 8 bits and the exclusive end in the bits above.
        /// For example, 0x0301 gives cells 1 and 2. Both ends are clamped to Count, so a range past
        /// the list changes nothing.
        /// </summary>
        internal void SetCellAttribute(int range, int key, object value)
        {
            if (cells != null)
            {
                int index = range & 255;
                int last = range >> 8;
                index = Math.Min(index, cells.Count);
                last = Math.Min(last, cells.Count);
                for (int i = index; i < last; i++)
                {
                    cells.GetCell(i).SetAttr(key, value);
                }
            }

            return;
        }

        /// <summary>
        /// Uses the same packed range as SetCellAttribute. value must be a boxed float in points,
        /// because the unboxing cast fails for any other type.
        /// </summary>
        internal void SetCellWidth(int range, object value)
        {
            if (cells != null)
            {
                int index = range & 255;
                int last = range >> 8;
                index = Math.Min(index, cells.Count);
                last = Math.Min(last, cells.Count);
                for (int i = index; i < last; i++)
                {
                    // Points are scaled to twips: 36 pt becomes 720. The rounding to 2 decimals is
                    // then truncated by the int cast.
                    cells.GetCell(i).TwipCellWidth = (int)Math.Round((float)value * 20f, 2);
                    var cellFormat = cells.GetCell(i);
                    // Each right edge is the previous cell's right edge plus this width. This
                    // requires the cells to be visited in order, so a cell before the range must
                    // already hold its own Cellx. For example, a previous edge of 1440 plus 720
                    // gives 2160.
                    int previousCellx = (i != 0) ? (cells.GetCell(i - 1).Cellx) : 0;
                    cellFormat.Cellx = (short)(previousCellx + cells.GetCell(i).TwipCellWidth);
                }

                return;
            }

            return;
        }

        /// <summary>
        /// Parses the cell definition table: a count byte, count+1 boundary positions as shorts,
        /// then one definition per cell. The new list replaces any earlier one and is registered on
        /// rowFormat before it is filled.
        /// </summary>
        internal void ReadRowFormat(RowFormat rowFormat, int definitionLimit, NFibEnum nFib)
        {
            cells = new CellFormatList();
            rowFormat.SetAttr(5100, cells);
            int start = (int)reader.BaseStream.Position;
            int count = reader.ReadByte();
            // The boundaries hold one more entry than the cells. Cell j spans positions[j] to
            // positions[j+1].
            int[] positions = new int[count + 1];
            for (int i = 0; i < positions.Length; i++)
            {
                positions[i] = reader.ReadInt16();
            }

            rowFormat.SetAttr(5106, positions);
            // The first boundary is the row's left edge, stored separately from the full boundary
            // array.
            rowFormat.SetAttr(5102, positions[0]);
            for (int j = 0; j < count; j++)
            {
                var cellFormat = new CellFormat();
                int offset = (int)reader.BaseStream.Position - start;
                // A definition is read only while the bytes consumed since the count byte stay
                // below definitionLimit. Cells beyond that point keep a default CellFormat but
                // still get their widths from the boundaries.
                if (offset < definitionLimit)
                {
                    CellFormatCodec.ReadCellDefinition(reader, cellFormat);
                }

                // With boundaries [0, 1440, 2880], cell 0 gets width 1440 and Cellx 1440.
                int width = positions[j + 1] - positions[j];
                cellFormat.Cellx = (short)positions[j + 1];
                cellFormat.TwipCellWidth = width;
                // A file with nFib above 217 always keeps the stored preferred width. A file above
                // NFib193 keeps it only when the cell already has keys 3014 and 3012. Otherwise
                // the width becomes a point value taken from the boundaries: 1440 twips gives 72
                // pt.
                bool keepWidth = (int)nFib > 217 ||
                                 (nFib > NFibEnum.NFib193 && cellFormat.HasKey(3014) && cellFormat.HasKey(3012));
                if (!keepWidth)
                {
                    cellFormat.WidthUnit = FtsWidth.Point;
                    cellFormat.CellWidth = width / 20f;
                }

                cells.Add(cellFormat);
            }
        }

        /// <summary>
        /// Builds a fresh list of last-first identical cells, each with the given twip width, top
        /// alignment and attribute 3180 set to true. The new cells are indexed from 0 whatever
        /// first is, and last &lt;= first gives an empty list.
        /// </summary>
        internal void ReadCellFormats(RowFormat rowFormat)
        {
            cells = new CellFormatList();
            rowFormat.SetAttr(5100, cells);
            int first = reader.ReadByte();
            int last = reader.ReadByte();
            int width = reader.ReadInt16();
            int i = first;
            while (i < last)
            {
                var cellFormat = new CellFormat();
                cellFormat.SetAttr(3060, VerticalAlignment.Top);
                cellFormat.SetAttr(3180, true);
                cellFormat.TwipCellWidth = width;
                cells.Add(cellFormat);
                i++;
            }
        }

        /// <summary>
        /// The first cell starts a horizontal merge, and each later cell up to the clamped last
        /// continues it. With 3 cells, first 1 and last 4: cell 1 becomes Start and cell 2 becomes
        /// Continue. Both bytes are read before the bounds check, so the stream advances even when
        /// nothing is set.
        /// </summary>
        internal void ReadCellMerge()
        {
            int first = reader.ReadByte();
            int last = reader.ReadByte();
            last = Math.Min(last, cells.Count);
            if (first >= cells.Count)
                return;
            cells.GetCell(first).SetAttr(3040, (object)CellMerge.Start);
            for (int i = first + 1; i < last; i++)
            {
                cells.GetCell(i).SetAttr(3040, (object)CellMerge.Continue);
            }
        }

        internal void ReadVerticalMerge()
        {
            int index = reader.ReadByte();
            int flags = reader.ReadByte();
            // Flag 3 marks the start of a vertical merge and flag 1 a continuation; any other
            // value clears it. ApplyVerticalMerge writes the same two values.
            bool isContinue = flags == 1;
            bool isStart = flags == 3;
            CellMerge merge = isStart ? CellMerge.Start : isContinue ? CellMerge.Continue : CellMerge.None;
            if (index >= cells.Count)
                return;
            cells.GetCell(index).SetAttr(3030, merge);
        }

        /// <summary>
        /// The operand is 6 bytes: first, last, a side mask and a 3-byte preferred width. The
        /// margin is in twips and is stored in points, so 108 becomes 5.4.
        /// </summary>
        internal void ReadCellMargins()
        {
            int first = reader.ReadByte();
            int last = reader.ReadByte();
            var sides = (CellAlign)reader.ReadByte();
            PreferredWidth margin = ReadPreferredWidth(reader);
            // A width without a value is still fully consumed, so returning here keeps the stream
            // aligned.
            if (!margin.HasValue())
                return;

            first = Math.Min(first, cells.Count);
            last = Math.Min(last, cells.Count);
            int value = (int)margin.GetValue();
            for (int i = first; i < last; i++)
            {
                var cellFormat = cells.GetCell(i);
                // Any explicit margin detaches the cell from the table's default paddings, even
                // when only one side is set.
                cellFormat.SamePaddingsAsTable = false;
                if ((sides & CellAlign.Left) != 0)
                    cellFormat.SetAttr(3090, value / 20f);
                if ((sides & CellAlign.Top) != 0)
                    cellFormat.SetAttr(3070, value / 20f);
                if ((sides & CellAlign.Bottom) != 0)
                    cellFormat.SetAttr(3080, value / 20f);
                if ((sides & CellAlign.Right) != 0)
                    cellFormat.SetAttr(3100, value / 20f);
            }
        }

        /// <summary>
        /// Despite its name, this reads shading operands into the cells. For TCellShd there is one
        /// entry per 2 bytes starting at cell 0. For the extended codes there is one entry per 10
        /// bytes starting at the code's group offset: TCellShdEx2 with length 50 fills cells 22 to
        /// 26.
        /// </summary>
        internal void WriteCellOperand(SprmCode code, int length)
        {
            if (code == SprmCode.TCellShd)
            {
                int count = length / 2;
                for (int i = 0; i < count; i++)
                {
                    ReadShading(reader, (WordAttrCollection)GetCellOrScratch(i), code);
                }

                return;
            }

            int remainder = length % 10;
            if (remainder != 0)
            {
                // The only uneven length accepted is one whose remainder is 4, and it is read as
                // 256 bytes longer. Length 4 becomes 260, which reads 26 entries; any other
                // remainder throws.
                if (remainder != 4)
                    throw new InvalidOperationException();
                length += 256;
            }

            int first = GetShadingGroup(code) * CellsPerShadingGroup;
            int end = first + length / 10;
            for (int i = first; i < end; i++)
            {
                ReadShading(reader, (WordAttrCollection)GetCellOrScratch(i), code);
            }
        }

        /// <summary>
        /// An index past the list gets a fresh, unattached CellFormat. Operand bytes for
        /// nonexistent cells are still read and then discarded.
        /// </summary>
        private CellFormat GetCellOrScratch(int index)
        {
            return index < cells.Count ? cells.GetCell(index) : new CellFormat();
        }

        /// <summary>
        /// Each cell takes 4 style bytes, in the order top, left, bottom, right. A side without an
        /// existing border ignores its byte.
        /// </summary>
        internal void ReadCellBorders(int length)
        {
            int count = length / 4;
            for (int i = 0; i < count; i++)
            {
                var cellFormat = GetCellOrScratch(i);
                SetBorderStyle(cellFormat, 3110, (BorderStyle)reader.ReadByte());
                SetBorderStyle(cellFormat, 3120, (BorderStyle)reader.ReadByte());
                SetBorderStyle(cellFormat, 3130, (BorderStyle)reader.ReadByte());
                SetBorderStyle(cellFormat, 3140, (BorderStyle)reader.ReadByte());
            }
        }

        /// <summary>
        /// Despite its name, this reads a border SPRM: first, last, a side mask and a border, using
        /// the newer layout for TSetBrc and the older layout otherwise. The same border is applied
        /// to every selected side of every cell in the clamped range.
        /// </summary>
        internal void WriteCellBorder(SprmCode code)
        {
            int first = reader.ReadByte();
            int last = reader.ReadByte();
            var cellAlign = (CellAlign)reader.ReadByte();
            Border border = (code == SprmCode.TSetBrc ? BorderCodec.ReadBorder(reader, null) : BorderCodec.ReadBorder80(reader, null));
            first = Math.Min(first, cells.Count);
            last = Math.Min(last, cells.Count);
            for (int i = first; i < last; i++)
            {
                var cellFormat = cells.GetCell(i);
                if ((cellAlign & CellAlign.Left) != 0)
                    this.SetBorder(cellFormat, 3120, border);
                if ((cellAlign & CellAlign.Top) != 0)
                    this.SetBorder(cellFormat, 3110, border);
                if ((cellAlign & CellAlign.Bottom) != 0)
                    this.SetBorder(cellFormat, 3130, border);
                if ((cellAlign & CellAlign.Right) != 0)
                    this.SetBorder(cellFormat, 3140, border);
                if ((cellAlign & CellAlign.DiagonalDown) != 0)
                    this.SetBorder(cellFormat, 3150, border);
                if ((cellAlign & CellAlign.DiagonalUp) != 0)
                    this.SetBorder(cellFormat, 3160, border);
            }
        }

        private void CopyBorderProperties(Border target, Border source)
        {
            foreach (var property in source.PropertiesHash)
            {
                target[(int)property.Key] = property.Value;
            }
        }

        /// <summary>
        /// Each cell takes a 4-byte color for the side chosen by code. Every color is read even
        /// past the list, and only a border set directly on the cell is recolored. An unlisted code
        /// leaves key 0, which no cell border uses.
        /// </summary>
        internal void ReadBorderSprm(SprmCode code, int length)
        {
            int key = 0;
            switch (code)
            {
            case SprmCode.TBrcTopCv:
                key = 3110;
                break;

            case SprmCode.TBrcLeftCv:
                key = 3120;
                break;

            case SprmCode.TBrcBottomCv:
                key = 3130;
                break;

            case SprmCode.TBrcRightCv:
                key = 3140;
                break;
            }

            int count = length / 4;
            for (int i = 0; i < count; i++)
            {
                int color = reader.ReadInt32();
                if (i >= cells.Count)
                    continue;
                var cellFormat = cells.GetCell(i);
                if (cellFormat.HasKey(key))
                {
                    var border = (Border)cellFormat.GetDirectAttr(key);
                    border.Color = ColorConverter.FromColorRef(color);
                }
            }
        }

        /// <summary>
        /// The cell count is shifted into the second byte and added to the constant. For example, 3
        /// cells add 768.
        /// </summary>
        internal void WriteCellInsert(bool skip)
        {
            if (!skip)
            {
                writer.WriteIntSprm(SprmCode.TInsert, (Cells.Count << 8) + 23592960);
            }
        }

        /// <summary>
        /// Collapses runs of a Start followed by Continue cells into one TMerge SPRM each. A run
        /// ends at the first cell that is not Continue. For example, [Start, Continue, None, Start,
        /// Continue] writes merges (0,2) and (3,5). A Continue with no open Start is ignored.
        /// </summary>
        internal void ApplyMergeFlags()
        {
            int start = -1;
            for (int i = 0; i < cells.Count; i++)
            {
                var cellMerge = cells.GetCell(i).HorizontalMerge;
                if (cellMerge == CellMerge.Continue)
                    continue;

                if (start >= 0)
                {
                    this.WriteMerge(start, i);
                }

                start = cellMerge == CellMerge.Start ? i : -1;
            }

            if (start >= 0)
            {
                this.WriteMerge(start, cells.Count);
            }
        }

        /// <summary>
        /// With the dispatcher, widths go through SprmDispatcher keyed on attribute 3012 with this
        /// handler. Otherwise, only cells whose unit is Auto or None get a single-cell width SPRM,
        /// using unit 3 and their twip width.
        /// </summary>
        internal void ApplyPreferredWidths(bool useDispatcher)
        {
            if (useDispatcher)
            {
                SprmDispatcher.Dispatch(cells, 3012, SprmCode.TCellWidth, this);
                return;
            }

            for (int i = 0; i < cells.Count; i++)
            {
                var widthUnit = cells.GetCell(i).WidthUnit;
                if (widthUnit == FtsWidth.Auto || widthUnit == FtsWidth.None)
                {
                    this.WriteCellWidth(i, i + 1, 3, cells.GetCell(i).TwipCellWidth);
                }
            }
        }

        internal void ApplyVerticalMerge()
        {
            for (int i = 0; i < cells.Count; i++)
            {
                if (cells.GetCell(i).VerticalMerge == CellMerge.Start)
                {
                    this.WriteVerticalMerge(i, 3);
                }
                else if (cells.GetCell(i).VerticalMerge == CellMerge.Continue)
                {
                    this.WriteVerticalMerge(i, 1);
                }
            }
        }

        /// <summary>
        /// Runs WriteCellProperties against another row's cells, then restores the list held
        /// before.
        /// </summary>
        internal void WithCells(CellFormatList cellList, SprmCode code)
        {
            var previousCells = cells;
            cells = cellList;
            WriteCellProperties(code);
            cells = previousCells;
        }

        /// <summary>
        /// Writes one shading SPRM, and only if some cell in the code's group has a texture (3170).
        /// The extended codes cover only their 22-cell slice, while TCellShd covers every cell. The
        /// operand must fit in 220 bytes, and the size is written as one byte.
        /// </summary>
        internal void WriteCellProperties(SprmCode code)
        {
            if (!HasShading(code))
                return;

            int group = GetShadingGroup(code);
            bool extended = (code != SprmCode.TCellShd);
            int first;
            int end;
            if (extended)
            {
                first = group * CellsPerShadingGroup;
                if (first >= cells.Count)
                    return;
                end = Math.Min(cells.Count, (group + 1) * CellsPerShadingGroup);
            }
            else
            {
                first = 0;
                end = cells.Count;
            }

            int size = (end - first) * TextureCodec.SelectFlagSize(extended);
            if (size > 220)
                throw new InvalidOperationException();

            writer.WriteSprmCode(code);
            writer.Write((byte)size);
            for (int i = first; i < end; i++)
            {
                var texture = (ShadingTexture)cells.GetCell(i).GetAttrOrNull(3170);
                // Textures that have an OwnerBase, as well as missing ones, are written as the
                // default texture.
                if (texture == null || texture.OwnerBase != null)
                {
                    texture = DefaultTexture;
                }

                TextureCodec.WriteOptionalTexture(texture, writer, extended);
            }
        }

        /// <summary>
        /// Maps each shading code to the 22-cell slice it covers. Any other code throws, and
        /// HasShading and WriteCellOperand rely on that.
        /// </summary>
        private static int GetShadingGroup(SprmCode code)
        {
            switch (code)
            {
            case SprmCode.TCellShd:
            case SprmCode.TCellShdEx:
            case SprmCode.TCellShdExRaw: return 0;

            case SprmCode.TCellShdEx2:
            case SprmCode.TCellShdExRaw2: return 1;

            case SprmCode.TCellShdEx3:
            case SprmCode.TCellShdExRaw3: return 2;

            default: throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// For TCellShd (group 0), only the first 22 cells are checked, even though
        /// WriteCellProperties then writes all cells.
        /// </summary>
        private bool HasShading(SprmCode code)
        {
            int group = GetShadingGroup(code);
            int end = Math.Min(cells.Count, (group + 1) * CellsPerShadingGroup);
            for (int i = group * CellsPerShadingGroup; i < end; i++)
            {
                if (cells.GetCell(i).HasKey(3170))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Writes TDefTable: the count byte, count+1 boundaries, then one definition per cell. The
        /// length counts 2 bytes per boundary and 20 per definition plus 2 more bytes, so 2 cells
        /// give 48.
        /// </summary>
        internal void WriteCellDefinitions(bool useIndent, int rowLeft, int indent, int offset)
        {
            writer.WriteSprmCode(SprmCode.TDefTable);
            int length = 1 + ((cells.Count + 1) << 1) + cells.Count * 20 + 1;
            writer.Write((short)length);
            writer.Write((byte)cells.Count);
            // Boundaries start at the indent or the row's left edge, plus the offset, and each
            // cell's twip width is added in turn. A start of 0 with widths 1440 and 1440 gives 0,
            // 1440 and 2880.
            int position = (useIndent ? indent : rowLeft) + offset;
            writer.Write((short)position);
            for (int index = 0; index < cells.Count; ++index)
            {
                position += cells.GetCell(index).TwipCellWidth;
                writer.Write((short)position);
            }

            for (int index = 0; index < cells.Count; ++index)
            {
                CellFormatCodec.WriteCellDefinition(cells.GetCell(index), writer);
            }
        }

        internal void WriteBorderDefaults()
        {
            this.WriteBorderColors(SprmCode.TBrcTopCv, 3110);
            this.WriteBorderColors(SprmCode.TBrcLeftCv, 3120);
            this.WriteBorderColors(SprmCode.TBrcBottomCv, 3130);
            this.WriteBorderColors(SprmCode.TBrcRightCv, 3140);
        }

        /// <summary>
        /// Writes one 4-byte color per cell for one side, with a size byte of Count*4. A missing or
        /// default border contributes DefaultBorder's color.
        /// </summary>
        private void WriteBorderColors(SprmCode code, int key)
        {
            if (cells == null)
            {
                return;
            }

            writer.WriteSprmCode(code);
            writer.Write((byte)(cells.Count << 2));
            for (int i = 0; i < cells.Count; i++)
            {
                var border = (Border)cells.GetCell(i).GetAttrOrNull(key);
                if (border == null || border.IsDefault)
                {
                    border = DefaultBorder;
                }

                writer.Write(ColorConverter.ToColorRef(border.Color));
            }
        }

        /// <summary>
        /// The operand is a length byte of 5, then the first cell, the last cell, the unit byte and
        /// the width as a short.
        /// </summary>
        private void WriteCellWidth(int firstCell, int lastCell, int unit, int width)
        {
            writer.WriteSprmCode(SprmCode.TCellWidth);
            writer.Write((byte)5);
            writer.Write((byte)firstCell);
            writer.Write((byte)lastCell);
            writer.Write((byte)unit);
            writer.Write((short)width);
        }

        private void WriteMerge(int firstCell, int lastCell)
        {
            writer.WriteSprmCode(SprmCode.TMerge);
            writer.Write((byte)firstCell);
            writer.Write((byte)lastCell);
        }

        /// <summary>
        /// The length byte 2 covers the index and flag bytes that follow.
        /// </summary>
        private void WriteVerticalMerge(int cellIndex, int mergeFlag)
        {
            writer.WriteSprmCode(SprmCode.TVertMerge);
            writer.Write((byte)2);
            writer.Write((byte)cellIndex);
            writer.Write((byte)mergeFlag);
        }

        /// <summary>
        /// Each cell's diagonal borders are written twice, once in the older TSetBrc80 layout and
        /// once in the newer TSetBrc layout. Null or default diagonals produce nothing.
        /// </summary>
        internal void WriteCellBorders()
        {
            if (cells != null)
            {
                int index = 0;
                while (index < cells.Count)
                {
                    var diagonalDown = (Border)cells.GetCell(index).GetAttrOrNull(3150);
                    var diagonalUp = (Border)cells.GetCell(index).GetAttrOrNull(3160);
                    this.WriteBorderOperand(index, index + 1, diagonalDown, CellAlign.DiagonalDown, SprmCode.TSetBrc80);
                    this.WriteBorderOperand(index, index + 1, diagonalDown, CellAlign.DiagonalDown, SprmCode.TSetBrc);
                    this.WriteBorderOperand(index, index + 1, diagonalUp, CellAlign.DiagonalUp, SprmCode.TSetBrc80);
                    this.WriteBorderOperand(index, index + 1, diagonalUp, CellAlign.DiagonalUp, SprmCode.TSetBrc);
                    index++;
                }
            }
        }

        /// <summary>
        /// The length is 3 bytes for first, last and side, plus the border size of the chosen
        /// layout. A border equal to a new Border is passed to the codec as null.
        /// </summary>
        private void WriteBorderOperand(int firstCell, int lastCell, Border border, CellAlign side, SprmCode code)
        {
            if (border == null || border.IsDefault)
                return;

            bool extended = code == SprmCode.TSetBrc;
            int length = 3 + BorderCodec.GetBorderSize(extended);
            writer.WriteSprmCode(code);
            writer.Write((byte)length);
            writer.Write((byte)firstCell);
            writer.Write((byte)lastCell);
            writer.Write((byte)side);
            Border borderToWrite = border.Equals(new Border()) ? null : border;
            BorderCodec.WriteBorder(borderToWrite, writer, false, extended);
        }

        /// <summary>
        /// Both decoders receive the cell's current texture. A null result leaves the attribute
        /// unchanged.
        /// </summary>
        private static void ReadShading(BinaryReader source, WordAttrCollection attributes, SprmCode code)
        {
            ShadingTexture texture;
            var current = (ShadingTexture)attributes.GetAttrOrNull(3170);
            if (code == SprmCode.TCellShd)
            {
                texture = TextureCodec.ReadTextureColors(source, current);
            }
            else
            {
                texture = TextureCodec.ReadColorProperty(source, current);
            }

            if (texture != null)
            {
                attributes.SetAttr(3170, texture);
            }
        }

        /// <summary>
        /// Consumes exactly 3 bytes: a unit byte and a signed 16-bit value.
        /// </summary>
        private static PreferredWidth ReadPreferredWidth(BinaryReader source)
        {
            FtsWidth widthUnit = (FtsWidth)source.ReadByte();
            int value = (int)(short)source.ReadInt16();
            return new PreferredWidth(widthUnit, value);
        }

        /// <summary>
        /// A non-null source has its properties copied into the cell's inherited border object
        /// rather than replacing it. A null source stores that inherited border directly on the
        /// cell.
        /// </summary>
        private void SetBorder(CellFormat cellFormat, int key, Border source)
        {
            Border border = (Border)cellFormat.GetInheritedAttr(key);
            if (source != null)
            {
                this.CopyBorderProperties(border, source);
            }
            else
            {
                cellFormat.SetAttr(key, border);
            }
        }

        private static void SetBorderStyle(CellFormat cellFormat, int key, BorderStyle style)
        {
            Border border = (Border)cellFormat.GetAttrOrNull(key);
            if (border != null)
            {
                border.BorderType = style;
            }
        }

        private static int GetBorderKey(CellAlign side)
        {
            switch (side)
            {
            case CellAlign.Right: return 3140;
            case CellAlign.DiagonalDown: return 3150;
            case CellAlign.DiagonalUp: return 3160;
            case CellAlign.Top: return 3110;
            case CellAlign.Left: return 3120;
            case CellAlign.Bottom: return 3130;
            default: throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Diagonals have no padding, so they map to key 0.
        /// </summary>
        private static int GetPaddingKey(CellAlign side)
        {
            switch (side)
            {
            case CellAlign.Right: return 3100;
            case CellAlign.DiagonalDown: return 0;
            case CellAlign.DiagonalUp: return 0;
            case CellAlign.Top: return 3070;
            case CellAlign.Left: return 3090;
            case CellAlign.Bottom: return 3080;
            default: throw new InvalidOperationException();
            }
        }

        internal CellFormatList Cells
        {
            get { return cells; }
            set { cells = value; }
        }

        internal BinaryReader Reader
        {
            set { reader = value; }
        }

        internal SprmWriter Writer
        {
            set { writer = value; }
        }

        static CellSprmHandler()
        {
            DefaultTexture = new ShadingTexture();
            DefaultBorder = new Border();
        }
    }
}
