/*
 * Lays out a shape widget over one or more PDF pages, drawing on each page only the slice of the
 * widget that fits in that page's bounds. Layout repeats a cycle until the widget is complete or a
 * handler cancels: raise the begin event, call LayoutOnPage, raise the end event, then move the
 * widget bounds past the drawn area. LayoutHtml runs the same cycle once for each entry in the
 * HTML vertical offsets. It keeps the offset index dxb, the carried height dxc and the flag dxd in
 * fields, so they persist between calls. LayoutOnPage resolves the bounds, picks a scale, and
 * draws through DrawWidget under a saved graphics state.
 */
using System;
using System.Drawing;
using LanvoDex;
using LanvoDex.ColorSpace;
using LanvoDex.Graphics;
using LanvoDex.HtmlToPdf;

internal partial class ShapeWidgetLayouter : ElementLayouterBase
{
	public ShapeWidgetLayouter(PdfShapeWidget widget) : base(widget)
	{
	}

	public PdfShapeWidget Widget()
	{
		// Yields null when dwx() returns something that is not a PdfShapeWidget.
		return dwx() as PdfShapeWidget;
	}

	protected override PdfLayoutResult Layout(PdfLayoutParams layoutParams)
	{
		if (layoutParams == null)
		{
			throw new ArgumentNullException(PdfICCColor.b("", 13));
		}
		PdfPageBase pdfPageBase = layoutParams.Page;
		RectangleF rectangleF = layoutParams.Bounds;
		RectangleF rectangleF2 = this.Widget().GetBounds();
		PdfTemplate template = this.Widget() as PdfTemplate;
		// A template turned 90 or 270 degrees is measured with the width and height of akja
		// swapped.
		bool rotated = template != null
			&& (template.Rotation == PdfPageRotateAngle.RotateAngle270 || template.Rotation == PdfPageRotateAngle.RotateAngle90)
			&& template.akja.Width > 0f;
		if (rotated)
		{
			rectangleF2 = new RectangleF(rectangleF2.X, rectangleF2.Y, template.akja.Height, template.akja.Width);
		}
		// Widget bounds are made relative, so Y counts how far into the widget layout has reached.
		rectangleF2.Location = PointF.Empty;
		ShapeWidgetLayouter.LayoutState state = default(ShapeWidgetLayouter.LayoutState);
		state.Page2 = pdfPageBase;
		while (true)
		{
			bool cancel = this.FireBeginPageLayout(pdfPageBase, ref rectangleF);
			EndPageLayoutEventArgs endArgs = null;
			if (!cancel)
			{
				state = this.LayoutOnPage(pdfPageBase, rectangleF, rectangleF2, layoutParams);
				endArgs = this.FireEndPageLayout(state);
				cancel = endArgs != null && endArgs.Cancel;
			}
			if (state.IsComplete || cancel)
			{
				break;
			}
			// After the first page, bounds come from dwx(layoutParams) rather than from the
			// caller's Bounds.
			rectangleF = this.dwx(layoutParams);
			rectangleF2 = this.ShiftBounds(rectangleF2, state);
			// A NextPage set by an end-event handler takes priority over the page from dxa.
			pdfPageBase = (endArgs != null && endArgs.NextPage != null) ? endArgs.NextPage : this.dxa(pdfPageBase);
		}
		return this.CreateResult(state);
	}

