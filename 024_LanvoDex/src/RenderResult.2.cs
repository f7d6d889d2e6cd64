/*
 * Builds a drawing layer and its bounds for a chart text item, or an empty result. Create merges
 * the caller's styles into the label styles and lays the item out in a strip of the given width
 * and the plot height. It then measures the content, wraps it in a frame and shifts everything so
 * the content's top-left corner lands at the origin.
 */
using System.Drawing;

internal partial class RenderResult
{
	private readonly RectangleF bounds;

	private RenderResult(PageObject layer, RectangleF bounds)
	{
		ampn = layer;
		this.bounds = bounds;
	}

	internal static RenderResult CreateEmpty()
	{
		return new RenderResult(new PageObject(), RectangleF.Empty);
	}

	internal static RenderResult Create(ChartContext2 context, MeasureBox box, AxisLine axisLine, ChartTextStyle textStyle, ChartFontStyle fontStyle, float width, ChartRenderContext renderContext, SeriesBase series, bool useAxisLine)
	{
		ChartTextStyle labelStyle = box != null ? box.apvz() : new ChartTextStyle();
		labelStyle.agpi(textStyle);

		ChartFontStyle labelFont = box != null ? box.apwa().qxz() : new ChartFontStyle();
		labelFont.akgj(fontStyle);

		// When aklh() returns zero, the content is rebuilt from the context's string, and the
		// overload that takes that result does the work with the same arguments.
		if (context.aklh() == 0)
		{
			return Create(FormatHelper.BuildFromString(context.akll()), box, axisLine, textStyle, fontStyle, width, renderContext, series, useAxisLine);
		}

		SizeF pageSize = renderContext.PlotSize();
		RectangleF area = new RectangleF(0f, 0f, width, pageSize.Height);

		PageCacheItem page = new PageCacheItem();
		page.aske(context.aklk());
		if (box != null)
		{
			page.askg().aiei().acwx(box.apvx());
		}

		// Every series item gets the merged label font and text style before layout, so the
		// measured bounds reflect those fonts.
		foreach (SeriesItem item in page.askg().aiej())
		{
			item.qxz().akgj(labelFont);
			item.qxz().akgv().agpi(labelStyle);
		}

		LayoutOptions options = new LayoutOptions(0d, 0d, null, null, series.Layout, new DefaultFormat());
		RenderContext4 layoutContext = new RenderContext4(renderContext.DataSet());
		IElement content = page.aske(layoutContext, area, options, true);

		BoundsVisitor visitor = new BoundsVisitor();
		RectangleF contentBounds = visitor.MeasureBounds(content);

		// The frame gains half the line width on each side. For a width of 2, X moves left by 1,
		// Y moves up by 1, and both width and height grow by 2.
		float halfLineWidth = renderContext.StyleResolver().oer / 2f;
		TextElement frame = TextElement.ihz(new RectangleF(contentBounds.X - halfLineWidth, contentBounds.Y - halfLineWidth, contentBounds.Width + 2f * halfLineWidth, contentBounds.Height + 2f * halfLineWidth));
		frame.ihx(FormatHelper.ResolveValue(axisLine, series, 0, frame));

		AxisLine line = useAxisLine ? axisLine : new AxisLine();
		frame.ihx(FormatHelper.RenderItem(line, series, 0));

		PageObject layer = new PageObject();
		// The frame is added, before the content, only when HasContent finds something to draw.
		if (FormatHelper.HasContent(frame))
		{
			layer.iho(frame);
		}
		layer.iho(content);
		layer.SetTarget(new TransformMatrix());
		// Translating by the negated content origin moves content at (30,12) to (0,0), which
		// matches the returned bounds; the frame, grown by half the line width, ends up slightly
		// negative.
		layer.GetTarget().akpo(-contentBounds.X, -contentBounds.Y);

		return new RenderResult(layer, new RectangleF(0f, 0f, contentBounds.Width, contentBounds.Height));
	}

	/// <summary>
	/// True for CreateEmpty, and also whenever the measured content has zero width or height.
	/// </summary>
	internal bool IsEmpty()
	{
		return bounds.IsEmpty;
	}

	internal PageObject Layer()
	{
		return ampn;
	}

	internal RectangleF Bounds()
	{
		return bounds;
	}
}
