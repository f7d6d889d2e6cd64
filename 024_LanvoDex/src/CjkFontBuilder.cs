/*
 * Builds a PDF dictionary for one of seven CJK font families by writing a family-specific bounding
 * box, shared entries taken from the supplied metrics, and a fixed series of numeric values.
 * BuildCjkFont creates the dictionary and dispatches on the family. Each family setter writes its
 * box first, then calls SetBaseEntries, which ends by calling SetCMapName, and then writes its own
 * numbers. Every key comes from a PdfNamedAction.b call, and several setters reuse one PdfNumber
 * instance for more than one entry.
 */
using System;
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.Graphics;

internal sealed class CjkFontBuilder
{
    /// <summary>
    /// Crate a new cjk font component.
    /// </summary>
    internal static PdfDictionary BuildCjkFont(PdfCjkFontFamily cjkFontFamily, PdfFontStyle fontStyle, TextMetrics3 fontCharacterWidths)
    {
        PdfDictionary component = new PdfDictionary();
        // A family value not matched by any case writes nothing and the new dictionary is returned
        // as created; the ArgumentException in SetCMapName is only reachable through the family
        // setters.
        switch (cjkFontFamily)
        {
            case PdfCjkFontFamily.HeiseiKakuGothicW5:
                SetHeiseiKakuGothicW5(component, fontStyle, cjkFontFamily, fontCharacterWidths);
                break;
            case PdfCjkFontFamily.HeiseiMinchoW3:
                SetHeiseiMinchoW3(component, cjkFontFamily, fontCharacterWidths);
                break;
            case PdfCjkFontFamily.HanyangSystemsGothicMedium:
                SetHanyangSystemsGothicMedium(component, cjkFontFamily, fontCharacterWidths);
                break;
            case PdfCjkFontFamily.HanyangSystemsShinMyeongJoMedium:
                SetHanyangSystemsShinMyeongJoMedium(component, cjkFontFamily, fontCharacterWidths);
                break;
            case PdfCjkFontFamily.SinoTypeSongLight:
                SetSinoTypeSongLight(component, cjkFontFamily, fontCharacterWidths);
                break;
            case PdfCjkFontFamily.MonotypeSungLight:
                SetMonotypeSungLight(component, cjkFontFamily, fontCharacterWidths);
                break;
            case PdfCjkFontFamily.MonotypeHeiMedium:
                SetMonotypeHeiMedium(component, cjkFontFamily, fontCharacterWidths);
                break;
        }
        return component;
    }

    #region Heisei Kaku Gothic W5

    /// <summary>
    /// Only this setter reads fontStyle; every other family gets a single bounding box whatever the
    /// style.
    /// </summary>
    private static void SetHeiseiKakuGothicW5(PdfDictionary encoding, PdfFontStyle fontStyle, PdfCjkFontFamily cjkFontFamily, TextMetrics3 fontCharacterWidths)
    {
        // Both boxes share origin and width and differ only in height, 1172 here against 1932 in
        // the second.
        Rectangle rectangle = new Rectangle(-92, -250, 1102, 1172);
        Rectangle rectangle2 = new Rectangle(-92, -250, 1102, 1932);
        // Masking with Bold|Italic means only Italic without Bold picks the taller box: Italic
        // gives Italic and matches, but Bold|Italic masks to Bold|Italic, which does not match and
        // falls to the regular box.
        if ((fontStyle & (PdfFontStyle.Bold | PdfFontStyle.Italic)) == PdfFontStyle.Italic)
        {
            SetBoundingBox(encoding, rectangle2);
        }
        else
        {
            SetBoundingBox(encoding, rectangle);
        }
        // Base entries follow the bounding box and come before the family numbers, so this order
        // of writes is the same in every setter.
        SetBaseEntries(encoding, cjkFontFamily, fontCharacterWidths);
        // One PdfNumber instance of 93 is stored under two entries.
        PdfNumber pdfNumber = new PdfNumber(93);
        encoding.SetValue2(PdfNamedAction.b("", 1), pdfNumber);
        encoding.SetValue2(PdfNamedAction.b("", 1), pdfNumber);
        // The 1000 value is created here but written second, after 689.
        PdfNumber pdfInteger = new PdfNumber(1000);
        encoding.SetValue2(PdfNamedAction.b("", 1), new PdfNumber(689));
        encoding.SetValue2(PdfNamedAction.b("", 1), pdfInteger);
        encoding.SetValue2(PdfNamedAction.b("", 1), new PdfNumber(718));
        encoding.SetValue2(PdfNamedAction.b("", 1), new PdfNumber(500));
        encoding.SetValue2(PdfNamedAction.b("", 1), new PdfNumber(250));
    }

