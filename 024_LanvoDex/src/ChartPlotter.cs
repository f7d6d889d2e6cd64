/*
 * Lays out and draws a chart's plot area. The constructor fixes the inner rectangle from the outer
 * bounds. Render must measure the axes first: MeasureAxes builds or reuses one axis object per
 * group key and widens four shared margins to the largest any axis needs. RenderPlotArea then uses
 * those margins for its frame, and RenderGroups draws each group with the same cached axes. Work
 * happens between element.agso and element.agsy, and the root node is shifted to the plot area's X
 * and Y.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;
/*
 * The class used to render the plot area frame.
 * */
internal class ChartPlotter
{
	// Fields
	private readonly ChartLayout layout;
	private readonly ChartContext context;
	private readonly ChartElement element;
	private readonly RectangleF plotArea;
	private readonly RectangleF bounds;
	/// <summary>
	/// All four margins start at zero and only grow through UpdateMargins; nothing resets them, so
	/// they reflect every axis this instance has measured.
	/// </summary>
	private float marginLeft;
	private float marginRight;
	private float marginTop;
	private float marginBottom;
	/// <summary>
	/// Maps the long from GetAxisKey to a ChartAxis, so groups sharing a key share one axis object
	/// across measuring and drawing.
	/// </summary>
	private Hashtable axisCache = new Hashtable();
	
	internal ChartPlotter(ChartContext context, ChartElement element, RectangleF bounds)
	{
		this.context = context;
		layout = context.agtv();
		this.bounds = bounds;
		plotArea = ChartMath.aifh(bounds, layout.apug(), element);
		this.element = element;
	}
	
	// Methods
	internal void Render()
	{
		TreeNode node = new TreeNode();
		element.agso(node);
		MeasureAxes();
		RenderPlotArea();
		RenderGroups();
		node.Parent(new Matrix2());
		node.Parent().aknx(plotArea.X, plotArea.Y);
		element.agsy();
	}
	
	private void RenderPlotArea()
	{
		// The fill source depends on the same agtw() check that GetPlotBounds uses to choose
		// between the full area and the inset one.
		ChartStyleFactory fill = context.agtw() != null ? element.agsq().oez() : element.agsq().oey();
		RectangleF plotBounds = GetPlotBounds();
		Annotation annotation = Annotation.igt(plotBounds);
		ChartMath.aifh(annotation, layout.apuh(), (Brush2)null, fill, 1);
		// The frame is added to element.agsp() only when igs() is non-null and its check returns
		// false.
		if (annotation.igs() == null || annotation.igs().__n7a61b53701befdae0eeeffae())
		{
			return;
		}
		element.agsp().igi((ChartComponent)annotation);
	}
	
	private void MeasureAxes()
	{
		layout.apub(plotArea, element);
		foreach (ChartGroup group in layout.apuc())
		{
			ChartAxis axis = GetAxis(group);
			UpdateMargins(axis);
		}
		// This second pass runs only after all margins are final, so every axis receives the same
		// largest values rather than the ones current when it was built.
		foreach (DictionaryEntry entry in axisCache)
		{
			ChartAxis axis = (ChartAxis)entry.Value;
			axis.__ne7f6c011776e8db7cd330b54(marginLeft, marginRight, marginTop, marginBottom);
		}
	}
	
	private void UpdateMargins(ChartAxis axis)
	{
		// The maximum is taken per side independently, for example left 40 from one axis and right
		// 10 from another.
		marginLeft = Math.Max(marginLeft, axis.__n4fc82b26aecb47d2868c4efb());
		marginRight = Math.Max(marginRight, axis.__n6b51d431df5d7f141cbececc());
		marginTop = Math.Max(marginTop, axis.__n3fdba35f04dc8c462986c992());
		marginBottom = Math.Max(marginBottom, axis.__n8527a891e224136950ff32ca());
	}

