/*
 * Builds a PDF font dictionary for one of seven CJK font families from fixed per-family numbers
 * plus values read from a FontMetrics2. CreateCjkFont creates an empty PdfDictionary and picks one
 * FillFontNTags helper by family. Each helper writes a bounding box through FillFontBbox, then
 * calls FillCommonFontTags, which adds entries from the metrics and ends with FillFlags, and then
 * sets its own constants. Every entry name comes from PdfNamedAction.b with the calling method's
 * own key integer. The class keeps no state, and all output goes into the one dictionary passed
 * down from CreateCjkFont.
 */
using System;

using System.Drawing;

using LanvoDex.Actions;

using LanvoDex.Graphics;

/// <summary>

/// Font object factory.

/// </summary>

internal sealed class CjkWidthWriter

{

    #region CJK

    /// <summary>

    /// Creates CJK font.

    /// </summary>

    /// <param name="fontFamily">Font family to be used to create font.</param>

    /// <param name="fontStyle">Font style to apply</param>

    /// <param name="fontMetrics">Font metrics.</param>

    /// <returns>Font dictionary object.</returns>

    internal static PdfDictionary CreateCjkFont(PdfCjkFontFamily fontFamily, PdfFontStyle fontStyle, FontMetrics2 fontMetrics)

    {

        // This dictionary is the only object written to on every path; it is passed to exactly one
        // helper and then returned to the caller.
        PdfDictionary fontDictionary = new PdfDictionary();

        // There is no default branch, so a family outside these seven cases returns the empty
        // dictionary and raises no exception.
        switch (fontFamily)

        {

            case PdfCjkFontFamily.HeiseiMinchoW3:

                FillFont3Tags(fontDictionary, fontFamily, fontMetrics);

                break;

            case PdfCjkFontFamily.HeiseiKakuGothicW5:

                FillFont4Tags(fontDictionary, fontStyle, fontFamily, fontMetrics);

                break;

            case PdfCjkFontFamily.HanyangSystemsGothicMedium:

                FillFont1Tags(fontDictionary, fontFamily, fontMetrics);

                break;

            case PdfCjkFontFamily.HanyangSystemsShinMyeongJoMedium:

                FillFont6Tags(fontDictionary, fontFamily, fontMetrics);

                break;

            case PdfCjkFontFamily.MonotypeSungLight:

                FillFont5Tags(fontDictionary, fontFamily, fontMetrics);

                break;

            case PdfCjkFontFamily.SinoTypeSongLight:

                FillFont2Tags(fontDictionary, fontFamily, fontMetrics);

                break;

            case PdfCjkFontFamily.MonotypeHeiMedium:

                FillFont0Tags(fontDictionary, fontFamily, fontMetrics);

                break;

        }

        return fontDictionary;

    }



    /// <summary>

    /// Fills Font5 tags.

    /// </summary>

    /// <param name="fontDictionary">Font dictionary.</param>

    /// <param name="fontFamily">Font family.</param>

    /// <param name="fontMetrics">Font metrics.</param>

    private static void FillFont5Tags(PdfDictionary fontDictionary,
        PdfCjkFontFamily fontFamily, FontMetrics2 fontMetrics)

