/*
 * Builds a PDF dictionary of fixed metric entries for one of seven built-in CJK font families.
 * BuildCjkFont creates an empty PdfObjectDictionary and hands it to one filler per family. Every
 * filler works in the same order: it writes the bounding box through SetBoundingBox, then the
 * entries drawn from the supplied FontMetrics4 through AddCommonEntries (which ends with the
 * family's flag value from AddFlags), then a run of fixed numbers. Every entry name comes from a
 * PdfNamedAction.b call, and all entries end up in the one dictionary that BuildCjkFont returns.
 */
using System;
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.Graphics;

internal sealed class CjkFontFactory2
{
    /// <summary>
    /// Returns the filled dictionary. Only the HeiseiKakuGothicW5 filler reads style; every other
    /// family gives the same entries whatever style is passed.
    /// </summary>
    internal static PdfObjectDictionary BuildCjkFont(LanvoDex.Graphics.PdfCjkFontFamily family, PdfFontStyle style, FontMetrics4 metrics)
    {
        PdfObjectDictionary dictionary = new PdfObjectDictionary();
        // The switch has no default branch, so a family value not listed here gives back an empty
        // dictionary instead of throwing.
        switch (family)
        {
            case PdfCjkFontFamily.HeiseiKakuGothicW5:
                FillHeiseiKakuGothic(dictionary, style, family, metrics);
                break;

            case PdfCjkFontFamily.HeiseiMinchoW3:
                FillHeiseiMincho(dictionary, family, metrics);
                break;

            case PdfCjkFontFamily.HanyangSystemsGothicMedium:
                FillHanyangGothic(dictionary, family, metrics);
                break;

            case PdfCjkFontFamily.HanyangSystemsShinMyeongJoMedium:
                FillHanyangShinMyeongJo(dictionary, family, metrics);
                break;

            case PdfCjkFontFamily.MonotypeHeiMedium:
                FillMonotypeHei(dictionary, family, metrics);
                break;

            case PdfCjkFontFamily.MonotypeSungLight:
                FillMonotypeSung(dictionary, family, metrics);
                break;

            case PdfCjkFontFamily.SinoTypeSongLight:
                FillSinoTypeSong(dictionary, family, metrics);
                break;
        }
        return dictionary;
    }

    private static void FillMonotypeSung(PdfObjectDictionary dictionary, PdfCjkFontFamily family, FontMetrics4 metrics)
    {
        // System.Drawing.Rectangle takes x, y, width and height, so the negative values are the
        // lower-left offsets and the last two values are extents, not corner coordinates.
        Rectangle descrect = new Rectangle(-160, -249, 1175, 1137);
        SetBoundingBox(dictionary, descrect);
        AddCommonEntries(dictionary, family, metrics);
        // One PdfNumber instance is stored under two SetProperty calls here, and num2 is shared
        // the same way below.
        PdfNumber integer = new PdfNumber(0x5d);
        dictionary.SetProperty(PdfNamedAction.b("", 4), integer);
        dictionary.SetProperty(PdfNamedAction.b("", 4), integer);
        PdfNumber num2 = new PdfNumber(0x3e8);
        dictionary.SetProperty(PdfNamedAction.b("", 4), num2);
        dictionary.SetProperty(PdfNamedAction.b("", 4), num2);
        dictionary.SetProperty(PdfNamedAction.b("", 4), new PdfNumber(0x370));
        dictionary.SetProperty(PdfNamedAction.b("", 4), new PdfNumber(0x268));
        dictionary.SetProperty(PdfNamedAction.b("", 4), new PdfNumber(250));
    }

    private static void FillHeiseiKakuGothic(PdfObjectDictionary dictionary, PdfFontStyle style, PdfCjkFontFamily family, FontMetrics4 metrics)
    {
        Rectangle descrect;
        // Masking with Bold | Italic and comparing to Italic picks the taller box only for italic
        // without bold. Bold italic, bold and regular all take the else branch. The two rectangles
        // differ only in height.
        if ((style & (PdfFontStyle.Bold | PdfFontStyle.Italic)) == PdfFontStyle.Italic)
        {
            descrect = new Rectangle(-92, -250, 0x44e, 0x78c);
        }
        else
        {
            descrect = new Rectangle(-92, -250, 0x44e, 0x47c);
        }
        SetBoundingBox(dictionary, descrect);
        AddCommonEntries(dictionary, family, metrics);
        PdfNumber integer = new PdfNumber(0x5d);
        dictionary.SetProperty(PdfNamedAction.b("", 0x12), integer);
        dictionary.SetProperty(PdfNamedAction.b("", 0x12), integer);
        PdfNumber num2 = new PdfNumber(0x3e8);
        // This sequence (0x2b1, num2, 0x2ce, 500) differs from the 0x3e8, 0x3e8, 0x370, 0x268 run
        // that the five non-Heisei families share. Only the final 250 is common to all seven
        // fillers.
        dictionary.SetProperty(PdfNamedAction.b("", 0x12), new PdfNumber(0x2b1));
        dictionary.SetProperty(PdfNamedAction.b("", 0x12), num2);
        dictionary.SetProperty(PdfNamedAction.b("", 0x12), new PdfNumber(0x2ce));
        dictionary.SetProperty(PdfNamedAction.b("", 0x12), new PdfNumber(500));
        dictionary.SetProperty(PdfNamedAction.b("", 0x12), new PdfNumber(250));
    }

