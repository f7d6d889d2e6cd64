/*
 * Lays out one line of rich-text segments for a cell. FindLineBreak walks the segments glyph by
 * glyph against an available width and reports the segment index and character offset where the
 * line must break. The constructor uses that result to move the runs that fit into Segments with
 * running x offsets, splitting the segment at the break. It removes consumed segments from the
 * caller's list, so the list then holds only the text not yet laid out. MeasureStringWidth
 * supplies the digit-width margin that the break search subtracts from the available width.
 */
using System;
using System.Collections;
using System.Drawing;

internal class TextLayout3
{
	internal ArrayList Segments;

	internal float LeftMargin;

	internal float TotalWidth;

	internal float TotalHeight;

	internal float Padding;

	/// <summary>
	/// Largest baseline offset over all placed runs: the centering gap of the block height
	/// (converted to points) over the line height, plus the run's font ascent.
	/// </summary>
	internal float MaxBottom;

	/// <summary>
	/// Line width and tallest glyph height as reported by FindLineBreak; the height is converted
	/// from pixels to points with 72/96 when totals are computed.
	/// </summary>
	internal SizeF BlockSize;

	internal float Offset;

	private TextElement2 CreateTextElement(Segment2 A_0, double[] A_1)
	{
		// The font size is scaled by the vertical factor and never drops below 1; superscript and
		// subscript runs are then shrunk to 80%.
		float A_2 = Math.Max(1f, (float)A_0.Token.IntegerSize() * (float)A_1[1]);
		if (A_0.Token.IsSubscript() || A_0.Token.IsSuperscript())
		{
			A_2 *= 0.8f;
		}
		FontCache fontCache = FontCache.GetCached(A_0.Token.FontName(), A_2, A_0.Token.ToFontStyle());
		return new TextElement2(fontCache.ToDescriptor(), Color.Black, new PointF(0f, 0f), A_0.Text, A_0.Token.IsSuperscript(), A_0.Token.IsSubscript());
	}

	internal static float ScaleValue(float A_0, double[] A_1)
	{
		// Returns the size unchanged; the scale array is applied only to TotalWidth and
		// TotalHeight at the end of the constructor.
		return A_0;
	}