    {

        // Each SetProperty below gets its entry name from PdfNamedAction.b with this key of 10, so
        // changing the key changes every name this method writes.
        int key = 10;

        // System.Drawing.Rectangle takes x, y, width and height, so this box spans x from -160 to
        // 1015 (-160 + 1175) and y from -249 to 888 (-249 + 1137).
        Rectangle fontBbox2 = new Rectangle(-160, -249, 1175, 1137);

        // The box is written before the common entries, so FillCommonFontTags and FillFlags add to
        // a dictionary that already holds it.
        FillFontBbox(fontDictionary, fontBbox2);

        FillCommonFontTags(fontDictionary, fontFamily, fontMetrics);

        // The same PdfNumber object is handed to the next two SetProperty calls; the same is done
        // with height below.
        PdfNumber stem = new PdfNumber(93);

        fontDictionary.SetProperty(PdfNamedAction.b("", key), stem);

        fontDictionary.SetProperty(PdfNamedAction.b("", key), stem);

        PdfNumber height = new PdfNumber(1000);

        fontDictionary.SetProperty(PdfNamedAction.b("", key), height);

        fontDictionary.SetProperty(PdfNamedAction.b("", key), height);

        // These trailing constants, 880, 616 and 250, match those in FillFont6Tags, FillFont2Tags,
        // FillFont0Tags and FillFont1Tags, while FillFont4Tags and FillFont3Tags use 718, 500 and
        // 250 instead.
        fontDictionary.SetProperty(PdfNamedAction.b("", key), new PdfNumber(880));

        fontDictionary.SetProperty(PdfNamedAction.b("", key), new PdfNumber(616));

        fontDictionary.SetProperty(PdfNamedAction.b("", key), new PdfNumber(250));

    }



    /// <summary>

    /// Fills Font4 tags.

    /// </summary>

    /// <param name="fontDictionary">Font dictionary.</param>

    /// <param name="fontStyle">Font style.</param>

    /// <param name="fontFamily">Font family.</param>

    /// <param name="fontMetrics">Font metrics.</param>

    private static void FillFont4Tags(PdfDictionary fontDictionary, PdfFontStyle fontStyle,
        PdfCjkFontFamily fontFamily, FontMetrics2 fontMetrics)

    {

        // Key 9 feeds every PdfNamedAction.b call in this method, including the one inside
        // FillFontBbox only through that method's own key, not this one.
        int key = 9;

        // Both boxes share origin (-92, -250) and width 1102, so both span x from -92 to 1010;
        // only the height differs, giving a top edge at y = 922 here and y = 1682 for fontBbox3.
        Rectangle fontBbox2 = new Rectangle(-92, -250, 1102, 1172);

        Rectangle fontBbox3 = new Rectangle(-92, -250, 1102, 1932);

        // Masking with Bold | Italic ignores any other style bits, so a style with Italic and not
        // Bold selects fontBbox3; Bold | Italic masks to both bits, fails the equality and falls
        // back to fontBbox2, as does a style with neither bit.
        if ((fontStyle & (PdfFontStyle.Bold | PdfFontStyle.Italic)) == PdfFontStyle.Italic)

        {

            FillFontBbox(fontDictionary, fontBbox3);

        }

        else

        {

            FillFontBbox(fontDictionary, fontBbox2);

        }

        // This is the only helper whose output also depends on fontStyle; the style affects just
        // the bounding box chosen above.
        FillCommonFontTags(fontDictionary, fontFamily, fontMetrics);

        PdfNumber stem = new PdfNumber(93);

        fontDictionary.SetProperty(PdfNamedAction.b("", key), stem);

        fontDictionary.SetProperty(PdfNamedAction.b("", key), stem);

        PdfNumber height = new PdfNumber(1000);

        // Unlike the 1000, 1000 pair used by most helpers, this method writes 689 before height;
        // FillFont3Tags writes 702 in the same position.
        fontDictionary.SetProperty(PdfNamedAction.b("", key), new PdfNumber(689));

        fontDictionary.SetProperty(PdfNamedAction.b("", key), height);

        fontDictionary.SetProperty(PdfNamedAction.b("", key), new PdfNumber(718));

        fontDictionary.SetProperty(PdfNamedAction.b("", key), new PdfNumber(500));

        fontDictionary.SetProperty(PdfNamedAction.b("", key), new PdfNumber(250));

    }



    /// <summary>

    /// Fills Font6 tags.

    /// </summary>

    /// <param name="fontDictionary">Font dictionary.</param>

    /// <param name="fontFamily">Font family.</param>

    /// <param name="fontMetrics">Font metrics.</param>

    private static void FillFont6Tags(PdfDictionary fontDictionary,
        PdfCjkFontFamily fontFamily, FontMetrics2 fontMetrics)

