/*
 * StyledText holds one run of text with its color, font name, size, style, spacing, scale and
 * horizontal offset, and paints it onto a GDI+ Graphics at the renderer's current text position.
 * Draw either hands the run to the sprἊ font object's own drawing or falls back to DrawWithGdi,
 * which draws it through Graphics.DrawString. The fallback measures each piece it draws with
 * MeasureGlyphs, which prefers the font's own character advances over Graphics.MeasureString. It
 * adds each width to XPosition, so the offset is shared state that grows with every draw. Setting
 * FontName also sets Style from the raw name before the name is normalized.
 */
using LanvoDex.General.Render.Font;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

internal partial class StyledText
{
	internal Color ColorValue = Color.Empty;

	internal string FamilyName;

	internal float PointSize;

	internal FontStyle StyleFlags = FontStyle.Regular;

	internal string Content;

	/// <summary>
	/// Read as a percentage in DrawWithGdi's single-string path. With the default 0, the scaled
	/// width there is 0, so the advance comes from the measured width instead.
	/// </summary>
	internal float ScaleValue = 0f;

	internal float WordSpace = 0f;

	internal float CharSpace = 0f;

	/// <summary>
	/// Running horizontal offset added to the renderer's text position. The drawing methods only
	/// ever add to it, and never reset it.
	/// </summary>
	internal float XOffset = 0f;

	internal bool JustifyFlag = false;

	internal sprἊ FontHandle;

	private bool hiddenFlag = false;

	private float horizontalScale = 1f;

	internal StyledText(string text)
	{
		Content = text;
	}

	/// <summary>
	/// Splits the name into segments, starting a new segment at a marker-set character that follows
	/// a character outside that set. It then joins the segments with a separator, applies a fixed
	/// set of replacements and trims the result.
	/// </summary>
	internal static string NormalizeName(string name)
	{
		string source = name;
		if (source.Contains(""))
		{
			source = source.Replace("", "");
		}
		string[] array = new string[1]
		{
			""
		};
		int num = 0;
		int num2 = 0;
		while (num2 < source.Length)
		{
			string text = source.Substring(num2, 1);
			if ("".Contains(text) && num2 > 0 && !"".Contains(source[num2 - 1].ToString()))
			{
				num++;
				// The segment array grows by exactly one slot per split, copying the existing
				// segments. A name with two split points therefore ends up with three segments.
				string[] array2 = new string[num + 1];
				Array.Copy(array, 0, array2, 0, num);
				array = array2;
			}
			array[num] = array[num] + text;
			num2++;
		}
		name = string.Empty;
		string[] array3 = array;
		foreach (string text2 in array3)
		{
			name = name + text2 + "";
		}
		if (name.Contains(""))
		{
			name = "";
		}
		if (name == "")
		{
			name = "";
		}
		// Only the first matching replacement in this else-if chain is applied. Later rules are
		// never tried once one matches.
		if (name.Contains(""))
		{
			name = name.Replace("", "");
		}
		else if (name.Contains(""))
		{
			name = name.Replace("", "");
		}
		else if (name.Contains(""))
		{
			name = name.Replace("", "");
		}
		return name.Trim();
	}

	/// <summary>
	/// The first matching test wins and replaces the style outright, so no flags are combined. If
	/// no test matches, Style keeps its previous value.
	/// </summary>
	internal void ApplyStyleName(string name)
	{
		if (name.Contains(""))
		{
			Style = FontStyle.Regular;
		}
		else if (name.Contains(""))
		{
			Style = FontStyle.Bold;
		}
		else if (name.Contains(""))
		{
			Style = FontStyle.Italic;
		}
	}

	internal FontStyle Style
	{
		get
		{
			return StyleFlags;
		}
		set
		{
			StyleFlags = value;
		}
	}

	private System.Drawing.Font CreateFont(string familyName, float size, FontStyle style)
	{
		return new System.Drawing.Font(familyName, size, style);
	}

