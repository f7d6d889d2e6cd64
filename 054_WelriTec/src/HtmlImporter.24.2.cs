/*
 * Two helpers for the HTML importer. BitTable is a grid of rows of 16-bit words in which a set bit
 * marks a taken position; MarkRange sets a rectangle of bits across rows, growing rows and words
 * as needed, and FindFreeBit scans one row for its first clear bit, so a caller can mark a span
 * and then ask where the next free column starts. ElementContext keeps formatting values in a
 * dictionary keyed by its short constants. Each getter returns a fixed default when HasFlag
 * reports no entry for its key, and each setter stores through SetValue or SetFlag.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;

internal partial class HtmlImporter : ConverterBase, IDisposable
{
	internal partial class BitTables
	{
		internal partial class BitTable
		{
			/// <summary>
			/// Sets every bit in columns startBit through startBit + bitCount - 1 for rows startRow
			/// through startRow + rowCount - 1. Bits are numbered from the most significant end of
			/// each word, so offset b within a word is the mask 1 &lt;&lt; (RowCapacity - b - 1).
			/// Rows and words are appended until the range fits, so callers need not size the table
			/// first.
			/// </summary>
			internal void MarkRange(int startRow, int startBit, int rowCount, int bitCount)
			{
				// Inclusive end column. With a capacity of 16, startBit 14 and bitCount 4 give
				// lastBit 17, so firstWord 0 at offset 14 and lastWord 1 at offset 1.
				int lastBit = startBit + bitCount - 1;
				int firstWord = startBit / RowCapacity;
				int firstOffset = startBit % RowCapacity;
				int lastWord = lastBit / RowCapacity;
				int lastOffset = lastBit % RowCapacity;
				int lastRow = startRow + rowCount - 1;
				// Missing rows are added empty, and the loop below gives them their words.
				while (GridRows.Count <= lastRow)
				{
					GridRows.Add(new List<ushort>());
				}
				for (int row = startRow; row <= lastRow; row++)
				{
					List<ushort> words = GridRows[row];
					// Padding words are zero, meaning free, so columns that were never marked
					// still read as free.
					while (words.Count <= lastWord)
					{
						words.Add((ushort)0);
					}
					// Read into an int so the masks can be ORed in. It is written back after the
					// branch, and the ushort cast drops any higher bits.
					int first = words[firstWord];
					if (firstWord != lastWord)
					{
						// Sets the low RowCapacity - firstOffset bits, which are offsets
						// firstOffset to the end of the word. With a capacity of 16 and offset 14
						// this is (1 << 2) - 1 = 0b11, covering offsets 14 and 15.
						first |= (1 << RowCapacity - firstOffset) - 1;
						for (int word = firstWord + 1; word < lastWord; word++)
						{
							// Words strictly between the first and last are covered completely.
							words[word] = (ushort)65535;
						}
						int last = words[lastWord];
						// With k = RowCapacity - lastOffset - 1, ~((1 << k) - 1) sets every bit at
						// or above position k, which are offsets 0 through lastOffset. The ushort
						// cast removes the high bits set by ~. For lastOffset 1 at a capacity of
						// 16, k is 14 and only the top two bits are set.
						last |= ~((1 << RowCapacity - lastOffset - 1) - 1);
						words[lastWord] = (ushort)last;
					}
					else
					{
						// The whole range lies in one word, so its bits are set one at a time.
						for (int bit = firstOffset; bit <= lastOffset; bit++)
						{
							first |= 1 << RowCapacity - bit - 1;
						}
					}
					words[firstWord] = (ushort)first;
				}
			}

			/// <summary>
			/// Returns the column of the first clear bit in the row as word index * RowCapacity +
			/// offset. A row that was never created gives 0. A row whose stored words are all full
			/// gives words.Count * RowCapacity, the first column past the stored words.
			/// </summary>
			internal int FindFreeBit(int row)
			{
				if (GridRows.Count <= row)
				{
					return 0;
				}
				List<ushort> words = GridRows[row];
				for (int index = 0; index < words.Count; index++)
				{
					// -1 means the word is full, so the scan moves to the next word.
					int bit = CountFreeBits(words[index]);
					if (bit != -1)
					{
						return index * RowCapacity + bit;
					}
				}
				return words.Count * RowCapacity;
			}

			/// <summary>
			/// Returns the offset, counted from the most significant end, of the first clear bit.
			/// The word is inverted so that free bits are set, the bit length of its highest set
			/// bit is found by trying shifts of 8, 4, 2 and 1, and that length is subtracted from
			/// RowCapacity. With a capacity of 16, word 0xE000 inverts to 0x1FFF. Shifting by 8
			/// leaves 0x1F (length 8), shifting by 4 leaves 1 (length 12), the 2 and 1 shifts give
			/// 0, and the last bit adds 1 for a length of 13. The result is 16 - 13 = 3, the first
			/// clear offset.
			/// </summary>
			private int CountFreeBits(ushort word)
			{
				// An empty word has offset 0 free.
				if (word == 0)
				{
					return 0;
				}
				// Handled here because a full word inverts to 0, which has length 0 and would
				// return RowCapacity instead of the -1 that means "no free bit".
				if (word == 65535)
				{
					return -1;
				}
				int length = 0;
				// ~ on a ushort yields an int with the upper bits set, so the cast back is needed
				// for the shifts to look only at the 16 word bits.
				ushort bits = (ushort)~word;
				ushort shifted = (ushort)(bits >> 8);
				if (shifted > 0)
				{
					bits = shifted;
					length += 8;
				}
				shifted = (ushort)(bits >> 4);
				if (shifted > 0)
				{
					bits = shifted;
					length += 4;
				}
				shifted = (ushort)(bits >> 2);
				if (shifted > 0)
				{
					bits = shifted;
					length += 2;
				}
				shifted = (ushort)(bits >> 1);
				if (shifted > 0)
				{
					bits = shifted;
					length++;
				}
				if ((bits & 1) > 0)
				{
					length++;
				}
				return RowCapacity - length;
			}
		}
	}

	internal partial class ElementContext
	{
		/// <summary>
		/// The key numbers are all distinct but not in order: Kerning 35 and Scaling 36 are listed
		/// before 25 to 34. A new key must avoid every number listed here, including the reserved
		/// 17 and 20.
		/// </summary>
		internal const short FontSizeKey = 0;
		internal const short FontNameKey = 1;
		internal const short IsBoldKey = 2;
		internal const short IsUnderlinedKey = 3;
		internal const short IsItalicKey = 4;
		internal const short IsStrikethroughKey = 5;
		internal const short ColorKey = 6;
		internal const short HighlightColorKey = 7;
		internal const short ScaleKey = 8;
		internal const short AllCapsKey = 9;
		internal const short AlignmentKey = 10;
		internal const short SpaceBeforeKey = 11;
		internal const short LeftMarginKey = 12;
		internal const short SpaceAfterKey = 13;
		internal const short PaddingKey = 14;
		internal const short RightMarginKey = 15;
		internal const short ScriptPositionKey = 16;
		internal const short ReservedKey17 = 17;
		internal const short PageBreakKey = 18;
		internal const short PictureKey = 19;
		internal const short ReservedKey20 = 20;
		internal const short OffsetKey = 21;
		internal const short IndentKey = 22;
		internal const short FirstLineIndentKey = 23;
		internal const short LeftIndentKey = 24;
		internal const short KerningKey = 35;
		internal const short ScalingKey = 36;
		internal const short RubyFontSizeKey = 25;
		internal const short RubyAlignmentKey = 26;
		internal const short IsHiddenKey = 27;
		internal const short IsSmallCapsKey = 28;
		internal const short LineRuleKey = 29;
		internal const short RubyOffsetKey = 30;
		internal const short RubyFontScaleKey = 31;
		internal const short RubyTextSpacingKey = 32;
		internal const short GridPitchKey = 33;
		internal const short CharacterSpacingKey = 34;
		internal const short IsEnabledKey = 37;
		internal const short CaptionKey = 38;
		internal const short LastModifiedKey = 39;
		internal const short IsLockedKey = 40;
		internal const short IsArchivedKey = 41;

		/// <summary>
		/// The short keys widen to int here. The getters unbox with direct casts, so the stored
		/// object must be exactly the type they cast to. For example, a boxed int under KerningKey
		/// would throw InvalidCastException when read as short.
		/// </summary>
		private Dictionary<int, object> values;
		/// <summary>
		/// A plain field, separate from the IsEnabledKey entry that GetIsEnabled reads.
		/// </summary>
		public bool Enabled;
		public bool IsComplexScript;
		public bool IsEastAsian;
		internal bool IsLocalized;
		public BuiltinStyle Style;

		/// <summary>
		/// An absent caption gives null, while an absent font name gives string.Empty.
		/// </summary>
		internal string GetCaption()
		{
			if (HasFlag(CaptionKey))
			{
				return (string)values[CaptionKey];
			}
			return null;
		}

		internal void SetCaption(string value)
		{
			SetValue(CaptionKey, value);
		}

		/// <summary>
		/// DateTime.MinValue stands for "not set".
		/// </summary>
		internal DateTime GetLastModified()
		{
			if (HasFlag(LastModifiedKey))
			{
				return (DateTime)values[LastModifiedKey];
			}
			return DateTime.MinValue;
		}

		internal void SetLastModified(DateTime value)
		{
			SetValue(LastModifiedKey, value);
		}

		internal bool GetIsLocked()
		{
			if (HasFlag(IsLockedKey))
			{
				return (bool)values[IsLockedKey];
			}
			return false;
		}

		internal void SetIsLocked(bool value)
		{
			SetFlag(IsLockedKey, value);
		}

		internal bool GetIsArchived()
		{
			if (HasFlag(IsArchivedKey))
			{
				return (bool)values[IsArchivedKey];
			}
			return false;
		}

		internal void SetIsArchived(bool value)
		{
			SetFlag(IsArchivedKey, value);
		}

		public bool GetIsEnabled()
		{
			if (HasFlag(IsEnabledKey))
			{
				return (bool)values[IsEnabledKey];
			}
			return false;
		}

		public void SetIsEnabled(bool value)
		{
			SetFlag(IsEnabledKey, value);
		}

		/// <summary>
		/// Falls back to NoGrid when no pitch is stored.
		/// </summary>
		public GridPitchType GetGridPitch()
		{
			if (HasFlag(GridPitchKey))
			{
				return (GridPitchType)values[GridPitchKey];
			}
			return GridPitchType.NoGrid;
		}

		public void SetGridPitch(GridPitchType value)
		{
			SetValue(GridPitchKey, value);
		}

		public float GetCharacterSpacing()
		{
			if (HasFlag(CharacterSpacingKey))
			{
				return (float)values[CharacterSpacingKey];
			}
			return 0f;
		}

		public void SetCharacterSpacing(float value)
		{
			SetValue(CharacterSpacingKey, value);
		}

		public RubyAlign GetRubyAlignment()
		{
			if (HasFlag(RubyAlignmentKey))
			{
				return (RubyAlign)values[RubyAlignmentKey];
			}
			return RubyAlign.Center;
		}

		public void SetRubyAlignment(RubyAlign value)
		{
			SetValue(RubyAlignmentKey, value);
		}

		public float GetRubyFontSize()
		{
			if (HasFlag(RubyFontSizeKey))
			{
				return (float)values[RubyFontSizeKey];
			}
			return 0f;
		}

		public void SetRubyFontSize(float value)
		{
			SetValue(RubyFontSizeKey, value);
		}

		internal float GetRubyOffset()
		{
			if (HasFlag(RubyOffsetKey))
			{
				return (float)values[RubyOffsetKey];
			}
			return 0f;
		}

		internal void SetRubyOffset(float value)
		{
			SetValue(RubyOffsetKey, value);
		}

		internal float GetRubyFontScale()
		{
			if (HasFlag(RubyFontScaleKey))
			{
				return (float)values[RubyFontScaleKey];
			}
			return 0f;
		}

		internal void SetRubyFontScale(float value)
		{
			SetValue(RubyFontScaleKey, value);
		}

		internal float GetRubyTextSpacing()
		{
			if (HasFlag(RubyTextSpacingKey))
			{
				return (float)values[RubyTextSpacingKey];
			}
			return 0f;
		}

		internal void SetRubyTextSpacing(float value)
		{
			SetValue(RubyTextSpacingKey, value);
		}

		/// <summary>
		/// Returns null when no picture is stored.
		/// </summary>
		public Image GetPicture()
		{
			if (HasFlag(PictureKey))
			{
				return (Image)values[PictureKey];
			}
			return null;
		}

		public void SetPicture(Image value)
		{
			SetValue(PictureKey, value);
		}

		/// <summary>
		/// Like the other short-valued getters below it, this returns 0 when the key is unset.
		/// </summary>
		public short GetKerning()
		{
			if (HasFlag(KerningKey))
			{
				return (short)values[KerningKey];
			}
			return 0;
		}

		public void SetKerning(short value)
		{
			SetValue(KerningKey, value);
		}

		public short GetScaling()
		{
			if (HasFlag(ScalingKey))
			{
				return (short)values[ScalingKey];
			}
			return 0;
		}

		public void SetScaling(short value)
		{
			SetValue(ScalingKey, value);
		}

		public short GetOffset()
		{
			if (HasFlag(OffsetKey))
			{
				return (short)values[OffsetKey];
			}
			return 0;
		}

		public void SetOffset(short value)
		{
			SetValue(OffsetKey, value);
		}

		public short GetIndent()
		{
			if (HasFlag(IndentKey))
			{
				return (short)values[IndentKey];
			}
			return 0;
		}

		public void SetIndent(short value)
		{
			SetValue(IndentKey, value);
		}

		public short GetFirstLineIndent()
		{
			if (HasFlag(FirstLineIndentKey))
			{
				return (short)values[FirstLineIndentKey];
			}
			return 0;
		}

		public void SetFirstLineIndent(short value)
		{
			SetValue(FirstLineIndentKey, value);
		}

		public short GetLeftIndent()
		{
			if (HasFlag(LeftIndentKey))
			{
				return (short)values[LeftIndentKey];
			}
			return 0;
		}

		public void SetLeftIndent(short value)
		{
			SetValue(LeftIndentKey, value);
		}

		/// <summary>
		/// Falls back to Auto when no page break is stored.
		/// </summary>
		public HtmlPageBreak GetPageBreak()
		{
			if (HasFlag(PageBreakKey))
			{
				return (HtmlPageBreak)values[PageBreakKey];
			}
			return HtmlPageBreak.Auto;
		}

		public void SetPageBreak(HtmlPageBreak value)
		{
			SetValue(PageBreakKey, value);
		}

		public bool GetIsBold()
		{
			if (HasFlag(IsBoldKey))
			{
				return (bool)values[IsBoldKey];
			}
			return false;
		}

		public void SetIsBold(bool value)
		{
			SetFlag(IsBoldKey, value);
		}

		public bool GetIsItalic()
		{
			if (HasFlag(IsItalicKey))
			{
				return (bool)values[IsItalicKey];
			}
			return false;
		}

		public void SetIsItalic(bool value)
		{
			dirty = false;
			SetFlag(IsItalicKey, value);
		}

		internal bool GetIsDirty()
		{
			return dirty;
		}

		public bool GetIsUnderlined()
		{
			if (HasFlag(IsUnderlinedKey))
			{
				return (bool)values[IsUnderlinedKey];
			}
			return false;
		}

		public void SetIsUnderlined(bool value)
		{
			SetFlag(IsUnderlinedKey, value);
		}

		public bool GetIsStrikethrough()
		{
			if (HasFlag(IsStrikethroughKey))
			{
				return (bool)values[IsStrikethroughKey];
			}
			return false;
		}

		public void SetIsStrikethrough(bool value)
		{
			SetFlag(IsStrikethroughKey, value);
		}

		public SubSuperScript GetScriptPosition()
		{
			if (HasFlag(ScriptPositionKey))
			{
				return (SubSuperScript)values[ScriptPositionKey];
			}
			return SubSuperScript.None;
		}

		public void SetScriptPosition(SubSuperScript value)
		{
			SetValue(ScriptPositionKey, value);
		}

		/// <summary>
		/// Color.Empty is the default, so callers can use IsEmpty to tell "unset" apart from an
		/// explicit color such as black.
		/// </summary>
		public Color GetColor()
		{
			if (HasFlag(ColorKey))
			{
				return (Color)values[ColorKey];
			}
			return Color.Empty;
		}

		public void SetColor(Color value)
		{
			SetValue(ColorKey, value);
		}

		public Color GetHighlightColor()
		{
			if (HasFlag(HighlightColorKey))
			{
				return (Color)values[HighlightColorKey];
			}
			return Color.Empty;
		}

		public void SetHighlightColor(Color value)
		{
			SetValue(HighlightColorKey, value);
		}

		public string GetFontName()
		{
			if (HasFlag(FontNameKey))
			{
				return (string)values[FontNameKey];
			}
			return string.Empty;
		}

		public void SetFontName(string value)
		{
			SetValue(FontNameKey, value);
		}

		/// <summary>
		/// An unset font size reads as 12, not 0.
		/// </summary>
		public float GetFontSize()
		{
			if (HasFlag(FontSizeKey))
			{
				return (float)values[FontSizeKey];
			}
			return 12f;
		}

		public void SetFontSize(float value)
		{
			fontSizeSet = false;
			SetValue(FontSizeKey, value);
		}

		internal bool HasFontSize()
		{
			return fontSizeSet;
		}

		internal bool HasFontName()
		{
			return fontNameSet;
		}

		/// <summary>
		/// -1 marks "unset", so a stored 0 stays distinguishable from an absent scale.
		/// </summary>
		public float GetScale()
		{
			if (HasFlag(ScaleKey))
			{
				return (float)values[ScaleKey];
			}
			return -1f;
		}

		public void SetScale(float value)
		{
			SetValue(ScaleKey, value);
		}

		/// <summary>
		/// Falls back to AtLeast when no rule is stored.
		/// </summary>
		public LineSpacingRule GetLineRule()
		{
			if (HasFlag(LineRuleKey))
			{
				return (LineSpacingRule)values[LineRuleKey];
			}
			return LineSpacingRule.AtLeast;
		}

		public void SetLineRule(LineSpacingRule value)
		{
			SetValue(LineRuleKey, value);
		}

		public bool GetAllCaps()
		{
			if (HasFlag(AllCapsKey))
			{
				return (bool)values[AllCapsKey];
			}
			return false;
		}

		public void SetAllCaps(bool value)
		{
			SetFlag(AllCapsKey, value);
		}

		internal bool GetIsSmallCaps()
		{
			if (HasFlag(IsSmallCapsKey))
			{
				return (bool)values[IsSmallCapsKey];
			}
			return false;
		}

		internal void SetIsSmallCaps(bool value)
		{
			SetFlag(IsSmallCapsKey, value);
		}

		internal bool GetIsHidden()
		{
			if (HasFlag(IsHiddenKey))
			{
				return (bool)values[IsHiddenKey];
			}
			return false;
		}

		internal void SetIsHidden(bool value)
		{
			SetFlag(IsHiddenKey, value);
		}

		/// <summary>
		/// Falls back to Left when no alignment is stored.
		/// </summary>
		public HorizontalAlignment GetAlignment()
		{
			if (HasFlag(AlignmentKey))
			{
				return (HorizontalAlignment)values[AlignmentKey];
			}
			return HorizontalAlignment.Left;
		}

		public void SetAlignment(HorizontalAlignment value)
		{
			SetValue(AlignmentKey, value);
		}

		public float GetLeftMargin()
		{
			if (HasFlag(LeftMarginKey))
			{
				return (float)values[LeftMarginKey];
			}
			return 0f;
		}

		public void SetLeftMargin(float value)
		{
			SetValue(LeftMarginKey, value);
		}

		public float GetRightMargin()
		{
			if (HasFlag(RightMarginKey))
			{
				return (float)values[RightMarginKey];
			}
			return 0f;
		}

		public void SetRightMargin(float value)
		{
			SetValue(RightMarginKey, value);
		}

		public float GetPadding()
		{
			if (HasFlag(PaddingKey))
			{
				return (float)values[PaddingKey];
			}
			return 0f;
		}

		public void SetPadding(float value)
		{
			SetValue(PaddingKey, value);
		}

		/// <summary>
		/// Like GetSpaceAfter, this returns -1 when unset, so an explicit 0 spacing can be told
		/// apart from no value.
		/// </summary>
		public float GetSpaceBefore()
		{
			if (HasFlag(SpaceBeforeKey))
			{
				return (float)values[SpaceBeforeKey];
			}
			return -1f;
		}

		public void SetSpaceBefore(float value)
		{
			SetValue(SpaceBeforeKey, value);
		}

		public float GetSpaceAfter()
		{
			if (HasFlag(SpaceAfterKey))
			{
				return (float)values[SpaceAfterKey];
			}
			return -1f;
		}

		public void SetSpaceAfter(float value)
		{
			SetValue(SpaceAfterKey, value);
		}
	}
}