	protected override PdfLayoutResult LayoutHtml(HtmlToPdfLayoutParams htmlParams)
	{
		if (htmlParams == null)
		{
			throw new ArgumentNullException(PdfICCColor.b("", 3));
		}
		PdfLayoutParams layoutParams = new PdfLayoutParams();
		layoutParams.Bounds = htmlParams.Bounds;
		layoutParams.Format = htmlParams.Format;
		layoutParams.Page = htmlParams.Page;
		// With a single offset there is nothing to split, so the call goes to the dxa overload.
		if (htmlParams.VerticalOffsets.Length == 1)
		{
			return this.dxa(layoutParams);
		}
		PdfPageBase pdfPageBase = htmlParams.Page;
		RectangleF rectangleF = htmlParams.Bounds;
		RectangleF rectangleF2 = this.Widget().GetBounds();
		rectangleF2.Location = PointF.Empty;
		PdfLayoutResult pdfLayoutResult = null;
		ShapeWidgetLayouter.LayoutState state = default(ShapeWidgetLayouter.LayoutState);
		state.Page2 = pdfPageBase;
		// A section with one page starts a fresh conversion, so the shared fields are reset.
		if (htmlParams.Page.Section.Count == 1)
		{
			this.dxd = false;
			this.dxb = 0;
			this.dxc = 0f;
		}
		int pageIndex = 0;
		float overflow = 0f;
		float requestedHeight = 0f;
		float measuredHeight = 0f;
		int offsetCount = htmlParams.VerticalOffsets.Length;
		float[] offsets = htmlParams.VerticalOffsets;
		for (int i = 0; i < offsets.Length; i++)
		{
			float offset = offsets[i];
			// The inner loop runs while the offset at the shared index dxb equals the current
			// offset; each pass advances dxb.
			while (htmlParams.VerticalOffsets[this.dxb] == offset)
			{
				if (pageIndex == 0)
				{
					RectangleF bounds = htmlParams.Bounds;
					// The first page gets the band from bounds.Y down to the offset. For example,
					// Y 100 and offset 700 give height 600, and dxc drops by 600.
					rectangleF = new RectangleF(0f, bounds.Y, 0f, offset - bounds.Y);
					this.dxc -= offset - bounds.Y;
				}
				else if (this.dxd)
				{
					rectangleF = RectangleF.Empty;
				}
				else
				{
					rectangleF = new RectangleF(0f, 0f, 0f, offset);
				}
				if (this.dxc > 0f)
				{
					rectangleF.Height += this.dxc;
				}
				// Height beyond the page client area is clipped and kept in overflow. For example,
				// 900 against a client height of 800 leaves overflow 100.
				if (rectangleF.Height > pdfPageBase.GetClientSize().Height)
				{
					overflow = rectangleF.Height - pdfPageBase.GetClientSize().Height;
					rectangleF.Height = pdfPageBase.GetClientSize().Height;
				}
				else
				{
					overflow = 0f;
				}
				requestedHeight = rectangleF.Height;
				bool cancel = this.FireBeginPageLayout(pdfPageBase, ref rectangleF);
				EndPageLayoutEventArgs endArgs = null;
				if (offset < pdfPageBase.GetClientSize().Height && requestedHeight + overflow > pdfPageBase.GetClientSize().Height)
				{
					measuredHeight = this.MeasureHeight(rectangleF, rectangleF2, pdfPageBase);
					// This sets Height to measuredHeight. The base MeasureHeight returns the
					// height unchanged.
					rectangleF.Height -= rectangleF.Height - measuredHeight;
				}
				if (!cancel)
				{
					state = this.LayoutOnPage(pdfPageBase, rectangleF, rectangleF2, layoutParams);
					endArgs = this.FireEndPageLayout(state);
					cancel = endArgs != null && endArgs.Cancel;
				}
				// dxc carries the part of the band that was not drawn, plus any overflow, to the
				// next page.
				this.dxc = rectangleF.Height - state.Area.Height;
				this.dxc += overflow;
				if (state.IsComplete || cancel)
				{
					pdfLayoutResult = this.CreateResult(state);
					break;
				}
				rectangleF = this.dwx(layoutParams);
				rectangleF2 = this.ShiftBounds(rectangleF2, state);
				pdfPageBase = (endArgs != null && endArgs.NextPage != null) ? endArgs.NextPage : this.dxa(pdfPageBase);
				// When the carried height still exceeds the new page, it is drawn in client-height
				// slices until dxc reaches zero.
				if (offset < pdfPageBase.GetClientSize().Height && requestedHeight + this.dxc > pdfPageBase.GetClientSize().Height)
				{
					this.dxc += requestedHeight - measuredHeight;
					while (this.dxc > 0f)
					{
						if (this.dxc > pdfPageBase.GetClientSize().Height)
						{
							rectangleF = new RectangleF(0f, 0f, 0f, pdfPageBase.GetClientSize().Height);
						}
						else
						{
							rectangleF = new RectangleF(0f, 0f, 0f, this.dxc);
						}
						state = this.LayoutOnPage(pdfPageBase, rectangleF, rectangleF2, layoutParams);
						rectangleF2.Y += state.Area.Height;
						rectangleF2.Height -= state.Area.Height;
						this.dxc -= state.Area.Height;
						// Rounding removes float residue that could otherwise keep the loop
						// running on a tiny remainder.
						this.dxc = (float)Math.Round((double)this.dxc);
						pdfPageBase = (endArgs != null && endArgs.NextPage != null) ? endArgs.NextPage : this.dxa(pdfPageBase);
					}
					this.dxc = 0f;
					overflow = 0f;
				}
				this.dxb++;
				pageIndex++;
				// After the last offset, dxb stays on the final index and dxd makes later pages
				// use an empty rectangle.
				if (this.dxb == offsetCount)
				{
					this.dxb--;
					this.dxd = true;
					this.dxc = 0f;
				}
			}
			if (state.IsComplete)
			{
				break;
			}
		}
		// This is null unless a page completed the widget or a handler cancelled.
		return pdfLayoutResult;
	}

