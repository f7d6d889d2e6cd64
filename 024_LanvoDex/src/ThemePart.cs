/// <summary>
/// Reads a theme-style structure from ReaderHelper into a ResourceContainer. Parse checks the
/// current node name, then walks its child nodes and hands each recognized one to a private helper.
/// Each helper builds a ThemeElement subclass, stores one attribute on it (using a default when the
/// attribute is absent), and fills it through ReadItems. ReadItems passes every nested node to the
/// Theme converter, which is built lazily from ohm() unless a caller assigns one. Parse calls
/// ohn(context) before any reader access.
/// </summary>
internal class ThemePart : ActionParserBase, IThemeHolder
{
    private IConverter theme;
    public ThemePart(IComponentProvider provider)
    : base(provider)
    {
    }
    public IConverter Theme
    {
        get
        {
            // Built only on the first get; assigning null through the setter makes the next get
            // create a fresh ActionReader2.
            if (theme == null)
                theme = new ActionReader2(ohm());
            return theme;
        }
        set
        {
            theme = value;
        }
    }
    public ResourceContainer Parse(ActionContext context)
    {
        ohn(context);
        // Returns null rather than an empty container when the current node name does not match,
        // so callers must check for null.
        if (ReaderHelper.obt() != LanvoDex.Actions.PdfNamedAction.b("", 8))
            return null;

        ResourceContainer result = new ResourceContainer();
        // Each pass reads one child name; the first matching branch wins, and a child that matches
        // none is handed to ohp().
        while (ReaderHelper.oby(LanvoDex.Actions.PdfNamedAction.b("", 8)))
        {
            string text = ReaderHelper.obt();
            if (text == LanvoDex.Actions.PdfNamedAction.b("", 8))
            {
                result.SetFonts(ReadEffectStyles());
            }
            else if (text == LanvoDex.Actions.PdfNamedAction.b("", 8))
            {
                result.SetImages(ReadFillStyles());
            }
            else if (text == LanvoDex.Actions.PdfNamedAction.b("", 8))
            {
                result.SetPages(ReadFontScheme());
            }
            else if (text == LanvoDex.Actions.PdfNamedAction.b("", 8))
            {
                result.SetPaths(ReadColorScheme());
            }
            else
            {
                ohp();
            }
        }
        return result;
    }
    private ColorScheme ReadColorScheme()
    {
        ColorScheme colorScheme = new ColorScheme();
        // obu falls back to 0 when the attribute is missing.
        colorScheme.ammh(ReaderHelper.obu(LanvoDex.Actions.PdfNamedAction.b("", 13), 0));
        ReadItems(colorScheme);
        return colorScheme;
    }
    private FontScheme ReadFontScheme()
    {
        FontScheme fontScheme = new FontScheme();
        // The default is string.Empty, so text is not null for a missing attribute; if it matches
        // no branch, vyj is not called.
        string text = ReaderHelper.obu(LanvoDex.Actions.PdfNamedAction.b("", 14), string.Empty);
        if (text != null)
            if (text == LanvoDex.Actions.PdfNamedAction.b("", 14))
            {
                fontScheme.vyj(LanvoDex.General.Paper.Drawing.Rendering.Dml.Styles.DmlFontCollectionIndex.Major);
            }
            else if (text == LanvoDex.Actions.PdfNamedAction.b("", 14))
            {
                fontScheme.vyj(LanvoDex.General.Paper.Drawing.Rendering.Dml.Styles.DmlFontCollectionIndex.Minor);
            }
            else if (text == LanvoDex.Actions.PdfNamedAction.b("", 14))
            {
                fontScheme.vyj(LanvoDex.General.Paper.Drawing.Rendering.Dml.Styles.DmlFontCollectionIndex.None);
            }

        ReadItems(fontScheme);
        return fontScheme;
    }
    private FillStyleList ReadFillStyles()
    {
        FillStyleList fillStyles = new FillStyleList();
        fillStyles.agqq(ReaderHelper.obu(LanvoDex.Actions.PdfNamedAction.b("", 17), 0));
        ReadItems(fillStyles);
        return fillStyles;
    }
    private EffectStyleList ReadEffectStyles()
    {
        EffectStyleList effectStyles = new EffectStyleList();
        effectStyles.acxs(ReaderHelper.obu(LanvoDex.Actions.PdfNamedAction.b("", 6), 0));
        ReadItems(effectStyles);
        return effectStyles;
    }
    private void ReadItems(ThemeElement element)
    {
        // The name is read once before the loop, so iteration continues while oby accepts that
        // same name rather than the names of nested nodes.
        string text = ReaderHelper.obt();
        while (ReaderHelper.oby(text))
        {
            IItemList items = Theme.ReadNode(ReaderHelper);
            // Null results from ReadNode are dropped, so the element receives only the lists the
            // converter produced.
            if (items != null)
            {
                element.qye(items);
            }
        }
    }
}
