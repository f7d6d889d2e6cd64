/// <summary>
/// Lazily creates four collaborators: each is built on the first read of its property and kept
/// after that. Setters swap one in, and setting null makes the next read build a fresh default.
/// ConvertItem hands off to the Converter's GetItemBefore and LayoutItem to the Layout's
/// CreateNode, so either call creates its collaborator if none exists yet. Renderer and Styles are
/// only exposed and are not used by these two methods.
/// </summary>
internal class ServiceLocator
{
    private LevelledItem renderer;
    private ColorScheme layout;
    private FontIndexedElement styles;
    private NumberedItem converter;

    public LevelledItem Renderer
    {
        get
        {
            if ((this.renderer == null))
            {
                this.renderer = new LevelledItem();
            }
            return this.renderer;
        }
        set
        {
            this.renderer = value;
        }
    }

    public ColorScheme Layout
    {
        get
        {
            if ((this.layout == null))
            {
                this.layout = new ColorScheme();
            }
            return this.layout;
        }
        set
        {
            this.layout = value;
        }
    }

    public FontIndexedElement Styles
    {
        get
        {
            if ((this.styles == null))
            {
                this.styles = new FontIndexedElement();
            }
            return this.styles;
        }
        set
        {
            this.styles = value;
        }
    }

    public NumberedItem Converter
    {
        get
        {
            if ((this.converter == null))
            {
                this.converter = new NumberedItem();
            }
            return this.converter;
        }
        set
        {
            this.converter = value;
        }
    }

    internal ChartElement ConvertItem(ChartSeries2 series)
    {
        return this.Converter.GetItemBefore(series);
    }

    internal ChartNode LayoutItem(ChartSeries2 series)
    {
        return this.Layout.CreateNode(series);
    }
}