	private ChartAxis GetAxis(ChartGroup group)
	{
		object key = GetAxisKey(group);
		// A Hashtable indexer returns null for a missing key, which sends control on to build a
		// new axis.
		ChartAxis axis = (ChartAxis)axisCache[key];
		if (axis != null)
		{
			return axis;
		}
		DmlChartType chartType = group.__n5feceb66ffc86f38d952786c();
		switch (chartType)
		{
		// Each branch casts the group to the type its axis needs; a group of another type throws
		// InvalidCastException here.
		case DmlChartType.RadarChart:
			axis = new PolarChartPlane((ChartSeriesEntry)group, element, plotArea, IsInnerLayout());
			break;
		case DmlChartType.PieChart:
		case DmlChartType.Pie3DChart:
		case DmlChartType.DoughnutChart:
		case DmlChartType.OfPieChart:
			axis = new AreaRenderer(context, element, plotArea, bounds.Size, IsInnerLayout());
			break;
		case DmlChartType.SurfaceChart:
		case DmlChartType.Surface3DChart:
			axis = new ScatterRenderer(context, (DataSeries)group, element, plotArea, IsInnerLayout());
			break;
		// Chart types not listed fall here, split by whether the group has a depth axis.
		default:
			if (group.HasDepthAxis())
			{
				axis = new AxisRenderer(context, (DataSeries)group, element, plotArea, IsInnerLayout());
			}
			else
			{
				axis = new CartesianAxisRenderer(context, (ChartSeriesEntry)group, element, plotArea, IsInnerLayout());
			}
			break;
		}
		axisCache[key] = axis;
		return axis;
	}
	
	private static long GetAxisKey(ChartGroup group)
	{
		// Every group without axes shares key 0 and so one axis object.
		if (!group.HasAxes())
		{
			return 0L;
		}
		ChartSeriesEntry entry = (ChartSeriesEntry)group;
		long num = entry.__nd4735e3a265e16eee03f5971().ufh();
		long num2 = entry.__n4e07408562bedb8b60ce05c1().ufh();
		// The first id fills the high 32 bits and the second is added below; ids 3 and 5 give 3 ×
		// 2^32 + 5 = 12884901893.
		return (num << 32) + num2;
	}
	
	private void RenderGroups()
	{
		foreach (ChartGroup group in layout.apuc())
		{
			RenderGroup(group);
		}
	}
	
	private void RenderGroup(ChartGroup group)
	{
		ChartAxis axis = GetAxis(group);
		axis.__n7902699be42c8a8e46fbbb45();
		axis.__n2c624232cdd221771294dfbb();
		TreeNode node = new TreeNode();
		RectangleF rectangleF = axis.__n19581e27de7ced00ff1ce50b();
		// A sibling annotation is attached only when the axis rectangle is non-empty.
		if (!rectangleF.IsEmpty)
		{
			node.Sibling(Annotation.igt(axis.__n19581e27de7ced00ff1ce50b()));
		}
		element.agso(node);
		// The group's method runs first with the axis between agso and agsy, then a second
		// overload with just the element after agsy.
		group.__n5feceb66ffc86f38d952786c(axis, element);
		element.agsy();
		group.__n5feceb66ffc86f38d952786c(element);
		axis.__ne7f6c011776e8db7cd330b54();
	}
	
	internal RectangleF GetPlotBounds()
	{
		// With agtw() set, bounds start at the origin and span the whole plot area, ignoring
		// margins.
		if (context.agtw() != null)
		{
			return new RectangleF(0f, 0f, plotArea.Width, plotArea.Height);
		}
		// Otherwise the frame is inset by the margins: a 400 × 300 area with left 40, right 10,
		// top 20, bottom 30 gives (40, 20, 350, 250).
		return new RectangleF(marginLeft, marginTop, PlotWidth(), PlotHeight());
	}
	
    [System.Runtime.CompilerServices.SpecialName]
    private float PlotWidth()
    {
        return plotArea.Width - (marginLeft + marginRight);
    }
    [System.Runtime.CompilerServices.SpecialName]
    private float PlotHeight()
    {
        return plotArea.Height - (marginTop + marginBottom);
    }
    [System.Runtime.CompilerServices.SpecialName]
    private bool IsInnerLayout()
    {
        // Without a layout value from apug() the layout counts as not inner.
        if (layout.apug() != null)
        {
            return layout.apug().aofy() == LayoutTarget.Inner;
        }
        return false;
    }
}
