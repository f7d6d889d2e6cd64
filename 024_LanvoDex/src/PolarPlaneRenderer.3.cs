/// <summary>
/// Maps chart values onto a circle: uez values become angles and ufa values become radii.
/// ToPlotPoint turns each pair into a point around the centre, on a circle whose radius is half the
/// smaller of ufi() and ufj(). MeasureBounds grows the margins uev, uew, uex and uey so uez labels
/// fit beside the circle, then AdjustMargins centres the circle where both margins on an axis are
/// under the spare space. BuildLayout handles the uez labels, BuildLabelGroup the ufa labels and
/// RenderAll the ufa gridlines, with drawing done between ufc.agzk(group) and ufc.agzu().
/// </summary>
internal class PolarPlaneRenderer : PlaneRendererBase
{
    internal PolarPlaneRenderer(IStreamSource source, LayoutInfo layout, System.Drawing.RectangleF bounds, bool flag) : base(source.__nd4735e3a265e16eee03f5971(), source.__n4e07408562bedb8b60ce05c1(), layout, bounds, flag)
    {
        ufh();
    }

    public override System.Drawing.PointF __n4e07408562bedb8b60ce05c1(float first, float second)
    {
        // ufb selects the argument order: when it is set, first is the angle and second the
        // radius; otherwise the reverse.
        float angle = ufb ? first : second;
        float radius = ufb ? second : first;
        return ToPlotPoint(angle, radius);
    }

    private System.Drawing.PointF ToPlotPoint(float angle, float radius)
    {
        // Both values are shifted by their axis's rem() before scaling; a shifted radius accepted
        // by MathUtil.ajer returns the centre with no arc built.
        angle -= uez.uld().rem();
        radius -= ufa.uld().rem();
        if (MathUtil.ajer(radius))
        {
            return __n73475cb40a568e8da8a045ce();
        }
        // The sweep is the shifted angle times degrees per uez unit, so rek() of 12 and an angle
        // of 3 give 90; the radius becomes pixels via GetRadiusScale.
        float sweep = angle * GetAngleStep();
        float scaledRadius = radius * GetRadiusScale();
        System.Drawing.PointF center = __n73475cb40a568e8da8a045ce();
        // The arc's bounding square is centred on the centre point with side 2 × scaledRadius,
        // starting at -90.0 over sweep.
        return new spr1799(new System.Drawing.RectangleF(center.X - scaledRadius, center.Y - scaledRadius, scaledRadius * 2f, scaledRadius * 2f), -90.0, sweep).amop();
    }

    public override System.Drawing.PointF GetCenter()
    {
        return new System.Drawing.PointF(uev + ufi() / 2f, uex + ufj() / 2f);
    }

    protected override ShapeNode BuildLayout()
    {
        System.Drawing.PointF center = __n73475cb40a568e8da8a045ce();
        ShapeNode group = new ShapeNode();
        ufc.agzk(group);
        AxisLabel[] labels = uez.uld().rei();
        for (int i = 0; i < labels.Length; i = checked(i + 1))
        {
            AxisLabel label = labels[i];
            // Each uez label is placed at the ufa rel() radius and joined to the centre using
            // ufa.ukw().
            System.Drawing.PointF point = ToPlotPoint(label.wfb(), ufa.uld().rel());
            __nd4735e3a265e16eee03f5971(center, point, ufa.ukw());
            __n4e07408562bedb8b60ce05c1(label, false);
        }
        ufc.agzu();
        return group;
    }

    protected override ShapeNode BuildLabelGroup()
    {
        ShapeNode group = new ShapeNode();
        ufc.agzk(group);
        for (int i = 0; i < ufa.uld().rei().Length; i = checked(i + 1))
        {
            // GetLabelInterval() must be nonzero, since i % 0 throws DivideByZeroException.
            if (i % GetLabelInterval() == 0)
            {
                __n4e07408562bedb8b60ce05c1(ufa.uld().rei()[i], true);
            }
        }
        ufc.agzu();
        return group;
    }

    protected override void DrawDataLabel(AxisLabel label, bool isValueAxis)
    {
        Axis axis = isValueAxis ? ufa : uez;
        // Value-axis labels sit along the ufa line at the uez rel() angle; the others sit on the
        // rim at the ufa rel() radius.
        float angle = isValueAxis ? uez.uld().rel() : label.wfb();
        float radius = isValueAxis ? label.wfb() : ufa.uld().rel();
        System.Drawing.PointF point = ToPlotPoint(angle, radius);
        System.Drawing.PointF position = point;
        LabelItem item = label.wfb(ufc.agzs(), axis.ulb(), axis.ukw(), ufc);
        if (isValueAxis)
        {
            // Value-axis text goes left of the point by its width plus the ufa ulr() gap, and is
            // vertically centred.
            position = new System.Drawing.PointF(point.X - (item.amvk().Width + ufa.ulr()), point.Y - item.amvk().Height / 2f);
        }
        else
        {
            float sweep = (label.wfb() - uez.uld().rem()) * GetAngleStep();
            // Text is placed by sweep: centred above at 0, to the right below 180, centred below
            // at 180, and to the left up to 360; any other sweep leaves its corner at the point.
            if (sweep == 0f)
            {
                position = new System.Drawing.PointF(point.X - item.amvk().Width / 2f, point.Y - (item.amvk().Height + uez.ulr()));
            }
            else if (sweep > 0f && sweep < 180f)
            {
                position = new System.Drawing.PointF(point.X + uez.ulr(), point.Y - item.amvk().Height / 2f);
            }
            else if (sweep == 180f)
            {
                position = new System.Drawing.PointF(point.X - item.amvk().Width / 2f, point.Y + uez.ulr());
            }
            else if (sweep > 180f && sweep < 360f)
            {
                position = new System.Drawing.PointF(point.X - item.amvk().Width - uez.ulr(), point.Y - item.amvk().Height / 2f);
            }
        }
        item.amvj().__nd4735e3a265e16eee03f5971().akvc(position.X, position.Y);
        ufc.agzl().ilk((ChartElement)item.amvj());
    }

