using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

internal partial struct ChartRenderer
{
#if MELLARIO_SHEETPREVIEW_ENGINE
    // Out of the build with the SheetPreview chart-preview engine (MellaRio.csproj group "SheetPreview chart-preview engine"):
    // ComputeTrendlines(SheetPreview) and the column/bar trendline painters, which take the SheetPreview from series.GetChart().
    // No built file calls them (the built trendline painter is TrendlineRenderer.cs, over DataSeries3). The struct and the
    // members below stay: PointGeometry.cs names ChartRenderer.
    internal static void ComputeTrendlines(SheetPreview chart)
    {
        RowCollection seriesList = chart.GetRowCollection();
        foreach (DataPoint series in seriesList)
        {
            if (series.GetTrendlines().Count == 0)
            {
                continue;
            }
            AxisRange axis;
            if (!series.IsSecondary)
            {
                axis = chart.GetRowHeaderBar();
            }
            else
            {
                axis = chart.GetColumnHeaderBar();
            }
            for (int index = 0; index < series.GetTrendlines().Count; index++)
            {
                double[] values;
                double[] xValues;
                GetSeriesValues(series, axis, out values, out xValues);
                double rSquared = 0d;
                DataPoint2 trendline = series.GetTrendlines().GetAt(index);
                if (!trendline.GetShape().IsVisible())
                {
                    continue;
                }
                if (xValues.Length < 2 || values.Length < 2)
                {
                    continue;
                }
                switch (trendline.TrendType)
                {
                    case LabelStyle.Exponential:
                        trendline.Coefficients = FitExponential(values, xValues, trendline.HasIntercept(), trendline.Intercept, out rSquared);
                        break;
                    case LabelStyle.Linear:
                        trendline.Coefficients = FitLinear(values, xValues, trendline.HasIntercept(), trendline.Intercept, out rSquared);
                        break;
                    case LabelStyle.Logarithmic:
                        trendline.Coefficients = FitLogarithmic(values, xValues, out rSquared);
                        break;
                    case LabelStyle.MovingAverage:
                        break;
                    case LabelStyle.Polynomial:
                        trendline.Coefficients = FitPolynomial(values, xValues, trendline.Order, trendline.HasIntercept(), trendline.Intercept, out rSquared);
                        break;
                    case LabelStyle.Power:
                        trendline.Coefficients = FitPower(values, xValues, out rSquared);
                        break;
                }
                trendline.RSquared = rSquared;
            }
        }
    }

    internal static void DrawColumnTrendlines(Canvas context, DataPoint series, Rectangle plotArea, float basePixel, double baseValue)
    {
        if (DrawingUtils.IsDegenerate(plotArea))
        {
            return;
        }
        for (int index = 0; index < series.GetTrendlines().Count; index++)
        {
            DataPoint2 trendline = series.GetTrendlines().GetAt(index);
            if (!trendline.GetShape().IsVisible())
            {
                continue;
            }
            if (!HasValidCoefficients(trendline.GetCoefficients()))
            {
                continue;
            }
            switch (trendline.TrendType)
            {
                case LabelStyle.Exponential:
                case LabelStyle.Logarithmic:
                case LabelStyle.Polynomial:
                case LabelStyle.Power:
                    DrawCurveTrendline(context, series, plotArea, basePixel, baseValue, trendline);
                    break;
                case LabelStyle.Linear:
                    DrawLinearTrendline(context, series, plotArea, basePixel, baseValue, trendline);
                    break;
                case LabelStyle.MovingAverage:
                    DrawMovingAverage(context, series, plotArea, basePixel, baseValue, trendline);
                    break;
            }
        }
    }

    private static void DrawLinearTrendline(Canvas context, DataPoint series, Rectangle plotArea, float basePixel, double baseValue, DataPoint2 trendline)
    {
        if (!trendline.GetShape().IsVisible())
        {
            return;
        }
        SheetPreview chart = series.GetChart();
        AxisKind axisKind = series.GetAxisKind();
        AxisRange categoryAxis;
        AxisRange valueAxis;
        if (axisKind != AxisKind.Primary)
        {
            categoryAxis = chart.GetColumnHeaderBar();
            valueAxis = chart.GetVerticalScroll();
        }
        else
        {
            categoryAxis = chart.GetRowHeaderBar();
            valueAxis = chart.GetHorizontalScroll();
        }
        double startX;
        double endX;
        GetXRange(series, trendline, out startX, out endX);
        double valueMin = valueAxis.IsLogScale ? valueAxis.ToScale(valueAxis.Minimum) : valueAxis.Minimum;
        double valueMax = valueAxis.IsLogScale ? valueAxis.ToScale(valueAxis.Maximum) : valueAxis.Maximum;
        baseValue = valueAxis.IsLogScale ? valueAxis.ToScale(baseValue) : baseValue;
        double unit = categoryAxis.IsLogScale ? categoryAxis.ToScale(categoryAxis.MajorUnit) : categoryAxis.MajorUnit;
        double categoryMax = categoryAxis.IsLogScale ? categoryAxis.ToScale(categoryAxis.Maximum) : categoryAxis.Maximum;
        double categoryMin = categoryAxis.IsLogScale ? categoryAxis.ToScale(categoryAxis.Minimum) : categoryAxis.Minimum;
        if (categoryAxis.Orientation == Orientation.Date)
        {
            unit = NumberFormatter5.ConvertUnit(ValueScale.Days, categoryAxis.BaseUnit, (int)categoryAxis.MajorUnit, 0, series.GetChart().ShowHeaders);
        }
        double range;
        double startOffset;
        double endOffset;
        if (categoryAxis.IsBetweenCategories || chart.IsReady)
        {
            range = categoryMax - categoryMin + unit;
            startOffset = startX - categoryMin + unit / 2d;
            endOffset = endX - categoryMin + unit - unit / 2d;
        }
        else
        {
            range = categoryMax - categoryMin;
            startOffset = startX - categoryMin;
            endOffset = endX - categoryMin;
        }
        double scale = plotArea.Width / range;
        double x1 = startOffset * scale;
        if (!categoryAxis.IsReversed)
        {
            x1 = plotArea.Left + x1;
        }
        else
        {
            x1 = plotArea.Right - x1;
        }
        double y1 = basePixel;
        double startValue = Evaluate(trendline, startX);
        double startDelta = (startValue - baseValue) / (valueMax - valueMin) * plotArea.Height;
        if (valueAxis.IsReversed)
        {
            y1 += startDelta;
        }
        else
        {
            y1 -= startDelta;
        }
        double x2 = endOffset * scale;
        if (!categoryAxis.IsReversed)
        {
            x2 = plotArea.Left + x2;
        }
        else
        {
            x2 = plotArea.Right - x2;
        }
        double y2 = basePixel;
        double endValue = Evaluate(trendline, endX);
        double endDelta = (endValue - baseValue) / (valueMax - valueMin) * plotArea.Height;
        if (valueAxis.IsReversed)
        {
            y2 += endDelta;
        }
        else
        {
            y2 -= endDelta;
        }
        trendline.GetShape().SetGeometry((float)x1, (float)y1, (float)x2, (float)y2);
        trendline.EndPoint = new PointF((float)x2, (float)y2);
    }

