/*
 * Turns character formatting into font handles for layout. MeasureRange and MeasureRangeBounds
 * reject a null range and pass the range's own format, through MeasureRangeFormat, to
 * ResolveFontMetrics. MeasureFormat and MeasureFormatInMode build a handle from the run
 * properties, choose a font name by character category, adjust underline, then call
 * ResolveStyledFont. CreateStyledFont turns a name into a System.Drawing.Font, removing a style
 * marker from the name and adding the matching Bold or Italic flag before loading.
 */
using System;
using System.Drawing;

using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Fields;

internal partial class FontResolver : PageLayouter, System.IDisposable {

	#region Methods

    /// <summary>
    /// A null fontName throws at ToLower before the empty-name fallback is reached, so only an
    /// empty name takes that fallback.
    /// </summary>
    private System.Drawing.Font CreateStyledFont(string fontName, float size, System.Drawing.FontStyle style, WelriTec.Formatting.CharacterFormat format)
    {
        string boldName;
        string italicName;
        System.Drawing.Font font;
        string lowerName;

        lowerName = fontName.ToLower();

        if (lowerName == WelriTec.BookmarkStart.b("", 4)){
            return this.CreateFontFromName(WelriTec.BookmarkStart.b("", 4), size, style, format);
        }
        if (lowerName == WelriTec.BookmarkStart.b("", 4)){
            return this.CreateFontFromName(WelriTec.BookmarkStart.b("", 4), size, style, format);
        }

        // If the name contains both markers, only this Bold branch runs because it returns first.
        // The base name is the text before the marker, trimmed, with at most one punctuation
        // character dropped from each end. For example, "Arial-" followed by the marker becomes
        // "Arial".
        if (lowerName.Contains(WelriTec.BookmarkStart.b("", 4))){
            style |= System.Drawing.FontStyle.Bold;
            boldName = fontName.Substring(0, lowerName.IndexOf(WelriTec.BookmarkStart.b("", 4)));
            boldName = boldName.Trim();

            if (boldName.Length > 0 && char.IsPunctuation(boldName[boldName.Length - 1])){
                boldName = boldName.Substring(0, boldName.Length - 1);
            }
            if (boldName.Length > 0 && char.IsPunctuation(boldName[0])){
                boldName = boldName.Substring(1, boldName.Length - 1);
            }
            // Both the stripped base name and the full original name go to the loader.
            return this.LoadFontByName(boldName, fontName, size, style);
        }

        if (lowerName.Contains(WelriTec.BookmarkStart.b("", 4))){
            style |= System.Drawing.FontStyle.Italic;
            italicName = fontName.Substring(0, lowerName.IndexOf(WelriTec.BookmarkStart.b("", 4)));
            italicName = italicName.Trim();

            if (italicName.Length > 0 && char.IsPunctuation(italicName[italicName.Length - 1])){
                italicName = italicName.Substring(0, italicName.Length - 1);
            }
            if (italicName.Length > 0 && char.IsPunctuation(italicName[0])){
                italicName = italicName.Substring(1, italicName.Length - 1);
            }
            return this.LoadFontByName(italicName, fontName, size, style);
        }

        font = null;
        if (!string.IsNullOrEmpty(fontName)){
            font = this.CreateFontFromName(fontName, size, style, format);
        }
        else {
            font = this.CreateFontFromName(WelriTec.BookmarkStart.b("", 4), size, style, format);
        }

        // SubstituteFont can replace the font through ref, including the one built from the
        // empty-name fallback.
        this.SubstituteFont(format, fontName, ref font);
        return font;
    }

    internal FontHandle MeasureFormat(WelriTec.Formatting.CharacterFormat format)
    {
        // Uses the enum's default value as the category.
        return this.MeasureFormatInMode(format, default(CharCategory));
    }

