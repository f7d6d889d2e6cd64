/*
 * Renders bubble chart series and their legend entries. DrawSeries walks every point of every
 * series. It turns each point's x and y values into a plot position and its size value into a
 * diameter scaled against the largest size value in the chart. It then builds an ellipse element,
 * adds it to the canvas and records the point, and finally draws data labels. The largest size is
 * found on first use and cached in a field.
 */
using Spire.License;
using System;
using System.Drawing;

internal class BubbleChartWriter : ChartWriterBase
{
    private ChartModel2 model;

    private float maxBubbleSize = float.NaN;

    public BubbleChartWriter(ChartContext3 context) : base(context)
    {
        model = (ChartModel2)context;
    }

    /// <summary>
    /// Assumes the graphics context is a CartesianAxisRenderer, since it is cast to one when each
    /// bubble is sized.
    /// </summary>
    protected override void DrawSeries(IGraphicsContext graphics, AxisOptions options)
    {
        GetAxes().Draw(graphics, options);
        foreach (ISeries series in model.GetSeries())
        {
            for (int i = 0; i < series.GetPointCount(); i++)
            {
                ChartSeries xValue = series.GetXValues().GetItem(i);
                ChartSeries yValue = series.GetYValues().GetItem(i);
                ChartSeries sizeValue = series.GetSizeValues().GetItem(i);
                // A point missing its x, y or size value is skipped, so it gets no shape and no
                // data point record.
                if (xValue == null || yValue == null || sizeValue == null)
                {
                    continue;
                }
                BarShape shape = new BarShape(graphics.ToAxisPoint(xValue.GetValue(), yValue.GetValue()), CalculateBarWidth((CartesianAxisRenderer)graphics, sizeValue));
                // Square bounds centred on the point, with a side equal to the computed diameter,
                // so the ellipse is drawn as a circle.
                RectangleF bounds = new RectangleF(shape.GetCenter().X - shape.GetSize() / 2f, shape.GetCenter().Y - shape.GetSize() / 2f, shape.GetSize(), shape.GetSize());
                AxisPolygon element = CreateBarElement(series.GetIndex(), model.IsBubble3D(), series.GetDataPoints().Get(i), bounds, options);
                options.GetCanvas().Add((ShapeElement)element);
                RegisterDataPoint(DataPointRecord.Create(GetChartIndex(), i, series, shape));
            }
        }
        ChartRenderer.DrawDataLabels((ChartContext3)model, graphics, options);
    }

    /// <summary>
    /// Only the first series decides the layout. If its points vary colours, each point gets its
    /// own legend entry; otherwise each series gets one entry.
    /// </summary>
    protected override void DrawLabels(LegendBuilder legend, AxisOptions options)
    {
        ISeries series = (ISeries)model.GetSeries()[0];
        if (!series.GetDataPoints().IsVaryColors())
        {
            DrawAnnotations(legend, options);
            return;
        }
        string[] labels = ChartWriterBase.GetPointLabels((ChartContext3)model, series);
        for (int i = 0; i < labels.Length; i++)
        {
            GraphicsState marker = AnnotationBuilder.CreateMarker(series.GetIndex(), model.IsBubble3D(), series.GetDataPoints().Get(i), legend.GetOptions().GetTextFormat(), options);
            legend.AddEntry((ShapeElement)marker, labels[i]);
        }
    }

    protected override void DrawAnnotations(LegendBuilder legend, AxisOptions options)
    {
        foreach (ISeries series in model.GetSeries())
        {
            GraphicsState marker = AnnotationBuilder.CreateMarker(series.GetIndex(), model.IsBubble3D(), series.GetFormat(), legend.GetOptions().GetTextFormat(), options);
            legend.AddEntry((ShapeElement)marker, series.GetName());
        }
    }

    internal static AxisPolygon CreateBarElement(int seriesIndex, bool isBubble3D, LayoutSlot format, RectangleF bounds, AxisOptions options)
    {
        AxisPolygon polygon = new AxisPolygon();
        EllipseGeometry ellipse = new EllipseGeometry(bounds);
        PsFigure figure = new PsFigure();
        figure.Add(ellipse);
        polygon.Add((ShapeElement)figure);
        AxisUtilities.ApplyFormat(polygon, format, (ChartOptions)options.GetTheme().GetColorScheme(), seriesIndex);
        // Sphere shading applies when either the whole chart or this single point format is marked
        // 3D.
        if (isBubble3D || format.IsBubble3D())
        {
            polygon.SetFill(AreaBuilder.CreateSphereFill(polygon.GetFill(), bounds));
        }
        return polygon;
    }

    internal float CalculateBarWidth(CartesianAxisRenderer axis, ChartSeries sizeValue)
    {
        // Example: a 400 by 240 plot gives a maximum radius of 30. With a largest size of 10 and a
        // point size of 5, area mode gives sqrt(5*900/10) ≈ 21.2 and width mode gives 15. At a
        // scale of 100, the diameters returned are about 42.4 and 30.
        float maxSize = Math.Min(axis.GetPlotWidth(), axis.GetPlotHeight()) / 8f;
        float width;
        // When no size value is positive, every bubble gets zero width.
        if (MaxBubbleSize <= 0f)
        {
            width = 0f;
        }
        else if (model.GetSizeRepresents() == BubbleSizeRepresents.Area)
        {
            width = (float)Math.Sqrt((double)(sizeValue.GetValue() * (maxSize * maxSize) / MaxBubbleSize));
        }
        else
        {
            width = sizeValue.GetValue() * maxSize / MaxBubbleSize;
        }
        return 2f * width * model.GetBubbleScale() / 100f;
    }

    private void ComputeMaxBubbleSize()
    {
        // Starting from zero means negative sizes never raise the maximum.
        this.maxBubbleSize = 0f;
        foreach (ISeries series in model.GetSeries())
        {
            for (int i = 0; i < series.GetPointCount(); i++)
            {
                ChartSeries sizeValue = series.GetSizeValues().GetItem(i);
                if (sizeValue != null)
                {
                    this.maxBubbleSize = Math.Max(this.maxBubbleSize, sizeValue.GetValue());
                }
            }
        }
    }

    private float MaxBubbleSize
    {
        get
        {
            // NaN marks the value as not yet computed, and the cached result is never reset.
            if (float.IsNaN(this.maxBubbleSize))
            {
                ComputeMaxBubbleSize();
            }
            return this.maxBubbleSize;
        }
    }
}
