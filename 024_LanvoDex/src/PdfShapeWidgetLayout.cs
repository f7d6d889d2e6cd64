/*
 * Lays out a shape widget over one or more PDF pages, drawing on each page the slice of the widget
 * that fits. ComputeLayout repeats a per-page cycle until LayoutOnPage reports the widget finished
 * or a handler cancels: raise the begin event, lay out and draw, raise the end event, shift the
 * remaining-widget rectangle down by the drawn height, then move to the next page.
 * ComputeHtmlLayout runs the same cycle once per vertical offset and carries leftover height
 * between slices in the isContinued, offsetIndex and remainingHeight fields, which persist across
 * calls. DrawWidget clips, optionally scales, draws and then restores the canvas.
 */
using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.HtmlToPdf;

internal partial class PdfShapeWidgetLayout : LayoutWidgetBase
{
	[SpecialName]
	public PdfShapeWidget GetWidget()
	{
		// The 'as' cast yields null when the base widget is not a PdfShapeWidget.
		return base.LayoutWidget() as PdfShapeWidget;
	}

	public PdfShapeWidgetLayout(PdfShapeWidget widget)
		: base(widget)
	{
	}

	protected override PdfLayoutResult ComputeLayout(PdfLayoutParams param)
	{
		if (param == null)
		{
			throw new ArgumentNullException("");
		}
		PdfPageBase page = param.Page;
		RectangleF bounds = param.Bounds;
		RectangleF size = GetWidget().GetBounds();
		PdfTemplate pdfTemplate = GetWidget() as PdfTemplate;
		if (pdfTemplate != null)
		{
			// For a template turned 90 or 270 degrees, its original width and height are swapped,
			// so a 200x100 template is laid out as 100 wide and 200 tall. This is skipped when the
			// original width is zero.
			if (pdfTemplate.Rotation == PdfPageRotateAngle.RotateAngle90 || pdfTemplate.Rotation == PdfPageRotateAngle.RotateAngle270)
			{
				SizeF size2 = pdfTemplate.OriginalSize;
				if (size2.Width > 0f)
				{
					size = new RectangleF(size.X, size.Y, pdfTemplate.OriginalSize.Height, pdfTemplate.OriginalSize.Width);
				}
			}
		}
		// With the location zeroed, Y counts how far into the widget drawing has advanced, and
		// Height is what is still left to draw.
		size.Location = PointF.Empty;
		bool cancel = false;
		EndPageLayoutEventArgs endPageLayoutEventArgs = null;
		LayoutState args = default(LayoutState);
		args.Page = page;
		// A cancel from the begin event skips layout on that pass, and the method then returns a
		// result built from the last state.
		while (true)
		{
			cancel = RaiseBeginPageLayout(page, ref bounds);
			endPageLayoutEventArgs = null;
			if (!cancel)
			{
				args = LayoutOnPage(page, bounds, size, param);
				endPageLayoutEventArgs = RaiseEndPageLayout(args);
				cancel = endPageLayoutEventArgs != null && endPageLayoutEventArgs.Cancel;
			}
			if (args.Finished || cancel)
			{
				return GetLayoutResult(args);
			}
			bounds = GetLayoutBounds(param);
			size = AdvanceBounds(size, args);
			// A handler-supplied NextPage takes precedence over a newly created page.
			page = (endPageLayoutEventArgs == null || endPageLayoutEventArgs.NextPage == null) ? GetNewPage(page) : endPageLayoutEventArgs.NextPage;
		}
	}

