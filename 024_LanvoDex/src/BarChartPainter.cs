/*
 * Draws the bars of a bar or column chart for each data point of each series. Paint chooses a
 * stacked or clustered layout from the grouping, converts each point to plane coordinates and
 * builds one rectangle per bar in CalcWorkRectangle. When HasOnePoint is false that rectangle is
 * filled as a flat path; when it is true, a BarElementBuilder projects it with a back face and
 * draws it as a box, pyramid, cylinder or cone. lbrBarWidth must be set before any bar is built,
 * and stacked projected shapes also need the stack tips and origin midpoint worked out first.
 * Error bars and trendlines are drawn after all bars.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class BarChartPainter : ChartPlot
{
    /// <summary>
    /// The chart model cast once in the constructor; grouping, direction, gap width, overlap and
    /// series are all read through it.
    /// </summary>
    private readonly ILBarChart lbrBarChart;
    /// <summary>
    /// Set by GenerateClusteredShapes or GenerateStackedShapes before any bar is drawn, and read by
    /// CalcWorkRectangle for every bar.
    /// </summary>
    private float lbrBarWidth;
    /// <summary>
    /// Projected midpoints of the top of each category's stack, indexed by category. Stays null
    /// until WorkOutSerie first runs, and is filled only once.
    /// </summary>
    private PointF[] lbrBarMiddlePointsUnScaled;
    /// <summary>
    /// Cache of BarElementBuilder instances keyed by a series' FillFormat; see GetBarBuilder.
    /// </summary>
    private readonly AttributeMap lbrBuilderTable = new AttributeMap();
    /// <summary>
    /// Projected midpoint of the plane origin, refreshed before each stacked projected bar;
    /// ScaleFacesToTip uses it as the start of a stack.
    /// </summary>
    private PointF lbrCat0Val0MiddlePoint = PointF.Empty;

    public BarChartPainter(ChartModel aChart) : base(aChart)
    {
        // The model must implement ILBarChart, or this cast throws InvalidCastException.
        lbrBarChart = (ILBarChart)aChart;
    }

    protected override void Paint(ChartDrawContext aContext, RenderContext3 aRenderContext)
    {
        // Only Stacked and PercentStacked take the stacked path; Clustered, Standard and any other
        // grouping go through the clustered path.
        switch (lbrBarChart.BarGrouping)
        {
            case Grouping.PercentStacked:
            case Grouping.Stacked:
                GenerateStackedShapes((CartesianPlane)aContext, aRenderContext);
                break;
            default:
                GenerateClusteredShapes((CartesianPlane)aContext, aRenderContext);
                break;
        }
        GetErrorBars().Draw(aContext, aRenderContext);
        TrendlineRenderer.Draw((ChartModel)lbrBarChart, aContext, aRenderContext);
    }

    /// <summary>
    /// Returns how far a series' bar sits from the start of its category's group. Example with
    /// barWidth 10, three series and overlap 0: seriesNo 0, 1, 2 give 0, 10, 20, or 20, 10, 0 when
    /// isPlus (a reversed category axis) mirrors the order.
    /// </summary>
    internal static float ComputeOffset(float barWidth, int seriesCount, int seriesNo, int amountByPercent, bool isPlus)
    {
        float result;
        if (isPlus)
        {
            result = barWidth * seriesCount - barWidth * (seriesNo + 1);
        }
        else
        {
            result = barWidth * seriesNo;
        }
        // The overlap pulls bars toward the middle series. With overlap 50, seriesNo 0 gets
        // -1*10*(0-1)*0.5 = +5 (0 becomes 5) and seriesNo 2 gets -5 (20 becomes 15). The middle
        // series, at seriesNo 1, is never moved.
        result += (isPlus ? 1 : -1) * barWidth * (seriesNo - (seriesCount - 1) / 2f) * (amountByPercent / 100f);
        return result;
    }

    private void GenerateClusteredShapes(CartesianPlane aPlane, RenderContext3 aRenderContext)
    {
        int seriesCount;
        // The reduced count changes only the bar width; the draw calls below still pass the full
        // Series.Count as the slot count.
        if (lbrBarChart.HasOnePoint && lbrBarChart.BarGrouping == Grouping.Standard)
        {
            seriesCount = 1;
        }
        else
        {
            seriesCount = lbrBarChart.Series.Count;
        }
        lbrBarWidth = aPlane.CalculateBarWidth(seriesCount, lbrBarChart.GapWidth, lbrBarChart.OverLap);
        PointF zeroPoint = aPlane.GetOriginPoint();
        for (int i = 0; i < lbrBarChart.Series.Count; i++)
        {
            ChartSeries ilserie = (ChartSeries)lbrBarChart.Series[i];
            for (int k = 0; k < ilserie.Count; k++)
            {
                DataPoint2 xVal = ilserie.Categories.GetValue(k);
                DataPoint2 yVal = ilserie.Values.GetValue(k);
                // A point with a null category or value keeps the origin as its end point, so its
                // bar has zero length but is still drawn.
                PointF xValYVal = zeroPoint;
                if (xVal != null && yVal != null)
                {
                    xValYVal = aPlane.ConvertToPoint(xVal.Value, yVal.Value);
                }
                // The projected overload needs the plane to be a ChartAxisView; the cast throws
                // otherwise.
                if (lbrBarChart.HasOnePoint)
                {
                    DrawClusteredShape(lbrBarChart.Series.Count, i, k, zeroPoint, xValYVal, ilserie, (ChartAxisView)aPlane, aRenderContext);
                }
                else
                {
                    DrawClusteredShape(lbrBarChart.Series.Count, i, k, zeroPoint, xValYVal, ilserie, aRenderContext);
                }
            }
        }
    }

    private void GenerateStackedShapes(CartesianPlane aPlane, RenderContext3 aRenderContext)
    {
        int catCount = 0;
        if (lbrBarChart.HasOnePoint)
        {
            catCount = 1;
        }
        else
        {
            catCount = lbrBarChart.Series.Count;
        }
        lbrBarWidth = aPlane.CalculateBarWidth(catCount, lbrBarChart.GapWidth, lbrBarChart.OverLap);
        // Every category starts its stack at the point for category-axis minimum and value zero.
        PointF[] basePoints = CalcBarMiddlePointsUnScaled(lbrBarChart, aPlane);
        for (int i = 0; i < lbrBarChart.Series.Count; i++)
        {
            ChartSeries ilserie = (ChartSeries)lbrBarChart.Series[i];
            for (int k = 0; k < ilserie.Count; k++)
            {
                DataPoint2 xVal = ilserie.Categories.GetValue(k);
                DataPoint2 yVal = ilserie.Values.GetValue(k);
                // A skipped point leaves basePoints[k] unchanged, so the next series' bar at k
                // starts from the last drawn top.
                if (xVal == null || yVal == null || xVal.IsEmpty || yVal.IsEmpty || xVal.ValueType == PointValueType.None || yVal.ValueType == PointValueType.None)
                {
                    continue;
                }
                PointF xValYVal = aPlane.ConvertToPoint(xVal.Value, yVal.Value);
                if (lbrBarChart.HasOnePoint)
                {
                    // Passing series 0 makes every series use the same slot within the category.
                    DrawClusteredShape(catCount, 0, k, basePoints[k], xValYVal, ilserie, (ChartAxisView)aPlane, aRenderContext);
                }
                else
                {
                    DrawClusteredShape(catCount, i, k, basePoints[k], xValYVal, ilserie, aRenderContext);
                }
                // The next series at this category starts where this bar ended, which stacks the
                // bars. k indexes an array sized by PointCount, so no series may have more points
                // than that.
                basePoints[k] = xValYVal;
            }
        }
    }

    private static PointF[] CalcBarMiddlePointsUnScaled(ILBarChart aBarChart, CartesianPlane aPlane)
    {
        // Every entry is the same point; the loop only fills the array.
        int resultSize = aBarChart.PointCount;
        PointF[] result = new PointF[resultSize];
        PointF zeroPoint = aPlane.ConvertToPoint(aBarChart.CategoryAxis.Scaling.Minimum, 0f);
        for (int i = 0; i < resultSize; i++)
        {
            result[i] = zeroPoint;
        }
        return result;
    }

    private void DrawClusteredShape(int catCount, int serNo, int catNo, PointF basePoint, PointF abscissaPoint, ChartSeries serie, RenderContext3 aRenderContext)
    {
        // The flat overload fills the work rectangle as one path, coloured per category, and
        // records it as a ChartPath with its base and end points.
        RectangleF workRect = CalcWorkRectangle(catCount, serNo, basePoint, abscissaPoint);
        PdfPath2 barPath = PdfPath2.FromRectangle(workRect);
        ChartGeometry.DrawBarShape(barPath, serie.ColorCollection.GetColor(catNo), (FillStyle)aRenderContext.Area.DataColor, serie.FillFormat);
        aRenderContext.Canvas.Add((ContentElement)barPath);
        ChartPath chartPath = ChartPath.Create(GetPlotArea(), catNo, serie, workRect, basePoint, abscissaPoint);
        AddChartPath(chartPath);
    }

    private void DrawClusteredShape(int catCount, int serNo, int catNo, PointF basePoint, PointF abscissaPoint, ChartSeries serie, ChartAxisView aAxisView, RenderContext3 aRenderContext)
    {
        // Outside clustered mode every series uses a single slot (catCount 1, serNo 0), and the
        // series index becomes its depth instead. Clustered series stay side by side at depth 0.
        catCount = IsClustered ? catCount : 1;
        int depthNo = IsClustered ? 0 : serNo;
        serNo = IsClustered ? serNo : 0;
        BarElementBuilder builder = GetBarBuilder(aAxisView, serie, aRenderContext, depthNo);
        RectangleF workRect = CalcWorkRectangle(catCount, serNo, basePoint, abscissaPoint);
        RectangleF rect = builder.ProjectRectangle(workRect);
        RectangleF baseRect = builder.GetBackRectangle(rect);
        // A negative width (bar) or height (column) means the value end lies before the base in
        // screen coordinates, as CalcWorkRectangle computes width and height as end minus base.
        bool isNegative = IsBarDirection ? workRect.Width < 0f : workRect.Height < 0f;
        // Non-negative stacked bars get a group appended at the end. Standard and negative
        // non-clustered bars get one inserted at index 0. Other bars are inserted at catNo +
        // (catNo+1)*serNo, e.g. catNo 2, serNo 1 gives 5.
        if (IsStacked && !isNegative)
        {
            aRenderContext.AddGroup(new ShapeGroup2());
        }
        else if (IsStandard)
        {
            aRenderContext.InsertGroup(0, new ShapeGroup2());
        }
        else if (!isNegative || IsClustered)
        {
            aRenderContext.InsertGroup(catNo + (catNo + 1) * serNo, new ShapeGroup2());
        }
        else
        {
            aRenderContext.InsertGroup(0, new ShapeGroup2());
        }
        // These must run before the shape switch, because pyramid and cone scaling read the stack
        // tips and origin midpoint when stacked.
        if (IsStacked)
        {
            WorkOutSerie(aAxisView, builder);
            WorkOutBasePoints(aAxisView, builder);
        }
        // Cone and ConeToMax are drawn alike, as are Pyramid and PyramidToMax; Box and any unknown
        // shape give a cube.
        switch (BarShape)
        {
            case Shape.Cone:
            case Shape.ConeToMax:
                {
                    GenerateConeShape(rect, baseRect, builder, catNo, isNegative);
                    break;
                }
            case Shape.Cylinder:
                {
                    GenerateCylindricalPath(rect, baseRect, builder, catNo);
                    break;
                }
            case Shape.Pyramid:
            case Shape.PyramidToMax:
                {
                    GeneratePyramidShape(rect, baseRect, builder, catNo, isNegative);
                    break;
                }
            case Shape.Box:
            default:
                {
                    GenerateCubePath(rect, baseRect, builder, catNo);
                    break;
                }
        }
        // Closes the group opened above, so every path added by the shape methods goes into that
        // group.
        aRenderContext.EndGroup();
        // Unlike the flat overload, this stores the projected rectangle and projected base and end
        // points.
        ChartPath chartPath = ChartPath.Create(GetPlotArea(), catNo, serie, rect, builder.ProjectPoint(basePoint), builder.ProjectPoint(abscissaPoint));
        AddChartPath(chartPath);
    }

    private void GenerateCubePath(RectangleF rect, RectangleF baseRect, BarElementBuilder builder, int catNo)
    {
        BarFace baseFace = CreateBaseFace(baseRect, rect);
        BarFace endFace = CreateEndFace(baseRect, rect);
        AddPolygonFaces(endFace, baseFace, builder, catNo);
    }

    private void GeneratePyramidShape(RectangleF rect, RectangleF baseRect, BarElementBuilder builder, int catNo, bool isNegative)
    {
        BarFace endFace = CreateEndFace(baseRect, rect);
        BarFace baseFace = CreateBaseFace(baseRect, rect);
        // The faces are scaled to narrow toward a tip before the polygon sides are built from
        // their corners.
        ScaleFacesToTip(catNo, isNegative, endFace, baseFace);
        AddPolygonFaces(endFace, baseFace, builder, catNo);
    }

    private void GenerateCylindricalPath(RectangleF rect, RectangleF baseRect, BarElementBuilder builder, int catNo)
    {
        BarFace endFace = CreateEndFace(baseRect, rect);
        BarFace baseFace = CreateBaseFace(baseRect, rect);
        AddRoundShape(endFace, baseFace, builder, catNo);
    }

    private void GenerateConeShape(RectangleF rect, RectangleF baseRect, BarElementBuilder builder, int catNo, bool isNegative)
    {
        BarFace endFace = CreateEndFace(baseRect, rect);
        BarFace baseFace = CreateBaseFace(baseRect, rect);
        ScaleFacesToTip(catNo, isNegative, endFace, baseFace);
        AddRoundShape(endFace, baseFace, builder, catNo);
    }

    /// <summary>
    /// Sizes each face by where its centre lies between a start and a tip point along the bar axis.
    /// Stacked bars use the projected origin and the whole stack's top, so each segment becomes a
    /// slice of one shape. Other bars use their own near and far face centres.
    /// </summary>
    private void ScaleFacesToTip(int catNo, bool isNegative, BarFace endFace, BarFace baseFace)
    {
        PointF tipPoint;
        if (IsStacked)
        {
            tipPoint = lbrBarMiddlePointsUnScaled[catNo];
        }
        else
        {
            tipPoint = isNegative ? baseFace.Center : endFace.Center;
        }
        PointF startPoint;
        if (IsStacked)
        {
            startPoint = lbrCat0Val0MiddlePoint;
        }
        else
        {
            startPoint = isNegative ? endFace.Center : baseFace.Center;
        }
        // Only the coordinate along the bar axis counts: X for horizontal bars, Y for columns.
        float span = IsBarDirection ? tipPoint.X - startPoint.X : tipPoint.Y - startPoint.Y;
        if (span == 0f)
        {
            // A zero-length bar has no tip to narrow toward, so its faces keep their size.
            return;
        }
        // Example: start X 0, tip X 100, base centre at 40 and end centre at 70 give scales 0.4
        // and 0.7. For an unstacked bar the base scale is 0 and the end scale 1, since the faces
        // are the start and tip themselves.
        float baseScale;
        if (IsBarDirection)
        {
            baseScale = (baseFace.Center.X - startPoint.X) / (tipPoint.X - startPoint.X);
        }
        else
        {
            baseScale = (baseFace.Center.Y - startPoint.Y) / (tipPoint.Y - startPoint.Y);
        }
        float endScale;
        if (IsBarDirection)
        {
            endScale = (endFace.Center.X - startPoint.X) / (tipPoint.X - startPoint.X);
        }
        else
        {
            endScale = (endFace.Center.Y - startPoint.Y) / (tipPoint.Y - startPoint.Y);
        }
        baseFace.Scale(baseScale);
        endFace.Scale(endScale);
    }

    private BarFace CreateEndFace(RectangleF backRect, RectangleF frontRect)
    {
        // Column end face is the top edge of the back and front rectangles, with corners
        // back-left, front-left, front-right, back-right. Bar end face is the right edge. Right
        // and Bottom are X+Width and Y+Height, so a negative size puts this edge before the base
        // edge.
        if (!IsBarDirection)
        {
            return new BarFace(new PointF(backRect.Left, backRect.Top), new PointF(frontRect.Left, frontRect.Top), new PointF(frontRect.Right, frontRect.Top), new PointF(backRect.Right, backRect.Top));
        }
        return new BarFace(new PointF(frontRect.Right, frontRect.Top), new PointF(frontRect.Right, frontRect.Bottom), new PointF(backRect.Right, backRect.Bottom), new PointF(backRect.Right, backRect.Top));
    }

    private BarFace CreateBaseFace(RectangleF backRect, RectangleF frontRect)
    {
        // Mirrors CreateEndFace with the bottom edge for columns and the left edge for bars, using
        // the same corner order.
        if (!IsBarDirection)
        {
            return new BarFace(new PointF(backRect.Left, backRect.Bottom), new PointF(frontRect.Left, frontRect.Bottom), new PointF(frontRect.Right, frontRect.Bottom), new PointF(backRect.Right, backRect.Bottom));
        }
        return new BarFace(new PointF(frontRect.Left, frontRect.Top), new PointF(frontRect.Left, frontRect.Bottom), new PointF(backRect.Left, backRect.Bottom), new PointF(backRect.Left, backRect.Top));
    }

    /// <summary>
    /// Adds three polygons: the end or base face, whichever is visible; one of the two long sides;
    /// and the front rectangle. Each side polygon joins an edge of the end face to the matching
    /// edge of the base face.
    /// </summary>
    private void AddPolygonFaces(BarFace endFace, BarFace baseFace, BarElementBuilder builder, int catNo)
    {
        PointF[] firstSide;
        if (IsBarDirection)
        {
            firstSide = new PointF[] { endFace.Corner4, endFace.Corner1, baseFace.Corner1, baseFace.Corner4 };
        }
        else
        {
            firstSide = new PointF[] { endFace.Corner2, endFace.Corner1, baseFace.Corner1, baseFace.Corner2 };
        }
        PointF[] secondSide;
        if (IsBarDirection)
        {
            secondSide = new PointF[] { endFace.Corner3, endFace.Corner2, baseFace.Corner2, baseFace.Corner3 };
        }
        else
        {
            secondSide = new PointF[] { endFace.Corner3, endFace.Corner4, baseFace.Corner4, baseFace.Corner3 };
        }
        PointF[] frontSide;
        if (IsBarDirection)
        {
            frontSide = new PointF[] { endFace.Corner2, endFace.Corner1, baseFace.Corner1, baseFace.Corner2 };
        }
        else
        {
            frontSide = new PointF[] { endFace.Corner3, endFace.Corner2, baseFace.Corner2, baseFace.Corner3 };
        }
        bool endFaceVisible;
        if (IsBarDirection)
        {
            // A face is treated as visible when its back edge lies right of its front edge (bars)
            // or above it (columns, smaller Y). Checking both faces keeps the test working when
            // one face was scaled down to a point.
            endFaceVisible = endFace.Corner1.X < endFace.Corner4.X || baseFace.Corner1.X < baseFace.Corner4.X;
        }
        else
        {
            endFaceVisible = endFace.Corner1.Y < endFace.Corner2.Y || baseFace.Corner1.Y < baseFace.Corner2.Y;
        }
        // The cap goes in first and the front face last.
        builder.AddPolygon(endFaceVisible ? endFace.Corners : baseFace.Corners, true, catNo, 50f);
        bool firstSideVisible;
        if (IsBarDirection)
        {
            // Bars show the upper side when the back edge is higher on screen, otherwise the lower
            // side. Columns show the left side when the back edge lies left of the front,
            // otherwise the right side.
            firstSideVisible = endFace.Corner1.Y > endFace.Corner4.Y || baseFace.Corner1.Y > baseFace.Corner4.Y;
        }
        else
        {
            firstSideVisible = endFace.Corner1.X < endFace.Corner2.X || baseFace.Corner1.X < baseFace.Corner2.X;
        }
        builder.AddPolygon(firstSideVisible ? firstSide : secondSide, false, catNo, 25f);
        builder.AddPolygon(frontSide, false, catNo, 100f);
    }

    private void AddRoundShape(BarFace endFace, BarFace baseFace, BarElementBuilder builder, int catNo)
    {
        // Round shapes use the bounding boxes of the two faces: a body between them, then an
        // ellipse on whichever face passes the same visibility test as AddPolygonFaces.
        RectangleF endBounds = endFace.GetBounds();
        RectangleF baseBounds = baseFace.GetBounds();
        builder.AddRoundBody(endBounds, baseBounds, catNo, IsBarDirection);
        bool endFaceVisible;
        if (IsBarDirection)
        {
            endFaceVisible = endFace.Corner1.X < endFace.Corner4.X || baseFace.Corner1.X < baseFace.Corner4.X;
        }
        else
        {
            endFaceVisible = endFace.Corner1.Y < endFace.Corner2.Y || baseFace.Corner1.Y < baseFace.Corner2.Y;
        }
        RectangleF capBounds = endFaceVisible ? endBounds : baseBounds;
        builder.AddEllipse(capBounds, catNo);
    }

    /// <summary>
    /// Builds the bar from the base point to the end point, one bar width thick and shifted by
    /// ComputeOffset inside a group catCount bars wide. Column example: width 10, catCount 3, end X
    /// 100, overlap 0, axis not reversed. Series 0 covers X 85 to 95 and series 2 covers 105 to
    /// 115, so the group is centred on 100.
    /// </summary>
    private RectangleF CalcWorkRectangle(int catCount, int serNo, PointF aBasePoint, PointF aAbscissaPoint)
    {
        float offset = ComputeOffset(lbrBarWidth, catCount, serNo, lbrBarChart.OverLap, lbrBarChart.CategoryAxis.IsReversed);
        float x;
        if (IsBarDirection)
        {
            x = aBasePoint.X;
        }
        else
        {
            x = aAbscissaPoint.X - lbrBarWidth * catCount / 2f;
        }

        float y;
        if (IsBarDirection)
        {
            // For bars, y is the top of the last slot, and the offset moves upward from it. With
            // end Y 100, width 10 and three slots, series 0 spans 105 to 115 and series 2 spans 85
            // to 95.
            y = aAbscissaPoint.Y + lbrBarWidth * catCount / 2f - lbrBarWidth;
        }
        else
        {
            y = aBasePoint.Y;
        }

        float left = IsBarDirection ? x : x + offset;
        float top = IsBarDirection ? y - offset : aAbscissaPoint.Y;
        // Width (bars) or height (columns) is end minus base, so it is negative for bars pointing
        // the other way; DrawClusteredShape relies on that sign.
        float width = IsBarDirection ? aAbscissaPoint.X - aBasePoint.X : lbrBarWidth;
        float height = IsBarDirection ? lbrBarWidth : aBasePoint.Y - aAbscissaPoint.Y;
        return new RectangleF(left, top, width, height);
    }

    private void WorkOutSerie(ChartDrawContext aContext, BarElementBuilder builder)
    {
        // After the first call this returns at once, so the tips are projected with the builder
        // passed on that first call and are not refreshed.
        if (lbrBarMiddlePointsUnScaled != null)
        {
            return;
        }
        float[] totals = ChartGeometry.GetStackTotals((ChartModel)lbrBarChart);
        lbrBarMiddlePointsUnScaled = new PointF[totals.Length];
        // Reads categories from the first series, so at least one series must exist, and its
        // category value at each total's index is dereferenced without a null check.
        ChartSeries firstSerie = (ChartSeries)lbrBarChart.Series[0];
        for (int i = 0; i < totals.Length; i++)
        {
            DataPoint2 xVal = firstSerie.Categories.GetValue(i);
            // Percent-stacked stacks top out at 1, the full height; other stacks top out at their
            // total.
            float yVal = lbrBarChart.BarGrouping == Grouping.PercentStacked ? 1f : totals[i];
            PointF front = builder.ProjectPoint(aContext.ConvertToPoint(xVal.Value, yVal));
            PointF back = builder.GetBackPoint(front);
            // The tip is halfway between the front point and its back point, on the bar's centre
            // line in depth.
            lbrBarMiddlePointsUnScaled[i] = new PointF((front.X + back.X) / 2f, (front.Y + back.Y) / 2f);
        }
    }

    private void WorkOutBasePoints(ChartDrawContext aContext, BarElementBuilder builder)
    {
        // Recomputed on every call with the current builder, unlike the stack tips.
        PointF zeroPoint = aContext.GetOriginPoint();
        PointF front = builder.ProjectPoint(zeroPoint);
        PointF back = builder.GetBackPoint(front);
        lbrCat0Val0MiddlePoint = new PointF((front.X + back.X) / 2f, (front.Y + back.Y) / 2f);
    }

    private BarElementBuilder GetBarBuilder(ChartAxisView aAxisView, ChartSeries serie, RenderContext3 aRenderContext, int depthNo)
    {
        // Builders are cached by fill format; standard charts place each series at its own depth,
        // so they get a builder of their own.
        BarElementBuilder builder = IsStandard ? null : (BarElementBuilder)lbrBuilderTable.GetValue(serie.FillFormat);
        // A newly created builder replaces the table entry. Series outside standard mode that
        // share a fill format therefore share one builder and the depth it was first made with.
        if (builder == null)
        {
            builder = new BarElementBuilder(aAxisView, serie, aRenderContext, depthNo, GapDepth);
            lbrBuilderTable.SetValue(serie.FillFormat, builder);
        }
        return builder;
    }

    private bool IsStacked
    {
        get
        {
            return lbrBarChart.BarGrouping == Grouping.PercentStacked || lbrBarChart.BarGrouping == Grouping.Stacked;
        }
    }

    private bool IsClustered
    {
        get
        {
            return lbrBarChart.BarGrouping == Grouping.Clustered;
        }
    }

    private bool IsStandard
    {
        get
        {
            return lbrBarChart.BarGrouping == Grouping.Standard;
        }
    }

    private bool IsBarDirection
    {
        get
        {
            return lbrBarChart.BarDirection == BarDirection.Bar;
        }
    }

    private Shape BarShape
    {
        get
        {
            // The stored attribute is unboxed straight to Shape, so it must hold a Shape value.
            return (Shape)lbrBarChart.ChartAttrs.SafeGetValue(DmlChartAttrs.Shape);
        }
    }

    private int GapDepth
    {
        get
        {
            // The stored attribute is unboxed straight to int, so it must hold an int.
            return (int)lbrBarChart.ChartAttrs.SafeGetValue(DmlChartAttrs.GapDepth);
        }
    }
}
