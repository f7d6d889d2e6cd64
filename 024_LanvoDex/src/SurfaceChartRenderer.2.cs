/*
 * Draws a surface chart as filled contour bands. The geometry pass builds a grid of screen points
 * carrying data values, with one row per series and one column per point index. It splits each
 * grid cell into two triangles along a chosen diagonal, clips every triangle to each band between
 * consecutive levels of grid.ahlb(), and stores the clipped polygons in one ContourFill per band.
 * After all cells are done, the items of each non-empty band go to the context, with band order
 * reversed under MaxMin orientation. Polygon shading depends on each cell's slope relative to the
 * overall value range, which is computed lazily from every series point.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class SurfaceChartRenderer : ChartRendererBase
{
    public SurfaceChartRenderer(ChartBase chart) : base(chart)
    {
        // The chart must be a ChartModel, or the cast throws InvalidCastException.
        model = (ChartModel)chart;
    }

    protected override void RenderSeriesBars(Canvas6 canvas, ChartContext3 context)
    {
        var plotArea = model.__n4e07408562bedb8b60ce05c1().uzn();

        var rect = model.Axes().aqnt(model, new RectangleF(PointF.Empty, context.ahmh()), context, true);
        plotArea.uyp(rect);
        plotArea.uyp(context);
        plotArea.uyn(true);
        var roundedSurface = model.__n5feceb66ffc86f38d952786c() == DmlChartType.SurfaceChart;
        plotArea.uyp(roundedSurface);

        // Every series is passed to plotArea.uzo() before rst() is read by the loop below.
        foreach (ChartSeries series in model.SeriesList())
        {
            plotArea.uzo().rsp(series.aqna(), series.aqnf(), series.aqnc());
        }

        // The loop walks adjacent pairs, so n entries give n - 1 paths, and fewer than two entries
        // draw nothing.
        for (int xInd = 0; xInd < plotArea.uzo().rst().Length - 1; xInd++)
        {
            var x1 = plotArea.uzo().rst()[xInd].__n6b86b273ff34fce19d6b804e();
            var x2 = plotArea.uzo().rst()[xInd + 1].__n6b86b273ff34fce19d6b804e();

            // Under MaxMin the style index runs backwards: with 5 entries, xInd 0 uses style 3 and
            // xInd 3 uses style 0.
            int i = plotArea.uzj().ahoo() == Orientation.MaxMin ? (plotArea.uzo().rst().Length - (xInd + 2)) : xInd;

            LineStyle catLabel = model.uww().atfx(i);
            var path = ChartPath.__n1253e9373e781b7500266caa(canvas.aqkp().adqz());
            NumberFormatter.RenderAxisGroups(path, catLabel, null, context.ahme().oxd(), i);

            if (model.uwx())
            {
                NumberFormatter.ApplyLineStyle(path);
                path.izx(null);
            }

            canvas.aqkk(path, string.Format("M{0}, {1} L{2}, {1}", x1, x2));
        }
    }

    /// <summary>
    /// The canvas overload only delegates to RenderSeriesBars.
    /// </summary>
    protected override void __n5feceb66ffc86f38d952786c(Canvas6 canvas, ChartContext3 context)
    {
        RenderSeriesBars(canvas, context);
    }

    protected override void __n5feceb66ffc86f38d952786c(IGeometryBuilder builder, ChartContext3 context)
    {
        // The builder must be a SurfaceData, or the cast throws.
        SurfaceData grid = (SurfaceData)builder;
        var points = BuildPoints(grid);

        // With s series and p points there are (s-1)*(p-1) cells, so one series or one point gives
        // none. Corners go around the cell, which makes 0/2 and 1/3 the opposite pairs.
        for (int i = 0; i < model.SeriesList().Count - 1; i++)
            for (int j = 0; j < model.GetMaxPointCount() - 1; j++)
            {
                var rect = new SurfacePoint[]{points[i, j],
                                              points[i + 1, j],
                                              points[i + 1, j + 1],
                                              points[i, j + 1]
                                              };
                RenderCell(i, grid, rect, context);
            }

        // This runs only after every cell has been clipped, so each band holds the polygons of all
        // rows.
        for (int xLabel = 0; xLabel < contourFills.aluh(); xLabel++)
        {
            // Under MaxMin with 4 bands, xLabel 0 reads band 3 and xLabel 3 reads band 0.
            int catInd = grid.ahla() == Orientation.MaxMin ? contourFills.aluh() - (xLabel + 1) : xLabel;
            ContourFill data = (ContourFill)contourFills.aluo(catInd);
            if (data.Items.izn() <= 0)
                continue;

            context.ahmd().__n454f63ac30c8322997ef025e(data.Items);
        }
    }

    /// <summary>
    /// Builds the [series, point] grid of screen positions, each paired with its data value. The
    /// step pair (uvn, -uvo) goes into the matrix once per series after that row's vertexes are
    /// transformed, so each row is offset one step further than the previous one.
    /// </summary>
    private SurfacePoint[,] BuildPoints(SurfaceData grid)
    {
        TransformMatrix transform = new TransformMatrix();
        // Under MaxMin the matrix starts n steps out and then steps with the opposite sign, so row
        // 0 gets the farthest offset.
        if (grid.uvp().uzj().ahoo() == Orientation.MaxMin)
        {
            int n = model.SeriesList().Count - 1;
            transform.alhv((grid.uvn() * n), (-grid.uvo() * n));
        }

        // The width comes from the longest series. A shorter series leaves its trailing entries as
        // default SurfacePoints with zero position and value.
        SurfacePoint[,] points = new SurfacePoint[model.SeriesList().Count, model.GetMaxPointCount()];
        for (int i = 0; i < model.SeriesList().Count; i++)
        {
            var series = (ChartSeries)model.SeriesList()[i];
            var vertexes = grid.TransformPoints(series);

            transform.alhv(vertexes);
            for (int j = 0; j < vertexes.Length; j++)
                points[i, j] = new SurfacePoint(vertexes[j], series.aqna().atft(j).__n6b86b273ff34fce19d6b804e());

            if (grid.uvp().uzj().ahoo() != Orientation.MaxMin)
                transform.alhv(grid.uvn(), -grid.uvo());
            else
                transform.alhv(-grid.uvn(), grid.uvo());
        }

        return points;
    }

    private void RenderCell(int row, SurfaceData grid, SurfacePoint[] cell, ChartContext3 context)
    {
        SurfacePoint[] arr1, arr2;
        // true splits the cell along the 0-2 diagonal and false splits it along 1-3. Both
        // triangles in a pair share that diagonal.
        bool query = ChooseDiagonal(cell, grid);
        bool reversed = grid.ahla() == Orientation.MaxMin;
        if (!query)
        {
            arr1 = new SurfacePoint[] { cell[1], cell[2], cell[3] };
            arr2 = new SurfacePoint[] { cell[1], cell[0], cell[3] };
        }
        else
        {
            arr1 = new SurfacePoint[] { cell[0], cell[1], cell[2] };
            arr2 = new SurfacePoint[] { cell[0], cell[3], cell[2] };
        }

        // levels[0] shades arr1 and levels[1] shades arr2.
        var levels = ComputeShades(cell, query);
        for (int i = 0; i < grid.ahlb().Length - 1; i++)
        {
            float v1 = grid.ahlb()[i].__n6b86b273ff34fce19d6b804e(), v2 = grid.ahlb()[i + 1].__n6b86b273ff34fce19d6b804e();
            int thickness = reversed ? (grid.ahlb().Length - (i + 2)) : i;
            var paths = new ChartPath[2];
            paths[0] = BuildBandPath(arr1, v1, v2, thickness, levels[0], context);
            paths[1] = BuildBandPath(arr2, v1, v2, thickness, levels[1], context);

            // The band is keyed by i even when the style index is reversed, and the shape order
            // depends on which diagonal was chosen.
            AddBandShapes(query, i, row, paths);
        }
    }

    /// <summary>
    /// Finds the first corner holding the largest value and the first holding the smallest.
    /// Comparisons are strict, so ties keep the earlier index.
    /// </summary>
    private static bool ChooseDiagonal(SurfacePoint[] cell, SurfaceData grid)
    {
        var maxX = cell[0].Value;
        var minX = cell[0].Value;
        var maxIX = 0;
        var minIX = 0;

        for (int i = 0; i < cell.Length; i++)
        {
            if (cell[i].Value > maxX)
            {
                maxX = cell[i].Value;
                maxIX = i;
            }
            if (cell[i].Value < minX)
            {
                minX = cell[i].Value;
                minIX = i;
            }
        }

        // Outside MaxMin, the 0-2 split is chosen exactly when the peak lies at corner 0 or 2.
        if (grid.ahla() != Orientation.MaxMin)
            return maxIX == 0 || maxIX == 2;

        // Under MaxMin, 0-2 is chosen when the minimum lies on it or corners 0 and 2 share a band,
        // unless corners 1 and 3 also share one.
        bool flag = minIX == 0 || minIX == 2;
        bool first = ShareBand(cell[0].Value, cell[2].Value, grid);
        bool second = ShareBand(cell[1].Value, cell[3].Value, grid);
        return (flag || first) && !second;
    }

    /// <summary>
    /// Returns one shade per triangle, each from a corner difference scaled by the full value
    /// range. Example: with 4 points, v = 0.25. If a = 0.25, then atan2 = π/4 and sin ≈ 0.707, so d
    /// ≈ 60 + 28.3 = 88.3 when dh &gt; 0, or 31.7 when it is not.
    /// </summary>
    private float[] ComputeShades(SurfacePoint[] cell, bool diagonal)
    {
        var v = 1f / model.GetMaxPointCount();
        float a = ((cell[0].Value - cell[3].Value) / (MaxValue - MinValue)),
              b = ((cell[1].Value - cell[2].Value) / (MaxValue - MinValue));

        float mid = diagonal ? (cell[0].Value + cell[2].Value) / 2 : (cell[1].Value + cell[3].Value) / 2;
        float dh = diagonal ? cell[1].Value - mid : cell[0].Value - mid;
        float db = diagonal ? mid - cell[3].Value : mid - cell[2].Value;

        // A difference of exactly zero counts as negative and gives -1.
        int h = (dh > 0) ? 1 : -1;
        int thick = (db > 0) ? 1 : -1;

        float w = (float)Math.Sin(Math.Atan2(v, a)) * h;
        float h2 = (float)Math.Sin(Math.Atan2(v, b)) * thick;
        // sin(atan2(v, a)) lies in (0, 1] for positive v, so each shade falls between 20 and 100.
        float d = 60 + 40 * w, d2 = 60 + 40 * h2;

        return new float[] { d2, d };
    }

    /// <summary>
    /// Clips one triangle to the value band [lower, upper] and returns the polygon of the part
    /// inside it, or null. Example: values 0, 10, 5 with band [2, 8] give crossings at 0.2 and 0.8
    /// along the first edge, 0.4 along the second, and 0.6 along the third, plus vertex 5 (added
    /// twice).
    /// </summary>
    private ChartPath BuildBandPath(SurfacePoint[] triangle, float lower, float upper, int styleIndex, float shade, ChartContext3 context)
    {
        float min = triangle[0].Value, max = triangle[0].Value;
        foreach (SurfacePoint point in triangle)
        {
            min = Math.Min(min, point.Value);
            max = Math.Max(max, point.Value);
        }

        // Touching a bound counts as outside, so a triangle lying entirely at or beyond one bound
        // yields nothing.
        if (min >= upper || max <= lower)
            return null;

        SurfacePoint pixel, nextPixel;
        var points = new PointCollection();
        for (int j = 0; j < triangle.Length; j++)
        {
            pixel = triangle[j];
            nextPixel = triangle[(j + 1) < triangle.Length ? (j + 1) : 0];

            // When a whole edge is inside the band, both ends are added. Shared vertices therefore
            // appear twice in the point list.
            if (BothInRange(pixel.Value, nextPixel.Value, lower, upper))
            {
                points.Add(new PointF(pixel.X, pixel.Y));
                points.Add(new PointF(nextPixel.X, nextPixel.Y));
                continue;
            }

            if (IsBetween(pixel.Value, lower, upper))
                points.Add(new PointF(pixel.X, pixel.Y));

            // Crossings are added in the direction the value travels along the edge, which keeps
            // the polygon outline in order.
            if (pixel.Value < nextPixel.Value)
            {
                AddCrossing(lower, pixel, nextPixel, points);
                AddCrossing(upper, pixel, nextPixel, points);
            }
            else
            {
                AddCrossing(upper, pixel, nextPixel, points);
                AddCrossing(lower, pixel, nextPixel, points);
            }

            if (IsBetween(nextPixel.Value, lower, upper))
                points.Add(new PointF(nextPixel.X, nextPixel.Y));
        }

        if (points.Count == 0)
            return null;

        return CreateBandShape(points, styleIndex, shade, model.uww().atfx(styleIndex), context);
    }

    /// <summary>
    /// Adds the point where the edge reaches level, using linear interpolation of position by
    /// value. Nothing is added when level lies outside the edge's value span.
    /// </summary>
    private static void AddCrossing(float level, SurfacePoint from, SurfacePoint to, PointCollection points)
    {
        if (!IsBetween(level, from.Value, to.Value))
            return;

        var u = Interpolate(from.Value, to.Value, level);
        float x = from.X + (to.X - from.X) * u;
        float y = from.Y + (to.Y - from.Y) * u;
        points.Add(new PointF(x, y));
    }

    /// <summary>
    /// The shade is used only when model.uwx() is false. Otherwise the fill set by izx is cleared
    /// after the line style is applied.
    /// </summary>
    private ChartPath CreateBandShape(PointCollection points, int styleIndex, float shade, LineStyle style, ChartContext3 context)
    {
        var shape = ChartPath.izx(points.ToArray(), true);
        NumberFormatter.RenderAxisGroups(shape, style, null, context.ahme().oxd(), styleIndex);

        if (!model.uwx())
        {
            shape.izx(BezierSpline.aowx(shape.izy(), shade));
            NumberFormatter.ApplyLineStyle(shape);
        }
        else
        {
            NumberFormatter.ApplyLineStyle(shape);
            shape.izx(null);
        }
        shape.izw().yzf(LineJoin.Bevel);

        return shape;
    }

    /// <summary>
    /// SetIndex restarts the insertion position when the row changes. Shapes are added in array
    /// order for the 0-2 split and in reverse order otherwise, and null shapes are skipped by
    /// AddItem.
    /// </summary>
    private void AddBandShapes(bool forward, int band, int row, ChartPath[] shapes)
    {
        var data = GetContourFill(band);
        data.SetIndex(row);

        for (int i = 0; i < shapes.Length; i++)
        {
            if (forward)
            {
                data.AddItem(shapes[i]);
                continue;
            }

            int count = shapes.Length - (i + 1);
            data.AddItem(shapes[count]);
        }
    }

    /// <summary>
    /// True when both values fall inside a single band, with bounds inclusive.
    /// </summary>
    private static bool ShareBand(float first, float second, SurfaceData grid)
    {
        bool flag = false;
        for (int i = 0; i < grid.ahlb().Length - 1; i++)
        {
            float v1 = grid.ahlb()[i].__n6b86b273ff34fce19d6b804e(), v2 = grid.ahlb()[i + 1].__n6b86b273ff34fce19d6b804e();
            flag |= BothInRange(first, second, v1, v2);
        }
        return flag;
    }

    private static bool BothInRange(float first, float second, float bound1, float bound2)
    {
        if (!IsBetween(first, bound1, bound2))
            return false;
        return IsBetween(second, bound1, bound2);
    }

    /// <summary>
    /// Accepts the bounds in either order, and both ends are inclusive.
    /// </summary>
    private static bool IsBetween(float value, float bound1, float bound2)
    {
        if (value >= bound1 && value <= bound2)
            return true;
        return value >= bound2 && value <= bound1;
    }

    /// <summary>
    /// Returns the fraction along the edge at which the value reaches level. Example: from 10 to 5
    /// with level 8 gives (8 - 10) / -5 = 0.4.
    /// </summary>
    private static float Interpolate(float from, float to, float level)
    {
        return SolveX(new PointF(0, from), new PointF(1, to), level);
    }

    private static float SolveX(PointF start, PointF end, float y)
    {
        var X = end.X - start.X;
        var Y = end.Y - start.Y;

        // When ajrg holds for the X span, the start X is returned. When it holds for the Y span,
        // the result is NaN.
        if (AngleMath.ajrg(X))
            return start.X;
        if (AngleMath.ajrg(Y))
            return float.NaN;

        var K = Y / X;
        var value = ((y - start.Y) / K) + start.X;
        return value;
    }

    /// <summary>
    /// Creates the band's holder on first use, so later cells in every row add to the same one.
    /// </summary>
    private ContourFill GetContourFill(int band)
    {
        if (contourFills.aluj(band) == null)
            contourFills.aluk(band, new ContourFill());

        return (ContourFill)contourFills.aluj(band);
    }

    private struct SurfacePoint
    {
        public float Value;
        public float X;
        public float Y;
        public SurfacePoint(PointF point, float value)
        {
            X = point.X;
            Y = point.Y;
            Value = value;
        }
    }

    /// <summary>
    /// Collects one band's shapes. New items are inserted at a running position that starts again
    /// at 0 for each new row.
    /// </summary>
    private class ContourFill
    {
        private LayoutNode items = new LayoutNode();
        private int currentIndex = 0, position = 0;

        public void SetIndex(int index)
        {
            if (index == currentIndex)
                return;

            currentIndex = index;
            position = 0;
        }

        public void AddItem(ChartElement item)
        {
            if (item == null)
                return;

            items.__n454f63ac30c8322997ef025e(position, item);
            position++;
        }

        public LayoutNode Items
        {
            get { return items; }
        }
    }

    /// <summary>
    /// NaN marks a range not yet computed. Once set, it stays cached for the life of this renderer.
    /// </summary>
    private float maxValue = float.NaN;
    private float MaxValue
    {
        get
        {
            if (!float.IsNaN(maxValue))
                return maxValue;

            ComputeValueRange();

            return maxValue;
        }
    }

    private float minValue = float.NaN;
    private float MinValue
    {
        get
        {
            if (!float.IsNaN(minValue))
                return minValue;

            ComputeValueRange();

            return minValue;
        }
    }

    /// <summary>
    /// Scans every point of every series and fills both bounds in one pass. If there are no points,
    /// both stay NaN and the scan repeats on the next access.
    /// </summary>
    private void ComputeValueRange()
    {
        foreach (ChartSeries series in model.SeriesList())
        {
            for (int i = 0; i < series.aqnc(); i++)
            {
                var item = series.aqna().atft(i).__n6b86b273ff34fce19d6b804e();
                maxValue = float.IsNaN(maxValue) ? item : Math.Max(maxValue, item);
                minValue = float.IsNaN(minValue) ? item : Math.Min(minValue, item);
            }
        }
    }

    /// <summary>
    /// Maps each band index to its ContourFill. It is filled by GetContourFill and read once all
    /// cells are done.
    /// </summary>
    private ActionVisitor contourFills = new ActionVisitor();
    private ChartModel model;
}