	protected override PdfLayoutResult ComputeHtmlLayout(HtmlToPdfLayoutParams param)
	{
		if (param == null)
		{
			throw new ArgumentNullException("");
		}
		PdfLayoutParams layoutParams = new PdfLayoutParams();
		layoutParams.Bounds = param.Bounds;
		layoutParams.Format = param.Format;
		layoutParams.Page = param.Page;
		// A single offset means there is no split to honour, so the plain page-by-page layout is
		// used.
		if (param.VerticalOffsets.Length == 1)
		{
			return ComputeLayout(layoutParams);
		}
		PdfPageBase page = param.Page;
		RectangleF rect = param.Bounds;
		RectangleF size = GetWidget().GetBounds();
		size.Location = PointF.Empty;
		PdfLayoutResult result = null;
		LayoutState state = default(LayoutState);
		state.Page = page;
		// When the section holds only one page, the carried-over slice state is reset. Otherwise
		// the values left by the previous call continue.
		if (param.Page.Section.Count == 1)
		{
			isContinued = false;
			offsetIndex = 0;
			remainingHeight = 0f;
		}
		int drawnCount = 0;
		float overflow = 0f;
		float startHeight = 0f;
		float measuredHeight = 0f;
		int offsetCount = param.VerticalOffsets.Length;
		float[] verticalOffsets = param.VerticalOffsets;
		foreach (float offset in verticalOffsets)
		{
			// offsetIndex is a field, so this loop resumes where an earlier call stopped. It runs
			// while the current entry still equals this offset.
			while (param.VerticalOffsets[offsetIndex] == offset)
			{
				if (drawnCount == 0)
				{
					// The first slice spans from the top of the bounds to the first offset. With
					// Bounds.Y 100 and offset 300, it is 200 high at Y 100, and those 200 are
					// taken off remainingHeight.
					rect = new RectangleF(0f, param.Bounds.Y, 0f, offset - param.Bounds.Y);
					remainingHeight -= offset - param.Bounds.Y;
				}
				else if (isContinued)
				{
					// An empty rect gets its size from GetLayoutBounds inside LayoutOnPage, which
					// fills a zero height down to the bottom of the client area.
					rect = RectangleF.Empty;
				}
				else
				{
					rect = new RectangleF(0f, 0f, 0f, offset);
				}
				if (remainingHeight > 0f)
				{
					rect.Height += remainingHeight;
				}
				// The slice is clamped to the page's client height and the excess is kept. With a
				// client height of 800 and a slice of 950, the slice becomes 800 and overflow is
				// 150.
				if (rect.Height > page.GetClientSize().Height)
				{
					overflow = rect.Height - page.GetClientSize().Height;
					rect.Height = page.GetClientSize().Height;
				}
				else
				{
					overflow = 0f;
				}
				startHeight = rect.Height;
				bool cancel = RaiseBeginPageLayout(page, ref rect);
				EndPageLayoutEventArgs endPageLayoutEventArgs = null;
				if (offset < page.GetClientSize().Height && startHeight + overflow > page.GetClientSize().Height)
				{
					measuredHeight = MeasureHeight(rect, size, page);
					// This sets the slice height to measuredHeight. In this class that leaves it
					// unchanged, because MeasureHeight returns the bounds height.
					rect.Height -= rect.Height - measuredHeight;
				}
				if (!cancel)
				{
					state = LayoutOnPage(page, rect, size, layoutParams);
					endPageLayoutEventArgs = RaiseEndPageLayout(state);
					cancel = endPageLayoutEventArgs != null && endPageLayoutEventArgs.Cancel;
				}
				// The part of the slice that was not used, plus any clamped overflow, is carried
				// into the next slice.
				remainingHeight = rect.Height - state.Bounds.Height;
				remainingHeight += overflow;
				if (state.Finished || cancel)
				{
					result = GetLayoutResult(state);
					break;
				}
				rect = GetLayoutBounds(layoutParams);
				size = AdvanceBounds(size, state);
				page = (endPageLayoutEventArgs == null || endPageLayoutEventArgs.NextPage == null) ? GetNewPage(page) : endPageLayoutEventArgs.NextPage;
				// A leftover taller than the new page is drained in page-sized chunks without
				// raising events. For 1900 left on an 800-high page, with each chunk drawn in
				// full, the chunks are 800, 800 and 300.
				if (offset < page.GetClientSize().Height && startHeight + remainingHeight > page.GetClientSize().Height)
				{
					remainingHeight += startHeight - measuredHeight;
					while (remainingHeight > 0f)
					{
						if (remainingHeight > page.GetClientSize().Height)
						{
							rect = new RectangleF(0f, 0f, 0f, page.GetClientSize().Height);
						}
						else
						{
							rect = new RectangleF(0f, 0f, 0f, remainingHeight);
						}
						state = LayoutOnPage(page, rect, size, layoutParams);
						size.Y += state.Bounds.Height;
						size.Height -= state.Bounds.Height;
						remainingHeight -= state.Bounds.Height;
						// Rounding drops fractional residue so the loop ends once less than half a
						// point remains.
						remainingHeight = (float)Math.Round(remainingHeight);
						page = (endPageLayoutEventArgs == null || endPageLayoutEventArgs.NextPage == null) ? GetNewPage(page) : endPageLayoutEventArgs.NextPage;
					}
					remainingHeight = 0f;
					overflow = 0f;
				}
				offsetIndex++;
				drawnCount++;
				// Past the last offset, the index is held on the last entry and isContinued is
				// set. The while loop then keeps laying out continuation slices until the widget
				// is finished or cancelled.
				if (offsetIndex == offsetCount)
				{
					offsetIndex--;
					isContinued = true;
					remainingHeight = 0f;
				}
			}
			if (state.Finished)
			{
				return result;
			}
		}
		return result;
	}

