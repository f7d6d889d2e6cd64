/*
 * Draws one run of PDF text into a GDI+ Graphics and tracks how far the pen has moved along the
 * line. Draw either hands the run to the FontResolver2 (Resolver.syq) or calls DrawText. DrawText
 * builds a Font from the resolver, finds a baseline origin and maps Content through the resolver.
 * It then draws word by word or glyph by glyph when word or character spacing is set, and the
 * whole run at once otherwise. Widths come from MeasureRun, which prefers resolver widths
 * (Resolver.syv) over Graphics.MeasureString. DrawText adds each drawn width to OffsetX, so the
 * caller's next run continues from there.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.Actions;
using LanvoDex.General;
using LanvoDex.General.Render.Font;

internal class TextRun2
{
	/// <summary>
	/// Brush colour for drawn glyphs; the stroked outline uses outlineColor instead.
	/// </summary>
	internal Color fillColor;

	internal string familyName;

	/// <summary>
	/// Draw replaces this with its absolute value before drawing; widths are requested with it
	/// truncated to int.
	/// </summary>
	internal float fontSize;

	internal FontStyle style;

	internal string content;

	/// <summary>
	/// Percentage: the whole-run path multiplies measured width by HorizontalScale / 100, so 80
	/// turns a 40-unit run into 32. A negative value flips the sign of the ascent used for the
	/// origin.
	/// </summary>
	internal float horizontalScale;

	/// <summary>
	/// When this or characterSpacing is nonzero, DrawText draws per word or per glyph and adds the
	/// spacing into OffsetX.
	/// </summary>
	internal float wordSpacing;

	internal float characterSpacing;

	/// <summary>
	/// Pen position relative to the computed origin; DrawText advances it and keeps the new value
	/// between calls.
	/// </summary>
	internal float offsetX;

	internal bool isVertical;

	/// <summary>
	/// Draw, DrawText and MeasureRun call into this without a prior null check on most paths, so it
	/// must be set before drawing.
	/// </summary>
	internal FontResolver2 resolver;

	/// <summary>
	/// When true, the whole-run path fills the text with fillColor.
	/// </summary>
	internal bool isOutlined;

	/// <summary>
	/// When true, the whole-run path strokes the glyph outlines with outlineColor at OutlineWidth.
	/// </summary>
	internal bool isMarked;

	internal Color outlineColor;

	private float outlineWidth = 1f;

	/// <summary>
	/// Only the content is set; horizontalScale stays 0 until assigned, which gives a zero runWidth
	/// and skips the scale transform in the whole-run path.
	/// </summary>
	internal TextRun2(string content)
	{
		this.content = content;
	}

	internal bool IsOutlined
	{
		get
		{
			return isOutlined;
		}
		set
		{
			isOutlined = value;
		}
	}

	internal bool IsMarked
	{
		get
		{
			return isMarked;
		}
		set
		{
			isMarked = value;
		}
	}

	internal Color OutlineColor
	{
		get
		{
			return outlineColor;
		}
		set
		{
			outlineColor = value;
		}
	}

	/// <summary>
	/// Splits the name into segments, joins them with separators, applies replacements and trims
	/// it; FamilyName stores the result.
	/// </summary>
	internal static string NormalizeName(string name)
	{
		int key = 16;
		string text = name;
		if (text.Contains(PdfNamedAction.b(string.Empty, key)))
		{
			text = text.Replace(PdfNamedAction.b(string.Empty, key), PdfNamedAction.b(string.Empty, key));
		}
		// Segment list that grows by one element at each boundary; an empty name leaves it as a
		// single empty segment.
		string[] words = new string[1] { string.Empty };
		int wordIndex = 0;
		for (int i = 0; i < text.Length; i++)
		{
			string current = text.Substring(i, 1);
			// A boundary occurs where a character from the key-16 set follows one that is not in
			// it; a run of set characters stays together, and index 0 never starts a new segment.
			if (PdfNamedAction.b(string.Empty, key).Contains(current) && i > 0)
			{
				char previous = text[i - 1];
				if (!PdfNamedAction.b(string.Empty, key).Contains(previous.ToString()))
				{
					wordIndex++;
					string[] grown = new string[wordIndex + 1];
					Array.Copy(words, 0, grown, 0, wordIndex);
					words = grown;
				}
			}
			// The character that triggers a boundary becomes the first character of the new
			// segment.
			words[wordIndex] = words[wordIndex] + current;
		}
		name = string.Empty;
		// Every segment is followed by the separator, including the last one.
		foreach (string word in words)
		{
			name = name + word + PdfNamedAction.b(string.Empty, key);
		}
		if (name.Contains(PdfNamedAction.b(string.Empty, key)))
		{
			name = PdfNamedAction.b(string.Empty, key);
		}
		if (name == PdfNamedAction.b(string.Empty, key))
		{
			name = PdfNamedAction.b(string.Empty, key);
		}
		if (name.Contains(PdfNamedAction.b(string.Empty, key)))
		{
			name = name.Replace(PdfNamedAction.b(string.Empty, key), "");
		}
		else if (name.Contains(PdfNamedAction.b(string.Empty, key)))
		{
			name = name.Replace(PdfNamedAction.b(string.Empty, key), "");
		}
		else if (name.Contains(PdfNamedAction.b(string.Empty, key)))
		{
			name = name.Replace(PdfNamedAction.b(string.Empty, key), "");
		}
		// Trimming strips leading and trailing whitespace left by the joins.
		name = name.Trim();
		return name;
	}

	/// <summary>
	/// Checks the raw name against three strings in order; the first match sets Style, and with no
	/// match Style is left as it was.
	/// </summary>
	internal void ApplyStyleFromName(string name)
	{
		int key = 0;
		if (name.Contains(PdfNamedAction.b(string.Empty, key)))
		{
			Style = FontStyle.Regular;
		}
		else if (name.Contains(PdfNamedAction.b(string.Empty, key)))
		{
			Style = FontStyle.Bold;
		}
		else if (name.Contains(PdfNamedAction.b(string.Empty, key)))
		{
			Style = FontStyle.Italic;
		}
	}

	internal FontStyle Style
	{
		get
		{
			return style;
		}
		set
		{
			style = value;
		}
	}

	private Font CreateFont(string name, float size, FontStyle fontStyle)
	{
		return new Font(name, size, fontStyle);
	}

	/// <summary>
	/// Picks a drawing route. If Resolver.szj() and Resolver.syz() are true and the run is
	/// horizontal, the resolver draws the run itself. The exception is a Type0 font whose first
	/// descendant is a TTFFont with fio false, which goes to DrawText. Otherwise a font whose
	/// Subtype matches the key-19 string is drawn by the resolver without a point. Anything else
	/// goes to DrawText.
	/// </summary>
	internal void Draw(Graphics graphics, ImageDrawOperation operation, bool option)
	{
		int key = 19;
		bool useResolver = false;
		FontSize = Math.Abs(FontSize);
		if (Resolver.szj() && !IsVertical && Resolver.syz())
		{
			useResolver = true;
			// Only a TTFFont descendant can veto resolver drawing; other descendants keep
			// useResolver true.
			if (Resolver.sxl != null && Resolver.sxl is Type0Font)
			{
				TTFFont descendant = (Resolver.sxl as Type0Font).GetDescendantFont(0) as TTFFont;
				if (descendant != null)
				{
					useResolver = descendant.fio;
				}
			}
			if (!useResolver)
			{
				DrawText(graphics, operation, option);
				return;
			}
			PointF location = operation.__n4fc82b26aecb47d2868c4efb();
			// The point is raised by the operation's text height, matching how DrawText places its
			// origin on this kind of path.
			PointF point = new PointF(location.X, location.Y - operation.__n19581e27de7ced00ff1ce50b());
			Resolver.syq(operation, this, graphics, point);
			return;
		}
		if (Resolver != null && Resolver.sxl != null && Resolver.sxl.Subtype == PdfNamedAction.b(string.Empty, key))
		{
			Resolver.syq(operation, this, graphics);
			return;
		}
		DrawText(graphics, operation, option);
	}

	/// <summary>
	/// Chooses a font, computes the origin, corrects a mirrored transform and maps Content to the
	/// text to draw. It then draws either with per-word and per-glyph spacing or as one run, and
	/// advances OffsetX. The Graphics state is saved first and restored at the end, so scale
	/// transforms applied here do not leak to the caller.
	/// </summary>
	private void DrawText(Graphics graphics, ImageDrawOperation operation, bool option)
	{
		int key = 15;
		Font font = null;
		// The font comes from the resolver's family name (szg), from syu (syf), or from syp
		// otherwise, always at FontSize.
		if (Resolver.szg())
		{
			font = new Font(Resolver.sys(), FontSize);
		}
		else if (Resolver.syf())
		{
			font = Resolver.syu(FontSize);
		}
		else
		{
			font = Resolver.syp(FontSize);
		}
		PointF origin = PointF.Empty;
		// Origin from the operation's height for resolver fonts (syk or a matching family name).
		// With descriptor Flags 32 and a plausible FontBBox height, the height is scaled by
		// bbox/1000, so 12 with a 800-unit box gives 9.6.
		if (resolver.syk() || resolver.sys() == PdfNamedAction.b(string.Empty, key))
		{
			float textHeight = operation.__n19581e27de7ced00ff1ce50b();
			if (Resolver.sxw != null && Resolver.sxw.Flags == 32)
			{
				RectangleF bounds = Resolver.sxw.FontBBox;
				if (bounds.Height > 0.1 && bounds.Height < 1000f)
				{
					textHeight = textHeight * bounds.Height / 1000f;
				}
			}
			float clipOffset = 0f;
			// If the visible clip is shorter than the text, clipOffset turns negative and the
			// origin moves down by twice the shortfall. For example, height 12 and clip 10 give
			// clipOffset -2 and origin Y = location - 8.
			if (graphics.VisibleClipBounds.Height < textHeight)
			{
				clipOffset = graphics.VisibleClipBounds.Height - textHeight;
			}
			else if (Math.Ceiling(graphics.Transform.Elements[3] * 10f) / 10d == 1d && graphics.VisibleClipBounds.Height - textHeight < 0.8f)
			{
				clipOffset = textHeight - graphics.VisibleClipBounds.Height;
			}
			PointF location = operation.__n4fc82b26aecb47d2868c4efb();
			origin = new PointF(location.X, location.Y - textHeight - 2f * clipOffset);
		}
		else
		{
			// Otherwise the origin sits one ascent above the location: font height times cell
			// ascent over line spacing. For example, 20 × 1854 / 2355 ≈ 15.7.
			FontFamily family = font.FontFamily;
			float lineSpacing = family.GetLineSpacing(font.Style);
			float cellAscent = family.GetCellAscent(font.Style);
			float ascent = font.GetHeight(graphics) * cellAscent / lineSpacing;
			ascent = horizontalScale < 0f ? -ascent : ascent;
			PointF location = operation.__n4fc82b26aecb47d2868c4efb();
			origin = new PointF(location.X, location.Y - ascent);
		}
		GraphicsState state = graphics.Save();
		float[] elements = graphics.Transform.Elements;
		float m11 = elements[0];
		float m12 = elements[1];
		float m21 = elements[2];
		float m22 = elements[3];
		// A transform that only mirrors both axes with magnitudes below 1 is composed with a (-1,
		// -1) scale, shifted by twice FontSize, so glyphs are drawn with a positive scale.
		if (m11 < 0f && m22 < 0f && Math.Abs(m11) < 1f && m12 == 0f && m21 == 0f && Math.Abs(m22) < 1f)
		{
			graphics.TranslateTransform(0f, FontSize * 2f);
			graphics.ScaleTransform(-1f, -1f);
		}
		// An empty run draws nothing and leaves OffsetX unchanged.
		if (Content.Length == 0)
		{
			return;
		}
		// text is what gets drawn. glyphText is a second mapping used only for widths; it is
		// filled only for horizontal runs of non-szg fonts and stays empty otherwise.
		string text = string.Empty;
		string glyphText = string.Empty;
		if (Resolver.szg())
		{
			text = Content;
		}
		else
		{
			// For non-szg fonts, Content is mapped through syo, then converted by syq; the
			// vertical flag is passed as true only for vertical runs.
			text = IsVertical ? Resolver.syq(Resolver.syo(Content), string.Empty, true) : Content;
			if (!IsVertical)
			{
				text = Resolver.syq(Resolver.syo(Content), string.Empty, false);
				glyphText = Resolver.syv(Resolver.syo(Content), string.Empty, false);
			}
			else if (Resolver.syf())
			{
				text = Resolver.syq(Resolver.syo(Content), string.Empty, false);
			}
			else if (Resolver.szj())
			{
				Resolver.syq(Resolver.syo(text), Resolver.syo(Content), operation.xem());
			}
		}
		// Spacing path: each word or glyph is placed separately so WordSpacing and
		// CharacterSpacing can be inserted between them.
		if (WordSpacing != 0f || CharacterSpacing != 0f)
		{
			List<float> advances = new List<float>();
			if (Resolver.szj())
			{
				// Per-character advances indexed by position in text; the list stays empty unless
				// szj is true.
				advances = Resolver.syq(operation, this, Content, (int)FontSize);
			}
			int wordCount = 0;
			int glyphIndex = 0;
			// Typographic format with no wrapping or clipping. spaceFormat measures trailing
			// spaces so a lone space gets a nonzero width.
			StringFormat format = new StringFormat(StringFormat.GenericTypographic);
			format.Alignment = StringAlignment.Near;
			format.LineAlignment = StringAlignment.Near;
			format.FormatFlags = StringFormatFlags.FitBlackBox | StringFormatFlags.NoWrap | StringFormatFlags.LineLimit | StringFormatFlags.NoClip;
			StringFormat spaceFormat = new StringFormat(StringFormat.GenericTypographic);
			spaceFormat.FormatFlags = StringFormatFlags.MeasureTrailingSpaces;
			// Consecutive spaces produce empty words, which still receive the word gap below.
			string[] words = StripMarkers(text).Split(' ');
			// With word spacing on an szj font whose mapped content contains the key-15 string,
			// words are rebuilt from the mapped content, converting each one separately.
			if (WordSpacing != 0f && resolver.szj() && Resolver.syo(Content).IndexOf(PdfNamedAction.b(string.Empty, key)) >= 0)
			{
				string[] sourceWords = Resolver.syo(Content).Split(' ');
				string[] convertedWords = new string[sourceWords.Length];
				for (int i = 0; i < sourceWords.Length; i++)
				{
					convertedWords[i] = StripMarkers(Resolver.syq(sourceWords[i], string.Empty, true));
				}
				words = convertedWords;
			}
			// Space width precedence: a positive advance at the first space, then the glyphText
			// width, then a MeasureRun of the key-15 string.
			float spaceWidth = 0f;
			int spaceIndex = text.IndexOf(' ');
			if (spaceIndex >= 0 && !string.IsNullOrEmpty(glyphText))
			{
				spaceWidth = (float)Resolver.syv(operation, this, glyphText.Substring(spaceIndex, 1), (int)FontSize);
			}
			if (spaceWidth == 0f)
			{
				spaceWidth = MeasureRun(graphics, operation, font, PdfNamedAction.b(string.Empty, key), (int)FontSize, spaceFormat).Width;
			}
			if (spaceIndex >= 0 && advances.Count > 0 && advances[spaceIndex] > 0f)
			{
				spaceWidth = advances[spaceIndex];
			}
			SizeF size = SizeF.Empty;
			int position = 0;
			// position walks text and Content in step; it grows by each word's length plus one for
			// the space consumed by Split.
			foreach (string word in words)
			{
				// Whole-word drawing is used only without character spacing and when syr is false.
				if (CharacterSpacing == 0f && !Resolver.syr())
				{
					int wordLength = word.Length;
					float partWidth = 0f;
					if (Resolver.szj())
					{
						string partText = string.Empty;
						foreach (char partChar in word)
						{
							// Each character's width is looked up at its first occurrence in text;
							// zero widths fall back to measuring, and only positive-width
							// characters are drawn and counted.
							float charWidth = advances[text.IndexOf(partChar)];
							if (charWidth == 0f)
							{
								charWidth = MeasureRun(graphics, operation, font, partChar.ToString(), (int)FontSize, format).Width;
							}
							if (charWidth > 0f)
							{
								partWidth += charWidth;
								partText += partChar;
							}
						}
						size = new SizeF(partWidth, 0f);
						graphics.DrawString(partText, font, new Pen(FillColor).Brush, origin.X + OffsetX, origin.Y, format);
					}
					else
					{
						// If mapping changed the length, the width is measured from text at
						// position, otherwise from Content at the same position.
						if (Content.Length != text.Length)
						{
							size = MeasureRun(graphics, operation, font, text.Substring(position, wordLength), (int)FontSize, format);
						}
						else
						{
							size = MeasureRun(graphics, operation, font, Content.Substring(position, wordLength), (int)FontSize, format);
						}
						graphics.DrawString(word, font, new Pen(FillColor).Brush, origin.X + OffsetX, origin.Y, format);
					}
					OffsetX = OffsetX + (size.Width + CharacterSpacing);
					position += wordLength;
				}
				else
				{
					// Per-glyph drawing; glyphIndex restarts for each word while position keeps
					// running across words.
					glyphIndex = 0;
					string mappedWord = Resolver.syo(word);
					foreach (char character in word)
					{
						// syr fonts squeeze each glyph so its GDI width shrinks to the target
						// width, never enlarging it. For example, natural 10 and target 8 give
						// scale 0.8, and x is divided by 0.8 so the glyph still lands at origin.X
						// + OffsetX.
						if (Resolver.syr())
						{
							GraphicsState charState = graphics.Save();
							float naturalWidth = graphics.MeasureString(mappedWord[glyphIndex].ToString(), font, PointF.Empty, format).Width;
							size = MeasureRun(graphics, operation, font, mappedWord[glyphIndex].ToString(), (int)FontSize, format);
							if (Resolver.syf())
							{
								size.Width = MeasureWidth(font, mappedWord[glyphIndex].ToString());
							}
							float scale = 0f;
							if (naturalWidth != 0f)
							{
								scale = size.Width > naturalWidth ? 1f : size.Width / naturalWidth;
							}
							if (scale == 0f)
							{
								scale = 1f;
							}
							graphics.ScaleTransform(scale, 1f);
							graphics.DrawString(character.ToString(), font, new Pen(FillColor).Brush, (origin.X + OffsetX) / scale, origin.Y, format);
							graphics.Restore(charState);
						}
						else if (Resolver.szj())
						{
							int charIndex = text.IndexOf(character);
							if (charIndex >= 0)
							{
								size = new SizeF(advances[charIndex], 0f);
								if (size.Width == 0f)
								{
									size = MeasureRun(graphics, operation, font, text[position].ToString(), (int)FontSize, format);
								}
								if (size.Width > 0f)
								{
									graphics.DrawString(character.ToString(), font, new Pen(FillColor).Brush, origin.X + OffsetX, origin.Y, format);
								}
							}
						}
						else
						{
							// Width precedence when mapping changed the length: the glyphText
							// width from the resolver, then a measurement of text. With equal
							// lengths, Content is measured first.
							if (Content.Length != text.Length)
							{
								if (string.IsNullOrEmpty(glyphText))
								{
									size = MeasureRun(graphics, operation, font, text[position].ToString(), (int)FontSize, format);
								}
								else
								{
									size.Width = (float)Resolver.syv(operation, this, glyphText[position].ToString(), (int)FontSize);
									if (size.Width == 0f)
									{
										size = MeasureRun(graphics, operation, font, text[position].ToString(), (int)FontSize, format);
									}
								}
							}
							else
							{
								size = MeasureRun(graphics, operation, font, Content[position].ToString(), (int)FontSize, format);
								if (size.Width == 0f)
								{
									size = MeasureRun(graphics, operation, font, text[position].ToString(), (int)FontSize, format);
								}
							}
							graphics.DrawString(character.ToString(), font, new Pen(FillColor).Brush, origin.X + OffsetX, origin.Y, format);
						}
						// Every glyph advances the pen by its width plus CharacterSpacing.
						OffsetX = OffsetX + (size.Width + CharacterSpacing);
						glyphIndex++;
						position++;
					}
				}
				position++;
				// The gap goes between words only, not after the last. For example, WordSpacing 2,
				// space 3 and CharacterSpacing 0.5 add 5.5.
				if (++wordCount != words.Length)
				{
					OffsetX = OffsetX + (WordSpacing + spaceWidth + CharacterSpacing);
				}
			}
		}
		else
		{
			// Whole-run path: one DrawString for the entire text, with OffsetX advanced once at
			// the end.
			StringFormat runFormat = new StringFormat(StringFormat.GenericTypographic);
			runFormat.Alignment = StringAlignment.Near;
			runFormat.LineAlignment = StringAlignment.Near;
			runFormat.FormatFlags = StringFormatFlags.FitBlackBox | StringFormatFlags.NoWrap | StringFormatFlags.LineLimit | StringFormatFlags.NoClip;
			// Leading or trailing key-15 strings are counted in the measurement only when this
			// flag is added.
			if (text.StartsWith(PdfNamedAction.b(string.Empty, key)) || text.EndsWith(PdfNamedAction.b(string.Empty, key)))
			{
				runFormat.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
			}
			SizeF runSize;
			// Measures Content when it matches the text length or the run is vertical. Otherwise
			// it measures text without glyphText, or glyphText when present.
			if (Content.Length == text.Length || IsVertical)
			{
				runSize = MeasureRun(graphics, operation, font, Content, (int)FontSize, runFormat);
			}
			else if (string.IsNullOrEmpty(glyphText))
			{
				runSize = MeasureRun(graphics, operation, font, text, (int)FontSize, runFormat);
			}
			else
			{
				runSize = MeasureRun(graphics, operation, font, glyphText, (int)FontSize, runFormat);
			}
			// For example, a 40-unit run at HorizontalScale 80 gives runWidth 32.
			float runWidth = runSize.Width / 100f * HorizontalScale;
			float measuredWidth = 0f;
			// Vertical szj runs keep only the characters found in Resolver.sxr and draw them in a
			// box 2 units larger than the measured run.
			if (IsVertical && Resolver.szj() && !Resolver.syf())
			{
				string filteredText = string.Empty;
				for (int i = 0; i < text.Length; i++)
				{
					char current = text[i];
					if (Resolver.sxr.Contains(current))
					{
						filteredText += current;
					}
				}
				graphics.DrawString(filteredText, font, new Pen(FillColor).Brush, new RectangleF(origin, new SizeF(runWidth + 2f, runSize.Height + 2f)), runFormat);
			}
			else if (Resolver.syr())
			{
				GraphicsState scaleState = graphics.Save();
				float plainWidth = graphics.MeasureString(text, font, PointF.Empty, new StringFormat()).Width;
				if (Resolver.syf())
				{
					plainWidth = MeasureWidth(font, text);
				}
				SizeF targetSize;
				if (Content.Length == text.Length || IsVertical)
				{
					targetSize = MeasureRun(graphics, operation, font, Content, (int)FontSize, runFormat);
				}
				else
				{
					targetSize = MeasureRun(graphics, operation, font, text, (int)FontSize, runFormat);
				}
				float ratio = targetSize.Width / plainWidth;
				graphics.ScaleTransform(ratio, 1f);
				graphics.DrawString(text, font, new Pen(FillColor).Brush, (origin.X + OffsetX) / ratio, origin.Y, new StringFormat());
				graphics.Restore(scaleState);
			}
			else
			{
				// measuredWidth is set only on this branch. The other branches leave it 0, so
				// OffsetX advances by runWidth there.
				measuredWidth = MeasureWidth(font, text);
				// A zero-width measurement, other than for two specific strings, triggers
				// remapping of each character through the WinAnsi tables.
				if (measuredWidth == 0f && text != PdfNamedAction.b(string.Empty, key) && text != PdfNamedAction.b(string.Empty, key))
				{
					text = DecodeWinAnsi(text);
				}
				// Unlike the syr branch, the origin is not divided by the factor, so the scale
				// also moves its X.
				if (HorizontalScale > 0f)
				{
					graphics.ScaleTransform(HorizontalScale / 100f, 1f);
				}
				if (isOutlined)
				{
					using (SolidBrush brush = new SolidBrush(fillColor))
					{
						// Text form fields (Tx) are laid out in a rectangle sized from
						// operation.xdr(); other text is drawn at the origin with runFormat.
						if (operation.xds() == FormFieldFTType.Tx)
						{
							StringFormat boxFormat = new StringFormat();
							boxFormat.Alignment = StringAlignment.Near;
							boxFormat.LineAlignment = StringAlignment.Near;
							RectangleF box = operation.xdr();
							graphics.DrawString(text, font, brush, new RectangleF(origin.X, origin.Y, box.Width, operation.xdr().Height), boxFormat);
						}
						else
						{
							graphics.DrawString(text, font, brush, origin, runFormat);
						}
					}
				}
				if (isMarked)
				{
					using (GraphicsPath path = new GraphicsPath())
					{
						// The outline path uses the font's family, style and size, so it traces
						// the same glyphs the fill draws.
						path.AddString(text, font.FontFamily, (int)font.Style, font.Size, origin, runFormat);
						using (Pen pen = new Pen(outlineColor, OutlineWidth))
						{
							// One font name gets a hairline 0.1 pen regardless of OutlineWidth.
							if (font.Name == PdfNamedAction.b(string.Empty, key))
							{
								pen.Width = 0.1f;
							}
							graphics.DrawPath(pen, path);
						}
					}
				}
				// For szg fonts the advance is the larger of both widths. Otherwise measuredWidth
				// replaces runWidth when it is larger, when sze().Key matches, or when syc is set.
				if (Resolver != null && Resolver.szg())
				{
					if (measuredWidth > runWidth)
					{
						runWidth = measuredWidth;
					}
				}
				else if (measuredWidth > runWidth || (Resolver != null && Resolver.sze().Key == PdfNamedAction.b(string.Empty, key)) || resolver.syc)
				{
					runWidth = measuredWidth;
				}
			}
			OffsetX = OffsetX + runWidth;
		}
		graphics.Restore(state);
	}

	/// <summary>
	/// Measures on a private 1×1 bitmap in point units, so the result does not depend on the target
	/// Graphics. When the text contains the key-6 string, it measures the text with spaces removed
	/// and adds that string's width once per space. For example, "a b c" adds two.
	/// </summary>
	internal float MeasureWidth(Font font, string text)
	{
		int key = 6;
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
				if (text.IndexOf(PdfNamedAction.b(string.Empty, key)) >= 0)
				{
					string[] parts = text.Split(' ');
					string joined = string.Join("", parts);
					float joinedWidth = graphics.MeasureString(joined, font, new PointF(0f, 0f), format).Width;
					format.FormatFlags = StringFormatFlags.MeasureTrailingSpaces;
					float spacesWidth = graphics.MeasureString(PdfNamedAction.b(string.Empty, key), font, new PointF(0f, 0f), format).Width * (parts.Length - 1);
					width += joinedWidth + spacesWidth;
				}
				else
				{
					width += graphics.MeasureString(text, font, new PointF(0f, 0f), format).Width;
				}
			}
		}
		return width;
	}

	/// <summary>
	/// Shifts the baseline vertically by font type: Type1C by the FontBBox bottom scaled by the
	/// font matrix, Type0 with a CIDFontType2 descendant via its embedded font or descriptor
	/// metrics, and TTF by -(Ascent + Descent) / 1000.
	/// </summary>
	private void AdjustBaseline(Graphics graphics, ImageDrawOperation operation)
	{
		int key = 12;
		if (Resolver.sxl != null && Resolver.sxl.Subtype == PdfNamedAction.b(string.Empty, key))
		{
			Type1CFont type1Font = Resolver.sxl as Type1CFont;
			if (type1Font != null)
			{
				float scale = (float)type1Font.fjx.Elements[3];
				// Font matrices whose vertical scale times 1000 is below 0.5 in magnitude are
				// ignored.
				if (Math.Abs(scale * 1000f) >= 0.5f && scale != 0f)
				{
					RectangleF bounds = type1Font.Descriptor.FontBBox;
					if (bounds.Height != 0f)
					{
						graphics.TranslateTransform(0f, operation.__n19581e27de7ced00ff1ce50b() * (type1Font.Descriptor.FontBBox.Bottom / type1Font.Descriptor.FontBBox.Height / scale / 1000f) * 1f);
					}
				}
			}
		}
		if (Resolver.sxl != null && Resolver.sxl.Subtype == PdfNamedAction.b(string.Empty, key))
		{
			Type0Font type0Font = Resolver.sxl as Type0Font;
			if (type0Font != null && type0Font.foh[0] is CIDFontType2)
			{
				CIDFontType2 cidFont = type0Font.foh[0] as CIDFontType2;
				if (cidFont.fik == null)
				{
					Type1CFont embedded = cidFont.fil;
					if (embedded != null)
					{
						float scale = (float)embedded.fjx.Elements[3];
						if (Math.Abs(scale * 1000f) >= 1f && scale != 0f)
						{
							RectangleF bounds = embedded.Descriptor.FontBBox;
							if (bounds.Height != 0f)
							{
								graphics.TranslateTransform(0f, operation.__n19581e27de7ced00ff1ce50b() * (embedded.Descriptor.FontBBox.Bottom * scale));
							}
						}
					}
				}
				else
				{
					graphics.TranslateTransform(0f, -(type0Font.foh[0].Descriptor.Ascent + type0Font.foh[0].Descriptor.Descent) / 1000f);
				}
			}
		}
		if (Resolver.sxl != null && Resolver.sxl.Subtype == PdfNamedAction.b(string.Empty, key))
		{
			TTFFont trueTypeFont = Resolver.sxl as TTFFont;
			graphics.TranslateTransform(0f, -(trueTypeFont.Descriptor.Ascent + trueTypeFont.Descriptor.Descent) / 1000f);
		}
	}

	/// <summary>
	/// Uses plain GDI measurement for a Type0 font whose TTFFont descendant has fio false.
	/// Otherwise it asks the resolver for a width at the truncated size; a positive width returns
	/// (width, size), and zero or less falls back to GDI.
	/// </summary>
	private SizeF MeasureRun(Graphics graphics, ImageDrawOperation operation, Font font, string text, float size, StringFormat format)
	{
		bool useResolver = true;
		if (Resolver.sxl != null && Resolver.sxl is Type0Font)
		{
			TTFFont descendant = (Resolver.sxl as Type0Font).GetDescendantFont(0) as TTFFont;
			if (descendant != null)
			{
				useResolver = descendant.fio;
			}
			if (!useResolver)
			{
				return graphics.MeasureString(text, font, PointF.Empty, format);
			}
		}
		float width = (float)Resolver.syv(operation, this, text, (int)size);
		if (width > 0f)
		{
			return new SizeF(width, size);
		}
		return graphics.MeasureString(text, font, PointF.Empty, format);
	}

	/// <summary>
	/// Each character whose code falls inside winAnsiEncoding is replaced by the fjf string at the
	/// mapped index, which may be longer than one character. Out-of-range codes or indexes keep the
	/// original character.
	/// </summary>
	private string DecodeWinAnsi(string text)
	{
		string result = string.Empty;
		foreach (char c in text)
		{
			int code = c;
			if (code >= FontSupport.winAnsiEncoding.Length)
			{
				result += c;
				continue;
			}
			int index = FontSupport.winAnsiEncoding[code];
			if (index >= FontSupport.fjf.Length)
			{
				result += c;
			}
			else
			{
				result += FontSupport.fjf[index];
			}
		}
		return result;
	}

	/// <summary>
	/// Same mapping as DecodeWinAnsi, but only fjf entries of at most one character are used, so
	/// the result is never longer than the input.
	/// </summary>
	private string DecodeWinAnsiSingle(string text)
	{
		string result = string.Empty;
		foreach (char c in text)
		{
			int code = c;
			if (code >= FontSupport.winAnsiEncoding.Length)
			{
				result += c;
				continue;
			}
			int index = FontSupport.winAnsiEncoding[code];
			if (index >= FontSupport.fjf.Length)
			{
				result += c;
			}
			else if (FontSupport.fjf[index].Length <= 1)
			{
				result += FontSupport.fjf[index];
			}
			else
			{
				result += c;
			}
		}
		return result;
	}

	/// <summary>
	/// Removes a key-19 marker when it ends the text or is followed by one of four listed strings.
	/// It then drops every occurrence of one string and all NUL characters.
	/// </summary>
	private string StripMarkers(string text)
	{
		int key = 19;
		int index = -1;
		while (true)
		{
			index = text.IndexOf(PdfNamedAction.b(string.Empty, key), index + 1);
			if (index < 0)
			{
				break;
			}
			if (text.Length <= index + 1)
			{
				text = text.Remove(index, 1);
				break;
			}
			string next = text[index + 1].ToString();
			if (next == PdfNamedAction.b(string.Empty, key) || next == PdfNamedAction.b(string.Empty, key) || next == PdfNamedAction.b(string.Empty, key) || next == PdfNamedAction.b(string.Empty, key))
			{
				text = text.Remove(index, 1);
			}
		}
		if (text.Contains(PdfNamedAction.b(string.Empty, key)))
		{
			text = text.Replace(PdfNamedAction.b(string.Empty, key), "");
		}
		if (text.Contains("\0"))
		{
			text = text.Replace("\0", string.Empty);
		}
		return text;
	}

	internal Color FillColor
	{
		get
		{
			return fillColor;
		}
		set
		{
			fillColor = value;
		}
	}

	/// <summary>
	/// The setter derives Style from the raw name before it is normalized, so style markers are
	/// still present when checked.
	/// </summary>
	internal string FamilyName
	{
		get
		{
			return familyName;
		}
		set
		{
			ApplyStyleFromName(value);
			familyName = NormalizeName(value);
		}
	}

	internal float FontSize
	{
		get
		{
			return fontSize;
		}
		set
		{
			fontSize = value;
		}
	}

	internal string Content
	{
		get
		{
			return content;
		}
		set
		{
			content = value;
		}
	}

	internal float HorizontalScale
	{
		get
		{
			return horizontalScale;
		}
		set
		{
			horizontalScale = value;
		}
	}

	internal float WordSpacing
	{
		get
		{
			return wordSpacing;
		}
		set
		{
			wordSpacing = value;
		}
	}

	internal FontResolver2 Resolver
	{
		get
		{
			return resolver;
		}
		set
		{
			resolver = value;
		}
	}

	internal float OffsetX
	{
		get
		{
			return offsetX;
		}
		set
		{
			offsetX = value;
		}
	}

	internal float CharacterSpacing
	{
		get
		{
			return characterSpacing;
		}
		set
		{
			characterSpacing = value;
		}
	}

	internal bool IsVertical
	{
		get
		{
			return isVertical;
		}
		set
		{
			isVertical = value;
		}
	}

	internal float OutlineWidth
	{
		get
		{
			return outlineWidth;
		}
		set
		{
			outlineWidth = value;
		}
	}
}