	protected virtual RectangleF ResolveBounds(PdfPageBase page, RectangleF bounds, RectangleF widgetBounds, PdfLayoutParams layoutParams)
	{
		if (page == null)
		{
			throw new ArgumentNullException(PdfICCColor.b("", 18));
		}
		SizeF clientSize = page.Canvas.ClientSize;
		// A non-positive size means the rest of the client area. For example, X 50 with client
		// width 500 gives width 450.
		bounds.Width = ((bounds.Width > 0f) ? bounds.Width : (clientSize.Width - bounds.X));
		bounds.Height = ((bounds.Height > 0f) ? bounds.Height : (clientSize.Height - bounds.Y));
		return bounds;
	}

	private PdfLayoutResult CreateResult(ShapeWidgetLayouter.LayoutState state)
	{
		return new PdfLayoutResult(state.Page2, state.Area);
	}

	private ShapeWidgetLayouter.LayoutState LayoutOnPage(PdfPageBase page, RectangleF bounds, RectangleF widgetBounds, PdfLayoutParams layoutParams)
	{
		if (page == null)
		{
			throw new ArgumentNullException(PdfICCColor.b("", 13));
		}
		if (layoutParams == null)
		{
			throw new ArgumentNullException(PdfICCColor.b("", 13));
		}
		ShapeWidgetLayouter.LayoutState state = default(ShapeWidgetLayouter.LayoutState);
		bounds = this.ResolveBounds(page, bounds, widgetBounds, layoutParams);
		float scaleX = 1f;
		float scaleY = 1f;
		bool fits = this.FitsIn(bounds, widgetBounds);
		// OnePage layout scales the widget to the page size minus margins. For example, a 612 page
		// width with margins of 36 leaves 540, and a widget 1080 wide gets scaleX 0.5.
		bool fitOnePage = layoutParams.Format.Layout == PdfLayoutType.OnePage
			&& page.Section != null
			&& page.Section.PageSettings != null
			&& page.Section.PageSettings.Margins != null
			&& widgetBounds.Width > 0f
			&& widgetBounds.Height > 0f;
		if (fitOnePage)
		{
			fits = true;
			SizeF actualSize = page.ActualSize;
			float availableWidth = actualSize.Width - page.Section.PageSettings.Margins.Left - page.Section.PageSettings.Margins.Right;
			SizeF actualSize2 = page.ActualSize;
			float availableHeight = actualSize2.Height - page.Section.PageSettings.Margins.Top - page.Section.PageSettings.Margins.Bottom;
			scaleX = availableWidth / widgetBounds.Width;
			scaleY = availableHeight / widgetBounds.Height;
		}
		// With FitElement, a widget that does not fit is not drawn on the first page. Area stays
		// empty, so the next page receives the whole widget.
		bool draw = layoutParams.Format.Break != PdfLayoutBreakType.FitElement || fits || page != layoutParams.Page;
		bool complete = false;
		if (draw)
		{
			RectangleF srcRect = this.GetSourceRectangle(bounds, widgetBounds);
			this.DrawWidget(page.Canvas, bounds, srcRect, scaleX, scaleY);
			state.Area = this.GetDrawnArea(bounds, widgetBounds);
			// The 0.01 tolerance absorbs float error. For example, a 300 band still completes a
			// widget 300.005 tall.
			complete = bounds.Height + 0.01f >= widgetBounds.Height;
		}
		// OnePage always completes after a single page.
		state.IsComplete = complete || layoutParams.Format.Layout == PdfLayoutType.OnePage;
		state.Page2 = page;
		return state;
	}

