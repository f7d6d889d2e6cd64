/// <summary>
/// Fills a PDF dictionary for a CJK font from a font family, a style and a GlyphCache. The
/// constructor sets seven properties in turn: two fixed names, the cache's font name, a default
/// width and a width array from glyphCache.GetWidths(), a font descriptor from CjkFontFactory, and
/// a nested dictionary from CreateSystemInfo. The top-level names come from PdfNamedAction.b with
/// key 12, and the nested dictionary's come from key 7. If CreateSystemInfo throws, the constructor
/// fails after the first six properties are set.
/// </summary>
internal class CjkFontSetup : PdfDictionary {
    public CjkFontSetup(LanvoDex.Graphics.PdfCjkFontFamily fontFamily, LanvoDex.Graphics.PdfFontStyle fontStyle, GlyphCache glyphCache) {
        int key = 12;
        this.SetProperty(LanvoDex.Actions.PdfNamedAction.b("", key), new PdfName(LanvoDex.Actions.PdfNamedAction.b("", key)));
        this.SetProperty(LanvoDex.Actions.PdfNamedAction.b("", key), new PdfName(LanvoDex.Actions.PdfNamedAction.b("", key)));
        this.SetProperty(LanvoDex.Actions.PdfNamedAction.b("", key), new PdfName(glyphCache.FontName));
        // The as cast yields null when the widths object is not a PdfPageElement, and
        // GetDefaultWidth then throws NullReferenceException.
        this.SetProperty(LanvoDex.Actions.PdfNamedAction.b("", key), new PdfNumber((glyphCache.GetWidths() as PdfPageElement).GetDefaultWidth()));
        // GetWidths is called again here, so the default width and the array come from two
        // separate calls.
        this.SetProperty(LanvoDex.Actions.PdfNamedAction.b("", key), (PdfObject)glyphCache.GetWidths().ToPdfArray());
        this.SetProperty(LanvoDex.Actions.PdfNamedAction.b("", key), (PdfObject)CjkFontFactory.CreateFontDescriptor(fontFamily, fontStyle, glyphCache));
        this.SetProperty(LanvoDex.Actions.PdfNamedAction.b("", key), CreateSystemInfo(fontFamily));
    }
    /// <summary>
    /// Builds the nested dictionary with one string entry shared by all families, then adds a
    /// second string and a number chosen by the family.
    /// </summary>
    private PdfDictionary CreateSystemInfo(LanvoDex.Graphics.PdfCjkFontFamily fontFamily) {
        int key = 7;
        PdfDictionary systemInfo = new PdfDictionary();
        systemInfo.SetProperty(LanvoDex.Actions.PdfNamedAction.b("", key), new PdfString(LanvoDex.Actions.PdfNamedAction.b("", key)));
        // Families share values in groups. The two Heisei families get number 2, the two Hanyang
        // Systems families get 1, the two Monotype families get 0, and SinoTypeSongLight alone
        // gets 2.
        switch (fontFamily) {
        case LanvoDex.Graphics.PdfCjkFontFamily.HeiseiKakuGothicW5:
        case LanvoDex.Graphics.PdfCjkFontFamily.HeiseiMinchoW3:
            systemInfo.SetProperty(LanvoDex.Actions.PdfNamedAction.b("", key), new PdfString(LanvoDex.Actions.PdfNamedAction.b("", key)));
            systemInfo.SetProperty(LanvoDex.Actions.PdfNamedAction.b("", key), new PdfNumber(2));
            break;
        case LanvoDex.Graphics.PdfCjkFontFamily.HanyangSystemsGothicMedium:
        case LanvoDex.Graphics.PdfCjkFontFamily.HanyangSystemsShinMyeongJoMedium:
            systemInfo.SetProperty(LanvoDex.Actions.PdfNamedAction.b("", key), new PdfString(LanvoDex.Actions.PdfNamedAction.b("", key)));
            systemInfo.SetProperty(LanvoDex.Actions.PdfNamedAction.b("", key), new PdfNumber(1));
            break;
        case LanvoDex.Graphics.PdfCjkFontFamily.MonotypeHeiMedium:
        case LanvoDex.Graphics.PdfCjkFontFamily.MonotypeSungLight:
            systemInfo.SetProperty(LanvoDex.Actions.PdfNamedAction.b("", key), new PdfString(LanvoDex.Actions.PdfNamedAction.b("", key)));
            systemInfo.SetProperty(LanvoDex.Actions.PdfNamedAction.b("", key), new PdfNumber(0));
            break;
        case LanvoDex.Graphics.PdfCjkFontFamily.SinoTypeSongLight:
            systemInfo.SetProperty(LanvoDex.Actions.PdfNamedAction.b("", key), new PdfString(LanvoDex.Actions.PdfNamedAction.b("", key)));
            systemInfo.SetProperty(LanvoDex.Actions.PdfNamedAction.b("", key), new PdfNumber(2));
            break;
        default:
            // Any other family throws ArgumentException, and its message ends with the family
            // name.
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", key) + fontFamily.ToString(), LanvoDex.Actions.PdfNamedAction.b("", key));
        }
        return systemInfo;
    }
}
