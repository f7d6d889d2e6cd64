using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using System;
using System.Drawing;

internal partial class FontResolver : DocumentPaginator, IDisposable
{
    internal ResolvedFont ResolveRunFont(TextRange range, CharacterFormat format, ref RectangleF bounds, bool formatted)
    {
        if (format == null && range == null)
        {
            throw new NullReferenceException("");
        }
        CharacterFormatAdapter formatInfo = ((IContentProvider)format).Format as CharacterFormatAdapter;
        if (range == null)
        {
            return ResolveDefaultFont(format);
        }
        Paragraph paragraph = range.OwnerParagraph;
        if (paragraph == null && !string.IsNullOrEmpty(formatInfo.GetFontName()) && range.OwnerEmptyParagraph != null)
        {
            return ResolveDefaultFont(format);
        }
        ResolvedFont font = null;
        if (range.CharacterFormat == null)
        {
            font = CreateFont(formatInfo.GetFontName(), formatInfo.GetFontSize(), formatInfo.GetFontStyle());
        }
        else
        {
            CharacterFormat rangeFormat = range.CharacterFormat;
            font = CreateFont(formatInfo.GetFontName(), formatInfo.GetFontSize(), formatInfo.GetFontStyle());
            FontStyle fontStyle = font.GetStyle();
            FontTypeHint hint = formatInfo.GetFontTypeHint();
            string fontName = GetFontNameFromInfo(formatInfo, hint);
            float fontSize = ApplyScriptShiftToRunFormatted(formatInfo.GetSubSuperScript(), font, ref bounds, formatted);
            string charStyleName = range.CharacterFormat.CharStyleName;
            if (!(charStyleName == "") || !IsWithinHyperlink(range))
            {
                if (range.CharacterFormat.CharStyle != null)
                {
                    CharacterFormat styleFormat = range.CharacterFormat.CharStyle.CharacterFormat;
                    if (styleFormat.FontTypeHint == FontTypeHint.EastAsia && styleFormat.HasValue(235))
                    {
                        fontName = styleFormat.FontNameFarEast;
                    }
                    else if (styleFormat.FontTypeHint == FontTypeHint.ComplexScript && styleFormat.HasValue(270))
                    {
                        fontName = styleFormat.FontNameBidi;
                    }
                    else if (styleFormat.HasValue(2))
                    {
                        fontName = styleFormat.FontName;
                    }
                    if (styleFormat.HasValue(190))
                    {
                        fontSize = styleFormat.FontSize;
                    }
                }
                if (rangeFormat.HasValue(190))
                {
                    fontSize = formatInfo.GetFontSize();
                }
                if (range is Field)
                {
                    fontSize = formatInfo.GetFontSize();
                }
                if (hint == FontTypeHint.EastAsia)
                {
                    if (rangeFormat.HasValue(235))
                    {
                        fontName = formatInfo.GetFontNameFarEast();
                    }
                }
                else if (rangeFormat.HasValue(2))
                {
                    fontName = formatInfo.GetFontName();
                }
            }
            if (range != null && rangeFormat != null)
            {
                WelriTec.CharacterCategory category = range.CharacterCategory;
                switch (category)
                {
                    case WelriTec.CharacterCategory.Ascii:
                        fontName = formatInfo.GetFontNameAscii();
                        break;
                    case WelriTec.CharacterCategory.FarEast:
                        fontName = formatInfo.GetFontNameFarEast();
                        break;
                    case WelriTec.CharacterCategory.ComplexScript:
                        fontName = formatInfo.GetFontNameBidi();
                        break;
                    case WelriTec.CharacterCategory.Other:
                        if (!rangeFormat.IdctHint)
                        {
                            fontName = formatInfo.GetFontNameNonFarEast();
                        }
                        break;
                }
            }
            if (IsWithinHyperlink(range))
            {
                if (range.OwnerParagraph.ParaStyle != null)
                {
                    fontStyle = range.OwnerParagraph.ParaStyle.CharacterFormat.Font.Style;
                }
                else
                {
                    fontStyle = rangeFormat.Font.Style;
                }
            }
            if (range == null || rangeFormat == null || rangeFormat.CharStyleName == null || !(rangeFormat.CharStyleName == "") || !IsWithinHyperlink(range))
            {
                if (formatInfo.GetSubSuperScript() != SubSuperScript.None && !formatted)
                {
                    RectangleF offsetBounds = bounds;
                    fontSize = GetSubSuperScriptOffset(range, format, ref offsetBounds);
                }
            }
            if (rangeFormat.CharStyleName != null && rangeFormat.CharStyleName.ToLower().Equals("") && !IsWithinHyperlink(range) && !format.HasKey(140))
            {
                fontStyle |= FontStyle.Underline;
            }
            if (formatInfo.GetUnderlineStyle() != UnderlineStyle.None || formatInfo.IsStrikeout())
            {
                if (range.Text.Trim(' ') == string.Empty && !(((IHasIdentity)range).Identity() is TabStopLayout))
                {
                    if (range.NextSibling == null)
                    {
                        fontStyle &= ~FontStyle.Strikeout;
                        fontStyle &= ~FontStyle.Underline;
                    }
                    else
                    {
                        DocumentObject next = range.NextSibling as DocumentObject;
                        while (next is TextRange && (next as TextRange).Text.Trim(' ') == string.Empty)
                        {
                            next = next.NextSibling as DocumentObject;
                        }
                        if (next == null || !(next is TextRange) || (next as TextRange).Text.Trim(' ') == string.Empty)
                        {
                            fontStyle &= ~FontStyle.Strikeout;
                            fontStyle &= ~FontStyle.Underline;
                        }
                    }
                }
            }
            if (fontSize == 0f)
            {
                fontSize = 0.5f;
            }
            font = ResolveFontRun(fontName, fontSize, fontStyle, format);
            if (formatInfo.IsBidi() && !string.IsNullOrEmpty(formatInfo.GetFontNameBidi()) && formatInfo.GetFontName() != formatInfo.GetFontNameBidi())
            {
                return CreateFont(rangeFormat.FontNameBidi, fontSize, rangeFormat.FontStyle);
            }
        }
        if (range.CharacterCategory == WelriTec.CharacterCategory.FarEast && !HasNonLatinFont(font))
        {
            ResolvedFont paragraphFont = ResolveParagraphFont(range, font);
            if (paragraphFont != null)
            {
                font = paragraphFont;
            }
        }
        return font;
    }

