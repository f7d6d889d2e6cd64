/*
 * Resolves System.Drawing Font objects for character formats and text ranges.
 * GetFont(CharacterFormat, category) picks a font name by character category, adjusts the
 * underline flag, and passes name, size and style to ᜂ. The private GetFont(name, alternate, size,
 * style) first looks its key up in ᜅ(). If that misses, it asks r.ᜀ for a font and retries when
 * the returned family name differs from the requested one: first with the alternate name, then
 * with font files found in bxz(). The helper methods merge styles and build the lookup keys and
 * file suffixes used along that path.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using WelriTec;
using WelriTec.Formatting;
using WelriTec.Fields;
using WelriTec.Documents;

/// <summary>
/// Maintains an internal list of all the fonts required for document rendering.
/// </summary>
internal partial class FontManager : ck, IDisposable
{
    #region Font Methods

    /// <summary>
    /// Makes the bold, italic, strikeout and underline flags of the style match the format.
    /// </summary>
    private void MergeFontStyle(CharacterFormat format, ref FontStyle style)
    {
        // After both passes the four flags in style exactly match the format, and any other bits
        // are kept; for example, style Bold|Underline with a format of Italic becomes Italic.
        FontStyle formatStyle = format.FontStyleEx;

        //Drop the flags the format doesn't have
        if ((style & FontStyle.Bold) == FontStyle.Bold && (formatStyle & FontStyle.Bold) != FontStyle.Bold)
            style &= ~FontStyle.Bold;
        if ((style & FontStyle.Italic) == FontStyle.Italic && (formatStyle & FontStyle.Italic) != FontStyle.Italic)
            style &= ~FontStyle.Italic;
        if ((style & FontStyle.Strikeout) == FontStyle.Strikeout && (formatStyle & FontStyle.Strikeout) != FontStyle.Strikeout)
            style &= ~FontStyle.Strikeout;
        if ((style & FontStyle.Underline) == FontStyle.Underline && (formatStyle & FontStyle.Underline) != FontStyle.Underline)
            style &= ~FontStyle.Underline;

        //Add the flags the format has
        if ((formatStyle & FontStyle.Bold) == FontStyle.Bold)
            style |= FontStyle.Bold;
        if ((formatStyle & FontStyle.Italic) == FontStyle.Italic)
            style |= FontStyle.Italic;
        if ((formatStyle & FontStyle.Strikeout) == FontStyle.Strikeout)
            style |= FontStyle.Strikeout;
        if ((formatStyle & FontStyle.Underline) == FontStyle.Underline)
            style |= FontStyle.Underline;
    }

    //Get Font Style String for generating key
    /// <summary>
    /// This method is used to get the font style string for generating key.
    /// </summary>
    private string GetStyleKey(FontStyle style)
    {
        //Bold and italic first, underline and strikeout are appended afterwards
        FontStyle baseStyle = style & ~FontStyle.Underline;
        // Underline and strikeout are masked out so the switch sees only the bold/italic
        // combination; Regular matches no case and leaves result empty.
        baseStyle &= ~FontStyle.Strikeout;

        //String info
        string result = string.Empty;
        switch (baseStyle)
        {
            case FontStyle.Bold:
                result = BookmarkStart.b(@"ᐲᜩࠫ࠯࠭ᜪࠩ࠭ᜫđ", 14);
                break;
            case FontStyle.Italic:
                result = BookmarkStart.b(@"ᐲᜩࠫ࠯࠭ᜪࠩ࠭ᜫđ", 14);
                break;
            case FontStyle.Bold | FontStyle.Italic:
                result = BookmarkStart.b(@"ᐲᜩࠫ࠯࠭ᜪࠩ࠭ᜫđ", 14);
                break;
        }

        //For underline
        if ((style & FontStyle.Underline) == FontStyle.Underline)
        {
            // Underline text is always appended after any bold/italic text and strikeout text
            // after that, so the key order is fixed however the flags were combined.
            if (string.IsNullOrEmpty(result))
                result += BookmarkStart.b(@"ᐲᜩࠫ࠯࠭ᜪࠩ࠭ᜫđ", 14);
            else
                result += BookmarkStart.b(@"ᐲᜩࠫ࠯࠭ᜪࠩ࠭ᜫđ", 14);
        }

        //For strikeout
        if ((style & FontStyle.Strikeout) == FontStyle.Strikeout)
        {
            if (string.IsNullOrEmpty(result))
                result += BookmarkStart.b(@"ᐲᜩࠫ࠯࠭ᜪࠩ࠭ᜫđ", 14);
            else
                result += BookmarkStart.b(@"ᐲᜩࠫ࠯࠭ᜪࠩ࠭ᜫđ", 14);
        }

        // For Regular style the result is the empty string, so the key ends with the size.
        return result;
    }

    /// <summary>
    /// Gets the suffix used to look up the font file of a bold and/or italic style.
    /// </summary>
    private string GetFontFileSuffix(FontStyle style)
    {
        // Regular style yields an empty suffix, so the file key becomes the lower-cased name
        // alone.
        if ((style & FontStyle.Bold) == FontStyle.Bold)
        {
            //Italic
            if ((style & FontStyle.Italic) == FontStyle.Italic)
                return BookmarkStart.b(@"ᨠᜅᜄᜃᜅᜅᜅᜅᜅᜅᜅԳ", 16);
            //No Italic
            return BookmarkStart.b(@"ᨠᜅᜄᜃᜅᜅᜄᜄᜄᜄᜄԳ", 16);
        }
        else//No Bold
        {
            //Italic
            if ((style & FontStyle.Italic) == FontStyle.Italic)
                return BookmarkStart.b(@"ᨠᜅᜄᜃᜅᜄᜅᜅᜅᜅᜅԳ", 16);
            //No Italic
            return string.Empty;
        }
    }

    /// <summary>
    /// Gets the cache key of a font from its name, size and style.
    /// </summary>
    private string GetFontKey(string fontName, float size, FontStyle style)
    {
        // Null is rejected here, before the ToLower call below would dereference it.
        if (fontName == null)
        {
            throw new ArgumentNullException(BookmarkStart.b(@"ᐨᜋࠫᜊࠪࠨ᜹ᜈ", 17));
        }
        // The name is lower-cased so differently cased names share a key, and the size is appended
        // as text, so 10.5 and 10.50 give the same key.
        return fontName.ToLower() + BookmarkStart.b(@"ᐸᜋࠨᜤࠪᜢᜣࠧᜥ", 17) + size + GetStyleKey(style);
    }

    /// <summary>
    /// Gets the font.
    /// </summary>
    private Font GetFont(string fontName, float size, FontStyle style, CharacterFormat format)
    {
        // The same string is passed as primary and alternate name, so the alternate retry is
        // skipped because fontName.Equals(alternateName) holds.
        return GetFont(fontName, fontName, size, style);
    }

    //For internal usage
    private Font GetFont(string fontName, string alternateName, float size, FontStyle style)
    {
        // This key is built from the requested name and is checked before any font is created.
        string key = GetFontKey(fontName, size, style);

        if (ᜅ().ContainsKey(key))
        {
            return ᜅ()[key];
        }

        // Substitution is detected case-insensitively, either when the returned name differs from
        // the requested one or when it equals a fixed name.
        Font font = r.ᜀ(fontName, size, style);
        string requestedName = fontName.ToLower();

        //The system substituted the font, try the alternate name
        if (font.Name.ToLower() == BookmarkStart.b(@"ᨠᨠᜅ", 11) || !font.Name.ToLower().Equals(requestedName))
        {
            // The retry happens only when an alternate name is given and differs from fontName;
            // requestedName follows it so the next check compares against the alternate.
            if (!string.IsNullOrEmpty(alternateName) && !fontName.Equals(alternateName))
            {
                font = r.ᜀ(alternateName, size, style);
                requestedName = alternateName.ToLower();
            }
        }

        //Still substituted, look for a loaded font file
        if (font.Name.ToLower() == BookmarkStart.b(@"ᨠᨠᜅ", 11) || !font.Name.ToLower().Equals(requestedName))
        {
            // The file search runs only when bxz() has entries, and the alternate name is
            // preferred over the primary one as the file name.
            if (bxz().Count > 0)
            {
                string fileName = !string.IsNullOrEmpty(alternateName) ? alternateName : fontName;
                // The styled key, such as name plus the bold suffix, is tried first; the plain
                // lower-cased name is the fallback.
                string fileKey = fileName.ToLower() + GetFontFileSuffix(style);

                //Find the True type font
                if (bxz().ContainsKey(fileKey))
                {
                    kb fontFile = bxz()[fileKey];
                    PrivateFontCollection collection = fontFile.ᜀ();
                    // Only the first family of the loaded collection is used.
                    font = r.ᜀ(collection.Families[0], size, style);
                }
                else if (bxz().ContainsKey(fileName.ToLower()))
                {
                    kb fontFile = bxz()[fileName.ToLower()];
                    PrivateFontCollection collection = fontFile.ᜀ();
                    font = r.ᜀ(collection.Families[0], size, style);
                }
            }
        }

        // The entry is stored under the key of the font actually returned, which can differ from
        // the key checked at the start when a substitute was used.
        key = GetFontKey(font.Name, size, style);
        // An existing entry is left in place, and the newly created font is still returned.
        if (!ᜅ().ContainsKey(key))
        {
            ᜅ().Add(key, font);
        }
        return font;
    }

    #endregion

    /// <summary>
    /// Gets the font of the character format.
    /// </summary>
    internal Font GetFont(CharacterFormat format)
    {
        // Text without a stated category is treated as Ascii.
        return GetFont(format, CharacterCategory.Ascii);
    }

    internal Font GetFont(CharacterFormat format, CharacterCategory category)
    {
        sprᲆ properties = ((sprឋ)format).ᜀ() as sprᲆ;
        RectangleF bounds = new RectangleF();
        // The starting style, including bold and italic, comes from this font; the font is also
        // passed to ᜀ for the size.
        Font font = properties.ᜏ();
        FontStyle style = font.Style;
        FontTypeHint hint = properties.ᜅ();
        string fontName = ᜀ(properties, hint);

        // FarEast and ComplexScript always replace the name, Other replaces it only when IdctHint
        // is false, and Ascii keeps the name chosen from the hint.
        switch (category)
        {
            case CharacterCategory.FarEast:
                fontName = properties.ᜌ();
                break;
            case CharacterCategory.ComplexScript:
                fontName = properties.ᜐ();
                break;
            default:
                if (category == CharacterCategory.Other && !format.IdctHint)
                {
                    fontName = properties.ᜃ();
                }
                break;
        }

        float size = ᜀ(properties.ᜑ(), font, ref bounds);

        // Underline is forced only when all five conditions hold, including that the format has no
        // key 140.
        if (format.CharStyleName != null
            && format.CharStyleName.ToLower().Equals(BookmarkStart.b(@"ᨠᨠᨠᜅᨠᨠᜆᜆᜆᨠᨠ", 12))
            && format.UnderlineStyle == UnderlineStyle.Single
            && (bzx == null || !ᜄ(bzx))
            && !format.HasKey(140))
        {
            style |= FontStyle.Underline;
        }

        //Numbered lists take the underline of their level
        if (caa && bzw != null && bzw.ListFormat.ListType == ListType.Numbered
            && bzw.ListFormat.CurrentListLevel != null)
        {
            if (bzw.ListFormat.CurrentListLevel.CharacterFormat.Font.Underline)
            {
                style |= FontStyle.Underline;
            }
            else
            {
                style &= ~FontStyle.Underline;
            }
        }

        //Right-to-left text
        if (format.Bidi && !string.IsNullOrEmpty(properties.ᜐ()) && properties.ᜄ() != format.FontNameBidi)
        {
            fontName = properties.ᜐ();
        }

        font = ᜂ(fontName, size, style, format);

        // The FarEast replacement is tried only when ᜁ(font) is false, and a null result keeps the
        // font from ᜂ.
        if (category == CharacterCategory.FarEast && !ᜁ(font))
        {
            Font farEastFont = ᜀ(format, font);
            if (farEastFont != null)
            {
                font = farEastFont;
            }
        }

        return font;
    }

    internal Font GetFont(TextRange textrange)
    {
        if (textrange == null)
        {
            throw new NullReferenceException(BookmarkStart.b(@"᩵ᨳ᜕ӳ", 0));
        }
        RectangleF rect = new RectangleF();
        // The rectangle here is a local that the caller never sees.
        return GetFont(textrange, ref rect);
    }

    internal Font GetFont(TextRange textrange, ref RectangleF rect)
    {
        if (textrange == null)
        {
            throw new NullReferenceException(BookmarkStart.b(@"᩵ᨳ᜕ӳ", 7));
        }
        // The range's own character format is used.
        return GetFont(textrange, textrange.CharacterFormat, ref rect);
    }

    internal Font GetFont(TextRange textrange, CharacterFormat format, ref RectangleF rect)
    {
        // The final argument is always false on this path.
        return ᜁ(textrange, format, ref rect, false);
    }
}