    private static void DrawCurveTrendline(Canvas context, DataPoint series, Rectangle plotArea, float basePixel, double baseValue, DataPoint2 trendline)
    {
        if (!trendline.GetShape().IsVisible())
        {
            return;
        }
        SheetPreview chart = series.GetChart();
        AxisKind axisKind = series.GetAxisKind();
        AxisRange categoryAxis;
        AxisRange valueAxis;
        if (axisKind != AxisKind.Primary)
        {
            categoryAxis = chart.GetColumnHeaderBar();
            valueAxis = chart.GetVerticalScroll();
        }
        else
        {
            categoryAxis = chart.GetRowHeaderBar();
            valueAxis = chart.GetHorizontalScroll();
        }
        double valueMin = valueAxis.IsLogScale ? valueAxis.ToScale(valueAxis.Minimum) : valueAxis.Minimum;
        double valueMax = valueAxis.IsLogScale ? valueAxis.ToScale(valueAxis.Maximum) : valueAxis.Maximum;
        baseValue = valueAxis.IsLogScale ? valueAxis.ToScale(baseValue) : baseValue;
        double startX;
        double endX;
        GetXRange(series, trendline, out startX, out endX);
        double unit = categoryAxis.IsLogScale ? categoryAxis.ToScale(categoryAxis.MajorUnit) : categoryAxis.MajorUnit;
        double categoryMax = categoryAxis.IsLogScale ? categoryAxis.ToScale(categoryAxis.Maximum) : categoryAxis.Maximum;
        double categoryMin = categoryAxis.IsLogScale ? categoryAxis.ToScale(categoryAxis.Minimum) : categoryAxis.Minimum;
        if (categoryAxis.Orientation == Orientation.Date)
        {
            unit = NumberFormatter5.ConvertUnit(ValueScale.Days, categoryAxis.BaseUnit, (int)categoryAxis.MajorUnit, 0, series.GetChart().ShowHeaders);
        }
        double range;
        if (categoryAxis.IsBetweenCategories || chart.IsReady)
        {
            range = categoryMax - categoryMin + unit;
        }
        else
        {
            range = categoryMax - categoryMin;
        }
        ArrayList points = new ArrayList();
        double step = range / plotArea.Width;
        double x = startX < categoryMin ? categoryMin : startX;
        double lastX = endX > categoryMax ? categoryMax : endX;
        for (; x <= lastX; x += step)
        {
            double pixelX;
            if (categoryAxis.IsBetweenCategories || chart.IsReady)
            {
                pixelX = (x - categoryMin + unit / 2d) * plotArea.Width / range;
            }
            else
            {
                pixelX = (x - categoryMin) * plotArea.Width / range;
            }
            if (!categoryAxis.IsReversed)
            {
                pixelX = plotArea.Left + pixelX;
            }
            else
            {
                pixelX = plotArea.Right - pixelX;
            }
            double pixelY = basePixel;
            double value = Evaluate(trendline, x);
            double delta = (value - baseValue) / (valueMax - valueMin) * plotArea.Height;
            if (valueAxis.IsReversed)
            {
                pixelY += delta;
            }
            else
            {
                pixelY -= delta;
            }
            points.Add(new PointF((float)pixelX, (float)pixelY));
        }
        BuildPath(context, points, trendline, true);
        if (points.Count > 0)
        {
            trendline.EndPoint = (PointF)points[points.Count - 1];
        }
    }

    private static void DrawMovingAverage(Canvas context, DataPoint series, Rectangle plotArea, float basePixel, double baseValue, DataPoint2 trendline)
    {
        if (!trendline.GetShape().IsVisible())
        {
            return;
        }
        SheetPreview chart = series.GetChart();
        AxisKind axisKind = series.GetAxisKind();
        AxisRange categoryAxis;
        AxisRange valueAxis;
        if (axisKind != AxisKind.Primary)
        {
            categoryAxis = chart.GetColumnHeaderBar();
            valueAxis = chart.GetVerticalScroll();
        }
        else
        {
            categoryAxis = chart.GetRowHeaderBar();
            valueAxis = chart.GetHorizontalScroll();
        }
        double valueMin = valueAxis.IsLogScale ? valueAxis.ToScale(valueAxis.Minimum) : valueAxis.Minimum;
        double valueMax = valueAxis.IsLogScale ? valueAxis.ToScale(valueAxis.Maximum) : valueAxis.Maximum;
        baseValue = valueAxis.IsLogScale ? valueAxis.ToScale(baseValue) : baseValue;
        double unit = categoryAxis.IsLogScale ? categoryAxis.ToScale(categoryAxis.MajorUnit) : categoryAxis.MajorUnit;
        double categoryMax = categoryAxis.IsLogScale ? categoryAxis.ToScale(categoryAxis.Maximum) : categoryAxis.Maximum;
        double categoryMin = categoryAxis.IsLogScale ? categoryAxis.ToScale(categoryAxis.Minimum) : categoryAxis.Minimum;
        if (categoryAxis.Orientation == Orientation.Date)
        {
            unit = NumberFormatter5.ConvertUnit(ValueScale.Days, categoryAxis.BaseUnit, (int)categoryAxis.MajorUnit, 0, series.GetChart().ShowHeaders);
        }
        double range;
        if (categoryAxis.IsBetweenCategories || chart.IsReady)
        {
            range = categoryMax - categoryMin + unit;
        }
        else
        {
            range = categoryMax - categoryMin;
        }
        double scale = plotArea.Width / range;
        ArrayList points = new ArrayList();
        PointList seriesPoints = series.GetPoints();
        ArrayList items = seriesPoints.Items;
        for (int index = trendline.Period - 1; index < items.Count; index++)
        {
            DrawingElement point = (DrawingElement)items[index];
            double average;
            if (GetMovingAverage(index, trendline.Period, items, out average))
            {
                continue;
            }
            double pixelX;
            if (categoryAxis.IsBetweenCategories || chart.IsReady)
            {
                pixelX = (point.X - categoryMin + unit / 2d) * scale;
            }
            else
            {
                pixelX = (point.X - categoryMin) * scale;
            }
            if (!categoryAxis.IsReversed)
            {
                pixelX = plotArea.Left + pixelX;
            }
            else
            {
                pixelX = plotArea.Right - pixelX;
            }
            double pixelY = basePixel;
            double delta = (average - baseValue) / (valueMax - valueMin) * plotArea.Height;
            if (valueAxis.IsReversed)
            {
                pixelY += delta;
            }
            else
            {
                pixelY -= delta;
            }
            points.Add(new PointF((float)pixelX, (float)pixelY));
        }
        BuildPath(context, points, trendline, false);
    }