    private static void FillHanyangShinMyeongJo(PdfObjectDictionary dictionary, PdfCjkFontFamily family, FontMetrics4 metrics)
    {
        Rectangle descrect = new Rectangle(0, -148, 0x3e9, 0x404);
        SetBoundingBox(dictionary, descrect);
        AddCommonEntries(dictionary, family, metrics);
        PdfNumber integer = new PdfNumber(0x5d);
        dictionary.SetProperty(PdfNamedAction.b("", 0x11), integer);
        dictionary.SetProperty(PdfNamedAction.b("", 0x11), integer);
        PdfNumber num2 = new PdfNumber(0x3e8);
        dictionary.SetProperty(PdfNamedAction.b("", 0x11), num2);
        dictionary.SetProperty(PdfNamedAction.b("", 0x11), num2);
        dictionary.SetProperty(PdfNamedAction.b("", 0x11), new PdfNumber(0x370));
        dictionary.SetProperty(PdfNamedAction.b("", 0x11), new PdfNumber(0x268));
        dictionary.SetProperty(PdfNamedAction.b("", 0x11), new PdfNumber(250));
    }

    private static void FillHeiseiMincho(PdfObjectDictionary dictionary, PdfCjkFontFamily family, FontMetrics4 metrics)
    {
        // HeiseiMincho shares the 0x2ce, 500 and 250 tail with HeiseiKakuGothic but uses 0x2be in
        // place of 0x2b1, and it has a single fixed box regardless of style.
        Rectangle descrect = new Rectangle(-123, -257, 0x464, 0x48f);
        SetBoundingBox(dictionary, descrect);
        AddCommonEntries(dictionary, family, metrics);
        PdfNumber integer = new PdfNumber(0x5d);
        dictionary.SetProperty(PdfNamedAction.b("", 7), integer);
        dictionary.SetProperty(PdfNamedAction.b("", 7), integer);
        dictionary.SetProperty(PdfNamedAction.b("", 7), new PdfNumber(0x2be));
        PdfNumber num2 = new PdfNumber(0x3e8);
        dictionary.SetProperty(PdfNamedAction.b("", 7), num2);
        dictionary.SetProperty(PdfNamedAction.b("", 7), new PdfNumber(0x2ce));
        dictionary.SetProperty(PdfNamedAction.b("", 7), new PdfNumber(500));
        dictionary.SetProperty(PdfNamedAction.b("", 7), new PdfNumber(250));
    }

    private static void FillSinoTypeSong(PdfObjectDictionary dictionary, PdfCjkFontFamily family, FontMetrics4 metrics)
    {
        Rectangle descrect = new Rectangle(-25, -254, 0x401, 0x46e);
        SetBoundingBox(dictionary, descrect);
        AddCommonEntries(dictionary, family, metrics);
        PdfNumber integer = new PdfNumber(0x5d);
        dictionary.SetProperty(PdfNamedAction.b("", 9), integer);
        dictionary.SetProperty(PdfNamedAction.b("", 9), integer);
        PdfNumber num2 = new PdfNumber(0x3e8);
        dictionary.SetProperty(PdfNamedAction.b("", 9), num2);
        dictionary.SetProperty(PdfNamedAction.b("", 9), num2);
        dictionary.SetProperty(PdfNamedAction.b("", 9), new PdfNumber(0x370));
        dictionary.SetProperty(PdfNamedAction.b("", 9), new PdfNumber(0x268));
        dictionary.SetProperty(PdfNamedAction.b("", 9), new PdfNumber(250));
    }

    private static void FillMonotypeHei(PdfObjectDictionary dictionary, PdfCjkFontFamily family, FontMetrics4 metrics)
    {
        Rectangle descrect = new Rectangle(-45, -250, 0x424, 0x471);
        SetBoundingBox(dictionary, descrect);
        AddCommonEntries(dictionary, family, metrics);
        PdfNumber integer = new PdfNumber(0x5d);
        dictionary.SetProperty(PdfNamedAction.b("", 10), integer);
        dictionary.SetProperty(PdfNamedAction.b("", 10), integer);
        PdfNumber num2 = new PdfNumber(0x3e8);
        dictionary.SetProperty(PdfNamedAction.b("", 10), num2);
        dictionary.SetProperty(PdfNamedAction.b("", 10), num2);
        dictionary.SetProperty(PdfNamedAction.b("", 10), new PdfNumber(0x370));
        dictionary.SetProperty(PdfNamedAction.b("", 10), new PdfNumber(0x268));
        dictionary.SetProperty(PdfNamedAction.b("", 10), new PdfNumber(250));
    }

