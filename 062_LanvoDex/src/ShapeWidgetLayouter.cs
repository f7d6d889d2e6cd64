/*
 * Lays out a shape widget over one or more PDF pages, drawing a vertical slice of it on each page
 * until its whole height has been placed. Each entry point walks pages in a loop. It raises a
 * begin-page event that may cancel the pass or replace the bounds, then builds a LayoutState by
 * drawing the clipped widget. An end-page event may cancel or pick the next page, and the shape
 * bounds are then shifted down by the height drawn. The HTML variant splits pages at given
 * vertical offsets and keeps its progress in three static fields shared by every instance and
 * call.
 */
using System;
using System.Drawing;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.HtmlToPdf;

internal class ShapeWidgetLayouter : ElementLayouter
{
	/// <summary>
	/// Position in VerticalOffsets of the next offset to consume; it carries over between calls and
	/// is reset only when the page's section holds exactly one page.
	/// </summary>
	private static int offsetIndex;

	/// <summary>
	/// Height carried to the next slice: unused slice height plus any overflow beyond the page
	/// client height.
	/// </summary>
	private static float remainingHeight;

	/// <summary>
	/// Set once every offset has been consumed; later slices then use empty bounds, which FitBounds
	/// widens to the full client area.
	/// </summary>
	private static bool restartOffsets;

	public ShapeWidgetLayouter(PdfShapeWidget widget) : base(widget)
	{
	}

	public new PdfShapeWidget Widget()
	{
		return base.GetElement() as PdfShapeWidget;
	}

	protected override PdfLayoutResult LayoutInternal(PdfLayoutParams param)
	{
		PdfPageBase pdfPageBase = null;
		RectangleF bounds = default(RectangleF);
		RectangleF rectangleF = default(RectangleF);
		PdfTemplate pdfTemplate = null;
		LayoutState layoutState = default(LayoutState);
		bool flag = false;
		EndPageLayoutEventArgs endPageLayoutEventArgs = null;
		PdfLayoutResult result;
		if (param == null)
		{
			throw new ArgumentNullException("param");
		}
		pdfPageBase = param.Page;
		bounds = param.Bounds;
		rectangleF = Widget().GetBounds();
		// For a template rotated by 90 or 270 degrees, width and height are swapped, so slices
		// follow the rotated height.
		if (Widget() is PdfTemplate)
		{
			pdfTemplate = (Widget() as PdfTemplate);
			if (pdfTemplate != null
				&& (pdfTemplate.Rotation == PdfPageRotateAngle.RotateAngle270 || pdfTemplate.Rotation == PdfPageRotateAngle.RotateAngle90)
				&& pdfTemplate.boundsSize.Width > 0f)
			{
				rectangleF = new RectangleF(rectangleF.X, rectangleF.Y, pdfTemplate.boundsSize.Height, pdfTemplate.boundsSize.Width);
			}
		}
		// With the location zeroed, shapeBounds.Y counts the widget height already drawn, and
		// ShiftBounds advances it.
		rectangleF.Location = PointF.Empty;
		result = null;
		layoutState = default(LayoutState);
		layoutState.Page = pdfPageBase;
		while (true)
		{
			// If the begin event cancels, no state is built, and the result comes from the
			// previous state, or from the initial unfinished state on the first page.
			flag = RaiseBeginPageLayout(pdfPageBase, ref bounds);
			endPageLayoutEventArgs = null;
			if (!flag)
			{
				layoutState = CreateLayoutState(pdfPageBase, bounds, rectangleF, param);
				endPageLayoutEventArgs = RaiseEndPageLayout(layoutState);
				flag = endPageLayoutEventArgs != null && endPageLayoutEventArgs.Cancel;
			}
			if (layoutState.Finished || flag)
			{
				break;
			}
			bounds = GetPaginateBounds(param);
			rectangleF = ShiftBounds(rectangleF, layoutState);
			// A next page chosen by the end-event handler wins over the default next page.
			pdfPageBase = (endPageLayoutEventArgs == null || endPageLayoutEventArgs.NextPage == null) ? GetNextPage(pdfPageBase) : endPageLayoutEventArgs.NextPage;
		}
		result = GetLayoutResult(layoutState);
		return result;
	}

