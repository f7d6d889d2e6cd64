internal partial class spr᪼ : RendererBase, System.IDisposable {
    /// <summary>
    /// Makes the Bold, Italic, Strikeout and Underline bits of style match those in
    /// format.FontStyleEx and leaves every other bit alone. The first four checks clear any of
    /// these flags that style has and the source lacks, and the last four set those the source has.
    /// For example, style Bold|Underline with source Italic ends as Italic.
    /// </summary>
    private void ApplyFontStyle(WelriTec.Formatting.CharacterFormat format, ref System.Drawing.FontStyle style) {
        System.Drawing.FontStyle source = format.FontStyleEx;
        if ((style & System.Drawing.FontStyle.Bold) == System.Drawing.FontStyle.Bold && (source & System.Drawing.FontStyle.Bold) != System.Drawing.FontStyle.Bold) {
            style &= ~System.Drawing.FontStyle.Bold;
        }
        if ((style & System.Drawing.FontStyle.Italic) == System.Drawing.FontStyle.Italic && (source & System.Drawing.FontStyle.Italic) != System.Drawing.FontStyle.Italic) {
            style &= ~System.Drawing.FontStyle.Italic;
        }
        if ((style & System.Drawing.FontStyle.Strikeout) == System.Drawing.FontStyle.Strikeout && (source & System.Drawing.FontStyle.Strikeout) != System.Drawing.FontStyle.Strikeout) {
            style &= ~System.Drawing.FontStyle.Strikeout;
        }
        if ((style & System.Drawing.FontStyle.Underline) == System.Drawing.FontStyle.Underline && (source & System.Drawing.FontStyle.Underline) != System.Drawing.FontStyle.Underline) {
            style &= ~System.Drawing.FontStyle.Underline;
        }
        if ((source & System.Drawing.FontStyle.Bold) == System.Drawing.FontStyle.Bold) {
            style |= System.Drawing.FontStyle.Bold;
        }
        if ((source & System.Drawing.FontStyle.Italic) == System.Drawing.FontStyle.Italic) {
            style |= System.Drawing.FontStyle.Italic;
        }
        if ((source & System.Drawing.FontStyle.Strikeout) == System.Drawing.FontStyle.Strikeout) {
            style |= System.Drawing.FontStyle.Strikeout;
        }
        if ((source & System.Drawing.FontStyle.Underline) == System.Drawing.FontStyle.Underline) {
            style |= System.Drawing.FontStyle.Underline;
        }
    }
    /// <summary>
    /// Builds the style part of a font cache key. Underline and Strikeout are masked off first so
    /// the switch sees only the Bold/Italic combination, and Regular leaves the result empty.
    /// Underline and then Strikeout parts are appended afterwards, so Bold|Underline gives the bold
    /// part followed by the underline part.
    /// </summary>
    private string GetFontStyleKey(System.Drawing.FontStyle style) {
        int key = 6;
        System.Drawing.FontStyle baseStyle = style & ~System.Drawing.FontStyle.Underline;
        baseStyle &= ~System.Drawing.FontStyle.Strikeout;
        string result = string.Empty;
        switch (baseStyle) {
        case System.Drawing.FontStyle.Bold:
            result = WelriTec.BookmarkStart.b("", key);
            break;
        case System.Drawing.FontStyle.Italic:
            result = WelriTec.BookmarkStart.b("", key);
            break;
        case System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic:
            result = WelriTec.BookmarkStart.b("", key);
            break;
        }
        if ((style & System.Drawing.FontStyle.Underline) == System.Drawing.FontStyle.Underline) {
            if (string.IsNullOrEmpty(result)) {
                result += WelriTec.BookmarkStart.b("", key);
            } else {
                result += WelriTec.BookmarkStart.b("", key);
            }
        }
        if ((style & System.Drawing.FontStyle.Strikeout) == System.Drawing.FontStyle.Strikeout) {
            if (string.IsNullOrEmpty(result)) {
                result += WelriTec.BookmarkStart.b("", key);
            } else {
                result += WelriTec.BookmarkStart.b("", key);
            }
        }
        return result;
    }
    /// <summary>
    /// Chooses the suffix used to look up a styled private font. Bold plus italic is tested first
    /// so it wins over the single-flag cases; Underline and Strikeout never affect the suffix, and
    /// Regular returns an empty string.
    /// </summary>
    private string GetPrivateFontStyleSuffix(System.Drawing.FontStyle style) {
        int key = 19;
        bool bold = (style & System.Drawing.FontStyle.Bold) == System.Drawing.FontStyle.Bold;
        bool italic = (style & System.Drawing.FontStyle.Italic) == System.Drawing.FontStyle.Italic;
        if (bold && italic) {
            return WelriTec.BookmarkStart.b("", key);
        }
        if (bold) {
            return WelriTec.BookmarkStart.b("", key);
        }
        if (italic) {
            return WelriTec.BookmarkStart.b("", key);
        }
        return string.Empty;
    }
    /// <summary>
    /// Forms the key from the lower-cased font name, a fixed separator, the size and
    /// GetFontStyleKey(style), so names differing only in case share an entry. Size and style are
    /// both part of the key, so a different size or style gets its own entry.
    /// </summary>
    private string GetFontCacheKey(string fontName, float size, System.Drawing.FontStyle style) {
        int key = 13;
        if (string.IsNullOrEmpty(fontName)) {
            new System.ArgumentNullException(WelriTec.BookmarkStart.b("", key));
        }
        object[] parts = new object[4];
        parts[0] = fontName.ToLower();
        parts[1] = WelriTec.BookmarkStart.b("", key);
        parts[2] = size;
        parts[3] = GetFontStyleKey(style);
        return string.Concat(parts);
    }
    /// <summary>
    /// Passes fontName as both the primary and the alternate name, so the alternate-name retry in
    /// ResolveFont never runs on this path.
    /// </summary>
    private System.Drawing.Font CreateFont(string fontName, float size, System.Drawing.FontStyle style, WelriTec.Formatting.CharacterFormat format) {
        return ResolveFont(fontName, fontName, size, style);
    }
    /// <summary>
    /// Resolves a font in up to three stages: the collection from ᜅ() under the requested key, then
    /// FontFactory with the primary name and, if that did not match, the alternate name, then the
    /// private font list. The private list is tried first with the styled name and then with the
    /// plain name, and both use the first family of the collection, so it must hold at least one.
    /// </summary>
    private System.Drawing.Font ResolveFont(string fontName, string altFontName, float size, System.Drawing.FontStyle style) {
        int key = 14;
        string cacheKey = GetFontCacheKey(fontName, size, style);
        if (ᜅ().ContainsKey(cacheKey)) {
            return ᜅ()[cacheKey];
        }
        System.Drawing.Font font = FontFactory.CreateFont(fontName, size, style);
        string requestedName = fontName.ToLower();
        // A created font counts as matched only if its lower-cased Name equals the requested name
        // and differs from one fixed excluded name, because the factory may return a font under
        // another name.
        bool matched = font.Name.ToLower() != WelriTec.BookmarkStart.b("", key) && font.Name.ToLower().Equals(requestedName);
        if (!matched && !string.IsNullOrEmpty(altFontName) && !fontName.Equals(altFontName)) {
            font = FontFactory.CreateFont(altFontName, size, style);
            requestedName = altFontName.ToLower();
        }
        bool found = font.Name.ToLower() != WelriTec.BookmarkStart.b("", key) && font.Name.ToLower().Equals(requestedName);
        if (!found && GetPdfParameters().PrivateFontList.Count > 0) {
            string privateName = !string.IsNullOrEmpty(altFontName) ? altFontName : fontName;
            string styledName = privateName.ToLower() + GetPrivateFontStyleSuffix(style);
            if (GetPdfParameters().PrivateFontList.ContainsKey(styledName)) {
                System.Drawing.Text.PrivateFontCollection collection = GetPdfParameters().PrivateFontList[styledName].FontCollection();
                font = FontFactory.CreateFont(collection.Families[0], size, style);
            } else if (GetPdfParameters().PrivateFontList.ContainsKey(privateName.ToLower())) {
                System.Drawing.Text.PrivateFontCollection collection = GetPdfParameters().PrivateFontList[privateName.ToLower()].FontCollection();
                font = FontFactory.CreateFont(collection.Families[0], size, style);
            }
        }
        // The entry is stored under the resolved font's own name, which can differ from the
        // requested key checked above. If that key is already present, the existing entry is kept
        // and the newly created font is still returned.
        cacheKey = GetFontCacheKey(font.Name, size, style);
        if (!ᜅ().ContainsKey(cacheKey)) {
            ᜅ().Add(cacheKey, font);
        }
        return font;
    }
    /// <summary>
    /// Uses the Ascii character category as the default.
    /// </summary>
    internal System.Drawing.Font GetFont(WelriTec.Formatting.CharacterFormat format) {
        return GetFont(format, WelriTec.CharacterCategory.Ascii);
    }
    internal System.Drawing.Font GetFont(WelriTec.Formatting.CharacterFormat format, WelriTec.CharacterCategory category) {
        int key = 19;
        lq fontInfo = ((sprឌ)format).Format as lq;
        System.Drawing.RectangleF bounds = default(System.Drawing.RectangleF);
        System.Drawing.Font font = fontInfo.GetFont();
        System.Drawing.FontStyle style = font.Style;
        WelriTec.Documents.FontTypeHint hint = fontInfo.GetFontTypeHint();
        // The name from ᜀ is kept for Ascii, and for Other when IdctHint is set. FarEast,
        // ComplexScript and Other without IdctHint replace it with the far-east, bidi or
        // non-far-east name.
        string fontName = ᜀ(fontInfo, hint);
        switch (category) {
        case WelriTec.CharacterCategory.FarEast:
            fontName = fontInfo.GetFontNameFarEast();
            break;
        case WelriTec.CharacterCategory.ComplexScript:
            fontName = fontInfo.GetFontNameBidi();
            break;
        default:
            if (category == WelriTec.CharacterCategory.Other && !format.IdctHint) {
                fontName = fontInfo.GetFontNameNonFarEast();
            }
            break;
        }
        // bounds is a local that is filled here and then dropped, so only the returned size is
        // used.
        float size = ᜀ(fontInfo.GetSubSuperScript(), font, ref bounds);
        // Underline is added only when all five conditions hold, including that format has no key
        // 140.
        if (format.CharStyleName != null
            && format.CharStyleName.ToLower().Equals(WelriTec.BookmarkStart.b("", key))
            && format.UnderlineStyle == WelriTec.Documents.UnderlineStyle.Single
            && (cao == null || !ᜄ(cao))
            && !format.HasKey(140)) {
            style |= System.Drawing.FontStyle.Underline;
        }
        // For numbered list text, the underline follows the current list level's font and is set
        // or cleared, overriding whatever the steps above chose.
        if (car && can != null && can.ListFormat.ListType == WelriTec.Documents.ListType.Numbered && can.ListFormat.CurrentListLevel != null) {
            if (can.ListFormat.CurrentListLevel.CharacterFormat.Font.Underline) {
                if ((style & System.Drawing.FontStyle.Underline) == 0) {
                    style |= System.Drawing.FontStyle.Underline;
                }
            } else if ((style & System.Drawing.FontStyle.Underline) != 0) {
                style &= ~System.Drawing.FontStyle.Underline;
            }
        }
        // Runs after the category switch, so a bidi format with a non-empty bidi name replaces
        // even a far-east choice.
        if (format.Bidi && !string.IsNullOrEmpty(fontInfo.GetFontNameBidi()) && fontInfo.GetFontName() != format.FontNameBidi) {
            fontName = fontInfo.GetFontNameBidi();
        }
        font = ᜂ(fontName, size, style, format);
        // Only FarEast text whose font fails ᜁ reaches the fallback, and a null fallback keeps the
        // font already built.
        if (category != WelriTec.CharacterCategory.FarEast || ᜁ(font)) {
            return font;
        }
        System.Drawing.Font fallback = ᜀ(format, font);
        if (fallback != null) {
            font = fallback;
        }
        return font;
    }
    /// <summary>
    /// Starts with an empty bounds rectangle and discards it after the call, so callers that need
    /// the measured bounds must use the ref overload.
    /// </summary>
    internal System.Drawing.Font GetFont(WelriTec.Fields.TextRange range) {
        int key = 0;
        if (range == null) {
            throw new System.NullReferenceException(WelriTec.BookmarkStart.b("", key));
        }
        System.Drawing.RectangleF bounds = default(System.Drawing.RectangleF);
        return GetFont(range, ref bounds);
    }
    internal System.Drawing.Font GetFont(WelriTec.Fields.TextRange range, ref System.Drawing.RectangleF bounds) {
        int key = 16;
        if (range == null) {
            throw new System.NullReferenceException(WelriTec.BookmarkStart.b("", key));
        }
        // Uses the range's own CharacterFormat. The overload below accepts a different format for
        // the same range.
        return GetFont(range, range.CharacterFormat, ref bounds);
    }
    internal System.Drawing.Font GetFont(WelriTec.Fields.TextRange range, WelriTec.Formatting.CharacterFormat format, ref System.Drawing.RectangleF bounds) {
        // Always passes false as the last argument of ᜁ.
        return ᜁ(range, format, ref bounds, false);
    }
}