    {

        // FillFont6Tags and FillFont3Tags both use key 1, so they pass the same arguments to
        // PdfNamedAction.b.
        int key = 1;

        // With x, y, width and height, this box spans x from 0 to 1001 and y from -148 to 880.
        Rectangle fontBbox2 = new Rectangle(0, -148, 1001, 1028);

        FillFontBbox(fontDictionary, fontBbox2);

        FillCommonFontTags(fontDictionary, fontFamily, fontMetrics);

        PdfNumber stem = new PdfNumber(93);

        fontDictionary.SetProperty(PdfNamedAction.b("", key), stem);

        fontDictionary.SetProperty(PdfNamedAction.b("", key), stem);

        PdfNumber height = new PdfNumber(1000);

        fontDictionary.SetProperty(PdfNamedAction.b("", key), height);

        fontDictionary.SetProperty(PdfNamedAction.b("", key), height);

        fontDictionary.SetProperty(PdfNamedAction.b("", key), new PdfNumber(880));

        fontDictionary.SetProperty(PdfNamedAction.b("", key), new PdfNumber(616));

        fontDictionary.SetProperty(PdfNamedAction.b("", key), new PdfNumber(250));

    }



    /// <summary>

    /// Fills Font3 tags.

    /// </summary>

    /// <param name="fontDictionary">Font dictionary.</param>

    /// <param name="fontFamily">Font family.</param>

    /// <param name="fontMetrics">Font metrics.</param>

    private static void FillFont3Tags(PdfDictionary fontDictionary,
        PdfCjkFontFamily fontFamily, FontMetrics2 fontMetrics)

    {

        int key = 1;

        // This box spans x from -123 to 1001 (-123 + 1124) and y from -257 to 910 (-257 + 1167).
        Rectangle fontBbox2 = new Rectangle(-123, -257, 1124, 1167);

        FillFontBbox(fontDictionary, fontBbox2);

        FillCommonFontTags(fontDictionary, fontFamily, fontMetrics);

        PdfNumber stem = new PdfNumber(93);

        fontDictionary.SetProperty(PdfNamedAction.b("", key), stem);

        fontDictionary.SetProperty(PdfNamedAction.b("", key), stem);

        PdfNumber height = new PdfNumber(1000);

        // This and the following constants, 702, height, 718, 500 and 250, follow the same pattern
        // as FillFont4Tags apart from 702 in place of 689.
        fontDictionary.SetProperty(PdfNamedAction.b("", key), new PdfNumber(702));

        fontDictionary.SetProperty(PdfNamedAction.b("", key), height);

        fontDictionary.SetProperty(PdfNamedAction.b("", key), new PdfNumber(718));

        fontDictionary.SetProperty(PdfNamedAction.b("", key), new PdfNumber(500));

        fontDictionary.SetProperty(PdfNamedAction.b("", key), new PdfNumber(250));

    }



    /// <summary>

    /// Fills Font2 tags.

    /// </summary>

    /// <param name="fontDictionary">Font dictionary.</param>

    /// <param name="fontFamily">Font family.</param>

    /// <param name="fontMetrics">Font metrics.</param>

    private static void FillFont2Tags(PdfDictionary fontDictionary,
        PdfCjkFontFamily fontFamily, FontMetrics2 fontMetrics)

    {

        // Key 16 is the largest key used in this class; each call in this method passes it
        // unchanged.
        int key = 16;

        // This box spans x from -25 to 1000 (-25 + 1025) and y from -254 to 880 (-254 + 1134).
        Rectangle fontBbox2 = new Rectangle(-25, -254, 1025, 1134);

        FillFontBbox(fontDictionary, fontBbox2);

        FillCommonFontTags(fontDictionary, fontFamily, fontMetrics);

        PdfNumber stem = new PdfNumber(93);

        fontDictionary.SetProperty(PdfNamedAction.b("", key), stem);

        fontDictionary.SetProperty(PdfNamedAction.b("", key), stem);

        PdfNumber height = new PdfNumber(1000);

        fontDictionary.SetProperty(PdfNamedAction.b("", key), height);

        fontDictionary.SetProperty(PdfNamedAction.b("", key), height);

        fontDictionary.SetProperty(PdfNamedAction.b("", key), new PdfNumber(880));

        fontDictionary.SetProperty(PdfNamedAction.b("", key), new PdfNumber(616));

        fontDictionary.SetProperty(PdfNamedAction.b("", key), new PdfNumber(250));

    }