    protected override void Reset()
    {
    }

    protected override void RenderAll()
    {
        // Minor (ukq) lines come first, so major (ukn) lines are added after them.
        if (ufa.ukq() != null)
        {
            DrawGridLines(false);
        }
        if (ufa.ukn() != null)
        {
            DrawGridLines(true);
        }
    }

    private void DrawGridLines(bool isMajor)
    {
        AxisLabel[] labels = isMajor ? ufa.uld().rei() : ufa.uld().rej();
        AxisLine line = isMajor ? ufa.ukn() : ufa.ukq();
        for (int i = 0; i < labels.Length; i = checked(i + 1))
        {
            AxisLabel label = labels[i];
            // Builds one point per uez label at this ufa label's value, passed with line and
            // isMajor.
            System.Drawing.PointF[] points = new System.Drawing.PointF[uez.uld().rei().Length];
            for (int j = 0; j < uez.uld().rei().Length; j = checked(j + 1))
            {
                AxisLabel angleLabel = uez.uld().rei()[j];
                points[j] = __n3d914f9348c9cc0ff8a79716(angleLabel.wfb(), label.wfb());
            }
            __n4e07408562bedb8b60ce05c1(points, line, isMajor);
        }
    }

    protected override void MeasureBounds()
    {
        float top = uez.ulp() + uez.ulr();
        uex = top;
        AxisLabel[] labels = uez.uld().rei();
        for (int i = 0; i < labels.Length; i = checked(i + 1))
        {
            AxisLabel label = labels[i];
            float angle = (label.wfb() - uez.uld().rem()) * GetAngleStep();
            double radians = MathUtil.ajes(angle);
            LabelItem item = label.wfb(ufc.agzs(), uez.ulb(), uez.ukw(), ufc);
            float width = item.amvk().Width + uez.ulr();
            if (angle == 0f || angle == 180f)
            {
                // A label at the top or bottom spills half its width past each side; margins are
                // only ever raised here.
                uev = System.Math.Max(uev, width / 2f - GetRadius());
                uew = System.Math.Max(uew, width / 2f - GetRadius());
            }
            // The room to the circle's bounding edge is R − |sin|·R, so with R 100 at 30° there
            // are 50 left and an 80-wide label overhangs by 30 into uew.
            float overhang = width - (GetRadius() - (float)System.Math.Abs(System.Math.Sin(radians)) * GetRadius());
            if (angle > 0f && angle < 180f)
            {
                uew = System.Math.Max(uew, overhang);
            }
            else if (angle > 180f && angle < 360f)
            {
                uev = System.Math.Max(uev, overhang);
            }
            // At 180° cos is −1, so the bottom margin reaches top; at 0° it is top − 2R.
            float bottom = top - (GetRadius() + (float)System.Math.Cos(radians) * GetRadius());
            uey = System.Math.Max(uey, bottom);
        }
        AdjustMargins();
    }

    private void AdjustMargins()
    {
        // A negative radius zeroes every margin, but the centring below still runs.
        if (GetRadius() < 0f)
        {
            uev = 0f;
            uew = 0f;
            uex = 0f;
            uey = 0f;
        }
        float horizontal = (ufd.Width - GetRadius() * 2f) / 2f;
        float vertical = (ufd.Height - GetRadius() * 2f) / 2f;
        // Centring happens only when both sides are under the spare space; if one side's label
        // margin is larger, both keep their measured values.
        if (uev < horizontal && uew < horizontal)
        {
            uev = horizontal;
            uew = horizontal;
        }
        if (uex < vertical && uey < vertical)
        {
            uex = vertical;
            uey = vertical;
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartPlaneType PlaneType()
    {
        return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartPlaneType.Polar;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal float GetRadius()
    {
        if (ufi() > ufj())
        {
            return ufj() / 2f;
        }
        return ufi() / 2f;
    }

    [System.Runtime.CompilerServices.SpecialName]
    private float GetTickSpacing()
    {
        // With one ufa label the float division by zero yields infinity or NaN rather than
        // throwing.
        return GetRadius() / (float)(checked(ufa.uld().rei().Length - 1));
    }

    [System.Runtime.CompilerServices.SpecialName]
    private int GetLabelInterval()
    {
        return ChartMath.aimh(GetTickSpacing(), ufa.ulb(), ufc);
    }

    [System.Runtime.CompilerServices.SpecialName]
    private float GetRadiusScale()
    {
        return GetRadius() / ufa.uld().rek();
    }

    [System.Runtime.CompilerServices.SpecialName]
    private float GetAngleStep()
    {
        return 360f / uez.uld().rek();
    }
}
