using System;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;

internal abstract partial class PlaneRenderer : IGraphicsPath
{
    /// <summary>
    ///     Defines left inset.
    /// </summary>
    protected float leftInset;

    /// <summary>
    ///     Defines right inset.
    /// </summary>
    protected float rightInset;

    /// <summary>
    ///     Defines top inset.
    /// </summary>
    protected float topInset;

    /// <summary>
    ///     Defines bottom inset.
    /// </summary>
    protected float bottomInset;

    /// <summary>
    ///     Defines primary axis.
    /// </summary>
    protected readonly ChartAxis primaryAxis;

    /// <summary>
    ///     Defines secondary axis.
    /// </summary>
    protected readonly ChartAxis secondaryAxis;

    /// <summary>
    ///     Defines whether the axes are swapped.
    /// </summary>
    protected readonly bool isSwapped;

    /// <summary>
    ///     Gets chart context.
    /// </summary>
    protected readonly RenderContext2 chartContext;

    /// <summary>
    ///     Gets plane bounds.
    /// </summary>
    protected readonly RectangleF bounds;

    /// <summary>
    ///     Defines inverted flag.
    /// </summary>
    protected readonly bool isInverted;

    /// <summary>
    ///     Defines initialized flag.
    /// </summary>
    private bool initialized;

    /// <summary>
    ///     Defines layout done flag.
    /// </summary>
    private bool laidOut;

    /// <summary>
    ///     Converts local values in chart point.
    /// </summary>
    /// <param name="localX">The X local value to convert.</param>
    /// <param name="localY">The Y local value to convert.</param>
    /// <returns>The chart point.</returns>
    public abstract PointF ComputeMidpoint(float localX, float localY);

    /// <summary>
    ///     Gets the current point.
    /// </summary>
    public abstract PointF CurrentPoint();

    /// <summary>
    ///     Draws an axis item.
    /// </summary>
    /// <param name="tick">The item to draw.</param>
    /// <param name="isSecondary">If set to <c>true</c> the secondary axis is used.</param>
    protected abstract void DrawItem(AxisTick tick, bool isSecondary);

    protected abstract void OnPrepare();

    protected abstract void OnMeasure();

    protected abstract void OnCalculateInsets();

    public abstract DmlChartPlaneType PlaneType { get; }

    /// <summary>
    ///     Initializes an instance of <see cref="PlaneRenderer"/> with specified x-axis, y-axis, context,
    ///     bounds and "inverted" flag.
    /// </summary>
    /// <param name="xAxis">Source axis.</param>
    /// <param name="yAxis">Source axis.</param>
    /// <param name="context">Source context.</param>
    /// <param name="bounds">Source bounds.</param>
    /// <param name="isInverted">Source "inverted" flag.</param>
    internal PlaneRenderer(ChartAxis xAxis, ChartAxis yAxis, RenderContext2 context,
        RectangleF bounds, bool isInverted)
    {
        if (xAxis.LabelSkip != yAxis.AxisId)
        {
            throw new ArgumentException("Two axes have the same direction. Wrong axis passed to plot.");
        }

        chartContext = context;
        isSwapped = yAxis.IsVerticalAxis;
        primaryAxis = isSwapped ? xAxis : yAxis;
        secondaryAxis = isSwapped ? yAxis : xAxis;
        this.bounds = bounds;
        this.isInverted = isInverted;
    }

    /// <summary>
    ///     Converts series values in chart points, skipping missing and empty values.
    /// </summary>
    /// <param name="series">The series to convert.</param>
    /// <returns>The chart points.</returns>
    public PointF[] GetPoints(ChartSeries series)
    {
        var items = new List<PointF>(series.Length);
        for (int i = 0; i < series.Length; i++)
        {
            AxisTick x = series.XValues.GetItem(i);
            AxisTick y = series.YValues.GetItem(i);
            if (x == null || y == null || x.IsEmpty || y.IsEmpty)
            {
                continue;
            }
            items.Add(ComputeMidpoint(x.RealNumber, y.RealNumber));
        }
        return items.ToArray();
    }

    /// <summary>
    ///     Ensures the plane has been initialized.
    /// </summary>
    public void Initialize()
    {
        if (initialized)
        {
            return;
        }
        if (!primaryAxis.IsReversed)
        {
            SetupPrimaryAxis();
        }
        if (!secondaryAxis.IsReversed)
        {
            SetupSecondaryAxis();
        }
        OnInitializing();
        OnInitialized();

        initialized = true;
    }

    public virtual void Reset()
    {
    }

    protected virtual void OnInitializing()
    {
    }

    protected virtual void OnInitialized()
    {
    }

    /// <summary>
    ///     Draws an axis item when its axis shows labels and the item holds a valid value.
    /// </summary>
    /// <param name="tick">The item to draw.</param>
    /// <param name="isSecondary">If set to <c>true</c> the secondary axis is used.</param>
    protected void TryDrawItem(AxisTick tick, bool isSecondary)
    {
        ChartAxis axis = isSecondary ? secondaryAxis : primaryAxis;
        if (axis.IsTickLabelNone)
        {
            return;
        }
        if (StreamUtil.IsValidNumber(tick.Value) && !tick.IsEmpty)
        {
            DrawItem(tick, isSecondary);
        }
    }