    internal static void DrawBarTrendlines(Canvas context, DataPoint series, Rectangle plotArea, float basePixel, double baseValue)
    {
        if (DrawingUtils.IsDegenerate(plotArea))
        {
            return;
        }
        for (int index = 0; index < series.GetTrendlines().Count; index++)
        {
            DataPoint2 trendline = series.GetTrendlines().GetAt(index);
            if (!trendline.GetShape().IsVisible())
            {
                continue;
            }
            if (!HasValidCoefficients(trendline.GetCoefficients()))
            {
                continue;
            }
            switch (trendline.TrendType)
            {
                case LabelStyle.Exponential:
                case LabelStyle.Logarithmic:
                case LabelStyle.Polynomial:
                case LabelStyle.Power:
                    DrawBarCurveTrendline(context, series, plotArea, basePixel, baseValue, trendline);
                    break;
                case LabelStyle.Linear:
                    DrawBarLinearTrendline(context, series, plotArea, basePixel, baseValue, trendline);
                    break;
                case LabelStyle.MovingAverage:
                    DrawBarMovingAverage(context, series, plotArea, basePixel, baseValue, trendline);
                    break;
            }
        }
    }

    private static void DrawBarLinearTrendline(Canvas context, DataPoint series, Rectangle plotArea, float basePixel, double baseValue, DataPoint2 trendline)
    {
        if (!trendline.GetShape().IsVisible())
        {
            return;
        }
        SheetPreview chart = series.GetChart();
        AxisKind axisKind = series.GetAxisKind();
        AxisRange categoryAxis;
        AxisRange valueAxis;
        if (axisKind != AxisKind.Primary)
        {
            categoryAxis = chart.GetColumnHeaderBar();
            valueAxis = chart.GetVerticalScroll();
        }
        else
        {
            categoryAxis = chart.GetRowHeaderBar();
            valueAxis = chart.GetHorizontalScroll();
        }
        double startX;
        double endX;
        GetXRange(series, trendline, out startX, out endX);
        double valueMin = valueAxis.IsLogScale ? valueAxis.ToScale(valueAxis.Minimum) : valueAxis.Minimum;
        double valueMax = valueAxis.IsLogScale ? valueAxis.ToScale(valueAxis.Maximum) : valueAxis.Maximum;
        baseValue = valueAxis.IsLogScale ? valueAxis.ToScale(baseValue) : baseValue;
        double unit = categoryAxis.IsLogScale ? categoryAxis.ToScale(categoryAxis.MajorUnit) : categoryAxis.MajorUnit;
        double categoryMax = categoryAxis.IsLogScale ? categoryAxis.ToScale(categoryAxis.Maximum) : categoryAxis.Maximum;
        double categoryMin = categoryAxis.IsLogScale ? categoryAxis.ToScale(categoryAxis.Minimum) : categoryAxis.Minimum;
        if (categoryAxis.Orientation == Orientation.Date)
        {
            unit = NumberFormatter5.ConvertUnit(ValueScale.Days, categoryAxis.BaseUnit, (int)categoryAxis.MajorUnit, 0, series.GetChart().ShowHeaders);
        }
        double range;
        double startOffset;
        double endOffset;
        if (categoryAxis.IsBetweenCategories || chart.IsReady)
        {
            range = categoryMax - categoryMin + unit;
            startOffset = startX - categoryMin + unit / 2d;
            endOffset = endX - categoryMin + unit - unit / 2d;
        }
        else
        {
            range = categoryMax - categoryMin;
            startOffset = startX - categoryMin;
            endOffset = endX - categoryMin;
        }
        double scale = plotArea.Height / range;
        double y1 = startOffset * scale;
        if (categoryAxis.IsReversed)
        {
            y1 = plotArea.Top + y1;
        }
        else
        {
            y1 = plotArea.Bottom - y1;
        }
        double x1 = basePixel;
        double startValue = Evaluate(trendline, startX);
        double startDelta = (startValue - baseValue) / (valueMax - valueMin) * plotArea.Width;
        if (valueAxis.IsReversed)
        {
            x1 -= startDelta;
        }
        else
        {
            x1 += startDelta;
        }
        double y2 = endOffset * scale;
        if (categoryAxis.IsReversed)
        {
            y2 = plotArea.Top + y2;
        }
        else
        {
            y2 = plotArea.Bottom - y2;
        }
        double x2 = basePixel;
        double endValue = Evaluate(trendline, endX);
        double endDelta = (endValue - baseValue) / (valueMax - valueMin) * plotArea.Width;
        if (valueAxis.IsReversed)
        {
            x2 -= endDelta;
        }
        else
        {
            x2 += endDelta;
        }
        trendline.GetShape().SetGeometry((float)x1, (float)y1, (float)x2, (float)y2);
        trendline.EndPoint = new PointF((float)x2, (float)y2);
    }

