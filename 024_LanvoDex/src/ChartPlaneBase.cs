/// <summary>
/// Base for a chart's plotting plane, built from two axes, a ChartContext3 and a bounding
/// rectangle. It maps series values to points through the abstract MakePoint and tracks four
/// margins, which AddRectangle only grows and ApplyMargins trims against the bounds when hasLegend
/// is set. ClearPath and EndFigure each run their subclass hooks at most once, skipping the
/// tick-mark and layout steps for any axis whose uyv() is true. Lines are built as ChartPath
/// objects styled through the context's style resolver and handed to its current state. InnerWidth
/// and InnerHeight are the bounds less these margins, and PathBounds combines them into the
/// plotting rectangle.
/// </summary>
internal abstract class ChartPlaneBase : IGeometryBuilder
{
    protected float left;

    protected float right;

    protected float top;

    protected float bottom;

    protected readonly ChartAxis primaryAxis;

    protected readonly ChartAxis secondaryAxis;

    protected readonly bool isPrimaryFirst;

    protected readonly ChartContext3 plane;

    protected readonly System.Drawing.RectangleF bounds;

    protected readonly bool hasLegend;

    private bool isInitialized;

    private bool isLaidOut;

    public abstract System.Drawing.PointF MakePoint(float A_0, float A_1);

    public abstract System.Drawing.PointF CurrentPoint();

    protected abstract LayoutNode BuildTickMarks();

    protected abstract LayoutNode BuildSecondaryTickMarks();

    protected abstract void DrawDataLabel(AxisSegment A_0, bool A_1);

    protected abstract void OnBeforeLayout();

    protected abstract void OnAfterLayout();

    protected abstract void OnResetLayout();

    [System.Runtime.CompilerServices.SpecialName]
    public abstract LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartPlaneType PlaneType();

    internal ChartPlaneBase(ChartAxis A_0, ChartAxis A_1, ChartContext3 A_2, System.Drawing.RectangleF A_3, bool A_4)
    {
        // The two axes must agree on these values or an ArgumentException is thrown. The second
        // axis's uzq() then decides which one becomes primaryAxis, and isPrimaryFirst keeps that
        // choice.
        if (A_0.uyr() != A_1.uyn())
        {
            throw new System.ArgumentException("");
        }
        plane = A_2;
        isPrimaryFirst = A_1.uzq();
        primaryAxis = (isPrimaryFirst ? A_0 : A_1);
        secondaryAxis = (isPrimaryFirst ? A_1 : A_0);
        bounds = A_3;
        hasLegend = A_4;
    }

    public System.Drawing.PointF[] TransformPoints(ChartSeries A_0)
    {
        PointCollection points = new PointCollection(A_0.aqnc());
        for (int i = 0; i < A_0.aqnc(); i++)
        {
            AxisSegment segment = A_0.aqmz().atft(i);
            AxisSegment segment2 = A_0.aqna().atft(i);
            if (segment != null && segment2 != null && !segment.wtk() && !segment2.wtk())
            {
                points.Add(MakePoint(segment.__n6b86b273ff34fce19d6b804e(), segment2.__n6b86b273ff34fce19d6b804e()));
            }
        }
        return points.ToArray();
    }

    public void ClearPath()
    {
        if (!isInitialized)
        {
            if (!primaryAxis.uyv())
            {
                BuildTickMarks();
            }
            if (!secondaryAxis.uyv())
            {
                BuildSecondaryTickMarks();
            }
            OnInitialize();
            OnLoaded();
            isInitialized = true;
        }
    }

    public virtual void BeginFigure()
    {
    }

    protected virtual void OnInitialize()
    {
    }

    protected virtual void OnLoaded()
    {
    }

    protected void TryDrawDataLabel(AxisSegment A_0, bool A_1)
    {
        ChartAxis axis = (A_1 ? secondaryAxis : primaryAxis);
        if (axis.uzt())
        {
            return;
        }
        if (!Guard.abpq(A_0.__nd4735e3a265e16eee03f5971()))
        {
            return;
        }
        if (!A_0.wtk())
        {
            DrawDataLabel(A_0, A_1);
        }
    }

