/*
 * Builds and applies fill brushes for one chart area of a page preview. The fill type decides the
 * path. Gradient, texture and pattern fills go to the HatchBrushPainter created in the
 * constructor, which both makes and releases those brushes, while solid fills become a SolidBrush
 * built from the fore color. Before a brush is made, ApplyStyleDefaults fills in a solid fore
 * color once, from the preview's active page number and colors looked up through the style set
 * host. For data points, ShouldInvert can swap in the back color, and every FillArea overload
 * funnels into one method that draws on the preview's canvas.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class BrushFactory : BrushHost {
    private PagePreview preview;
    private AreaKind kind;
    private Color backColor;
    private HatchBrushPainter painter;
    private Color foreColor;
    private TextAlign fillType;
    private bool invertIfNegative;
    /// <summary>
    /// True until InvertIfNegative is set. While it is true, ShouldInvert follows the axis error
    /// bars' InvertIfNegative setting instead of the local value.
    /// </summary>
    internal bool invertIfNegativeIsAuto;
    /// <summary>
    /// ShouldInvert casts this to LayoutNode when the kind is DataPoint, so for that kind it must
    /// be a LayoutNode or the cast throws.
    /// </summary>
    private object owner;
    private bool disposed;
    /// <summary>
    /// Cleared after the first run of ApplyStyleDefaults for a solid fill, so defaults are computed
    /// only once. A ForeColor set before the first brush is made can still be overwritten by them.
    /// </summary>
    private bool needsStyleDefaults = true;

    internal BrushFactory(PagePreview preview, object owner, AreaKind kind) {
        this.preview = preview;
        this.owner = owner;
        this.kind = kind;
        this.foreColor = Color.Empty;
        this.backColor = Color.Empty;
        this.invertIfNegative = false;
        this.invertIfNegativeIsAuto = true;
        this.fillType = TextAlign.Solid;
        // The painter receives this factory and also backs the Gradient property.
        this.painter = new HatchBrushPainter(this);
    }

    ~BrushFactory() {
        // Passing false keeps the finalizer from touching the painter, which may already have been
        // finalized.
        Dispose(false);
    }

    internal PagePreview Preview {
        get {
            return preview;
        }
    }

    internal AreaKind Kind {
        get {
            return kind;
        }
    }

    public bool InvertIfNegative {
        get {
            return invertIfNegative;
        }
        set {
            // Setting the value explicitly ends automatic mode, so ShouldInvert uses this value
            // from then on.
            invertIfNegative = value;
            invertIfNegativeIsAuto = false;
        }
    }

    public Color BackColor {
        get {
            // A None fill reports Color.Empty for both colors, whatever is stored, so HasSameFill
            // treats any two None fills as equal.
            if (fillType == TextAlign.None) {
                return Color.Empty;
            }
            return backColor;
        }
        set {
            backColor = value;
        }
    }

    internal HatchBrushPainter Painter {
        get {
            return painter;
        }
    }

    public GradientBuilder Gradient {
        get {
            return painter;
        }
    }

    public Color ForeColor {
        get {
            if (fillType == TextAlign.None) {
                return Color.Empty;
            }
            return foreColor;
        }
        set {
            foreColor = value;
        }
    }

    public TextAlign FillType {
        get {
            return fillType;
        }
        set {
            fillType = value;
        }
    }

    internal bool IsGradient {
        get {
            // Texture and Pattern count as gradients here, so the painter draws and releases all
            // three.
            return fillType == TextAlign.Gradient || fillType == TextAlign.Texture || fillType == TextAlign.Pattern;
        }
    }

    internal bool IsTransparent {
        get {
            if (IsGradient) {
                return false;
            }
            if (fillType == TextAlign.None) {
                return true;
            }
            // An alpha of 250 or less counts as transparent: A = 250 gives true, and A = 251 gives
            // false.
            return foreColor.A <= 250;
        }
    }

    public bool HasSameFill(BrushFactory other) {
        // A gradient and a non-gradient fill never match. For two gradient fills, each brush is
        // drawn into its own 100 by 100 bitmap over the same bounds, and the rendered bitmaps are
        // compared rather than the gradient settings.
        if (IsGradient || other.IsGradient) {
            if (IsGradient != other.IsGradient) {
                return false;
            }
            Bitmap ownBitmap = new Bitmap(100, 100);
            Graphics ownGraphics = Graphics.FromImage(ownBitmap);
            RectangleF bounds = new RectangleF(0f, 0f, 100f, 100f);
            Brush ownBrush = CreateBrush(bounds);
            ownGraphics.FillRectangle(ownBrush, bounds);
            Bitmap otherBitmap = new Bitmap(100, 100);
            Graphics otherGraphics = Graphics.FromImage(otherBitmap);
            Brush otherBrush = other.CreateBrush(bounds);
            otherGraphics.FillRectangle(otherBrush, bounds);
            ImageComparer comparer = new ImageComparer();
            bool same = comparer.CompareBitmaps(ownBitmap, otherBitmap);
            ownBrush.Dispose();
            otherBrush.Dispose();
            ownGraphics.Dispose();
            otherGraphics.Dispose();
            ownBitmap.Dispose();
            otherBitmap.Dispose();
            return same;
        }
        // Non-gradient fills compare fill type, then both colors through the getters.
        if (FillType != other.FillType) {
            return false;
        }
        Color ownBackColor = BackColor;
        if (!ownBackColor.Equals(other.BackColor)) {
            return false;
        }
        Color ownForeColor = ForeColor;
        return ownForeColor.Equals(other.ForeColor);
    }

    internal void SetSolidColor(Color color) {
        // automaticColor always records the color, but the fore color is only updated while the
        // fill is solid.
        automaticColor = color;
        if (fillType == TextAlign.Solid) {
            ForeColor = color;
        }
    }

    private Color SchemeColor(string name) {
        return preview.StyleSetHost().qcd().akix(name);
    }

    private Color Tint(Color color, double amount) {
        return preview.StyleSetHost().qcd().akiv(color, amount);
    }

    private Color Shade(Color color, double amount) {
        return preview.StyleSetHost().qcd().akiw(color, amount);
    }

    internal void ApplyStyleDefaults() {
        // Only solid fills get defaults. Non-solid fills return here and leave the flag set for
        // later.
        if (fillType != TextAlign.Solid) {
            return;
        }
        if (!needsStyleDefaults) {
            return;
        }
        // Scheme colors are looked up by this base name. Indexed entries append a number as text,
        // so style 5 under UpBars looks up baseName + "3".
        string baseName = RecordTableEnumerator.b("", 4);
        Color baseColor = SchemeColor(baseName);
        int style;
        switch (kind) {
        case AreaKind.ChartArea:
            if (preview.ActivePage() > 40) {
                foreColor = baseColor;
            } else {
                foreColor = SchemeColor(baseName);
            }
            // Forces full opacity while keeping the RGB values.
            foreColor = Color.FromArgb(255, foreColor);
            break;
        case AreaKind.PlotArea:
            // When the preview cannot render the page, the default line color is applied.
            // Otherwise the plot area loses its fill, and later calls return early because the
            // type is no longer Solid.
            if (!preview.CanRenderPage()) {
                ApplyDefaultLineColor(true);
            } else {
                fillType = TextAlign.None;
            }
            break;
        case AreaKind.Walls:
        case AreaKind.Floor:
            // Walls and floor only change for styles above 32; for lower styles the fore color
            // stays as it was.
            ApplyDefaultLineColor(false);
            break;
        case AreaKind.UpBars:
            // Styles run in blocks of eight. In the first four blocks, positions 1 and 2 tint the
            // base color by 0.25 and 0.05, and positions 3 to 8 tint an indexed color by 0.25
            // (style 12 gives suffix 2). Styles 33 to 40 and 42 use the plain base color.
            style = preview.ActivePage();
            if (style == 1) {
                foreColor = Tint(baseColor, 0.25);
            } else if (style == 2) {
                foreColor = Tint(baseColor, 0.05);
            } else if (style <= 8) {
                foreColor = Tint(SchemeColor(baseName + (style - 2)), 0.25);
            } else if (style == 9) {
                foreColor = Tint(baseColor, 0.25);
            } else if (style == 10) {
                foreColor = Tint(baseColor, 0.05);
            } else if (style <= 16) {
                foreColor = Tint(SchemeColor(baseName + (style - 10)), 0.25);
            } else if (style == 17) {
                foreColor = Tint(baseColor, 0.25);
            } else if (style == 18) {
                foreColor = Tint(baseColor, 0.05);
            } else if (style <= 24) {
                foreColor = Tint(SchemeColor(baseName + (style - 18)), 0.25);
            } else if (style == 25) {
                foreColor = Tint(baseColor, 0.25);
            } else if (style == 26) {
                foreColor = Tint(baseColor, 0.05);
            } else if (style <= 32) {
                foreColor = Tint(SchemeColor(baseName + (style - 26)), 0.25);
            } else if (style <= 40) {
                foreColor = SchemeColor(baseName);
            } else if (style == 41) {
                foreColor = Tint(baseColor, 0.25);
            } else if (style == 42) {
                foreColor = SchemeColor(baseName);
            } else if (style <= 48) {
                foreColor = Tint(SchemeColor(baseName + (style - 42)), 0.25);
            } else {
                // Styles above 48 leave the fore color unchanged. This break leaves the switch, so
                // the flag below is still cleared.
                break;
            }
            foreColor = Color.FromArgb(255, foreColor);
            break;
        case AreaKind.DownBars:
            // Uses the same block layout as UpBars, with tints of 0.85 and 0.95 at positions 1 and
            // 2 and a 0.25 Shade for indexed colors. Styles 33 to 40 also follow the pattern, and
            // style 42 takes the base color unchanged.
            style = preview.ActivePage();
            if (style == 1) {
                foreColor = Tint(baseColor, 0.85);
            } else if (style == 2) {
                foreColor = Tint(baseColor, 0.95);
            } else if (style <= 8) {
                foreColor = Shade(SchemeColor(baseName + (style - 2)), 0.25);
            } else if (style == 9) {
                foreColor = Tint(baseColor, 0.85);
            } else if (style == 10) {
                foreColor = Tint(baseColor, 0.95);
            } else if (style <= 16) {
                foreColor = Shade(SchemeColor(baseName + (style - 10)), 0.25);
            } else if (style == 17) {
                foreColor = Tint(baseColor, 0.85);
            } else if (style == 18) {
                foreColor = Tint(baseColor, 0.95);
            } else if (style <= 24) {
                foreColor = Shade(SchemeColor(baseName + (style - 18)), 0.25);
            } else if (style == 25) {
                foreColor = Tint(baseColor, 0.85);
            } else if (style == 26) {
                foreColor = Tint(baseColor, 0.95);
            } else if (style <= 32) {
                foreColor = Shade(SchemeColor(baseName + (style - 26)), 0.25);
            } else if (style == 33) {
                foreColor = Tint(baseColor, 0.85);
            } else if (style == 34) {
                foreColor = Tint(baseColor, 0.95);
            } else if (style <= 40) {
                foreColor = Shade(SchemeColor(baseName + (style - 34)), 0.25);
            } else if (style == 41) {
                foreColor = Tint(baseColor, 0.85);
            } else if (style == 42) {
                foreColor = baseColor;
            } else if (style <= 48) {
                foreColor = Shade(SchemeColor(baseName + (style - 42)), 0.25);
            } else {
                break;
            }
            foreColor = Color.FromArgb(255, foreColor);
            break;
        }
        // Reached for every kind, including kinds with no case and styles out of range.
        needsStyleDefaults = false;
    }

    private void ApplyDefaultLineColor(bool useDefault) {
        // A second base name, using the same numeric suffix scheme.
        string name = RecordTableEnumerator.b("", 13);
        int style = preview.ActivePage();
        // Styles 33 and 34 tint the base by 0.2, styles 35 to 40 tint an indexed color (37 gives
        // suffix 3), and styles above 40 tint by 0.95. At 32 or below, only a caller passing
        // useDefault gets the plain base color.
        if (style > 32) {
            if (style <= 34) {
                foreColor = Tint(SchemeColor(name), 0.2);
            } else if (style <= 40) {
                foreColor = Tint(SchemeColor(name + (style - 34)), 0.2);
            } else {
                foreColor = Tint(SchemeColor(name), 0.95);
            }
            foreColor = Color.FromArgb(255, foreColor);
        } else if (useDefault) {
            foreColor = Color.FromArgb(255, SchemeColor(name));
        }
    }

    internal void FillArea(Rectangle bounds) {
        FillArea(new RectangleF((float)bounds.X, (float)bounds.Y, (float)bounds.Width, (float)bounds.Height));
    }

    internal void FillArea(RectangleF bounds) {
        // The rectangle becomes a path so every overload reaches the same path-based method with
        // brightness 1.
        GraphicsPath path = new GraphicsPath();
        path.AddRectangle(bounds);
        FillArea(path, 1f);
    }

    internal void FillArea(GraphicsPath path) {
        FillArea(path, 1f);
    }

    internal void FillArea(GraphicsPath path, float brightness) {
        // With no separate brush path, the brush is laid out over the filled shape itself.
        FillArea(path, brightness, path);
    }

    internal void FillArea(Rectangle bounds, GraphicsPath brushPath) {
        RectangleF boundsF = new RectangleF((float)bounds.X, (float)bounds.Y, (float)bounds.Width, (float)bounds.Height);
        FillArea(boundsF, brushPath);
    }

    internal void FillArea(RectangleF bounds, GraphicsPath brushPath) {
        GraphicsPath path = new GraphicsPath();
        path.AddRectangle(bounds);
        FillArea(path, 1f, brushPath);
    }

    internal void FillArea(GraphicsPath path, GraphicsPath brushPath) {
        FillArea(path, 1f, brushPath);
    }

    internal void FillArea(GraphicsPath path, float brightness, GraphicsPath brushPath) {
        // The shape in path is filled, but the brush is laid out over brushPath, so a gradient can
        // span a larger region than the part being drawn.
        if (FillType == TextAlign.None) {
            return;
        }
        if (path == null || brushPath == null) {
            return;
        }
        Brush brush = CreateBrush(brushPath, brightness);
        Canvas canvas = preview.Canvas;
        canvas.FillPath(brush, path);
        // The brush is released right after the single fill. Gradient-style brushes go back to the
        // painter, and solid ones are disposed.
        ReleaseBrush(brush);
    }

    internal Brush CreateBrush(Rectangle bounds) {
        RectangleF boundsF = new RectangleF((float)bounds.X, (float)bounds.Y, (float)bounds.Width, (float)bounds.Height);
        return CreateBrush(boundsF);
    }

    internal Brush CreateBrush(RectangleF bounds) {
        using (GraphicsPath path = new GraphicsPath()) {
            path.AddRectangle(bounds);
            return CreateBrush(path, 1f);
        }
    }

    internal Brush CreateBrush(GraphicsPath path) {
        return CreateBrush(path, 1f);
    }

    internal Brush CreateBrush(GraphicsPath path, float brightness) {
        // Defaults are resolved lazily here, on the first brush request.
        ApplyStyleDefaults();
        bool invert = ShouldInvert();
        Brush brush = null;
        if (IsGradient) {
            brush = painter.CreateBrush(path, invert, brightness);
            return brush;
        }
        Color color = foreColor;
        if (invert) {
            // The field is read directly, so an inverted fill uses the stored back color even
            // though the getter would report Empty for None.
            color = backColor;
        }
        // Each RGB channel is scaled by brightness and truncated while alpha is kept, so R = 200
        // at 0.5 gives 100. A brightness above 1 can push a channel past 255, and Color.FromArgb
        // rejects such a value with an exception.
        brush = new SolidBrush(Color.FromArgb(color.A, (int)(color.R * brightness), (int)(color.G * brightness), (int)(color.B * brightness)));
        return brush;
    }

    private void ReleaseBrush(Brush brush) {
        // IsGradient is checked again at release, so the fill type must not change between
        // creating and releasing a brush.
        if (IsGradient) {
            painter.ReleaseBrush(brush);
            return;
        }
        brush.Dispose();
    }

    internal bool ShouldInvert() {
        // Only data points invert. A point inverts when its node has negative width and either the
        // explicit flag or, in automatic mode, the parent host axis's error bars flag is set.
        if (kind != AreaKind.DataPoint) {
            return false;
        }
        if (!invertIfNegativeIsAuto) {
            LayoutNode node = (LayoutNode)owner;
            return InvertIfNegative && node.HasNegativeWidth();
        }
        LayoutNode point = (LayoutNode)owner;
        if (!point.GetParentHost().Axis.ErrorBars().InvertIfNegative) {
            return false;
        }
        return point.HasNegativeWidth();
    }

    public void Dispose() {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing) {
        // Guards against repeated calls, and the painter is disposed only on the explicit path.
        if (disposed) {
            return;
        }
        if (disposing && painter != null) {
            painter.Dispose();
        }
        disposed = true;
    }
}