	protected override PdfLayoutResult LayoutInternal(HtmlToPdfLayoutParams param)
	{
		PdfLayoutParams pdfLayoutParams = null;
		PdfPageBase pdfPageBase = null;
		RectangleF bounds = default(RectangleF);
		RectangleF rectangleF = default(RectangleF);
		PdfLayoutResult result = null;
		LayoutState layoutState = default(LayoutState);
		int pageCount = 0;
		float overflowHeight = 0f;
		float previousHeight = 0f;
		float measuredHeight = 0f;
		int offsetCount = 0;
		float currentOffset = 0f;
		bool flag = false;
		EndPageLayoutEventArgs endPageLayoutEventArgs = null;
		float[] verticalOffsets = null;
		if (param == null)
		{
			throw new ArgumentNullException("param");
		}
		pdfLayoutParams = new PdfLayoutParams();
		pdfLayoutParams.Bounds = param.Bounds;
		pdfLayoutParams.Format = param.Format;
		pdfLayoutParams.Page = param.Page;
		// A single offset means no split points, so the plain layout path is used.
		if (param.VerticalOffsets.Length == 1)
		{
			return Layout(pdfLayoutParams);
		}
		pdfPageBase = param.Page;
		bounds = param.Bounds;
		rectangleF = Widget().GetBounds();
		rectangleF.Location = PointF.Empty;
		result = null;
		layoutState = default(LayoutState);
		layoutState.Page = pdfPageBase;
		if (param.Page.Section.Count == 1)
		{
			restartOffsets = false;
			offsetIndex = 0;
			remainingHeight = 0f;
		}
		pageCount = 0;
		overflowHeight = 0f;
		previousHeight = 0f;
		measuredHeight = 0f;
		offsetCount = param.VerticalOffsets.Length;
		verticalOffsets = param.VerticalOffsets;
		// The inner loop runs while the offset at the shared offsetIndex equals the current one.
		// With offsets {0, 300, 700}, i=0 handles index 0 and moves offsetIndex to 1. Since 300
		// differs from 0, the loop exits and i=1 takes over. Once offsetIndex is pinned at the
		// last entry, that offset keeps matching, so later pages repeat inside this loop until the
		// layout finishes.
		for (int i = 0; i < verticalOffsets.Length; i++)
		{
			currentOffset = verticalOffsets[i];
			while (param.VerticalOffsets[offsetIndex] == currentOffset)
			{
				if (pageCount != 0)
				{
					if (restartOffsets)
					{
						bounds = RectangleF.Empty;
					}
					else
					{
						bounds = new RectangleF(0f, 0f, 0f, currentOffset);
					}
				}
				else
				{
					// First page: the slice runs from the bounds top to the offset, e.g. Y=100 and
					// offset 500 give height 400, which is also taken off the carry.
					bounds = new RectangleF(0f, param.Bounds.Y, 0f, currentOffset - param.Bounds.Y);
					remainingHeight -= currentOffset - param.Bounds.Y;
				}
				if (remainingHeight > 0f)
				{
					bounds.Height += remainingHeight;
				}
				// The height is clamped to the client height and the excess is kept, e.g. 950
				// against 800 leaves height 800 and overflow 150.
				if (bounds.Height > pdfPageBase.GetClientSize().Height)
				{
					overflowHeight = bounds.Height - pdfPageBase.GetClientSize().Height;
					bounds.Height = pdfPageBase.GetClientSize().Height;
				}
				else
				{
					overflowHeight = 0f;
				}
				previousHeight = bounds.Height;
				flag = RaiseBeginPageLayout(pdfPageBase, ref bounds);
				endPageLayoutEventArgs = null;
				// When the offset lies inside the page but the unclamped height does not,
				// MeasureHeight may shorten the slice; the base version keeps it unchanged.
				if (currentOffset < pdfPageBase.GetClientSize().Height && previousHeight + overflowHeight > pdfPageBase.GetClientSize().Height)
				{
					measuredHeight = MeasureHeight(bounds, rectangleF, pdfPageBase);
					bounds.Height -= bounds.Height - measuredHeight;
				}
				if (!flag)
				{
					layoutState = CreateLayoutState(pdfPageBase, bounds, rectangleF, pdfLayoutParams);
					endPageLayoutEventArgs = RaiseEndPageLayout(layoutState);
					flag = endPageLayoutEventArgs != null && endPageLayoutEventArgs.Cancel;
				}
				// This must follow drawing, because the carry depends on how much of the slice the
				// drawn state actually used.
				remainingHeight = bounds.Height - layoutState.Bounds.Height;
				remainingHeight += overflowHeight;
				if (layoutState.Finished || flag)
				{
					result = GetLayoutResult(layoutState);
					break;
				}
				bounds = GetPaginateBounds(pdfLayoutParams);
				rectangleF = ShiftBounds(rectangleF, layoutState);
				pdfPageBase = (endPageLayoutEventArgs == null || endPageLayoutEventArgs.NextPage == null) ? GetNextPage(pdfPageBase) : endPageLayoutEventArgs.NextPage;
				// If the carry no longer fits the next page, it is drained here. The drain draws
				// slices of at most the client height on successive pages and raises no events for
				// them.
				if (currentOffset < pdfPageBase.GetClientSize().Height && previousHeight + remainingHeight > pdfPageBase.GetClientSize().Height)
				{
					remainingHeight += previousHeight - measuredHeight;
					while (remainingHeight > 0f)
					{
						if (remainingHeight > pdfPageBase.GetClientSize().Height)
						{
							bounds = new RectangleF(0f, 0f, 0f, pdfPageBase.GetClientSize().Height);
						}
						else
						{
							bounds = new RectangleF(0f, 0f, 0f, remainingHeight);
						}
						layoutState = CreateLayoutState(pdfPageBase, bounds, rectangleF, pdfLayoutParams);
						rectangleF.Y += layoutState.Bounds.Height;
						rectangleF.Height -= layoutState.Bounds.Height;
						remainingHeight -= layoutState.Bounds.Height;
						// Rounding ends the drain when only a fractional residue below 0.5
						// remains.
						remainingHeight = (float)Math.Round(remainingHeight);
						pdfPageBase = (endPageLayoutEventArgs == null || endPageLayoutEventArgs.NextPage == null) ? GetNextPage(pdfPageBase) : endPageLayoutEventArgs.NextPage;
					}
					remainingHeight = 0f;
					overflowHeight = 0f;
				}
				offsetIndex++;
				pageCount++;
				// Past the last offset, the index is pinned to it and restart mode begins.
				if (offsetIndex == offsetCount)
				{
					offsetIndex--;
					restartOffsets = true;
					remainingHeight = 0f;
				}
			}
			if (layoutState.Finished)
			{
				return result;
			}
		}
		return result;
	}

