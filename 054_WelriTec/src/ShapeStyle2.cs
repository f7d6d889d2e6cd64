/// <summary>
/// Represents four border entries of a shape style together with their shadow state.
/// </summary>
internal class ShapeStyle2
{
    internal bool HasShadow;
    /// <summary>
    /// Largest LineWidth seen among entries whose shadow is set. It starts at zero, only grows and
    /// is never reset, just as HasShadow is never cleared.
    /// </summary>
    private float maxShadowWidth;
    internal readonly BorderEntry OutlineStyle;
    internal readonly BorderEntry FillStyle;
    internal readonly BorderEntry ShadowStyle;
    internal readonly BorderEntry EffectStyle;
    internal bool Visible;

    internal ShapeStyle2()
    {
        OutlineStyle = new BorderEntry();
        FillStyle = new BorderEntry();
        ShadowStyle = new BorderEntry();
        EffectStyle = new BorderEntry();
    }

    /// <summary>
    /// Writes the four entries in fixed order, each under its own name, then a shadow value with
    /// maxShadowWidth formatted twice. That extra value depends on state gathered by
    /// HasVisibleParts, so calling Write first leaves it out.
    /// </summary>
    internal void Write(ElementWriter fixedWriter)
    {
        OutlineStyle.ᜀ(fixedWriter, WelriTec.BookmarkStart.b("々《䰴䰼猾瘀眂睄", 11));
        FillStyle.ᜀ(fixedWriter, WelriTec.BookmarkStart.b("\u5278\u521c\u4f1c\u4f24\u095f\u6162\u657c", 11));
        ShadowStyle.ᜀ(fixedWriter, WelriTec.BookmarkStart.b("第琩甫瀭", 11));
        EffectStyle.ᜀ(fixedWriter, WelriTec.BookmarkStart.b("䀹䀼ɾ儀嘂噄", 11));
        if (HasShadow)
        {
            fixedWriter.ᜃ(WelriTec.BookmarkStart.b("Dǡˣ΃ѥ҇աـۉݫậễṥὧせ⁩≫⍭─❱┳╵◷☹☻♽♿⚵⚥⛧✩➫⡭⤯⧱⨳⪵⭷ⰹ⳽ⴿⷁ⺃⽅⿇⑉⓫╭▯□◳☵♷⛹❻⡽⩿", 11), string.Format(WelriTec.BookmarkStart.b("“敓攕数敗瀙", 11), DocumentFormatHelper.FormatPointsAsInches(maxShadowWidth), DocumentFormatHelper.FormatPointsAsInches(maxShadowWidth)));
        }
    }

    internal bool HasVisibleParts(bool isNeedOutline, bool isNeedShading)
    {
        // Every entry is checked without stopping at the first true one, so each gets Visible
        // copied in and its shadow width gathered.
        bool result = false;

        if (CheckBorder(OutlineStyle, isNeedOutline, isNeedShading))
            result = true;

        if (CheckBorder(FillStyle, isNeedOutline, isNeedShading))
            result = true;

        if (CheckBorder(ShadowStyle, isNeedOutline, isNeedShading))
            result = true;

        if (CheckBorder(EffectStyle, isNeedOutline, isNeedShading))
            result = true;

        return result;
    }

    private bool CheckBorder(BorderEntry borderSide, bool isNeedOutline, bool isNeedShading)
    {
        if (borderSide.ᜇ != null && borderSide.ᜇ.Shadow)
        {
            HasShadow = true;
            if (borderSide.ᜇ.LineWidth > maxShadowWidth)
            {
                maxShadowWidth = borderSide.ᜇ.LineWidth;
            }
        }

        borderSide.ᜈ = Visible;
        if (borderSide.ᜀ(isNeedOutline, isNeedShading))
            return true;

        // Once any entry has shown a shadow, this check and every later one return true, even when
        // the entry itself reports nothing.
        return HasShadow;
    }
}
