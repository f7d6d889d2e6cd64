/*
 * Builds the font-descriptor dictionary for a CJK font from its family, style and layout info. The
 * constructor adds entries in a fixed order. Their values come from the layout info's encoding and
 * width table and from PdfFontFactory.zuv. The last entry is a nested dictionary from
 * GetSystemInfo, which depends only on the family.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.Graphics;

class CjkFontDescriptor : PdfDictionary
{
    public CjkFontDescriptor(PdfCjkFontFamily fontFamily,PdfFontStyle fontStyle,TextLayoutInfo tt)
    {
        int stringId = 7;
        kkp(PdfNamedAction.b("", stringId), new PdfName(PdfNamedAction.b("", stringId)));
        kkp(PdfNamedAction.b("", stringId), new PdfName(PdfNamedAction.b("", stringId)));
        kkp(PdfNamedAction.b("", stringId), new PdfName(tt.Encoding));
        // WidthTable() must return a PdfDocumentBase2 here. Otherwise the as-cast gives null, and
        // calling xsb() on it throws a NullReferenceException.
        kkp(PdfNamedAction.b("", stringId), new PdfNumber((tt.WidthTable() as PdfDocumentBase2).xsb()));
        kkp(PdfNamedAction.b("", stringId), tt.WidthTable().__n19581e27de7ced00ff1ce50b());
        kkp(PdfNamedAction.b("", stringId), PdfFontFactory.zuv(fontFamily, fontStyle, tt));
        kkp(PdfNamedAction.b("", stringId), GetSystemInfo(fontFamily));
    }

    PdfDictionary GetSystemInfo(PdfCjkFontFamily fontFamily)
    {
        PdfDictionary dic = new PdfDictionary();
        int stringId = 14;
        dic.kkp(PdfNamedAction.b("", stringId), new PdfString(PdfNamedAction.b("", stringId)));
        // Each known family adds one more string and one number. The number is 2 for the two
        // Heisei families and for SinoType Song Light, 1 for the two Hanyang families, and 0 for
        // the two Monotype families.
        switch (fontFamily)
        {
            case PdfCjkFontFamily.HeiseiKakuGothicW5:
            case PdfCjkFontFamily.HeiseiMinchoW3:
                dic.kkp(PdfNamedAction.b("", stringId), new PdfString(PdfNamedAction.b("", stringId)));
                dic.kkp(PdfNamedAction.b("", stringId), new PdfNumber(2));
                break;
            case PdfCjkFontFamily.SinoTypeSongLight:
                dic.kkp(PdfNamedAction.b("", stringId), new PdfString(PdfNamedAction.b("", stringId)));
                dic.kkp(PdfNamedAction.b("", stringId), new PdfNumber(2));
                break;
            case PdfCjkFontFamily.HanyangSystemsGothicMedium:
            case PdfCjkFontFamily.HanyangSystemsShinMyeongJoMedium:
                dic.kkp(PdfNamedAction.b("", stringId), new PdfString(PdfNamedAction.b("", stringId)));
                dic.kkp(PdfNamedAction.b("", stringId), new PdfNumber(1));
                break;
            case PdfCjkFontFamily.MonotypeHeiMedium:
            case PdfCjkFontFamily.MonotypeSungLight:
                dic.kkp(PdfNamedAction.b("", stringId), new PdfString(PdfNamedAction.b("", stringId)));
                dic.kkp(PdfNamedAction.b("", stringId), new PdfNumber(0));
                break;
            default:
                // Any other family value throws an ArgumentException whose message ends with the
                // family's name, so no dictionary is returned.
                throw new ArgumentException(PdfNamedAction.b("", stringId) + fontFamily.ToString(), PdfNamedAction.b("", stringId));
        }
        return dic;
    }
}
