internal partial class ChartElementLayout {
    private readonly IProviderSource model;

    /// <summary>
    /// Supplies both Document and LayoutInfo; no copies are kept, so each read returns the
    /// context's current Data and ThemeResolver.
    /// </summary>
    private readonly ActionContext context;

    private readonly ChartSheet settings;

    /// <summary>
    /// The fields from here down are plain mutable state with public setters and no validation;
    /// they stay null, zero or an empty rectangle until a caller assigns them.
    /// </summary>
    private ColorModifier cache;

    private PathGeometry2 format;

    private System.Drawing.RectangleF bounds;

    private double offsetX;

    private double offsetY;

    private double margin;

    /// <summary>
    /// Only the three readonly collaborators are set here; all layout values are left for callers
    /// to fill in.
    /// </summary>
    public ChartElementLayout(IProviderSource model, ActionContext context, ChartSheet settings) {
        this.settings = settings;
        this.model = model;
        this.context = context;
    }

    public IDocumentLoader Document {
        get { return context.Data; }
    }

    public IProviderSource Model {
        get { return model; }
    }

    public IThemeResolver LayoutInfo {
        get { return context.ThemeResolver; }
    }

    public ColorModifier Cache {
        get { return cache; }
        set { cache = value; }
    }

    public System.Drawing.RectangleF Bounds {
        get { return bounds; }
        set { bounds = value; }
    }

    public double OffsetX {
        get { return offsetX; }
        set { offsetX = value; }
    }

    public double OffsetY {
        get { return offsetY; }
        set { offsetY = value; }
    }

    public double Margin {
        get { return margin; }
        set { margin = value; }
    }

    public PathGeometry2 Format {
        get { return format; }
        set { format = value; }
    }

    public ChartSheet Settings {
        get { return settings; }
    }
}