    #endregion

    #region Heisei Mincho W3

    /// <summary>
    /// Same sequence as the Gothic W5 setter but with one fixed box, 702 in place of 689, and 10
    /// passed to every key lookup.
    /// </summary>
    private static void SetHeiseiMinchoW3(PdfDictionary encoding, PdfCjkFontFamily cjkFontFamily, TextMetrics3 fontCharacterWidths)
    {
        Rectangle rectangle = new Rectangle(-123, -257, 1124, 1167);
        SetBoundingBox(encoding, rectangle);
        SetBaseEntries(encoding, cjkFontFamily, fontCharacterWidths);
        PdfNumber pdfNumber = new PdfNumber(93);
        encoding.SetValue2(PdfNamedAction.b("", 10), pdfNumber);
        encoding.SetValue2(PdfNamedAction.b("", 10), pdfNumber);
        PdfNumber pdfInteger = new PdfNumber(1000);
        // Values are built up front and written in the order 702, 1000, 718, 500, 250.
        PdfNumber pdfInteger2 = new PdfNumber(702);
        PdfNumber pdfInteger3 = new PdfNumber(718);
        PdfNumber pdfInteger4 = new PdfNumber(500);
        PdfNumber pdfInteger5 = new PdfNumber(250);
        encoding.SetValue2(PdfNamedAction.b("", 10), pdfInteger2);
        encoding.SetValue2(PdfNamedAction.b("", 10), pdfInteger);
        encoding.SetValue2(PdfNamedAction.b("", 10), pdfInteger3);
        encoding.SetValue2(PdfNamedAction.b("", 10), pdfInteger4);
        encoding.SetValue2(PdfNamedAction.b("", 10), pdfInteger5);
    }

    #endregion

    #region Hanyang Systems Shin Myeong Jo Medium

    /// <summary>
    /// Writes 1000 under two entries, then 880, 616 and 250; the Gothic Medium, Sung Light, Song
    /// Light and Hei Medium setters repeat this sequence with their own box and lookup argument.
    /// </summary>
    private static void SetHanyangSystemsShinMyeongJoMedium(PdfDictionary encoding, PdfCjkFontFamily cjkFontFamily, TextMetrics3 fontCharacterWidths)
    {
        // The box starts at x = 0, so unlike the other families it has no negative left edge.
        Rectangle rectangle = new Rectangle(0, -148, 1001, 1028);
        SetBoundingBox(encoding, rectangle);
        SetBaseEntries(encoding, cjkFontFamily, fontCharacterWidths);
        PdfNumber pdfNumber = new PdfNumber(93);
        encoding.SetValue2(PdfNamedAction.b("", 16), pdfNumber);
        encoding.SetValue2(PdfNamedAction.b("", 16), pdfNumber);
        PdfNumber pdfInteger = new PdfNumber(1000);
        encoding.SetValue2(PdfNamedAction.b("", 16), pdfInteger);
        encoding.SetValue2(PdfNamedAction.b("", 16), pdfInteger);
        PdfNumber pdfInteger2 = new PdfNumber(880);
        PdfNumber pdfInteger3 = new PdfNumber(616);
        PdfNumber pdfInteger4 = new PdfNumber(250);
        encoding.SetValue2(PdfNamedAction.b("", 16), pdfInteger2);
        encoding.SetValue2(PdfNamedAction.b("", 16), pdfInteger3);
        encoding.SetValue2(PdfNamedAction.b("", 16), pdfInteger4);
    }

    #endregion

    #region Hanyang Systems Gothic Medium

