/*
 * Paints a justified run of text one word at a time. It first normalizes the text, resolves the
 * font, colors and brushes, and fills any background and highlight. It then measures the run to
 * work out how much extra width each gap between words must take so the run fills the block. The
 * measuring steps change the block's Scale, Spacing and Level, and the drawing loop reads those
 * values back, so they must run before it. Each word goes through PaintRotatedText, and the gaps
 * are filled by drawing leadingText into spacer rectangles whose widths come from the computed
 * gap.
 */
using Spire.CompoundFile.Doc;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Rendering;
using System;
using System.Collections.Generic;
using System.Drawing;

internal partial class DocumentPainter : DocumentLayouter, IDisposable
{
	/// <summary>
	/// bounds is a struct copy whose X serves as the drawing cursor, so moving it has no effect on
	/// the caller; block and info are changed in place.
	/// </summary>
	internal void DrawJustifiedTextRun(string text, CharacterFormat characterFormat, ParagraphFormat paragraphFormat, RectangleF bounds, LayoutBlock block, CellLayoutInfo2 info)
	{
		if (text == null)
		{
			return;
		}
		// Both control characters are swapped for the string returned by ClipboardData.b, so later
		// splitting and measuring never see them.
		text = text.Replace('\u001e'.ToString(), ClipboardData.b("", 16));
		text = text.Replace('\u00ad'.ToString(), ClipboardData.b("", 16));
		// info is passed to every PaintRotatedText call below, so it carries these character
		// settings to each word and spacer.
		info.AutoFit = characterFormat.IsSmallCaps;
		info.Scale = characterFormat.CharacterSpacing;
		info.ZoomFactor = characterFormat.TextScaleEx;
		bool rightToLeft = info.TextDirection == DrawingTextDirection.RightToLeft;

		RectangleF fontBounds = bounds;
		Font font = ResolveFont(CurrentRange, characterFormat, ref fontBounds);
		StringFormat stringFormat = CreateStringFormat(characterFormat);
		Color foreColor = ResolveForeColor(characterFormat);
		// A cell's fore color replaces the character color only when it is set and not fully
		// transparent.
		if (CurrentParagraph != null && CurrentParagraph.IsInCell)
		{
			TableCell cell = CurrentParagraph.Owner as TableCell;
			if (cell != null && cell.CellFormat.ForeColor != Color.Empty && cell.CellFormat.ForeColor.A > 0)
			{
				foreColor = cell.CellFormat.ForeColor;
			}
		}
		CreateBrush(foreColor);

		// White counts as no background, the same as Color.Empty; the highlight check below
		// follows the same rule.
		if (characterFormat.TextBackgroundColor != Color.Empty && characterFormat.TextBackgroundColor != Color.White)
		{
			SolidBrush backgroundBrush = CreateBrush(characterFormat.TextBackgroundColor);
			Canvas.FillRectangle(backgroundBrush, bounds.X, bounds.Y, bounds.Width, bounds.Height);
		}
		if (characterFormat.AllCaps)
		{
			text = text.ToUpper();
		}
		if (block.IsSplit)
		{
			text = text.TrimEnd(' ');
		}
		string[] words = text.Split(' ');
		string spacedText = text.Replace('\u0016', ' ');

		if (characterFormat.HighlightColor != Color.Empty && characterFormat.HighlightColor != Color.White)
		{
			SolidBrush highlightBrush = new SolidBrush(characterFormat.HighlightColor);
			SizeF highlightSize = MeasureText(spacedText, characterFormat.Font, stringFormat);
			if (characterFormat.IsSmallCaps)
			{
				highlightSize = MeasureStyledText(spacedText, characterFormat.Font, stringFormat, true);
			}
			highlightSize = new SizeF(Math.Abs(highlightSize.Width), Math.Abs(highlightSize.Height));
			if (characterFormat.CharacterSpacing != 0f)
			{
				highlightSize = ApplyCharacterSpacing(highlightSize, spacedText.Length, characterFormat.CharacterSpacing);
			}
			// The highlight adds block.Scale to the text width, and it reads Scale before Scale is
			// recomputed below.
			Canvas.FillRectangle(highlightBrush, bounds.X, bounds.Y, highlightSize.Width + block.Scale, highlightSize.Height);
		}

		SizeF textSize = MeasureText(spacedText, font, stringFormat);
		if (characterFormat.IsSmallCaps)
		{
			textSize = MeasureStyledText(spacedText, font, stringFormat, true);
		}
		textSize = new SizeF(Math.Abs(textSize.Width), Math.Abs(textSize.Height));
		if (characterFormat.CharacterSpacing != 0f)
		{
			textSize = ApplyCharacterSpacing(textSize, text.Length, characterFormat.CharacterSpacing);
		}
		// Scale is set so that text width plus Scale equals the block width, and Spacing shares it
		// across Level gaps: width 200, text 180 and Scale 5 give difference 15, Scale 20, and
		// with Level 4, Spacing 5. Empty text leaves the block unchanged.
		if (block.Bounds.Width != Convert.ToSingle(textSize.Width + block.Scale) && text != string.Empty)
		{
			float difference = block.Bounds.Width - Convert.ToSingle(textSize.Width + block.Scale);
			block.Scale = block.Scale + difference;
			block.Spacing = block.Level != 0 ? Convert.ToSingle(block.Scale / block.Level) : 0f;
		}

		StringFormat wordFormat = new StringFormat(StringFormat.GenericTypographic);
		wordFormat.FormatFlags |= StringFormatFlags.NoClip;
		string measuredText = text.Replace(leadingText, string.Empty).Replace('\u0016', ' ');
		// A split count other than Level + 1 means there are extra separators, so the runs at the
		// start and end that satisfy IsSpace are counted, and measuredText is rebuilt from
		// whichever count matches Level + 1.
		if (words.Length != block.Level + 1)
		{
			string leading = string.Empty;
			string trailing = string.Empty;
			int leadingCount = 0;
			int trailingCount = 0;
			bool hasLeading = false;
			bool hasTrailing = false;
			if (text.StartsWith(ClipboardData.b("", 16)))
			{
				for (int i = 0; i < text.Length && IsSpace(text[i]); i++)
				{
					leading += leadingText;
					leadingCount++;
				}
				hasLeading = true;
			}
			if (text.EndsWith(ClipboardData.b("", 16)))
			{
				// The loop stops before index 0, so the first character is never counted as
				// trailing.
				for (int i = text.Length - 1; i > 0 && IsSpace(text[i]); i--)
				{
					trailing += leadingText;
					trailingCount++;
				}
				hasTrailing = true;
			}
			// The leading-only match is tested first, so it wins when more than one condition
			// holds.
			if (words.Length - leadingCount == block.Level + 1)
			{
				measuredText = leading + text.Replace(ClipboardData.b("", 16), string.Empty);
			}
			else if (words.Length - leadingCount - trailingCount == block.Level + 1)
			{
				measuredText = leading + text.Replace(ClipboardData.b("", 16), string.Empty) + trailing;
			}
			else if (words.Length - trailingCount == block.Level + 1)
			{
				measuredText = text.Replace(ClipboardData.b("", 16), string.Empty) + trailing;
			}
			// Re-splitting drops empty entries, and the leading and trailing runs are joined back
			// onto the first and last word so they are drawn with them.
			words = text.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length > 0)
			{
				if (hasLeading)
				{
					words[0] = leading + words[0];
				}
				if (hasTrailing)
				{
					words[words.Length - 1] = words[words.Length - 1] + trailing;
				}
			}
		}

