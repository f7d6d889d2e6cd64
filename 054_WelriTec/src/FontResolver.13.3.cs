/*
 * Draws one text run inside a rectangle one word at a time, through one of two drawing paths
 * chosen by UsePsCoversion(): a FontHandle with DrawText and elf(), or a GDI+ Font and
 * StringFormat with MeasureTextWidth and elw(). The run is first normalised and its colour
 * resolved, then background and highlight rectangles are filled. Next the run is measured with and
 * without its gap marks, and the difference is spread over isy() gaps as extraSpacing. The word
 * loop then advances bounds.X across words and gaps. The method writes to drawContext and to
 * layoutItem through isq and isu, and reads CurrentParagraph, CurrentRange and defaultText.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class FontResolver : PageLayouter, IDisposable
{
	/// <summary> Draws the provided text word by word within the given bounds. </summary>
	internal void DrawTextRun(string text, CharacterFormat characterFormat, ParagraphFormat paragraphFormat, RectangleF bounds, LayoutItem layoutItem, DrawContext drawContext)
	{
		// A null run draws nothing, but an empty string still goes through the fills and measuring
		// below.
		if (text == null)
		{
			return;
		}
		// The record-separator and the soft hyphen are both replaced by the same BookmarkStart.b
		// result, so later splitting and measuring treat the two characters alike.
		text = text.Replace('\u001E'.ToString(), WelriTec.BookmarkStart.b("", 0x11));
		text = text.Replace('\u00AD'.ToString(), WelriTec.BookmarkStart.b("", 0x11));

		// characterFormat must be a CharacterFormatWrapper whose inner object is a RunProperties;
		// otherwise the cast throws or runProperties is null and the next line throws.
		RunProperties runProperties = ((CharacterFormatWrapper)characterFormat).__n5feceb66ffc86f38d952786c() as RunProperties;
		drawContext.erm = runProperties.myw();
		drawContext.ern = runProperties.myz();
		drawContext.erp = runProperties.myy();
		// When flag is set, the word loop moves bounds.X before drawing each word and subtracts
		// gap widths instead of adding them.
		bool flag = false;
		if (drawContext.erh == RenderMode.era)
		{
			flag = true;
		}

		Color foreColor = ResolveTextColor(characterFormat);
		// A cell's ForeColor replaces the character colour whenever the paragraph's owner is a
		// TableCell and that colour is set with alpha above zero.
		if (CurrentParagraph != null && CurrentParagraph.IsInCell)
		{
			WelriTec.TableCell tableCell = CurrentParagraph.Owner as WelriTec.TableCell;
			if (tableCell != null
				&& tableCell.CellFormat.ForeColor != Color.Empty
				&& tableCell.CellFormat.ForeColor.A > 0)
			{
				if ((tableCell.CellFormat.BackColor != Color.Empty && tableCell.CellFormat.BackColor.A > 0)
					|| (tableCell.CellFormat.ForeColor != Color.Empty && tableCell.CellFormat.ForeColor.A > 0)
					|| tableCell.TextureStyle != TextureStyle.TextureNone)
				{
					foreColor = tableCell.CellFormat.ForeColor;
				}
			}
		}

		CreateBrush(foreColor);
		// The background fill covers the whole bounds, not just the measured text, and only runs
		// when ajns(9) is also true.
		if (characterFormat.TextBackgroundColor != Color.Empty && characterFormat.ajns(9))
		{
			if (UsePsCoversion())
			{
				elf().hfb(characterFormat.TextBackgroundColor, bounds);
			}
			else
			{
				SolidBrush backgroundBrush = CreateBrush(characterFormat.TextBackgroundColor);
				elw().FillRectangle(backgroundBrush, bounds.X, bounds.Y, bounds.Width, bounds.Height);
			}
		}

		// A copy is passed by ref so font loading can adjust the layout rectangle while bounds
		// keeps the caller's values.
		RectangleF layoutRectangle = bounds;
		Font font = null;
		StringFormat stringFormat = null;
		FontHandle fontHandle = null;
		// Only one path is set up: either fontHandle is assigned, or font and stringFormat are,
		// and the others stay null for the rest of the method.
		if (UsePsCoversion())
		{
			fontHandle = MeasureRangeFormat(CurrentRange, characterFormat, ref layoutRectangle);
		}
		else
		{
			font = LoadFontForRangeFormat(CurrentRange, characterFormat, ref layoutRectangle);
			stringFormat = CreateStringFormat(characterFormat);
		}
		// The whole run is uppercased before splitting, so word widths are measured on the
		// uppercase text.
		if (runProperties.myx())
		{
			text = text.ToUpper();
		}
		// Trailing spaces are removed here so they are neither split into words nor measured.
		if (layoutItem.ish())
		{
			text = text.TrimEnd(new char[]
			               	{
			               		' '
			               	});
		}

		// Empty entries are kept, so the entry count is the space count plus one: "a  b" gives
		// three entries. This is compared with isy()+1 below.
		string[] array = text.Split(new char[] {' '});
		string displayText = text.Replace('\u0016', ' ');
		if (characterFormat.HighlightColor != Color.Empty && characterFormat.ajns(20))
		{
			SizeF highlightSize;
			if (UsePsCoversion())
			{
				highlightSize = MeasureText(displayText, fontHandle, stringFormat);
			}
			else
			{
				highlightSize = MeasureTextWithFont(displayText, characterFormat.Font, stringFormat);
			}
			if (characterFormat.IsSmallCaps)
			{
				if (UsePsCoversion())
				{
					highlightSize = MeasureText(displayText, fontHandle, stringFormat, true);
				}
				else
				{
					highlightSize = MeasureTextWrapped(displayText, characterFormat.Font, stringFormat, true);
				}
			}
			highlightSize = new SizeF(Math.Abs(highlightSize.Width), Math.Abs(highlightSize.Height));
			if (characterFormat.CharacterSpacing != 0f)
			{
				highlightSize = ExtendSize(highlightSize, displayText.Length, characterFormat.CharacterSpacing);
			}
			if (UsePsCoversion())
			{
				// The highlight starts at the bounds origin and is as wide as the measured text
				// plus itb(); it uses the measured height, not the bounds height.
				elf().hfb(characterFormat.HighlightColor, bounds.X, bounds.Y, highlightSize.Width + layoutItem.itb(), highlightSize.Height);
			}
			else
			{
				SolidBrush solidBrush = new SolidBrush(characterFormat.HighlightColor);
				try
				{
					elw().FillRectangle(solidBrush, bounds.X, bounds.Y, highlightSize.Width + layoutItem.itb(), highlightSize.Height);
				}
				finally
				{
					if (solidBrush != null)
					{
						((IDisposable)solidBrush).Dispose();
					}
				}
			}
		}

		SizeF textSize;
		if (UsePsCoversion())
		{
			textSize = MeasureText(displayText, fontHandle, stringFormat);
		}
		else
		{
			textSize = MeasureTextWithFont(displayText, font, stringFormat);
		}
		if (runProperties.myw())
		{
			if (UsePsCoversion())
			{
				textSize = MeasureText(displayText, fontHandle, stringFormat, true);
			}
			else
			{
				textSize = MeasureTextWrapped(displayText, font, stringFormat, true);
			}
		}
		textSize = new SizeF(Math.Abs(textSize.Width), Math.Abs(textSize.Height));
		if (runProperties.myz() != 0f)
		{
			textSize = ExtendSize(textSize, text.Length, characterFormat.CharacterSpacing);
		}
		RectangleF itemBounds = layoutItem.itg();
		// Spare item width is added to itb() through isq. For example, width 100, text 80 and
		// itb() 4 give slack 16 and isq(20); isu then receives itb() divided by isy(), or 0 when
		// isy() is 0.
		if (itemBounds.Width >= System.Convert.ToSingle(textSize.Width + layoutItem.itb()))
		{
			if (text != string.Empty)
			{
				RectangleF rectangleF = layoutItem.itg();
				float value = rectangleF.Width - System.Convert.ToSingle(textSize.Width + layoutItem.itb());
				layoutItem.isq(layoutItem.itb() + value);
				layoutItem.isu(layoutItem.isy() != 0 ? System.Convert.ToSingle(layoutItem.itb() / layoutItem.isy()) : 0f);
			}
		}

		// Removing every defaultText mark gives the width without gaps; the difference from the
		// natural width is what gets spread between words.
		string justifiedText = text.Replace(defaultText, string.Empty).Replace('\u0016', ' ');
		// When the split count does not match isy()+1, runs of leading and trailing characters
		// accepted by IsPlainSpace are counted, and one defaultText is collected for each.
		if (array.Length != layoutItem.isy() + 1)
		{
			string leadingMarks = string.Empty;
			string trailingMarks = string.Empty;
			int leadingCount = 0;
			int trailingCount = 0;
			bool hasLeading = false;
			bool hasTrailing = false;
			if (text.StartsWith(WelriTec.BookmarkStart.b("", 0x11)))
			{
				for (int position = 0; position < text.Length; position++)
				{
					if (!IsPlainSpace(text[position]))
					{
						break;
					}
					leadingMarks += defaultText;
					leadingCount++;
				}
				hasLeading = true;
			}
			if (text.EndsWith(WelriTec.BookmarkStart.b("", 0x11)))
			{
				for (int position = text.Length - 1; position > 0; position--)
				{
					if (!IsPlainSpace(text[position]))
					{
						break;
					}
					trailingMarks += defaultText;
					trailingCount++;
				}
				hasTrailing = true;
			}

			// The three cases are tried in order (leading only, both, trailing only), and the
			// first that makes the count equal isy()+1 sets justifiedText. If none matches, the
			// value from above stays.
			if (array.Length - leadingCount == layoutItem.isy() + 1)
			{
				justifiedText = leadingMarks + text.Replace(WelriTec.BookmarkStart.b("", 0x11), string.Empty);
			}
			else if (array.Length - leadingCount - trailingCount == layoutItem.isy() + 1)
			{
				justifiedText = leadingMarks + text.Replace(WelriTec.BookmarkStart.b("", 0x11), string.Empty) + trailingMarks;
			}
			else if (array.Length - trailingCount == layoutItem.isy() + 1)
			{
				justifiedText = text.Replace(WelriTec.BookmarkStart.b("", 0x11), string.Empty) + trailingMarks;
			}
			// Re-splitting without empty entries stops runs of spaces from producing empty words;
			// the collected marks are then reattached to the first and last words so they still
			// get drawn.
			array = text.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (array.Length > 0)
			{
				//If the string has preceding spaces, insert the special char for the count of special chars in the beginning. 
				if (hasLeading)
				{
					array[0] = leadingMarks + array[0];
				}
				if (hasTrailing)
				{
					array[array.Length - 1] = array[array.Length - 1] + trailingMarks;
				}
			}
		}

		float naturalWidth = textSize.Width;
		SizeF justifiedSize;
		if (UsePsCoversion())
		{
			justifiedSize = MeasureText(justifiedText, fontHandle, stringFormat);
		}
		else
		{
			justifiedSize = MeasureTextWithFont(justifiedText, font, stringFormat);
		}
		if (characterFormat.IsSmallCaps)
		{
			if (UsePsCoversion())
			{
				justifiedSize = MeasureText(justifiedText, fontHandle, stringFormat, true);
			}
			else
			{
				justifiedSize = MeasureTextWrapped(justifiedText, font, stringFormat, true);
			}
		}
		if (characterFormat.CharacterSpacing != 0f)
		{
			justifiedSize = ExtendSize(justifiedSize, justifiedText.Length, characterFormat.CharacterSpacing);
		}
		float justifiedWidth = Math.Abs(justifiedSize.Width);
		// A run with several words but no gap count gets isu(array.Length) before the per-gap
		// spacing is computed.
		if (array.Length > 1 && layoutItem.isy() == 0)
		{
			layoutItem.isu(array.Length);
		}
		float extraSpacing;
		// The width difference is spread evenly: natural 120, justified 100 and isy() 4 give 5 per
		// gap.
		if (layoutItem.isy() != 0)
		{
			extraSpacing = (naturalWidth - justifiedWidth) / layoutItem.isy();
		}
		else
		{
			extraSpacing = 0f;
		}
		layoutItem.itd();
		layoutItem.isy();
		layoutItem.isy();
		int i = 0;
		int count = array.Length;
		while (i < count)
		{
			string word = array[i].Replace('\u0016', ' ');
			if (characterFormat.AllCaps)
			{
				word = word.ToUpper();
			}
			SizeF wordSize;
			if (UsePsCoversion())
			{
				wordSize = MeasureText(word, fontHandle, stringFormat);
			}
			else
			{
				wordSize = MeasureTextWithFont(word, font, stringFormat);
			}
			if (characterFormat.IsSmallCaps)
			{
				if (UsePsCoversion())
				{
					wordSize = MeasureText(word, fontHandle, stringFormat, true);
				}
				else
				{
					wordSize = MeasureTextWrapped(word, font, stringFormat, true);
				}
			}
			if (characterFormat.CharacterSpacing != 0f)
			{
				if (word.Length > 1)
				{
					wordSize = ExtendSize(wordSize, word.Length, characterFormat.CharacterSpacing);
				}
			}
			// CharacterSpacing only widens words longer than one character.
			float wordWidth = wordSize.Width;
			if (flag)
			{
				bounds.X += wordWidth;
			}
			// Outside flag mode, the last word of a multi-word run is pushed right so it ends at
			// itg().Right. For example, X 90, width 20 and Right 120 move X by 10 to 100.
			if (i == array.Length - 1 && !flag && array.Length > 1 &&
				bounds.X + wordWidth < layoutItem.itg().Right)
			{
				itemBounds = layoutItem.itg();
				bounds.X += itemBounds.Right - (bounds.X + wordWidth);
			}

			// Wide-character words are drawn in the full run bounds; other words get a rectangle
			// exactly wordWidth wide, with unbounded height when elp() is true and elq() is false.
			if (ContainsWideChar(word))
			{
				// The gray emboss copy (offset +0.2) and engrave copy (offset -0.2) are drawn
				// before the main text in foreColor.
				if (characterFormat.Emboss)
				{
					RectangleF embossBounds = new RectangleF(bounds.X + 0.2f, bounds.Y + 0.2f, bounds.Width, bounds.Height);
					if (UsePsCoversion())
					{
						DrawText(word, drawContext, fontHandle, Color.Gray, embossBounds, stringFormat);
					}
					else
					{
						MeasureTextWidth(word, drawContext, font, Color.Gray, embossBounds, stringFormat);
					}
				}
				if (characterFormat.Engrave)
				{
					RectangleF engraveBounds = new RectangleF(bounds.X - 0.2f, bounds.Y - 0.2f, bounds.Width, bounds.Height);
					if (UsePsCoversion())
					{
						DrawText(word, drawContext, fontHandle, Color.Gray, engraveBounds, stringFormat);
					}
					else
					{
						MeasureTextWidth(word, drawContext, font, Color.Gray, engraveBounds, stringFormat);
					}
				}
				if (UsePsCoversion())
				{
					DrawText(word, drawContext, fontHandle, foreColor, bounds, stringFormat);
				}
				else
				{
					MeasureTextWidth(word, drawContext, font, foreColor, bounds, stringFormat);
				}
			}
			else
			{
				float height = bounds.Height;
				if (elp() && !elq())
				{
					height = float.MaxValue;
				}
				RectangleF wordBounds = new RectangleF(bounds.X, bounds.Y, wordWidth, height);
				if (characterFormat.Emboss)
				{
					RectangleF embossBounds = new RectangleF(wordBounds.X + 0.2f, wordBounds.Y + 0.2f, wordBounds.Width, wordBounds.Height);
					if (UsePsCoversion())
					{
						DrawText(word, drawContext, fontHandle, Color.Gray, embossBounds, stringFormat);
					}
					else
					{
						MeasureTextWidth(word, drawContext, font, Color.Gray, embossBounds, stringFormat);
					}
				}
				if (characterFormat.Engrave)
				{
					RectangleF engraveBounds = new RectangleF(wordBounds.X - 0.2f, wordBounds.Y - 0.2f, wordBounds.Width, wordBounds.Height);
					if (UsePsCoversion())
					{
						DrawText(word, drawContext, fontHandle, Color.Gray, engraveBounds, stringFormat);
					}
					else
					{
						MeasureTextWidth(word, drawContext, font, Color.Gray, engraveBounds, stringFormat);
					}
				}
				if (UsePsCoversion())
				{
					DrawText(word, drawContext, fontHandle, foreColor, wordBounds, stringFormat);
				}
				else
				{
					MeasureTextWidth(word, drawContext, font, foreColor, wordBounds, stringFormat);
				}
			}

			// When isz() is true, the word width and extraSpacing move X directly and no gap text
			// is drawn.
			if (layoutItem.isz())
			{
				if (flag)
				{
					bounds.X = bounds.X + wordWidth - extraSpacing;
				}
				else
				{
					bounds.X = bounds.X + wordWidth + extraSpacing;
				}
			}
			else
			{
				if (!flag)
				{
					bounds.X = bounds.X + wordWidth;
				}
				bool underlined;
				// Underline is read from whichever font object this path created; with neither
				// present, the gap is treated as not underlined.
				if (fontHandle != null)
				{
					underlined = (fontHandle.__neb1e33e8a81b697b75855af6() & FontStyle.Underline) == FontStyle.Underline;
				}
				else if (font != null)
				{
					underlined = font.Underline;
				}
				else
				{
					underlined = false;
				}

				// Without underline, a single defaultText fills a gap of extraSpacing plus itd(),
				// including after the last word.
				if (!underlined)
				{
					float gapWidth = extraSpacing + layoutItem.itd();
					RectangleF gapBounds = new RectangleF(bounds.X, bounds.Y, gapWidth, bounds.Height);
					if (UsePsCoversion())
					{
						DrawText(defaultText, drawContext, fontHandle, foreColor, gapBounds, stringFormat);
					}
					else
					{
						MeasureTextWidth(defaultText, drawContext, font, foreColor, gapBounds, stringFormat);
					}
					if (flag)
					{
						bounds.X -= gapWidth;
					}
					else
					{
						bounds.X += gapWidth;
					}
				}
				else if (i < count - 1)
				{
					float segmentWidth = extraSpacing;
					float gapWidth = extraSpacing + layoutItem.itd();
					float remainder = gapWidth % extraSpacing;
					int segments = (int)(gapWidth / extraSpacing);
					if (remainder > 0f)
					{
						segments = segments + 1;
					}
					for (int segment = 0; segment < segments; segment++)
					{
						if (segment + 1 == segments && remainder > 0f)
						{
							segmentWidth = remainder;
						}
						RectangleF segmentBounds = new RectangleF(bounds.X, bounds.Y, segmentWidth, bounds.Height);
						if (UsePsCoversion())
						{
							DrawText(defaultText, drawContext, fontHandle, foreColor, segmentBounds, stringFormat);
						}
						else
						{
							MeasureTextWidth(defaultText, drawContext, font, foreColor, segmentBounds, stringFormat);
						}
						if (flag)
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
			i++;
		}
	}
}
