/*
 * Holds one run of text with its font, color, spacing and style state, and paints it onto a
 * System.Drawing Graphics surface. Draw chooses among three routes: glyph drawing through the
 * TextOperandParser in FontState, Type3 drawing through ApplyType3Font, or the GDI+ route in
 * DrawText. DrawText builds a Font, works out a baseline origin and decodes the text through
 * FontState. It then draws the run either whole or word by word and character by character, adding
 * each drawn width to CurrentX. MeasureRun, MeasureTextWidth, MapWinAnsi and StripEscapes supply
 * the widths and text cleanup that DrawText relies on.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;

/// <summary>
/// DrawText only adds to CurrentX and never resets it, so the caller decides where each run starts.
/// FontState must be assigned before Draw or DrawText is called, because both dereference it
/// without a null check on their first lines.
/// </summary>
internal class TextRun
{
	internal Color TextColor;

	internal string FontFamilyName;

	internal float FontSize;

	internal FontStyle Style;

	internal string Text;

	/// <summary>
	/// DrawText reads this as a horizontal percentage: 100 keeps the natural width and 50 halves
	/// it. A negative value also flips the sign of the baseline offset in the GDI+ origin branch.
	/// </summary>
	internal float WordSpacing;

	/// <summary>
	/// A nonzero value sends DrawText to the word-by-word path, where it is added to each gap
	/// between words.
	/// </summary>
	internal float CharacterSpacing;

	/// <summary>
	/// A nonzero value sends DrawText to the word-by-word path and is added after every character
	/// or word drawn there.
	/// </summary>
	internal float Indent;

	/// <summary>
	/// Horizontal offset from the origin X at which the next piece of text is drawn; it grows as
	/// text is drawn.
	/// </summary>
	internal float CurrentX;

	/// <summary>
	/// When true, Draw skips glyph drawing, and DrawText decodes the text with NormalizeOperand's
	/// last argument set to true.
	/// </summary>
	internal bool IsEnabled;

	internal TextOperandParser FontState;

	/// <summary>
	/// In the default whole-run branch of DrawText, the filled text is drawn only when this is
	/// true.
	/// </summary>
	internal bool HasUnderline;

	/// <summary>
	/// When true, the default whole-run branch traces the text outline with OutlineColor and
	/// OutlineWidth.
	/// </summary>
	internal bool HasStrikethrough;

	internal Color OutlineColor;

	/// <summary>
	/// Outline pen width; DrawText sets the pen to 0.1 instead when the font's name equals a
	/// DecodeString value.
	/// </summary>
	private float OutlineWidth = 1f;

	/// <summary>
	/// These getter and setter method pairs read and write the fields directly, with no checks; the
	/// FontFamilyName2 setter is the only one that does more.
	/// </summary>
	[SpecialName]
	internal bool HasUnderline2()
	{
		return HasUnderline;
	}

	[SpecialName]
	internal void HasUnderline2(bool value)
	{
		HasUnderline = value;
	}

	[SpecialName]
	internal bool HasStrikethrough2()
	{
		return HasStrikethrough;
	}

	[SpecialName]
	internal void HasStrikethrough2(bool value)
	{
		HasStrikethrough = value;
	}

	[SpecialName]
	internal Color OutlineColor2()
	{
		return OutlineColor;
	}

	[SpecialName]
	internal void OutlineColor2(Color value)
	{
		OutlineColor = value;
	}

	/// <summary>
	/// Only Text is set here; every other field keeps its default, including a null FontState and
	/// an OutlineWidth of 1.
	/// </summary>
	internal TextRun(string text)
	{
		Text = text;
	}

	/// <summary>
	/// Splits the text into words at characters from a DecodeString set, joins the words with a
	/// separator, applies a chain of replacements and trims the result.
	/// </summary>
	internal static string NormalizeText(string text)
	{
		string source = text;
		if (source.Contains(LanvoDex.Actions.PdfNamedAction.DecodeString("", 13)))
		{
			source = source.Replace(LanvoDex.Actions.PdfNamedAction.DecodeString("", 13), LanvoDex.Actions.PdfNamedAction.DecodeString("", 13));
		}
		// The array gains one slot at each word boundary. Array.Copy keeps the filled entries, and
		// the new slot starts as null, which string concatenation treats as empty.
		string[] words = new string[] { "" };
		int wordIndex = 0;
		for (int i = 0; i < source.Length; i++)
		{
			string current = source.Substring(i, 1);
			// A boundary opens only when i > 0 and the previous character is outside the set. A
			// run of set characters therefore stays in one word, and a leading one does not open
			// an empty word.
			if (LanvoDex.Actions.PdfNamedAction.DecodeString("", 13).Contains(current) && i > 0)
			{
				char previous = source[i - 1];
				if (!LanvoDex.Actions.PdfNamedAction.DecodeString("", 13).Contains(previous.ToString()))
				{
					wordIndex++;
					string[] grown = new string[wordIndex + 1];
					Array.Copy(words, 0, grown, 0, wordIndex);
					words = grown;
				}
			}
			words[wordIndex] = words[wordIndex] + current;
		}
		text = string.Empty;
		// Every word gets the separator appended, the last one included.
		for (int i = 0; i < words.Length; i++)
		{
			text = text + words[i] + LanvoDex.Actions.PdfNamedAction.DecodeString("", 13);
		}
		if (text.Contains(LanvoDex.Actions.PdfNamedAction.DecodeString("", 13)))
		{
			text = LanvoDex.Actions.PdfNamedAction.DecodeString("", 13);
		}
		if (text == LanvoDex.Actions.PdfNamedAction.DecodeString("", 13))
		{
			text = LanvoDex.Actions.PdfNamedAction.DecodeString("", 13);
		}
		// Only the first matching branch of this chain runs.
		if (text.Contains(LanvoDex.Actions.PdfNamedAction.DecodeString("", 13)))
		{
			text = text.Replace(LanvoDex.Actions.PdfNamedAction.DecodeString("", 13), "");
		}
		else if (text.Contains(LanvoDex.Actions.PdfNamedAction.DecodeString("", 13)))
		{
			text = text.Replace(LanvoDex.Actions.PdfNamedAction.DecodeString("", 13), "");
		}
		else if (text.Contains(LanvoDex.Actions.PdfNamedAction.DecodeString("", 13)))
		{
			text = text.Replace(LanvoDex.Actions.PdfNamedAction.DecodeString("", 13), "");
		}
		return text.Trim();
	}

	/// <summary>
	/// The checks run in order and the first match sets Style and stops. If none matches, Style
	/// keeps whatever value it had before.
	/// </summary>
	internal void ApplyStyleMarkers(string fontName)
	{
		if (fontName.Contains(LanvoDex.Actions.PdfNamedAction.DecodeString("", 4)))
		{
			Style2(FontStyle.Regular);
			return;
		}
		if (fontName.Contains(LanvoDex.Actions.PdfNamedAction.DecodeString("", 4)))
		{
			Style2(FontStyle.Bold);
			return;
		}
		if (fontName.Contains(LanvoDex.Actions.PdfNamedAction.DecodeString("", 4)))
		{
			Style2(FontStyle.Italic);
		}
	}

	[SpecialName]
	internal FontStyle Style2()
	{
		return Style;
	}

	[SpecialName]
	internal void Style2(FontStyle value)
	{
		Style = value;
	}

	internal void Draw(Graphics graphics, GraphicsRenderer renderer, bool flag)
	{
		// The absolute value turns a size such as -12 into 12 before any Font is built;
		// System.Drawing.Font rejects sizes that are not positive.
		FontSize2(Math.Abs(FontSize2()));
		if (FontState2().GetIsLoaded() && !IsEnabled2() && FontState2().IsNotType3Font())
		{
			bool useGlyphs = true;
			// For a Type0 font, glyph drawing is kept only when descendant 0 is a TTFFont with an
			// embedded font. A descendant of any other type leaves useGlyphs true.
			if (FontState2().FontViewer is LanvoDex.General.Render.Font.Type0Font)
			{
				LanvoDex.General.Render.Font.TTFFont descendant = (FontState2().FontViewer as LanvoDex.General.Render.Font.Type0Font).GetDescendantFont(0) as LanvoDex.General.Render.Font.TTFFont;
				if (descendant != null)
				{
					useGlyphs = descendant.hasEmbeddedFont;
				}
			}
			if (useGlyphs)
			{
				PointF position = renderer.GetTextOrigin();
				PointF current = renderer.GetTextOrigin();
				// The origin sits one renderer font size above the text origin's Y.
				PointF origin = new PointF(position.X, current.Y - renderer.GetTextFontSize());
				FontState2().DrawGlyphs(renderer, this, graphics, origin);
				return;
			}
			DrawText(graphics, renderer, flag);
			return;
		}
		// A font whose Subtype equals a DecodeString value is drawn through ApplyType3Font. Every
		// other case falls through to DrawText.
		if (FontState2() != null && FontState2().FontViewer != null && FontState2().FontViewer.Subtype == LanvoDex.Actions.PdfNamedAction.DecodeString("", 1))
		{
			FontState2().ApplyType3Font(renderer, this, graphics);
			return;
		}
		DrawText(graphics, renderer, flag);
	}

	private void DrawText(Graphics graphics, GraphicsRenderer renderer, bool flag)
	{
		Font font = null;
		if (FontState2().GetIsCached())
		{
			font = new Font(FontState2().GetFontName(), FontSize2());
		}
		else if (FontState2().get_IsLoaded())
		{
			font = FontState2().FindFont(FontSize2());
		}
		else
		{
			font = FontState2().GetFont(FontSize2());
		}

		PointF origin = PointF.Empty;
		// The initialized or name-matched branch takes its size from the renderer and may scale it
		// by FontBBox height / 1000. For example, size 12 with a box height of 700 gives 8.4. The
		// offset then nudges the origin when the clip is shorter than that size: a clip of 10
		// against a size of 12 gives offset -2, so Y - 12 + 4 = Y - 8.
		if (FontState.get_IsInitialized() || FontState.GetFontName() == LanvoDex.Actions.PdfNamedAction.DecodeString("", 4))
		{
			float textSize = renderer.GetTextFontSize();
			if (FontState2().FontDescriptor != null && FontState2().FontDescriptor.Flags == 32)
			{
				RectangleF bbox = FontState2().FontDescriptor.FontBBox;
				if (bbox.Height > 0.1 && FontState2().FontDescriptor.FontBBox.Height < 1000f)
				{
					textSize = textSize * FontState2().FontDescriptor.FontBBox.Height / 1000f;
				}
			}
			float offset = 0f;
			RectangleF clip = graphics.VisibleClipBounds;
			if (clip.Height < textSize)
			{
				offset = graphics.VisibleClipBounds.Height - textSize;
			}
			else if (Math.Ceiling((double)(graphics.Transform.Elements[3] * 10f)) / 10d == 1d && graphics.VisibleClipBounds.Height - textSize < 0.8f)
			{
				offset = textSize - graphics.VisibleClipBounds.Height;
			}
			float x = renderer.GetTextOrigin().X;
			origin = new PointF(x, renderer.GetTextOrigin().Y - textSize - 2f * offset);
		}
		else
		{
			FontFamily family = font.FontFamily;
			float lineSpacing = family.GetLineSpacing(font.Style);
			float ascent = family.GetCellAscent(font.Style);
			// Distance from the top of the line to the baseline. DrawString positions text by its
			// top, so subtracting this distance puts the baseline on the origin. For example, a
			// height of 20, an ascent of 1800 and a line spacing of 2400 give 15.
			float baseline = font.GetHeight(graphics) * ascent / lineSpacing;
			if (WordSpacing < 0f)
			{
				baseline = -baseline;
			}
			float x = renderer.GetTextOrigin().X;
			origin = new PointF(x, renderer.GetTextOrigin().Y - baseline);
		}

		// Saved so that the flips and scales below can be undone by the Restore at the end.
		GraphicsState savedState = graphics.Save();
		float m11 = graphics.Transform.Elements[0];
		float m12 = graphics.Transform.Elements[1];
		float m21 = graphics.Transform.Elements[2];
		float m22 = graphics.Transform.Elements[3];
		// Applies only to a pure negative scale with both factors smaller than 1 in size. It flips
		// the text upright by translating down by 2 * FontSize and scaling by -1 on both axes.
		if (m11 < 0f && m22 < 0f && Math.Abs(m11) < 1f && m12 == 0f && m21 == 0f && Math.Abs(m22) < 1f)
		{
			graphics.TranslateTransform(0f, FontSize2() * 2f);
			graphics.ScaleTransform(-1f, -1f);
		}
		// Nothing is drawn and CurrentX is not advanced for empty text.
		if (!(Text2().Length > 0))
		{
			return;
		}

		string text = string.Empty;
		string encodedText = string.Empty;
		// Cached fonts draw Text as it is. Otherwise the text is decoded, and encodedText is
		// filled only when IsEnabled is false. The enabled and GetIsLoaded branch calls
		// MapCharacters and keeps the decoding made with the flag set to true.
		if (FontState2().GetIsCached())
		{
			text = Text2();
		}
		else
		{
			text = IsEnabled2() ? FontState2().NormalizeOperand(FontState2().ReplaceSpecialSequence(Text2()), string.Empty, true) : Text2();
			if (IsEnabled2() && FontState2().get_IsLoaded())
			{
				text = FontState2().NormalizeOperand(FontState2().ReplaceSpecialSequence(Text2()), string.Empty, false);
			}
			else if (!IsEnabled2())
			{
				text = FontState2().NormalizeOperand(FontState2().ReplaceSpecialSequence(Text2()), string.Empty, false);
				encodedText = FontState2().ReadEncodedChars(FontState2().ReplaceSpecialSequence(Text2()), string.Empty, false);
			}
			else if (FontState2().GetIsLoaded())
			{
				FontState2().MapCharacters(FontState2().ReplaceSpecialSequence(text), FontState2().ReplaceSpecialSequence(Text2()), renderer.FontCache());
			}
		}

		// With no character spacing and no indent, the run is measured and drawn as one piece.
		// Otherwise the run is drawn word by word.
		if (CharacterSpacing2() == 0f && Indent2() == 0f)
		{
			StringFormat format = new StringFormat(StringFormat.GenericTypographic);
			format.Alignment = StringAlignment.Near;
			format.LineAlignment = StringAlignment.Near;
			format.FormatFlags = StringFormatFlags.FitBlackBox | StringFormatFlags.NoWrap | StringFormatFlags.LineLimit | StringFormatFlags.NoClip;
			// GenericTypographic measurement leaves trailing spaces out of the width. The flag is
			// added only when the text begins or ends with the marker string.
			if (text.StartsWith(LanvoDex.Actions.PdfNamedAction.DecodeString("", 4)) || text.EndsWith(LanvoDex.Actions.PdfNamedAction.DecodeString("", 4)))
			{
				format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
			}
			SizeF size;
			// The raw Text is measured when decoding kept its length or IsEnabled is set.
			// Otherwise encodedText is measured if it exists, and the decoded text if it does not.
			if (Text2().Length == text.Length || IsEnabled2())
			{
				size = MeasureRun(graphics, renderer, font, Text2(), (int)FontSize2(), format);
			}
			else if (string.IsNullOrEmpty(encodedText))
			{
				size = MeasureRun(graphics, renderer, font, text, (int)FontSize2(), format);
			}
			else
			{
				size = MeasureRun(graphics, renderer, font, encodedText, (int)FontSize2(), format);
			}
			// For example, a width of 50 with WordSpacing 100 gives an advance of 50, and
			// WordSpacing 0 gives 0 until the adjustments below.
			float advance = size.Width / 100f * WordSpacing2();

			// Only characters listed in the parser's SourceChars are drawn.
			if (IsEnabled2() && FontState2().GetIsLoaded() && !FontState2().get_IsLoaded())
			{
				string visible = string.Empty;
				for (int i = 0; i < text.Length; i++)
				{
					char ch = text[i];
					if (FontState2().SourceChars.Contains(ch))
					{
						visible = string.Concat(visible, ch);
					}
				}
				graphics.DrawString(visible, font, new Pen(TextColor2()).Brush, new RectangleF(origin, new SizeF(advance + 2f, size.Height + 2f)), format);
			}
			else if (FontState2().get_IsCompleted())
			{
				GraphicsState scaleState = graphics.Save();
				float plainWidth = graphics.MeasureString(text, font, PointF.Empty, new StringFormat()).Width;
				if (FontState2().get_IsLoaded())
				{
					plainWidth = MeasureTextWidth(font, text);
				}
				SizeF targetSize;
				if (Text2().Length == text.Length || IsEnabled2())
				{
					targetSize = MeasureRun(graphics, renderer, font, Text2(), (int)FontSize2(), format);
				}
				else
				{
					targetSize = MeasureRun(graphics, renderer, font, text, (int)FontSize2(), format);
				}
				// Stretches the plain GDI+ width to the target width. X is divided by the scale
				// because ScaleTransform scales coordinates too. For example, a target of 40
				// against a plain width of 50 gives a scale of 0.8, and x = 100 is drawn at 125,
				// which lands at 100.
				float scaleX = targetSize.Width / plainWidth;
				graphics.ScaleTransform(scaleX, 1f);
				graphics.DrawString(text, font, new Pen(TextColor2()).Brush, (origin.X + CurrentX2()) / scaleX, origin.Y, new StringFormat());
				graphics.Restore(scaleState);
			}
			else
			{
				float measuredWidth = MeasureTextWidth(font, text);
				// A zero measured width for text that is not one of the two marker strings leads
				// to a remap through the WinAnsi tables.
				if (measuredWidth == 0f && text != LanvoDex.Actions.PdfNamedAction.DecodeString("", 4) && text != LanvoDex.Actions.PdfNamedAction.DecodeString("", 4))
				{
					text = MapWinAnsi(text);
				}
				// This scale stays in effect until the Restore at the end of the method.
				if (WordSpacing2() > 0f)
				{
					graphics.ScaleTransform(WordSpacing2() / 100f, 1f);
				}
				if (HasUnderline)
				{
					using (SolidBrush brush = new SolidBrush(TextColor))
					{
						// Text fields are drawn into the field's bounds rectangle. Other fields
						// are drawn at the origin point.
						if (renderer.GetFieldType() == LanvoDex.General.FormFieldFTType.Tx)
						{
							StringFormat fieldFormat = new StringFormat();
							fieldFormat.Alignment = StringAlignment.Near;
							fieldFormat.LineAlignment = StringAlignment.Near;
							float fieldWidth = renderer.GetFieldBounds().Width;
							float fieldHeight = renderer.GetFieldBounds().Height;
							graphics.DrawString(text, font, brush, new RectangleF(origin.X, origin.Y, fieldWidth, fieldHeight), fieldFormat);
						}
						else
						{
							graphics.DrawString(text, font, brush, origin, format);
						}
					}
				}
				if (HasStrikethrough)
				{
					using (GraphicsPath path = new GraphicsPath())
					{
						path.AddString(text, font.FontFamily, (int)font.Style, font.Size, origin, format);
						using (Pen pen = new Pen(OutlineColor, OutlineWidth2()))
						{
							if (font.Name == LanvoDex.Actions.PdfNamedAction.DecodeString("", 4))
							{
								pen.Width = 0.1f;
							}
							graphics.DrawPath(pen, path);
						}
					}
				}
				// The advance becomes the larger of the measured and scaled widths. It can only
				// shrink in the second branch: for example, an advance of 50 with a measured width
				// of 45 drops to 45 only when the pair key matches or widthsUsed is set.
				if (measuredWidth > advance)
				{
					advance = measuredWidth;
				}
				else if (FontState2() == null || !FontState2().GetIsCached())
				{
					if ((FontState2() != null && FontState2().GetCurrentPair().Key == LanvoDex.Actions.PdfNamedAction.DecodeString("", 4)) || FontState.widthsUsed)
					{
						advance = measuredWidth;
					}
				}
			}
			CurrentX2(CurrentX2() + advance);
		}
		else
		{
			List<float> widths = new List<float>();
			if (FontState2().GetIsLoaded())
			{
				// Widths are indexed by character position in the decoded text, and stay empty
				// unless the font is loaded.
				widths = FontState2().GetGlyphWidths(renderer, this, Text2(), (int)FontSize2());
			}
			StringFormat charFormat = new StringFormat(StringFormat.GenericTypographic);
			charFormat.Alignment = StringAlignment.Near;
			charFormat.LineAlignment = StringAlignment.Near;
			charFormat.FormatFlags = StringFormatFlags.FitBlackBox | StringFormatFlags.NoWrap | StringFormatFlags.LineLimit | StringFormatFlags.NoClip;
			StringFormat spaceFormat = new StringFormat(StringFormat.GenericTypographic);
			spaceFormat.FormatFlags = StringFormatFlags.MeasureTrailingSpaces;
			string[] words = StripEscapes(text).Split(new char[] { ' ' });
			// When character spacing applies and the raw text contains the marker, the words are
			// taken from the raw text and each one is decoded on its own.
			if (CharacterSpacing2() != 0f && FontState.GetIsLoaded() && FontState2().ReplaceSpecialSequence(Text2()).IndexOf(LanvoDex.Actions.PdfNamedAction.DecodeString("", 4)) >= 0)
			{
				string[] rawWords = FontState2().ReplaceSpecialSequence(Text2()).Split(new char[] { ' ' });
				string[] decodedWords = new string[rawWords.Length];
				for (int i = 0; i < rawWords.Length; i++)
				{
					decodedWords[i] = StripEscapes(FontState2().NormalizeOperand(rawWords[i], string.Empty, true));
				}
				words = decodedWords;
			}

			// Three sources are tried, and a later one overrides an earlier one: the glyph width
			// of the encoded character at the first space, then the measured width of the marker
			// when that is still zero, then the positive entry in widths at that index.
			float spaceWidth = 0f;
			int spaceIndex = text.IndexOf(' ');
			if (spaceIndex >= 0 && !string.IsNullOrEmpty(encodedText))
			{
				spaceWidth = (float)FontState2().MeasureGlyphsWidth(renderer, this, encodedText.Substring(spaceIndex, 1), (int)FontSize2());
			}
			if (spaceWidth == 0f)
			{
				spaceWidth = MeasureRun(graphics, renderer, font, LanvoDex.Actions.PdfNamedAction.DecodeString("", 4), (int)FontSize2(), spaceFormat).Width;
			}
			if (spaceIndex >= 0 && widths.Count > 0 && widths[spaceIndex] > 0f)
			{
				spaceWidth = widths[spaceIndex];
			}

			SizeF charSize = SizeF.Empty;
			int position = 0;
			int wordCount = 0;
			foreach (string word in words)
			{
				// In per-character mode, each character advances CurrentX by its width plus
				// Indent. For example, widths 6 and 7 with Indent 1 advance CurrentX by 7 and then
				// by 8.
				if (Indent2() != 0f || FontState2().get_IsCompleted())
				{
					int charIndex = 0;
					string mappedWord = FontState2().ReplaceSpecialSequence(word);
					for (int i = 0; i < word.Length; i++)
					{
						char ch = word[i];
						if (FontState2().get_IsCompleted())
						{
							GraphicsState charState = graphics.Save();
							string mappedChar = mappedWord[charIndex].ToString();
							float naturalWidth = graphics.MeasureString(mappedChar, font, PointF.Empty, charFormat).Width;
							charSize = MeasureRun(graphics, renderer, font, mappedChar, (int)FontSize2(), charFormat);
							if (FontState2().get_IsLoaded())
							{
								charSize.Width = MeasureTextWidth(font, mappedWord[charIndex].ToString());
							}
							float scaleX = 0f;
							if (naturalWidth != 0f)
							{
								// The character is only ever narrowed, by min(1, target / natural
								// width). A zero natural width or scale falls back to 1.
								scaleX = charSize.Width > naturalWidth ? 1f : charSize.Width / naturalWidth;
							}
							if (scaleX == 0f)
							{
								scaleX = 1f;
							}
							graphics.ScaleTransform(scaleX, 1f);
							graphics.DrawString(ch.ToString(), font, new Pen(TextColor2()).Brush, (origin.X + CurrentX2()) / scaleX, origin.Y, charFormat);
							graphics.Restore(charState);
						}
						else if (FontState2().GetIsLoaded())
						{
							// The lookup uses the first occurrence of ch in the text, so repeated
							// characters share that occurrence's width. When ch is not found,
							// charSize keeps its previous value.
							int glyphIndex = text.IndexOf(ch);
							if (glyphIndex >= 0)
							{
								charSize = new SizeF(widths[glyphIndex], 0f);
								if (charSize.Width == 0f)
								{
									charSize = MeasureRun(graphics, renderer, font, text[position].ToString(), (int)FontSize2(), charFormat);
								}
								if (charSize.Width > 0f)
								{
									graphics.DrawString(ch.ToString(), font, new Pen(TextColor2()).Brush, origin.X + CurrentX2(), origin.Y, charFormat);
								}
							}
						}
						else
						{
							// position counts characters across the whole text, including the gap
							// skipped after each word. For "ab cd", it takes 0 and 1, skips 2,
							// then takes 3 and 4.
							if (Text2().Length == text.Length)
							{
								charSize = MeasureRun(graphics, renderer, font, Text2()[position].ToString(), (int)FontSize2(), charFormat);
								if (charSize.Width == 0f)
								{
									charSize = MeasureRun(graphics, renderer, font, text[position].ToString(), (int)FontSize2(), charFormat);
								}
							}
							else if (string.IsNullOrEmpty(encodedText))
							{
								charSize = MeasureRun(graphics, renderer, font, text[position].ToString(), (int)FontSize2(), charFormat);
							}
							else
							{
								charSize.Width = (float)FontState2().MeasureGlyphsWidth(renderer, this, encodedText[position].ToString(), (int)FontSize2());
								if (charSize.Width == 0f)
								{
									charSize = MeasureRun(graphics, renderer, font, text[position].ToString(), (int)FontSize2(), charFormat);
								}
							}
							graphics.DrawString(ch.ToString(), font, new Pen(TextColor2()).Brush, origin.X + CurrentX2(), origin.Y, charFormat);
						}
						CurrentX2(CurrentX2() + (charSize.Width + Indent2()));
						charIndex++;
						position++;
					}
				}
				else
				{
					int length = word.Length;
					float wordWidth = 0f;
					// With a loaded font, the word's width is the sum of its characters' widths,
					// and only characters with a positive width are drawn.
					if (FontState2().GetIsLoaded())
					{
						string drawn = string.Empty;
						for (int i = 0; i < word.Length; i++)
						{
							char ch = word[i];
							float charWidth = widths[text.IndexOf(ch)];
							if (charWidth == 0f)
							{
								charWidth = MeasureRun(graphics, renderer, font, ch.ToString(), (int)FontSize2(), charFormat).Width;
							}
							if (charWidth > 0f)
							{
								wordWidth += charWidth;
								drawn = string.Concat(drawn, ch);
							}
						}
						charSize = new SizeF(wordWidth, 0f);
						graphics.DrawString(drawn, font, new Pen(TextColor2()).Brush, origin.X + CurrentX2(), origin.Y, charFormat);
					}
					else
					{
						if (Text2().Length != text.Length)
						{
							charSize = MeasureRun(graphics, renderer, font, text.Substring(position, length), (int)FontSize2(), charFormat);
						}
						else
						{
							charSize = MeasureRun(graphics, renderer, font, Text2().Substring(position, length), (int)FontSize2(), charFormat);
						}
						graphics.DrawString(word, font, new Pen(TextColor2()).Brush, origin.X + CurrentX2(), origin.Y, charFormat);
					}
					CurrentX2(CurrentX2() + (charSize.Width + Indent2()));
					position += length;
				}
				position++;
				wordCount++;
				// The gap of CharacterSpacing + spaceWidth + Indent is added between words only,
				// so three words get two gaps.
				if (wordCount != words.Length)
				{
					CurrentX2(CurrentX2() + (CharacterSpacing2() + spaceWidth + Indent2()));
				}
			}
		}
		graphics.Restore(savedState);
	}

	/// <summary>
	/// Measures in points on a 1x1 bitmap, so the caller's transform has no effect. When the text
	/// contains the marker, the width is the spaceless joined text plus the marker's width once per
	/// gap. For example, "a b c" has 3 parts and therefore 2 gaps.
	/// </summary>
	internal float MeasureTextWidth(Font font, string text)
	{
		float width = 0f;
		using (Bitmap bitmap = new Bitmap(1, 1))
		{
			using (Graphics graphics = Graphics.FromImage(bitmap))
			{
				graphics.PageUnit = GraphicsUnit.Point;
				StringFormat format = new StringFormat(StringFormat.GenericTypographic);
				format.Alignment = StringAlignment.Near;
				format.LineAlignment = StringAlignment.Near;
				format.FormatFlags = StringFormatFlags.FitBlackBox | StringFormatFlags.NoWrap | StringFormatFlags.LineLimit | StringFormatFlags.NoClip;
				if (text.IndexOf(LanvoDex.Actions.PdfNamedAction.DecodeString("", 18)) < 0)
				{
					width += graphics.MeasureString(text, font, new PointF(0f, 0f), format).Width;
				}
				else
				{
					string[] parts = text.Split(new char[] { ' ' });
					string joined = string.Join("", parts);
					float joinedWidth = graphics.MeasureString(joined, font, new PointF(0f, 0f), format).Width;
					format.FormatFlags = StringFormatFlags.MeasureTrailingSpaces;
					float spacesWidth = graphics.MeasureString(LanvoDex.Actions.PdfNamedAction.DecodeString("", 18), font, new PointF(0f, 0f), format).Width * (parts.Length - 1);
					width += joinedWidth + spacesWidth;
				}
			}
		}
		return width;
	}

	/// <summary>
	/// Glyph widths from the font are tried first; for a Type0 font they are used only when its TTF
	/// descendant is embedded. Any width of 0 or less falls back to GDI+ MeasureString. Callers
	/// pass a size truncated to an int, so 11.5 is measured as 11.
	/// </summary>
	private SizeF MeasureRun(Graphics graphics, GraphicsRenderer renderer, Font font, string text, float size, StringFormat format)
	{
		bool useGlyphWidths = true;
		if (FontState2().FontViewer is LanvoDex.General.Render.Font.Type0Font)
		{
			LanvoDex.General.Render.Font.TTFFont descendant = (FontState2().FontViewer as LanvoDex.General.Render.Font.Type0Font).GetDescendantFont(0) as LanvoDex.General.Render.Font.TTFFont;
			if (descendant != null)
			{
				useGlyphWidths = descendant.hasEmbeddedFont;
			}
		}
		if (useGlyphWidths)
		{
			float width = (float)FontState2().MeasureGlyphsWidth(renderer, this, text, (int)size);
			if (width > 0f)
			{
				return new SizeF(width, size);
			}
		}
		return graphics.MeasureString(text, font, PointF.Empty, format);
	}

	/// <summary>
	/// Each character code indexes winAnsiEncoding, and the value found there indexes unicodeMap. A
	/// code outside either table is copied through unchanged.
	/// </summary>
	private string MapWinAnsi(string text)
	{
		string result = string.Empty;
		for (int i = 0; i < text.Length; i++)
		{
			char ch = text[i];
			int code = ch;
			if (code >= LanvoDex.General.Render.Font.FontSupport.winAnsiEncoding.Length)
			{
				result = string.Concat(result, ch);
				continue;
			}
			int index = LanvoDex.General.Render.Font.FontSupport.winAnsiEncoding[code];
			if (index >= LanvoDex.General.Render.Font.FontSupport.unicodeMap.Length)
			{
				result = string.Concat(result, ch);
			}
			else
			{
				result += LanvoDex.General.Render.Font.FontSupport.unicodeMap[index];
			}
		}
		return result;
	}

	private string StripEscapes(string text)
	{
		int index = -1;
		// A marker at the very end of the text is removed, and the search restarts from the
		// beginning. A marker followed by one of four DecodeString characters is removed, and the
		// character after it is kept. Any markers left are then stripped, along with NUL
		// characters.
		do
		{
			index = text.IndexOf(LanvoDex.Actions.PdfNamedAction.DecodeString("", 16), index + 1);
			if (index >= 0)
			{
				if (text.Length <= index + 1)
				{
					text = text.Remove(index, 1);
					index = -1;
				}
				else
				{
					string next = text[index + 1].ToString();
					if (next == LanvoDex.Actions.PdfNamedAction.DecodeString("", 16) || next == LanvoDex.Actions.PdfNamedAction.DecodeString("", 16) || next == LanvoDex.Actions.PdfNamedAction.DecodeString("", 16) || next == LanvoDex.Actions.PdfNamedAction.DecodeString("", 16))
					{
						text = text.Remove(index, 1);
					}
				}
			}
		}
		while (index >= 0);
		if (text.Contains(LanvoDex.Actions.PdfNamedAction.DecodeString("", 16)))
		{
			text = text.Replace(LanvoDex.Actions.PdfNamedAction.DecodeString("", 16), "");
		}
		char nullChar = '\0';
		if (text.Contains(nullChar.ToString()))
		{
			text = text.Replace(nullChar.ToString(), string.Empty);
		}
		return text;
	}

	[SpecialName]
	internal Color TextColor2()
	{
		return TextColor;
	}

	[SpecialName]
	internal void TextColor2(Color value)
	{
		TextColor = value;
	}

	[SpecialName]
	internal string FontFamilyName2()
	{
		return FontFamilyName;
	}

	/// <summary>
	/// Style is set from the raw value before NormalizeText rewrites the name that is stored.
	/// </summary>
	[SpecialName]
	internal void FontFamilyName2(string value)
	{
		ApplyStyleMarkers(value);
		FontFamilyName = NormalizeText(value);
	}

	[SpecialName]
	internal float FontSize2()
	{
		return FontSize;
	}

	[SpecialName]
	internal void FontSize2(float value)
	{
		FontSize = value;
	}

	[SpecialName]
	internal string Text2()
	{
		return Text;
	}

	[SpecialName]
	internal void Text2(string value)
	{
		Text = value;
	}

	[SpecialName]
	internal float WordSpacing2()
	{
		return WordSpacing;
	}

	[SpecialName]
	internal void WordSpacing2(float value)
	{
		WordSpacing = value;
	}

	[SpecialName]
	internal float CharacterSpacing2()
	{
		return CharacterSpacing;
	}

	[SpecialName]
	internal void CharacterSpacing2(float value)
	{
		CharacterSpacing = value;
	}

	[SpecialName]
	internal TextOperandParser FontState2()
	{
		return FontState;
	}

	[SpecialName]
	internal void FontState2(TextOperandParser value)
	{
		FontState = value;
	}

	[SpecialName]
	internal float CurrentX2()
	{
		return CurrentX;
	}

	[SpecialName]
	internal void CurrentX2(float value)
	{
		CurrentX = value;
	}

	[SpecialName]
	internal float Indent2()
	{
		return Indent;
	}

	[SpecialName]
	internal void Indent2(float value)
	{
		Indent = value;
	}

	[SpecialName]
	internal bool IsEnabled2()
	{
		return IsEnabled;
	}

	[SpecialName]
	internal void IsEnabled2(bool value)
	{
		IsEnabled = value;
	}

	[SpecialName]
	internal float OutlineWidth2()
	{
		return OutlineWidth;
	}

	[SpecialName]
	internal void OutlineWidth2(float value)
	{
		OutlineWidth = value;
	}
}
