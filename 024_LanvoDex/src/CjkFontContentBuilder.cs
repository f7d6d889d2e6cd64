/// <summary>
/// Builds the font-description dictionary for one of seven fixed CJK font families.
/// CreateCjkFontContent picks a per-family builder, and each builder follows the same order: it
/// writes a bounding box through SetBoundingBox, then the shared entries taken from the CjkFontData
/// through AddCommonEntries (which ends with AddFlags), then that family's fixed numbers. Five
/// families share one set of fixed numbers and differ only in bounding box. The two Heisei families
/// use their own values, and only HeiseiKakuGothicW5 looks at the font style. No state is kept
/// between calls; each call fills and returns a new dictionary.
/// </summary>
internal sealed class CjkFontContentBuilder
{
    /// <summary>
    /// fontStyle is passed on only for HeiseiKakuGothicW5. The switch has no default, so a family
    /// outside these seven cases returns an empty dictionary and raises no exception.
    /// </summary>
    internal static PdfDictionary CreateCjkFontContent(LanvoDex.Graphics.PdfCjkFontFamily fontFamily, LanvoDex.Graphics.PdfFontStyle fontStyle, CjkFontData fontData)
    {
        PdfDictionary temp = new PdfDictionary();
        switch (fontFamily)
        {
            case LanvoDex.Graphics.PdfCjkFontFamily.HeiseiKakuGothicW5:
                {
                    AddHeiseiKakuGothicW5(temp, fontStyle, fontFamily, fontData);
                    break;
                }
            case LanvoDex.Graphics.PdfCjkFontFamily.HeiseiMinchoW3:
                {
                    AddHeiseiMinchoW3(temp, fontFamily, fontData);
                    break;
                }
            case LanvoDex.Graphics.PdfCjkFontFamily.HanyangSystemsGothicMedium:
                {
                    AddHanyangSystemsGothicMedium(temp, fontFamily, fontData);
                    break;
                }
            case LanvoDex.Graphics.PdfCjkFontFamily.HanyangSystemsShinMyeongJoMedium:
                {
                    AddHanyangSystemsShinMyeongJoMedium(temp, fontFamily, fontData);
                    break;
                }
            case LanvoDex.Graphics.PdfCjkFontFamily.MonotypeHeiMedium:
                {
                    AddMonotypeHeiMedium(temp, fontFamily, fontData);
                    break;
                }
            case LanvoDex.Graphics.PdfCjkFontFamily.MonotypeSungLight:
                {
                    AddMonotypeSungLight(temp, fontFamily, fontData);
                    break;
                }
            case LanvoDex.Graphics.PdfCjkFontFamily.SinoTypeSongLight:
                {
                    AddSinoTypeSongLight(temp, fontFamily, fontData);
                    break;
                }
        }

        // For every listed family, the dictionary holds the bounding box, the shared entries, the
        // flags and the family's fixed numbers.
        return temp;
    }

    /// <summary>
    /// This is the common pattern. AddHanyangSystemsShinMyeongJoMedium, AddSinoTypeSongLight and
    /// AddMonotypeHeiMedium write the same numbers in the same order and differ only in their
    /// rectangle.
    /// </summary>
    private static void AddMonotypeSungLight(PdfDictionary dictionary, LanvoDex.Graphics.PdfCjkFontFamily fontFamily, CjkFontData fontData)
    {
        System.Drawing.Rectangle bounds;
        // System.Drawing.Rectangle takes x, y, width and height, so this box starts at (-160,
        // -249) and spans 1175 by 1137.
        bounds = new System.Drawing.Rectangle(-160, -249, 1175, 1137);
        SetBoundingBox(dictionary, bounds);
        AddCommonEntries(dictionary, fontFamily, fontData);
        PdfNumber stem;
        // A single PdfNumber instance is stored under both spr312 and spr313.
        stem = new PdfNumber(93);
        dictionary.kjb(spr5746.spr312, (PdfObject2)stem);
        dictionary.kjb(spr5746.spr313, (PdfObject2)stem);
        PdfNumber width;
        width = new PdfNumber(1000);
        dictionary.kjb(spr5746.spr314, (PdfObject2)width);
        dictionary.kjb(spr5746.spr315, (PdfObject2)width);
        // These 880, 616 and 250 values are shared by the five non-Heisei families. Both Heisei
        // families use 718, 500 and 250 instead.
        dictionary.kjb(spr5746.spr316, (PdfObject2)new PdfNumber(880));
        dictionary.kjb(spr5746.spr317, (PdfObject2)new PdfNumber(616));
        dictionary.kjb(spr5746.spr318, (PdfObject2)new PdfNumber(250));
    }