    private bool HasNonLatinFont(ResolvedFont font)
    {
        if (font == null)
        {
            return false;
        }
#if WELRITEC_UNSETTLED_SUPPORTSNONLATIN // the font descriptor's East Asian coverage test is held nowhere (twins FontResolver.33.2:150 GetFontData().GetFamily().IsDefault(), ParagraphLayouter.35:184 GetBaseFont().GetDescriptor().IsEmpty(), spr_.3:140/spr_.4:177 hashed; no body)
        return font.GetFamily().GetDescriptor().SupportsNonLatin();
#else
        throw new NotSupportedException("Choosing the font of East Asian text is not supported.");
#endif
    }

    private ResolvedFont ResolveParagraphFont(TextRange range, ResolvedFont baseFont)
    {
        if (range == null || baseFont == null)
        {
            return null;
        }
        ResolvedFont font = null;
        if (range.CharacterFormat.CharStyle != null && range.CharacterFormat.CharStyle.CharacterFormat.HasKey(235))
        {
            string charStyleFontName = range.CharacterFormat.CharStyle.CharacterFormat.FontNameFarEast;
            font = CreateFont(charStyleFontName, baseFont.GetSize(), baseFont.GetStyle());
            if (HasNonLatinFont(font))
            {
                return font;
            }
        }
        Paragraph paragraph;
        if (range.OwnerParagraph != null)
        {
            paragraph = range.OwnerParagraph;
        }
        else if (range.OwnerEmptyParagraph != null)
        {
            paragraph = range.OwnerEmptyParagraph;
        }
        else
        {
            paragraph = null;
        }
        if (paragraph != null)
        {
            if (paragraph.ParaStyle != null)
            {
                ParagraphStyle paraStyle = paragraph.ParaStyle;
                if (paraStyle.BaseStyle != null)
                {
                    while (paraStyle.BaseStyle != null)
                    {
                        if (paraStyle.CharacterFormat.HasKey(235))
                        {
                            string styleFontName = paraStyle.CharacterFormat.FontNameFarEast;
                            font = CreateFont(styleFontName, baseFont.GetSize(), baseFont.GetStyle());
                            if (HasNonLatinFont(font))
                            {
                                return font;
                            }
                        }
                        paraStyle = paraStyle.BaseStyle;
                    }
                }
                else if (paraStyle.CharacterFormat.HasKey(235))
                {
                    string styleFontName = paraStyle.CharacterFormat.FontNameFarEast;
                    font = CreateFont(styleFontName, baseFont.GetSize(), baseFont.GetStyle());
                    if (HasNonLatinFont(font))
                    {
                        return font;
                    }
                }
            }
            if (paragraph.BreakCharacterFormat.HasKey(235))
            {
                string breakFontName = paragraph.BreakCharacterFormat.FontNameFarEast;
                font = CreateFont(breakFontName, baseFont.GetSize(), baseFont.GetStyle());
                if (HasNonLatinFont(font))
                {
                    return font;
                }
            }
        }
        if (range.Document != null && range.Document.DefCharFormat != null && range.Document.DefCharFormat.HasKey(235))
        {
            string defaultFontName = range.Document.DefCharFormat.FontNameFarEast;
            font = CreateFont(defaultFontName, baseFont.GetSize(), baseFont.GetStyle());
        }
        return font;
    }

    private ResolvedFont ResolveCharacterFormatFont(CharacterFormat format, ResolvedFont baseFont)
    {
        if (format == null || baseFont == null)
        {
            return null;
        }
        ResolvedFont font = null;
        if (format.CharStyle != null && format.CharStyle.CharacterFormat.HasKey(235))
        {
            string charStyleFontName = format.CharStyle.CharacterFormat.FontNameFarEast;
            font = CreateFont(charStyleFontName, baseFont.GetSize(), baseFont.GetStyle());
            if (HasNonLatinFont(font))
            {
                return font;
            }
        }
        if (format.BaseFormat != null)
        {
            CharacterFormat baseFormat = format.BaseFormat as CharacterFormat;
            while (baseFormat != null)
            {
                if (baseFormat.HasKey(235))
                {
                    string baseFontName = baseFormat.FontNameFarEast;
                    font = CreateFont(baseFontName, baseFont.GetSize(), baseFont.GetStyle());
                    if (HasNonLatinFont(font))
                    {
                        return font;
                    }
                }
                baseFormat = baseFormat.BaseFormat as CharacterFormat;
            }
        }
        if (format.Document != null && format.Document.DefCharFormat != null && format.Document.DefCharFormat.HasKey(235))
        {
            string defaultFontName = format.Document.DefCharFormat.FontNameFarEast;
            font = CreateFont(defaultFontName, baseFont.GetSize(), baseFont.GetStyle());
        }
        return font;
    }
}
