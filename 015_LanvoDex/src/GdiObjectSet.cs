/// <summary>
/// Pen, Brush, Font and Palette are created from nkk on first read unless a value was set.
/// ReadNamedAction and ReadLinkAction return null unless the reader sits on "cell" or "td", then
/// call nkl and fill a new target through ReadContent. ReadContent loops while MoveToNamedElement
/// finds children of the starting element's name. It sends "0" to Font, "90" and "180" to a
/// Pen-read drawer, "270" to a recursively read nested ElementFactory, and "from-left" to a Brush
/// resource. "from-center" sets a Palette-read brush only on an ElementFactory target. Three other
/// names go to nkm, and the rest go to nkn.
/// </summary>
internal class GdiObjectSet
    : ActionBase2
{
    private ChartPartSerializer font;
    private BrushHandle brush;
    private PenHandle pen;
    private IProcessor palette;

    public GdiObjectSet(IElementSource source)
        : base(source)
    {
    }

    public PenHandle Pen()
    {
        if (pen == null)
        {
            pen = new GdiPen(this.nkk());
        }
        return pen;
    }

    public void Pen(PenHandle value)
    {
        pen = value;
    }

    public BrushHandle Brush()
    {
        if (brush == null)
        {
            brush = new GdiBrush(this.nkk());
        }
        return brush;
    }

    public void Brush(BrushHandle value)
    {
        brush = value;
    }

    public ChartPartSerializer Font()
    {
        if (font == null)
        {
            font = new ChartPartSerializer(this.nkk());
        }
        return font;
    }

    public void Font(ChartPartSerializer value)
    {
        font = value;
    }

    public IProcessor Palette()
    {
        if (palette == null)
        {
            palette = new DmlTextPropertiesWriter(this.nkk());
        }
        return palette;
    }

    public void Palette(IProcessor value)
    {
        palette = value;
    }

    internal NamedAction ReadNamedAction(XmlElementReader reader)
    {
        if (reader.LocalName() != "cell")
        {
            return null;
        }
        this.nkl(reader);
        NamedAction retVal = new NamedAction();
        ReadContent(retVal);
        return retVal;
    }

    internal ElementFactory ReadLinkAction(XmlElementReader reader)
    {
        if (reader.LocalName() != "td")
        {
            return null;
        }
        this.nkl(reader);
        ElementFactory retVal = new ElementFactory();
        ReadContent(retVal);
        return retVal;
    }

    void ReadContent(ElementFactoryBase target)
    {
        string elementName = this.nkj.LocalName();
        while (this.nkj.MoveToNamedElement(elementName))
        {
            switch (this.nkj.LocalName())
            {
                case "0":
                    this.Font().__n5feceb66ffc86f38d952786c(this.nkj, target);
                    break;
                case "90":
                case "180":
                    this.AddDrawer(target);
                    break;
                case "270":
                    this.AddNestedElement(target);
                    break;
                case "from-left":
                    this.AddResource(target);
                    break;
                case "from-center":
                    if (target is ElementFactory)
                    {
                        ((ElementFactory)target).Brush(this.Palette().__n5feceb66ffc86f38d952786c(this.nkj));
                    }
                    break;
                case "from-right":
                case "at-left":
                case "at-center":
                    this.nkm();
                    break;
                default:
                    this.nkn();
                    break;
            }
        }
    }

    void AddResource(ElementFactoryBase target)
    {
        ActionResource resource = this.Brush().__n5feceb66ffc86f38d952786c(this.nkj);
        target.hzg((BoundedChild) resource);
    }

    void AddNestedElement(ElementFactoryBase target)
    {
        ElementFactory nested = new ElementFactory();
        this.ReadContent(nested);
        target.hzg((BoundedChild) nested);
    }

    void AddDrawer(ElementFactoryBase target)
    {
        ClippedDrawer drawer = this.Pen().__n5feceb66ffc86f38d952786c(this.nkj);
        target.hzg((BoundedChild) drawer);
    }
}