    private static void FillHanyangGothic(PdfObjectDictionary dictionary, PdfCjkFontFamily family, FontMetrics4 metrics)
    {
        Rectangle descrect = new Rectangle(-6, -145, 0x3f1, 0x401);
        SetBoundingBox(dictionary, descrect);
        AddCommonEntries(dictionary, family, metrics);
        // HanyangGothic is the only filler that writes an extra entry, with value 4, before the
        // shared 0x5d pair.
        dictionary.SetProperty(PdfNamedAction.b("", 9), new PdfNumber(4));
        PdfNumber integer = new PdfNumber(0x5d);
        dictionary.SetProperty(PdfNamedAction.b("", 9), integer);
        dictionary.SetProperty(PdfNamedAction.b("", 9), integer);
        PdfNumber num2 = new PdfNumber(0x3e8);
        dictionary.SetProperty(PdfNamedAction.b("", 9), num2);
        dictionary.SetProperty(PdfNamedAction.b("", 9), num2);
        dictionary.SetProperty(PdfNamedAction.b("", 9), new PdfNumber(0x370));
        dictionary.SetProperty(PdfNamedAction.b("", 9), new PdfNumber(0x268));
        dictionary.SetProperty(PdfNamedAction.b("", 9), new PdfNumber(250));
    }

    /// <summary>
    /// Writes the entries that vary with the metrics object: its FullName as a PdfName, its Ascent
    /// and Descent, and the BaseIndex of its width table. It also writes two values that are the
    /// same for every call, then the per-family flag.
    /// </summary>
    private static void AddCommonEntries(PdfObjectDictionary dictionary, PdfCjkFontFamily family, FontMetrics4 metrics)
    {
        dictionary.SetProperty(PdfNamedAction.b("", 8), new PdfName(metrics.FullName));
        // This value comes from a PdfNamedAction.b call, not from metrics, so it is identical for
        // every family.
        dictionary.SetProperty(PdfNamedAction.b("", 8), new PdfName(PdfNamedAction.b("", 8)));
        dictionary.SetProperty(PdfNamedAction.b("", 8), new PdfNumber(0));
        // WidthTable() must return a SegmentList2. With the as cast, any other type yields null,
        // and the BaseIndex call then throws a NullReferenceException.
        dictionary.SetProperty(PdfNamedAction.b("", 8), new PdfNumber((metrics.WidthTable() as SegmentList2).BaseIndex()));
        dictionary.SetProperty(PdfNamedAction.b("", 8), new PdfNumber(metrics.Ascent));
        dictionary.SetProperty(PdfNamedAction.b("", 8), new PdfNumber(metrics.Descent));
        AddFlags(dictionary, family);
    }

    /// <summary>
    /// Splits the seven families into two groups: HeiseiMincho, ShinMyeongJo, MonotypeSung and
    /// SinoTypeSong get 6, while HeiseiKakuGothic, HanyangGothic and MonotypeHei get 4.
    /// </summary>
    private static void AddFlags(PdfObjectDictionary dictionary, PdfCjkFontFamily family)
    {
        switch (family)
        {
            case PdfCjkFontFamily.HeiseiMinchoW3:
            case PdfCjkFontFamily.HanyangSystemsShinMyeongJoMedium:
            case PdfCjkFontFamily.MonotypeSungLight:
            case PdfCjkFontFamily.SinoTypeSongLight:
                dictionary.SetProperty(PdfNamedAction.b("", 15), new PdfNumber(6));
                return;

            case PdfCjkFontFamily.HeiseiKakuGothicW5:
            case PdfCjkFontFamily.HanyangSystemsGothicMedium:
            case PdfCjkFontFamily.MonotypeHeiMedium:
                dictionary.SetProperty(PdfNamedAction.b("", 15), new PdfNumber(4));
                return;
        }
        // Only a family outside both groups reaches this line, and its enum value is appended to
        // the exception message. Every BuildCjkFont path passes a listed family, so through that
        // path this line is not reached.
        throw new ArgumentException(PdfNamedAction.b("", 15) + family, PdfNamedAction.b("", 15));
    }

    /// <summary>
    /// Converts the rectangle to a PdfArray2 with FromRectangle and stores it as a single entry.
    /// Every filler calls this before AddCommonEntries.
    /// </summary>
    private static void SetBoundingBox(PdfObjectDictionary dictionary, Rectangle bounds)
    {
        dictionary.SetProperty(PdfNamedAction.b("", 14), PdfArray2.FromRectangle(bounds));
    }
}