	protected virtual RectangleF GetLayoutBounds(PdfPageBase page, RectangleF bounds, RectangleF widgetBounds, PdfLayoutParams param)
	{
		if (page == null)
		{
			throw new ArgumentNullException("");
		}
		SizeF clientSize = page.Canvas.ClientSize;
		RectangleF result = bounds;
		// A width or height of zero or less extends to the edge of the client area. For example, X
		// 50 on a client width of 600 gives a width of 550.
		result.Width = ((result.Width <= 0f) ? (clientSize.Width - result.X) : result.Width);
		result.Height = ((result.Height > 0f) ? result.Height : (clientSize.Height - result.Y));
		return result;
	}

	private PdfLayoutResult GetLayoutResult(LayoutState state)
	{
		return new PdfLayoutResult(state.Page, state.Bounds);
	}

	private LayoutState LayoutOnPage(PdfPageBase page, RectangleF bounds, RectangleF widgetBounds, PdfLayoutParams param)
	{
		if (page == null)
		{
			throw new ArgumentNullException("");
		}
		if (param == null)
		{
			throw new ArgumentNullException("");
		}
		LayoutState result = default(LayoutState);
		bounds = GetLayoutBounds(page, bounds, widgetBounds, param);
		float scaleX = 1f;
		float scaleY = 1f;
		bool fits = FitsInBounds(bounds, widgetBounds);
		// For a one-page layout, the widget is scaled to the page area inside the margins and is
		// treated as fitting. For example, a page 612 wide with margins of 36 on each side and a
		// widget 1080 wide gives scaleX 0.5.
		if (param.Format.Layout == PdfLayoutType.OnePage && page.Section != null && page.Section.PageSettings != null && page.Section.PageSettings.Margins != null && widgetBounds.Width > 0f && widgetBounds.Height > 0f)
		{
			fits = true;
			float width = page.ActualSize.Width;
			PdfMargins margins = page.Section.PageSettings.Margins;
			float num3 = width - margins.Left;
			PdfMargins margins2 = page.Section.PageSettings.Margins;
			float width2 = num3 - margins2.Right;
			float height = page.ActualSize.Height;
			PdfMargins margins3 = page.Section.PageSettings.Margins;
			float num4 = height - margins3.Top;
			PdfMargins margins4 = page.Section.PageSettings.Margins;
			float height2 = num4 - margins4.Bottom;
			scaleX = width2 / widgetBounds.Width;
			scaleY = height2 / widgetBounds.Height;
		}
		bool draw;
		// Under FitElement, a widget that does not fit is not drawn on the starting page, so it
		// moves whole to the next page. On later pages it is drawn anyway.
		if (param.Format.Break != PdfLayoutBreakType.FitElement || fits)
		{
			draw = true;
		}
		else
		{
			draw = !(page == param.Page);
		}
		bool finished = false;
		if (draw)
		{
			RectangleF layout_bounds = GetDrawBounds(bounds, widgetBounds);
			DrawWidget(page.Canvas, bounds, layout_bounds, scaleX, scaleY);
			result.Bounds = ClipHeight(bounds, widgetBounds);
			// The 0.01 tolerance absorbs float rounding when comparing the slice height with the
			// remaining widget height.
			finished = bounds.Height + 0.01f >= widgetBounds.Height;
		}
		// A one-page layout always ends after this page, even when the widget was not drawn in
		// full.
		result.Finished = finished || param.Format.Layout == PdfLayoutType.OnePage;
		result.Page = page;
		return result;
	}