	/// <summary>
	/// The font size is made non-negative and written back, so the later font lookups and
	/// measurements see a positive size. Type3 fonts go to ApplyTextState. Unresolved fonts,
	/// justified runs and other Type3 cases go to DrawWithGdi.
	/// </summary>
	internal void Draw(Graphics graphics, GraphicsRenderer renderer, bool renderFlag)
	{
		float num = Math.Abs(FontSize);
		FontSize = num;
		if (Font == null || !Font.IsResolved() || IsJustified || !Font.IsNotType3Font())
		{
			if (Font != null && Font.fontViewer != null && Font.fontViewer.Subtype == "Type3")
			{
				Font.ApplyTextState(renderer, this, graphics);
				return;
			}
			DrawWithGdi(graphics, renderer, renderFlag);
			return;
		}
		// Only a Type0 font whose first descendant is a non-embedded TTFFont clears this flag.
		// Every other font keeps the font's own drawing path.
		bool flag = true;
		if (Font.fontViewer != null && Font.fontViewer is Type0Font)
		{
			TTFFont tTFFont = (Font.fontViewer as Type0Font).GetDescendantFont(0) as TTFFont;
			if (tTFFont != null)
			{
				flag = tTFFont.isEmbedded;
			}
		}
		if (flag)
		{
			// The point is shifted up from the text position by the renderer's font size before
			// the font draws the run.
			PointF point = new PointF(renderer.GetTextPosition().X, renderer.GetTextPosition().Y - renderer.GetFontSize());
			Font.DrawText(renderer, this, graphics, point);
		}
		else
		{
			DrawWithGdi(graphics, renderer, renderFlag);
		}
	}