    public void EndFigure()
    {
        if (!isLaidOut)
        {
            if (!primaryAxis.uyv())
            {
                OnBeforeLayout();
            }
            if (!secondaryAxis.uyv())
            {
                OnAfterLayout();
            }
            OnDetached();
            isLaidOut = true;
        }
    }

    protected virtual void OnDetached()
    {
    }

    protected void ApplyMargins()
    {
        OnResetLayout();
        System.Drawing.RectangleF bounds = this.bounds;
        if (hasLegend)
        {
            if (left > bounds.X)
            {
                left -= bounds.X;
            }
            else
            {
                left = 0f;
            }
            if (top > bounds.Y)
            {
                top -= bounds.Y;
            }
            else
            {
                top = 0f;
            }
            if (right > this.plane.PlotSize().Width - bounds.Right)
            {
                right -= (this.plane.PlotSize().Width - bounds.Right);
            }
            else
            {
                right = 0f;
            }
            if (bottom > this.plane.PlotSize().Height - bounds.Bottom)
            {
                bottom -= (this.plane.PlotSize().Height - bounds.Bottom);
            }
            else
            {
                bottom = 0f;
            }
        }
    }

    public void AddRectangle(float A_0, float A_1, float A_2, float A_3)
    {
        left = System.Math.Max(left, A_0);
        right = System.Math.Max(right, A_1);
        top = System.Math.Max(top, A_2);
        bottom = System.Math.Max(bottom, A_3);
        if (!hasLegend)
        {
            return;
        }
        if (right == 0f)
        {
            right -= left;
        }
        if (bottom == 0f)
        {
            bottom -= top;
        }
    }

    public virtual System.Drawing.RectangleF PathBounds()
    {
        return new System.Drawing.RectangleF(left, top, InnerWidth, InnerHeight);
    }

    protected void DrawLine(System.Drawing.PointF A_0, System.Drawing.PointF A_1, LineStyle A_2)
    {
        // This overload always styles the path with the resolver's oww() fill, unlike AppendLines,
        // which picks its fill from a flag.
        ChartPath path = ChartPath.jab(A_0, A_1);
        path.izx(NumberFormatter.RenderGroupAt(A_2, plane.StyleResolver().oww(), 0));
        plane.CurrentState().__n454f63ac30c8322997ef025e(path);
    }

    protected void DrawLine(System.Drawing.PointF A_0, System.Drawing.PointF A_1, LineStyle A_2, bool A_3)
    {
        DrawLines(new System.Drawing.PointF[2]
        {
            A_0,
            A_1
        }, A_2, A_3);
    }

    protected void DrawLines(System.Drawing.PointF[] A_0, LineStyle A_1, bool A_2)
    {
        AppendLines(A_0, A_1, A_2);
    }

    private void AppendLines(System.Drawing.PointF[] A_0, LineStyle A_1, bool A_2)
    {
        // A_2 selects the oxi() fill, otherwise oxk(). The points become one ChartPath that is
        // styled and added to the context's current state.
        FillStyle2 fill = (A_2 ? plane.StyleResolver().oxi() : plane.StyleResolver().oxk());
        ChartPath path = ChartPath.izx(A_0, false);
        path.izx(NumberFormatter.RenderGroupAt(A_1, fill, 0));
        plane.CurrentState().__n454f63ac30c8322997ef025e(path);
    }

    internal float InnerWidth
    {
        get
        {
            // For example, a bounds width of 400 with margins 30 and 20 leaves 350.
            return bounds.Width - (Left() + Right());
        }
    }

    internal float InnerHeight
    {
        get
        {
            // Width() and Height() return the top and bottom margins, so this subtracts those from
            // the bounds height.
            return bounds.Height - (Width() + Height());
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    public System.Drawing.RectangleF ClipBounds()
    {
        return bounds;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public float Left()
    {
        return left;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public float Right()
    {
        return right;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public float Width()
    {
        return top;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public float Height()
    {
        return bottom;
    }

    protected float HalfPrimaryWidth
    {
        get
        {
            // Half of the primary axis's vab() value.
            return primaryAxis.vab() / 2f;
        }
    }

    protected float HalfSecondaryWidth
    {
        get
        {
            return secondaryAxis.vab() / 2f;
        }
    }
}