	/// <summary>
	/// A zero or negative width or height becomes the client extent left from the origin, e.g.
	/// client width 595 and X=50 give 545.
	/// </summary>
	protected virtual RectangleF FitBounds(PdfPageBase page, RectangleF bounds, RectangleF shapeBounds, PdfLayoutParams param)
	{
		if (page == null)
		{
			throw new ArgumentNullException("page");
		}
		SizeF clientSize = page.Canvas.ClientSize;
		bounds.Width = (bounds.Width > 0f) ? bounds.Width : (clientSize.Width - bounds.X);
		bounds.Height = (bounds.Height > 0f) ? bounds.Height : (clientSize.Height - bounds.Y);
		return bounds;
	}

	private PdfLayoutResult GetLayoutResult(LayoutState state)
	{
		return new PdfLayoutResult(state.Page, state.Bounds);
	}

	/// <summary>
	/// Draws one slice into the fitted bounds. It returns the page, the bounds actually covered by
	/// the widget, and whether the layout is done.
	/// </summary>
	private LayoutState CreateLayoutState(PdfPageBase page, RectangleF bounds, RectangleF shapeBounds, PdfLayoutParams param)
	{
		if (page == null)
		{
			throw new ArgumentNullException("page");
		}
		if (param == null)
		{
			throw new ArgumentNullException("page");
		}
		LayoutState result = default(LayoutState);
		bounds = FitBounds(page, bounds, shapeBounds, param);
		float num = 1f;
		float num2 = 1f;
		bool flag = FitsHeight(bounds, shapeBounds);
		// For a one-page layout with margins, scale factors fit the whole shape into the page
		// minus its margins. For example, width 600, margins 50 and 50, and shape width 1000 give
		// 0.5. Drawing is forced, and the state always counts as finished.
		if (param.Format.Layout == PdfLayoutType.OnePage && page.Section != null && page.Section.PageSettings != null && page.Section.PageSettings.Margins != null && shapeBounds.Width > 0f && shapeBounds.Height > 0f)
		{
			flag = true;
			SizeF clientSize = page.ActualSize;
			float newWidth = clientSize.Width - page.Section.PageSettings.Margins.Left - page.Section.PageSettings.Margins.Right;
			SizeF clientSize2 = page.ActualSize;
			float newHeight = clientSize2.Height - page.Section.PageSettings.Margins.Top - page.Section.PageSettings.Margins.Bottom;
			num = newWidth / shapeBounds.Width;
			num2 = newHeight / shapeBounds.Height;
		}
		bool draw;
		// For a FitElement break where the shape does not fit, nothing is drawn on the starting
		// page. Its Bounds then stay empty, so ShiftBounds moves nothing and the whole shape goes
		// to the next page.
		if (param.Format.Break != PdfLayoutBreakType.FitElement || flag)
		{
			draw = true;
		}
		else
		{
			draw = !object.ReferenceEquals(page, param.Page);
		}
		bool finished = false;
		if (draw)
		{
			RectangleF drawBounds = GetDrawBounds(bounds, shapeBounds);
			DrawWidget(page.Canvas, bounds, drawBounds, num, num2);
			result.Bounds = ClipBounds(bounds, shapeBounds);
			// The 0.01 tolerance keeps float rounding from adding an extra page.
			finished = bounds.Height + 0.01f >= shapeBounds.Height;
		}
		result.Finished = finished || param.Format.Layout == PdfLayoutType.OnePage;
		result.Page = page;
		return result;
	}