    /// <summary>

    /// Fills Font0 tags.

    /// </summary>

    /// <param name="fontDictionary">Font dictionary.</param>

    /// <param name="fontFamily">Font family.</param>

    /// <param name="fontMetrics">Font metrics.</param>

    private static void FillFont0Tags(PdfDictionary fontDictionary,
        PdfCjkFontFamily fontFamily, FontMetrics2 fontMetrics)

    {

        // Key 12 is used only by this helper.
        int key = 12;

        // This box spans x from -45 to 1015 (-45 + 1060) and y from -250 to 887 (-250 + 1137).
        Rectangle fontBbox2 = new Rectangle(-45, -250, 1060, 1137);

        FillFontBbox(fontDictionary, fontBbox2);

        FillCommonFontTags(fontDictionary, fontFamily, fontMetrics);

        PdfNumber stem = new PdfNumber(93);

        fontDictionary.SetProperty(PdfNamedAction.b("", key), stem);

        fontDictionary.SetProperty(PdfNamedAction.b("", key), stem);

        PdfNumber height = new PdfNumber(1000);

        fontDictionary.SetProperty(PdfNamedAction.b("", key), height);

        fontDictionary.SetProperty(PdfNamedAction.b("", key), height);

        fontDictionary.SetProperty(PdfNamedAction.b("", key), new PdfNumber(880));

        fontDictionary.SetProperty(PdfNamedAction.b("", key), new PdfNumber(616));

        fontDictionary.SetProperty(PdfNamedAction.b("", key), new PdfNumber(250));

    }



    /// <summary>

    /// Fills Font1 tags.

    /// </summary>

    /// <param name="fontDictionary">Font dictionary.</param>

    /// <param name="fontFamily">Font family.</param>

    /// <param name="fontMetrics">Font metrics.</param>

    private static void FillFont1Tags(PdfDictionary fontDictionary,
        PdfCjkFontFamily fontFamily, FontMetrics2 fontMetrics)

    {

        // Key 2 is used only by this helper.
        int key = 2;

        // This box spans x from -6 to 1003 (-6 + 1009) and y from -145 to 880 (-145 + 1025).
        Rectangle fontBbox2 = new Rectangle(-6, -145, 1009, 1025);

        FillFontBbox(fontDictionary, fontBbox2);

        FillCommonFontTags(fontDictionary, fontFamily, fontMetrics);

        // This helper alone writes an extra number, 4, after the common entries and before the
        // stem pair; the other helpers go straight to the stem value.
        fontDictionary.SetProperty(PdfNamedAction.b("", key), new PdfNumber(4));

        PdfNumber stem = new PdfNumber(93);

        fontDictionary.SetProperty(PdfNamedAction.b("", key), stem);

        fontDictionary.SetProperty(PdfNamedAction.b("", key), stem);

        PdfNumber height = new PdfNumber(1000);

        fontDictionary.SetProperty(PdfNamedAction.b("", key), height);

        fontDictionary.SetProperty(PdfNamedAction.b("", key), height);

        fontDictionary.SetProperty(PdfNamedAction.b("", key), new PdfNumber(880));

        fontDictionary.SetProperty(PdfNamedAction.b("", key), new PdfNumber(616));

        fontDictionary.SetProperty(PdfNamedAction.b("", key), new PdfNumber(250));

    }



    /// <summary>

    /// Fills common CJK tags.

    /// </summary>

    /// <param name="fontDictionary">Font dictionary.</param>

    /// <param name="fontFamily">Font family.</param>

