/*
 * Lays out table columns and holds character formatting while a document is converted. The nested
 * ColumnLayout decides whether a cell holds only text, spreads spare width onto cells, and fills
 * in missing cell widths from the table width. It also keeps a BitTable, an occupancy bitmap of
 * the grid. SetBitRange marks the rows and columns a spanned cell covers, and GetBitValue then
 * returns the first column in a row that is still free. ElementContext stores formatting values in
 * a dictionary under small integer keys, and each property falls back to a fixed default when its
 * key is unset.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class BorderStyleParser : ConverterBase, IDisposable
{
    internal partial class ColumnLayout
    {
        /// <summary>
        /// Returns false as soon as the cell has a non-empty text range, a picture, a field or a
        /// nested table. Otherwise the answer comes from the last paragraph item that is not a text
        /// range. Breaks, comment marks and field marks set it back to true, and any other item
        /// type sets it to false. Empty text ranges leave it unchanged, so a cell with no children,
        /// or with only empty text, gives true.
        /// </summary>
        private bool IsCellTextOnly(TableCell cell)
        {
            bool result = true;
            foreach (DocumentObject documentObject in cell.ChildObjects)
            {
                if (documentObject.DocumentObjectType == DocumentObjectType.Paragraph)
                {
                    foreach (ParagraphBase item in ((Paragraph)documentObject).Items)
                    {
                        DocumentObjectType itemType = item.DocumentObjectType;
                        if (itemType == DocumentObjectType.TextRange)
                        {
                            if (((TextRange)item).Text != "")
                            {
                                return false;
                            }
                        }
                        else if (itemType == DocumentObjectType.Picture || itemType == DocumentObjectType.Field)
                        {
                            return false;
                        }
                        else if (itemType == DocumentObjectType.Break
                            || itemType == DocumentObjectType.CommentMark
                            || itemType == DocumentObjectType.FieldMark)
                        {
                            // This resets the flag rather than keeping it. A break after an
                            // unknown item therefore turns an earlier false back into true.
                            result = true;
                        }
                        else
                        {
                            result = false;
                        }
                    }
                }
                else if (documentObject.DocumentObjectType == DocumentObjectType.Table)
                {
                    return false;
                }
            }
            return result;
        }

        /// <summary>
        /// Sums the width above 3 of every fixed column, then splits that sum evenly over the row's
        /// cells whose index is not in fixedColumns. For example, fixed widths 10 and 7 give 7 + 4
        /// = 11. In a four-cell row with two free cells, each free cell then grows by 5.5.
        /// </summary>
        private void DistributeExtraWidth(ArrayList fixedColumns, TableRow row, ArrayList columns)
        {
            float extra = 0f;
            IEnumerator enumerator = fixedColumns.GetEnumerator();
            while (enumerator.MoveNext())
            {
                // fixedColumns holds boxed ints that index both ColumnWidths and the row's cells.
                int index = (int)enumerator.Current;
                extra += (float)ColumnWidths[index] - 3f;
            }
            int count = row.Cells.Count;
            int freeCount = count - fixedColumns.Count;
            // freeCount is the number of cells that receive a share. The extra width goes only to
            // them.
            float share = extra / freeCount;
            for (int i = 0; i < row.Cells.Count; i++)
            {
                if (!fixedColumns.Contains(i))
                {
                    row.Cells[i].Width += share;
                }
            }
        }

        /// <summary>
        /// Divides totalWidth by the largest cell count of any row to get one unit width. A cell
        /// whose width is still 0 or 3 is then set to cell.all times that unit.
        /// </summary>
        private void ApplyColumnWidths(Table table, float totalWidth)
        {
            int maxCells = 0;
            for (int i = 0; i < table.Rows.Count; i++)
            {
                int count = table.Rows[i].Cells.Count;
                if (maxCells < count)
                {
                    maxCells = count;
                }
            }
            float unitWidth = totalWidth / maxCells;
            for (int i = 0; i < table.Rows.Count; i++)
            {
                for (int j = 0; j < table.Rows[i].Cells.Count; j++)
                {
                    TableCell cell = table.Rows[i].Cells[j];
                    // Cells with any other width are kept as they are. The guard on
                    // TableGrid.Count keeps the write to index j + 1 inside the grid.
                    if ((cell.Width == 0f || cell.Width == 3f) && table.TableGrid.Count > j + 1)
                    {
                        cell.Width = cell.all * unitWidth;
                        // Grid entries are cumulative, so entry j + 1 is entry j plus this cell's
                        // width. The grid is kept at 20 times the scale of cell widths.
                        table.TableGrid[j + 1] = table.TableGrid[j] + cell.Width * 20f;
                    }
                }
            }
            table.bht();
        }

        private void ResetColumnGrid(Table table)
        {
        }

        /// <summary>
        /// Each new column starts at width 1, and the row counter is advanced with it.
        /// </summary>
        internal void AddColumnWidth()
        {
            ColumnWidths.Add(1f);
            IncrementRowCounter();
        }

        /// <summary>
        /// Only grows ColumnWidths and never removes entries, so a count at or below the current
        /// size does nothing.
        /// </summary>
        internal void EnsureColumnCount(int count)
        {
            while (ColumnWidths.Count < count)
            {
                AddColumnWidth();
            }
        }

        internal void SetBitRange(int row, int column, int rowSpan, int columnSpan)
        {
            bitTable.FillBitRange(row, column, rowSpan, columnSpan);
        }

        internal int GetBitValue(int row)
        {
            return bitTable.GetBitOffset(row);
        }

        /// <summary>
        /// Holds one list of 16-bit blocks per grid row. Block k covers columns 16k to 16k + 15,
        /// and the most significant bit is the lowest column of the block. A set bit means that
        /// column in that row is already taken. Rows and blocks are added on demand and never
        /// removed.
        /// </summary>
        internal class BitTable
        {
            private List<List<ushort>> bitBlocks = new List<List<ushort>>();

            private int blockSize;

            public BitTable()
            {
                blockSize = 16;
            }

            /// <summary>
            /// Sets the bits for columns column to column + columnSpan − 1 in each row from row to
            /// row + rowSpan − 1. Rows and blocks are appended first, so both ends of the span can
            /// be indexed.
            /// </summary>
            internal void FillBitRange(int row, int column, int rowSpan, int columnSpan)
            {
                int lastColumn = column + columnSpan - 1;
                int firstBlock = column / blockSize;
                int firstBit = column % blockSize;
                int lastBlock = lastColumn / blockSize;
                int lastBit = lastColumn % blockSize;
                int lastRow = row + rowSpan - 1;
                while (bitBlocks.Count <= lastRow)
                {
                    bitBlocks.Add(new List<ushort>());
                }
                for (int currentRow = row; currentRow <= lastRow; currentRow++)
                {
                    List<ushort> list = bitBlocks[currentRow];
                    while (list.Count <= lastBlock)
                    {
                        list.Add(0);
                    }
                    int bits = list[firstBlock];
                    if (firstBlock != lastBlock)
                    {
                        // In the first block, the columns from firstBit to the end are its low 16
                        // − firstBit bits. For firstBit 14 this is (1 << 2) − 1 = 3, which covers
                        // columns 14 and 15.
                        bits |= (1 << blockSize - firstBit) - 1;
                        for (int block = firstBlock + 1; block < lastBlock; block++)
                        {
                            // Any block strictly between the first and last is fully covered.
                            list[block] = ushort.MaxValue;
                        }
                        int lastBits = list[lastBlock];
                        // In the last block, this keeps the top lastBit + 1 bits. For column 14
                        // with span 4, lastColumn is 17, giving lastBlock 1 and lastBit 1. The
                        // mask is ~((1 << 14) − 1), which becomes 0xC000 after the ushort cast and
                        // covers columns 16 and 17.
                        lastBits |= ~((1 << blockSize - lastBit - 1) - 1);
                        list[lastBlock] = (ushort)lastBits;
                    }
                    else
                    {
                        // When the span fits in one block, each bit is set one at a time, with
                        // column c of the block at bit 15 − c.
                        for (int bit = firstBit; bit <= lastBit; bit++)
                        {
                            bits |= 1 << blockSize - bit - 1;
                        }
                    }
                    // The first block is written last in both branches. In the multi-block branch,
                    // bits already holds the first block's OR-ed value.
                    list[firstBlock] = (ushort)bits;
                }
            }

            /// <summary>
            /// Returns the lowest free column in the row. A row that was never filled gives 0. If
            /// every block is full, the result is the column just past the stored blocks, e.g. 32
            /// when the row has two full blocks.
            /// </summary>
            internal int GetBitOffset(int row)
            {
                if (bitBlocks.Count <= row)
                {
                    return 0;
                }
                List<ushort> list = bitBlocks[row];
                for (int i = 0; i < list.Count; i++)
                {
                    int offset = CountZeroBits(list[i]);
                    if (offset == -1)
                    {
                        continue;
                    }
                    return i * blockSize + offset;
                }
                return list.Count * blockSize;
            }

            /// <summary>
            /// Despite its name, this returns how many leading bits of block are set, counted from
            /// the most significant end. That is the index of the first free column within the
            /// block. It returns 0 for an empty block and −1 for a full one, which GetBitOffset
            /// skips.
            /// </summary>
            private int CountZeroBits(ushort block)
            {
                if (block == 0)
                {
                    return 0;
                }
                if (block == ushort.MaxValue)
                {
                    return -1;
                }
                int count = 0;
                // Inverting turns free columns into set bits. The steps below binary-search the
                // highest set bit of the inverted value.
                ushort inverted = (ushort)~block;
                ushort shifted = (ushort)(inverted >> 8);
                if (shifted > 0)
                {
                    inverted = shifted;
                    count += 8;
                }
                shifted = (ushort)(inverted >> 4);
                if (shifted > 0)
                {
                    inverted = shifted;
                    count += 4;
                }
                shifted = (ushort)(inverted >> 2);
                if (shifted > 0)
                {
                    inverted = shifted;
                    count += 2;
                }
                shifted = (ushort)(inverted >> 1);
                if (shifted > 0)
                {
                    inverted = shifted;
                    count += 1;
                }
                if ((inverted & 1) > 0)
                {
                    count++;
                }
                // count is the position of the highest free bit plus one. For 0xC000, with columns
                // 0 and 1 taken, inverted is 0x3FFF. The shifts by 8, 4 and 1 succeed and the
                // final bit adds 1, so count is 14 and the result is 16 − 14 = 2.
                return blockSize - count;
            }
        }
    }

    internal partial class ElementContext
    {
        /// <summary>
        /// These constants name the keys in values. The properties below use the same numbers as
        /// literals, so changing a constant here does not change which key a property reads or
        /// writes.
        /// </summary>
        internal const short FontSizeKey = 0;

        internal const short FontNameKey = 1;

        internal const short BoldKey = 2;

        internal const short ItalicKey = 3;

        internal const short HiddenKey = 4;

        internal const short StrikethroughKey = 5;

        internal const short ColorKey = 6;

        internal const short HighlightColorKey = 7;

        internal const short CharacterScaleKey = 8;

        internal const short ShadowKey = 9;

        internal const short Key10 = 10;

        internal const short Key11 = 11;

        internal const short Key12 = 12;

        internal const short Key13 = 13;

        internal const short Key14 = 14;

        internal const short Key15 = 15;

        internal const short VerticalAlignmentKey = 16;

        internal const short Key17 = 17;

        internal const short PageBreakKey = 18;

        internal const short PictureKey = 19;

        internal const short Key20 = 20;

        internal const short ScaleKey = 21;

        internal const short PositionKey = 22;

        internal const short KerningKey = 23;

        internal const short StretchKey = 24;

        internal const short SpacingKey = 25;

        public bool IsDirty;

        public bool IsDirty2;

        public bool IsCached;

        public BuiltinStyle StyleId;

        /// <summary>
        /// Maps a key to a boxed value. Each getter unboxes with the property's own type, so the
        /// stored value must have exactly that type, as the property setters ensure.
        /// </summary>
        private Dictionary<int, object> values;

        public float Spacing
        {
            get
            {
                if (HasValue(25))
                {
                    return (float)values[25];
                }
                return 0f;
            }
            set
            {
                SetValue(25, value);
            }
        }

        public Image Picture
        {
            get
            {
                if (HasValue(19))
                {
                    return (Image)values[19];
                }
                return null;
            }
            set
            {
                SetValue(19, value);
            }
        }

        public short Scale
        {
            get
            {
                if (HasValue(21))
                {
                    return (short)values[21];
                }
                return 0;
            }
            set
            {
                SetValue(21, value);
            }
        }

        public short Position
        {
            get
            {
                if (HasValue(22))
                {
                    return (short)values[22];
                }
                return 0;
            }
            set
            {
                SetValue(22, value);
            }
        }

        public short Kerning
        {
            get
            {
                if (HasValue(23))
                {
                    return (short)values[23];
                }
                return 0;
            }
            set
            {
                SetValue(23, value);
            }
        }

        public short Stretch
        {
            get
            {
                if (HasValue(24))
                {
                    return (short)values[24];
                }
                return 0;
            }
            set
            {
                SetValue(24, value);
            }
        }

        public HtmlPageBreak PageBreak
        {
            get
            {
                if (HasValue(18))
                {
                    return (HtmlPageBreak)values[18];
                }
                return HtmlPageBreak.Auto;
            }
            set
            {
                SetValue(18, value);
            }
        }

        public bool Bold
        {
            get
            {
                if (HasValue(2))
                {
                    return (bool)values[2];
                }
                return false;
            }
            set
            {
                SetValue(2, value);
            }
        }

        public bool Hidden
        {
            get
            {
                if (HasValue(4))
                {
                    return (bool)values[4];
                }
                return false;
            }
            set
            {
                SetValue(4, value);
            }
        }

        public bool Italic
        {
            get
            {
                if (HasValue(3))
                {
                    return (bool)values[3];
                }
                return false;
            }
            set
            {
                SetValue(3, value);
            }
        }

        public bool Strikethrough
        {
            get
            {
                if (HasValue(5))
                {
                    return (bool)values[5];
                }
                return false;
            }
            set
            {
                SetValue(5, value);
            }
        }

        public SubSuperScript VerticalAlignment
        {
            get
            {
                if (HasValue(16))
                {
                    return (SubSuperScript)values[16];
                }
                return SubSuperScript.None;
            }
            set
            {
                SetValue(16, value);
            }
        }

        public Color Color
        {
            get
            {
                if (HasValue(6))
                {
                    return (Color)values[6];
                }
                return Color.Empty;
            }
            set
            {
                SetValue(6, value);
            }
        }

        public Color HighlightColor
        {
            get
            {
                if (HasValue(7))
                {
                    return (Color)values[7];
                }
                return Color.Empty;
            }
            set
            {
                SetValue(7, value);
            }
        }

        public string FontName
        {
            get
            {
                if (HasValue(1))
                {
                    return (string)values[1];
                }
                return string.Empty;
            }
            set
            {
                SetValue(1, value);
            }
        }

        public float FontSize
        {
            get
            {
                if (HasValue(0))
                {
                    return (float)values[0];
                }
                // An unset font size reads as 12, not 0.
                return 12f;
            }
            set
            {
                SetValue(0, value);
            }
        }

        public float CharacterScale
        {
            get
            {
                if (HasValue(8))
                {
                    return (float)values[8];
                }
                // An unset character scale reads as −1, unlike the other numeric properties, which
                // default to 0.
                return -1f;
            }
            set
            {
                SetValue(8, value);
            }
        }

        public bool Shadow
        {
            get
            {
                if (HasValue(9))
                {
                    return (bool)values[9];
                }
                return false;
            }
            set
            {
                SetValue(9, value);
            }
        }
    }
}