	private RectangleF ShiftBounds(RectangleF bounds, ShapeWidgetLayouter.LayoutState state)
	{
		RectangleF area = state.Area;
		// For example, bounds Y 0 and height 1000 with 700 drawn become Y 700 and height 300.
		bounds.Y += area.Height;
		bounds.Height -= area.Height;
		return bounds;
	}

	private bool FitsIn(RectangleF bounds, RectangleF widgetBounds)
	{
		// Uses the same 0.01 tolerance as the completion check in LayoutOnPage.
		return widgetBounds.Height <= bounds.Height + 0.01f;
	}

	private RectangleF GetSourceRectangle(RectangleF bounds, RectangleF widgetBounds)
	{
		// Moves the drawing origin up by the part already laid out. For example, a widget at Y 700
		// drawn into bounds at Y 20 starts at -680.
		bounds.Y -= widgetBounds.Y;
		bounds.Height += widgetBounds.Y;
		return bounds;
	}

	private RectangleF GetDrawnArea(RectangleF bounds, RectangleF widgetBounds)
	{
		// The drawn area never exceeds the widget's remaining height.
		bounds.Height = Math.Min(bounds.Height, widgetBounds.Height);
		return bounds;
	}

	private void DrawWidget(PdfCanvas canvas, RectangleF bounds, RectangleF srcRect, float scaleX, float scaleY)
	{
		if (canvas == null)
		{
			throw new ArgumentNullException(PdfICCColor.b("", 16));
		}
		PdfGraphicsState pdfGraphicsState = canvas.Save();
		try
		{
			// The clip keeps the parts of the widget outside this page's slice from being painted.
			canvas.SetClip(bounds);
			bool scaled = scaleX != 1f || scaleY != 1f;
			if (scaled)
			{
				canvas.ScaleTransform(scaleX, scaleY);
			}
			this.Widget().Draw(canvas, srcRect.Location);
		}
		finally
		{
			// Restoring in finally removes the clip and the scale even if Draw throws.
			canvas.Restore(pdfGraphicsState);
		}
	}

	private EndPageLayoutEventArgs FireEndPageLayout(ShapeWidgetLayouter.LayoutState state)
	{
		EndPageLayoutEventArgs endPageLayoutEventArgs = null;
		bool endPageLayout = this.Widget().RaiseEndPageLayout;
		if (endPageLayout)
		{
			PdfLayoutResult pdfLayoutResult = this.CreateResult(state);
			endPageLayoutEventArgs = new EndPageLayoutEventArgs(pdfLayoutResult);
			// The result is built from the same state that the layout loop then checks.
			this.Widget().bmd(endPageLayoutEventArgs);
		}
		return endPageLayoutEventArgs;
	}

	private bool FireBeginPageLayout(PdfPageBase page, ref RectangleF bounds)
	{
		bool result = false;
		bool beginPageLayout = this.Widget().RaiseBeginPageLayout;
		if (beginPageLayout)
		{
			BeginPageLayoutEventArgs beginPageLayoutEventArgs = new BeginPageLayoutEventArgs(bounds, page);
			this.Widget().bmd(beginPageLayoutEventArgs);
			result = beginPageLayoutEventArgs.Cancel;
			// Handlers may replace the bounds, and the caller's rectangle is updated through ref.
			bounds = beginPageLayoutEventArgs.Bounds;
		}
		return result;
	}

	protected virtual float MeasureHeight(RectangleF bounds, RectangleF widgetBounds, PdfPageBase page)
	{
		// The base version leaves the height as it is; overrides can shrink it to a measured
		// content height.
		return bounds.Height;
	}
}