    private static void DrawBarCurveTrendline(Canvas context, DataPoint series, Rectangle plotArea, float basePixel, double baseValue, DataPoint2 trendline)
    {
        if (!trendline.GetShape().IsVisible())
        {
            return;
        }
        SheetPreview chart = series.GetChart();
        AxisKind axisKind = series.GetAxisKind();
        AxisRange categoryAxis;
        AxisRange valueAxis;
        if (axisKind != AxisKind.Primary)
        {
            categoryAxis = chart.GetColumnHeaderBar();
            valueAxis = chart.GetVerticalScroll();
        }
        else
        {
            categoryAxis = chart.GetRowHeaderBar();
            valueAxis = chart.GetHorizontalScroll();
        }
        double valueMin = valueAxis.IsLogScale ? valueAxis.ToScale(valueAxis.Minimum) : valueAxis.Minimum;
        double valueMax = valueAxis.IsLogScale ? valueAxis.ToScale(valueAxis.Maximum) : valueAxis.Maximum;
        baseValue = valueAxis.IsLogScale ? valueAxis.ToScale(baseValue) : baseValue;
        double startX;
        double endX;
        GetXRange(series, trendline, out startX, out endX);
        double unit = categoryAxis.IsLogScale ? categoryAxis.ToScale(categoryAxis.MajorUnit) : categoryAxis.MajorUnit;
        double categoryMax = categoryAxis.IsLogScale ? categoryAxis.ToScale(categoryAxis.Maximum) : categoryAxis.Maximum;
        double categoryMin = categoryAxis.IsLogScale ? categoryAxis.ToScale(categoryAxis.Minimum) : categoryAxis.Minimum;
        if (categoryAxis.Orientation == Orientation.Date)
        {
            unit = NumberFormatter5.ConvertUnit(ValueScale.Days, categoryAxis.BaseUnit, (int)categoryAxis.MajorUnit, 0, series.GetChart().ShowHeaders);
        }
        double range;
        if (categoryAxis.IsBetweenCategories || chart.IsReady)
        {
            range = categoryMax - categoryMin + unit;
        }
        else
        {
            range = categoryMax - categoryMin;
        }
        ArrayList points = new ArrayList();
        double step = range / plotArea.Height;
        for (double x = startX; x <= endX; x += step)
        {
            double pixelY;
            if (categoryAxis.IsBetweenCategories || chart.IsReady)
            {
                pixelY = (x - categoryMin + unit / 2d) * plotArea.Height / range;
            }
            else
            {
                pixelY = (x - categoryMin) * plotArea.Height / range;
            }
            if (categoryAxis.IsReversed)
            {
                pixelY = plotArea.Top + pixelY;
            }
            else
            {
                pixelY = plotArea.Bottom - pixelY;
            }
            double pixelX = basePixel;
            double value = Evaluate(trendline, x);
            double delta = (value - baseValue) / (valueMax - valueMin) * plotArea.Width;
            if (valueAxis.IsReversed)
            {
                pixelX -= delta;
            }
            else
            {
                pixelX += delta;
            }
            points.Add(new PointF((float)pixelX, (float)pixelY));
        }
        BuildPath(context, points, trendline, true);
        if (points.Count > 0)
        {
            trendline.EndPoint = (PointF)points[points.Count - 1];
        }
    }

    private static void DrawBarMovingAverage(Canvas context, DataPoint series, Rectangle plotArea, float basePixel, double baseValue, DataPoint2 trendline)
    {
        if (!trendline.GetShape().IsVisible())
        {
            return;
        }
        SheetPreview chart = series.GetChart();
        AxisKind axisKind = series.GetAxisKind();
        AxisRange categoryAxis;
        AxisRange valueAxis;
        if (axisKind != AxisKind.Primary)
        {
            categoryAxis = chart.GetColumnHeaderBar();
            valueAxis = chart.GetVerticalScroll();
        }
        else
        {
            categoryAxis = chart.GetRowHeaderBar();
            valueAxis = chart.GetHorizontalScroll();
        }
        double valueMin = valueAxis.IsLogScale ? valueAxis.ToScale(valueAxis.Minimum) : valueAxis.Minimum;
        double valueMax = valueAxis.IsLogScale ? valueAxis.ToScale(valueAxis.Maximum) : valueAxis.Maximum;
        baseValue = valueAxis.IsLogScale ? valueAxis.ToScale(baseValue) : baseValue;
        double unit = categoryAxis.IsLogScale ? categoryAxis.ToScale(categoryAxis.MajorUnit) : categoryAxis.MajorUnit;
        double categoryMax = categoryAxis.IsLogScale ? categoryAxis.ToScale(categoryAxis.Maximum) : categoryAxis.Maximum;
        double categoryMin = categoryAxis.IsLogScale ? categoryAxis.ToScale(categoryAxis.Minimum) : categoryAxis.Minimum;
        if (categoryAxis.Orientation == Orientation.Date)
        {
            unit = NumberFormatter5.ConvertUnit(ValueScale.Days, categoryAxis.BaseUnit, (int)categoryAxis.MajorUnit, 0, series.GetChart().ShowHeaders);
        }
        double range;
        if (categoryAxis.IsBetweenCategories || chart.IsReady)
        {
            range = categoryMax - categoryMin + unit;
        }
        else
        {
            range = categoryMax - categoryMin;
        }
        double scale = plotArea.Height / range;
        ArrayList points = new ArrayList();
        PointList seriesPoints = series.GetPoints();
        ArrayList items = seriesPoints.Items;
        for (int index = trendline.Period - 1; index < items.Count; index++)
        {
            DrawingElement point = (DrawingElement)items[index];
            double average;
            if (GetMovingAverage(index, trendline.Period, items, out average))
            {
                continue;
            }
            double pixelY;
            if (categoryAxis.IsBetweenCategories || chart.IsReady)
            {
                pixelY = (point.X - categoryMin + unit / 2d) * scale;
            }
            else
            {
                pixelY = (point.X - categoryMin) * scale;
            }
            if (categoryAxis.IsReversed)
            {
                pixelY = plotArea.Top + pixelY;
            }
            else
            {
                pixelY = plotArea.Bottom - pixelY;
            }
            double pixelX = basePixel;
            double delta = (average - baseValue) / (valueMax - valueMin) * plotArea.Width;
            if (valueAxis.IsReversed)
            {
                pixelX -= delta;
            }
            else
            {
                pixelX += delta;
            }
            points.Add(new PointF((float)pixelX, (float)pixelY));
        }
        BuildPath(context, points, trendline, false);
    }
#endif

