/*
 * Measures text runs and reads font metrics for layout through GDI+. MeasureText picks a character
 * format, resolves a font and a typographic StringFormat, and measures the string. It then adjusts
 * the width in a fixed order: bidi, horizontal scale, character spacing, empty runs, auto-spacing
 * between East Asian and Latin or digit runs, and balancing of single-byte spaces. Font metrics
 * come from a 1x1 bitmap set to the canvas resolution and page unit, so the numbers match what the
 * canvas would report.
 */
using System;
using System.Drawing;
using System.Text;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

internal partial class DocumentPainter : DocumentLayouter, System.IDisposable 
{
	/// <summary>
	/// A_1 is the string that is measured and may differ from A_0.Text. A_0 supplies the
	/// formatting, the owner paragraph and the next sibling run.
	/// </summary>
	internal SizeF MeasureText(TextRange A_0, string A_1)
	{
		Paragraph ownerParagraph = A_0.OwnerParagraph;
		CharacterFormat characterFormat = A_0.CharacterFormat;
		string text = A_0.Text.Trim();
		// A run of only whitespace that makes up the whole paragraph text, such as a paragraph
		// holding just "  ", is measured with the paragraph's break character format.
		if (text == string.Empty && ownerParagraph != null && ownerParagraph.Text == A_0.Text)
		{
			characterFormat = ownerParagraph.BreakCharacterFormat;
		}
		RectangleF layoutRectangle = this.DefaultBounds;
		Font font = this.ResolveFont(A_0, characterFormat, ref layoutRectangle);
		StringFormat stringFormat = this.CreateStringFormat(characterFormat);
		// Hyperlink field runs build their StringFormat from the paragraph style's character
		// format. That only changes whether the right-to-left flag is set.
		if (this.IsPartOfHyperlinkField(A_0) && A_0.OwnerParagraph.ParaStyle != null)
		{
			stringFormat = this.CreateStringFormat(A_0.OwnerParagraph.ParaStyle.CharacterFormat);
		}
		SizeF result = default(SizeF);
		// AllCaps measures the uppercased string, and small caps goes through styled measurement.
		// A null A_1 skips both branches and falls to the plain measurement.
		if (A_1 != null && characterFormat.AllCaps)
		{
			result = this.MeasureText(A_1.ToUpper(), font, stringFormat);
		}
		else if (A_1 != null && characterFormat.IsSmallCaps)
		{
			result = this.MeasureStyledText(A_1, font, stringFormat, characterFormat.IsSmallCaps);
		}
		else
		{
			result = this.MeasureText(A_1, font, stringFormat);
		}
		if (characterFormat.Bidi)
		{
			result = new SizeF(Math.Abs(result.Width), result.Height);
		}
		// A scale of 1 or less than or equal to 0 is ignored. For example, a width of 40 with a
		// scale of 1.5 becomes 60.
		if (characterFormat.TextScaleEx != 1f && characterFormat.TextScaleEx > 0f)
		{
			result = new SizeF(result.Width * characterFormat.TextScaleEx, result.Height);
		}
		if (!string.IsNullOrEmpty(A_1) && A_0.CharacterFormat.CharacterSpacing != 0f)
		{
			result = this.ApplyCharacterSpacing(result, A_1.Length, A_0.CharacterFormat.CharacterSpacing);
		}
		// An empty string measures as nothing. Outside table cells, a fixed string is measured for
		// its height and its width is zeroed, so the run still takes a line's height.
		if (result.IsEmpty && A_1 == string.Empty)
		{
			if ((A_0.OwnerParagraph != null && !A_0.OwnerParagraph.IsInCell) || (A_0.OwnerEmptyParagraph != null && !A_0.OwnerEmptyParagraph.IsInCell))
			{
				result = this.MeasureText(Utils.GetString("", 10), font, stringFormat);
				result.Width = 0f;
			}
		}
		// Spacing is added only where this run's end and the next run's start cross between a
		// Latin letter or digit and a Far East letter. DE covers letters, DN covers digits, and
		// both together cover either. The font comes from the side that is not Far East at the
		// boundary, and half of its leadingText width is added.
		if (ownerParagraph != null && (ownerParagraph.Format.AutoSpaceDE || ownerParagraph.Format.AutoSpaceDN))
		{
			TextRange nextRange = A_0.NextWidgetSibling as TextRange;
			if (nextRange != null && (((A_0.IsDigitOfEndPos || A_0.IsLetterOfEndPos) && nextRange.IsFarEastLetterOfStartPosition) || (A_0.IsFarEastLetterOfEndPosition && (nextRange.IsDigitOfStartPos || nextRange.IsLetterOfStartPos))))
			{
				bool autoSpaceDE = ownerParagraph.Format.AutoSpaceDE;
				bool autoSpaceDN = ownerParagraph.Format.AutoSpaceDN;
				if ((autoSpaceDE && autoSpaceDN) || (autoSpaceDE && (A_0.IsLetterOfEndPos || nextRange.IsLetterOfStartPos)) || (autoSpaceDN && (A_0.IsDigitOfEndPos || nextRange.IsDigitOfStartPos)))
				{
					TextRange fontSource = nextRange.IsFarEastLetterOfStartPosition ? A_0 : nextRange;
					using (Font spaceFont = this.GetRunFont(fontSource))
					{
						SizeF spaceSize = this.MeasureText(this.leadingText, spaceFont, stringFormat);
						result.Width += spaceSize.Width / 2f;
					}
				}
			}
		}
		if (A_0.IsBalanceWidthCharOfSingleByteAndDoubleByte && !string.IsNullOrEmpty(A_1))
		{
			// Passing false leaves A_1 unchanged; only the count is used. For example, a
			// leadingText width of 4 with two counted spaces adds 4 × 0.95 × 2 = 7.6.
			int count = this.CountAdjustedCharacters(A_0, ref A_1, false);
			if (count > 0)
			{
				SizeF spaceSize = this.MeasureText(this.leadingText, font, stringFormat);
				result.Width += spaceSize.Width * 0.95f * count;
			}
		}
		if (stringFormat != null)
		{
			stringFormat.Dispose();
		}
		if (font != null)
		{
			font.Dispose();
		}
		return result;
	}