	internal TextLayout3(ArrayList A_0, bool A_1, float A_2, ItemKind A_3, CellRange4 A_4, double[] A_5)
	{
		FontInfo2 fontInfo = A_4.Parent().GetFont();
		Segments = new ArrayList();
		int num = -1;
		int num2 = -1;
		BlockSize = default(SizeF);
		TextMeasurer measurer = null;
		float lineHeight = 0f;
		// A rotation of 255 is passed as the vertical-text flag, which makes the search break
		// after the first character.
		bool flag = FindLineBreak(fontInfo, A_2, A_0, A_1, A_4.Parent().GetRotation() == 255, out num, out num2, out BlockSize, out lineHeight);
		float num3 = 0f;
		float num4 = 0f;
		// A line is split only when a break was found and the cell wraps, is distributed or is
		// vertical; otherwise every segment is placed on one line.
		if (flag && num2 >= 0 && num >= 0 && (A_4.Parent().IsWrapText() || A_4.Parent().GetHorizontalAlignment() == ItemKind.Distributed || A_4.Parent().GetVerticalAlignment() == ItemKind.Distributed || A_4.Parent().GetRotation() == 255))
		{
			// Each pass reads index 0 because the RemoveAt below shifts the next segment to the
			// front.
			for (int num5 = 0; num5 < num; num5++)
			{
				Segment2 segment = (Segment2)A_0[0];
				if (segment.Text != null && segment.Text.Length > 0)
				{
					measurer = XlsWorkbookLoader.LoadSheetByName(segment.Token.FontName(), segment.Token.ToFontStyle(), false);
					float val = ScaleValue((float)segment.Token.IntegerSize(), A_5);
					float val2 = (BlockSize.Height / 1.33333f - lineHeight) / 2f + measurer.GetAscent(val);
					if (MaxBottom < val2)
					{
						MaxBottom = val2;
					}
					if (segment.Token.IsSuperscript() || segment.Token.IsSubscript())
					{
						num4 = measurer.TextWidthUnits(segment.Text, val) * 0.6f;
					}
					else
					{
						num4 = measurer.TextWidthUnits(segment.Text, val);
					}
					Segments.Add(new Position3D(segment, num3, num4, 0f));
					num3 += num4;
				}
				A_0.RemoveAt(0);
			}
			// The segment at the break index now sits at the front; num2 is the character offset
			// where it splits.
			Segment2 segment2 = (Segment2)A_0[0];
			if (segment2.Text == null || segment2.Text.Length <= 0)
			{
				A_0.RemoveAt(0);
			}
			else
			{
				Segment2 segment3 = new Segment2();
				// int.MaxValue marks that the whole segment belongs to this line, so it is
				// consumed without splitting.
				if (num2 != int.MaxValue)
				{
					// The head stays on this line with trailing spaces trimmed; the tail remains
					// queued with leading spaces trimmed and is dropped if it becomes empty.
					segment3.Text = segment2.Text.Substring(0, num2);
					segment2.Text = segment2.Text.Substring(num2);
					segment2.Text = segment2.Text.TrimStart();
					segment3.Token = segment2.Token;
					segment3.Text = segment3.Text.TrimEnd();
					if (segment2.Text.Length == 0)
					{
						A_0.Remove(segment2);
					}
					if (segment3.Text.Length != 0)
					{
						measurer = XlsWorkbookLoader.LoadSheetByName(segment3.Token.FontName(), segment3.Token.ToFontStyle(), false);
						float val3 = ScaleValue((float)segment2.Token.IntegerSize(), A_5);
						float val4 = (BlockSize.Height / 1.33333f - lineHeight) / 2f + measurer.GetAscent(val3);
						if (MaxBottom < val4)
						{
							MaxBottom = val4;
						}
						if (segment3.Token.IsSuperscript() || segment3.Token.IsSubscript())
						{
							num4 = measurer.TextWidthUnits(segment3.Text, val3) * 0.6f;
						}
						else
						{
							num4 = measurer.TextWidthUnits(segment3.Text, val3);
						}
						Segments.Add(new Position3D(segment3, num3, num4, 0f));
						num3 += num4;
					}
				}
				else
				{
					measurer = XlsWorkbookLoader.LoadSheetByName(segment2.Token.FontName(), segment2.Token.ToFontStyle(), false);
					float val5 = ScaleValue((float)segment2.Token.IntegerSize(), A_5);
					float val6 = (BlockSize.Height / 1.33333f - lineHeight) / 2f + measurer.GetAscent(val5);
					if (MaxBottom < val6)
					{
						MaxBottom = val6;
					}
					segment2.Text = segment2.Text.TrimEnd();
					if (segment2.Token.IsSuperscript() || segment2.Token.IsSubscript())
					{
						num4 = measurer.TextWidthUnits(segment2.Text, val5) * 0.6f;
					}
					else
					{
						num4 = measurer.TextWidthUnits(segment2.Text, val5);
					}
					num3 += num4;
					A_0.RemoveAt(0);
				}
			}
		}
		else
		{
			// Null tokens fall back to the cell font, and every segment is placed left to right
			// before the list is emptied.
			for (int num6 = 0; num6 < A_0.Count; num6++)
			{
				Segment2 segment4 = (Segment2)A_0[num6];
				if (segment4.Token == null)
				{
					segment4.Token = fontInfo;
				}
				measurer = XlsWorkbookLoader.LoadSheetByName(segment4.Token.FontName(), segment4.Token.ToFontStyle(), false);
				float val7 = ScaleValue((float)segment4.Token.IntegerSize(), A_5);
				float val8 = (BlockSize.Height / 1.33333f - lineHeight) / 2f + measurer.GetAscent(val7);
				if (MaxBottom < val8)
				{
					MaxBottom = val8;
				}
				if (segment4.Token.IsSuperscript() || segment4.Token.IsSubscript())
				{
					num4 = measurer.TextWidthUnits(segment4.Text, val7) * 0.6f;
				}
				else
				{
					num4 = measurer.TextWidthUnits(segment4.Text, val7);
				}
				Segments.Add(new Position3D(segment4, num3, num4, 0f));
				num3 += num4;
			}
			A_0.RemoveRange(0, A_0.Count);
		}
		TotalHeight = BlockSize.Height * 72f / 96f * (float)A_5[1];
		TotalWidth = num3 * (float)A_5[0];
	}

	public static int MeasureStringWidth(string A_0, int A_1, FontStyle A_2)
	{
		int num = 96;
		// Converts points to pixels at 96 dpi via twips, rounding to nearest: size 11 gives
		// (11*20*96+720)/1440 = 15.
		int num2 = (A_1 * 20 * num + 720) / 1440;
		num2 = -num2;
		int[] array = new int[10];
		TextMeasurer measurer = XlsWorkbookLoader.LoadSheetByName(A_0, A_2, false);
		for (int i = 48; i < 58; i++)
		{
			array[i - 48] = measurer.RenderGlyph(Math.Abs(num2), (char)i, A_1).Width;
		}
		int num3 = 0;
		for (int j = 0; j < 10; j++)
		{
			num3 += array[j];
		}
		// The average width of the glyphs '0'..'9' is rounded up, then a quarter of it is taken,
		// again rounded up: a sum of 70 gives 7 and then 2.
		int num5 = (num3 + 9) / 10;
		int num6 = (num5 + 3) / 4;
		return num6;
	}

