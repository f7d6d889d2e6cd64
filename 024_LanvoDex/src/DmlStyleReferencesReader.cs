/// <summary>
/// Reads a style-reference element into an spr513, adding one reference object per recognised child
/// element. The main method checks the current element name, then walks its children and hands each
/// match to a private reader. Every reader creates its object, stores one attribute value on it,
/// then calls ReadColors to gather the nested colour children through ColorReader. Children that
/// match no name are passed to omj.
/// </summary>
internal class DmlStyleReferencesReader : spr188, spr1374
{
    private spr2519 colorReader;

    public DmlStyleReferencesReader(RenderContext context)
        : base(context)
    {
    }

    public spr2519 ColorReader
    {
        get
        {
            // The colour reader is built lazily from omg() on first use, so assigning null through
            // the setter makes the next read build a fresh one.
            if (colorReader == null)
            {
                colorReader = new spr930(omg());
            }
            return colorReader;
        }
        set
        {
            colorReader = value;
        }
    }

    public spr513 __n5feceb66ffc86f38d952786c(spr1035 source)
    {
        omh(source);
        // If the current element name does not match, nothing is consumed and null is returned, so
        // callers must handle a null result.
        if (ome.ogo() != LanvoDex.Actions.PdfNamedAction.b("", 8))
        {
            return null;
        }

        spr513 result = new spr513();
        // Loops as long as ome.ogt still accepts the element name, gathering each recognised child
        // into the same result.
        while (ome.ogt(LanvoDex.Actions.PdfNamedAction.b("", 8)))
        {
            string text = ome.ogo();
            if (text == null)
            {
                omj();
            }
            else if (text == LanvoDex.Actions.PdfNamedAction.b("", 8))
            {
                result.asrw(ReadLineReference());
            }
            else if (text == LanvoDex.Actions.PdfNamedAction.b("", 8))
            {
                result.asrw(ReadFillReference());
            }
            else if (text == LanvoDex.Actions.PdfNamedAction.b("", 8))
            {
                result.asrw(ReadFontReference());
            }
            else if (text == LanvoDex.Actions.PdfNamedAction.b("", 8))
            {
                result.asrw(ReadEffectReference());
            }
            else
            {
                omj();
            }
        }

        return result;
    }

    private spr5103 ReadEffectReference()
    {
        int A_ = ome.ogp(LanvoDex.Actions.PdfNamedAction.b("", 18), 0);
        spr5103 spr5103 = new spr5103();
        spr5103.amtc(A_);
        ReadColors(spr5103);
        return spr5103;
    }

    private spr2945 ReadFontReference()
    {
        spr2945 spr2945 = new spr2945();
        // A missing attribute falls back to an empty string, which matches none of the names
        // below, so the font index stays unset and only colours are read.
        string text = ome.ogp(LanvoDex.Actions.PdfNamedAction.b("", 19), string.Empty);
        if (text != null)
        {
            if (text == LanvoDex.Actions.PdfNamedAction.b("", 19))
            {
                spr2945.wda(LanvoDex.General.Paper.Drawing.Rendering.Dml.Styles.DmlFontCollectionIndex.Major);
            }
            else if (text == LanvoDex.Actions.PdfNamedAction.b("", 19))
            {
                spr2945.wda(LanvoDex.General.Paper.Drawing.Rendering.Dml.Styles.DmlFontCollectionIndex.Minor);
            }
            else if (text == LanvoDex.Actions.PdfNamedAction.b("", 19))
            {
                spr2945.wda(LanvoDex.General.Paper.Drawing.Rendering.Dml.Styles.DmlFontCollectionIndex.None);
            }
        }

        ReadColors(spr2945);
        return spr2945;
    }

    private spr4454 ReadFillReference()
    {
        spr4454 spr4454 = new spr4454();
        int len = ome.ogp(LanvoDex.Actions.PdfNamedAction.b("", 9), 0);
        spr4454.agxm(len);
        ReadColors(spr4454);
        return spr4454;
    }

    private spr3380 ReadLineReference()
    {
        spr3380 spr3380 = new spr3380();
        int num = ome.ogp(LanvoDex.Actions.PdfNamedAction.b("", 3), 0);
        spr3380.adea(num);
        ReadColors(spr3380);
        return spr3380;
    }

    private void ReadColors(spr1880 reference)
    {
        // The name is captured before the loop so that ogt is tested against this reference's own
        // element and not a nested colour element.
        string text = ome.ogo();
        while (ome.ogt(text))
        {
            spr5328 spr5328 = ColorReader.__n6b86b273ff34fce19d6b804e(ome);
            // Colour children that the colour reader returns as null are skipped rather than
            // added.
            if (spr5328 != null)
            {
                reference.rcx(spr5328);
            }
        }
    }
}