	private void DrawWithGdi(Graphics graphics, GraphicsRenderer renderer, bool renderFlag)
	{
		System.Drawing.Font font = null;
		// A ready font resolves a GDI font by size, and any other font is asked for one with
		// GetFont.
		if (Font.IsReady)
		{
			font = Font.ResolveFont(FontSize);
		}
		else
		{
			font = Font.GetFont(FontSize);
		}
		float num = renderer.GetFontSize();
		// For a descriptor whose Flags equal exactly 32, the vertical shift is scaled by the
		// bounding-box height in thousandths. Heights at or below 0.1, or 1000 and above, are
		// ignored. For example, size 12 with height 800 gives 9.6.
		if (Font.Descriptor != null && Font.Descriptor.Flags == 32)
		{
			RectangleF fontBBox = Font.Descriptor.FontBBox;
			if (fontBBox.Height > 0.1 && Font.Descriptor.FontBBox.Height < 1000f)
			{
				num = num * Font.Descriptor.FontBBox.Height / 1000f;
			}
		}
		PointF point = new PointF(renderer.GetTextPosition().X, renderer.GetTextPosition().Y - num);
		System.Drawing.Drawing2D.GraphicsState gstate = graphics.Save();
		float elements = graphics.Transform.Elements[0];
		float elements2 = graphics.Transform.Elements[1];
		float elements3 = graphics.Transform.Elements[2];
		float elements4 = graphics.Transform.Elements[3];
		// This matches a transform that is only a negative scale of magnitude below 1 on both
		// axes, with no shear, such as -0.5, 0, 0, -0.5. The text is then shifted by twice the
		// font size and flipped on both axes.
		if (elements < 0f && elements4 < 0f && Math.Abs(elements) < 1f && elements2 == 0f && elements3 == 0f && Math.Abs(elements4) < 1f)
		{
			graphics.TranslateTransform(0f, FontSize * 2f);
			graphics.ScaleTransform(-1f, -1f);
		}
		if (Text.Length <= 0)
		{
			return;
		}
		// When the run is not justified, or the font is ready, the initial choice is replaced by
		// the resolved, whitespace-normalized string. Otherwise a resolved font builds its
		// encoding from the two forms.
		string s = IsJustified ? Font.ResolveFontString(Font.NormalizeWhitespace(Text), string.Empty, true) : Text;
		if (!IsJustified || Font.IsReady)
		{
			s = Font.ResolveFontString(Font.NormalizeWhitespace(Text), string.Empty, false);
		}
		else if (Font.IsResolved())
		{
			Font.BuildEncoding(Font.NormalizeWhitespace(s), Font.NormalizeWhitespace(Text), renderer.FontCache);
		}
		if (WordSpacing != 0f || CharacterSpacing != 0f)
		{
			List<float> list = new List<float>();
			if (Font.IsResolved())
			{
				// Glyph widths are looked up later by a character's position in s, so this list
				// must line up with s.
				list = Font.GetGlyphWidths(renderer, this, Text, (int)FontSize);
			}
			int num2 = 0;
			StringFormat stringFormat = new StringFormat(StringFormat.GenericTypographic);
			stringFormat.Alignment = StringAlignment.Near;
			stringFormat.LineAlignment = StringAlignment.Near;
			stringFormat.FormatFlags = (StringFormatFlags.FitBlackBox | StringFormatFlags.NoWrap | StringFormatFlags.LineLimit | StringFormatFlags.NoClip);
			StringFormat stringFormat2 = new StringFormat(StringFormat.GenericTypographic);
			stringFormat2.FormatFlags = StringFormatFlags.MeasureTrailingSpaces;
			string[] array = StripControlCharacters(s).Split(' ');
			if (WordSpacing != 0f && FontHandle.IsResolved() && Font.NormalizeWhitespace(Text).IndexOf("") >= 0)
			{
				string[] array2 = Font.NormalizeWhitespace(Text).Split(' ');
				string[] array3 = new string[array2.Length];
				for (int i = 0; i < array2.Length; i++)
				{
					array3[i] = StripControlCharacters(Font.ResolveFontString(array2[i], string.Empty, true));
				}
				array = array3;
			}
			// The default word gap is the measured width of a bar character. When widths are
			// available and s contains a space, the width at the first space replaces it.
			SizeF size = MeasureGlyphs(graphics, renderer, font, "|", (int)FontSize, stringFormat2);
			float num4 = size.Width;
			int num5 = s.IndexOf(' ');
			if (num5 >= 0 && list.Count > 0)
			{
				num4 = list[num5];
			}
			SizeF sizeF = SizeF.Empty;
			// Tracks the character position across all words. It is bumped once more after each
			// word to step over the space that Split removed.
			int num6 = 0;
			foreach (string text in array)
			{
				if (CharacterSpacing != 0f || Font.NeedsRefresh)
				{
					int num3 = 0;
					string text2 = Font.NormalizeWhitespace(text);
					for (int j = 0; j < text.Length; j++)
					{
						char c = text[j];
						// The GDI glyph is compressed so it fits the font's own advance, with the
						// ratio capped at 1. For example, an advance of 6 against a GDI width of 8
						// gives 0.75. X is divided by the ratio because the scale also applies to
						// the coordinate.
						if (Font.NeedsRefresh)
						{
							System.Drawing.Drawing2D.GraphicsState gstate2 = graphics.Save();
							float width = graphics.MeasureString(text2[num3].ToString(), font, PointF.Empty, stringFormat).Width;
							sizeF = MeasureGlyphs(graphics, renderer, font, text2[num3].ToString(), (int)FontSize, stringFormat);
							if (Font.IsReady)
							{
								sizeF.Width = MeasureWidth(font, text2[num3].ToString());
							}
							float num7 = 0f;
							if (width != 0f)
							{
								if (sizeF.Width > width)
								{
									num7 = 1f;
								}
								else
								{
									num7 = sizeF.Width / width;
								}
							}
							if (num7 == 0f)
							{
								num7 = 1f;
							}
							graphics.ScaleTransform(num7, 1f);
							graphics.DrawString(c.ToString(), font, new Pen(Color).Brush, (point.X + XPosition) / num7, point.Y, stringFormat);
							graphics.Restore(gstate2);
						}
						else if (Font.IsResolved())
						{
							// The width is taken from the first occurrence of the character in s,
							// so repeated characters share one width. Zero-width glyphs are
							// measured but not drawn.
							int num8 = s.IndexOf(c);
							if (num8 >= 0)
							{
								sizeF = new SizeF(list[num8], 0f);
								if (sizeF.Width > 0f)
								{
									graphics.DrawString(c.ToString(), font, new Pen(Color).Brush, point.X + XPosition, point.Y, stringFormat);
								}
							}
						}
						else
						{
							// When Text and s differ in length, only s is measured. Otherwise Text
							// is measured first and s is used only if that width is 0.
							if (Text.Length != s.Length)
							{
								sizeF = MeasureGlyphs(graphics, renderer, font, s[num6].ToString(), (int)FontSize, stringFormat);
							}
							else
							{
								sizeF = MeasureGlyphs(graphics, renderer, font, Text[num6].ToString(), (int)FontSize, stringFormat);
								if (sizeF.Width == 0f)
								{
									sizeF = MeasureGlyphs(graphics, renderer, font, s[num6].ToString(), (int)FontSize, stringFormat);
								}
							}
							graphics.DrawString(c.ToString(), font, new Pen(Color).Brush, point.X + XPosition, point.Y, stringFormat);
						}
						XPosition = XPosition + (sizeF.Width + CharacterSpacing);
						num3++;
						num6++;
					}
				}
				else
				{
					int length = text.Length;
					if (Font.IsResolved())
					{
						float num9 = 0f;
						string text3 = string.Empty;
						// Zero-width characters are left out both from the summed width and from
						// the drawn string.
						foreach (char c2 in text)
						{
							int num10 = s.IndexOf(c2);
							if (list[num10] > 0f)
							{
								num9 += list[num10];
								text3 += c2;
							}
						}
						sizeF = new SizeF(num9, 0f);
						graphics.DrawString(text3, font, new Pen(Color).Brush, point.X + XPosition, point.Y, stringFormat);
					}
					else
					{
						if (Text.Length != s.Length)
						{
							sizeF = MeasureGlyphs(graphics, renderer, font, s.Substring(num6, length), (int)FontSize, stringFormat);
						}
						else
						{
							sizeF = MeasureGlyphs(graphics, renderer, font, Text.Substring(num6, length), (int)FontSize, stringFormat);
						}
						graphics.DrawString(text, font, new Pen(Color).Brush, point.X + XPosition, point.Y, stringFormat);
					}
					XPosition = XPosition + (sizeF.Width + CharacterSpacing);
					num6 += length;
				}
				num6++;
				num2++;
				// Word spacing, the word gap and character spacing are added only between words.
				// Three words therefore get two gaps.
				if (num2 != array.Length)
				{
					XPosition = XPosition + (WordSpacing + num4 + CharacterSpacing);
				}
			}
			graphics.Restore(gstate);
			return;
		}
		StringFormat format = new StringFormat(StringFormat.GenericTypographic)
		{
			Alignment = StringAlignment.Near,
			LineAlignment = StringAlignment.Near,
			FormatFlags = (StringFormatFlags.FitBlackBox | StringFormatFlags.NoWrap | StringFormatFlags.LineLimit | StringFormatFlags.NoClip)
		};
		// Trailing spaces are measured only when s starts or ends with the marker.
		if (s.StartsWith("") || s.EndsWith(""))
		{
			format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
		}
		SizeF sizeF2;
		if (Text.Length == s.Length || IsJustified)
		{
			sizeF2 = MeasureGlyphs(graphics, renderer, font, Text, (int)FontSize, format);
		}
		else
		{
			sizeF2 = MeasureGlyphs(graphics, renderer, font, s, (int)FontSize, format);
		}
		// Width scaled by ScalePercent; for example, a measured width of 50 at 100 percent stays
		// 50.
		float num11 = sizeF2.Width / 100f * ScalePercent;
		// A justified, resolved but not ready font draws only the characters listed in
		// UsedCharacters. They go into a rectangle 2 units larger than the scaled size in each
		// direction.
		if (IsJustified && Font.IsResolved() && !Font.IsReady)
		{
			string text4 = string.Empty;
			for (int k = 0; k < s.Length; k++)
			{
				if (Font.UsedCharacters.Contains(s[k]))
				{
					text4 += s[k];
				}
			}
			graphics.DrawString(text4, font, new Pen(Color).Brush, new RectangleF(point, new SizeF(num11 + 2f, sizeF2.Height + 2f)), format);
		}
		else if (Font.NeedsRefresh)
		{
			System.Drawing.Drawing2D.GraphicsState gstate3 = graphics.Save();
			float num12 = graphics.MeasureString(s, font, PointF.Empty, new StringFormat()).Width;
			if (Font.IsReady)
			{
				num12 = MeasureWidth(font, s);
			}
			SizeF sizeF3;
			if (Text.Length == s.Length || IsJustified)
			{
				sizeF3 = MeasureGlyphs(graphics, renderer, font, Text, (int)FontSize, format);
			}
			else
			{
				sizeF3 = MeasureGlyphs(graphics, renderer, font, s, (int)FontSize, format);
			}
			// Unlike the per-character path, this stretch ratio is not capped at 1, so the whole
			// string can be widened as well as narrowed.
			float num13 = sizeF3.Width / num12;
			graphics.ScaleTransform(num13, 1f);
			graphics.DrawString(s, font, new Pen(Color).Brush, (point.X + XPosition) / num13, point.Y, new StringFormat());
			graphics.Restore(gstate3);
		}
		else
		{
			float num14 = MeasureWidth(font, s);
			// A zero GDI width for non-empty text is treated as unmapped characters, and the text
			// is remapped through MapWinAnsi before drawing.
			if (num14 == 0f && s != "")
			{
				s = MapWinAnsi(s);
			}
			graphics.DrawString(s, font, new Pen(Color).Brush, point, format);
			// The advance uses the larger of the scaled width and the measured GDI width.
			if (num14 > num11)
			{
				num11 = num14;
			}
		}
		XPosition = XPosition + num11;
		graphics.Restore(gstate);
	}