	private RectangleF AdvanceBounds(RectangleF bounds, LayoutState state)
	{
		RectangleF drawn = state.Bounds;
		// For example, remaining Y 0 and height 1000 with 700 drawn become Y 700 and height 300.
		bounds.Location = new PointF(bounds.X, bounds.Y + drawn.Height);
		bounds.Height -= drawn.Height;
		return bounds;
	}

	private bool FitsInBounds(RectangleF bounds, RectangleF widgetBounds)
	{
		return widgetBounds.Height <= bounds.Height + 0.01f;
	}

	private RectangleF GetDrawBounds(RectangleF bounds, RectangleF widgetBounds)
	{
		RectangleF result = bounds;
		// The origin is moved up by the part already drawn, so the widget's content from that Y
		// appears at the top of the clip. For example, bounds Y 0 with widget Y 700 draws at -700.
		result.Y -= widgetBounds.Y;
		result.Height += widgetBounds.Y;
		return result;
	}

	private RectangleF ClipHeight(RectangleF bounds, RectangleF widgetBounds)
	{
		RectangleF result = bounds;
		// The reported height never exceeds what was left of the widget.
		result.Height = Math.Min(result.Height, widgetBounds.Height);
		return result;
	}

	private void DrawWidget(PdfCanvas canvas, RectangleF clipBounds, RectangleF drawBounds, float scaleX, float scaleY)
	{
		if (canvas == null)
		{
			throw new ArgumentNullException("");
		}
		// The canvas is restored in finally, so the clip and scale do not affect later drawing
		// even if Draw throws.
		PdfGraphicsState state = canvas.Save();
		try
		{
			canvas.SetClip(clipBounds);
			if (scaleX != 1f || scaleY != 1f)
			{
				canvas.ScaleTransform(scaleX, scaleY);
			}
			GetWidget().Draw(canvas, drawBounds.Location);
		}
		finally
		{
			canvas.Restore(state);
		}
	}

	private EndPageLayoutEventArgs RaiseEndPageLayout(LayoutState state)
	{
		// The event args are built only when the widget opts in. Callers treat null as no cancel
		// and no replacement page.
		if (GetWidget().RaiseEndPageLayout)
		{
			PdfLayoutResult layoutResult = GetLayoutResult(state);
			EndPageLayoutEventArgs endPageLayoutEventArgs = new EndPageLayoutEventArgs(layoutResult);
			GetWidget().OnEndPageLayout(endPageLayoutEventArgs);
			return endPageLayoutEventArgs;
		}
		return null;
	}

	private bool RaiseBeginPageLayout(PdfPageBase page, ref RectangleF bounds)
	{
		bool result = false;
		if (GetWidget().RaiseBeginPageLayout)
		{
			BeginPageLayoutEventArgs beginPageLayoutEventArgs = new BeginPageLayoutEventArgs(bounds, page);
			GetWidget().OnBeginPageLayout(beginPageLayoutEventArgs);
			result = beginPageLayoutEventArgs.Cancel;
			// The handler may replace the bounds, and the change reaches the caller through the
			// ref parameter.
			bounds = beginPageLayoutEventArgs.Bounds;
		}
		return result;
	}

	protected virtual float MeasureHeight(RectangleF bounds, RectangleF widgetBounds, PdfPageBase page)
	{
		// The default returns the slice height unchanged, so the shrink in ComputeHtmlLayout has
		// no effect unless a subclass overrides this.
		return bounds.Height;
	}
}
