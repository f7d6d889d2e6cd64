internal partial struct PieChartRenderer
{
    /// <summary>
    /// Draws the slices first and the labels second, because the callout step needs the bounds of
    /// the whole pie and every slice path. Values are shares of the summed absolute values, and
    /// each slice is pushed outward by its point's cached height, read as a percentage of the
    /// radius.
    /// </summary>
    private static void DrawPieSlices2(Canvas canvas, PagePreview preview, System.Drawing.Rectangle bounds, ChartSeries2 series)
    {
        preview.PageListHost();
        int seriesIndex = series.SeriesIndex();

        // Absolute values let negative points still take a positive share of the pie.
        double total = 0;
        SampleCollection2 points = series.Points();
        for (int k = 0; k < points.Count; k++)
        {
            total += System.Math.Abs(points.GetSample(k).GetWidthValue());
        }

        // Returns with nothing drawn when there are no points or every value is zero.
        if (total == 0)
            return;

        double cx = bounds.X + bounds.Width / 2d;
        double cy = bounds.Y + bounds.Height / 2d;

        System.Drawing.Drawing2D.GraphicsPath pathLegendKeys = new System.Drawing.Drawing2D.GraphicsPath();
        System.Collections.ArrayList arrayList = new System.Collections.ArrayList();

        // GDI+ measures pie angles clockwise from the positive x-axis, so subtracting 90 starts
        // the first slice at twelve o'clock when rotation is 0.
        double startAngle = series.Rotation() - 90f;
        double sweepAngle = 0;
        // Mid-angles use the counterclockwise convention, so this base decreases while startAngle
        // increases. With rotation 0 and a first sweep of 90, the mid-angle is 45°, up and to the
        // right.
        double midAngleBase = 90f - series.Rotation();

        // Shrinks the radius so an exploded slice still fits the bounds; with 25 the radius is
        // the shorter side/2/1.25, for a shorter side of 200 that is 80.
        double radius = System.Math.Min(bounds.Width, bounds.Height) / 2d / (1f + series.Width() / 100f);

        const double defaultRatio = 0.01;

        int i = 0;
        while (i < points.Count)
        {
            points.GetSample(i).GetFooterElement();
            sweepAngle = ComputeArcAngle(points.GetSample(i).GetWidthValue(), total);
            double wigCenter = (midAngleBase - sweepAngle / 2) * System.Math.PI / 180 % (System.Math.PI * 2);
            LayoutNode point = points.GetSample(i);

            // The slice center moves along its mid-angle by cached height percent of the radius. Y
            // is subtracted because screen y grows downward.
            double labelFactor = point.GetCachedHeight() / 100f;
            double dRingRadius = radius * labelFactor;
            double dX = dRingRadius * System.Math.Cos(wigCenter);
            double dY = dRingRadius * System.Math.Sin(wigCenter);
            dX = cx + dX;
            dY = cy - dY;
            System.Drawing.Rectangle cir = new System.Drawing.Rectangle((int) (dX - radius), (int) (dY - radius), 
                (int) (2 * radius), (int) (2 * radius));
            // A zero sweep is bumped to a tiny value so AddPie still gets a nonzero arc.
            if (sweepAngle == 0)
                sweepAngle = 0.001;
            System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
            graphicsPath.AddPie(cir, (float) startAngle, (float) sweepAngle);

            // The union path exists only to measure the combined bounds of all slices.
            pathLegendKeys.AddPath(graphicsPath, false);
            arrayList.Add(graphicsPath);
            point.GetChildLayoutField().FillArea(graphicsPath);
            point.GetMainController().DrawPath(graphicsPath);

            startAngle += sweepAngle;
            midAngleBase -= sweepAngle;
            i++;
        }

        // Walks the same mid-angles again, now for label placement.
        double labelAngleBase = 90f - series.Rotation();
        System.Drawing.RectangleF cirleRectToGet = GraphicsUtilities.GetPathBounds(pathLegendKeys);
        pathLegendKeys.Dispose();

        for (int j = 0; j < points.Count; j++)
        {
            LayoutNode point = points.GetSample(j);
            DataLabelRenderer renderer = point.GetFooterElement();

            double dot = defaultRatio;
            // Fraction of the total, for example 25 of 200 gives 0.125.
            if (total != 0)
                dot = System.Math.Abs(point.GetWidthValue()) / total;

            sweepAngle = ComputeArcAngle(points.GetSample(j).GetWidthValue(), total);
            double wisCen = (labelAngleBase - sweepAngle / 2) % 360;
            double wigCenterToGet = wisCen * System.Math.PI / 180;
            renderer.Angle = wigCenterToGet;

            double labelFactor = point.GetCachedHeight() / 100f;
            // The anchor sits outside the rim, at (1 + factor) times the radius.
            double dX = (1 + labelFactor) * radius * System.Math.Cos(wigCenterToGet);
            double dY = (1 + labelFactor) * radius * System.Math.Sin(wigCenterToGet);

            dX = cx + dX;
            dY = cy - dY;

            System.Drawing.RectangleF rect = renderer.LabelBounds;
            preview.AdjustRectBorderLimit(ref rect);
            DrawCellText(canvas, preview, seriesIndex, j, dot, rect, 0);

            renderer.LabelAnchorPoint = new System.Drawing.PointF((float) dX, (float) dY);
            float calloutGap = (float) (radius * LabelScale);

            // Callout outlines are drawn only for enabled series whose label anchor is BestFit.
            if (series.IsEnabled() && renderer.GetAnchor() == LabelPosition.BestFit)
            {
                DrawCalloutOutline(canvas, cirleRectToGet, arrayList, series.AreaFormat(), rect, renderer.LabelAnchorPoint, calloutGap);
            }

            labelAngleBase -= sweepAngle;
        }

        // Slice paths stay alive until here because the callout step reads them.
        foreach (System.Drawing.Drawing2D.GraphicsPath path in arrayList)
        {
            path.Dispose();
        }
    }
}
