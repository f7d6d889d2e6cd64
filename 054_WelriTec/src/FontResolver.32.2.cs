/*
 * Picks the font for a run of text from its character format. CreateFontFromMarkup turns a font
 * name into a font: fixed names are matched, and a name holding a style marker gains Bold or
 * Italic and is cut to the text before that marker. ResolveFormatWithMode chooses a face name by
 * character category, works out the size, and adjusts underline from the character style and the
 * numbered-list level before it resolves the font. The MeasureRange methods each pass the range
 * and its format down to ResolveRangeFont.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using System.Drawing;
using System;
using WelriTec.Formatting;

internal partial class FontResolver : DocumentLayouter, IDisposable {
	private Font CreateFontFromMarkup(string A_0, float A_1, FontStyle A_2, CharacterFormat A_3) {
		// Matching uses this lowercase copy, but the family name is cut from A_0, so its case is
		// kept; A_0 must not be null here, because ToLower runs before the IsNullOrEmpty check
		// below.
		string lower = A_0.ToLower();
		if (lower == BookmarkStart.b("\u0003\u0009\ufff8", 9))
		{
			return CreateFont(BookmarkStart.b("\u00a4\u00aa\u00ad\u00ab\u00aa\u00ab", 9), A_1, A_2, A_3);
		}
		if (lower == BookmarkStart.b("\u0099\u009b\u009e\u009c\u009b\u009c", 9))
		{
			return CreateFont(BookmarkStart.b("\u0099\u009b\u009e\u009c\u009b\u009c", 9), A_1, A_2, A_3);
		}
		// The Bold marker is checked first, so a name holding both markers gets only Bold from
		// this method.
		if (lower.Contains(BookmarkStart.b("\u008a\u008c\u008f\u008d\u008c\u008d", 9)))
		{
			A_2 |= FontStyle.Bold;
			string a2 = A_0.Substring(0, lower.IndexOf(BookmarkStart.b("\u008a\u008c\u008f\u008d\u008c\u008d", 9))).Trim();
			if (a2.Length > 0)
			{
				// After Trim, at most one punctuation character is removed from each end, so
				// "(Arial)" becomes "Arial" but "((Arial" becomes "(Arial".
				if (a2.Length > 0 && char.IsPunctuation(a2[0]))
				{
					a2 = a2.Substring(1, a2.Length - 1);
				}
				if (a2.Length > 0 && char.IsPunctuation(a2[a2.Length - 1]))
				{
					a2 = a2.Substring(0, a2.Length - 1);
				}
			}
			return ResolveFont(a2, A_0, A_1, A_2);
		}
		if (lower.Contains(BookmarkStart.b("\u00d8\u00da\u00dd\u00db\u00da\u00db", 9)))
		{
			A_2 |= FontStyle.Italic;
			string a = A_0.Substring(0, lower.IndexOf(BookmarkStart.b("\u00d8\u00da\u00dd\u00db\u00da\u00db", 9))).Trim();
			if (a.Length > 0)
			{
				if (a.Length > 0 && char.IsPunctuation(a[0]))
				{
					a = a.Substring(1, a.Length - 1);
				}
				if (a.Length > 0 && char.IsPunctuation(a[a.Length - 1]))
				{
					a = a.Substring(0, a.Length - 1);
				}
			}
			return ResolveFont(a, A_0, A_1, A_2);
		}
		Font font = null;
		if (!string.IsNullOrEmpty(A_0))
		{
			font = CreateFont(A_0, A_1, A_2, A_3);
		}
		else
		{
			// An empty or null name falls back to a fixed default, and substitution is still
			// applied afterwards.
			font = CreateFont(BookmarkStart.b("", 9), A_1, A_2, A_3);
		}
		ApplyFontSubstitution(A_3, A_0, ref font);
		return font;
	}

	internal FontHandle ResolveFormat(CharacterFormat A_0)
	{
		return ResolveFormatWithMode(A_0, CharCategory.Default);
	}

	internal FontHandle ResolveFormatWithMode(CharacterFormat A_0, CharCategory A_1)
	{
		CharacterMetrics obj = ((FormatAdapter)A_0).emho() as CharacterMetrics;
		RectangleF A_ = default(RectangleF);
		FontHandle font = CreateFont(obj.nag(), obj.nal(), obj.naf());
		FontStyle a = font.Style;
		FontTypeHint A_2 = obj.nam();
		string text = GetFontNameFromProvider(obj, A_2);
		// The category overrides the provider's name; Unknown does so only when IdctHint is false.
		switch (A_1)
		{
		case CharCategory.FarEast:
			text = obj.nai();
			break;
		case CharCategory.ComplexScript:
			text = obj.naj();
			break;
		case CharCategory.Unknown:
			if (!A_0.IdctHint)
			{
				text = obj.nak();
			}
			break;
		}
		// The rectangle is only a scratch argument for emn and is thrown away.
		float num = emn(obj.nan(), font, ref A_);
		if (A_0.CharStyleName != null && A_0.CharStyleName.ToLower().Equals(BookmarkStart.b("\u0004\u0001\u000a\u0005\u0004", 10)) && A_0.UnderlineStyle == UnderlineStyle.Single && (CurrentRange == null || !emf(CurrentRange)) && !A_0.HasKey(140))
		{
			a |= FontStyle.Underline;
		}
		// While rendering a numbered list paragraph, underline follows the list level's font,
		// which overrides the character-style rule above.
		if (isRendering && CurrentParagraph != null && CurrentParagraph.ListFormat.ListType == ListType.Numbered && CurrentParagraph.ListFormat.CurrentListLevel != null)
		{
			if (CurrentParagraph.ListFormat.CurrentListLevel.CharacterFormat.Font.Underline)
			{
				if ((a & FontStyle.Underline) == 0)
				{
					a |= FontStyle.Underline;
				}
			}
			else if ((a & FontStyle.Underline) != 0)
			{
				a &= ~FontStyle.Underline;
			}
		}
		if (A_0.Bidi && !string.IsNullOrEmpty(obj.naj()) && obj.nag() != A_0.FontNameBidi)
		{
			text = obj.naj();
		}
		font = ResolveFontVariant(text, num, a, A_0);
		// A FarEast font that is not the default is replaced only when ResolveCharacterFont
		// returns something.
		if (A_1 == CharCategory.FarEast && !IsDefaultFont(font))
		{
			FontHandle resolved = ResolveCharacterFont(A_0, font);
			if (resolved != null)
			{
				font = resolved;
			}
		}
		return font;
	}

	internal FontHandle MeasureRange(TextRange A_0)
	{
		if (A_0 == null)
		{
			throw new NullReferenceException(BookmarkStart.b("gwr|z", 3));
		}
		RectangleF A_ = default(RectangleF);
		return MeasureRangeBounds(A_0, ref A_);
	}

	internal FontHandle MeasureRangeBounds(TextRange A_0, ref RectangleF A_1)
	{
		if (A_0 == null)
		{
			throw new NullReferenceException(BookmarkStart.b("\u0008\u0013tf{", 10));
		}
		return MeasureRangeWithFormat(A_0, A_0.CharacterFormat, ref A_1);
	}

	internal FontHandle MeasureRangeWithFormat(TextRange A_0, CharacterFormat A_1, ref RectangleF A_2)
	{
		// False is passed for the last argument of ResolveRangeFont on every measuring path.
		return ResolveRangeFont(A_0, A_1, ref A_2, false);
	}
}