    private static void AddHeiseiKakuGothicW5(PdfDictionary dictionary, LanvoDex.Graphics.PdfFontStyle fontStyle, LanvoDex.Graphics.PdfCjkFontFamily fontFamily, CjkFontData fontData)
    {
        System.Drawing.Rectangle bounds;
        System.Drawing.Rectangle italicBounds;
        bounds = new System.Drawing.Rectangle(-92, -250, 1102, 1172);
        italicBounds = new System.Drawing.Rectangle(-92, -250, 1102, 1932);
        // Masking keeps only the Bold and Italic bits, so the taller italic box is chosen only for
        // pure Italic. For example, Italic gives a height of 1932, while Bold|Italic masks to
        // Bold|Italic, which is not equal to Italic, so it gets the regular box with height 1172.
        // Regular and Bold also fall to the else branch.
        if ((fontStyle & (LanvoDex.Graphics.PdfFontStyle.Bold | LanvoDex.Graphics.PdfFontStyle.Italic)) == LanvoDex.Graphics.PdfFontStyle.Italic)
        {
            SetBoundingBox(dictionary, italicBounds);
        }
        else
        {
            SetBoundingBox(dictionary, bounds);
        }

        AddCommonEntries(dictionary, fontFamily, fontData);
        PdfNumber stem;
        stem = new PdfNumber(93);
        dictionary.kjb(spr5746.spr312, (PdfObject2)stem);
        dictionary.kjb(spr5746.spr313, (PdfObject2)stem);
        PdfNumber width;
        width = new PdfNumber(1000);
        // Unlike the shared pattern, spr314 gets 689 here, and the 1000 width is stored only under
        // spr315.
        dictionary.kjb(spr5746.spr314, (PdfObject2)new PdfNumber(689));
        dictionary.kjb(spr5746.spr315, (PdfObject2)width);
        dictionary.kjb(spr5746.spr316, (PdfObject2)new PdfNumber(718));
        dictionary.kjb(spr5746.spr317, (PdfObject2)new PdfNumber(500));
        dictionary.kjb(spr5746.spr318, (PdfObject2)new PdfNumber(250));
    }

    private static void AddHanyangSystemsShinMyeongJoMedium(PdfDictionary dictionary, LanvoDex.Graphics.PdfCjkFontFamily fontFamily, CjkFontData fontData)
    {
        System.Drawing.Rectangle bounds;
        bounds = new System.Drawing.Rectangle(0, -148, 1001, 1028);
        SetBoundingBox(dictionary, bounds);
        AddCommonEntries(dictionary, fontFamily, fontData);
        PdfNumber stem;
        stem = new PdfNumber(93);
        dictionary.kjb(spr5746.spr312, (PdfObject2)stem);
        dictionary.kjb(spr5746.spr313, (PdfObject2)stem);
        PdfNumber width;
        width = new PdfNumber(1000);
        dictionary.kjb(spr5746.spr314, (PdfObject2)width);
        dictionary.kjb(spr5746.spr315, (PdfObject2)width);
        dictionary.kjb(spr5746.spr316, (PdfObject2)new PdfNumber(880));
        dictionary.kjb(spr5746.spr317, (PdfObject2)new PdfNumber(616));
        dictionary.kjb(spr5746.spr318, (PdfObject2)new PdfNumber(250));
    }