	/// <summary>
	/// Measures in points on a throwaway 1x1 bitmap. A string with spaces is measured as its
	/// non-space characters plus the width of one space times the number of spaces. For example, "a
	/// b c" becomes "abc" plus two spaces. The lone space needs MeasureTrailingSpaces to get any
	/// width.
	/// </summary>
	internal float MeasureWidth(System.Drawing.Font font, string text)
	{
		float num = 0f;
		using Bitmap bitmap = new Bitmap(1, 1);
		using Graphics graphics = Graphics.FromImage(bitmap);
		graphics.PageUnit = GraphicsUnit.Point;
		StringFormat stringFormat = new StringFormat(StringFormat.GenericTypographic);
		stringFormat.Alignment = StringAlignment.Near;
		stringFormat.LineAlignment = StringAlignment.Near;
		stringFormat.FormatFlags = (StringFormatFlags.FitBlackBox | StringFormatFlags.NoWrap | StringFormatFlags.LineLimit | StringFormatFlags.NoClip);
		if (text.IndexOf(' ') >= 0)
		{
			string[] array = text.Split(' ');
			string text2 = string.Join("", array);
			num += graphics.MeasureString(text2, font, new PointF(0f, 0f), stringFormat).Width;
			stringFormat.FormatFlags = StringFormatFlags.MeasureTrailingSpaces;
			num += graphics.MeasureString(' '.ToString(), font, new PointF(0f, 0f), stringFormat).Width * (array.Length - 1);
		}
		else
		{
			num += graphics.MeasureString(text, font, new PointF(0f, 0f), stringFormat).Width;
		}
		return num;
	}