	private bool FindLineBreak(FontInfo2 A_0, float A_1, ArrayList A_2, bool A_3, bool A_4, out int A_5, out int A_6, out SizeF A_7, out float A_8)
	{
		float num = 0f;
		float num2 = 0f;
		int num3 = -1;
		int num4 = -1;
		int num5 = -1;
		int num6 = -1;
		float num7 = 0f;
		A_6 = -1;
		A_5 = -1;
		A_7 = default(SizeF);
		A_8 = 0f;
		float num8 = 0f;
		float num9 = 0f;
		// num10 and num11 form a margin of twice the digit-based width plus one, taken from the
		// first segment's font.
		int num10 = 1;
		int num11 = 1;
		if (A_2.Count > 0)
		{
			Segment2 segment = (Segment2)A_2[0];
			if (segment.Token == null)
			{
				segment.Token = A_0;
			}
			num10 = MeasureStringWidth(segment.Token.FontName(), segment.Token.IntegerSize(), segment.Token.ToFontStyle());
			num11 = MeasureStringWidth(segment.Token.FontName(), segment.Token.IntegerSize(), segment.Token.ToFontStyle()) + 1;
		}
		for (int num12 = 0; num12 < A_2.Count; num12++)
		{
			Segment2 segment2 = (Segment2)A_2[num12];
			if (num12 == 0 && !A_3)
			{
				segment2.Text = segment2.Text.TrimStart();
			}
			// A_5 tracks the current segment index; num3 counts characters across all segments
			// starting at 0.
			A_5 = A_5 + 1;
			if (segment2.Token == null)
			{
				segment2.Token = A_0;
			}
			TextMeasurer measurer = XlsWorkbookLoader.LoadSheetByName(segment2.Token.FontName(), segment2.Token.ToFontStyle(), false);
			num8 = segment2.Token.IntegerSize();
			A_8 = measurer.GetLineHeight((float)segment2.Token.IntegerSize());
			Size size = TextMeasurer.MeasureString(segment2.Token.FontName(), segment2.Token.IntegerSize(), "", segment2.Token.ToFontStyle());
			num9 = size.Height;
			if (num2 < num9)
			{
				num2 = num9;
			}
			// A Fill segment ends the search at once with a width of 1 and offset 0.
			if (segment2.Limit == BorderStyle2.Fill)
			{
				A_7.Width = 1f;
				A_7.Height = num2;
				A_6 = 0;
				return true;
			}
			// NUL characters are stripped before measuring, so offsets refer to the stripped text.
			segment2.Text = segment2.Text.Replace("\0", "");
			for (int num13 = 0; num13 < segment2.Text.Length; num13++)
			{
				num3++;
				char c = segment2.Text[num13];
				num8 = segment2.Token.IntegerSize();
				float num14 = measurer.GlyphAdvance(c, num8);
				if (segment2.Token.IsSubscript() || segment2.Token.IsSuperscript())
				{
					num14 *= 0.6f;
				}
				// Remembers the latest '-', '/' or space as a break candidate, together with the
				// width before it.
				if ((c == '-' || c == '/' || c == ' ') && num6 < num3 && num13 < segment2.Text.Length)
				{
					num5 = A_5;
					num4 = num13;
					num7 = num;
					num6 = num3;
				}
				// Example with a limit of 35 and glyphs 10 wide in "ab cd": the space at index 2
				// is recorded with a width of 20, 'c' pushes the width to 40, and the result is
				// offset 3 with a width of 20.
				if (num + num14 > A_1 - num10 - num11 || (A_4 && num3 > 0))
				{
					if (num13 != 0)
					{
						if (num6 >= 0)
						{
							A_5 = num5;
							A_6 = num4 + 1;
							A_7.Width = num7;
							A_7.Height = num2;
							return true;
						}
						// With no candidate and an earlier segment, that earlier segment ends the
						// line whole (int.MaxValue); in the first segment the break falls mid-word
						// at the overflowing character.
						if (A_5 > 0)
						{
							A_5 = A_5 - 1;
							A_6 = int.MaxValue;
							A_7.Width = num;
							A_7.Height = num2;
							return true;
						}
						if (A_5 >= 0)
						{
							A_6 = num13;
						}
						A_7.Width = num;
						A_7.Height = num2;
						return true;
					}
					// An overflow on a segment's first character breaks at the end of the previous
					// segment; with none, it returns false with offset 0.
					A_5 = A_5 - 1;
					if (A_5 >= 0)
					{
						A_6 = ((Segment2)A_2[A_5]).Text.Length;
						A_7.Width = num;
						A_7.Height = num2;
						return true;
					}
					A_6 = 0;
					A_7.Width = num;
					A_7.Height = num2;
					return false;
				}
				num += num14;
			}
		}
		A_7.Width = num;
		A_7.Height = num2;
		return false;
	}
}
