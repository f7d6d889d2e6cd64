/*
 * Turns a font name, size, style and character format into a font. CreateStyledFont compares the
 * lowercased name with fixed strings. Exact matches are built under a fixed family. Names
 * containing a marker get Bold or Italic added, and the family is cut to the text before that
 * marker. Any other name is built as given and then passed to SubstituteFont. ResolveFontForScript
 * picks the name for a script category, adjusts size and underline, and resolves the run. The
 * GetTextRangeFont overloads all end in ResolveRunFont.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

internal partial class FontResolver : DocumentPaginator, IDisposable
{
	private Font CreateStyledFont(string fontName, float size, FontStyle style, CharacterFormat format)
	{
		// Matching uses this lowercase copy, but the family is cut from fontName at the index
		// found here, so the original casing survives.
		string lowerName = fontName.ToLower();
		if (lowerName == BookmarkStart.b("", 19))
		{
			return BuildFont(BookmarkStart.b("", 19), size, style, format);
		}
		if (lowerName == BookmarkStart.b("", 19))
		{
			return BuildFont(BookmarkStart.b("", 19), size, style, format);
		}
		if (lowerName.Contains(BookmarkStart.b("", 19)))
		{
			style |= FontStyle.Bold;
			// For example, if the marker starts at index 6, the first six characters are kept and
			// trimmed.
			string boldFamily = fontName.Substring(0, lowerName.IndexOf(BookmarkStart.b("", 19))).Trim();
			// The Length guards keep an empty family (marker at index 0) from being indexed. At
			// most one punctuation character is dropped from each end, so "Arial," becomes
			// "Arial".
			if (boldFamily.Length > 0 && char.IsPunctuation(boldFamily[boldFamily.Length - 1]))
			{
				boldFamily = boldFamily.Substring(0, boldFamily.Length - 1);
			}
			if (boldFamily.Length > 0 && char.IsPunctuation(boldFamily[0]))
			{
				boldFamily = boldFamily.Substring(1, boldFamily.Length - 1);
			}
			return CreateFontFromFamily(boldFamily, fontName, size, style);
		}
		// A name that also holds the bold marker never reaches this branch, so it gets Bold only.
		if (lowerName.Contains(BookmarkStart.b("", 19)))
		{
			style |= FontStyle.Italic;
			string italicFamily = fontName.Substring(0, lowerName.IndexOf(BookmarkStart.b("", 19))).Trim();
			if (italicFamily.Length > 0 && char.IsPunctuation(italicFamily[italicFamily.Length - 1]))
			{
				italicFamily = italicFamily.Substring(0, italicFamily.Length - 1);
			}
			if (italicFamily.Length > 0 && char.IsPunctuation(italicFamily[0]))
			{
				italicFamily = italicFamily.Substring(1, italicFamily.Length - 1);
			}
			return CreateFontFromFamily(italicFamily, fontName, size, style);
		}
		// A name matching no rule is built as given, or under a fixed name when empty.
		// SubstituteFont may then replace the result through the ref argument.
		Font font = null;
		if (!string.IsNullOrEmpty(fontName))
		{
			font = BuildFont(fontName, size, style, format);
		}
		else
		{
			font = BuildFont(BookmarkStart.b("", 19), size, style, format);
		}
		SubstituteFont(format, fontName, ref font);
		return font;
	}

	internal ResolvedFont ResolveDefaultFont(CharacterFormat format)
	{
		return ResolveFontForScript(format, WelriTec.CharacterCategory.Ascii);
	}

	internal ResolvedFont ResolveFontForScript(CharacterFormat format, WelriTec.CharacterCategory script)
	{
		CharacterFormatAdapter adapter = ((IContentProvider)format).Format as CharacterFormatAdapter;
		RectangleF bounds = default(RectangleF);
		// This first font only supplies the base style and the input to the script shift. The
		// returned font comes from ResolveFontRun below.
		ResolvedFont font = CreateFont(adapter.GetFontName(), adapter.GetFontSize(), adapter.GetFontStyle());
		FontStyle fontStyle = font.GetStyle();
		FontTypeHint fontTypeHint = adapter.GetFontTypeHint();
		// The type-hint name stays for Ascii. Other replaces it only when IdctHint is false.
		string fontName = GetFontNameFromInfo(adapter, fontTypeHint);
		switch (script)
		{
		case WelriTec.CharacterCategory.FarEast:
			fontName = adapter.GetFontNameFarEast();
			break;
		case WelriTec.CharacterCategory.ComplexScript:
			fontName = adapter.GetFontNameBidi();
			break;
		case WelriTec.CharacterCategory.Other:
			if (!format.IdctHint)
			{
				fontName = adapter.GetFontNameNonFarEast();
			}
			break;
		}
		// The returned size accounts for subscript or superscript. The local bounds are not used
		// afterwards.
		float size = ApplyScriptShiftToRun(adapter.GetSubSuperScript(), font, ref bounds);
		if (format.CharStyleName != null && format.CharStyleName.ToLower().Equals(BookmarkStart.b("", 8)) && format.UnderlineStyle == UnderlineStyle.Single && (SelectedRange == null || !IsWithinHyperlink(SelectedRange)) && !format.HasKey(140))
		{
			fontStyle |= FontStyle.Underline;
		}
		// When list styling applies to a numbered paragraph, the list level's underline setting
		// overrides the run's in both directions.
		if (UseListStyle && CurrentParagraph != null && CurrentParagraph.ListFormat.ListType == ListType.Numbered && CurrentParagraph.ListFormat.CurrentListLevel != null)
		{
			if (!CurrentParagraph.ListFormat.CurrentListLevel.CharacterFormat.Font.Underline)
			{
				if ((fontStyle & FontStyle.Underline) != 0)
				{
					fontStyle &= ~FontStyle.Underline;
				}
			}
			else if ((fontStyle & FontStyle.Underline) == 0)
			{
				fontStyle |= FontStyle.Underline;
			}
		}
		// Bidi text switches to the bidi name when one is set, even after the script switch above.
		if (format.Bidi && !string.IsNullOrEmpty(adapter.GetFontNameBidi()) && adapter.GetFontName() != format.FontNameBidi)
		{
			fontName = adapter.GetFontNameBidi();
		}
		font = ResolveFontRun(fontName, size, fontStyle, format);
		// Only FarEast runs whose font lacks a non-Latin face get a second lookup. A null result
		// keeps the first font.
		if (script != WelriTec.CharacterCategory.FarEast || HasNonLatinFont(font))
		{
			return font;
		}
		ResolvedFont resolved = ResolveCharacterFormatFont(format, font);
		if (resolved != null)
		{
			font = resolved;
		}
		return font;
	}

	internal ResolvedFont GetTextRangeFont(TextRange range)
	{
		if (range == null)
		{
			throw new NullReferenceException(BookmarkStart.b("", 11));
		}
		RectangleF bounds = default(RectangleF);
		return GetTextRangeFont(range, ref bounds);
	}

	internal ResolvedFont GetTextRangeFont(TextRange range, ref RectangleF bounds)
	{
		if (range == null)
		{
			throw new NullReferenceException(BookmarkStart.b("", 16));
		}
		return GetTextRangeFont(range, range.CharacterFormat, ref bounds);
	}

	/// <summary>
	/// Every overload ends here, passing false as the last argument.
	/// </summary>
	internal ResolvedFont GetTextRangeFont(TextRange range, CharacterFormat format, ref RectangleF bounds)
	{
		return ResolveRunFont(range, format, ref bounds, false);
	}
}