	private RectangleF ShiftBounds(RectangleF shapeBounds, LayoutState state)
	{
		RectangleF bounds = state.Bounds;
		shapeBounds.Y += bounds.Height;
		shapeBounds.Height -= bounds.Height;
		return shapeBounds;
	}

	private bool FitsHeight(RectangleF bounds, RectangleF shapeBounds)
	{
		return shapeBounds.Height <= bounds.Height + 0.01f;
	}

	/// <summary>
	/// Moves the draw origin up by the height already drawn, e.g. shapeBounds.Y 300 with bounds Y 0
	/// draws at -300. The clip then shows only the next part.
	/// </summary>
	private RectangleF GetDrawBounds(RectangleF bounds, RectangleF shapeBounds)
	{
		RectangleF result = bounds;
		result.Y -= shapeBounds.Y;
		result.Height += shapeBounds.Y;
		return result;
	}

	private RectangleF ClipBounds(RectangleF bounds, RectangleF shapeBounds)
	{
		RectangleF result = bounds;
		result.Height = Math.Min(result.Height, shapeBounds.Height);
		return result;
	}

	private void DrawWidget(PdfCanvas graphics, RectangleF clipBounds, RectangleF drawBounds, float scaleX, float scaleY)
	{
		if (graphics == null)
		{
			throw new ArgumentNullException("graphics");
		}
		// Save and Restore keep the clip and scaling from affecting later drawing on the same
		// canvas.
		PdfGraphicsState state = graphics.Save();
		try
		{
			graphics.SetClip(clipBounds);
			if (scaleX != 1f || scaleY != 1f)
			{
				graphics.ScaleTransform(scaleX, scaleY);
			}
			Widget().Draw(graphics, drawBounds.Location);
		}
		finally
		{
			graphics.Restore(state);
		}
	}

	/// <summary>
	/// Returns null when the widget does not raise the event, which callers treat as no cancel and
	/// no chosen page.
	/// </summary>
	private EndPageLayoutEventArgs RaiseEndPageLayout(LayoutState state)
	{
		EndPageLayoutEventArgs endPageLayoutEventArgs = null;
		if (Widget().RaiseEndPageLayout)
		{
			PdfLayoutResult layoutResult = GetLayoutResult(state);
			endPageLayoutEventArgs = new EndPageLayoutEventArgs(layoutResult);
			Widget().OnEndPageLayout(endPageLayoutEventArgs);
		}
		return endPageLayoutEventArgs;
	}

	/// <summary>
	/// The handler may replace the bounds by reference as well as cancel.
	/// </summary>
	private bool RaiseBeginPageLayout(PdfPageBase page, ref RectangleF bounds)
	{
		bool cancel = false;
		if (Widget().RaiseBeginPageLayout)
		{
			BeginPageLayoutEventArgs beginPageLayoutEventArgs = new BeginPageLayoutEventArgs(bounds, page);
			Widget().OnBeginPageLayout(beginPageLayoutEventArgs);
			cancel = beginPageLayoutEventArgs.Cancel;
			bounds = beginPageLayoutEventArgs.Bounds;
		}
		return cancel;
	}

	/// <summary>
	/// Hook for narrowing a slice that straddles the page end; the base returns the height
	/// unchanged.
	/// </summary>
	protected virtual float MeasureHeight(RectangleF bounds, RectangleF shapeBounds, PdfPageBase page)
	{
		return bounds.Height;
	}

	private struct LayoutState
	{
		public PdfPageBase Page;

		public RectangleF Bounds;

		public bool Finished;
	}
}
