/*
 * Works out the GDI+ Font used to draw a text range. ResolveFont picks a font name and size from
 * the range's character format, its character style and its character category. It then adjusts
 * the style bits for hyperlink, underline and strikeout cases and hands the name, size and style
 * to ResolveFontByName. ResolveFontByName turns names containing certain substrings into bold or
 * italic requests; other names go through CreateSubstitutedFont and ApplySubstituteFont.
 * GetStringAlignment maps paragraph alignment to a StringAlignment.
 */
using System;
using System.Drawing;
using System.Globalization;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

#pragma warning disable 1591

internal partial class DocumentPainter : DocumentLayouter, IDisposable
{
	/// <summary>
	/// Later steps override earlier ones. The order is: the hint-based name, then the character
	/// style's name and size, then the range's own size and name, then the name implied by
	/// CharacterCategory. A final bidi check can replace the whole result.
	/// </summary>
	internal Font ResolveFont(TextRange textRange, CharacterFormat format, ref RectangleF bounds)
	{
		// With both arguments null there is no source for any font.
		if (format == null && textRange == null)
		{
			throw new NullReferenceException(Spire.CompoundFile.Doc.ClipboardData.b("", 8));
		}
		if (textRange == null)
		{
			return GetAsciiFont(format);
		}
		Paragraph paragraph = textRange.OwnerParagraph;
		if (paragraph == null && format.Font != null)
		{
			return GetAsciiFont(format);
		}
		Font font = format.Font;
		CharacterFormat charFormat = textRange.CharacterFormat;
		// Without a range-level format, the font of format is returned unchanged, with no size,
		// style or name adjustments.
		if (charFormat == null)
		{
			return font;
		}
		font = charFormat.Font;
		FontStyle style = font.Style;
		IdctHint hint = charFormat.IdctHintValue;
		string fontName = GetHintFontName(charFormat, hint);
		// ApplyScriptOffset gives the starting size and receives bounds by reference, so it may
		// change the caller's rectangle.
		float fontSize = ApplyScriptOffset(charFormat.SubSuperScript, font, ref bounds);
		string charStyleName = textRange.CharacterFormat.CharStyleName;

		if (charStyleName != Spire.CompoundFile.Doc.ClipboardData.b("", 8) || !IsPartOfHyperlinkField(textRange))
		{
			if (textRange.CharacterFormat.CharStyle != null)
			{
				CharacterFormat styleFormat = textRange.CharacterFormat.CharStyle.CharacterFormat;
				// Each name or size is taken from the character style only when HasValue reports
				// the key checked beside it. The style's own hint decides which name slot is tried
				// first.
				if (styleFormat.IdctHintValue == IdctHint.EastAsia && styleFormat.HasValue(69))
				{
					fontName = styleFormat.FontNameFarEast;
				}
				else if (styleFormat.IdctHintValue == IdctHint.ComplexScript && styleFormat.HasValue(61))
				{
					fontName = styleFormat.FontNameBidi;
				}
				else if (styleFormat.HasValue(2))
				{
					fontName = styleFormat.FontName;
				}
				if (styleFormat.HasValue(3))
				{
					fontSize = styleFormat.FontSize;
				}
			}
			// The range's own size beats the style's size. For a Field, the size is taken even
			// without an explicit setting.
			if (charFormat.HasValue(3))
			{
				fontSize = charFormat.FontSize;
			}
			if (textRange is Field)
			{
				fontSize = charFormat.FontSize;
			}
			if (hint == IdctHint.EastAsia)
			{
				if (charFormat.HasValue(69))
				{
					fontName = charFormat.FontNameFarEast;
				}
			}
			else if (charFormat.HasValue(2))
			{
				fontName = charFormat.FontName;
			}
		}

		// The category overrides every name chosen above. Other keeps the current name when
		// IdctHint is set, and unlisted categories keep it too.
		switch (textRange.CharacterCategory)
		{
		case CharacterCategory.Other:
			if (!charFormat.IdctHint)
			{
				fontName = charFormat.FontNameNonFarEast;
			}
			break;
		case CharacterCategory.FarEast:
			fontName = charFormat.FontNameFarEast;
			break;
		case CharacterCategory.ComplexScript:
			fontName = charFormat.FontNameBidi;
			break;
		case CharacterCategory.Ascii:
			fontName = charFormat.FontNameAscii;
			break;
		}

		// Inside a hyperlink field, the style bits come from the paragraph style's font when one
		// exists, replacing the range's bits.
		if (IsPartOfHyperlinkField(textRange))
		{
			style = (textRange.OwnerParagraph.ParaStyle != null)
				? textRange.OwnerParagraph.ParaStyle.CharacterFormat.Font.Style
				: charFormat.Font.Style;
		}

		bool hyperlinkStyled = charFormat.CharStyleName != null
			&& charFormat.CharStyleName == Spire.CompoundFile.Doc.ClipboardData.b("", 8)
			&& IsPartOfHyperlinkField(textRange);
		// The size is recomputed by MeasureBaselineOffset on a copy of bounds, so this step leaves
		// the caller's rectangle untouched.
		if (!hyperlinkStyled && format.SubSuperScript != SubSuperScript.None)
		{
			RectangleF rect = bounds;
			fontSize = MeasureBaselineOffset(textRange, format, ref rect);
		}

		if (charFormat.CharStyleName != null
			&& charFormat.CharStyleName.ToLower().Equals(Spire.CompoundFile.Doc.ClipboardData.b("", 8))
			&& !IsPartOfHyperlinkField(textRange)
			&& !format.HasKey(7))
		{
			style |= FontStyle.Underline;
		}

		if (format.UnderlineStyle != UnderlineStyle.None || format.Font.Strikeout)
		{
			// A blank range loses underline and strikeout when only blank text ranges follow it
			// before a non-TextRange sibling or the end. For example, " " then " " then the
			// paragraph end drops both lines, while " " followed by "a" keeps them. A tab-stop
			// layout always keeps them.
			if (textRange.Text.Trim(' ') == string.Empty && !(((LayoutItem)textRange).GetLayoutInfo() is TabStopLayout))
			{
				DocumentObject next = (object)textRange.NextSibling as DocumentObject;
				while (next is TextRange && ((TextRange)next).Text.Trim(' ') == string.Empty)
				{
					next = (object)next.NextSibling as DocumentObject;
				}
				if (!(next is TextRange))
				{
					style &= ~FontStyle.Strikeout;
					style &= ~FontStyle.Underline;
				}
			}
		}

		// Replacing zero with 0.5 avoids the Font constructor rejecting a zero size.
		if (fontSize == 0f)
		{
			fontSize = 0.5f;
		}
		font = ResolveFontByName(fontName, fontSize, style, format);
		// For bidi text with a distinct bidi name, the font is rebuilt from that name, the final
		// size and the range font's own style, discarding the style adjustments above.
		if (charFormat.Bidi && !string.IsNullOrEmpty(charFormat.FontNameBidi) && charFormat.FontName != charFormat.FontNameBidi)
		{
			return new Font(charFormat.FontNameBidi, fontSize, charFormat.Font.Style);
		}
		return font;
	}

