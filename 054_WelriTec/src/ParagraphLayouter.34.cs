/*
 * Resolves the fonts and character-format renderers used to draw text runs. ResolveFormat reads a
 * format's font info, picks a font name by character category and adjusts underline. It reads
 * shared layouter state for this: the current range, the current paragraph and the pending-flush
 * flag. The MeasureRange methods are a chain of wrappers that ends in ResolveRunFormat.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

internal partial class ParagraphLayouter : RendererBase, IDisposable
{
    /// <summary>
    /// When the lowercased name contains one of two marker substrings, the marker adds Bold or
    /// Italic and the text before it becomes the family name. Otherwise the name goes to
    /// ResolveFont and then through SubstituteFont.
    /// </summary>
    private Font CreateStyledFont(string name, float size, FontStyle style, CharacterFormat format)
    {
        string lower = name.ToLower();
        if (lower == "")
        {
            return ResolveFont("", size, style, format);
        }
        if (lower == "")
        {
            return ResolveFont("", size, style, format);
        }

        if (lower.Contains("#058#"))
        {
            style |= FontStyle.Bold;
            // Trace for "'Foo' #058#": the prefix "'Foo' " is trimmed to "'Foo'", then one quote
            // is removed from each end, giving "Foo".
            string str = name.Substring(0, lower.IndexOf("#058#")).Trim();
            // Only one punctuation character is stripped at each end, so "((Foo" keeps one
            // parenthesis.
            if (str.Length > 0 && char.IsPunctuation(str[str.Length - 1]))
            {
                str = str.Substring(0, str.Length - 1);
            }
            if (str.Length > 0 && char.IsPunctuation(str[0]))
            {
                str = str.Substring(1, str.Length - 1);
            }
            // The cleaned family and the untouched original name are both passed to the cached
            // lookup.
            return ResolveCachedFont2(str, name, size, style);
        }
        if (lower.Contains("aacute<"))
        {
            style |= FontStyle.Italic;
            string str = name.Substring(0, lower.IndexOf("aacute<")).Trim();
            if (str.Length > 0 && char.IsPunctuation(str[str.Length - 1]))
            {
                str = str.Substring(0, str.Length - 1);
            }
            if (str.Length > 0 && char.IsPunctuation(str[0]))
            {
                str = str.Substring(1, str.Length - 1);
            }
            return ResolveCachedFont2(str, name, size, style);
        }

        Font font1 = null;
        // A null or empty name falls back to a fixed default family.
        if (!string.IsNullOrEmpty(name))
        {
            font1 = ResolveFont(name, size, style, format);
        }
        else
        {
            font1 = ResolveFont("Siemreap", size, style, format);
        }
        // SubstituteFont takes the font by reference and may replace it before it is returned.
        SubstituteFont(format, name, ref font1);
        return font1;
    }

    internal CharacterFormatRenderer GetAsciiFormat(CharacterFormat format)
    {
        return ResolveFormat(format, CharacterCategory.Ascii);
    }

    internal CharacterFormatRenderer ResolveFormat(CharacterFormat format, CharacterCategory category)
    {
        CharacterFormatInfo info = ((FormatHolder)format).GetFormatInfo() as CharacterFormatInfo;
        RectangleF bounds = default(RectangleF);
        // This first run only supplies the base style; the run itself is replaced below.
        CharacterFormatRenderer characterFormatRenderer = CreateFontRun(info.GetFontName(), info.GetFontSize(), info.GetFontStyle());
        FontStyle style = characterFormatRenderer.GetStyle();
        FontTypeHint fontTypeHint1 = info.GetFontTypeHint();
        string name = GetFontNameFromStyle(info, fontTypeHint1);
        // Ascii keeps the name chosen from the type hint. Other switches to the high-ANSI name
        // only when IdctHint is false.
        switch (category)
        {
            case CharacterCategory.FarEast:
                name = info.GetFarEastFontName();
                break;
            case CharacterCategory.ComplexScript:
                name = info.GetBidiFontName();
                break;
            case CharacterCategory.Other:
                if (!format.IdctHint)
                {
                    name = info.GetHighAnsiFontName();
                }
                break;
        }

        // Bounds is local here, so any update ComputeFontSize makes to it is discarded.
        float num = ComputeFontSize(info.GetSizeInfo(), characterFormatRenderer, ref bounds);

        if (format.CharStyleName != null
            && format.CharStyleName.ToLower().Equals("")
            && format.UnderlineStyle == UnderlineStyle.Single
            && (CurrentRange == null || !IsInHyperlinkField(CurrentRange))
            && !format.HasKey(140))
        {
            style |= FontStyle.Underline;
        }

        // While a flush is pending in a numbered list, the list level's underline setting
        // overrides the underline bit in both directions.
        if (PendingFlush && CurrentParagraph != null
            && CurrentParagraph.ListFormat.ListType == ListType.Numbered
            && CurrentParagraph.ListFormat.CurrentListLevel != null)
        {
            if (CurrentParagraph.ListFormat.CurrentListLevel.CharacterFormat.Font.Underline)
            {
                style |= FontStyle.Underline;
            }
            else
            {
                style &= ~FontStyle.Underline;
            }
        }

        // For bidi text, a non-empty bidi font name overrides the name chosen by category, unless
        // the base font name equals FontNameBidi.
        if (format.Bidi && !string.IsNullOrEmpty(info.GetBidiFontName()) && info.GetFontName() != format.FontNameBidi)
        {
            name = info.GetBidiFontName();
        }

        characterFormatRenderer = CreateStyledRun(name, num, style, format);
        // The far-east lookup result is used only when the run is non-empty and the lookup returns
        // non-null.
        if (category == CharacterCategory.FarEast && !IsEmptyFormat(characterFormatRenderer))
        {
            CharacterFormatRenderer ek = ResolveFarEastFontFromFormat(format, characterFormatRenderer);
            if ((object)ek != null)
            {
                characterFormatRenderer = ek;
            }
        }
        return characterFormatRenderer;
    }

    internal CharacterFormatRenderer MeasureRange(TextRange range)
    {
        if (range == null)
        {
            // A null range throws here, before any format is read.
            throw new System.NullReferenceException("text");
        }

        // The bounds are a throwaway default, so callers of this overload get only the renderer.
        RectangleF empty = default(RectangleF);
        return MeasureRangeBounds(range, ref empty);
    }

    internal CharacterFormatRenderer MeasureRangeBounds(TextRange range, ref RectangleF bounds)
    {
        if (range == null)
        {
            throw new System.NullReferenceException("text");
        }

        return MeasureRangeWithFormat(range, range.CharacterFormat, ref bounds);
    }

    internal CharacterFormatRenderer MeasureRangeWithFormat(TextRange range, CharacterFormat format, ref RectangleF bounds)
    {
        // Every measurement goes through ResolveRunFormat with the final flag set to false.
        return ResolveRunFormat(range, format, ref bounds, false);
    }
}
