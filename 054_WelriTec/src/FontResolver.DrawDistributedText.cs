/*
 * Draws one run of text across its layout block word by word, using either GDI+ Graphics or the
 * renderer returned by GetPsRenderer, as GetUsePsConversion decides for each step. It cleans the
 * text and loads the character format into state, picks the colour, and fills the background and
 * highlight. It then measures the whole run, grows node.LineSpacing so the run fills the block
 * width, splits the run into words and works out an extra gap a_w for each join. Each word is
 * drawn, with optional gray emboss or engrave copies, and X then moves by the word width plus the
 * gap. The method changes node.LineSpacing, AbsoluteOffset and NestingLevel, and it reads the
 * carriedText field.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class FontResolver : DocumentPaginator, System.IDisposable
{
	/// <summary>
	/// A null text draws nothing. The flag named distribute is set only for right-to-left text, and
	/// in that case X moves leftwards across the gaps.
	/// </summary>
	internal void DrawDistributedText(string text, WelriTec.Formatting.CharacterFormat charFormat, WelriTec.Formatting.ParagraphFormat paraFormat, RectangleF textBounds, LayoutBlock node, RenderState state)
	{
		if (text == null)
		{
			return;
		}
		// U+001E and soft hyphens are removed before any measuring, so they never add width or get
		// drawn.
		text = text.Replace('\u001E'.ToString(), "");
		text = text.Replace('\u00AD'.ToString(), "");
		CharacterFormatAdapter obj = ((IContentProvider)charFormat).Format as CharacterFormatAdapter;
		// Small caps, character spacing and scale are copied into state so the later draw calls
		// can read them.
		state.SmallCaps = obj.IsSmallCaps();
		state.CharacterSpacing = obj.GetCharacterSpacing();
		state.Scale = obj.GetTextScale();
		bool distribute = false;
		if (state.Direction == WelriTec.Rendering.DrawingTextDirection.RightToLeft)
		{
			distribute = true;
		}
		//Byte color of text
		Color color = this.ResolveTextColor(charFormat);
		#region Set text's background
		if (CurrentParagraph != null && CurrentParagraph.IsInCell)
		{
			TableCell cell = CurrentParagraph.Owner as TableCell;
			// A cell fore colour replaces the run colour only when it is set and has a nonzero
			// alpha.
			if (cell != null && cell.CellFormat.ForeColor != Color.Empty && cell.CellFormat.ForeColor.A > 0)
			{
				color = cell.CellFormat.ForeColor;
			}
		}
		CreateBrush(color);
		// The background fills the whole textBounds rectangle, and only when a background colour
		// is set and key 9 is present in the format.
		if (charFormat.TextBackgroundColor != Color.Empty && charFormat.HasKey(9))
		{
			if (this.GetUsePsConversion())
			{
				(this.GetPsRenderer()).FillRectangle(charFormat.TextBackgroundColor, textBounds);
			}
			else
			{
				SolidBrush textBackBrush = CreateBrush(charFormat.TextBackgroundColor);
				this.GetGraphics().FillRectangle(textBackBrush, textBounds.X, textBounds.Y, textBounds.Width, textBounds.Height);
			}

		}
		#endregion


		#region Set text's font
		RectangleF preBound = textBounds;
		Font fontSize = null;
		StringFormat stringFormat = null;
		ResolvedFont font = null;

		// Only one font form is filled in: ResolvedFont on the renderer path, or a GDI Font and
		// StringFormat on the Graphics path. The other stays null, which the underline test
		// further down relies on.
		if (this.GetUsePsConversion())
		{
			font = this.GetTextRangeFont(this.SelectedRange, charFormat, ref preBound);
		}
		else
		{
			fontSize = this.GetTextRangeFont(this.SelectedRange, charFormat, ref preBound).GetFont();
			stringFormat = this.CreateStringFormat(charFormat);
		}
		#endregion
		if (obj.IsAllCaps())
			text = text.ToUpper();
		// A split block drops trailing spaces so they are not counted as words or width.
		if (node.IsSplit)
		{
			text = text.TrimEnd(' ');
		}
		// This first split keeps empty entries. Measuring uses a copy with U+0016 turned into
		// spaces.
		string[] textArray = text.Split(' ');
		string Agtext = text.Replace('\u0016', ' ');

		#region Draw Highlight
		// Highlight size is measured like the run size below, and the fill is widened by
		// node.LineSpacing. On the Graphics path the measure uses charFormat.Font rather than the
		// resolved font.
		if (charFormat.HighlightColor != Color.Empty && charFormat.HasKey(20))
		{
			SizeF highlightSize;
			if (this.GetUsePsConversion())
			{
				highlightSize = this.MeasureText(Agtext, font, stringFormat);
			}
			else
			{
				highlightSize = this.MeasureFormattedText(Agtext, charFormat.Font, stringFormat);
			}
			if (charFormat.IsSmallCaps)
			{
				if (this.GetUsePsConversion())
				{
					highlightSize = this.MeasureTextLayout(Agtext, font, stringFormat, true);
				}
				else
				{
					highlightSize = this.MeasureString6(Agtext, charFormat.Font, stringFormat, true);
				}
			}
			// Widths can come back negative, for example with right-to-left layouts, so both
			// dimensions are made absolute.
			highlightSize = new SizeF(Math.Abs(highlightSize.Width), Math.Abs(highlightSize.Height));
			if (charFormat.CharacterSpacing != 0f)
			{
				highlightSize = this.OffsetWidth(highlightSize, Agtext.Length, charFormat.CharacterSpacing);
			}
			if (this.GetUsePsConversion())
			{
				(this.GetPsRenderer()).FillRectangle(charFormat.HighlightColor, textBounds.X, textBounds.Y, highlightSize.Width + node.LineSpacing, highlightSize.Height);
			}
			else
			{
				using (SolidBrush highlightBrush = new SolidBrush(charFormat.HighlightColor))
				{
					this.GetGraphics().FillRectangle(highlightBrush, textBounds.X, textBounds.Y, highlightSize.Width + node.LineSpacing, highlightSize.Height);
				}
			}
		}
		#endregion

		#region calculate text size
		SizeF size;
		if (this.GetUsePsConversion())
		{
			size = this.MeasureText(Agtext, font, stringFormat);
		}
		else
		{
			size = this.MeasureFormattedText(Agtext, fontSize, stringFormat);
		}
		if (obj.IsSmallCaps())
		{
			if (this.GetUsePsConversion())
			{
				size = this.MeasureTextLayout(Agtext, font, stringFormat, true);
			}
			else
			{
				size = this.MeasureString6(Agtext, fontSize, stringFormat, true);
			}
		}
		size = new SizeF(Math.Abs(size.Width), Math.Abs(size.Height));
		// OffsetWidth adds the character spacing over the text length. Removing U+0016 leaves the
		// length unchanged, so text.Length matches Agtext.
		if (obj.GetCharacterSpacing() != 0f)
		{
			size = this.OffsetWidth(size, text.Length, charFormat.CharacterSpacing);
		}
		#endregion

		#region Get the next line start X
		RectangleF bounds = node.GetBounds();
		// The leftover width is added to LineSpacing, so LineSpacing becomes bounds width minus
		// run width. Example: width 200, run 150, spacing 10 gives spaceLeft 40 and spacing 50.
		if (bounds.Width >= Convert.ToSingle(size.Width + node.LineSpacing) && text != string.Empty)
		{
			float spaceLeft = node.GetBounds().Width - Convert.ToSingle(size.Width + node.LineSpacing);
			node.LineSpacing = node.LineSpacing + spaceLeft;
			if (node.NestingLevel != 0)
			{
				// With NestingLevel 2 and spacing 50, AbsoluteOffset is 25, the share of the
				// leftover for each join.
				node.AbsoluteOffset = Convert.ToSingle(node.LineSpacing / node.NestingLevel);
			}
			else
			{
				node.AbsoluteOffset = 0f;
			}
		}
		#endregion

		#region Draw normal text
		string pre, next;
		string s;
		// s is the run without carriedText. The difference between the run width and the width of
		// s sets the per-gap extra a_w.
		s = text.Replace(this.carriedText, string.Empty).Replace('\u0016', ' ');

		SizeF wordArrSize;
		// When the word count does not already equal NestingLevel + 1, leading and trailing marker
		// characters are counted. Each marker becomes one carriedText copy that is reattached to
		// the first or last word.
		if (textArray.Length != node.NestingLevel + 1)
		{
			pre = string.Empty;
			next = string.Empty;
			int pre_field = 0;
			int nex_field = 0;
			bool pre_bFind = false;
			bool next_bFind = false;
			#region Field Pre
			// Leading scan: it stops at the first character that IsMarkerChar rejects.
			if (text.StartsWith(ControlChar.AnsiCharMovie))
			{
				string tstr = text;
				int i = 0;
				while (i < tstr.Length)
				{
					char testA = tstr[i];
					if (this.IsMarkerChar(testA))
					{
						pre += this.carriedText;
						pre_field++;
						i++;
					}
					else
						break;
				}
				pre_bFind = true;
			}
			#endregion
			#region Field Next
			// Trailing scan: it walks back from the end but never tests index 0.
			if (text.EndsWith(ControlChar.AnsiCharMovie))
			{
				int tNum = text.Length - 1;
				while (tNum > 0)
				{
					if (this.IsMarkerChar(text[tNum]))
					{
						next += this.carriedText;
						nex_field++;
						tNum--;
					}
					else
					{
						break;
					}
				}
				next_bFind = true;
			}
			#endregion
			// The first rule whose adjusted word count matches NestingLevel + 1 rebuilds s. The
			// order is leading markers only, then both ends, then trailing markers only.
			if (textArray.Length - pre_field == node.NestingLevel + 1)
			{
				s = pre + text.Replace(ControlChar.AnsiCharMovie, string.Empty);
			}
			else if (textArray.Length - pre_field - nex_field == node.NestingLevel + 1)
			{
				s = pre + text.Replace(ControlChar.AnsiCharMovie, string.Empty) + next;
			}
			else if (textArray.Length - nex_field == node.NestingLevel + 1)
			{
				s = text.Replace(ControlChar.AnsiCharMovie, string.Empty) + next;
			}
			// This re-split drops empty entries, so runs of spaces no longer produce empty words.
			textArray = text.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (textArray.Length > 0)
			{
				if (pre_bFind)
				{
					textArray[0] = pre + textArray[0];
				}
				if (next_bFind)
				{
					textArray[textArray.Length - 1] = textArray[textArray.Length - 1] + next;
				}
			}
		}

		float wordArtWidth = size.Width;
		if (!this.GetUsePsConversion())
		{
			wordArrSize = this.MeasureFormattedText(s, fontSize, stringFormat);
		}
		else
		{
			wordArrSize = this.MeasureText(s, font, stringFormat);
		}
		if (charFormat.IsSmallCaps)
		{
			if (!this.GetUsePsConversion())
			{
				wordArrSize = this.MeasureString6(s, fontSize, stringFormat, true);
			}
			else
			{
				wordArrSize = this.MeasureTextLayout(s, font, stringFormat, true);
			}
		}
		if (charFormat.CharacterSpacing != 0f)
		{
			wordArrSize = this.OffsetWidth(wordArrSize, s.Length, charFormat.CharacterSpacing);
		}
		float width = Math.Abs(wordArrSize.Width);

		float a_w;
		// A block whose NestingLevel is still 0 takes the word count from this run.
		if (textArray.Length > 1 && node.NestingLevel == 0)
		{
			node.NestingLevel = textArray.Length;
		}
		// Example: run width 120, width of s 100, NestingLevel 4 gives a_w 5. A single word with
		// NestingLevel 0 gets no extra gap.
		if (node.NestingLevel != 0)
			a_w = (wordArtWidth - width) / node.NestingLevel;
		else
			a_w = 0f;

		for (int i = 0; i < textArray.Length; i++)
		{
			string a_str = textArray[i].Replace('\u0016', ' ');
			if (charFormat.AllCaps)
			{
				a_str = a_str.ToUpper();
			}
			SizeF a_size;
			if (!this.GetUsePsConversion())
			{
				a_size = this.MeasureFormattedText(a_str, fontSize, stringFormat);
			}
			else
			{
				a_size = this.MeasureText(a_str, font, stringFormat);
			}

			if (charFormat.IsSmallCaps)
			{
				if (!this.GetUsePsConversion())
				{
					a_size = this.MeasureString6(a_str, fontSize, stringFormat, true);
				}
				else
				{
					a_size = this.MeasureTextLayout(a_str, font, stringFormat, true);
				}
			}
			// Character spacing is added only to words longer than one character.
			if (charFormat.CharacterSpacing != 0f)
			{
				if (a_str.Length > 1)
				{
					a_size = this.OffsetWidth(a_size, a_str.Length, charFormat.CharacterSpacing);
				}
			}

			float before = a_size.Width;
			// In right-to-left mode X moves by the word width before drawing, not after.
			if (distribute)
			{
				textBounds.X = textBounds.X + before;
			}
			// In left-to-right mode the last of several words is pushed right so that it ends
			// exactly at the block edge. Example: X 180, width 15, right edge 200 gives newX 5 and
			// X 185.
			if (i == textArray.Length - 1 && !distribute && textArray.Length > 1 && textBounds.X + before < node.GetBounds().Right)
			{
				RectangleF tbound = node.GetBounds();
				float newX = tbound.Right - (textBounds.X + before);
				textBounds.X += newX;
			}
			// Words with wide characters draw into the full textBounds. Other words get a
			// rectangle exactly as wide as the word.
			if (this.HasWideCharacter(a_str))
			{
				#region Emboss Effect
				if (charFormat.Emboss)
				{
					// On the Graphics path, the MeasureText overload that takes state, colour and
					// a rectangle is called where the renderer path calls DrawText. The gray copy
					// sits 0.2 down and right for emboss, or 0.2 up and left for engrave.
					if (!this.GetUsePsConversion())
						this.MeasureText(a_str, state, fontSize, Color.Gray, new RectangleF(textBounds.X + 0.2f, textBounds.Y + 0.2f, textBounds.Width, textBounds.Height), stringFormat);
					else
						this.DrawText(a_str, state, font, Color.Gray, new RectangleF(textBounds.X + 0.2f, textBounds.Y + 0.2f, textBounds.Width, textBounds.Height), stringFormat);
				}
				#endregion
				#region Engrave Effect
				if (charFormat.Engrave)
				{
					if (!this.GetUsePsConversion())
						this.MeasureText(a_str, state, fontSize, Color.Gray, new RectangleF(textBounds.X - 0.2f, textBounds.Y - 0.2f, textBounds.Width, textBounds.Height), stringFormat);
					else
						this.DrawText(a_str, state, font, Color.Gray, new RectangleF(textBounds.X - 0.2f, textBounds.Y - 0.2f, textBounds.Width, textBounds.Height), stringFormat);
				}
				#endregion
				if (!this.GetUsePsConversion())
				{
					this.MeasureText(a_str, state, fontSize, color, textBounds, stringFormat);
				}
				else
				{
					this.DrawText(a_str, state, font, color, textBounds, stringFormat);
				}
			}
			else
			{
				float height = textBounds.Height;
				// The height is set to float.MaxValue only when the height is unbounded and
				// drawing is disabled, so clipping cannot cut the measured word.
				if (this.IsUnboundedHeight() && !this.IsDrawingEnabled())
				{
					height = float.MaxValue;
				}
				RectangleF eRect = new RectangleF(textBounds.X, textBounds.Y, before, height);
				#region Emboss Effect
				if (charFormat.Emboss)
				{
					if (!this.GetUsePsConversion())
						this.MeasureText(a_str, state, fontSize, Color.Gray, new RectangleF(eRect.X + 0.2f, eRect.Y + 0.2f, eRect.Width, eRect.Height), stringFormat);
					else
						this.DrawText(a_str, state, font, Color.Gray, new RectangleF(eRect.X + 0.2f, eRect.Y + 0.2f, eRect.Width, eRect.Height), stringFormat);
				}
				#endregion
				#region Engrave Effect
				if (charFormat.Engrave)
				{
					if (!this.GetUsePsConversion())
						this.MeasureText(a_str, state, fontSize, Color.Gray, new RectangleF(eRect.X - 0.2f, eRect.Y - 0.2f, eRect.Width, eRect.Height), stringFormat);
					else
						this.DrawText(a_str, state, font, Color.Gray, new RectangleF(eRect.X - 0.2f, eRect.Y - 0.2f, eRect.Width, eRect.Height), stringFormat);
				}
				#endregion
				if (!this.GetUsePsConversion())
				{
					this.MeasureText(a_str, state, fontSize, color, eRect, stringFormat);
				}
				else
				{
					this.DrawText(a_str, state, font, color, eRect, stringFormat);
				}
			}
			// On a page break only a_w is used as the gap, and carriedText is not drawn.
			if (node.IsPageBreak)
			{
				if (distribute)
				{
					textBounds.X = textBounds.X + before - a_w;
				}
				else
				{
					textBounds.X = textBounds.X + before + a_w;
				}
			}
			else
			{
				if (!distribute)
				{
					textBounds.X = textBounds.X + before;
				}
				// Underline is read from whichever font form is not null. If neither is set, the
				// run is treated as not underlined.
				bool underline;
				if (font != null)
				{
					underline = (font.GetStyle() & FontStyle.Underline) == FontStyle.Underline;
				}
				else if (fontSize != null)
				{
					underline = fontSize.Underline;
				}
				else
				{
					underline = false;
				}
				if (underline)
				{
					// Underlined gaps are drawn after every word except the last. The gap of a_w +
					// AbsoluteOffset is split into pieces of width a_w with a shorter final piece.
					if (i < textArray.Length - 1)
					{
						float segmentWidth = a_w;
						float totalSpace = a_w + node.AbsoluteOffset;
						// Example: a_w 5, AbsoluteOffset 12 gives total 17, remainder 2 and count
						// 4, so the pieces are 5, 5, 5 and 2.
						float remainder = totalSpace % a_w;
						int segmentCount = (int)(totalSpace / a_w);
						if (remainder > 0f)
						{
							segmentCount = segmentCount + 1;
						}
						for (int k = 0; k < segmentCount; k++)
						{
							if (k + 1 == segmentCount && remainder > 0f)
							{
								segmentWidth = remainder;
							}
							RectangleF segmentRect = new RectangleF(textBounds.X, textBounds.Y, segmentWidth, textBounds.Height);
							if (!this.GetUsePsConversion())
							{
								this.MeasureText(this.carriedText, state, fontSize, color, segmentRect, stringFormat);
							}
							else
							{
								this.DrawText(this.carriedText, state, font, color, segmentRect, stringFormat);
							}
							if (distribute)
							{
								textBounds.X -= segmentWidth;
							}
							else
							{
								textBounds.X += segmentWidth;
							}
						}
					}
				}
				else
				{
					// Without underline the gap is drawn as one carriedText piece, and this also
					// happens after the last word.
					float gapWidth = a_w + node.AbsoluteOffset;
					RectangleF gapRect = new RectangleF(textBounds.X, textBounds.Y, gapWidth, textBounds.Height);
					if (!this.GetUsePsConversion())
					{
						this.MeasureText(this.carriedText, state, fontSize, color, gapRect, stringFormat);
					}
					else
					{
						this.DrawText(this.carriedText, state, font, color, gapRect, stringFormat);
					}
					// X moves across the gap in the reading direction: left for right-to-left,
					// right otherwise.
					if (distribute)
					{
						textBounds.X -= gapWidth;
					}
					else
					{
						textBounds.X += gapWidth;
					}
				}
			}
		}
		#endregion
	}
}