    internal FontHandle MeasureFormatInMode(WelriTec.Formatting.CharacterFormat format, CharCategory category)
    {
        string fontName;
        RunProperties properties;
        System.Drawing.RectangleF bounds;
        FontHandle handle;
        FontHandle farEastHandle;
        System.Drawing.FontStyle style;
        WelriTec.Documents.FontTypeHint hint;
        float size;

        properties = ((CharacterFormatWrapper)format).__n5feceb66ffc86f38d952786c() as RunProperties;
        bounds = new System.Drawing.RectangleF();
        handle = this.CreateFontHandle(properties.mym(), properties.myr(), properties.myl());
        style = handle.__neb1e33e8a81b697b75855af6();
        hint = properties.mys();
        fontName = this.GetFontNameFromSet(properties, hint);

        // Only these three categories replace the name from GetFontNameFromSet. Unknown does so
        // only while IdctHint is false, and any other category keeps the set name.
        switch (category){
            case CharCategory.EastAsian:
                fontName = properties.myo();
                break;
            case CharCategory.ComplexScript:
                fontName = properties.myp();
                break;
            case CharCategory.Unknown:
                if (!format.IdctHint){
                    fontName = properties.myq();
                }
                break;
        }

        size = handle.__n7a61b53701befdae0eeeffae() >= 0.1 ? handle.__n7a61b53701befdae0eeeffae() : 0.1f;
        // The size comes from ApplyRunScriptPlacement. Because bounds is local here, any change
        // that call makes to it is not returned to the caller.
        size = this.ApplyRunScriptPlacement(properties.myt(), handle, ref bounds);

        // Underline is added only when all of these hold: the character style name matches a fixed
        // string, the underline is Single, the current range is absent or not a hyperlink, and key
        // 140 is not set.
        if (format.CharStyleName != null
            && format.CharStyleName.ToLower().Equals(WelriTec.BookmarkStart.b("", 6))
            && format.UnderlineStyle == WelriTec.Documents.UnderlineStyle.Single
            && (this.CurrentRange == null || !this.IsHyperlinkRange(this.CurrentRange))
            && !format.HasKey(140)){
            style |= System.Drawing.FontStyle.Underline;
        }

        // Inside an active numbered list, the current level's underline setting wins both ways. It
        // sets or clears Underline regardless of the run.
        if (this.isListActive
            && this.CurrentParagraph != null
            && this.CurrentParagraph.ListFormat.ListType == WelriTec.Documents.ListType.Numbered
            && this.CurrentParagraph.ListFormat.CurrentListLevel != null){
            if (this.CurrentParagraph.ListFormat.CurrentListLevel.CharacterFormat.Font.Underline){
                style |= System.Drawing.FontStyle.Underline;
            }
            else {
                style &= (~System.Drawing.FontStyle.Underline);
            }
        }

        // Runs after the switch, so for Bidi runs this name overrides the category choice whenever
        // it is non-empty and differs from the Bidi font name.
        if (format.Bidi && !string.IsNullOrEmpty(properties.myp()) && properties.mym() != format.FontNameBidi){
            fontName = properties.myp();
        }

        handle = this.ResolveStyledFont(fontName, size, style, format);

        // The far-east fallback is tried only for EastAsian text whose resolved handle has no font
        // name. A null result keeps the original handle.
        if (category == CharCategory.EastAsian && !this.HasFontNameValue(handle)){
            farEastHandle = this.ResolveFarEastFontForFormat(format, handle);
            if ((object)farEastHandle != null){
                handle = farEastHandle;
            }
        }

        return handle;
    }

    internal FontHandle MeasureRange(WelriTec.Fields.TextRange textRange)
    {
        // A null range raises NullReferenceException here, before any layout state is read.
        if (textRange == null){
            throw new System.NullReferenceException(WelriTec.BookmarkStart.b("", 17));
        }
        System.Drawing.RectangleF bounds;
        bounds = new System.Drawing.RectangleF();
        return this.MeasureRangeBounds(textRange, ref bounds);
    }

    internal FontHandle MeasureRangeBounds(WelriTec.Fields.TextRange textRange, ref System.Drawing.RectangleF bounds)
    {
        if (textRange == null){
            throw new System.NullReferenceException(WelriTec.BookmarkStart.b("", 5));
        }
        return this.MeasureRangeFormat(textRange, textRange.CharacterFormat, ref bounds);
    }

    internal FontHandle MeasureRangeFormat(WelriTec.Fields.TextRange textRange, WelriTec.Formatting.CharacterFormat format, ref System.Drawing.RectangleF bounds)
    {
        // Passes false as the last flag, the only value this path ever sends.
        return this.ResolveFontMetrics(textRange, format, ref bounds, false);
    }
	#endregion

}