	private int CountAdjustedCharacters(TextRange A_0, ref string A_1, bool A_2)
	{
		if (!A_0.IsBalanceWidthCharOfSingleByteAndDoubleByte || string.IsNullOrEmpty(A_1))
		{
			return 0;
		}
		if (A_0.CharacterFormat.IdctHintValue == IdctHint.EastAsia && A_0.CharacterFormat.FontNameAscii == A_0.CharacterFormat.FontNameFarEast)
		{
			return 0;
		}
		if (A_0.OwnerParagraph == null || this.HasUniformWidth(A_0))
		{
			return 0;
		}
		int num = 0;
		StringBuilder stringBuilder = new StringBuilder();
		int i = 0;
		int length = A_1.Length;
		while (i < length)
		{
			char previous = (i > 0) ? A_1[i - 1] : '\0';
			char c = A_1[i];
			char next = (i + 1 < length) ? A_1[i + 1] : '\0';
			stringBuilder.Append(c);
			if (this.IsSpaceChar(c) && !this.IsDoubleByteChar(c))
			{
				// In "a  b" both spaces neighbour a space, so the count is 2.
				bool flag = this.IsSpaceChar(previous) || this.IsSpaceChar(next);
				// For a one-character run, the neighbours are read from the paragraph text around
				// StartPos, and a double-byte neighbour also qualifies.
				if (!flag && length == 1)
				{
					string text = A_0.OwnerParagraph.Text;
					int startPos = A_0.StartPos;
					char before = (startPos > 0) ? text[startPos - 1] : '\0';
					char after = (startPos + 1 < text.Length) ? text[startPos + 1] : '\0';
					flag = this.IsSpaceChar(before) || this.IsSpaceChar(after) || this.IsDoubleByteChar(before) || this.IsDoubleByteChar(after);
				}
				if (flag)
				{
					num++;
					stringBuilder.Append('\u0016');
				}
			}
			i++;
		}
		if (A_2)
		{
			A_1 = stringBuilder.ToString();
		}
		return num;
	}

