/// <summary>
/// Builds CID font descriptions for seven fixed CJK families from hard-coded metrics, width ranges
/// and a PostScript name chosen by style. CreateFont is the only public entry point: it dispatches
/// on the family to one private builder per family, then sets the family name and the
/// sub/superscript factors on the result. Each builder creates a CidFont2 and attaches a
/// CidWidthTable with the family's width ranges. It then sets ascent, descent, size and height, and
/// picks a name from the Bold and Italic bits of the style. The class holds no state.
/// </summary>
internal sealed class CjkFontFactory
{
    private const float SubSuperScriptFactor = 1.52f;
    /// <summary>
    /// The private constructor keeps the class from being instantiated, so it is used only through
    /// the static CreateFont.
    /// </summary>
    private CjkFontFactory()
        : base()
    {
    }
    /// <summary>
    /// Every call returns a new CidFont2 that the caller owns; nothing is cached, so two calls with
    /// the same arguments give two separate objects. The size is passed through unchecked, so zero
    /// or negative values are stored as given.
    /// </summary>
    public static CidFont2 CreateFont(LanvoDex.Graphics.PdfCjkFontFamily fontFamily, LanvoDex.Graphics.PdfFontStyle fontStyle, float size)
    {
        CidFont2 font;
        // Each listed enum member maps to exactly one builder. The builders share the same ascent
        // and descent but differ in their second width range and their names.
        switch (fontFamily)
        {
            case LanvoDex.Graphics.PdfCjkFontFamily.HeiseiKakuGothicW5:
                font = CreateHeiseiKakuGothic(fontFamily, fontStyle, size);
                break;
            case LanvoDex.Graphics.PdfCjkFontFamily.HeiseiMinchoW3:
                font = CreateHeiseiMincho(fontFamily, fontStyle, size);
                break;
            case LanvoDex.Graphics.PdfCjkFontFamily.HanyangSystemsGothicMedium:
                font = CreateHanyangSystemsGothic(fontFamily, fontStyle, size);
                break;
            case LanvoDex.Graphics.PdfCjkFontFamily.HanyangSystemsShinMyeongJoMedium:
                font = CreateHanyangSystemsShinMyeongJo(fontFamily, fontStyle, size);
                break;
            case LanvoDex.Graphics.PdfCjkFontFamily.MonotypeHeiMedium:
                font = CreateMonotypeHei(fontFamily, fontStyle, size);
                break;
            case LanvoDex.Graphics.PdfCjkFontFamily.MonotypeSungLight:
                font = CreateMonotypeSung(fontFamily, fontStyle, size);
                break;
            case LanvoDex.Graphics.PdfCjkFontFamily.SinoTypeSongLight:
                font = CreateSinoTypeSong(fontFamily, fontStyle, size);
                break;
            // Any value outside the seven listed members, such as an integer cast to the enum
            // type, lands here and throws an ArgumentException before any font is returned.
            default:
                throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("尹䀱憳嬵尷ㄹ尻ⰽ儿昃∅䂇娉刋", 7), LanvoDex.Actions.PdfNamedAction.b("尹䀱憳嬵尷ㄹ尻ⰽ儿昃∅䂇娉刋", 7));
        }
        // This is set here rather than in the builders, so every family gets its enum member's
        // name; for example, MonotypeSungLight yields "MonotypeSungLight".
        font.FontFamily = fontFamily.ToString();
        // Both factors get 1.52 for every family. They are set after the builder returns, so no
        // builder has to repeat them.
        font.SubscriptSizeFactor = 1.52f;
        font.SuperscriptSizeFactor = 1.52f;
        return font;
    }

    private static CidFont2 CreateHanyangSystemsGothic(LanvoDex.Graphics.PdfCjkFontFamily fontFamily, LanvoDex.Graphics.PdfFontStyle fontStyle, float size)
    {
        CidFont2 font = new CidFont2();
        // The table is attached to the font before its ranges are added, and the later Add calls
        // work on the same object passed to SetWidthTable. The range 1 to 127 with 500 appears in
        // every builder; the second range is what differs between families.
        CidWidthTable widths = new CidWidthTable(1000);
        font.SetWidthTable(widths);
        widths.Add(new WidthRange(1, 127, 500));
        widths.Add(new WidthRange(8094, 8190, 500));
        font.Ascent = 931f;
        font.Descent = -225f;
        font.Size = size;
        // Height is the span from ascent to descent: 931 − (−225) = 1156. Every builder uses these
        // metrics, so it is the same for all families.
        font.Height = font.Ascent - font.Descent;
        // Masking keeps only the Bold and Italic bits, so any other style flags are ignored. For
        // example, Bold plus another flag still matches the Bold case, and a style with neither
        // bit falls to default.
        switch (fontStyle & (LanvoDex.Graphics.PdfFontStyle.Italic | LanvoDex.Graphics.PdfFontStyle.Bold))
        {
            case LanvoDex.Graphics.PdfFontStyle.Bold:
                font.PostScriptName = LanvoDex.Actions.PdfNamedAction.b("尹䀱憳嬵尷べ屻ㄽ", 19);
                break;
            case LanvoDex.Graphics.PdfFontStyle.Italic:
                font.PostScriptName = LanvoDex.Actions.PdfNamedAction.b("尹䀱憳嬵尷べ屻ㄽ", 19);
                break;
            case LanvoDex.Graphics.PdfFontStyle.Italic | LanvoDex.Graphics.PdfFontStyle.Bold:
                font.PostScriptName = LanvoDex.Actions.PdfNamedAction.b("尹䀱憳嬵尷べ屻ㄽⰿ", 19);
                break;
            default:
                font.PostScriptName = LanvoDex.Actions.PdfNamedAction.b("尹䀱憳嬵尷べ屻ㄽⰿ儳䴵∷", 19);
                break;
        }
        return font;
    }

    /// <summary>
    /// This builder uses the same widths and metrics as CreateMonotypeSung; only the chosen names
    /// differ.
    /// </summary>
    private static CidFont2 CreateMonotypeHei(LanvoDex.Graphics.PdfCjkFontFamily fontFamily, LanvoDex.Graphics.PdfFontStyle fontStyle, float size)
    {
        CidFont2 font = new CidFont2();
        CidWidthTable widths = new CidWidthTable(1000);
        font.SetWidthTable(widths);
        widths.Add(new WidthRange(1, 127, 500));
        widths.Add(new WidthRange(13648, 13742, 500));
        font.Ascent = 931f;
        font.Descent = -225f;
        font.Size = size;
        font.Height = font.Ascent - font.Descent;
        // There is no case for Bold together with Italic here, so that combination takes the
        // default name.
        switch (fontStyle & (LanvoDex.Graphics.PdfFontStyle.Italic | LanvoDex.Graphics.PdfFontStyle.Bold))
        {
            // Each case returns directly instead of breaking, so the default case sitting in the
            // middle has no effect on which branch is taken.
            case LanvoDex.Graphics.PdfFontStyle.Italic:
                font.PostScriptName = LanvoDex.Actions.PdfNamedAction.b("尹攱想䔵◷摹伻ⰽ䤿", 8);
                return font;
            default:
                font.PostScriptName = LanvoDex.Actions.PdfNamedAction.b("尹攱想䔵◷摹伻ⰽ儿栃⠅", 8);
                return font;
            case LanvoDex.Graphics.PdfFontStyle.Bold:
                font.PostScriptName = LanvoDex.Actions.PdfNamedAction.b("尹攱想䔵◷摹伻ⰽ吿円ㄺ攼刾", 8);
                return font;
        }
    }

    private static CidFont2 CreateMonotypeSung(LanvoDex.Graphics.PdfCjkFontFamily fontFamily, LanvoDex.Graphics.PdfFontStyle fontStyle, float size)
    {
        CidFont2 font = new CidFont2();
        CidWidthTable widths = new CidWidthTable(1000);
        font.SetWidthTable(widths);
        widths.Add(new WidthRange(1, 127, 500));
        // The 13648 to 13742 span is shared with CreateMonotypeHei; the other builders use
        // different second spans.
        widths.Add(new WidthRange(13648, 13742, 500));
        font.Ascent = 931f;
        font.Descent = -225f;
        font.Size = size;
        font.Height = font.Ascent - font.Descent;
        switch (fontStyle & (LanvoDex.Graphics.PdfFontStyle.Italic | LanvoDex.Graphics.PdfFontStyle.Bold))
        {
            case LanvoDex.Graphics.PdfFontStyle.Bold:
                font.PostScriptName = LanvoDex.Actions.PdfNamedAction.b("尹刱愳䌵ⴷ根猻和㉾吿", 4);
                break;
            default:
                font.PostScriptName = LanvoDex.Actions.PdfNamedAction.b("尹刱愳䌵ⴷ根猻怽㉿", 4);
                break;
            case LanvoDex.Graphics.PdfFontStyle.Italic:
                font.PostScriptName = LanvoDex.Actions.PdfNamedAction.b("尹刱愳䌵ⴷ根猻ㄽ照", 4);
                break;
            case LanvoDex.Graphics.PdfFontStyle.Italic | LanvoDex.Graphics.PdfFontStyle.Bold:
                font.PostScriptName = LanvoDex.Actions.PdfNamedAction.b("尹刱愳䌵ⴷ根猻ㄽ儿甃改", 4);
                break;
        }
        return font;
    }

    private static CidFont2 CreateSinoTypeSong(LanvoDex.Graphics.PdfCjkFontFamily fontFamily, LanvoDex.Graphics.PdfFontStyle fontStyle, float size)
    {
        CidFont2 font = new CidFont2();
        CidWidthTable widths = new CidWidthTable(1000);
        font.SetWidthTable(widths);
        widths.Add(new WidthRange(1, 127, 500));
        // Besides two spans, this family adds single entries at 7712 and 7716. Each is given as an
        // array that starts at that index and holds one value, 500.
        widths.Add(new WidthRange(814, 939, 500));
        widths.Add(new IndexedArrayRange(7712, new int[] { 500 }));
        widths.Add(new IndexedArrayRange(7716, new int[] { 500 }));
        font.Ascent = 931f;
        font.Descent = -225f;
        font.Size = size;
        font.Height = font.Ascent - font.Descent;
        // All four style combinations have their own case here, so default is reached only when
        // neither Bold nor Italic is set.
        switch (fontStyle & (LanvoDex.Graphics.PdfFontStyle.Italic | LanvoDex.Graphics.PdfFontStyle.Bold))
        {
            case LanvoDex.Graphics.PdfFontStyle.Bold:
                font.PostScriptName = LanvoDex.Actions.PdfNamedAction.b("尹簱暳嬵強愹刻ㄽ弿", 9);
                break;
            case LanvoDex.Graphics.PdfFontStyle.Italic:
                font.PostScriptName = LanvoDex.Actions.PdfNamedAction.b("尹簱暳嬵強愹刻ㄽ弿ⰿ施", 9);
                break;
            case LanvoDex.Graphics.PdfFontStyle.Italic | LanvoDex.Graphics.PdfFontStyle.Bold:
                font.PostScriptName = LanvoDex.Actions.PdfNamedAction.b("尹簱暳嬵強愹刻ㄽ弿ⰿ攳怵㈷愹刻ㄽ弿ⰿ儳䨵≷监医", 9);
                break;
            default:
                font.PostScriptName = LanvoDex.Actions.PdfNamedAction.b("尹簱暳嬵強愹刻ㄽ弿ⰿ攳怵㈷愹刻ㄽ弿ⰿ儳䨵≷䤹刻ㄽ弿扁", 9);
                break;
        }
        return font;
    }

    private static CidFont2 CreateHeiseiMincho(LanvoDex.Graphics.PdfCjkFontFamily fontFamily, LanvoDex.Graphics.PdfFontStyle fontStyle, float size)
    {
        CidFont2 font = new CidFont2();
        CidWidthTable widths = new CidWidthTable(1000);
        font.SetWidthTable(widths);
        widths.Add(new WidthRange(1, 127, 500));
        // CreateHeiseiMincho and CreateHeiseiKakuGothic share the 231 to 632 span. The Hanyang
        // builders use 8094 to 8190 instead, and the Monotype builders use 13648 to 13742.
        widths.Add(new WidthRange(231, 632, 500));
        font.Ascent = 931f;
        font.Descent = -225f;
        font.Size = size;
        font.Height = font.Ascent - font.Descent;
        switch (fontStyle & (LanvoDex.Graphics.PdfFontStyle.Italic | LanvoDex.Graphics.PdfFontStyle.Bold))
        {
            // Listing default first does not change matching, because C# checks every constant
            // case before falling back to default, wherever it is written.
            default:
                font.PostScriptName = LanvoDex.Actions.PdfNamedAction.b("尹攱怵⌷猹倻䕽弿愁", 2);
                break;
            case LanvoDex.Graphics.PdfFontStyle.Bold:
                font.PostScriptName = LanvoDex.Actions.PdfNamedAction.b("尹攱怵⌷猹倻䕽弿愁䬃ⰿ策桁㠃ⰿ䨅＇", 2);
                break;
            case LanvoDex.Graphics.PdfFontStyle.Italic:
                font.PostScriptName = LanvoDex.Actions.PdfNamedAction.b("尹攱怵⌷猹倻䕽弿愁䬃ⰿ攳怵∷猹倻䕽弿愁䬃ⰿ䨅≷湨", 2);
                break;
            case LanvoDex.Graphics.PdfFontStyle.Italic | LanvoDex.Graphics.PdfFontStyle.Bold:
                font.PostScriptName = LanvoDex.Actions.PdfNamedAction.b("尹攱怵⌷猹倻䕽弿愁䬃ⰿ儳䰵〷猹倻䕽弿愁䬃ⰿ䨅≷淅", 2);
                break;
        }
        return font;
    }

    private static CidFont2 CreateHeiseiKakuGothic(LanvoDex.Graphics.PdfCjkFontFamily fontFamily, LanvoDex.Graphics.PdfFontStyle fontStyle, float size)
    {
        CidFont2 font = new CidFont2();
        CidWidthTable widths = new CidWidthTable(1000);
        font.SetWidthTable(widths);
        widths.Add(new WidthRange(1, 127, 500));
        widths.Add(new WidthRange(231, 632, 500));
        font.Ascent = 931f;
        font.Descent = -225f;
        font.Size = size;
        font.Height = font.Ascent - font.Descent;
        // As in CreateMonotypeHei, each branch returns the font itself, so no statement follows
        // the switch.
        switch (fontStyle & (LanvoDex.Graphics.PdfFontStyle.Italic | LanvoDex.Graphics.PdfFontStyle.Bold))
        {
            case LanvoDex.Graphics.PdfFontStyle.Bold:
                font.PostScriptName = LanvoDex.Actions.PdfNamedAction.b("尹簱怵⌷倹䘻屽㜿施", 18);
                return font;
            default:
                font.PostScriptName = LanvoDex.Actions.PdfNamedAction.b("尹簱怵⌷倹䘻屽㜿ⰿ策㡃ⰿ䨅䨷", 18);
                return font;
            case LanvoDex.Graphics.PdfFontStyle.Italic:
                font.PostScriptName = LanvoDex.Actions.PdfNamedAction.b("尹簱怵⌷倹䘻屽㜿ⰿ攳匵∷倹䘻屽㜿ⰿ䨅尷", 18);
                return font;
            case LanvoDex.Graphics.PdfFontStyle.Italic | LanvoDex.Graphics.PdfFontStyle.Bold:
                font.PostScriptName = LanvoDex.Actions.PdfNamedAction.b("尹簱怵⌷倹䘻屽㜿ⰿ攳匵∷倹䘻屽㜿ⰿ儳伵≷怹伻儽㜿栿儿", 18);
                return font;
        }
    }

    private static CidFont2 CreateHanyangSystemsShinMyeongJo(LanvoDex.Graphics.PdfCjkFontFamily fontFamily, LanvoDex.Graphics.PdfFontStyle fontStyle, float size)
    {
        CidFont2 font = new CidFont2();
        CidWidthTable widths = new CidWidthTable(1000);
        font.SetWidthTable(widths);
        widths.Add(new WidthRange(1, 127, 500));
        // These are the same two ranges as in CreateHanyangSystemsGothic; the two Hanyang builders
        // differ only in the names they assign.
        widths.Add(new WidthRange(8094, 8190, 500));
        font.Ascent = 931f;
        font.Descent = -225f;
        font.Size = size;
        font.Height = font.Ascent - font.Descent;
        // A style carrying both Bold and Italic matches the combined case below, not Bold or
        // Italic alone, because the masked value equals the combined constant.
        switch (fontStyle & (LanvoDex.Graphics.PdfFontStyle.Italic | LanvoDex.Graphics.PdfFontStyle.Bold))
        {
            case LanvoDex.Graphics.PdfFontStyle.Bold:
                font.PostScriptName = LanvoDex.Actions.PdfNamedAction.b("尹䀱憳嬵尷べ實", 13);
                break;
            case LanvoDex.Graphics.PdfFontStyle.Italic:
                font.PostScriptName = LanvoDex.Actions.PdfNamedAction.b("尹䀱憳嬵尷べ實ⰿ執", 13);
                break;
            case LanvoDex.Graphics.PdfFontStyle.Italic | LanvoDex.Graphics.PdfFontStyle.Bold:
                font.PostScriptName = LanvoDex.Actions.PdfNamedAction.b("尹䀱憳嬵尷べ實ⰿ匳䄵⼷憹䄻1⼽刿", 13);
                break;
            default:
                font.PostScriptName = LanvoDex.Actions.PdfNamedAction.b("尹䀱憳嬵尷べ實ⰿ匳䄵⼷憹䄻1⼽刿儳䴵∷", 13);
                break;
        }
        return font;
    }
}
