/*
 * Resolves and caches the fonts used to lay out text runs, from character formatting and run
 * properties. Run fonts start in CreateFontForRun, which picks a face name by character category
 * and hints, adjusts size and underline, and then calls CreateStyledFont. LoadFontByName looks up
 * a shared font table first, then tries the requested name, an alternate name and registered
 * private fonts, in that order. Range-based callers go through LoadFontForRangeFormat to
 * ResolveFont.
 */
using System;
using System.Linq;
using System.Drawing;
using WelriTec;
using WelriTec.Formatting;
using WelriTec.Fields;
using WelriTec.Documents;


internal partial class FontResolver : PageLayouter, IDisposable
{
    #region Function 
    /// <summary>
    /// Copies the bold, italic, underline and strikeout bits from the format's FontStyleEx into
    /// A_1, setting or clearing each one; any other bits already in A_1 are kept.
    /// </summary>
    private void ApplyFontStyle(CharacterFormat A_0, ref FontStyle A_1)
    {
        FontStyle fontStyle = A_0.FontStyleEx;
        if ((fontStyle & FontStyle.Bold) == FontStyle.Bold)
            A_1 = A_1 | FontStyle.Bold;
        else
            A_1 = A_1 & (~ FontStyle.Bold);

        if ((fontStyle & FontStyle.Italic) == FontStyle.Italic)
            A_1 = A_1 | FontStyle.Italic;
        else
            A_1 = A_1 & (~ FontStyle.Italic);

        if ((fontStyle & FontStyle.Underline) == FontStyle.Underline)
         A_1 = A_1 | FontStyle.Underline;
        else
            A_1 = A_1 & (~ FontStyle.Underline);
        
        if ((fontStyle & FontStyle.Strikeout) == FontStyle.Strikeout)
           A_1 = A_1 | FontStyle.Strikeout;
        else
            A_1 = A_1 & (~ FontStyle.Strikeout);
    }
    /// <summary>
    /// Builds the style part of a cache key. For example, Bold|Italic|Underline gives
    /// "_Bold_Italic_Underline", and Regular gives an empty string.
    /// </summary>
    private string GetStyleName(FontStyle A_0)
    {
        // Underline and strikeout are removed first so the switch only has to match the bold and
        // italic combinations.
        FontStyle fs = A_0 & (~FontStyle.Underline) & (~FontStyle.Strikeout);
        string keyV = string.Empty;
        switch (fs)
        {
            case FontStyle.Bold:
                keyV = "_Bold";
                break;
            case FontStyle.Italic:
                keyV = "_Italic";
                break;
            case FontStyle.Bold | FontStyle.Italic:
                keyV = "_Bold_Italic";
                break;
        }
        if ((A_0 & FontStyle.Underline) == FontStyle.Underline)
            keyV += "_Underline";
        if ((A_0 & FontStyle.Strikeout) == FontStyle.Strikeout)
            keyV += "_Strikeout";
        return keyV;
    }
    /// <summary>
    /// Unlike GetStyleName, this has no leading underscore and ignores underline and strikeout. It
    /// is appended directly to a lowercased face name when looking up private fonts.
    /// </summary>
    private string GetStyleSuffix(FontStyle A_0)
    {
        if ((A_0 & FontStyle.Bold) == FontStyle.Bold)
            if ((A_0 & FontStyle.Italic) == FontStyle.Italic)
                return "Bold_Italic";
            else
                return "Bold";
        else if ((A_0 & FontStyle.Italic) == FontStyle.Italic)
            return "Italic";
        else
            return "";
    }
    private string BuildFontKey(string A_0, float A_1, FontStyle A_2)
    {
        // For example, ("Arial", 12, Bold) gives "arial_12_Bold". The size is turned into text
        // with the default float formatting.
        return A_0.ToLower() + "_" + A_1 + GetStyleName(A_2);
    }
    private Font CreateFontFromName(string A_0, float A_1, FontStyle A_2, CharacterFormat A_3)
    {
        return LoadFontByName(A_0, A_0, A_1, A_2);
    }
    /// <summary>
    /// A_0 is the requested face name and A_1 is the alternate. Each fallback step runs only while
    /// the created font reports the name "dialog" or a name other than the one being tried,
    /// compared case-insensitively.
    /// </summary>
    private Font LoadFontByName(string A_0, string A_1, float A_2, FontStyle A_3)
    {
        string keyV = BuildFontKey(A_0, A_2, A_3);
        if (GetFontList().ContainsKey(keyV))
            return GetFontList()[keyV];
        Font font = FontFactory.CreateFont(A_0, A_2, A_3);
        string style = A_0.ToLower();
        if (font.Name.ToLower() == "dialog" || !font.Name.ToLower().Equals(style))
        {
            if ((!string.IsNullOrEmpty(A_1))
                && (!A_0.Equals(A_1)))
            {
                // The alternate is tried only when it is non-empty and differs from the requested
                // name. On success, style tracks it for the next comparison.
                font = FontFactory.CreateFont(A_1, A_2, A_3);
                style = A_1.ToLower();
            }
        }
        if (font.Name.ToLower() == "dialog" || !font.Name.ToLower().Equals(style))
        {
            if (PdfParameters() != null)
            {
                if (PdfParameters().PrivateFontList.Count > 0)
                {
                    string name = A_1;
                    if (string.IsNullOrEmpty(name))
                        name = A_0;
                    // The styled key is tried first. For example, name "arial" with Bold gives
                    // "arialBold", and if that is not registered the plain "arial" key is tried.
                    // Each match uses the first family of the descriptor's collection.
                    string keyV1 = name.ToLower() + GetStyleSuffix(A_3);
                    if (PdfParameters().PrivateFontList.ContainsKey(keyV1))
                    {
                        FontDescriptor privatefonts = PdfParameters().PrivateFontList[keyV1];
                        font = FontFactory.CreateFont(privatefonts.GetFontCollection().Families[0], A_2, A_3);
                    }
                    else if (PdfParameters().PrivateFontList.ContainsKey(name.ToLower()))
                    {
                        FontDescriptor privatefonts = PdfParameters().PrivateFontList[name.ToLower()];
                        font = FontFactory.CreateFont(privatefonts.GetFontCollection().Families[0], A_2, A_3);
                    }
                }
            }
        }
        // The font is stored under the name it actually resolved to, and an existing entry for
        // that key is not replaced.
        keyV = BuildFontKey(font.Name, A_2, A_3);
        if (!GetFontList().ContainsKey(keyV))
            GetFontList().Add(keyV, font);
        return font;
    }
    internal Font CreateFont(CharacterFormat A_0)
    {
        return CreateFontForRun(A_0, CharCategory.Default);
    }
    internal Font CreateFontForRun(CharacterFormat A_0, CharCategory A_1)
    {
        RunProperties ln = ((CharacterFormatWrapper)A_0).GetRunProperties() as RunProperties;
        RectangleF rectangleF = new RectangleF();
        Font font = ln.GetFont();
        FontStyle CurrentStyle = font.Style;
        FontTypeHint fontH = ln.GetFontTypeHint();
        // The hint-based name is the default. The category switch can replace it, and a later Bidi
        // check can replace it again.
        string fontName = GetFontNameFromSet(ln, fontH);
        CharCategory strState = A_1;
        switch (strState)
        {
            case CharCategory.EastAsia:
                fontName = ln.GetEastAsiaFontName();
                break;
            case CharCategory.Bidi:
                fontName = ln.GetBidiFontName();
                break;
            case CharCategory.Other:
                // For Other, the ASCII face is used unless the format's IdctHint is set.
                if (!A_0.IdctHint)
                    fontName = ln.GetAsciiFontName();
                break;
        }

        // The rectangle is local, so any placement adjustment written to it is discarded. Only the
        // returned size is used.
        float fontSize = ApplyFontScriptPlacement(ln.GetSubSuperScript(), font, ref rectangleF);

        // A single-underlined "emphasis" character style adds underline, except inside a hyperlink
        // range or when the format has key 140.
        if ((A_0.CharStyleName != null)
            && (A_0.CharStyleName.ToLower().Equals("emphasis"))
            && (A_0.UnderlineStyle == UnderlineStyle.Single)
            && (this.CurrentRange == null || !IsHyperlinkRange(this.CurrentRange))
            && !A_0.HasKey(140))
        {
            CurrentStyle |= FontStyle.Underline;
        }

        if (this.isListActive && this.CurrentParagraph != null)
        {
            // For an active numbered list, the current level's underline setting decides the
            // underline bit and overrides the earlier emphasis rule.
            if (this.CurrentParagraph.ListFormat.ListType == ListType.Numbered
                && this.CurrentParagraph.ListFormat.CurrentListLevel != null)
            {
                if (this.CurrentParagraph.ListFormat.CurrentListLevel.CharacterFormat.Font.Underline)
                    CurrentStyle |= FontStyle.Underline;
                else
                    CurrentStyle &= ~FontStyle.Underline;
            }
        }

        // This runs after the category switch, so a bidi format can override the name chosen for
        // any category.
        if (A_0.Bidi
            && !string.IsNullOrEmpty(ln.GetBidiFontName())
            && ln.GetFontName() != A_0.FontNameBidi)
        {
            fontName = ln.GetBidiFontName();
        }

        font = CreateStyledFont(fontName, fontSize, CurrentStyle, A_0);

        // For East Asian runs, a matching far-east style font replaces the result when one is
        // found. Blank fonts skip this step.
        if (A_1 == CharCategory.EastAsia && !IsFontBlank(font))
        {
            Font farEastFont = FindStyleFarEastFont(A_0, font);
            if (farEastFont != null)
                font = farEastFont;
        }
        return font;
    }

    internal Font CreateFontForRange(TextRange A_0)
    {
        // A null range raises NullReferenceException rather than ArgumentNullException. The
        // rectangle is created here and then discarded.
        if(A_0 == null)
            throw new NullReferenceException("TextRange");
        RectangleF rect = new RectangleF();
        return LoadFontForRange(A_0, ref rect);
    }
    internal Font LoadFontForRange(TextRange A_0, ref RectangleF A_1)
    {
        if (A_0 == null)
            throw new NullReferenceException("TextRange");
        // Uses the range's own CharacterFormat, and A_1 is passed through to be filled by
        // ResolveFont.
        return LoadFontForRangeFormat(A_0, A_0.CharacterFormat, ref A_1);
    }
    internal Font LoadFontForRangeFormat(TextRange A_0, CharacterFormat A_1, ref RectangleF A_2)
    {
        return ResolveFont(A_0, A_1, ref A_2, false);
    }
    #endregion
}
