/*
 * Per-context cache of style helpers. Each property builds its helper from the shared context on
 * first read and returns that same instance afterwards. The constructor creates nothing, so
 * helpers that are never read are never built, and all helpers made by one cache share one
 * context. Layouts and TintedLayouts are separate instances of one type that differ only in the
 * flag passed when they are built. A helper that reads context values while it is built, as
 * PlainThemeStyles reads ColorScheme, keeps what it read for the life of the cache.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;

internal class StyleCache {
    /// <summary>
    /// Set once in the constructor and passed unchanged to every helper built below.
    /// </summary>
    private readonly RenderContext3 context;
    private PlainThemeStyles plainStyles;
    private BrushStyles brushes;
    private PenStyles pens;
    private FontStyles fonts;
    private BorderStyles borders;
    private TintedThemeStyles tintedStyles;
    private ShapeStyles shapes;
    private CategorySeriesData layouts;
    private CategorySeriesData tintedLayouts;
    private EffectStyles effects;
    private TableLayout2 renderSettings;
    private TransformStyles transforms;
    private FillStyles fills;
    private OutlineStyles outlines;
    private GradientStyles gradients;
    private ShadowStyles shadows;
    private TextStyles texts;
    private FontDataReader2.ImageStyles images;
    private TableStyles tables;
    private ChartStyles charts;
    private NoteStyles notes;
    private CommentStyles comments;
    /// <summary>
    /// Computed once per cache at field initialization, by UnitConverter.FromPoints from 5 points,
    /// before the constructor body runs.
    /// </summary>
    internal readonly float Scale = UnitConverter.FromPoints(5d);

    internal StyleCache(RenderContext3 A_0) {
        context = A_0;
    }

    /// <summary>
    /// Every getter below follows one pattern: a null field means not yet built, so it builds the
    /// helper with the shared context, stores it and returns it.
    /// </summary>
    internal TableLayout2 RenderSettings {
        get {
            if (renderSettings == null)
                renderSettings = new TableLayout2(context);
            return renderSettings;
        }
    }

    internal PlainThemeStyles PlainStyles {
        get {
            // The color scheme is looked up inside the PlainThemeStyles constructor, so the style
            // set chosen on first read is the one kept afterwards.
            if (plainStyles == null)
                plainStyles = new PlainThemeStyles(context);
            return plainStyles;
        }
    }

    internal BrushStyles Brushes {
        get {
            if (brushes == null)
                brushes = new BrushStyles(context);
            return brushes;
        }
    }

    internal PenStyles Pens {
        get {
            if (pens == null)
                pens = new PenStyles(context);
            return pens;
        }
    }

    internal FontStyles Fonts {
        get {
            if (fonts == null)
                fonts = new FontStyles(context);
            return fonts;
        }
    }

    internal BorderStyles Borders {
        get {
            if (borders == null)
                borders = new BorderStyles(context);
            return borders;
        }
    }

    internal TintedThemeStyles TintedStyles {
        get {
            // This is the same lookup as PlainStyles but uses the tinted table, where Text1 and
            // Dark1 carry a ColorMath.Tint(75d) adjustment.
            if (tintedStyles == null)
                tintedStyles = new TintedThemeStyles(context);
            return tintedStyles;
        }
    }

    internal ShapeStyles Shapes {
        get {
            if (shapes == null)
                shapes = new ShapeStyles(context);
            return shapes;
        }
    }

    internal CategorySeriesData Layouts {
        get {
            // Built with false, while TintedLayouts passes true and keeps its own field, so the
            // two are never the same object.
            if (layouts == null)
                layouts = new CategorySeriesData(context, false);
            return layouts;
        }
    }

    internal CategorySeriesData TintedLayouts {
        get {
            if (tintedLayouts == null)
                tintedLayouts = new CategorySeriesData(context, true);
            return tintedLayouts;
        }
    }

    internal EffectStyles Effects {
        get {
            if (effects == null)
                effects = new EffectStyles(context);
            return effects;
        }
    }

    internal TransformStyles Transforms {
        get {
            if (transforms == null)
                transforms = new TransformStyles(context);
            return transforms;
        }
    }

    internal FillStyles Fills {
        get {
            if (fills == null)
                fills = new FillStyles(context);
            return fills;
        }
    }

    internal OutlineStyles Outlines {
        get {
            if (outlines == null)
                outlines = new OutlineStyles(context);
            return outlines;
        }
    }

    internal GradientStyles Gradients {
        get {
            if (gradients == null)
                gradients = new GradientStyles(context);
            return gradients;
        }
    }

    internal ShadowStyles Shadows {
        get {
            if (shadows == null)
                shadows = new ShadowStyles(context);
            return shadows;
        }
    }

    internal TextStyles Texts {
        get {
            if (texts == null)
                texts = new TextStyles(context);
            return texts;
        }
    }

    internal FontDataReader2.ImageStyles Images {
        get {
            // ImageStyles is nested in FontDataReader2 but is cached and built the same way as the
            // other helpers.
            if (images == null)
                images = new FontDataReader2.ImageStyles(context);
            return images;
        }
    }

    internal TableStyles Tables {
        get {
            if (tables == null)
                tables = new TableStyles(context);
            return tables;
        }
    }

    internal ChartStyles Charts {
        get {
            if (charts == null)
                charts = new ChartStyles(context);
            return charts;
        }
    }

    internal NoteStyles Notes {
        get {
            if (notes == null)
                notes = new NoteStyles(context);
            return notes;
        }
    }

    internal CommentStyles Comments {
        get {
            if (comments == null)
                comments = new CommentStyles(context);
            return comments;
        }
    }
}