	/// <summary>
	/// Shifts the drawing vertically according to the font subtype. Type1 needs the fourth element
	/// of ᜋ to have a magnitude of at least 0.0005. A Type0 font with a CIDFontType2 descendant
	/// that has TrueType data shifts by -(Ascent+Descent)/1000, so ascent 900 and descent -200 give
	/// -0.7.
	/// </summary>
	private void ApplyBaselineOffset(Graphics graphics, GraphicsRenderer renderer)
	{
		if (Font.fontViewer != null && Font.fontViewer.Subtype == "Type1")
		{
			Type1CFont type1CFont = Font.fontViewer as Type1CFont;
			if (type1CFont != null && Math.Abs(type1CFont.ᜋ.Elements[3] * 1000f) >= 0.5f && type1CFont.ᜋ.Elements[3] != 0f)
			{
				RectangleF fontBBox = type1CFont.Descriptor.FontBBox;
				if (fontBBox.Height != 0f)
				{
					graphics.TranslateTransform(0f, renderer.GetFontSize() * (type1CFont.Descriptor.FontBBox.Bottom / type1CFont.Descriptor.FontBBox.Height / type1CFont.ᜋ.Elements[3] / 1000f) * 1f);
				}
			}
		}
		if (Font.fontViewer != null && Font.fontViewer.Subtype == "Type0")
		{
			Type0Font type0Font = Font.fontViewer as Type0Font;
			if (type0Font != null && type0Font.descendantFonts[0] is CIDFontType2)
			{
				if ((type0Font.descendantFonts[0] as CIDFontType2).trueTypeFont != null)
				{
					graphics.TranslateTransform(0f, (0f - (type0Font.descendantFonts[0].Descriptor.Ascent + type0Font.descendantFonts[0].Descriptor.Descent)) / 1000f);
				}
				else
				{
					Type1CFont type1Font = (type0Font.descendantFonts[0] as CIDFontType2).type1Font;
					if (type1Font != null && Math.Abs(type1Font.ᜋ.Elements[3] * 1000f) >= 1f && type1Font.ᜋ.Elements[3] != 0f)
					{
						RectangleF fontBBox2 = type1Font.Descriptor.FontBBox;
						if (fontBBox2.Height != 0f)
						{
							graphics.TranslateTransform(0f, renderer.GetFontSize() * (type1Font.Descriptor.FontBBox.Bottom * type1Font.ᜋ.Elements[3]));
						}
					}
				}
			}
		}
		if (Font.fontViewer != null && Font.fontViewer.Subtype == "CIDFontType2")
		{
			TTFFont tTFFont = Font.fontViewer as TTFFont;
			graphics.TranslateTransform(0f, (0f - (tTFFont.Descriptor.Ascent + tTFFont.Descriptor.Descent)) / 1000f);
		}
	}

