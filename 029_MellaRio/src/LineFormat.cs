/*
 * Holds the stroke settings for one drawn element and turns them into GDI+ pens that draw lines,
 * rectangles and paths on the context's canvas. The kind value decides whether there is a stroke
 * at all and whether it uses a solid colour or a gradient brush builder. The end settings object
 * supplies width, dash pattern, compound bands and arrow-head caps. The colour is filled in lazily
 * from the context's theme, based on the element style and the active page value, and a flag then
 * stops further theme lookups. Drawing runs DrawLine or DrawRectangle, then DrawPath,
 * CreatePenForPath, CreateSolidPen, ApplyDashStyle, ApplyArrowHeads and SetArrowHead.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial class LineFormat : ICloneable, BorderWriter
{
    #region Fields

    /// <summary>
    /// Supplies theme lookups, the active page value and the canvas; a clone shares the same
    /// context object.
    /// </summary>
    private PagePreview _context;
    /// <summary>
    /// Picks which branch of UpdateThemeColor sets the default colour.
    /// </summary>
    private BrushStyle _style;
    /// <summary>
    /// Raw stored colour; the Color getter hides it as Empty while the kind is None.
    /// </summary>
    private Color _color;
    /// <summary>
    /// Width, dash, compound and arrow-head settings; Clone gives the copy its own cloned instance.
    /// </summary>
    private LayoutSettings _ends;
    /// <summary>
    /// None means no stroke, Gradient means pens are painted through _fill, and the constructor
    /// starts it at Automatic.
    /// </summary>
    private TextAlign _kind;
    private bool _visible;
    /// <summary>
    /// Cleared whenever Kind is set to anything other than Gradient, and created on demand by
    /// BrushBuilder.
    /// </summary>
    private GradientBrushBuilder2 _fill;
    /// <summary>
    /// When false, SetColor accepts a colour only for the Automatic kind, and UpdateThemeColor does
    /// nothing.
    /// </summary>
    private bool _enabled = true;
    /// <summary>
    /// Cleared once UpdateThemeColor has run its switch while enabled, so later calls keep whatever
    /// colour is stored.
    /// </summary>
    private bool _needsThemeColor = true;

    #endregion

    #region .ctors
    /// <summary>
    /// The theme colour is not resolved here; that waits for the first enabled draw, pen request or
    /// clone.
    /// </summary>
    internal LineFormat(PagePreview context, BrushStyle style)
    {
        _kind = TextAlign.Automatic;
        _context = context;
        _style = style;
        _color = Color.Empty;
        _ends = new LayoutSettings();
        _visible = false;
    }
    #endregion

    #region Properties
    internal PagePreview Context
    {
        get { return _context; }
    }

    /// <summary>
    /// Reading with kind None gives Empty, which makes HasVisibleLine false; the setter stores the
    /// value without changing the kind.
    /// </summary>
    public Color Color
    {
        get
        {
            if (this._kind == TextAlign.None)
                return Color.Empty;
            return _color;
        }
        set { _color = value; }
    }

    public LayoutSettings Ends()
    { return _ends; }

    public void Ends(LayoutSettings value)
    { _ends = value; }

    /// <summary>
    /// Exposes the same end settings object through the IPageLayout interface rather than a copy.
    /// </summary>
    public IPageLayout LineEndsView()
    { return _ends; }

    /// <summary>
    /// True for every kind except None, including Automatic.
    /// </summary>
    public bool HasKind()
    {
            if (this._kind == TextAlign.None)
                return false;
            return true;
        }

    /// <summary>
    /// With kind None the result is 0; otherwise RenderHelpers.FloorToInt of the end width is
    /// raised to a minimum of 1, so a result of 0 becomes 1 and any stroke is at least one unit
    /// wide.
    /// </summary>
    internal int ComputeWidth()
    {
            int weight = 0;
            if (this.Kind() == TextAlign.None)
                return 0;
            weight = RenderHelpers.FloorToInt(_ends.Width());
            if (weight < 1)
                weight = 1;
            return weight;
        }

    public TextAlign Kind()
    { return _kind; }

    /// <summary>
    /// Any kind other than Gradient drops the builder, so a later BrushBuilder read starts a fresh
    /// gradient instead of reusing the old one.
    /// </summary>
    public void Kind(TextAlign value)
    {
            if (value != TextAlign.Gradient)
                _fill = null;
            this._kind = value;
        }

    internal GradientBrushBuilder2 Fill
    {
        get { return _fill; }
        set { _fill = value; }
    }

    /// <summary>
    /// Reading this when no builder exists creates one and switches the kind to Gradient, so even a
    /// read changes how the stroke is drawn.
    /// </summary>
    public BrushBuilderBase BrushBuilder
    {
        get
        {
            if (_fill == null)
            {
                _fill = new GradientBrushBuilder2();
                this.Kind(TextAlign.Gradient);
            }
            return _fill;
        }
    }

    /// <summary>
    /// Both sides must agree on having a stroke, and two sides with no stroke count as equal. After
    /// that the kinds must match: gradients are compared only by their fills, and other kinds by
    /// colour and end settings.
    /// </summary>
    public bool IsSameAs(LineFormat otherlines)
    {
        if (this.HasKind() != otherlines.HasKind())
            return false;
        if (!this.HasKind())
            return true;
        if (!otherlines.HasKind())
            return true;
        if (this.Kind() != otherlines.Kind())
            return false;
        if (this.Kind() == TextAlign.Gradient)
            return this.Fill.IsEqual(otherlines.Fill);
        Color lineColor = this.Color;
        if (!lineColor.Equals(otherlines.Color))
            return false;
        if (!this._ends.IsEqual(otherlines.Ends()))
            return false;
        return true;
    }

    internal bool Visible
    {
        get { return _visible; }
        set { _visible = value; }
    }

    public bool Enabled
    {
        get { return _enabled; }
        set { _enabled = value; }
    }
    #endregion

    #region Methods

    /// <summary>
    /// When enabled, a colour is taken for any kind except None; when disabled, only for Automatic,
    /// so a disabled gradient stroke ignores the shape colour.
    /// </summary>
    internal void SetColor(Color shapeColor)
    {
        if (_enabled ? _kind != TextAlign.None : _kind == TextAlign.Automatic)
            this.Color = shapeColor;
    }

    /// <summary>
    /// Returning while disabled leaves the flag set, so a later enabled call still applies the
    /// theme. Shape-like styles get a theme colour shaded by 0.75, charts by 0.9 or 0.5, and lines
    /// and connectors get it unshaded. Picture, controls and OLE objects get Empty and draw no
    /// outline, while group, form control and comment keep the stored colour.
    /// </summary>
    internal void UpdateThemeColor()
    {
        if (!_needsThemeColor)
            return;
        if (!_enabled)
            return;

        switch (_style)
        {
            case BrushStyle.Shape:
            case BrushStyle.TextBox:
            case BrushStyle.Callout:
            case BrushStyle.Oval:
            case BrushStyle.Arc:
                if (_context.ActivePage() > 32)
                {
                    _color = _context.StyleSetHost().Theme.GetColor("");
                    _color = _context.StyleSetHost().Theme.Shade(_color, 0.75);
                }
                else
                {
                    _color = _context.StyleSetHost().Theme.GetColor("");
                    _color = _context.StyleSetHost().Theme.Shade(_color, 0.75);
                }
                // Forces full opacity, so a theme colour with zero alpha can't fail the alpha test
                // in HasVisibleLine.
                _color = Color.FromArgb(255, _color);
                break;
            case BrushStyle.Picture:
            case BrushStyle.CheckBox:
            case BrushStyle.OptionButton:
            case BrushStyle.Button:
            case BrushStyle.ListBox:
            case BrushStyle.ComboBox:
                // An empty colour makes HasVisibleLine false, so these styles draw no outline
                // until a colour is set later through Color.
                _color = Color.Empty;
                break;
            case BrushStyle.Chart:
                // Only an active page value above 40 uses the lighter 0.9 shade; all lower values
                // use 0.5.
                if (_context.ActivePage() > 32)
                {
                    if (_context.ActivePage() > 40)
                    {
                        _color = _context.StyleSetHost().Theme.GetColor("");
                        _color = _context.StyleSetHost().Theme.Shade(_color, 0.9);
                    }
                    else
                    {
                        _color = _context.StyleSetHost().Theme.GetColor("");
                        _color = _context.StyleSetHost().Theme.Shade(_color, 0.5);
                    }
                }
                else
                {
                    _color = _context.StyleSetHost().Theme.GetColor("");
                    _color = _context.StyleSetHost().Theme.Shade(_color, 0.5);
                }
                _color = Color.FromArgb(255, _color);
                break;
            case BrushStyle.OleObject:
                _color = Color.Empty;
                break;
            case BrushStyle.Group:
            case BrushStyle.FormControl:
            case BrushStyle.Comment:
                // Leaves _color untouched, but the flag below is still cleared, so the theme is
                // never applied later for these styles.
                break;
            case BrushStyle.Label:
            case BrushStyle.GroupBox:
                // Up to 16 the plain theme colour is used; 17 to 32 gives Empty; 33 and 34 give
                // the theme colour; 35 to 40 give an indexed colour tinted by 0.25; above 40 gives
                // Empty.
                if (_context.ActivePage() > 16)
                {
                    if (_context.ActivePage() > 32)
                    {
                        if (_context.ActivePage() > 34)
                        {
                            if (_context.ActivePage() > 40)
                            {
                                _color = Color.Empty;
                            }
                            else
                            {
                                // The key index counts from 35, so an active page value of 37
                                // gives index 3 and 40 gives 6.
                                int index = _context.ActivePage() - 34;
                                _color = _context.StyleSetHost().Theme.GetColor("" + index);
                                _color = _context.StyleSetHost().Theme.Tint(_color, 0.25);
                                _color = Color.FromArgb(255, _color);
                            }
                        }
                        else
                        {
                            _color = _context.StyleSetHost().Theme.GetColor("");
                            _color = Color.FromArgb(255, _color);
                        }
                    }
                    else
                    {
                        _color = Color.Empty;
                    }
                }
                else
                {
                    _color = _context.StyleSetHost().Theme.GetColor("");
                    _color = Color.FromArgb(255, _color);
                }
                break;
            case BrushStyle.Line:
            case BrushStyle.Connector:
            case BrushStyle.ElbowConnector:
            case BrushStyle.CurvedConnector:
            case BrushStyle.Arrow:
            case BrushStyle.DoubleArrow:
                if (_context.ActivePage() > 32)
                {
                    if (_context.ActivePage() > 34)
                    {
                        if (_context.ActivePage() > 40)
                            _color = _context.StyleSetHost().Theme.GetColor("");
                        else
                            _color = _context.StyleSetHost().Theme.GetColor("");
                    }
                    else
                    {
                        _color = _context.StyleSetHost().Theme.GetColor("");
                    }
                }
                else
                {
                    _color = _context.StyleSetHost().Theme.GetColor("");
                }
                _color = Color.FromArgb(255, _color);
                break;
            default:
                break;
        }
        // Set only after a completed switch, so the theme is applied at most once for each
        // instance.
        _needsThemeColor = false;
    }
    #endregion

    #region ICloneable Members

    /// <summary>
    /// Resolves this instance's theme colour first so the copy receives the resolved value. The
    /// copy's own flag is still set, so its first draw runs the theme lookup again for its style.
    /// </summary>
    public object Clone()
    {
        LineFormat lines = new LineFormat(_context, _style);
        this.UpdateThemeColor();

        lines.Color = this.Color;
        lines.Enabled = this.Enabled;
        lines.Ends((LayoutSettings)this.Ends().Clone());
        // Kind is set before Fill because setting a non-Gradient kind nulls the fill; the fill
        // object is then shared by reference with this instance.
        lines.Kind(this.Kind());
        lines.Fill = this._fill;
        return lines;
    }

    #endregion
    #region Line Graphics

    internal void DrawLine(float x1, float y1, float x2, float y2)
    {
        this.DrawLine(new PointF(x1, y1), new PointF(x2, y2));
    }

    internal void DrawLine(Point pt1, Point pt2)
    {
        this.DrawLine(new PointF(pt1.X, pt1.Y), new PointF(pt2.X, pt2.Y));

    }

    /// <summary>
    /// Wraps the segment in a path so lines and rectangles share the single DrawPath route.
    /// </summary>
    internal void DrawLine(PointF pt1, PointF pt2)
    {
        GraphicsPath path = new GraphicsPath();
        path.AddLine(pt1, pt2);
        this.DrawPath(path);
    }

    internal void DrawRectangle(Rectangle rectangle)
    {
        RectangleF recf = new RectangleF(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
        DrawRectangle(recf);

    }

    internal void DrawRectangle(RectangleF rectangle)
    {
        GraphicsPath path = new GraphicsPath();
        path.AddRectangle(rectangle);
        this.DrawPath(path);

    }

    /// <summary>
    /// The pen is built from the original path and draws a copy of it. Anti-aliasing is set only
    /// after drawing, so it affects later draws on the canvas rather than this one.
    /// </summary>
    internal void DrawPath(GraphicsPath path)
    {
        this.UpdateThemeColor();
        if (!this.HasVisibleLine())
            return;
        GraphicsPath gp = (GraphicsPath)path.Clone();
        Pen pen = this.CreatePenForPath(path);
        _context.Canvas.DrawPath(pen, gp);
        _context.Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
        pen.Dispose();
    }

    /// <summary>
    /// With no visible stroke, an Empty-coloured pen is returned rather than null, and the caller
    /// must dispose whatever pen it gets. Non-gradient kinds return the solid pen.
    /// </summary>
    internal Pen CreatePenForPath(GraphicsPath path)
    {
        Pen pen;

        this.UpdateThemeColor();
        if (!HasVisibleLine())
            return new Pen(Color.Empty);
        pen = this.CreateSolidPen();
        TextAlign kind = this.Kind();
        if (kind != TextAlign.Gradient)
            return pen;
        if (this.BrushBuilder == null)
            return pen;
        // The gradient brush is built from the path and the solid pen; the new pen gets the same
        // width, dashes, compound bands and arrow caps.
        Brush fillBrush = this.Fill.CreateBrush(path, pen, false, 1f);
        Pen brushPen = new Pen(fillBrush, this.ComputeWidth());
        ApplyDashStyle(brushPen);
        return brushPen;
    }

    /// <summary>
    /// The stroke colour is passed through CapRenderer.BlendWithWhite before the pen is made, and
    /// the width comes from ComputeWidth, so it is at least 1.
    /// </summary>
    private Pen CreateSolidPen()
    {
        if (!HasVisibleLine())
            return new Pen(Color.Empty);

        Color lc = CapRenderer.BlendWithWhite(this.Color);
        Pen pen = new Pen(lc, this.ComputeWidth());
        ApplyDashStyle(pen);
        return pen;
    }

    /// <summary>
    /// GDI+ scales DashPattern lengths by pen width, so the Dash pattern {4, 3} on a 2-unit pen
    /// gives 8-unit dashes with 6-unit gaps. Unknown styles keep the pen's default solid style.
    /// </summary>
    private void ApplyDashStyle(Pen pen)
    {
        LayoutSettings ends = this.Ends();
        pen.DashCap = DashCap.Round;
        switch (ends.Theme())
        {
            case ItemStyle.Dash:
                pen.DashStyle = DashStyle.Custom;
                pen.DashPattern = new float[] { 4, 3 };
                break;
            case ItemStyle.DashDot:
                pen.DashStyle = DashStyle.Custom;
                pen.DashPattern = new float[] { 4, 3, 1, 3 };
                break;
            case ItemStyle.LongDash:
                pen.DashStyle = DashStyle.Custom;
                pen.DashPattern = new float[] { 8, 3 };
                break;
            case ItemStyle.LongDashDot:
                pen.DashStyle = DashStyle.Custom;
                pen.DashPattern = new float[] { 8, 3, 1, 3 };
                break;
            case ItemStyle.LongDashDotDot:
                pen.DashStyle = DashStyle.Custom;
                pen.DashPattern = new float[] { 8, 3, 1, 3, 1, 3 };
                break;
            // Uses the built-in Dot style instead of a custom pattern, with round caps set again.
            case ItemStyle.RoundDot:
                pen.DashStyle = DashStyle.Dot;
                pen.DashCap = DashCap.Round;
                break;
            case ItemStyle.Solid:
                pen.DashStyle = DashStyle.Solid;
                break;
            case ItemStyle.SquareDot:
                pen.DashStyle = DashStyle.Custom;
                pen.DashPattern = new float[] { 3, 1 };
                break;
            default:
                break;
        }

        // CompoundArray values are fractions of the pen width. Double {0, 1/3, 2/3, 1} draws two
        // bands each a third wide with a third-wide gap, and ThinThick draws a 0.2 band, a 0.2 gap
        // and a 0.6 band.
        switch (ends.Palette())
        {
            case Alignment7.Triple:
                pen.CompoundArray = new float[] { 0, 0.16666667f, 0.33333334f, 0.6666667f, 0.8333333f, 1 };
                break;
            case Alignment7.ThinThick:
                pen.CompoundArray = new float[] { 0, 0.2f, 0.4f, 1 };
                break;
            case Alignment7.ThickThin:
                pen.CompoundArray = new float[] { 0, 0.6f, 0.8f, 1 };
                break;
            case Alignment7.Double:
                pen.CompoundArray = new float[] { 0, 0.33333334f, 0.6666667f, 1 };
                break;
            default:
                break;
        }

        this.ApplyArrowHeads(pen, ends);
    }

    /// <summary>
    /// The start cap uses Head, Alignment and Unit, and the end cap uses Flow, Anchor and Scale; an
    /// arrow head of None leaves that end unchanged.
    /// </summary>
    private void ApplyArrowHeads(Pen pen, LayoutSettings ends)
    {
        if (ends.Head() != ArrowHead.None)
        {
            this.SetArrowHead(pen, ends.Head(), ends.Alignment(), ends.Unit(), true);
        }

        if (ends.Flow() != ArrowHead.None)
        {
            this.SetArrowHead(pen, ends.Flow(), ends.Anchor(), ends.Scale(), false);
        }
    }

    /// <summary>
    /// Short maps to 2, Medium to 3 and any other length to 5; the size maps to 2, 3 or 5 the same
    /// way. These values are in pen-width units for the adjustable arrow caps.
    /// </summary>
    private void SetArrowHead(Pen pen, ArrowHead arrowHead, Alignment3 length, AlignmentMode4 size, bool IsStart)
    {
        float width, height;
        width = 0;
        height = 0;
        switch (length)
        {
            case Alignment3.Short:
                width = 2;
                break;
            case Alignment3.Medium:
                width = 3;
                break;
            default:
                width = 5;
                break;
        }

        switch (size)
        {
            case AlignmentMode4.Narrow:
                height = 2;
                break;
            case AlignmentMode4.Medium:
                height = 3;
                break;
            default:
                height = 5;
                break;
        }

        switch (arrowHead)
        {
            case ArrowHead.Triangle:
                {
                    AdjustableArrowCap cap = new AdjustableArrowCap(width, height);
                    if (IsStart)
                        pen.CustomStartCap = cap;
                    else
                        pen.CustomEndCap = cap;
                }
                break;
            case ArrowHead.Stealth:
                {
                    AdjustableArrowCap cap = new AdjustableArrowCap(width, height);
                    // A middle inset notches the triangle's base, giving the swept-back stealth
                    // shape.
                    cap.MiddleInset = 0.9f;
                    if (IsStart)
                        pen.CustomStartCap = cap;
                    else
                        pen.CustomEndCap = cap;
                }
                break;
            case ArrowHead.Diamond:
                if (IsStart)
                    pen.StartCap = LineCap.DiamondAnchor;
                else
                    pen.EndCap = LineCap.DiamondAnchor;
                break;
            case ArrowHead.Oval:
                if (IsStart)
                    pen.StartCap = LineCap.RoundAnchor;
                else
                    pen.EndCap = LineCap.RoundAnchor;
                break;
            case ArrowHead.Open:
                {
                    // Builds an unfilled V with its tip at the origin. Medium length and Medium
                    // size give arms reaching to (3, -6) and (-3, -6).
                    GraphicsPath path = new GraphicsPath();
                    path.AddLine(new PointF(width, -height * 2), new PointF(0, 0));
                    path.AddLine(new PointF(-width, -height * 2), new PointF(0, 0));
                    CustomLineCap markerCap = new CustomLineCap(null, path);
                    markerCap.BaseCap = LineCap.Flat;
                    markerCap.StrokeJoin = LineJoin.Round;
                    markerCap.SetStrokeCaps(LineCap.Round, LineCap.Round);
                    if (IsStart)
                        pen.CustomStartCap = markerCap;
                    else
                        pen.CustomEndCap = markerCap;
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// A stroke is drawn only if the kind is not None, the width is positive, and the colour is
    /// neither Empty nor fully transparent.
    /// </summary>
    internal bool HasVisibleLine()
    {
        if (!HasKind())
            return false;
        if (ComputeWidth() > 0)
        {
            Color lineColor = Color;
            if (lineColor.IsEmpty)
                return false;
            lineColor = Color;
            if (lineColor.A == 0)
                return false;
            else
                return true;
        }
        return false;
    }
    #endregion
}
