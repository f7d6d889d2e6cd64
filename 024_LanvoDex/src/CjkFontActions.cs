/*
 * Builds a PDF dictionary describing a CJK font by filling itself during construction. It adds
 * fixed names, the PostScript name from the metrics, width data, the dictionary from
 * CjkFontBuilder.BuildCjkFont and a system-info dictionary. CreateSystemInfo picks the system-info
 * entries from the font family and rejects any family it does not list.
 */
using LanvoDex.Actions;
using LanvoDex.Graphics;
using System;

internal class CjkFontActions : PdfDictionary
{
    public CjkFontActions(PdfCjkFontFamily fontFamily, PdfFontStyle fontStyle, TextMetrics3 metrics)
    {
        int num = 6;
        this.SetValue2(PdfNamedAction.b("7å", num), new PdfName(PdfNamedAction.b("7å", num)));
        this.SetValue2(PdfNamedAction.b("7å", num), new PdfName(PdfNamedAction.b("7å", num)));
        this.SetValue2(PdfNamedAction.b("7å", num), new PdfName(metrics.PostScriptName));
        // Widths() must return a FontDataProvider here, because the result of the cast is used
        // directly. It is called again on the next line to supply a second entry.
        this.SetValue2(PdfNamedAction.b("7å", num), new PdfNumber((metrics.Widths() as FontDataProvider).xrd()));
        this.SetValue2(PdfNamedAction.b("7å", num), metrics.Widths().__n19581e27de7ced00ff1ce50b());
        this.SetValue2(PdfNamedAction.b("7å", num), CjkFontBuilder.BuildCjkFont(fontFamily, fontStyle, metrics));
        this.SetValue2(PdfNamedAction.b("7å", num), CreateSystemInfo(fontFamily));
    }

    private PdfDictionary CreateSystemInfo(PdfCjkFontFamily fontFamily)
    {
        PdfDictionary info = new PdfDictionary();
        int num = 2;
        // Every family gets this first string entry, and the switch then adds a family-specific
        // string and a number.
        info.SetValue2(PdfNamedAction.b("áå", num), new PdfString(PdfNamedAction.b("áå", num)));
        switch (fontFamily)
        {
            case PdfCjkFontFamily.HeiseiKakuGothicW5:
            case PdfCjkFontFamily.HeiseiMinchoW3:
                info.SetValue2(PdfNamedAction.b("áå", num), new PdfString(PdfNamedAction.b("áå", num)));
                // Both Heisei families and SinoTypeSongLight get the number 2, the Hanyang pair
                // gets 1 and the Monotype pair gets 0. For MonotypeSungLight, for example, the
                // number entry is 0.
                info.SetValue2(PdfNamedAction.b("áå", num), new PdfNumber(2));
                break;
            case PdfCjkFontFamily.SinoTypeSongLight:
                info.SetValue2(PdfNamedAction.b("áå", num), new PdfString(PdfNamedAction.b("áå", num)));
                info.SetValue2(PdfNamedAction.b("áå", num), new PdfNumber(2));
                break;
            case PdfCjkFontFamily.HanyangSystemsGothicMedium:
            case PdfCjkFontFamily.HanyangSystemsShinMyeongJoMedium:
                info.SetValue2(PdfNamedAction.b("áå", num), new PdfString(PdfNamedAction.b("áå", num)));
                info.SetValue2(PdfNamedAction.b("áå", num), new PdfNumber(1));
                break;
            case PdfCjkFontFamily.MonotypeHeiMedium:
            case PdfCjkFontFamily.MonotypeSungLight:
                info.SetValue2(PdfNamedAction.b("áå", num), new PdfString(PdfNamedAction.b("áå", num)));
                info.SetValue2(PdfNamedAction.b("áå", num), new PdfNumber(0));
                break;
            default:
                // Any other family throws ArgumentException, and its message ends with the
                // family's name.
                throw new ArgumentException(PdfNamedAction.b("color", num) + fontFamily.ToString(), PdfNamedAction.b("color", num));
        }
        return info;
    }
}