	/// <summary>
	/// Uses the same embedded check as Draw. A positive advance from the font gives a size whose
	/// height is the requested size. Otherwise the size comes from Graphics.MeasureString with the
	/// given format.
	/// </summary>
	private SizeF MeasureGlyphs(Graphics graphics, GraphicsRenderer renderer, System.Drawing.Font font, string text, float size, StringFormat format)
	{
		bool flag = true;
		if (Font.fontViewer != null && Font.fontViewer is Type0Font)
		{
			TTFFont tTFFont = (Font.fontViewer as Type0Font).GetDescendantFont(0) as TTFFont;
			if (tTFFont != null)
			{
				flag = tTFFont.isEmbedded;
			}
		}
		if (flag)
		{
			float num = Font.MeasureCharAdvances(renderer, this, text, (int)size);
			if (num > 0f)
			{
				return new SizeF(num, size);
			}
		}
		return graphics.MeasureString(text, font, PointF.Empty, format);
	}

	/// <summary>
	/// Each character code is looked up in the winAnsiEncoding table, and the result indexes
	/// FontSupport.ᜀ. If either step is out of range, the original character is kept.
	/// </summary>
	private string MapWinAnsi(string text)
	{
		string text2 = string.Empty;
		foreach (char c in text)
		{
			int num = c;
			if (num >= FontSupport.winAnsiEncoding.Length)
			{
				text2 += c;
				continue;
			}
			int num2 = FontSupport.winAnsiEncoding[num];
			if (num2 >= FontSupport.ᜀ.Length)
			{
				text2 += c;
			}
			else
			{
				text2 += FontSupport.ᜀ[num2];
			}
		}
		return text2;
	}

