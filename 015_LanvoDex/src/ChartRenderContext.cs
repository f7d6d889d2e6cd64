/*
 * Holds the shared state for drawing one chart: a style resolver, an action context, the page size
 * converted to EMU, a lazily made font cache and a stack of nested series elements. PushShape adds
 * the new element as a child of the current top and then makes it the top, so elements form a tree
 * under the root the constructor pushes. PopShape returns drawing to the parent, so push and pop
 * calls must be balanced.
 */
using System.Collections;
using System.Drawing;

internal partial class ChartRenderContext
{
	private readonly Stack shapeStack;

	private readonly StyleResolver2 styleResolver;

	private readonly ActionContext dataSource;

	private readonly SizeF plotSize;

	private FontCache2 fontCache;

	internal ChartSeriesElement CurrentShape()
	{
		return (ChartSeriesElement)shapeStack.Peek();
	}

	internal StyleResolver2 StyleResolver()
	{
		return styleResolver;
	}

	internal ActionContext DataSource()
	{
		return dataSource;
	}

	/// <summary>
	/// The cache is built from the data source on the first call and reused after that.
	/// </summary>
	internal FontCache2 DataTable()
	{
		if (fontCache == null)
		{
			fontCache = new FontCache2(dataSource.Data());
		}
		return fontCache;
	}

	internal SizeF PlotSize()
	{
		return plotSize;
	}

	internal ContainerElement Document()
	{
		return document;
	}

	internal int DocumentIndex()
	{
		return document.Level();
	}

	/// <summary>
	/// For example, a plot width of 1000 gives 200 plus twice the line width.
	/// </summary>
	internal float GapWidth()
	{
		return PlotSize().Width / 5f + 2f * StyleResolver().LineWidth;
	}

	internal ChartRenderContext(ContainerElement A_0, RenderContext3 A_1)
	{
		shapeStack = new Stack();
		document = A_0;
		styleResolver = new StyleResolver2(this);
		dataSource = A_1.GetActionContext();
		plotSize = new SizeF((float)UnitConverter.PointsToEmuRounded((double)A_1.PageSize().Width), (float)UnitConverter.PointsToEmuRounded((double)A_1.PageSize().Height));
		// The constructor pushes this root so CurrentShape can always peek. Popping it makes a
		// later Peek throw InvalidOperationException.
		shapeStack.Push(new ChartSeriesElement());
	}

	internal void PushShape(ChartSeriesElement A_0)
	{
		CurrentShape().Add((PathElement2)A_0);
		shapeStack.Push(A_0);
	}

	internal void PopShape()
	{
		shapeStack.Pop();
	}
}
