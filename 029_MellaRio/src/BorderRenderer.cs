/*
 * Plots one radar-chart series. ComputePoints puts each sample on its own spoke around the centre
 * of rect, draws its marker, then fills a polygon or draws connecting lines, and returns label
 * records. DrawSegments later reads those records and places the labels, so both methods must
 * agree on the five-slot object array layout.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal struct BorderRenderer
{
    internal static ArrayList ComputePoints(Canvas canvas, ChartSeries2 serie, Rectangle rect, int count)
    {
        PagePreview workbook = serie.Workbook();
        LogarithmicAxis labelAxis;
        LogarithmicAxis axis;
        // The series' Visibility decides which pair of axes is used: one supplies the value range,
        // the other is passed on for label placement.
        if (serie.Visibility() == AxisKind.Horizontal)
        {
            labelAxis = workbook.HorizontalBar();
            axis = workbook.RulerTopHost();
        }
        else
        {
            labelAxis = workbook.VerticalBar();
            axis = workbook.RulerLeftHost();
        }

        ArrayList alLabel = new ArrayList();
        double x = rect.X + rect.Width / 2d;
        double y = rect.Y + rect.Height / 2d;
        // rect.Width / 2 is integer division before it becomes a double, so a width of 101 gives r
        // = 50.
        double r = rect.Width / 2;
        // Each sample gets an equal slice of the circle; with count 4 the spokes are π/2 apart.
        double angle = Math.PI * 2 / count;
        int serieIndex = serie.SeriesIndex();
        ArrayList alPoints = new ArrayList();
        ArrayList alPolygon = new ArrayList();
        SampleCollection2 samples = serie.Points();
        // The first spoke points straight up, and subtracting angle on each pass moves the spokes
        // clockwise. The y terms are subtracted because screen y grows downward.
        double angleStart = Math.PI / 2;

        for (int i = 0; i < count; i++)
        {
            LayoutNode value = samples.GetSample(i);
            if (value == null)
            {
                // A missing sample leaves a null gap in the line points, but it is pulled to the
                // centre in the filled polygon.
                alPoints.Add(null);
                alPolygon.Add(new PointF((float)x, (float)y));
            }
            else
            {
                double diff = Math.Abs(value.GetWidthValue() - axis.BottomMargin());
                // Scales the value's distance from BottomMargin into the range up to LeftMargin.
                // For example, with margins 0 and 100, value 50 and r 80, the radius is 40.
                double radius = r * diff / (axis.LeftMargin() - axis.BottomMargin());
                double pr_x = x + radius * Math.Cos(angleStart);
                double pr_y = y - radius * Math.Sin(angleStart);
                PointF point = new PointF((float)pr_x, (float)pr_y);
                alPoints.Add(point);
                alPolygon.Add(point);
                serie.ShapeProperties().DrawShape((float)pr_x, (float)pr_y, serie.ShapeProperties().Scale());

                // Labels sit on the same spoke at 1.2 times the point's radius, just outside the
                // marker.
                double label_x = x + radius * 1.2 * Math.Cos(angleStart);
                double label_y = y - radius * 1.2 * Math.Sin(angleStart);
                object[] label = new object[5];
                label[0] = serieIndex;
                label[1] = i;
                label[2] = new PointF((float)label_x, (float)label_y);
                label[3] = labelAxis;
                label[4] = r;
                alLabel.Add(label);
            }

            // After the last sample, the first point is added again so the line path closes.
            // alPoints ends with count + 1 entries, while alPolygon keeps count, because
            // AddPolygon closes the shape itself.
            if (i == count - 1)
            {
                LayoutNode first = samples.GetSample(0);
                if (first == null)
                {
                    alPoints.Add(null);
                }
                else
                {
                    double diff = Math.Abs(first.GetWidthValue() - axis.BottomMargin());
                    double radius = r * diff / (axis.LeftMargin() - axis.BottomMargin());
                    double pr_x = x + radius * Math.Cos(Math.PI / 2);
                    double pr_y = y - radius * Math.Sin(Math.PI / 2);
                    alPoints.Add(new PointF((float)pr_x, (float)pr_y));
                }
            }

            angleStart -= angle;
        }

        if (serie.LastToken() == PatternKind2.RadarFilled)
        {
            FillArea(canvas, alPolygon, serie);
        }
        else if (alPoints.Count > 1)
        {
            BarChartLayout.DrawSeriesLines(canvas, serie, alPoints, rect);
        }
        return alLabel;
    }

    internal static void DrawSegments(Canvas canvas, PagePreview workbook, ArrayList labels)
    {
        for (int i = 0; i < labels.Count; i++)
        {
            object[] label = (object[])labels[i];
            int serieIndex = (int)label[0];
            int pointIndex = (int)label[1];
            PointF location = (PointF)label[2];
            LogarithmicAxis axis = (LogarithmicAxis)label[3];
            // label[4] holds r as a boxed double, so it is converted back here rather than unboxed
            // as an int.
            int radius = Convert.ToInt32(label[4]);
            BarChartLayout.PlaceLabel(canvas, axis, serieIndex, pointIndex, location, radius);
        }
    }

    private static void FillArea(Canvas canvas, IList points, ChartSeries2 serie)
    {
        PointF[] polygon = new PointF[points.Count];
        for (int i = 0; i < points.Count; i++)
        {
            // This cast works because alPolygon never holds null: missing samples were stored as
            // the centre point.
            PointF point = (PointF)points[i];
            polygon[i] = point;
        }

        GraphicsPath path = new GraphicsPath();
        path.AddPolygon(polygon);
        serie.ErrorBars().FillArea(path);
        serie.MarkerFormat().DrawPath(path);
    }
}