	/// <summary>
	/// Works like MapWinAnsi, but also keeps the original character when the mapped entry is longer
	/// than one character. Output length therefore always equals input length.
	/// </summary>
	private string MapWinAnsiSingleChars(string text)
	{
		string text2 = string.Empty;
		foreach (char c in text)
		{
			int num = c;
			if (num >= FontSupport.winAnsiEncoding.Length)
			{
				text2 += c;
				continue;
			}
			int num2 = FontSupport.winAnsiEncoding[num];
			if (num2 >= FontSupport.ᜀ.Length)
			{
				text2 += c;
			}
			else if (FontSupport.ᜀ[num2].Length > 1)
			{
				text2 += c;
			}
			else
			{
				text2 += FontSupport.ᜀ[num2];
			}
		}
		return text2;
	}

	/// <summary>
	/// A marker at the very end is removed and the scan stops there. A marker followed by one of
	/// four listed characters is removed. The next search starts one past the old position, so the
	/// character after a removed marker is skipped. NUL characters are then removed throughout.
	/// </summary>
	private string StripControlCharacters(string text)
	{
		int num = -1;
		do
		{
			num = text.IndexOf("", num + 1);
			if (num >= 0)
			{
				if (text.Length <= num + 1)
				{
					text = text.Remove(num, 1);
					num = -1;
				}
				else
				{
					string text2 = text[num + 1].ToString();
					if (text2 == "" || text2 == "" || text2 == "" || text2 == "")
					{
						text = text.Remove(num, 1);
					}
				}
			}
		}
		while (num >= 0);
		if (text.Contains(""))
		{
			text = text.Replace("", "");
		}
		if (text.Contains('\0'.ToString()))
		{
			text = text.Replace('\0'.ToString(), string.Empty);
		}
		return text;
	}

	internal Color Color
	{
		get
		{
			return ColorValue;
		}
		set
		{
			ColorValue = value;
		}
	}

	/// <summary>
	/// The style is taken from the raw name before normalization, so style words removed by
	/// NormalizeName still set Style.
	/// </summary>
	internal string FontName
	{
		get
		{
			return FamilyName;
		}
		set
		{
			ApplyStyleName(value);
			FamilyName = NormalizeName(value);
		}
	}

	/// <summary>
	/// Negative values are stored as given; Draw makes the size non-negative before drawing.
	/// </summary>
	internal float FontSize
	{
		get
		{
			return PointSize;
		}
		set
		{
			PointSize = value;
		}
	}

	internal string Text
	{
		get
		{
			return Content;
		}
		set
		{
			Content = value;
		}
	}

	internal float ScalePercent
	{
		get
		{
			return ScaleValue;
		}
		set
		{
			ScaleValue = value;
		}
	}

	internal float WordSpacing
	{
		get
		{
			return WordSpace;
		}
		set
		{
			WordSpace = value;
		}
	}

	internal sprἊ Font
	{
		get
		{
			return FontHandle;
		}
		set
		{
			FontHandle = value;
		}
	}

	internal float XPosition
	{
		get
		{
			return XOffset;
		}
		set
		{
			XOffset = value;
		}
	}

	internal float CharacterSpacing
	{
		get
		{
			return CharSpace;
		}
		set
		{
			CharSpace = value;
		}
	}

	internal bool IsJustified
	{
		get
		{
			return JustifyFlag;
		}
		set
		{
			JustifyFlag = value;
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

	internal bool IsHidden
	{
		get
		{
			return hiddenFlag;
		}
		set
		{
			hiddenFlag = value;
		}
	}
}