    private static bool GetMovingAverage(int index, int period, ArrayList points, out double average)
    {
        double sum = 0d;
        int emptyCount = 0;
        for (int i = index - period + 1; i <= index; i++)
        {
            DrawingElement point = (DrawingElement)points[i];
            if (point == null || point.IsEmpty)
            {
                emptyCount++;
            }
            else
            {
                sum += point.Value;
            }
        }
        if (period == emptyCount)
        {
            average = 0d;
            return true;
        }
        average = sum / (period - emptyCount);
        return false;
    }

    private static double Evaluate(DataPoint2 trendline, double x)
    {
        double[] coefficients = trendline.GetCoefficients();
        switch (trendline.TrendType)
        {
            case LabelStyle.Exponential:
                return coefficients[1] * Math.Pow(Math.E, coefficients[0] * x);
            case LabelStyle.Linear:
                return coefficients[0] * x + coefficients[1];
            case LabelStyle.Logarithmic:
                return coefficients[0] * Math.Log(x) + coefficients[1];
            case LabelStyle.MovingAverage:
                return 0d;
            case LabelStyle.Polynomial:
                double sum = 0d;
                for (int i = 0; i < coefficients.Length; i++)
                {
                    sum += coefficients[i] * Math.Pow(x, (double)(coefficients.Length - 1 - i));
                }
                return sum;
            case LabelStyle.Power:
                return coefficients[1] * Math.Pow(x, coefficients[0]);
            default:
                return 0d;
        }
    }

    internal static void BuildPath(Canvas context, IList points, DataPoint2 trendline, bool smooth)
    {
        PointF[] vertices = new PointF[points.Count];
        points.CopyTo(vertices, 0);
        if (vertices.Length <= 1)
        {
            return;
        }
        GraphicsPath path = new GraphicsPath();
        if (!smooth)
        {
            path.AddPolygon(vertices);
        }
        else
        {
            path.AddCurve(vertices);
        }
        trendline.GetShape().SetGeometry(path);
    }

    private static void GetSeriesValues(DataPoint series, AxisRange axis, out double[] values, out double[] xValues)
    {
        int count = series.GetPoints().Count;
        for (int i = 0; i < series.GetPoints().Count; i++)
        {
            DrawingElement point = series.GetPoints().GetAt(i);
            if (point == null || point.IsEmpty || point.IsHidden)
            {
                count--;
            }
        }
        values = new double[count];
        xValues = new double[count];
        int index = 0;
        for (int i = 0; i < series.GetPoints().Count; i++)
        {
            DrawingElement point = series.GetPoints().GetAt(i);
            if (point == null || point.IsEmpty || point.IsHidden)
            {
                continue;
            }
            values[index] = point.Value;
            xValues[index] = point.X;
            index++;
        }
    }

    private static void GetXRange(DataPoint series, DataPoint2 trendline, out double start, out double end)
    {
        start = 2147483647d;
        end = -2147483648d;
        PointList points = series.GetPoints();
        bool first = true;
        for (int i = 0; i < points.Count; i++)
        {
            var point = points.GetPoint(i);
            if (point == null)
            {
                continue;
            }
            if (point.IsHidden)
            {
                continue;
            }
            double x = point.X;
            if (first)
            {
                start = x;
                end = x;
                first = false;
            }
            if (x < start)
            {
                start = x;
            }
            if (x > end)
            {
                end = x;
            }
        }
        if (first)
        {
            start = 0d;
            end = 0d;
        }
        start = start - trendline.Backward;
        end = end + trendline.Forward;
    }

    private static bool HasValidCoefficients(double[] coefficients)
    {
        if (coefficients == null)
        {
            return false;
        }
        for (int i = 0; i < coefficients.Length; i++)
        {
            if (double.IsNaN(coefficients[i]))
            {
                return false;
            }
        }
        return true;
    }

    private static double[] FitLinear(double[] values, double[] xValues, bool hasIntercept, double intercept, out double rSquared)
    {
        double[][] columns = new double[values.Length][];
        for (int i = 0; i < values.Length; i++)
        {
            columns[i] = new double[] { xValues[i] };
        }
        object[][] result;
        if (!hasIntercept)
        {
            result = CurveFitter.Regress(values, columns);
        }
        else
        {
            for (int i = 0; i < values.Length; i++)
            {
                values[i] = values[i] - intercept;
            }
            result = CurveFitter.RegressThroughOrigin(values, columns);
        }
        double[] coefficients = new double[result[0].Length];
        for (int i = 0; i < coefficients.Length; i++)
        {
            coefficients[i] = (double)result[0][i];
            if (i == coefficients.Length - 1 && hasIntercept)
            {
                coefficients[i] = intercept;
            }
        }
        rSquared = (double)result[2][0];
        return coefficients;
    }

    private static double[] FitPolynomial(double[] values, double[] xValues, int order, bool hasIntercept, double intercept, out double rSquared)
    {
        double[][] columns = new double[xValues.Length][];
        if (order > xValues.Length - 1)
        {
            order = xValues.Length - 1;
        }
        for (int i = 0; i < xValues.Length; i++)
        {
            columns[i] = new double[order];
            columns[i][0] = xValues[i];
            for (int power = 1; power < order; power++)
            {
                columns[i][power] = xValues[i] * columns[i][power - 1];
            }
        }
        object[][] result;
        if (!hasIntercept)
        {
            result = CurveFitter.Regress(values, columns);
        }
        else
        {
            for (int i = 0; i < values.Length; i++)
            {
                values[i] = values[i] - intercept;
            }
            result = CurveFitter.RegressThroughOrigin(values, columns);
        }
        double[] coefficients = new double[result[0].Length];
        for (int i = 0; i < coefficients.Length; i++)
        {
            coefficients[i] = (double)result[0][i];
            if (i == coefficients.Length - 1 && hasIntercept)
            {
                coefficients[i] = intercept;
            }
        }
        rSquared = (double)result[2][0];
        return coefficients;
    }

    private static double[] FitPower(double[] values, double[] xValues, out double rSquared)
    {
        for (int i = 0; i < values.Length; i++)
        {
            values[i] = Math.Log(values[i]);
            xValues[i] = Math.Log(xValues[i]);
        }
        double[] coefficients = FitLinear(values, xValues, false, 0d, out rSquared);
        coefficients[1] = Math.Exp(coefficients[1]);
        return coefficients;
    }

