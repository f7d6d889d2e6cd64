/*
 * Two helpers for the HTML importer live here. The first is a bit grid that records which column
 * cells of each row are taken and can report the first free column in a row. PackRegion sets the
 * bits for a rectangle of cells, and GetBitOffset scans one row with MeasureBitRun. The second is
 * a dictionary-backed state bag holding one element's formatting. Each getter returns a fixed
 * default when its key is absent and otherwise unboxes the stored value, and each setter writes
 * through SetValue or SetFlag.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;

internal partial class HtmlDocumentImporter : sprᾧ, IDisposable
{
    internal partial class ColumnWidthTracker
    {
        internal partial class BitPacker
        {
            /// <summary>
            /// Marks every cell in rows row..row+rowCount-1 and columns
            /// column..column+columnCount-1 as occupied. Each row is a list of ushort words with
            /// one bit per column. Within a word, column offset b is bit (bitWidth - b - 1), so
            /// lower columns sit in higher bits. Missing rows and words are appended as zeros
            /// first, so a region may reach past anything packed so far.
            /// </summary>
            internal void PackRegion(int row, int column, int rowCount, int columnCount)
            {
                // Example with bitWidth 16, column 14 and columnCount 4: lastColumn 17, firstWord
                // 0, firstBit 14, lastWord 1, lastBit 1.
                int lastColumn = column + columnCount - 1;
                int firstWord = column / this.bitWidth;
                int firstBit = column % this.bitWidth;
                int lastWord = lastColumn / this.bitWidth;
                int lastBit = lastColumn % this.bitWidth;
                int lastRow = row + rowCount - 1;
                // Grows the outer list so that indexing bitRows[lastRow] below is in range.
                while (this.bitRows.Count <= lastRow)
                {
                    this.bitRows.Add(new List<ushort>());
                }
                for (int i = row; i <= lastRow; i++)
                {
                    List<ushort> bits = this.bitRows[i];
                    // Pads this row with empty words up to lastWord, so both bits[firstWord] and
                    // bits[lastWord] exist.
                    while (bits.Count <= lastWord)
                    {
                        bits.Add(0);
                    }
                    // The first word is held in an int while bits are OR-ed in, then cast back and
                    // stored at the end of the row's loop.
                    int word = bits[firstWord];
                    if (firstWord != lastWord)
                    {
                        // (1 << (bitWidth - firstBit)) - 1 has the low bitWidth - firstBit bits
                        // set, which covers columns firstBit through the end of the word. With
                        // bitWidth 16 and firstBit 14 the mask is 3, which sets columns 14 and 15.
                        word = word | (1 << this.bitWidth - firstBit) - 1;
                        for (int j = firstWord + 1; j < lastWord; j++)
                        {
                            // 65535 has all sixteen bits of a ushort set, so each word strictly
                            // between the first and last is filled.
                            bits[j] = 65535;
                        }
                        int last = bits[lastWord];
                        // ~((1 << (bitWidth - lastBit - 1)) - 1) sets every bit from the top of
                        // the word down to lastBit's bit, and the ushort cast drops the int's
                        // extra high bits. With bitWidth 16 and lastBit 1, ~0x3FFF becomes 0xC000,
                        // which covers columns 0 and 1.
                        last = last | ~((1 << this.bitWidth - lastBit - 1) - 1);
                        bits[lastWord] = (ushort)last;
                    }
                    else
                    {
                        // When the region starts and ends in one word, each column's bit is set
                        // one at a time.
                        for (int bit = firstBit; bit <= lastBit; bit++)
                        {
                            word = word | 1 << this.bitWidth - bit - 1;
                        }
                    }
                    // In the multi-word case firstWord differs from lastWord, so this write does
                    // not overwrite the last word stored above.
                    bits[firstWord] = (ushort)word;
                }
            }

            /// <summary>
            /// Returns the column index of the first unset bit in the row, scanning its words in
            /// order. A row that was never packed gives 0. If every stored word is full, the result
            /// is the first column past them: with bitWidth 16 and two full words, that is 32.
            /// </summary>
            internal int GetBitOffset(int row)
            {
                if (this.bitRows.Count <= row)
                {
                    return 0;
                }
                List<ushort> bits = this.bitRows[row];
                for (int i = 0; i < bits.Count; i++)
                {
                    // MeasureBitRun gives -1 for a full word, so the scan moves on to the next
                    // word.
                    int offset = this.MeasureBitRun(bits[i]);
                    if (offset != -1)
                    {
                        // Converts the word index and the offset within the word into an absolute
                        // column, for example word 1 with offset 3 and bitWidth 16 gives 19.
                        return i * this.bitWidth + offset;
                    }
                }
                return bits.Count * this.bitWidth;
            }

            /// <summary>
            /// Returns the offset, counted from the most significant bit, of the first clear bit in
            /// the word, or -1 when all sixteen bits are set. It finds the bit length of ~word with
            /// a binary search over shifts of 8, 4, 2 and 1, then subtracts that length from
            /// bitWidth.
            /// </summary>
            private int MeasureBitRun(ushort word)
            {
                // An empty word has its first column free.
                if (word == 0)
                {
                    return 0;
                }
                if (word == 65535)
                {
                    return -1;
                }
                int length = 0;
                // Complementing turns free columns into set bits, so the highest set bit of value
                // marks the first free column.
                ushort value = (ushort)~word;
                ushort shifted = (ushort)(value >> 8);
                // Trace for word 0xE000, where the first three columns are taken: the complement
                // 0x1FFF shifted by 8 is 0x1F, so value becomes 0x1F and length 8. Shifted by 4 it
                // is 1, so value becomes 1 and length 12. The 2 and 1 shifts give 0, and the final
                // bit makes length 13, so the result is 16 - 13 = 3.
                if (shifted > 0)
                {
                    value = shifted;
                    length = length + 8;
                }
                shifted = (ushort)(value >> 4);
                if (shifted > 0)
                {
                    value = shifted;
                    length = length + 4;
                }
                shifted = (ushort)(value >> 2);
                if (shifted > 0)
                {
                    value = shifted;
                    length = length + 2;
                }
                shifted = (ushort)(value >> 1);
                if (shifted > 0)
                {
                    value = shifted;
                    length++;
                }
                // After the shifts value has been reduced to its top bit, 1, so this counts that
                // last bit and length becomes the bit length of the complement.
                if ((value & 1) > 0)
                {
                    length++;
                }
                return this.bitWidth - length;
            }
        }
    }

    internal partial class ElementState
    {
        /// <summary>
        /// Numeric keys for the values dictionary. The accessors below pass literal numbers to
        /// HasKey, SetValue and SetFlag, not these constants, so check each accessor's literal to
        /// see where its value is stored.
        /// </summary>
        internal const short FontSizeKey = 0;

        internal const short FontNameKey = 1;

        internal const short BoldKey = 2;

        internal const short ItalicKey = 3;

        internal const short StrikeThroughKey = 4;

        internal const short HiddenKey = 5;

        internal const short ForeColorKey = 6;

        internal const short BackColorKey = 7;

        internal const short SpacingKey = 8;

        internal const short NoProofingKey = 9;

        internal const short HorizontalAlignmentKey = 10;

        internal const short ScalingKey = 11;

        internal const short LeftIndentKey = 12;

        internal const short RightIndentKey = 13;

        internal const short FirstLineIndentKey = 14;

        internal const short ScriptPositionKey = 15;

        internal const short SubSuperScriptKey = 16;

        internal const short PageBreakKey = 17;

        internal const short PictureKey = 18;

        internal const short ColumnsKey = 19;

        internal const short ColumnSpacingKey = 20;

        internal const short LinesPerPageKey = 21;

        internal const short CharsPerLineKey = 22;

        internal const short CharSpacingKey = 23;

        internal const short SpaceBeforeKey = 24;

        internal const short OutlineLevelKey = 35;

        internal const short RankKey = 36;

        internal const short RubyAlignmentKey = 25;

        internal const short KeepWithNextKey = 26;

        internal const short KeepTogetherKey = 27;

        internal const short LineSpacingModeKey = 28;

        internal const short LineSpacingKey = 29;

        internal const short SpaceAfterKey = 30;

        internal const short IndentKey = 31;

        internal const short GridPitchKey = 32;

        internal const short GridSpacingKey = 33;

        internal const short VisibleKey = 34;

        internal const short ProtectedKey = 37;

        internal const short LockedKey = 38;

        internal const short StyleNameKey = 39;

        internal const short LastModifiedKey = 40;

        internal const short CharacterFlagKey = 41;

        /// <summary>
        /// Holds boxed values keyed by number. Getters unbox directly, so the runtime type stored
        /// under a key must match the getter's cast exactly, for example a float under 34 and not a
        /// double.
        /// </summary>
        private Dictionary<int, object> values;

        public bool IsComplexScript;

        public bool IsEastAsian;

        public bool IsRightToLeft;

        internal bool HasChanged;

        public BuiltinStyle BuiltinStyleId;

        /// <summary>
        /// Returns null when no style name is set, whereas FontName returns an empty string when
        /// unset.
        /// </summary>
        internal string StyleName()
        {
            if (this.HasKey(38))
            {
                return (string)this.values[38];
            }
            return null;
        }

        internal void StyleName(string value)
        {
            this.SetValue(38, value);
        }

        /// <summary>
        /// An unset value reads as DateTime.MinValue, so that value cannot be told apart from an
        /// unset one.
        /// </summary>
        internal DateTime LastModified()
        {
            if (!this.HasKey(39))
            {
                return DateTime.MinValue;
            }
            return (DateTime)this.values[39];
        }

        internal void LastModified(DateTime value)
        {
            this.SetValue(39, value);
        }

        /// <summary>
        /// Flag values are written through SetFlag. This getter unboxes key 40 as bool and returns
        /// false when the key is absent.
        /// </summary>
        internal bool Locked()
        {
            if (!this.HasKey(40))
            {
                return false;
            }
            return (bool)this.values[40];
        }

        internal void Locked(bool value)
        {
            this.SetFlag(40, value);
        }

        internal bool Protected()
        {
            if (this.HasKey(41))
            {
                return (bool)this.values[41];
            }
            return false;
        }

        internal void Protected(bool value)
        {
            this.SetFlag(41, value);
        }

        /// <summary>
        /// Returns false until a value has been stored under key 37 through Visible2.
        /// </summary>
        public bool Visible()
        {
            if (this.HasKey(37))
            {
                return (bool)this.values[37];
            }
            return false;
        }

        public void Visible2(bool value)
        {
            this.SetFlag(37, value);
        }

        /// <summary>
        /// Returns NoGrid when key 33 is absent.
        /// </summary>
        public GridPitchType GridPitch()
        {
            if (this.HasKey(33))
            {
                return (GridPitchType)this.values[33];
            }
            return GridPitchType.NoGrid;
        }

        public void GridPitch(GridPitchType value)
        {
            this.SetValue(33, value);
        }

        public float CharSpacing()
        {
            if (!this.HasKey(34))
            {
                return 0f;
            }
            return (float)this.values[34];
        }

        public void CharSpacing(float value)
        {
            this.SetValue(34, value);
        }

        /// <summary>
        /// Unlike most getters here, the unset default is Center and not the enum's first value.
        /// </summary>
        public RubyAlign RubyAlignment()
        {
            if (!this.HasKey(26))
            {
                return RubyAlign.Center;
            }
            return (RubyAlign)this.values[26];
        }

        public void RubyAlignment(RubyAlign value)
        {
            this.SetValue(26, value);
        }

        public float SpaceBefore()
        {
            if (!this.HasKey(25))
            {
                return 0f;
            }
            return (float)this.values[25];
        }

        public void SpaceBefore(float value)
        {
            this.SetValue(25, value);
        }

        internal float LineSpacing()
        {
            if (this.HasKey(30))
            {
                return (float)this.values[30];
            }
            return 0f;
        }

        internal void LineSpacing(float value)
        {
            this.SetValue(30, value);
        }

        internal float SpaceAfter()
        {
            if (!this.HasKey(31))
            {
                return 0f;
            }
            return (float)this.values[31];
        }

        internal void SpaceAfter(float value)
        {
            this.SetValue(31, value);
        }

        internal float Indent()
        {
            if (!this.HasKey(32))
            {
                return 0f;
            }
            return (float)this.values[32];
        }

        internal void Indent2(float value)
        {
            this.SetValue(32, value);
        }

        /// <summary>
        /// Stores and returns the Image reference itself, or null when no picture is set.
        /// </summary>
        public System.Drawing.Image Picture()
        {
            if (this.HasKey(19))
            {
                return (System.Drawing.Image)this.values[19];
            }
            return null;
        }

        public void Picture(System.Drawing.Image value)
        {
            this.SetValue(19, value);
        }

        /// <summary>
        /// Short-valued keys must hold a boxed short, which the short-typed setters guarantee; 0
        /// means unset.
        /// </summary>
        public short OutlineLevel()
        {
            if (!this.HasKey(35))
            {
                return 0;
            }
            return (short)this.values[35];
        }

        public void OutlineLevel(short value)
        {
            this.SetValue(35, value);
        }

        public short Rank()
        {
            if (!this.HasKey(36))
            {
                return 0;
            }
            return (short)this.values[36];
        }

        public void Rank(short value)
        {
            this.SetValue(36, value);
        }

        public short Columns()
        {
            if (this.HasKey(21))
            {
                return (short)this.values[21];
            }
            return 0;
        }

        public void Columns(short value)
        {
            this.SetValue(21, value);
        }

        public short ColumnSpacing()
        {
            if (!this.HasKey(22))
            {
                return 0;
            }
            return (short)this.values[22];
        }

        public void ColumnSpacing(short value)
        {
            this.SetValue(22, value);
        }

        public short LinesPerPage()
        {
            if (this.HasKey(23))
            {
                return (short)this.values[23];
            }
            return 0;
        }

        public void LinesPerPage(short value)
        {
            this.SetValue(23, value);
        }

        public short CharsPerLine()
        {
            if (!this.HasKey(24))
            {
                return 0;
            }
            return (short)this.values[24];
        }

        public void CharsPerLine(short value)
        {
            this.SetValue(24, value);
        }

        /// <summary>
        /// Falls back to HtmlPageBreak.Auto when no page break has been recorded.
        /// </summary>
        public HtmlDocumentImporter.HtmlPageBreak PageBreak()
        {
            if (this.HasKey(18))
            {
                return (HtmlDocumentImporter.HtmlPageBreak)this.values[18];
            }
            return HtmlDocumentImporter.HtmlPageBreak.Auto;
        }

        public void PageBreak(HtmlDocumentImporter.HtmlPageBreak value)
        {
            this.SetValue(18, value);
        }

        public bool Bold()
        {
            if (!this.HasKey(2))
            {
                return false;
            }
            return (bool)this.values[2];
        }

        public void Bold(bool value)
        {
            this.SetFlag(2, value);
        }

        public bool StrikeThrough()
        {
            if (this.HasKey(4))
            {
                return (bool)this.values[4];
            }
            return false;
        }

        /// <summary>
        /// Clears isNotSet before storing the flag, so IsPendingStrikeReset reports false after any
        /// explicit strike-through call, whether true or false.
        /// </summary>
        public void StrikeThrough(bool value)
        {
            this.isNotSet = false;
            this.SetFlag(4, value);
        }

        /// <summary>
        /// Reports the isNotSet field, which StrikeThrough(bool) clears.
        /// </summary>
        internal bool IsPendingStrikeReset()
        {
            return this.isNotSet;
        }

        public bool Italic()
        {
            if (!this.HasKey(3))
            {
                return false;
            }
            return (bool)this.values[3];
        }

        public void Italic(bool value)
        {
            this.SetFlag(3, value);
        }

        public bool Hidden()
        {
            if (!this.HasKey(5))
            {
                return false;
            }
            return (bool)this.values[5];
        }

        public void Hidden(bool value)
        {
            this.SetFlag(5, value);
        }

        public SubSuperScript ScriptPosition()
        {
            if (this.HasKey(16))
            {
                return (SubSuperScript)this.values[16];
            }
            return SubSuperScript.None;
        }

        public void ScriptPosition(SubSuperScript value)
        {
            this.SetValue(16, value);
        }

        /// <summary>
        /// Returns Color.Empty when unset, so callers can test IsEmpty to tell "no color" from any
        /// real color.
        /// </summary>
        public Color ForeColor()
        {
            if (!this.HasKey(6))
            {
                return Color.Empty;
            }
            return (Color)this.values[6];
        }

        public void ForeColor(Color value)
        {
            this.SetValue(6, value);
        }

        public Color BackColor()
        {
            if (!this.HasKey(7))
            {
                return Color.Empty;
            }
            return (Color)this.values[7];
        }

        public void BackColor(Color value)
        {
            this.SetValue(7, value);
        }

        public string FontName()
        {
            if (this.HasKey(1))
            {
                return (string)this.values[1];
            }
            return string.Empty;
        }

        public void FontName(string value)
        {
            this.SetValue(1, value);
        }

        /// <summary>
        /// An unset font size reads as 12.
        /// </summary>
        public float FontSize()
        {
            if (!this.HasKey(0))
            {
                return 12f;
            }
            return (float)this.values[0];
        }

        /// <summary>
        /// Clears sizeIsDefault so IsSizeDefault tells an explicit size apart from the 12 returned
        /// when unset.
        /// </summary>
        public void FontSize(float value)
        {
            this.sizeIsDefault = false;
            this.SetValue(0, value);
        }

        internal bool IsSizeDefault()
        {
            return this.sizeIsDefault;
        }

        /// <summary>
        /// Returns the isEmpty field as it stands.
        /// </summary>
        internal bool IsLoaded()
        {
            return this.isEmpty;
        }

        /// <summary>
        /// Returns -1 as the marker for an unset value under key 8, which is written by
        /// Spacing(float).
        /// </summary>
        public float Spacing2()
        {
            if (!this.HasKey(8))
            {
                return -1f;
            }
            return (float)this.values[8];
        }

        public void Spacing(float value)
        {
            this.SetValue(8, value);
        }

        /// <summary>
        /// The unset default is AtLeast and not the enum's first member.
        /// </summary>
        public LineSpacingRule LineSpacingMode()
        {
            if (!this.HasKey(29))
            {
                return LineSpacingRule.AtLeast;
            }
            return (LineSpacingRule)this.values[29];
        }

        public void LineSpacingMode(LineSpacingRule value)
        {
            this.SetValue(29, value);
        }

        public bool NoProofing()
        {
            if (!this.HasKey(9))
            {
                return false;
            }
            return (bool)this.values[9];
        }

        public void NoProofing(bool value)
        {
            this.SetFlag(9, value);
        }

        internal bool KeepTogether()
        {
            if (this.HasKey(28))
            {
                return (bool)this.values[28];
            }
            return false;
        }

        internal void KeepTogether(bool value)
        {
            this.SetFlag(28, value);
        }

        internal bool KeepWithNext()
        {
            if (this.HasKey(27))
            {
                return (bool)this.values[27];
            }
            return false;
        }

        internal void KeepWithNext(bool value)
        {
            this.SetFlag(27, value);
        }

        /// <summary>
        /// Returns Left when no alignment is stored under key 10.
        /// </summary>
        public HorizontalAlignment Alignment()
        {
            if (!this.HasKey(10))
            {
                return HorizontalAlignment.Left;
            }
            return (HorizontalAlignment)this.values[10];
        }

        public void Alignment(HorizontalAlignment value)
        {
            this.SetValue(10, value);
        }

        public float LeftIndent()
        {
            if (this.HasKey(12))
            {
                return (float)this.values[12];
            }
            return 0f;
        }

        public void LeftIndent(float value)
        {
            this.SetValue(12, value);
        }

        public float FirstLineIndent()
        {
            if (this.HasKey(15))
            {
                return (float)this.values[15];
            }
            return 0f;
        }

        public void FirstLineIndent(float value)
        {
            this.SetValue(15, value);
        }

        public float RightIndent()
        {
            if (!this.HasKey(14))
            {
                return 0f;
            }
            return (float)this.values[14];
        }

        public void RightIndent(float value)
        {
            this.SetValue(14, value);
        }

        /// <summary>
        /// Returns -1 when key 11 is absent, so an unset scaling reads differently from a stored 0.
        /// </summary>
        public float Scaling()
        {
            if (this.HasKey(11))
            {
                return (float)this.values[11];
            }
            return -1f;
        }
    }
}