    /// <summary>
    /// Differs from the shared sequence by one extra entry of 4, written before the two 93 entries.
    /// </summary>
    private static void SetHanyangSystemsGothicMedium(PdfDictionary encoding, PdfCjkFontFamily cjkFontFamily, TextMetrics3 fontCharacterWidths)
    {
        Rectangle rectangle = new Rectangle(-6, -145, 1009, 1025);
        SetBoundingBox(encoding, rectangle);
        SetBaseEntries(encoding, cjkFontFamily, fontCharacterWidths);
        PdfNumber pdfInteger = new PdfNumber(4);
        encoding.SetValue2(PdfNamedAction.b("", 4), pdfInteger);
        PdfNumber pdfNumber = new PdfNumber(93);
        encoding.SetValue2(PdfNamedAction.b("", 4), pdfNumber);
        encoding.SetValue2(PdfNamedAction.b("", 4), pdfNumber);
        PdfNumber pdfInteger2 = new PdfNumber(1000);
        PdfNumber pdfInteger3 = new PdfNumber(880);
        PdfNumber pdfInteger4 = new PdfNumber(616);
        PdfNumber pdfInteger5 = new PdfNumber(250);
        encoding.SetValue2(PdfNamedAction.b("", 4), pdfInteger2);
        encoding.SetValue2(PdfNamedAction.b("", 4), pdfInteger2);
        encoding.SetValue2(PdfNamedAction.b("", 4), pdfInteger3);
        encoding.SetValue2(PdfNamedAction.b("", 4), pdfInteger4);
        encoding.SetValue2(PdfNamedAction.b("", 4), pdfInteger5);
    }
    #endregion

    #region Monotype Sung Light

    /// <summary>
    /// Uses the widest box of all families, from -160 to a width of 1175.
    /// </summary>
    private static void SetMonotypeSungLight(PdfDictionary encoding, PdfCjkFontFamily cjkFontFamily, TextMetrics3 fontCharacterWidths)
    {
        Rectangle rectangle = new Rectangle(-160, -249, 1175, 1137);
        SetBoundingBox(encoding, rectangle);
        SetBaseEntries(encoding, cjkFontFamily, fontCharacterWidths);
        PdfNumber pdfNumber = new PdfNumber(93);
        encoding.SetValue2(PdfNamedAction.b("", 5), pdfNumber);
        encoding.SetValue2(PdfNamedAction.b("", 5), pdfNumber);
        PdfNumber pdfInteger = new PdfNumber(1000);
        encoding.SetValue2(PdfNamedAction.b("", 5), pdfInteger);
        encoding.SetValue2(PdfNamedAction.b("", 5), pdfInteger);
        PdfNumber pdfInteger2 = new PdfNumber(880);
        PdfNumber pdfInteger3 = new PdfNumber(616);
        PdfNumber pdfInteger4 = new PdfNumber(250);
        encoding.SetValue2(PdfNamedAction.b("", 5), pdfInteger2);
        encoding.SetValue2(PdfNamedAction.b("", 5), pdfInteger3);
        encoding.SetValue2(PdfNamedAction.b("", 5), pdfInteger4);
    }
    #endregion

    #region Sino Type Song Light

    /// <summary>
    /// Shares the 880, 616, 250 tail with the Hanyang and Monotype setters; only the box and the
    /// lookup argument 2 differ.
    /// </summary>
    private static void SetSinoTypeSongLight(PdfDictionary encoding, PdfCjkFontFamily cjkFontFamily, TextMetrics3 fontCharacterWidths)
    {
        Rectangle rectangle = new Rectangle(-25, -254, 1025, 1134);
        SetBoundingBox(encoding, rectangle);
        SetBaseEntries(encoding, cjkFontFamily, fontCharacterWidths);
        PdfNumber pdfNumber = new PdfNumber(93);
        encoding.SetValue2(PdfNamedAction.b("", 2), pdfNumber);
        encoding.SetValue2(PdfNamedAction.b("", 2), pdfNumber);
        PdfNumber pdfInteger = new PdfNumber(1000);
        encoding.SetValue2(PdfNamedAction.b("", 2), pdfInteger);
        encoding.SetValue2(PdfNamedAction.b("", 2), pdfInteger);
        PdfNumber pdfInteger2 = new PdfNumber(880);
        PdfNumber pdfInteger3 = new PdfNumber(616);
        PdfNumber pdfInteger4 = new PdfNumber(250);
        encoding.SetValue2(PdfNamedAction.b("", 2), pdfInteger2);
        encoding.SetValue2(PdfNamedAction.b("", 2), pdfInteger3);
        encoding.SetValue2(PdfNamedAction.b("", 2), pdfInteger4);
    }
    #endregion

    #region Monotype Hei Medium