    /// <summary>
    ///     Ensures the plane has been laid out.
    /// </summary>
    public void Layout()
    {
        if (laidOut)
        {
            return;
        }
        if (!primaryAxis.IsReversed)
        {
            OnPrepare();
        }
        if (!secondaryAxis.IsReversed)
        {
            OnMeasure();
        }
        OnLayoutCompleted();

        laidOut = true;
    }

    protected virtual void OnLayoutCompleted()
    {
    }

    /// <summary>
    ///     Calculates the insets and, for an inverted plane, clamps them to the bounds.
    /// </summary>
    protected void ClampInsetsToBounds()
    {
        OnCalculateInsets();
        if (!isInverted)
        {
            return;
        }
        leftInset = leftInset > bounds.X ? leftInset - bounds.X : 0f;
        topInset = topInset > bounds.Y ? topInset - bounds.Y : 0f;
        rightInset = rightInset > chartContext.GetPageSize().Width - bounds.Right
            ? rightInset - (chartContext.GetPageSize().Width - bounds.Right)
            : 0f;
        bottomInset = bottomInset > chartContext.GetPageSize().Height - bounds.Bottom
            ? bottomInset - (chartContext.GetPageSize().Height - bounds.Bottom)
            : 0f;
    }

    /// <summary>
    ///     Expands the insets.
    /// </summary>
    /// <param name="left">Source left inset.</param>
    /// <param name="right">Source right inset.</param>
    /// <param name="top">Source top inset.</param>
    /// <param name="bottom">Source bottom inset.</param>
    public void ExpandInsets(float left, float right, float top, float bottom)
    {
        leftInset = Math.Max(leftInset, left);
        rightInset = Math.Max(rightInset, right);
        topInset = Math.Max(topInset, top);
        bottomInset = Math.Max(bottomInset, bottom);
        if (isInverted)
        {
            if (rightInset == 0f)
            {
                rightInset -= leftInset;
            }
            if (bottomInset == 0f)
            {
                bottomInset -= topInset;
            }
        }
    }

    /// <summary>
    ///     Returns a rectangle used for plotting chart points.
    /// </summary>
    public virtual RectangleF GetContentBounds()
    {
        return new RectangleF(leftInset, topInset, ContentWidth, ContentHeight);
    }

    /// <summary>
    ///     Draws the line.
    /// </summary>
    /// <param name="left">The left.</param>
    /// <param name="right">The right.</param>
    /// <param name="lineFormat">The line format.</param>
    protected void DrawLine(PointF left, PointF right, AxisPath lineFormat)
    {
        ActionSource exLine = ActionSource.CreateLine(left, right);
        exLine.ApplyOutline(ChartHelper.CreateOutline(lineFormat, chartContext.GetStyles().GetDefaultScheme(), 0));
        chartContext.GetCanvas().Add(exLine);
    }

    /// <summary>
    ///     Draws the line.
    /// </summary>
    /// <param name="left">The left.</param>
    /// <param name="right">The right.</param>
    /// <param name="lineFormat">The line format.</param>
    /// <param name="backLayer">if set to <c>true</c> [back layer].</param>
    protected void DrawLine(PointF left, PointF right, AxisPath lineFormat, bool backLayer)
    {
        DrawLines(new PointF[] { left, right }, lineFormat, backLayer);
    }

    /// <summary>
    ///     Draws the line.
    /// </summary>
    /// <param name="points">The points.</param>
    /// <param name="lineFormat">The line format.</param>
    /// <param name="backLayer">if set to <c>true</c> [back layer].</param>
    protected void DrawLines(PointF[] points, AxisPath lineFormat, bool backLayer)
    {
        DrawLineCore(points, lineFormat, backLayer);
    }

    /// <summary>
    ///     Draws the line.
    /// </summary>
    /// <param name="points">The points.</param>
    /// <param name="lineFormat">The line format.</param>
    /// <param name="backLayer">if set to <c>true</c> [back layer].</param>
    private void DrawLineCore(PointF[] points, AxisPath lineFormat, bool backLayer)
    {
        ColorScheme effects;
        if (backLayer)
        {
            effects = chartContext.GetStyles().GetBackLayerScheme();
        }
        else
        {
            effects = chartContext.GetStyles().GetFrontLayerScheme();
        }
        ActionSource exLine = ActionSource.CreatePolyline(points, false);
        exLine.ApplyOutline(ChartHelper.CreateOutline(lineFormat, effects, 0));
        chartContext.GetCanvas().Add(exLine);
    }

    internal float ContentWidth => bounds.Width - (LeftInset + RightInset);

    internal float ContentHeight => bounds.Height - (TopInset + BottomInset);

    /// <summary>
    ///     Gets bounds.
    /// </summary>
    public RectangleF Bounds => bounds;

    public float LeftInset => leftInset;

    public float RightInset => rightInset;

    public float TopInset => topInset;

    public float BottomInset => bottomInset;

    /// <summary>
    ///     Gets half label height of the primary axis.
    /// </summary>
    protected float PrimaryHalfExtent => primaryAxis.LabelHeight / 2f;

    /// <summary>
    ///     Gets half label height of the secondary axis.
    /// </summary>
    protected float SecondaryHalfExtent => secondaryAxis.LabelHeight / 2f;
}
