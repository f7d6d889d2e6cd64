/*
 * Draws one line of text word by word, spreading any spare line width across the gaps between
 * words. It first cleans up the string and picks a colour, which a table cell's fore colour can
 * override. It then fills the background and highlight rectangles and measures the text to work
 * out a per-gap width. Each word is then drawn, optionally with gray emboss or engrave copies,
 * while A_3.X moves along as a pen position. Each gap is drawn with bzz, split into pieces when
 * the font is underlined. Every measure and draw call branches on byr(): one branch uses a render
 * font, the other a GDI Font with a StringFormat.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Rendering;

internal partial class spr᪼ : RendererBase, IDisposable
{
	/// <summary>
	/// A_3 is a struct passed by value, so moving A_3.X while drawing changes only this method's
	/// copy. A_4 is the object that receives the adjusted spacing values.
	/// </summary>
	internal void ᜀ(string A_0, CharacterFormat A_1, ParagraphFormat A_2, RectangleF A_3, spr᪃ A_4, TextFrameDrawingInfo A_5)
	{
		if (A_0 == null)
		{
			return;
		}
		// Both U+001E and U+00AD (soft hyphen) are replaced with the same decoded string before
		// anything is measured or drawn.
		A_0 = A_0.Replace('\u001e'.ToString(), WelriTec.BookmarkStart.b("✉", 3));
		A_0 = A_0.Replace('\u00ad'.ToString(), WelriTec.BookmarkStart.b("✉", 3));
		lq layoutInfo = ((sprឌ)A_1).Format as lq;
		A_5.IsEnabled = layoutInfo.IsSmallCaps();
		A_5.Offset = layoutInfo.GetCharacterSpacing();
		A_5.Scale = layoutInfo.GetTextScale();
		bool rightToLeft = false;
		if (A_5.TextDirection == DrawingTextDirection.RightToLeft)
		{
			rightToLeft = true;
		}
		Color color = ᜀ(A_1);
		// Inside a table cell, a cell fore colour that is set and not fully transparent replaces
		// the run colour.
		if (can != null && can.IsInCell)
		{
			TableCell tableCell = can.Owner as TableCell;
			if (tableCell != null && tableCell.CellFormat.ForeColor != Color.Empty && tableCell.CellFormat.ForeColor.A > 0)
			{
				Color backColor = tableCell.CellFormat.BackColor;
				Color foreColor = tableCell.CellFormat.ForeColor;
				if ((backColor != Color.Empty && backColor.A > 0) || (foreColor != Color.Empty && foreColor.A > 0) || tableCell.TextureStyle != TextureStyle.TextureNone)
				{
					color = tableCell.CellFormat.ForeColor;
				}
			}
		}
		ᜀ(color);
		// The background is filled over the whole A_3 rectangle before any text is drawn, so the
		// text ends up on top of it.
		if (A_1.TextBackgroundColor != Color.Empty && A_1.ᜇ(9))
		{
			if (byr())
			{
				ᜍ().ᜀ(A_1.TextBackgroundColor, A_3);
			}
			else
			{
				Brush brush = ᜀ(A_1.TextBackgroundColor);
				ᜐ().FillRectangle(brush, A_3.X, A_3.Y, A_3.Width, A_3.Height);
			}
		}
		RectangleF bounds = A_3;
		Font font = null;
		StringFormat stringFormat = null;
		__ndf9c5f253ebabc29df565b46 renderFont = null;
		// Only one of renderFont or font/stringFormat is set here. Every later branch on byr()
		// must take the same side, or it will pass a null font.
		if (byr())
		{
			renderFont = ᜂ(cao, A_1, ref bounds);
		}
		else
		{
			font = ᜁ(cao, A_1, ref bounds);
			stringFormat = ᜁ(A_1);
		}
		if (layoutInfo.IsAllCaps())
		{
			A_0 = A_0.ToUpper();
		}
		if (A_4.dpp())
		{
			A_0 = A_0.TrimEnd(' ');
		}
		// Splitting on single spaces leaves an empty entry for each extra space in a run. Code
		// below relies on that count and later splits again without the empty entries.
		string[] words = A_0.Split(' ');
		string text = A_0.Replace('\u0016', ' ');
		if (A_1.HighlightColor != Color.Empty && A_1.ᜇ(20))
		{
			SizeF highlightSize = (byr() ? ᜀ(text, renderFont, stringFormat) : ᜁ(text, A_1.Font, stringFormat));
			if (A_1.IsSmallCaps)
			{
				highlightSize = (byr() ? ᜀ(text, renderFont, stringFormat, true) : ᜀ(text, A_1.Font, stringFormat, true));
			}
			// Measured sizes are made non-negative before they are used as fill extents.
			highlightSize = new SizeF(Math.Abs(highlightSize.Width), Math.Abs(highlightSize.Height));
			if (A_1.CharacterSpacing != 0f)
			{
				highlightSize = ᜀ(highlightSize, text.Length, A_1.CharacterSpacing);
			}
			if (byr())
			{
				ᜍ().ᜀ(A_1.HighlightColor, A_3.X, A_3.Y, highlightSize.Width + A_4.ᜩ(), highlightSize.Height);
			}
			else
			{
				Brush highlightBrush = new SolidBrush(A_1.HighlightColor);
				try
				{
					ᜐ().FillRectangle(highlightBrush, A_3.X, A_3.Y, highlightSize.Width + A_4.ᜩ(), highlightSize.Height);
				}
				finally
				{
					if (highlightBrush != null)
					{
						highlightBrush.Dispose();
					}
				}
			}
		}
		SizeF textSize = (byr() ? ᜀ(text, renderFont, stringFormat) : ᜁ(text, font, stringFormat));
		if (layoutInfo.IsSmallCaps())
		{
			textSize = (byr() ? ᜀ(text, renderFont, stringFormat, true) : ᜀ(text, font, stringFormat, true));
		}
		textSize = new SizeF(Math.Abs(textSize.Width), Math.Abs(textSize.Height));
		if (layoutInfo.GetCharacterSpacing() != 0f)
		{
			textSize = ᜀ(textSize, A_0.Length, A_1.CharacterSpacing);
		}
		RectangleF lineBounds = A_4.dpv();
		// Spare width goes into A_4. For example, dpv() width 300, text width 240 and ᜩ() 20 give
		// extraWidth 40, so ᜅ receives 60. With ᜯ() equal to 3, ᜁ then receives 20; a zero ᜯ()
		// gives 0 and avoids the division.
		if (lineBounds.Width >= Convert.ToSingle(textSize.Width + A_4.ᜩ()) && A_0 != string.Empty)
		{
			RectangleF availableBounds = A_4.dpv();
			float extraWidth = availableBounds.Width - Convert.ToSingle(textSize.Width + A_4.ᜩ());
			A_4.ᜅ(A_4.ᜩ() + extraWidth);
			A_4.ᜁ((A_4.ᜯ() != 0) ? Convert.ToSingle(A_4.ᜩ() / A_4.ᜯ()) : 0f);
		}
		string measuredText = A_0.Replace(bzz, string.Empty).Replace('\u0016', ' ');
		// When the word count does not match A_4.ᜯ() + 1, the code counts runs of characters at
		// either end that pass ᜀ(char), adding one bzz per character. The first matching case
		// rebuilds measuredText. For example, 5 words, 2 leading and ᜯ() 2 match the first case,
		// since 5 - 2 = 3. If no case matches, the value from the previous step stays.
		if (words.Length != A_4.ᜯ() + 1)
		{
			string leading = string.Empty;
			string trailing = string.Empty;
			int leadingCount = 0;
			int trailingCount = 0;
			bool hasLeading = false;
			bool hasTrailing = false;
			if (A_0.StartsWith(WelriTec.BookmarkStart.b("⨉", 3)))
			{
				for (int i = 0; i < A_0.Length; i++)
				{
					if (!ᜀ(A_0[i]))
					{
						break;
					}
					leading += bzz;
					leadingCount++;
				}
				hasLeading = true;
			}
			if (A_0.EndsWith(WelriTec.BookmarkStart.b("⨉", 3)))
			{
				for (int i = A_0.Length - 1; i > 0; i--)
				{
					if (!ᜀ(A_0[i]))
					{
						break;
					}
					trailing += bzz;
					trailingCount++;
				}
				hasTrailing = true;
			}
			if (words.Length - leadingCount == A_4.ᜯ() + 1)
			{
				measuredText = string.Concat(leading, A_0.Replace(WelriTec.BookmarkStart.b("⨉", 3), string.Empty));
			}
			else if (words.Length - leadingCount - trailingCount == A_4.ᜯ() + 1)
			{
				measuredText = string.Concat(leading, A_0.Replace(WelriTec.BookmarkStart.b("⨉", 3), string.Empty), trailing);
			}
			else if (words.Length - trailingCount == A_4.ᜯ() + 1)
			{
				measuredText = string.Concat(A_0.Replace(WelriTec.BookmarkStart.b("⨉", 3), string.Empty), trailing);
			}
			// The words are split again without empty entries, and the leading and trailing bzz
			// runs are stuck back onto the first and last words.
			words = A_0.Split(new char[1] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length > 0)
			{
				if (hasLeading)
				{
					words[0] = string.Concat(leading, words[0]);
				}
				if (hasTrailing)
				{
					words[words.Length - 1] = string.Concat(words[words.Length - 1], trailing);
				}
			}
		}
		float lineWidth = textSize.Width;
		SizeF measuredSize = (byr() ? ᜀ(measuredText, renderFont, stringFormat) : ᜁ(measuredText, font, stringFormat));
		if (A_1.IsSmallCaps)
		{
			measuredSize = (byr() ? ᜀ(measuredText, renderFont, stringFormat, true) : ᜀ(measuredText, font, stringFormat, true));
		}
		if (A_1.CharacterSpacing != 0f)
		{
			measuredSize = ᜀ(measuredSize, measuredText.Length, A_1.CharacterSpacing);
		}
		float measuredWidth = Math.Abs(measuredSize.Width);
		// A line of several words with no recorded count has the count set to the number of words.
		if (words.Length > 1 && A_4.ᜯ() == 0)
		{
			A_4.ᜂ(words.Length);
		}
		float spaceWidth = 0f;
		if (A_4.ᜯ() != 0)
		{
			// Example: lineWidth 200, measuredWidth 170 and ᜯ() 3 give 10 per gap.
			spaceWidth = (lineWidth - measuredWidth) / A_4.ᜯ();
		}
		int wordCount = words.Length;
		for (int index = 0; index < wordCount; index++)
		{
			string word = words[index].Replace('\u0016', ' ');
			if (A_1.AllCaps)
			{
				word = word.ToUpper();
			}
			SizeF wordSize = (byr() ? ᜀ(word, renderFont, stringFormat) : ᜁ(word, font, stringFormat));
			if (A_1.IsSmallCaps)
			{
				wordSize = (byr() ? ᜀ(word, renderFont, stringFormat, true) : ᜀ(word, font, stringFormat, true));
			}
			if (A_1.CharacterSpacing != 0f && word.Length > 1)
			{
				wordSize = ᜀ(wordSize, word.Length, A_1.CharacterSpacing);
			}
			float wordWidth = wordSize.Width;
			// For right-to-left text, X is moved left by the word width before drawing, so words and
			// gaps run leftwards.
			if (rightToLeft)
			{
				A_3.X = A_3.X - wordWidth;
			}
			// The last word of a left-to-right line with several words is pushed right so that its
			// right edge meets dpv().Right. For example, X 250, width 30 and Right 300 give a
			// shift of 20.
			if (index == words.Length - 1 && !rightToLeft && words.Length > 1 && A_3.X + wordWidth < A_4.dpv().Right)
			{
				RectangleF rightBounds = A_4.dpv();
				float shift = rightBounds.Right - (A_3.X + wordWidth);
				A_3.X += shift;
			}
			RectangleF wordBounds;
			// When ᜅ(word) is true, the word keeps the whole A_3 rectangle. Otherwise it gets its
			// own measured width, and its height becomes float.MaxValue when cax() is true and
			// drawing is not enabled.
			if (ᜅ(word))
			{
				wordBounds = A_3;
			}
			else
			{
				float wordHeight = A_3.Height;
				if (cax() && !IsDrawingEnabled())
				{
					wordHeight = float.MaxValue;
				}
				wordBounds = new RectangleF(A_3.X, A_3.Y, wordWidth, wordHeight);
			}
			// The gray copies are offset 0.2 down and right for emboss, or up and left for
			// engrave. They are drawn before the word itself so that the word ends up on top.
			if (A_1.Emboss)
			{
				RectangleF embossBounds = new RectangleF(wordBounds.X + 0.2f, wordBounds.Y + 0.2f, wordBounds.Width, wordBounds.Height);
				if (byr())
				{
					ᜀ(word, A_5, renderFont, Color.Gray, embossBounds, stringFormat);
				}
				else
				{
					ᜀ(word, A_5, font, Color.Gray, embossBounds, stringFormat);
				}
			}
			if (A_1.Engrave)
			{
				RectangleF engraveBounds = new RectangleF(wordBounds.X - 0.2f, wordBounds.Y - 0.2f, wordBounds.Width, wordBounds.Height);
				if (byr())
				{
					ᜀ(word, A_5, renderFont, Color.Gray, engraveBounds, stringFormat);
				}
				else
				{
					ᜀ(word, A_5, font, Color.Gray, engraveBounds, stringFormat);
				}
			}
			if (byr())
			{
				ᜀ(word, A_5, renderFont, color, wordBounds, stringFormat);
			}
			else
			{
				ᜀ(word, A_5, font, color, wordBounds, stringFormat);
			}
			// On this path no gap glyph is drawn. For right-to-left text only spaceWidth is
			// subtracted here, because the word width was already taken off before drawing.
			if (A_4.dpr())
			{
				if (rightToLeft)
				{
					A_3.X = A_3.X - spaceWidth;
				}
				else
				{
					A_3.X = A_3.X + wordWidth + spaceWidth;
				}
				continue;
			}
			// Right-to-left text already moved X left before the word was drawn, so only
			// left-to-right text advances past the word here.
			if (!rightToLeft)
			{
				A_3.X = A_3.X + wordWidth;
			}
			bool underline;
			if (renderFont != null)
			{
				underline = (renderFont.ᜂ() & FontStyle.Underline) == FontStyle.Underline;
			}
			else if (font != null)
			{
				underline = font.Underline;
			}
			else
			{
				underline = false;
			}
			// An underlined gap is drawn in pieces spaceWidth wide, with the leftover as a final
			// short piece, and there is no gap after the last word. Example: spaceWidth 10 and ᜊ()
			// 25 give gapWidth 35 and remainder 5, so three pieces of 10 and one of 5.
			if (underline)
			{
				if (index < wordCount - 1)
				{
					float segmentWidth = spaceWidth;
					float gapWidth = spaceWidth + A_4.ᜊ();
					float remainder = gapWidth % spaceWidth;
					int segmentCount = (int)(gapWidth / spaceWidth);
					if (remainder > 0f)
					{
						segmentCount++;
					}
					for (int segment = 0; segment < segmentCount; segment++)
					{
						if (segment + 1 == segmentCount && remainder > 0f)
						{
							segmentWidth = remainder;
						}
						RectangleF segmentBounds = new RectangleF(A_3.X, A_3.Y, segmentWidth, A_3.Height);
						if (byr())
						{
							ᜀ(bzz, A_5, renderFont, color, segmentBounds, stringFormat);
						}
						else
						{
							ᜀ(bzz, A_5, font, color, segmentBounds, stringFormat);
						}
						if (rightToLeft)
						{
							A_3.X -= segmentWidth;
						}
						else
						{
							A_3.X += segmentWidth;
						}
					}
				}
			}
			else
			{
				// Without underline, one gap rectangle of spaceWidth + ᜊ() is drawn, and this also
				// happens after the last word.
				float gapWidth = spaceWidth + A_4.ᜊ();
				RectangleF gapBounds = new RectangleF(A_3.X, A_3.Y, gapWidth, A_3.Height);
				if (byr())
				{
					ᜀ(bzz, A_5, renderFont, color, gapBounds, stringFormat);
				}
				else
				{
					ᜀ(bzz, A_5, font, color, gapBounds, stringFormat);
				}
				if (rightToLeft)
				{
					A_3.X -= gapWidth;
				}
				else
				{
					A_3.X += gapWidth;
				}
			}
		}
	}
}