    /// <param name="fontMetrics">Font metrics.</param>

    private static void FillCommonFontTags(PdfDictionary fontDictionary,
        PdfCjkFontFamily fontFamily, FontMetrics2 fontMetrics)

    {

        // Key 0 is shared by every call here; FillFlags then continues with its own key of 8.
        int key = 0;

        // fontMetrics must not be null, since Style, Widths(), Ascender and Descender are all read
        // from it in this method and a null reference throws NullReferenceException on the first
        // access.
        fontDictionary.SetProperty(PdfNamedAction.b("", key), new PdfName(fontMetrics.Style));

        // This value is a PdfName built from a second PdfNamedAction.b call with the same key, not
        // from the metrics or the family.
        fontDictionary.SetProperty(PdfNamedAction.b("", key), new PdfName(PdfNamedAction.b("", key)));

        fontDictionary.SetProperty(PdfNamedAction.b("", key), new PdfNumber(0));

        // Widths() is cast with as, so a result that is not a RangeList becomes null and the
        // DefaultValue() call throws NullReferenceException; FontMetrics2 must supply a RangeList
        // here.
        fontDictionary.SetProperty(PdfNamedAction.b("", key), new PdfNumber((fontMetrics.Widths() as RangeList).DefaultValue()));

        fontDictionary.SetProperty(PdfNamedAction.b("", key), new PdfNumber(fontMetrics.Ascender));

        fontDictionary.SetProperty(PdfNamedAction.b("", key), new PdfNumber(fontMetrics.Descender));

        // FillFlags runs last, so if it throws for an unlisted family, the bounding box and the
        // entries above are already in the dictionary.
        FillFlags(fontDictionary, fontFamily);

    }



    /// <summary>

    /// Fills the font flags.

    /// </summary>

    /// <param name="fontDictionary">Font dictionary.</param>

    /// <param name="fontFamily">Font family to be used to create font.</param>

    private static void FillFlags(PdfDictionary fontDictionary, PdfCjkFontFamily fontFamily)

    {

        // Key 8 names the flags entry and is also passed as the parameter name of the exception
        // below.
        int key = 8;

        // Every family CreateCjkFont dispatches appears in one of the two groups, so calls coming
        // from CreateCjkFont always set a number here and do not reach the default branch.
        switch (fontFamily)

        {

            case PdfCjkFontFamily.HeiseiMinchoW3:

            case PdfCjkFontFamily.HanyangSystemsShinMyeongJoMedium:

            case PdfCjkFontFamily.MonotypeSungLight:

            case PdfCjkFontFamily.SinoTypeSongLight:

                // The four families in this group get 6 and the three in the next group get 4; no
                // family gets both.
                fontDictionary.SetProperty(PdfNamedAction.b("", key), new PdfNumber(6));

                break;

            case PdfCjkFontFamily.HeiseiKakuGothicW5:

            case PdfCjkFontFamily.HanyangSystemsGothicMedium:

            case PdfCjkFontFamily.MonotypeHeiMedium:

                fontDictionary.SetProperty(PdfNamedAction.b("", key), new PdfNumber(4));

                break;

            // ArgumentException's second argument is the parameter name, here taken from
            // PdfNamedAction.b with this method's key.
            default:

                throw new ArgumentException("Unsupported font type:" + fontFamily, PdfNamedAction.b("", key));

        }

    }



    /// <summary>

    /// Fills the font bounding box.

    /// </summary>

    /// <param name="fontDictionary">Font dictionary.</param>

    /// <param name="fontBbox">Font bounding box.</param>

    private static void FillFontBbox(PdfDictionary fontDictionary, Rectangle fontBbox)

    {

        // Key 4 is used only for the bounding box entry, whose value PdfArray.FromRectangle builds
        // from the Rectangle the caller passes.
        int key = 4;

        fontDictionary.SetProperty(PdfNamedAction.b("", key),

            PdfArray.FromRectangle(fontBbox));

    }

    #endregion

}