    private static void AddHeiseiMinchoW3(PdfDictionary dictionary, LanvoDex.Graphics.PdfCjkFontFamily fontFamily, CjkFontData fontData)
    {
        System.Drawing.Rectangle bounds;
        bounds = new System.Drawing.Rectangle(-123, -257, 1124, 1167);
        SetBoundingBox(dictionary, bounds);
        AddCommonEntries(dictionary, fontFamily, fontData);
        PdfNumber stem;
        stem = new PdfNumber(93);
        dictionary.kjb(spr5746.spr312, (PdfObject2)stem);
        dictionary.kjb(spr5746.spr313, (PdfObject2)stem);
        PdfNumber width;
        width = new PdfNumber(1000);
        // Same layout as HeiseiKakuGothicW5 without the style check, but spr314 is 702 rather than
        // 689.
        dictionary.kjb(spr5746.spr314, (PdfObject2)new PdfNumber(702));
        dictionary.kjb(spr5746.spr315, (PdfObject2)width);
        dictionary.kjb(spr5746.spr316, (PdfObject2)new PdfNumber(718));
        dictionary.kjb(spr5746.spr317, (PdfObject2)new PdfNumber(500));
        dictionary.kjb(spr5746.spr318, (PdfObject2)new PdfNumber(250));
    }

    private static void AddSinoTypeSongLight(PdfDictionary dictionary, LanvoDex.Graphics.PdfCjkFontFamily fontFamily, CjkFontData fontData)
    {
        System.Drawing.Rectangle bounds;
        bounds = new System.Drawing.Rectangle(-25, -254, 1025, 1134);
        SetBoundingBox(dictionary, bounds);
        AddCommonEntries(dictionary, fontFamily, fontData);
        PdfNumber stem;
        stem = new PdfNumber(93);
        dictionary.kjb(spr5746.spr312, (PdfObject2)stem);
        dictionary.kjb(spr5746.spr313, (PdfObject2)stem);
        PdfNumber width;
        width = new PdfNumber(1000);
        dictionary.kjb(spr5746.spr314, (PdfObject2)width);
        dictionary.kjb(spr5746.spr315, (PdfObject2)width);
        dictionary.kjb(spr5746.spr316, (PdfObject2)new PdfNumber(880));
        dictionary.kjb(spr5746.spr317, (PdfObject2)new PdfNumber(616));
        dictionary.kjb(spr5746.spr318, (PdfObject2)new PdfNumber(250));
    }

    private static void AddMonotypeHeiMedium(PdfDictionary dictionary, LanvoDex.Graphics.PdfCjkFontFamily fontFamily, CjkFontData fontData)
    {
        System.Drawing.Rectangle bounds;
        bounds = new System.Drawing.Rectangle(-45, -250, 1060, 1137);
        SetBoundingBox(dictionary, bounds);
        AddCommonEntries(dictionary, fontFamily, fontData);
        PdfNumber stem;
        stem = new PdfNumber(93);
        dictionary.kjb(spr5746.spr312, (PdfObject2)stem);
        dictionary.kjb(spr5746.spr313, (PdfObject2)stem);
        PdfNumber width;
        width = new PdfNumber(1000);
        dictionary.kjb(spr5746.spr314, (PdfObject2)width);
        dictionary.kjb(spr5746.spr315, (PdfObject2)width);
        dictionary.kjb(spr5746.spr316, (PdfObject2)new PdfNumber(880));
        dictionary.kjb(spr5746.spr317, (PdfObject2)new PdfNumber(616));
        dictionary.kjb(spr5746.spr318, (PdfObject2)new PdfNumber(250));
    }

