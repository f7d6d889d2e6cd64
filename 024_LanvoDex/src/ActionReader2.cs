/// <summary>
/// Builds NamedAction3 and Element2 objects from an ActionSource. Each public entry point compares
/// the source's current name with one produced by PdfNamedAction.b and returns null on a mismatch.
/// Otherwise it stores the source in the inherited jhi field and fills a new object. The private
/// readers all pull from jhi, so an entry point must set it first. ReadDefaults runs before child
/// names are dispatched to ReadSize or ReadPosition, and names without a match are handed to jhn.
/// </summary>
internal class ActionReader2 : ActionBase4, sprḅ
{
    public ActionReader2(sprᴅ dom) : base(dom) { }

    public NamedAction3 ReadAction(ActionSource source)
    {
        // On a mismatch the source is not stored, so the caller gets null and whatever jhi held
        // before stays in place.
        if (source.ᜎ() != LanvoDex.Actions.PdfNamedAction.b("title", 12))
        {
            return null;
        }

        // ReadTitle and every helper it calls read only through jhi, so this assignment must come
        // before them.
        jhi = source;

        NamedAction3 shape = new NamedAction3();
        ReadTitle(shape);
        return shape;
    }

    public Element2 ReadFormAction(ActionSource source)
    {
        if (source.ᜎ() != LanvoDex.Actions.PdfNamedAction.b("bullet", 18))
        {
            return null;
        }
        jhi = source;
        Element2 c = new Element2();
        ReadElement(c);
        return c;
    }

    private void ReadTitle(NamedAction3 title)
    {
        string name;
        ReadDefaults(title);
        // NamedAction3 is passed to helpers that take Element2, so it derives from Element2. The
        // loop keeps dispatching one child name per pass while jhi.ᜁ returns true.
        while (jhi.ᜁ(LanvoDex.Actions.PdfNamedAction.b("", 7)))
        {
            name = jhi.ᜎ();
            if (name == LanvoDex.Actions.PdfNamedAction.b("tx", 7))
            {
                ReadSize(title);
            }
            else if (name == LanvoDex.Actions.PdfNamedAction.b("layout", 7))
            {
                ReadPosition(title);
            }
            else if (name == LanvoDex.Actions.PdfNamedAction.b("txPr", 7))
            {
                title.ᜂ(jhi.ᜀ(LanvoDex.Actions.PdfNamedAction.b("z", 7), 0D));
                title.ᜃ(jhi.ᜀ(LanvoDex.Actions.PdfNamedAction.b("y", 7), 0D));
            }
            else if (name == LanvoDex.Actions.PdfNamedAction.b("spPr", 7))
            {
                title.ᜀ(jhi.ᜀ(LanvoDex.Actions.PdfNamedAction.b("val", 7), 0D));
                title.ᜁ(jhi.ᜀ(LanvoDex.Actions.PdfNamedAction.b("name", 7), 0D));
            }
            else
            {
                jhn();
            }
        }
    }

    private void ReadElement(Element2 title)
    {
        string type;
        // The name is taken before ReadDefaults, so the loop condition gets the name seen at entry
        // rather than one read later.
        string elementName = jhi.ᜎ();
        ReadDefaults(title);
        while (jhi.ᜁ(elementName))
        {
            type = jhi.ᜎ();
            if (type == LanvoDex.Actions.PdfNamedAction.b("bulletSize", 4))
            {
                ReadSize(title);
            }
            else if (type == LanvoDex.Actions.PdfNamedAction.b("bulletColor", 4))
            {
                ReadPosition(title);
            }
            else
            {
                jhn();
            }
        }
    }

    private void ReadDefaults(Element2 layout)
    {

        layout.Visible = jhi.ᜀ(LanvoDex.Actions.PdfNamedAction.b("val", 2), false);
        layout.Enabled = jhi.ᜀ(LanvoDex.Actions.PdfNamedAction.b("pos", 2), false);
        layout.Fill = Angle.ᜁ(jhi.ᜀ(LanvoDex.Actions.PdfNamedAction.b("val", 2), 0D));
    }

    private void ReadPosition(Element2 layout)
    {

        layout.X = jhi.ᜀ(LanvoDex.Actions.PdfNamedAction.b("val", 12), 0D);
        layout.Y = jhi.ᜀ(LanvoDex.Actions.PdfNamedAction.b("val", 12), 0D);

    }

    private void ReadSize(Element2 layout)
    {
        layout.Width = jhi.ᜀ(LanvoDex.Actions.PdfNamedAction.b("val", 15), 0D);
        layout.Height = jhi.ᜀ(LanvoDex.Actions.PdfNamedAction.b("val", 15), 0D);
    }
}