    private static double[] FitLogarithmic(double[] values, double[] xValues, out double rSquared)
    {
        for (int i = 0; i < values.Length; i++)
        {
            xValues[i] = Math.Log(xValues[i]);
        }
        return FitLinear(values, xValues, false, 0d, out rSquared);
    }

    private static double[] FitExponential(double[] values, double[] xValues, bool hasIntercept, double intercept, out double rSquared)
    {
        for (int i = 0; i < values.Length; i++)
        {
            values[i] = Math.Log(values[i]);
        }
        double logIntercept = 0d;
        if (hasIntercept)
        {
            logIntercept = Math.Log(intercept);
        }
        double[] coefficients = FitLinear(values, xValues, hasIntercept, logIntercept, out rSquared);
        if (!hasIntercept)
        {
            coefficients[1] = Math.Exp(coefficients[1]);
        }
        else
        {
            coefficients[1] = intercept;
        }
        return coefficients;
    }

    internal static void DrawTrendlineLabels(Canvas context, DataPoint series)
    {
        int textKey = 1;
        bool below = false;
        if (series.GetKind() == TokenKind.BarClustered
            || series.GetKind() == TokenKind.BarStacked
            || series.GetKind() == TokenKind.BarStacked100)
        {
            below = true;
        }
        for (int index = 0; index < series.GetTrendlines().Count; index++)
        {
            DataPoint2 trendline = series.GetTrendlines().GetAt(index);
            if (!trendline.GetShape().IsVisible())
            {
                continue;
            }
            if (!HasValidCoefficients(trendline.GetCoefficients()))
            {
                continue;
            }
            string text = null;
            if (trendline.GetLabel().Text != null)
            {
                text = trendline.GetLabel().Text;
                if (trendline.GetLabel().HasRichText())
                {
                    ILabelStyle richLabel = trendline.GetLabel();
                    Size richSize = new Size(richLabel.GetTextArea().TextWidth, richLabel.GetTextArea().TextHeight);
                    Rectangle richBounds = new Rectangle((int)trendline.EndPoint.X - richSize.Width - 8, (int)trendline.EndPoint.Y - richSize.Height / 2, richSize.Width, richSize.Height);
                    if (below)
                    {
                        richBounds = new Rectangle((int)trendline.EndPoint.X - richSize.Width / 2, (int)trendline.EndPoint.Y + 10, richSize.Width, richSize.Height);
                    }
                    richLabel.GetTextArea().Bounds = richBounds;
                    richLabel.GetTextArea().Layout();
                    RectangleF richArea = new RectangleF((float)richLabel.GetTextArea().LayoutBounds.X, (float)richLabel.GetTextArea().LayoutBounds.Y, (float)richLabel.GetTextArea().TextWidth, (float)richLabel.GetTextArea().LayoutBounds.Height);
                    DrawRichTextLabel(context, richArea, richLabel);
                }
                else if (text != "")
                {
                    ILabelStyle textLabel = trendline.GetLabel();
                    SizeF available = new SizeF((float)trendline.GetShape().GetChart().Width, (float)trendline.GetShape().GetChart().Height);
                    Size textSize = TextMeasure.MeasureRotatedText(context, text, textLabel.TextRotation, textLabel.GetTextArea().Font, available, textLabel.HorizontalAlignment, textLabel.VerticalAlignment);
                    Rectangle textBounds = new Rectangle((int)trendline.EndPoint.X - textSize.Width - 8, (int)trendline.EndPoint.Y - textSize.Height / 2, textSize.Width, textSize.Height);
                    if (below)
                    {
                        textBounds = new Rectangle((int)trendline.EndPoint.X - textSize.Width / 2, (int)trendline.EndPoint.Y + 10, textSize.Width, textSize.Height);
                    }
                    textLabel.GetTextArea().Bounds = textBounds;
                    textLabel.GetTextArea().Layout();
                    RectangleF textArea = new RectangleF((float)textLabel.GetTextArea().LayoutBounds.X, (float)textLabel.GetTextArea().LayoutBounds.Y, (float)textLabel.GetTextArea().LayoutBounds.Width, (float)textLabel.GetTextArea().LayoutBounds.Height);
                    trendline.GetShape().GetChart().ClampToSheet(ref textArea);
                    RectangleF textFrame = textArea;
                    textFrame.Inflate(0f, 4f);
                    textLabel.GetTextArea().GetBackground().Bounds = textFrame;
                    textLabel.GetTextArea().GetShape().SetGeometry(textFrame);
                    LabelRenderer.Draw(context, textLabel, Rectangle.Round(textArea), text, textLabel.TextRotation, textLabel.GetTextArea().Font, textLabel.GetTextArea().Color, textLabel.HorizontalAlignment, textLabel.VerticalAlignment);
                }
                continue;
            }
            ArrayList equationParts = new ArrayList();
            ArrayList rSquaredParts = new ArrayList();
            string part;
            if (trendline.DisplayEquation)
            {
                double[] coefficients = trendline.GetCoefficients();
                string[] formatted = FormatCoefficients(series.GetChart(), trendline.GetCoefficients(), trendline);
                switch (trendline.TrendType)
                {
                    case LabelStyle.Exponential:
                        part = CellsColor.GetText("", textKey);
                        if (coefficients[1] < 0d)
                        {
                            part += CellsColor.GetText("", textKey);
                        }
                        if (Math.Abs(coefficients[1]) != 1d)
                        {
                            part = string.Concat(part, formatted[1], CellsColor.GetText("", textKey));
                        }
                        else
                        {
                            part += CellsColor.GetText("", textKey);
                        }
                        equationParts.Add(part);
                        part = "";
                        if (coefficients[0] < 0d)
                        {
                            part += CellsColor.GetText("", textKey);
                        }
                        if (Math.Abs(coefficients[0]) != 1d)
                        {
                            part = string.Concat(part, formatted[0], CellsColor.GetText("", textKey));
                        }
                        else
                        {
                            part += CellsColor.GetText("", textKey);
                        }
                        equationParts.Add(part);
                        break;
                    case LabelStyle.Linear:
                        part = CellsColor.GetText("", textKey);
                        if (coefficients[0] < 0d)
                        {
                            part += CellsColor.GetText("", textKey);
                        }
                        if (Math.Abs(coefficients[0]) != 1d)
                        {
                            part = string.Concat(part, formatted[0], CellsColor.GetText("", textKey));
                        }
                        else
                        {
                            part += CellsColor.GetText("", textKey);
                        }
                        if (coefficients[1] != 0d)
                        {
                            if (coefficients[1] > 0d)
                            {
                                part += CellsColor.GetText("", textKey);
                            }
                            else if (coefficients[1] < 0d)
                            {
                                part += CellsColor.GetText("", textKey);
                            }
                            part += formatted[1];
                        }
                        equationParts.Add(part);
                        break;
                    case LabelStyle.Logarithmic:
                        part = CellsColor.GetText("", textKey);
                        if (coefficients[0] < 0d)
                        {
                            part += CellsColor.GetText("", textKey);
                        }
                        if (Math.Abs(coefficients[0]) != 1d)
                        {
                            part = string.Concat(part, formatted[0], CellsColor.GetText("", textKey));
                        }
                        else
                        {
                            part += CellsColor.GetText("", textKey);
                        }
                        if (coefficients[1] != 0d)
                        {
                            if (coefficients[1] > 0d)
                            {
                                part += CellsColor.GetText("", textKey);
                            }
                            else if (coefficients[1] < 0d)
                            {
                                part += CellsColor.GetText("", textKey);
                            }
                            part += formatted[1];
                            equationParts.Add(part);
                        }
                        break;
                    case LabelStyle.Polynomial:
                        part = CellsColor.GetText("", textKey);
                        if (coefficients[0] != 0d)
                        {
                            if (coefficients[0] < 0d)
                            {
                                part += CellsColor.GetText("", textKey);
                            }
                            if (Math.Abs(coefficients[0]) != 1d)
                            {
                                part = string.Concat(part, formatted[0], CellsColor.GetText("", textKey));
                            }
                            else
                            {
                                part += CellsColor.GetText("", textKey);
                            }
                            equationParts.Add(part);
                            equationParts.Add(CellsColor.GetText("", textKey));
                        }
                        part = "";
                        if (coefficients[1] != 0d)
                        {
                            if (coefficients[1] < 0d)
                            {
                                part += CellsColor.GetText("", textKey);
                            }
                            else
                            {
                                part += CellsColor.GetText("", textKey);
                            }
                            if (Math.Abs(coefficients[1]) != 1d)
                            {
                                part = string.Concat(part, formatted[1], CellsColor.GetText("", textKey));
                            }
                            else
                            {
                                part += CellsColor.GetText("", textKey);
                            }
                        }
                        if (coefficients[2] != 0d)
                        {
                            if (coefficients[2] > 0d)
                            {
                                part += CellsColor.GetText("", textKey);
                            }
                            else if (coefficients[2] < 0d)
                            {
                                part += CellsColor.GetText("", textKey);
                            }
                            part += formatted[2];
                        }
                        equationParts.Add(part);
                        break;
                    case LabelStyle.Power:
                        part = CellsColor.GetText("", textKey);
                        if (coefficients[1] < 0d)
                        {
                            part += CellsColor.GetText("", textKey);
                        }
                        if (Math.Abs(coefficients[1]) != 1d)
                        {
                            part = string.Concat(part, formatted[1], CellsColor.GetText("", textKey));
                        }
                        else
                        {
                            part += CellsColor.GetText("", textKey);
                        }
                        equationParts.Add(part);
                        part = "";
                        if (coefficients[0] < 0d)
                        {
                            part += CellsColor.GetText("", textKey);
                        }
                        part += formatted[0];
                        equationParts.Add(part);
                        break;
                }
            }
            if (trendline.DisplayRSquared)
            {
                part = "";
                part += CellsColor.GetText("", textKey);
                rSquaredParts.Add(part);
                rSquaredParts.Add(CellsColor.GetText("", textKey));
                bool isGeneral = true;
                string format = CellsColor.GetText("", textKey);
                if (trendline.GetLabel().NumberFormat != "")
                {
                    format = trendline.GetLabel().NumberFormat;
                    isGeneral = false;
                    if (format.ToLower().Equals(CellsColor.GetText("", textKey)))
                    {
                        format = CellsColor.GetText("", textKey);
                        isGeneral = true;
                    }
                }
                part = CellsColor.GetText("", textKey);
                string valueText = TextFormatter2.Format(series.GetChart().PrintSetup, (object)trendline.GetRSquared(), format);
                if (isGeneral)
                {
                    if (double.Parse(valueText) != 0d)
                    {
                        valueText = TrimTrailingZeros(valueText);
                    }
                    else
                    {
                        double rSquared = trendline.GetRSquared();
                        valueText = rSquared.ToString(CellsColor.GetText("", textKey));
                        string[] pieces = valueText.Split(new char[] { 'E' });
                        if (pieces.Length > 1)
                        {
                            valueText = string.Concat(TrimTrailingZeros(pieces[0]), CellsColor.GetText("", textKey));
                            for (int i = 1; i < pieces.Length; i++)
                            {
                                valueText += pieces[i];
                            }
                        }
                    }
                }
                part += valueText;
                rSquaredParts.Add(part);
            }
            string equation = "";
            for (int i = 0; i < equationParts.Count; i++)
            {
                equation += (string)equationParts[i];
            }
            string rSquaredText = "";
            for (int i = 0; i < rSquaredParts.Count; i++)
            {
                rSquaredText += (string)rSquaredParts[i];
            }
            if (equation == "" && rSquaredText == "")
            {
                continue;
            }
            ILabelStyle label = trendline.GetLabel();
            Font smallFont = new Font(label.GetTextArea().Font.FontFamily, label.GetTextArea().Font.Size * 0.7f);
            SizeF equationSize = new SizeF(0f, 0f);
            if (equationParts.Count > 0)
            {
                if (equationParts.Count == 1)
                {
                    equationSize = TextMeasure.MeasureUnwrappedText(context, equation, label.GetTextArea().Font);
                }
                else
                {
                    string firstPart = (string)equationParts[0];
                    SizeF firstSize = TextMeasure.MeasureUnwrappedText(context, firstPart, label.GetTextArea().Font);
                    equationSize.Width += firstSize.Width;
                    equationSize.Height += firstSize.Height;
                    string secondPart = (string)equationParts[1];
                    SizeF secondSize = TextMeasure.MeasureUnwrappedText(context, secondPart, smallFont);
                    equationSize.Width += secondSize.Width;
                    if (equationParts.Count > 2)
                    {
                        string thirdPart = (string)equationParts[2];
                        SizeF thirdSize = TextMeasure.MeasureUnwrappedText(context, thirdPart, label.GetTextArea().Font);
                        equationSize.Width += thirdSize.Width;
                    }
                }
            }
            SizeF rSquaredSize = new SizeF(0f, 0f);
            if (rSquaredParts.Count > 0)
            {
                string firstPart = (string)rSquaredParts[0];
                SizeF firstSize = TextMeasure.MeasureUnwrappedText(context, firstPart, label.GetTextArea().Font);
                rSquaredSize.Width += firstSize.Width;
                rSquaredSize.Height += firstSize.Height;
                string secondPart = (string)rSquaredParts[1];
                SizeF secondSize = TextMeasure.MeasureUnwrappedText(context, secondPart, smallFont);
                rSquaredSize.Width += secondSize.Width;
                string thirdPart = (string)rSquaredParts[2];
                SizeF thirdSize = TextMeasure.MeasureUnwrappedText(context, thirdPart, label.GetTextArea().Font);
                rSquaredSize.Width += thirdSize.Width;
            }
            float equationShift = equationSize.Height / 4f;
            if (equationParts.Count > 1)
            {
                equationSize.Height += equationShift;
            }
            float rSquaredShift = rSquaredSize.Height / 4f;
            if (equationParts.Count > 1)
            {
                rSquaredSize.Height += rSquaredShift;
            }
            float width = equationSize.Width > rSquaredSize.Width ? equationSize.Width : rSquaredSize.Width;
            float height = equationSize.Height + rSquaredSize.Height;
            RectangleF bounds = new RectangleF(trendline.EndPoint.X - width - 8f, trendline.EndPoint.Y - height / 2f, width, height);
            if (below)
            {
                bounds = new RectangleF(trendline.EndPoint.X - width / 2f, trendline.EndPoint.Y + 10f, width, height);
            }
            label.GetTextArea().Bounds = Rectangle.Round(bounds);
            label.GetTextArea().Layout();
            RectangleF area = new RectangleF((float)label.GetTextArea().LayoutBounds.X, (float)label.GetTextArea().LayoutBounds.Y, (float)label.GetTextArea().LayoutBounds.Width, (float)label.GetTextArea().LayoutBounds.Height);
            trendline.GetShape().GetChart().ClampToSheet(ref area);
            RectangleF frame = area;
            frame.Inflate(2f, 4f);
            label.GetTextArea().GetBackground().Bounds = frame;
            label.GetTextArea().GetShape().SetGeometry(frame);
            PointF location = area.Location;
            float equationIndent = 0f;
            float rSquaredIndent = 0f;
            if (!(equationSize.Width > rSquaredSize.Width))
            {
                equationIndent = (rSquaredSize.Width - equationSize.Width) / 2f;
            }
            else
            {
                rSquaredIndent = (equationSize.Width - rSquaredSize.Width) / 2f;
            }
            if (equationParts.Count > 0)
            {
                if (equationParts.Count == 1)
                {
                    context.DrawString(equation, label.GetTextArea().Font, new SolidBrush(label.GetTextArea().Color), location);
                }
                else
                {
                    location.X += equationIndent;
                    location.Y += equationShift;
                    string firstPart = (string)equationParts[0];
                    context.DrawString(firstPart, label.GetTextArea().Font, new SolidBrush(label.GetTextArea().Color), location);
                    SizeF firstSize = TextMeasure.MeasureUnwrappedText(context, firstPart, label.GetTextArea().Font);
                    location.X += firstSize.Width;
                    location.Y -= equationShift;
                    string secondPart = (string)equationParts[1];
                    context.DrawString(secondPart, smallFont, new SolidBrush(label.GetTextArea().Color), location);
                    if (equationParts.Count > 2)
                    {
                        SizeF secondSize = TextMeasure.MeasureUnwrappedText(context, secondPart, smallFont);
                        location.X += secondSize.Width;
                        location.Y += equationShift;
                        string thirdPart = (string)equationParts[2];
                        context.DrawString(thirdPart, label.GetTextArea().Font, new SolidBrush(label.GetTextArea().Color), location);
                    }
                }
            }
            if (rSquaredParts.Count > 0)
            {
                location.X = area.X;
                location.Y = area.Y + equationSize.Height;
                location.X += rSquaredIndent;
                location.Y += rSquaredShift;
                string firstPart = (string)rSquaredParts[0];
                context.DrawString(firstPart, label.GetTextArea().Font, new SolidBrush(label.GetTextArea().Color), location);
                SizeF firstSize = TextMeasure.MeasureUnwrappedText(context, firstPart, label.GetTextArea().Font);
                location.X += firstSize.Width;
                location.Y -= rSquaredShift;
                string secondPart = (string)rSquaredParts[1];
                context.DrawString(secondPart, smallFont, new SolidBrush(label.GetTextArea().Color), location);
                if (rSquaredParts.Count > 2)
                {
                    SizeF secondSize = TextMeasure.MeasureUnwrappedText(context, secondPart, smallFont);
                    location.X += secondSize.Width;
                    location.Y += rSquaredShift;
                    string thirdPart = (string)rSquaredParts[2];
                    context.DrawString(thirdPart, label.GetTextArea().Font, new SolidBrush(label.GetTextArea().Color), location);
                }
            }
        }
    }

    private static void DrawRichTextLabel(Canvas context, RectangleF bounds, ILabelStyle label)
    {
        TextFormat format = new TextFormat();
        format.Alignment = TextMeasure.ToStringAlignment(label.HorizontalAlignment);
        format.LineAlignment = TextMeasure.ToStringAlignment(label.VerticalAlignment);
        RichTextLayout layout = new RichTextLayout(bounds, format, label.RichText, label.GetTextArea().Font);
        layout.Draw(context);
    }

    private static string TrimTrailingZeros(string text)
    {
        if (text == null)
        {
            return "";
        }
        if (text == "")
        {
            return "";
        }
        char separator = Convert.ToChar(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
        int index = text.Length - 1;
        char current = text[index];
        while (current == '0' || current == separator)
        {
            index--;
            if (index < 0)
            {
                break;
            }
            current = text[index];
        }
        return text.Substring(0, index + 1);
    }
}