    private static void AddHanyangSystemsGothicMedium(PdfDictionary dictionary, LanvoDex.Graphics.PdfCjkFontFamily fontFamily, CjkFontData fontData)
    {
        System.Drawing.Rectangle bounds;
        bounds = new System.Drawing.Rectangle(-6, -145, 1009, 1025);
        SetBoundingBox(dictionary, bounds);
        AddCommonEntries(dictionary, fontFamily, fontData);
        // spr316 is written here with 4 and written again further down with 880.
        dictionary.kjb(spr5746.spr316, (PdfObject2)new PdfNumber(4));
        PdfNumber stem;
        stem = new PdfNumber(93);
        dictionary.kjb(spr5746.spr312, (PdfObject2)stem);
        dictionary.kjb(spr5746.spr313, (PdfObject2)stem);
        PdfNumber width;
        width = new PdfNumber(1000);
        dictionary.kjb(spr5746.spr314, (PdfObject2)width);
        dictionary.kjb(spr5746.spr315, (PdfObject2)width);
        dictionary.kjb(spr5746.spr316, (PdfObject2)new PdfNumber(880));
        dictionary.kjb(spr5746.spr317, (PdfObject2)new PdfNumber(616));
        dictionary.kjb(spr5746.spr318, (PdfObject2)new PdfNumber(250));
    }

    /// <summary>
    /// Every builder calls this after SetBoundingBox and before writing its own numbers. It
    /// converts fontData.xqm and the spr329 constant to names, writes a zero, then writes three
    /// numbers from fontData before adding the flags.
    /// </summary>
    private static void AddCommonEntries(PdfDictionary dictionary, LanvoDex.Graphics.PdfCjkFontFamily fontFamily, CjkFontData fontData)
    {
        dictionary.kjb(spr5746.spr318, (PdfObject2)new PdfName2(fontData.xqm));
        dictionary.kjb(spr5746.spr318, (PdfObject2)new PdfName2(spr5746.spr329));
        dictionary.kjb(spr5746.spr318, (PdfObject2)new PdfNumber(0));
        // The result of xqw() is viewed as FontMetrics3, and its xrd() value becomes a number
        // entry.
        dictionary.kjb(spr5746.spr318, (PdfObject2)new PdfNumber(((object)fontData.xqw() as FontMetrics3).xrd()));
        dictionary.kjb(spr5746.spr318, (PdfObject2)new PdfNumber(fontData.xqf));
        dictionary.kjb(spr5746.spr318, (PdfObject2)new PdfNumber(fontData.xqg));
        AddFlags(dictionary, fontFamily);
    }

    /// <summary>
    /// The flags group the families: HeiseiMinchoW3, HanyangSystemsShinMyeongJoMedium,
    /// MonotypeSungLight and SinoTypeSongLight get 6, and the three gothic and hei families get 4.
    /// </summary>
    private static void AddFlags(PdfDictionary dictionary, LanvoDex.Graphics.PdfCjkFontFamily fontFamily)
    {
        switch (fontFamily)
        {
            case LanvoDex.Graphics.PdfCjkFontFamily.HeiseiMinchoW3:
            case LanvoDex.Graphics.PdfCjkFontFamily.HanyangSystemsShinMyeongJoMedium:
            case LanvoDex.Graphics.PdfCjkFontFamily.MonotypeSungLight:
            case LanvoDex.Graphics.PdfCjkFontFamily.SinoTypeSongLight:
                {
                    dictionary.kjb(spr5746.spr341, (PdfObject2)new PdfNumber(6));
                    break;
                }

            case LanvoDex.Graphics.PdfCjkFontFamily.HeiseiKakuGothicW5:
            case LanvoDex.Graphics.PdfCjkFontFamily.HanyangSystemsGothicMedium:
            case LanvoDex.Graphics.PdfCjkFontFamily.MonotypeHeiMedium:
                {
                    dictionary.kjb(spr5746.spr341, (PdfObject2)new PdfNumber(4));
                    break;
                }

            default:
                {
                    // Every current caller passes a family that CreateCjkFontContent has already
                    // matched, so this is reached only if a builder is added for a family missing
                    // from the cases above. The message is spr311 followed by the family value.
                    throw new System.ArgumentException(spr5746.spr311 + fontFamily, spr5746.spr311);
                }
        }
    }

    private static void SetBoundingBox(PdfDictionary dictionary, System.Drawing.Rectangle bounds)
    {
        // The rectangle is turned into a PDF array by the PdfArray helper and stored under spr359.
        dictionary.kjb(spr5746.spr359, (PdfObject2)PdfArray.__n5feceb66ffc86f38d952786c(bounds));
    }
}
