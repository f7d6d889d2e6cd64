/// <summary>
/// Holds a line outline's settings and turns them into a DmlPen for drawing. CreatePen first asks
/// the context's OutlineResolver for a fallback outline; only fill and width fall back to it when
/// unset here, while cap, compound type, alignment, dash, join and line ends come from this
/// instance alone. The pen is built in a fixed order, and a null pen is returned when the brush is
/// empty. Clone gives the copy its own fill, line ends, join and dash, and ApplyTheme forwards only
/// to the fill.
/// </summary>
internal class DmlOutline : ICloneableFormat, IThemeApplicable
{
    /// <summary>
    /// Each array holds an even number of ascending fractions from 0 to 1; ApplyCompoundType picks
    /// one of them by CompoundType.
    /// </summary>
    static readonly float[] DoubleCompound = new[] { 0f, 0.33333334f, 0.6666667f, 1f };
    static readonly float[] SingleCompound = new[] { 0f, 1f };
    static readonly float[] ThickThinCompound = new[] { 0f, 0.6f, 0.8f, 1f };
    static readonly float[] ThinThickCompound = new[] { 0f, 0.2f, 0.4f, 1f };
    static readonly float[] TripleCompound = new[] { 0f, 0.16666667f, 0.33333334f, 0.6666667f, 0.8333333f, 1f };

    /// <summary>
    /// Maps each Dml cap type to the Ps cap type of the same name; it is filled once, with three
    /// pairs, and read by ApplyCap.
    /// </summary>
    static readonly System.Collections.Hashtable CapTypes = new System.Collections.Hashtable();

    static DmlOutline()
    {
        // The array alternates key, value, key, value.
        CollectionHelper.AddPairs(
            new object[]
            {
                LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlLineEndingCapType.FlatLineCap, LanvoDex.General.Paper.Drawing.PsLineEndingCapType.FlatLineCap,
                LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlLineEndingCapType.RoundLineCap, LanvoDex.General.Paper.Drawing.PsLineEndingCapType.RoundLineCap,
                LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlLineEndingCapType.SquareLineCap, LanvoDex.General.Paper.Drawing.PsLineEndingCapType.SquareLineCap
            },
            CapTypes,
            null);
    }

    IDmlFill fill;

    public IDmlFill Fill
    {
        get { return fill; }
        set { fill = value; }
    }

    double width;

    public double Width
    {
        get { return width; }
        set { width = value; }
    }

    LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlCompoundLineType compoundType;

    public LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlCompoundLineType CompoundType
    {
        get { return compoundType; }
        set { compoundType = value; }
    }

    /// <summary>
    /// Flat is the starting cap, so an outline that never sets CapType still passes the ApplyCap
    /// switch.
    /// </summary>
    LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlLineEndingCapType capType =
        LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlLineEndingCapType.FlatLineCap;

    public LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlLineEndingCapType CapType
    {
        get { return capType; }
        set { capType = value; }
    }

    LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlPenAlignment alignment;

    public LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlPenAlignment Alignment
    {
        get { return alignment; }
        set { alignment = value; }
    }

    IDmlDash dash;

    public IDmlDash Dash
    {
        get
        {
            // Created on first read so Dash never returns null, which CreatePen's Dash.Apply and
            // Clone's Dash.Clone rely on.
            if (dash == null)
            {
                dash = new PresetDash();
            }

            return dash;
        }
        set { dash = value; }
    }

    DmlLineEnds lineEnds;

    public DmlLineEnds LineEnds
    {
        get { return lineEnds; }
        set { lineEnds = value; }
    }

    DmlLineJoin join;

    public DmlLineJoin Join
    {
        get { return join; }
        set { join = value; }
    }

    public void ApplyTheme(ThemeContext theme)
    {
        // Only the fill is themed; width, dash, join and line ends are left unchanged.
        if (Fill != null)
        {
            Fill.ApplyTheme(theme);
        }
    }

    void IThemeApplicable.ApplyTheme(ThemeContext theme)
    {
        ApplyTheme(theme);
    }

    public DmlPen CreatePen(RenderContext context)
    {
        // A null result is allowed because CreateBrush and GetWidth check for it, but a result of
        // another type fails this cast.
        DmlOutline resolved = (DmlOutline)context.OutlineResolver.Resolve(context);
        DmlBrush brush = CreateBrush(context, resolved);

        // Callers must expect null when there is nothing visible to stroke.
        if (brush.IsEmpty)
        {
            return null;
        }

        double penWidth = GetWidth(resolved);
        DmlPen pen = new DmlPen(brush, (float)penWidth);
        ApplyCompoundType(pen);
        ApplyCap(pen);
        ApplyAlignment(pen);
        Dash.Apply(pen);
        // The Ps settings get the same width converted by UnitConverter.ToPoints, while the pen
        // itself keeps the unconverted value.
        pen.PsSettings.SetWidth((float)UnitConverter.ToPoints(penWidth));

        // Join and line ends are optional and are skipped when unset.
        if (Join != null)
        {
            Join.Apply(pen);
        }

        if (LineEnds != null)
        {
            LineEnds.Apply(pen);
        }

        return pen;
    }

