/*
 * Picks the font used to lay out text. ResolveFontByName matches a lowercase copy of a family name
 * against decoded strings. On some matches it swaps in a decoded substitute name; on others it
 * adds Bold or Italic and cuts out the family part before calling ᜁ. The GetFont overloads funnel
 * a TextRange or CharacterFormat into one path. That path derives style, name and size from the
 * format, adjusts underline and the bidi name, resolves the font through ResolveFontByName's
 * callers and may swap in a far-east fallback.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

internal partial class LayoutFontResolver : ck, IDisposable
{
    /// <summary>
    /// Returns the Font for a family name, size and style, checking name cases in order; the first
    /// match wins.
    /// </summary>
    private Font ResolveFontByName(string A_0, float A_1, FontStyle A_2, CharacterFormat A_3)
    {
        // Matching runs on the lowercase copy, but the family is cut from the original A_0, so the
        // extracted name keeps its casing.
        string text = A_0.ToLower();
        if (text == BookmarkStart.b("tahoma", 18))
        {
            return this.ᜃ(BookmarkStart.b("", 18), A_1, A_2, A_3);
        }
        if (text == BookmarkStart.b("\ueb82\uea9f\uea82\ue9fe\ue987\ue9ae\ue898\ue98d\ue995\ue99b\uea98\uea20\uea87\uea27\uea7c\uea1d\uea74\uea0b\uea01\uea00\uea98\ue989\ue994\ue992\ue981\ue9b2\ue9b4\ue99b\ue99b\uea98\uea20\uea87\uea27\uea7c\uea1f\uea74\uea0b\uea01\uea00\uea98\uea20\uea87\uea27\uea7c\uea1f\uea74\uea0b\uea01\uea00\uea98\ue989\ue994\ue992\ue981\ue9b2\ue9b4\ue99b\uea99\uea2c\ue9fe\ue989\ue99d\ue9a7\uea96\uea0b\uea82\ue9de\ue991\ue969\uea19\uea16\uea01\uea17\uea08\uea00\uea98\uea20\uea87\uea27\uea7c\uea1f\uea74\uea0b\uea01\uea00\uea98\ue989\ue994\ue992\ue981\ue9b2\ue9b4\ue99b\uea99\uea2c\ue9fe\ue989\ue99d\ue9a7\uea96\uea0b\uea82\ue9de\ue991\ue98a\uea19\uea16\uea01\uea17\uea08\uea00", 18))
        {
            return this.ᜃ(BookmarkStart.b("", 18), A_1, A_2, A_3);
        }
        if (text.Contains(BookmarkStart.b("TaHo", 18)))
        {
            // OR keeps any styles the caller already asked for and adds Bold.
            A_2 |= FontStyle.Bold;
            string text2 = A_0.Substring(0, text.IndexOf(BookmarkStart.b("TaHo", 18))).Trim();
            // Strips at most one punctuation character from each end after trimming; "(Arial)"
            // becomes "(Arial" and then "Arial". The length checks stop indexing into an empty
            // string, including when the first strip removed the only character.
            if (text2.Length > 0 && char.IsPunctuation(text2[text2.Length - 1]))
            {
                text2 = text2.Substring(0, text2.Length - 1);
            }
            if (text2.Length > 0 && char.IsPunctuation(text2[0]))
            {
                text2 = text2.Substring(1, text2.Length - 1);
            }
            // ᜁ gets both the cut family name and the full original name.
            return this.ᜁ(text2, A_0, A_1, A_2);
        }
        if (text.Contains(BookmarkStart.b("", 18)))
        {
            // Mirrors the Bold branch but adds Italic.
            A_2 |= FontStyle.Italic;
            string text3 = A_0.Substring(0, text.IndexOf(BookmarkStart.b("\uf0fe\uf0f7\uf0fe\uf0f7\uf0fe\uf0fd\uf0fb\uf0f9\uf0f7\uf0f4\uf0f5\uf0fe\uf0f2\uf0f9\uf0f3\uf0f6\uf0f7\uf0fb\uf0f8\uf0f1\uf0fd\uf0fc\uf0fb\uf0f5\uf0eb\uf0ed\uf0f6\uf0f6\uf0fb\uf0f2\uf0f9\uf0f3\uf0f6\uf0f7\uf0fb\uf0f8\uf0f1\uf0fd\uf0fc\uf0fb\uf0f2\uf0f9\uf0f3\uf0f6\uf0f7\uf0fb\uf0f8\uf0f1\uf0fd\uf0fc\uf0fb\uf0f5\uf0eb\uf0ed\uf0f6\uf0f1\uf0f9\uf0fe\uf0f5\uf0f4\uf0eb\uf0f2\uf0e1\uf0f5\uf09e\uf0a8\uf107\uf118\uf117\uf0fc\uf0fb\uf106\uf099\uf102\uf102\uf0f2\uf0fb\uf0f4\uf0f6\uf0f7\uf0fb\uf0f8\uf0f1\uf0fd\uf0fc\uf0fb\uf0f5\uf0eb\uf0ed\uf0f6\uf0f1\uf0f9\uf0fe\uf0f5\uf0f4\uf0eb\uf0f2\uf0e1\uf0f5\uf09e\uf0a8\uf107\uf118\uf117\uf0fc\uf0fb\uf106\uf099\uf102\uf098\uf0f2\uf0fb\uf0f4\uf0f6\uf0f7\uf0fb\uf0f8\uf0f1\uf0fd\uf0fc\uf0fb\uf0f5\uf0eb\uf0ed\uf0f6\uf0f1\uf0f9\uf0fe\uf0f5\uf0f4\uf0eb\uf0f2\uf0e1\uf0f5\uf09e\uf0a8\uf107\uf118\uf117\uf0fc\uf0fb\uf106\uf099\uf102\uf103\uf0f8\uf0f6\uf0fe\uf0f1\uf102\uf10a\uf0f9\uf0e1\uf0f5\uf0f3\uf114\uf111\uf0f6\uf0f2\uf105\uf0db\uf0ef\uf0f3\uf0f4\uf0f3\uf0f5\uf10a\uf0e5\uf108\uf108\uf10e\uf0eb\uf0f5\uf0f4", 18))).Trim();
            if (text3.Length > 0 && char.IsPunctuation(text3[text3.Length - 1]))
            {
                text3 = text3.Substring(0, text3.Length - 1);
            }
            if (text3.Length > 0 && char.IsPunctuation(text3[0]))
            {
                text3 = text3.Substring(1, text3.Length - 1);
            }
            return this.ᜁ(text3, A_0, A_1, A_2);
        }
        Font font;
        // A null or empty name falls back to a decoded default name.
        if (!string.IsNullOrEmpty(A_0))
        {
            font = this.ᜃ(A_0, A_1, A_2, A_3);
        }
        else
        {
            font = this.ᜃ(BookmarkStart.b("", 18), A_1, A_2, A_3);
        }
        // The font goes by ref, so ᜀ may replace the instance that is returned.
        this.ᜀ(A_3, A_0, ref font);
        return font;
    }

    /// <summary>
    /// Resolves with the Ascii category.
    /// </summary>
    internal __ndf9c5f253ebabc29df565b46 GetFont(CharacterFormat A_0)
    {
        return this.GetFont(A_0, CharacterCategory.Ascii);
    }

    internal __ndf9c5f253ebabc29df565b46 GetFont(CharacterFormat A_0, CharacterCategory A_1)
    {
        sprᲆ fontInfo = ((sprឋ)A_0).ᜀ() as sprᲆ;
        RectangleF bounds = default(RectangleF);
        __ndf9c5f253ebabc29df565b46 font = this.ᜀ(fontInfo.ᜄ(), fontInfo.ᜈ(), fontInfo.ᜇ());
        FontStyle style = font.ᜂ();
        FontTypeHint hint = fontInfo.ᜅ();
        string fontName = this.ᜀ(fontInfo, hint);
        // Ascii and unlisted categories keep the hint-based name; FarEast and ComplexScript always
        // replace it; Other replaces it only when IdctHint is false.
        switch (A_1)
        {
            case CharacterCategory.FarEast:
                fontName = fontInfo.ᜌ();
                break;
            case CharacterCategory.ComplexScript:
                fontName = fontInfo.ᜐ();
                break;
            case CharacterCategory.Other:
                if (!A_0.IdctHint)
                {
                    fontName = fontInfo.ᜃ();
                }
                break;
        }
        // Bounds is a local passed by ref, and this overload discards whatever it ends up holding.
        float size = this.ᜀ(fontInfo.ᜑ(), font, ref bounds);
        // Underline is added only when every condition holds; key 140 being present on the format
        // blocks it.
        if (A_0.CharStyleName != null
            && A_0.CharStyleName.ToLower().Equals(BookmarkStart.b("", 16))
            && A_0.UnderlineStyle == UnderlineStyle.Single
            && (this.bzx == null || !this.ᜄ(this.bzx))
            && !A_0.HasKey(140))
        {
            style |= FontStyle.Underline;
        }
        // Runs after the character-style rule, so a numbered list level's underline setting
        // overrides it either way.
        if (this.caa
            && this.bzw != null
            && this.bzw.ListFormat.ListType == ListType.Numbered
            && this.bzw.ListFormat.CurrentListLevel != null)
        {
            if (this.bzw.ListFormat.CurrentListLevel.CharacterFormat.Font.Underline)
            {
                style |= FontStyle.Underline;
            }
            else
            {
                style &= ~FontStyle.Underline;
            }
        }
        // Comes after the category switch, so for bidi text this name replaces whichever one the
        // switch chose.
        if (A_0.Bidi && !string.IsNullOrEmpty(fontInfo.ᜐ()) && fontInfo.ᜄ() != A_0.FontNameBidi)
        {
            fontName = fontInfo.ᜐ();
        }
        font = this.ᜁ(fontName, size, style, A_0);
        // Only far-east text is checked, and a null fallback leaves the resolved font in place.
        if (A_1 == CharacterCategory.FarEast && !this.ᜀ(font))
        {
            __ndf9c5f253ebabc29df565b46 fallback = this.ᜀ(A_0, font);
            if (!object.ReferenceEquals(fallback, null))
            {
                font = fallback;
            }
        }
        return font;
    }

    /// <summary>
    /// A null range raises an explicit exception; the layout bounds are a throwaway default.
    /// </summary>
    internal __ndf9c5f253ebabc29df565b46 GetFont(TextRange A_0)
    {
        if (A_0 == null)
        {
            throw new NullReferenceException(BookmarkStart.b("", 8));
        }
        RectangleF rectangleF = default(RectangleF);
        return this.GetFont(A_0, ref rectangleF);
    }

    internal __ndf9c5f253ebabc29df565b46 GetFont(TextRange A_0, ref RectangleF A_1)
    {
        if (A_0 == null)
        {
            throw new NullReferenceException(BookmarkStart.b("", 10));
        }
        // Uses the range's own CharacterFormat.
        return this.GetFont(A_0, A_0.CharacterFormat, ref A_1);
    }

    internal __ndf9c5f253ebabc29df565b46 GetFont(TextRange A_0, CharacterFormat A_1, ref RectangleF A_2)
    {
        // Always passes false as the last flag.
        return this.ᜀ(A_0, A_1, ref A_2, false);
    }
}