	/// <summary>
	/// The branches are tested in order, so the first match wins.
	/// </summary>
	private Font ResolveFontByName(string fontName, float size, FontStyle style, CharacterFormat format)
	{
		if (fontName == Spire.CompoundFile.Doc.ClipboardData.b("", 5))
		{
			return CreateSubstitutedFont(Spire.CompoundFile.Doc.ClipboardData.b("", 5), size, style, format);
		}
		if (fontName == Spire.CompoundFile.Doc.ClipboardData.b("", 5))
		{
			return CreateSubstitutedFont(Spire.CompoundFile.Doc.ClipboardData.b("", 5), size, style, format);
		}
		// A substring match forces bold. The text before the match is trimmed and stripped of one
		// punctuation character at each end, then passed with the full name to CreateNamedFont.
		// This path skips ApplySubstituteFont.
		if (fontName != null && fontName.ToLower(CultureInfo.InvariantCulture).Contains(Spire.CompoundFile.Doc.ClipboardData.b("", 5)))
		{
			style |= FontStyle.Bold;
			string baseName = fontName.Substring(0, fontName.ToLower(CultureInfo.InvariantCulture).IndexOf(Spire.CompoundFile.Doc.ClipboardData.b("", 5))).Trim();
			if (baseName.Length > 0 && char.IsPunctuation(baseName[baseName.Length - 1]))
			{
				baseName = baseName.Substring(0, baseName.Length - 1);
			}
			if (baseName.Length > 0 && char.IsPunctuation(baseName[0]))
			{
				baseName = baseName.Substring(1, baseName.Length - 1);
			}
			return CreateNamedFont(baseName, fontName, size, style, format);
		}
		// Same handling as the bold branch, but forcing italic.
		if (fontName != null && fontName.ToLower(CultureInfo.InvariantCulture).Contains(Spire.CompoundFile.Doc.ClipboardData.b("", 5)))
		{
			style |= FontStyle.Italic;
			string baseName = fontName.Substring(0, fontName.ToLower(CultureInfo.InvariantCulture).IndexOf(Spire.CompoundFile.Doc.ClipboardData.b("", 5))).Trim();
			if (baseName.Length > 0 && char.IsPunctuation(baseName[baseName.Length - 1]))
			{
				baseName = baseName.Substring(0, baseName.Length - 1);
			}
			if (baseName.Length > 0 && char.IsPunctuation(baseName[0]))
			{
				baseName = baseName.Substring(1, baseName.Length - 1);
			}
			return CreateNamedFont(baseName, fontName, size, style, format);
		}
		Font font;
		// A null or empty name falls back to a fixed name, yet ApplySubstituteFont still receives
		// the original fontName.
		if (!string.IsNullOrEmpty(fontName))
		{
			font = CreateSubstitutedFont(fontName, size, style, format);
		}
		else
		{
			font = CreateSubstitutedFont(Spire.CompoundFile.Doc.ClipboardData.b("", 5), size, style, format);
		}
		ApplySubstituteFont(format, fontName, ref font);
		return font;
	}

	/// <summary>
	/// Returns FontName unless the hint selects the far-east or bidi name. A null format yields a
	/// fixed string instead of throwing.
	/// </summary>
	private string GetHintFontName(CharacterFormat format, IdctHint hint)
	{
		if (format == null)
		{
			return Spire.CompoundFile.Doc.ClipboardData.b("", 13);
		}
		string fontName = format.FontName;
		switch (hint)
		{
		case IdctHint.EastAsia:
			fontName = format.FontNameFarEast;
			break;
		case IdctHint.ComplexScript:
			fontName = format.FontNameBidi;
			break;
		}
		return fontName;
	}

	/// <summary>
	/// Right maps to Far and Center to Center; every other alignment stays Near.
	/// </summary>
	private StringAlignment GetStringAlignment(ParagraphFormat format)
	{
		StringAlignment alignment = StringAlignment.Near;
		if (format.HorizontalAlignment == HorizontalAlignment.Right)
		{
			alignment = StringAlignment.Far;
		}
		else if (format.HorizontalAlignment == HorizontalAlignment.Center)
		{
			alignment = StringAlignment.Center;
		}
		return alignment;
	}
}