    public ICloneableFormat Clone()
    {
        DmlOutline copy = new DmlOutline();

        if (Fill != null)
        {
            copy.Fill = Fill.Clone();
        }

        copy.Width = Width;

        if (LineEnds != null)
        {
            copy.LineEnds = (DmlLineEnds)LineEnds.Clone();
        }

        if (Join != null)
        {
            copy.Join = (DmlLineJoin)Join.Clone();
        }

        copy.Alignment = Alignment;
        copy.CapType = CapType;
        copy.CompoundType = CompoundType;
        // Reading Dash creates a PresetDash if none was set, so the copy always gets a dash, even
        // when the original never had one assigned.
        copy.Dash = Dash.Clone();
        return copy;
    }

    ICloneableFormat ICloneableFormat.Clone()
    {
        return Clone();
    }

    private void ApplyAlignment(DmlPen pen)
    {
        // Only center and inset are mapped; any other value throws, which aborts CreatePen.
        switch (Alignment)
        {
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlPenAlignment.CenterAlignment:
                pen.SetAlignment(System.Drawing.Drawing2D.PenAlignment.Center);
                return;
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlPenAlignment.InsetAlignment:
                pen.SetAlignment(System.Drawing.Drawing2D.PenAlignment.Inset);
                return;
            default:
                throw new System.ArgumentOutOfRangeException();
        }
    }

    private DmlBrush CreateBrush(RenderContext context, DmlOutline resolved)
    {
        // The fill is chosen in this order: own fill, then the resolved outline's fill, then
        // NoFill. For example, with Fill null and a resolved fill set, the resolved fill makes the
        // brush.
        IDmlFill brushFill = Fill;

        if (brushFill == null && resolved != null)
        {
            brushFill = resolved.Fill;
        }

        if (brushFill == null)
        {
            brushFill = new NoFill();
        }

        return brushFill.CreateBrush(context);
    }

    private double GetWidth(DmlOutline resolved)
    {
        double result = Width;

        // Zero counts as unset: an own width of 0 with a resolved width of 2 gives 2, any non-zero
        // own width wins, and with no resolved outline the 0 is kept.
        if (result == 0d && resolved != null)
        {
            result = resolved.Width;
        }

        return result;
    }

    private void ApplyCap(DmlPen pen)
    {
        // Start and end caps always match; the dash cap is Flat for square and flat lines and
        // Round only for round lines.
        switch (CapType)
        {
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlLineEndingCapType.SquareLineCap:
                pen.SetStartCap(System.Drawing.Drawing2D.LineCap.Square);
                pen.SetEndCap(System.Drawing.Drawing2D.LineCap.Square);
                pen.SetDashCap(System.Drawing.Drawing2D.DashCap.Flat);
                break;
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlLineEndingCapType.FlatLineCap:
                pen.SetStartCap(System.Drawing.Drawing2D.LineCap.Flat);
                pen.SetEndCap(System.Drawing.Drawing2D.LineCap.Flat);
                pen.SetDashCap(System.Drawing.Drawing2D.DashCap.Flat);
                break;
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlLineEndingCapType.RoundLineCap:
                pen.SetStartCap(System.Drawing.Drawing2D.LineCap.Round);
                pen.SetEndCap(System.Drawing.Drawing2D.LineCap.Round);
                pen.SetDashCap(System.Drawing.Drawing2D.DashCap.Round);
                break;
            default:
                throw new System.ArgumentOutOfRangeException();
        }

        // The lookup finds a value for every cap that gets past the switch, since the table holds
        // the same three caps.
        pen.PsSettings.SetCapType((LanvoDex.General.Paper.Drawing.PsLineEndingCapType)CollectionHelper.GetValue(CapTypes, CapType));
    }

    private void ApplyCompoundType(DmlPen pen)
    {
        // An unlisted compound type throws instead of leaving the pen's compound array unchanged.
        switch (CompoundType)
        {
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlCompoundLineType.SingleLine:
                pen.SetCompoundArray(SingleCompound);
                return;
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlCompoundLineType.DoubleLines:
                pen.SetCompoundArray(DoubleCompound);
                return;
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlCompoundLineType.ThickThinDoubleLines:
                pen.SetCompoundArray(ThickThinCompound);
                return;
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlCompoundLineType.ThinThickDoubleLines:
                pen.SetCompoundArray(ThinThickCompound);
                return;
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlCompoundLineType.ThinThickThinTripleLines:
                pen.SetCompoundArray(TripleCompound);
                return;
            default:
                throw new System.ArgumentOutOfRangeException();
        }
    }
}
