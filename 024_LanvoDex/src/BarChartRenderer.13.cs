/*
 * Draws bar charts in one of two layouts chosen by the model's grouping: stacked or clustered.
 * Both layouts first store a per-bar thickness in nou and map each data point to a canvas end
 * point. They then hand each start and end pair to DrawBar, which sizes the rectangle with
 * GetBarBounds, styles and fills a shape and registers a BarShape. Stacked bars keep a running
 * baseline per point index, so each series starts where the previous series ended. Clustered bars
 * all start at the canvas origin and sit side by side within a group.
 */
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

#pragma warning disable 1591

/// <summary>
/// Renderer for bar charts.
/// </summary>
internal partial class BarChartRenderer : ChartRendererBase
{
	/// <summary>
	/// Constructs a new instance.
	/// </summary>
	/// 
	/// <param name="host">
	/// the chart host.
	/// </param>
	public BarChartRenderer(ChartHost host)
		: base(host)
	{
		// The cast throws InvalidCastException if the host is not a ChartModel2.
		nos = (ChartModel2)host;
	}
	
	private BarDirection Direction
	{
	get
	{
		return nos.fsj();
	}
	}
	
	internal override void RenderGrouping(GraphicsContext graphics, PaintContext2 paint)
	{
		// PercentStacked and Stacked share the stacked path; Clustered, Standard and any other
		// value use the clustered path.
		switch (nos.fsm())
		{
            case Grouping.PercentStacked:
            case Grouping.Stacked:
				RenderStacked((ChartCanvas)graphics, paint);
				break;
            case Grouping.Clustered:
            case Grouping.Standard:
            default:
				RenderClustered((ChartCanvas)graphics, paint);
				break;
		}
		// Runs after the bars of either layout have been drawn.
		hpu().jya(graphics, paint);
	}
	
	private void RenderClustered(ChartCanvas canvas, PaintContext2 paint)
	{
		// nou must be set before any DrawBar call, because GetBarBounds reads it.
		nou = canvas.adky(nos.frz().Count, nos.fsk());
		PointF origin = canvas.__n2c624232cdd221771294dfbb();

		for (int i = 0; i < nos.frz().Count; ++i)
		{
			ChartSeries series = (ChartSeries)nos.frz()[i];

			for (int j = 0; j < series.adnt(); ++j)
			{
				DataPoint categoryPoint = series.adnq().afsv(j);
				DataPoint valuePoint = series.adnr().afsv(j);
				// A missing category or value point gives a zero-length bar at the origin.
				PointF end = (categoryPoint != null && valuePoint != null)
					? canvas.__n7902699be42c8a8e46fbbb45(categoryPoint.__n5feceb66ffc86f38d952786c(), valuePoint.__n5feceb66ffc86f38d952786c())
					: origin;
				DrawBar(nos.frz().Count, i, j, origin, end, series, paint);
			}
		}
	}

    private void RenderStacked(ChartCanvas canvas, PaintContext2 paint)
    {
        // A count of 1 is passed because stacked series share one slot per category.
        nou = canvas.adky(1, nos.fsk());
        PointF[] basePoints = CreateBaselinePoints(nos, canvas);
        foreach (ChartSeries series in nos.frz())
        {
            for (int i = 0; i < series.adnt(); ++i)
            {
                DataPoint categoryPoint = series.adnq().afsv(i);
                DataPoint valuePoint = series.adnr().afsv(i);
                // A missing point ends the bar at its own base, so it has zero length and leaves
                // the baseline unchanged.
                PointF end = categoryPoint != null && valuePoint != null ? canvas.__n7902699be42c8a8e46fbbb45(categoryPoint.__n5feceb66ffc86f38d952786c(), valuePoint.__n5feceb66ffc86f38d952786c()) : basePoints[i];
                DrawBar(1, 0, i, basePoints[i], end, series, paint);
                // The top of this bar becomes the start of the next series' bar at the same index.
                basePoints[i] = end;
            }
        }
    }

    private static PointF[] CreateBaselinePoints(ChartModel2 model, ChartCanvas canvas)
    {
        PointF[] pointFs = new PointF[model.fsf()];
        // Every baseline is the canvas position of value 0, with x taken from nqy().
        PointF baseline = canvas.__n7902699be42c8a8e46fbbb45(model.__n4b227777d4dd1fc61c6f884f().nqy(), 0f);
        for (int i = 0; i < pointFs.Length; i++)
        {
            pointFs[i] = baseline;
        }
        return pointFs;
    }

    private void DrawBar(int seriesCount, int seriesIndex, int pointIndex, PointF start, PointF end, ChartSeries series, PaintContext2 paint)
    {
        RectangleF bounds = GetBarBounds(seriesCount, seriesIndex, start, end);
        PieSlice shape = PieSlice.fmv(bounds);
        ShapeStyler.yaw(shape, series.adoa().lzi(pointIndex).qng(), (FillSource)paint.wrx().kas(), series.adnk());
        paint.wrw().fmk(shape);
        BarShape bar = BarShape.admq(pointIndex, series, nos, paint, bounds, start, end);
        this.__n5feceb66ffc86f38d952786c(bar);
    }

    private RectangleF GetBarBounds(int seriesCount, int seriesIndex, PointF start, PointF end)
    {
        // Example with nou 10 and 3 series: groupWidth 30. Offsets are 0, 10 and 20, or 20, 10 and
        // 0 when nre() is true. Stacked bars pass 1 and 0, so their offset is always 0.
        float groupWidth = nou * seriesCount;
        float offset = nos.__n4b227777d4dd1fc61c6f884f().nre()
            ? groupWidth - nou * (seriesIndex + 1)
            : nou * seriesIndex;

        // Columns are centred on end.X and grow upward from start.Y, so a value above the start
        // gives a positive height. Bars grow rightward from start.X, and their group is centred on
        // end.Y.
        float x = Direction == BarDirection.Column ? end.X - groupWidth / 2f : start.X;
        float y = Direction == BarDirection.Bar ? end.Y + groupWidth / 2f - nou : start.Y;

        float left = Direction == BarDirection.Column ? x + offset : x;
        float top = Direction == BarDirection.Bar ? y - offset : end.Y;
        float width = Direction == BarDirection.Column ? nou : end.X - start.X;
        float height = Direction == BarDirection.Bar ? nou : start.Y - end.Y;

        return new RectangleF(left, top, width, height);
    }
}
#pragma warning restore 1591