    /// <summary>
    /// Hei Medium uses 17 for its key lookups and falls in the same SetCMapName group as the two
    /// gothic families.
    /// </summary>
    private static void SetMonotypeHeiMedium(PdfDictionary encoding, PdfCjkFontFamily cjkFontFamily, TextMetrics3 fontCharacterWidths)
    {
        Rectangle rectangle = new Rectangle(-45, -250, 1060, 1137);
        SetBoundingBox(encoding, rectangle);
        SetBaseEntries(encoding, cjkFontFamily, fontCharacterWidths);
        PdfNumber pdfNumber = new PdfNumber(93);
        encoding.SetValue2(PdfNamedAction.b("", 17), pdfNumber);
        encoding.SetValue2(PdfNamedAction.b("", 17), pdfNumber);
        PdfNumber pdfInteger = new PdfNumber(1000);
        encoding.SetValue2(PdfNamedAction.b("", 17), pdfInteger);
        encoding.SetValue2(PdfNamedAction.b("", 17), pdfInteger);
        PdfNumber pdfInteger2 = new PdfNumber(880);
        PdfNumber pdfInteger3 = new PdfNumber(616);
        PdfNumber pdfInteger4 = new PdfNumber(250);
        encoding.SetValue2(PdfNamedAction.b("", 17), pdfInteger2);
        encoding.SetValue2(PdfNamedAction.b("", 17), pdfInteger3);
        encoding.SetValue2(PdfNamedAction.b("", 17), pdfInteger4);
    }
    #endregion

    /// <summary>
    /// Writes six entries and then the CMap value, so every family dictionary carries these entries
    /// whichever setter calls it.
    /// </summary>
    private static void SetBaseEntries(PdfDictionary encoding, PdfCjkFontFamily cjkFontFamily, TextMetrics3 fontCharacterWidths)
    {
        // The PostScript name of the supplied metrics becomes a PdfName value.
        encoding.SetValue2(PdfNamedAction.b("", 1), new PdfName(fontCharacterWidths.PostScriptName));
        encoding.SetValue2(PdfNamedAction.b("", 1), new PdfName(PdfNamedAction.b("", 1)));
        encoding.SetValue2(PdfNamedAction.b("", 1), new PdfNumber(0));
        // The result of Widths() is cast with as; if it is not a FontDataProvider the cast yields
        // null and calling xrd throws NullReferenceException.
        encoding.SetValue2(PdfNamedAction.b("", 1), new PdfNumber((fontCharacterWidths.Widths() as FontDataProvider).xrd()));
        // Ascent and descent go in as the metrics object reports them, with no scaling.
        encoding.SetValue2(PdfNamedAction.b("", 1), new PdfNumber(fontCharacterWidths.AscentUnits));
        encoding.SetValue2(PdfNamedAction.b("", 1), new PdfNumber(fontCharacterWidths.DescentUnits));
        SetCMapName(encoding, cjkFontFamily);
    }

    /// <summary>
    /// Maps each family to one of two numbers: 4 for Hei Medium, Kaku Gothic W5 and Hanyang Gothic
    /// Medium, and 6 for the four remaining families.
    /// </summary>
    private static void SetCMapName(PdfDictionary encoding, PdfCjkFontFamily cjkFontFamily)
    {
        switch (cjkFontFamily)
        {
            case PdfCjkFontFamily.MonotypeHeiMedium:
            case PdfCjkFontFamily.HeiseiKakuGothicW5:
            case PdfCjkFontFamily.HanyangSystemsGothicMedium:
                encoding.SetValue2(PdfNamedAction.b("", 8), new PdfNumber(4));
                break;
            case PdfCjkFontFamily.HeiseiMinchoW3:
            case PdfCjkFontFamily.HanyangSystemsShinMyeongJoMedium:
            case PdfCjkFontFamily.MonotypeSungLight:
            case PdfCjkFontFamily.SinoTypeSongLight:
                encoding.SetValue2(PdfNamedAction.b("", 8), new PdfNumber(6));
                break;
            default:
                // Any other family value raises ArgumentException whose message is a
                // PdfNamedAction.b string followed by the family value.
                throw new ArgumentException(PdfNamedAction.b("endstream", 8) + cjkFontFamily, PdfNamedAction.b("endstream", 8));
        }
    }

    /// <summary>
    /// The rectangle is turned into a PdfArray through the PdfArray helper before it is stored.
    /// </summary>
    private static void SetBoundingBox(PdfDictionary encoding, Rectangle rectangle)
    {
        encoding.SetValue2(PdfNamedAction.b("", 1), PdfArray.__n5feceb66ffc86f38d952786c(rectangle));
    }
}