		float textWidth = textSize.Width;
		SizeF measuredSize = MeasureText(measuredText, font, stringFormat);
		if (characterFormat.IsSmallCaps)
		{
			measuredSize = MeasureStyledText(measuredText, characterFormat.Font, stringFormat, true);
		}
		if (characterFormat.CharacterSpacing != 0f)
		{
			measuredSize = ApplyCharacterSpacing(measuredSize, measuredText.Length, characterFormat.CharacterSpacing);
		}
		float measuredWidth = Math.Abs(measuredSize.Width);
		// A Level of zero is replaced by the word count, which is one more than the number of
		// gaps.
		if (words.Length > 1 && block.Level == 0)
		{
			block.Level = words.Length;
		}
		// The gap spreads the width not covered by measuredText over Level: textWidth 120,
		// measuredWidth 100 and Level 4 give a gap of 5.
		float gap = block.Level != 0 ? (textWidth - measuredWidth) / block.Level : 0f;

		int wordCount = words.Length;
		for (int index = 0; index < wordCount; index++)
		{
			string word = words[index].Replace('\u0016', ' ');
			if (characterFormat.IsSmallCaps || characterFormat.AllCaps)
			{
				word = word.ToUpper();
			}
			SizeF wordSize = MeasureText(word, font, wordFormat);
			if (characterFormat.CharacterSpacing != 0f && word.Length > 1)
			{
				wordSize = ApplyCharacterSpacing(wordSize, word.Length, characterFormat.CharacterSpacing);
			}
			float wordWidth = wordSize.Width;
			// Right-to-left runs move the cursor by the word width before drawing.
			if (rightToLeft)
			{
				bounds.X = bounds.X + wordWidth;
			}
			// In a left-to-right run of several words, both branches set X to block.Bounds.Right
			// minus wordWidth, so the last word ends exactly on the block's right edge.
			if (index == words.Length - 1 && !rightToLeft && words.Length > 1)
			{
				if (bounds.X + wordWidth > block.Bounds.Right)
				{
					float overflow = bounds.X + wordWidth - block.Bounds.Right;
					bounds.X -= overflow;
				}
				else if (bounds.X + wordWidth < block.Bounds.Right)
				{
					float shortfall = block.Bounds.Right - (bounds.X + wordWidth);
					bounds.X += shortfall;
				}
			}

			if (HasWideCharacter(word))
			{
				// Emboss and engrave draw a gray copy offset by 0.2 in opposite directions before
				// the main text, so the main text lands on top.
				if (characterFormat.Emboss)
				{
					PaintRotatedText(word, info, font, Color.Gray, new RectangleF(bounds.X + 0.2f, bounds.Y + 0.2f, bounds.Width, bounds.Height), wordFormat);
				}
				if (characterFormat.Engrave)
				{
					PaintRotatedText(word, info, font, Color.Gray, new RectangleF(bounds.X - 0.2f, bounds.Y - 0.2f, bounds.Width, bounds.Height), wordFormat);
				}
				PaintRotatedText(word, info, font, foreColor, bounds, wordFormat);
			}
			else
			{
				float height = bounds.Height;
				// Once the layout is measured and not dirty, the word rectangle gets an unbounded
				// height.
				if (IsMeasured && !IsDirty)
				{
					height = float.MaxValue;
				}
				RectangleF wordBounds = new RectangleF(bounds.X, bounds.Y, wordWidth, height);
				if (characterFormat.Emboss)
				{
					PaintRotatedText(word, info, font, Color.Gray, new RectangleF(wordBounds.X + 0.2f, wordBounds.Y + 0.2f, wordBounds.Width, wordBounds.Height), wordFormat);
				}
				if (characterFormat.Engrave)
				{
					PaintRotatedText(word, info, font, Color.Gray, new RectangleF(wordBounds.X - 0.2f, wordBounds.Y - 0.2f, wordBounds.Width, wordBounds.Height), wordFormat);
				}
				PaintRotatedText(word, info, font, foreColor, wordBounds, wordFormat);
			}

			// Placeholder blocks move the cursor past the word and one gap and draw no spacer.
			if (block.IsPlaceholder)
			{
				bounds.X = rightToLeft ? bounds.X + wordWidth - gap : bounds.X + wordWidth + gap;
				continue;
			}
			if (!rightToLeft)
			{
				bounds.X = bounds.X + wordWidth;
			}
			if (font.Underline)
			{
				// The underlined spacer is drawn in pieces of width gap, with the last piece
				// taking the remainder: gap 4 and Spacing 6 give total 10, remainder 2 and three
				// pieces of widths 4, 4 and 2.
				if (index < wordCount - 1)
				{
					float segmentWidth = gap;
					float total = gap + block.Spacing;
					float remainder = total % gap;
					int segments = (int)(total / gap);
					if (remainder > 0f)
					{
						segments++;
					}
					for (int segment = 0; segment < segments; segment++)
					{
						if (segment + 1 == segments)
						{
							segmentWidth = remainder;
						}
						RectangleF segmentBounds = new RectangleF(bounds.X, bounds.Y, segmentWidth, bounds.Height);
						PaintRotatedText(leadingText, info, font, foreColor, segmentBounds, wordFormat);
						if (rightToLeft)
						{
							bounds.X -= segmentWidth;
						}
						else
						{
							bounds.X += segmentWidth;
						}
					}
				}
			}
			else
			{
				// Without underline, one spacer of width gap + Spacing follows every word,
				// including the last.
				float spacerWidth = gap + block.Spacing;
				RectangleF spacerBounds = new RectangleF(bounds.X, bounds.Y, spacerWidth, bounds.Height);
				PaintRotatedText(leadingText, info, font, foreColor, spacerBounds, wordFormat);
				if (rightToLeft)
				{
					bounds.X -= spacerWidth;
				}
				else
				{
					bounds.X += spacerWidth;
				}
			}
		}
	}

	private string[] MergeTabMarkers(string[] words)
	{
		string[] result = new string[0];
		List<string> list = new List<string>();
		if (words.Length > 0)
		{
			for (int i = 0; i < words.Length; i++)
			{
				string word = words[i];
				if (word.Length == 1 && word[0] == '\u0016')
				{
					if (list.Count > 0)
					{
						list[list.Count - 1] = list[list.Count - 1] + leadingText;
					}
					else
					{
						list.Add(leadingText);
					}
				}
				else
				{
					list.Add(word.Replace('\u0016', ' '));
				}
			}
		}
		result = list.ToArray();
		list.Clear();
		list = null;
		return result;
	}

	/// <summary>
	/// Only the width grows; the height is kept as it is.
	/// </summary>
	internal SizeF ApplyCharacterSpacing(SizeF size, int count, float spacing)
	{
		return new SizeF(ApplyCharacterSpacing(size.Width, count, spacing), size.Height);
	}

	/// <summary>
	/// Each character adds spacing: width 50, count 10 and spacing 0.5 give 55.
	/// </summary>
	internal float ApplyCharacterSpacing(float width, int count, float spacing)
	{
		return width + spacing * count;
	}
}