	/// <summary>
	/// Returns true when both sample strings and leadingText measure the same width, rounded to two
	/// decimals.
	/// </summary>
	private bool HasUniformWidth(TextRange A_0)
	{
		bool result;
		using (Font font = this.GetRunFont(A_0))
		{
			using (StringFormat stringFormat = this.CreateStringFormat(A_0.CharacterFormat))
			{
				SizeF sizeF = this.MeasureText(Utils.GetString("", 17), font, stringFormat);
				SizeF sizeF2 = this.MeasureText(Utils.GetString("", 17), font, stringFormat);
				SizeF sizeF3 = this.MeasureText(this.leadingText, font, stringFormat);
				result = Math.Round((double)sizeF.Width, 2) == Math.Round((double)sizeF3.Width, 2) && Math.Round((double)sizeF2.Width, 2) == Math.Round((double)sizeF3.Width, 2);
			}
		}
		return result;
	}

	private bool IsDoubleByteChar(char A_0)
	{
		// A character counts as double-byte when Encoding.Default encodes it in exactly 2 bytes.
		return Encoding.Default.GetByteCount(A_0.ToString()) == 2;
	}

	private bool IsSpaceChar(char A_0)
	{
		// Matches both the regular space and the no-break space.
		return A_0 == ' ' || A_0 == '\u00a0';
	}

	private bool IsSpace(char A_0)
	{
		return A_0 == ' ';
	}

	internal float GetRunHeight(TextRange A_0)
	{
		float result;
		using (Font font = this.GetAsciiFont(A_0.CharacterFormat))
		{
			result = this.GetFontHeight(this.GetAsciiFont(A_0.CharacterFormat));
		}
		return result;
	}

	internal float GetSymbolWidth(Symbol A_0)
	{
		// The symbol's width is taken as its font height.
		return this.GetFontHeight(A_0.CharacterFormat.Font);
	}

	private float GetFontHeight(Font A_0)
	{
		return (float)this.CreateFontMetrics(A_0).Height;
	}

	private float GetFontEmHeight(Font A_0)
	{
		return (float)this.CreateFontMetrics(A_0).EmSize;
	}

	internal FontMetrics GetFontMetrics(TextRange A_0)
	{
		FontMetrics result;
		using (Font font = this.GetRunFont(A_0))
		{
			result = this.CreateFontMetrics(font);
		}
		return result;
	}

	internal FontMetrics GetSymbolFontMetrics(Symbol A_0)
	{
		return this.CreateFontMetrics(A_0.CharacterFormat.Font);
	}

	internal FontMetrics CreateFontMetrics(Font A_0)
	{
		FontMetrics result = default(FontMetrics);
		// A 1x1 bitmap gives a Graphics with the canvas DPI and page unit without drawing on the
		// canvas.
		using (Bitmap bitmap = new Bitmap(1, 1))
		{
			bitmap.SetResolution(this.canvas.DpiX, this.canvas.DpiY);
			using (Graphics graphics = Graphics.FromImage(bitmap))
			{
				graphics.PageUnit = this.canvas.PageUnit;
				using (FontMetricsProvider metricsProvider = new FontMetricsProvider(A_0, graphics))
				{
					result.Ascent = metricsProvider.GetAscent();
					result.Descent = metricsProvider.GetDescent();
					result.LineGap = metricsProvider.GetLineGap();
					// EmSize is the font's Size in the font's own unit, not a value converted by
					// the provider.
					result.EmSize = (double)A_0.Size;
				}
			}
		}
		return result;
	}

	internal float GetAscent(Font A_0)
	{
		return (float)this.CreateFontMetrics(A_0).Ascent;
	}

	internal float GetDescent(Font A_0)
	{
		return (float)this.CreateFontMetrics(A_0).Descent;
	}

	private StringFormat CreateStringFormat(CharacterFormat A_0)
	{
		// GenericTypographic drops the extra padding, and MeasureTrailingSpaces makes trailing
		// spaces count toward the measured width.
		StringFormat stringFormat = new StringFormat(StringFormat.GenericTypographic);
		stringFormat.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
		stringFormat.FormatFlags |= StringFormatFlags.NoClip;
		stringFormat.Trimming = StringTrimming.Word;
		if (A_0 != null && A_0.Bidi)
		{
			stringFormat.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
		}
		return stringFormat;
	}

	private StringFormat CreateDefaultStringFormat()
	{
		// Passing null means the right-to-left flag is never set.
		return this.CreateStringFormat(null);
	}

	private SolidBrush CreateBrush(Color A_0)
	{
		return new SolidBrush(A_0);
	}
}
