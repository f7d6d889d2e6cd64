/*
 * Builds the PDF dictionary for a composite (Type0) CJK font. The constructor fills the top-level
 * entries from the supplied font data and hands the font descriptor to CjkFontContentBuilder.
 * CreateDescendantFont picks a subtype and CIDSystemInfo number for each family and throws for any
 * family it does not list.
 */
using System;
using System.Text;
using LanvoDex;
using LanvoDex.Graphics;
using Spire.License;

internal class CjkFontDictionary : PdfDictionary
{
    public CjkFontDictionary(PdfCjkFontFamily family, PdfFontStyle style, CjkFontData fontData)
    {
        this["Type"] = new PdfName2("Font");
        this["Subtype"] = new PdfName2("Type0");
        this["Encoding"] = new PdfName2(fontData.EncodingName);
        // This needs GetMetrics to return a FontMetrics3; with any other type the as-cast yields
        // null and the GetValue call throws.
        this["ToUnicode"] = new PdfNumber((fontData.GetMetrics() as FontMetrics3).GetValue());
        this["BaseFont"] = fontData.GetMetrics().GetBaseFont();
        this["FontDescriptor"] = CjkFontContentBuilder.CreateCjkFontContent(family, style, fontData);
        // The descendant font is built last, so an unlisted family throws only after the other
        // entries are already set.
        this["DescendantFonts"] = CreateDescendantFont(family);
    }

    private PdfDictionary CreateDescendantFont(PdfCjkFontFamily family)
    {
        PdfDictionary font = new PdfDictionary();
        font["Type"] = new PdfString("Font");
        // Families are handled in pairs that share values. For example, MonotypeHeiMedium gives
        // CIDFontType0 with CIDSystemInfo 0, while SinoTypeSongLight gets the same values as the
        // Heisei pair.
        switch (family)
        {
            case PdfCjkFontFamily.HeiseiKakuGothicW5:
            case PdfCjkFontFamily.HeiseiMinchoW3:
                font["Subtype"] = new PdfString("CIDFontType2");
                font["CIDSystemInfo"] = new PdfNumber(2);
                break;
            case PdfCjkFontFamily.HanyangSystemsGothicMedium:
            case PdfCjkFontFamily.HanyangSystemsShinMyeongJoMedium:
                font["Subtype"] = new PdfString("CIDFontType0");
                font["CIDSystemInfo"] = new PdfNumber(1);
                break;
            case PdfCjkFontFamily.MonotypeHeiMedium:
            case PdfCjkFontFamily.MonotypeSungLight:
                font["Subtype"] = new PdfString("CIDFontType0");
                font["CIDSystemInfo"] = new PdfNumber(0);
                break;
            case PdfCjkFontFamily.SinoTypeSongLight:
                font["Subtype"] = new PdfString("CIDFontType2");
                font["CIDSystemInfo"] = new PdfNumber(2);
                break;
            // Any enum value not listed here, including integers cast to the enum, fails the whole
            // constructor.
            default:
                throw new ArgumentException("Unknown CJK Font " + family.ToString(), "family");
        }
        return font;
    }
}
