/*
 * Draws a stock-style chart from the model's series. ComputePoints assigns each series a role by
 * its position, turns it into points on the chart plane and sets the bar width. With three series
 * the roles are high, low and close. With four, the first series is open. Up/down bars link
 * matching open and close points, so they appear only with four series. The series lines and
 * markers are drawn after the bars.
 */
using System.Drawing;

internal class PageRenderer3 : RendererBase
{
	private readonly DocumentModel model;

	private ActionBuilder openItem;

	private ActionBuilder highItem;

	private ActionBuilder lowItem;

	private ActionBuilder closeItem;

	private PointF[] openPoints;

	private PointF[] highPoints;

	private PointF[] lowPoints;

	private PointF[] closePoints;

	private float barWidth;

	public PageRenderer3(ChartContext context)
		: base(context)
	{
		model = (DocumentModel)(object)context;
	}

	protected override void __n5feceb66ffc86f38d952786c(Canvas3 canvas, RenderContext renderContext)
	{
		lid().oci(canvas, renderContext);
		ChartPlaneRenderer plane = (ChartPlaneRenderer)(object)canvas;
		ComputePoints(plane);
		// LeftItem and RightItem return the high and low series, so this block needs both. lic
		// also needs the model's akkr flag to be set.
		if (LeftItem() != null && RightItem() != null)
		{
			if (model.akkr())
			{
				lic(plane, renderContext);
			}
			lia(plane, renderContext);
		}
		// Each index reads openPoints and closePoints at that position, so ioi must stay within
		// their lengths whenever both series exist.
		for (int index = 0; index < model.ioi(); index++)
		{
			DrawUpDownBar(index, renderContext);
		}
		DrawSeries(renderContext, openPoints, openItem);
		DrawSeries(renderContext, closePoints, closeItem);
		DrawSeries(renderContext, highPoints, highItem);
		DrawSeries(renderContext, lowPoints, lowItem);
		PageComposer.akiv((ChartContext)model, canvas, renderContext);
	}

	protected override void __n5feceb66ffc86f38d952786c(Scene scene, RenderContext renderContext)
	{
		PaintItems(scene, renderContext);
	}

	protected override void PaintItems(Scene scene, RenderContext renderContext)
	{
		foreach (ActionBuilder current in model.ioc())
		{
			PageObject pageObject = BrushFactory2.waf(current.apuk(), current.apvb().rbu(), scene.apsh().aczj(), renderContext);
			scene.apsc((IElement)pageObject, current.apvc());
		}
	}

	private void DrawUpDownBar(int index, RenderContext renderContext)
	{
		// Both the open and close series must exist, which only the four-series layout gives.
		if (openItem != null)
		{
			if (closeItem != null)
			{
				DrawUpDownBar(openPoints[index], closePoints[index], barWidth, model.akkt(), renderContext);
			}
		}
	}

	internal static void DrawUpDownBar(PointF openPoint, PointF closePoint, float width, Style2 style, RenderContext renderContext)
	{
		// The bar's style depends on the sign of the height. For example, open Y 80 and close Y 50
		// give a height of -30, so the bar takes ogk and wbf. A height of zero or more takes ofx
		// and wbg. With open X 100 and width 10, the bar runs from 95 to 105.
		float height = closePoint.Y - openPoint.Y;
		float left = openPoint.X - width / 2f;
		float top = openPoint.Y;
		RectangleF bounds = new RectangleF(left, top, width, height);
		SeriesBase series;
		if (height < 0f)
		{
			series = renderContext.agtw().ogk();
		}
		else
		{
			series = renderContext.agtw().ofx();
		}
		// If no style is given, this default line is used.
		AxisLine line = new AxisLine();
		if (style != null)
		{
			if (height < 0f)
			{
				line = style.wbf();
			}
			else
			{
				line = style.wbg();
			}
		}
		TextElement element = TextElement.ihz(bounds);
		FormatHelper.UpdateSeriesValues(element, line, (PenStyle)null, series, 0);
		renderContext.agtv().iho((IElement)element);
	}

	private void DrawSeries(RenderContext renderContext, PointF[] points, ActionBuilder item)
	{
		// Each role missing from the current layout is skipped, such as open with three series.
		if (item != null)
		{
			ChartDrawing.__n6b86b273ff34fce19d6b804e(points, value: true, renderContext, item, isSpline: false, isStraghtLine: false);
			ChartDrawing.__n5feceb66ffc86f38d952786c(points, renderContext, item);
			ChartShape[] shapes = ChartShape.aptb(lie(), item, points);
			this.__n5feceb66ffc86f38d952786c(shapes);
		}
	}

	private void ComputePoints(ChartPlaneRenderer plane)
	{
		// Only three or four series set the role fields. Other counts leave them unchanged.
		int count = model.ioc().Count;
		if (count == 3)
		{
			int position = 1;
			foreach (ActionBuilder current in model.ioc())
			{
				switch (position)
				{
				case 1:
					highItem = current;
					highPoints = plane.__ne7f6c011776e8db7cd330b54(highItem);
					break;
				case 2:
					lowItem = current;
					lowPoints = plane.__ne7f6c011776e8db7cd330b54(lowItem);
					break;
				case 3:
					closeItem = current;
					closePoints = plane.__ne7f6c011776e8db7cd330b54(closeItem);
					break;
				}
				position++;
			}
		}
		else if (count == 4)
		{
			int position = 1;
			foreach (ActionBuilder current in model.ioc())
			{
				switch (position)
				{
				case 1:
					openItem = current;
					openPoints = plane.__ne7f6c011776e8db7cd330b54(openItem);
					break;
				case 2:
					highItem = current;
					highPoints = plane.__ne7f6c011776e8db7cd330b54(highItem);
					break;
				case 3:
					lowItem = current;
					lowPoints = plane.__ne7f6c011776e8db7cd330b54(lowItem);
					break;
				case 4:
					closeItem = current;
					closePoints = plane.__ne7f6c011776e8db7cd330b54(closeItem);
					break;
				}
				position++;
			}
		}
		// The gap width comes from the model's style, or 0 without one, and is turned into the bar
		// width by the plane.
		int gapWidth = model.akkt() != null ? model.akkt().wbe() : 0;
		barWidth = plane.ComputeScaleFactor(1, gapWidth, 0);
	}

	/// <summary>
	/// The high series is the left item.
	/// </summary>
	protected override ActionBuilder LeftItem()
	{
		return highItem;
	}

	/// <summary>
	/// The low series is the right item.
	/// </summary>
	protected override ActionBuilder RightItem()
	{
		return lowItem;
	}
}
