/// <summary>
/// Gathers eight child parts of one content element, each behind a plain get/set property, and
/// turns them into the shapes a serializer consumes. BuildAttributes and BuildChildren return fixed
/// descriptions whose names all come from PdfNamedAction.b. CreateNode produces a WriteContext and
/// hands it, with a RenderState built over this instance, to writer. The constructor fills only
/// primaryItem and collection, so the other parts stay null until assigned and can reach
/// BuildChildren or CreateNode that way.
/// </summary>
internal class ActionSet : ContentSpec
{
    private spr2902 primaryItem;

    private spr2902 secondaryItem;

    private spr54 options;

    private spr1645 header;

    private spr1546 footer;

    private spr4619 collection;

    private spr3345 cache;

    private spr1085 writer;

    public spr4619 Collection
    {
        get { return collection; }
        set { collection = value; }
    }

    public spr2902 PrimaryItem
    {
        get { return primaryItem; }
        set { primaryItem = value; }
    }

    public spr2902 SecondaryItem
    {
        get { return secondaryItem; }
        set { secondaryItem = value; }
    }

    public spr54 Options
    {
        get { return options; }
        set { options = value; }
    }

    public spr1645 Header
    {
        get { return header; }
        set { header = value; }
    }

    public spr1546 Footer
    {
        get { return footer; }
        set { footer = value; }
    }

    public spr3345 Cache
    {
        get { return cache; }
        set { cache = value; }
    }

    public spr1085 Writer
    {
        get { return writer; }
        set { writer = value; }
    }

    public AttributeEntry[] BuildAttributes()
    {
        // Every name passed to AttributeEntry below is fetched with this same key, so all three
        // entries are built the same way, three strings each.
        int num = 7;
        return new AttributeEntry[3]
        {
            new AttributeEntry(LanvoDex.Actions.PdfNamedAction.b("", num), LanvoDex.Actions.PdfNamedAction.b("", num), LanvoDex.Actions.PdfNamedAction.b("", num)),
            new AttributeEntry(LanvoDex.Actions.PdfNamedAction.b("", num), LanvoDex.Actions.PdfNamedAction.b("", num), LanvoDex.Actions.PdfNamedAction.b("", num)),
            new AttributeEntry(LanvoDex.Actions.PdfNamedAction.b("", num), LanvoDex.Actions.PdfNamedAction.b("", num), LanvoDex.Actions.PdfNamedAction.b("", num))
        };
    }

    public ChildElement[] BuildChildren()
    {
        int num = 16;
        // Seven fields are added in a fixed order, and a field that is still null is added as a
        // null value rather than skipped; the ArrayList is then copied into a typed ChildElement
        // array.
        System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
        arrayList.Add(new ChildElement(LanvoDex.Actions.PdfNamedAction.b("", num), primaryItem));
        arrayList.Add(new ChildElement(LanvoDex.Actions.PdfNamedAction.b("", num), secondaryItem));
        arrayList.Add(new ChildElement(LanvoDex.Actions.PdfNamedAction.b("", num), options));
        arrayList.Add(new ChildElement(LanvoDex.Actions.PdfNamedAction.b("", num), header));
        arrayList.Add(new ChildElement(LanvoDex.Actions.PdfNamedAction.b("", num), footer));
        arrayList.Add(new ChildElement(LanvoDex.Actions.PdfNamedAction.b("", num), collection));
        arrayList.Add(new ChildElement(LanvoDex.Actions.PdfNamedAction.b("", num), writer));
        return (ChildElement[])arrayList.ToArray(typeof(ChildElement));
    }

    internal WriteContext CreateNode()
    {
        int num = 11;
        WriteContext context = new WriteContext(LanvoDex.Actions.PdfNamedAction.b("", num));
        RenderState state = new RenderState(this);
        // Without a writer the context is returned untouched; with one, ashn runs before ashm on
        // the same context and state, and ashm also receives this instance.
        if (writer != null)
        {
            writer.ashn(context, state);
            writer.ashm(context, state, this);
        }
        return context;
    }

    public ActionSet()
    {
        int num = 19;
        primaryItem = new spr2902(LanvoDex.Actions.PdfNamedAction.b("", num));
        collection = new spr4619();
    }
}
