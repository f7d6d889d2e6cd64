/*
 * Lays out a shape widget onto one or more PDF pages, drawing the part that fits on each page and
 * carrying the rest to the next. LayoutPage uses the page and bounds from the parameters.
 * LayoutHtml instead steps through the vertical offsets an HTML conversion provides. Both loops
 * repeat the same cycle: raise the begin event, call LayoutOnPage, raise the end event, then pick
 * the next page. LayoutOnPage resolves the bounds, clips and draws the shape, and reports how much
 * height it used. The offset index, exhaustion flag and remaining height are instance state shared
 * between LayoutHtml calls.
 */
using System;
using System.Drawing;
using System.Linq;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.HtmlToPdf;

internal partial class ShapeLayouter : LayouterBase
{
	public ShapeLayouter(PdfShapeWidget widget) : base(widget)
	{
	}

	public PdfShapeWidget ShapeWidget()
	{
		// Returns null when the element is not a PdfShapeWidget.
		return this.GetElement() as PdfShapeWidget;
	}

	protected override PdfLayoutResult LayoutPage(PdfLayoutParams param)
	{
		if (param == null)
			throw new ArgumentNullException("");
		PdfPageBase pdfPageBase = param.Page;
		RectangleF bounds = param.Bounds;
		RectangleF rectangleF = this.ShapeWidget().GetBounds();
		PdfTemplate pdfTemplate = this.ShapeWidget() as PdfTemplate;
		// A template rotated by 90 or 270 degrees takes up its height horizontally, so width and
		// height are swapped for layout.
		if (pdfTemplate != null
			&& (pdfTemplate.Rotation == PdfPageRotateAngle.RotateAngle90 || pdfTemplate.Rotation == PdfPageRotateAngle.RotateAngle270)
			&& pdfTemplate.Size.Width > 0f)
		{
			rectangleF = new RectangleF(rectangleF.X, rectangleF.Y, pdfTemplate.Size.Height, pdfTemplate.Size.Width);
		}
		// The location is reset to the origin so rectangleF.Y counts how much of the shape has
		// already been placed.
		rectangleF.Location = PointF.Empty;
		LayoutFragment fragment = default(LayoutFragment);
		fragment.Page = pdfPageBase;
		while (true)
		{
			bool cancel = this.RaiseBeginPageLayout(pdfPageBase, ref bounds);
			EndPageLayoutEventArgs endPageLayoutEventArgs = null;
			if (!cancel)
			{
				// fragment keeps its default empty bounds when the begin handler cancels, so the
				// loop then ends with an empty result.
				fragment = this.LayoutOnPage(pdfPageBase, bounds, rectangleF, param);
				endPageLayoutEventArgs = this.RaiseEndPageLayout(fragment);
				cancel = endPageLayoutEventArgs != null && endPageLayoutEventArgs.Cancel;
			}
			if (fragment.Finished || cancel)
				break;
			bounds = this.GetPaginateBounds(param);
			// Advances past the drawn height. For example, a 1000-high shape after an 800 fragment
			// leaves Y 800 and height 200.
			rectangleF = this.GetRemainingBounds(rectangleF, fragment);
			if (endPageLayoutEventArgs != null && endPageLayoutEventArgs.NextPage != null)
				pdfPageBase = endPageLayoutEventArgs.NextPage;
			else
				pdfPageBase = this.GetNextPage(pdfPageBase);
		}
		return this.CreateResult(fragment);
	}

	protected override PdfLayoutResult LayoutHtml(HtmlToPdfLayoutParams param)
	{
		if (param == null)
			throw new ArgumentNullException("");
		PdfLayoutParams pdfLayoutParams = new PdfLayoutParams();
		pdfLayoutParams.Bounds = param.Bounds;
		pdfLayoutParams.Format = param.Format;
		pdfLayoutParams.Page = param.Page;
		// With a single offset there is nothing to split by offset, so this uses the base Layout
		// with the converted parameters.
		if (param.VerticalOffsets.Length == 1)
			return this.Layout(pdfLayoutParams);

		PdfPageBase page = param.Page;
		RectangleF bounds = param.Bounds;
		RectangleF rectangleF = this.ShapeWidget().GetBounds();
		rectangleF.Location = PointF.Empty;
		PdfLayoutResult pdfLayoutResult = null;
		LayoutFragment fragment = default(LayoutFragment);
		fragment.Page = page;
		// When the page's Section.Count is 1, state left over from a previous call is cleared.
		if (param.Page.Section.Count == 1)
		{
			this.offsetsExhausted = false;
			this.verticalOffsetIndex = 0;
			this.remainingHeight = 0f;
		}

		int pass = 0;
		float overflow = 0f;
		float startHeight = 0f;
		float measuredHeight = 0f;
		int offsetCount = param.VerticalOffsets.Length;
		float[] offsets = param.VerticalOffsets;
		for (int index = 0; index < offsets.Length; index++)
		{
			float offset = offsets[index];
			// Repeats while the current offset index still points at this offset. The index only
			// changes at the end of each pass.
			while (param.VerticalOffsets[this.verticalOffsetIndex] == offset)
			{
				if (pass == 0)
				{
					// The first pass covers from the start Y down to the offset. With Y 50 and
					// offset 300 that is height 250, and remainingHeight drops by 250.
					bounds = new RectangleF(0f, param.Bounds.Y, 0f, offset - param.Bounds.Y);
					this.remainingHeight -= offset - param.Bounds.Y;
				}
				else if (this.offsetsExhausted)
				{
					bounds = RectangleF.Empty;
				}
				else
				{
					bounds = new RectangleF(0f, 0f, 0f, offset);
				}
				if (this.remainingHeight > 0f)
					bounds.Height += this.remainingHeight;
				// Clamps to the page client height and keeps the excess. A height of 900 on an 800
				// page gives overflow 100 and height 800.
				if (bounds.Height > page.GetClientSize().Height)
				{
					overflow = bounds.Height - page.GetClientSize().Height;
					bounds.Height = page.GetClientSize().Height;
				}
				else
				{
					overflow = 0f;
				}

				startHeight = bounds.Height;
				bool cancel = this.RaiseBeginPageLayout(page, ref bounds);
				EndPageLayoutEventArgs endPageLayoutEventArgs = null;
				if (offset < page.GetClientSize().Height && startHeight + overflow > page.GetClientSize().Height)
				{
					measuredHeight = this.MeasureHeight(bounds, rectangleF, page);
					// This sets the height to measuredHeight. The default MeasureHeight returns
					// the height unchanged.
					bounds.Height -= bounds.Height - measuredHeight;
				}
				if (!cancel)
				{
					fragment = this.LayoutOnPage(page, bounds, rectangleF, pdfLayoutParams);
					endPageLayoutEventArgs = this.RaiseEndPageLayout(fragment);
					cancel = endPageLayoutEventArgs != null && endPageLayoutEventArgs.Cancel;
				}
				// Height given but not used by this fragment, plus any clamped overflow, is
				// carried into the next pass.
				this.remainingHeight = bounds.Height - fragment.Bounds.Height;
				this.remainingHeight += overflow;
				if (fragment.Finished || cancel)
				{
					pdfLayoutResult = this.CreateResult(fragment);
					break;
				}

				bounds = this.GetPaginateBounds(pdfLayoutParams);
				rectangleF = this.GetRemainingBounds(rectangleF, fragment);
				if (endPageLayoutEventArgs != null && endPageLayoutEventArgs.NextPage != null)
					page = endPageLayoutEventArgs.NextPage;
				else
					page = this.GetNextPage(page);

				// Content that still does not fit is spread across further pages without raising
				// events. Each page takes at most one client height.
				if (offset < page.GetClientSize().Height && startHeight + this.remainingHeight > page.GetClientSize().Height)
				{
					this.remainingHeight += startHeight - measuredHeight;
					while (this.remainingHeight > 0f)
					{
						if (this.remainingHeight > page.GetClientSize().Height)
							bounds = new RectangleF(0f, 0f, 0f, page.GetClientSize().Height);
						else
							bounds = new RectangleF(0f, 0f, 0f, this.remainingHeight);
						fragment = this.LayoutOnPage(page, bounds, rectangleF, pdfLayoutParams);
						rectangleF.Y += fragment.Bounds.Height;
						rectangleF.Height -= fragment.Bounds.Height;
						this.remainingHeight -= fragment.Bounds.Height;
						// Rounding stops sub-point remainders from keeping the loop alive; 0.3
						// rounds to 0 and ends it.
						this.remainingHeight = (float)Math.Round((double)this.remainingHeight);
						if (endPageLayoutEventArgs != null && endPageLayoutEventArgs.NextPage != null)
							page = endPageLayoutEventArgs.NextPage;
						else
							page = this.GetNextPage(page);
					}
					this.remainingHeight = 0f;
					overflow = 0f;
				}

				this.verticalOffsetIndex++;
				pass++;
				// After the last offset the index stays on it, and later passes use empty bounds.
				if (this.verticalOffsetIndex == offsetCount)
				{
					this.verticalOffsetIndex--;
					this.offsetsExhausted = true;
					this.remainingHeight = 0f;
				}
			}
			if (fragment.Finished)
				return pdfLayoutResult;
		}
		return pdfLayoutResult;
	}

	protected virtual RectangleF ResolveBounds(PdfPageBase page, RectangleF bounds, RectangleF shapeBounds, PdfLayoutParams param)
	{
		if (page == null)
			throw new ArgumentNullException("");
		SizeF clientSize = page.Canvas.ClientSize;
		// A non-positive width or height is filled out to the client edge. X 20, width 0 and
		// client width 595 give 575.
		bounds.Width = bounds.Width > 0f ? bounds.Width : clientSize.Width - bounds.X;
		bounds.Height = bounds.Height > 0f ? bounds.Height : clientSize.Height - bounds.Y;
		return bounds;
	}

	private PdfLayoutResult CreateResult(LayoutFragment fragment)
	{
		PdfLayoutResult result = new PdfLayoutResult(fragment.Page, fragment.Bounds);
		return result;
	}

	private LayoutFragment LayoutOnPage(PdfPageBase page, RectangleF bounds, RectangleF rect, PdfLayoutParams param)
	{
		if (page == null)
			throw new ArgumentNullException("");
		if (param == null)
			throw new ArgumentNullException("");
		LayoutFragment fragment = default(LayoutFragment);
		bounds = this.ResolveBounds(page, bounds, rect, param);
		float scaleX = 1f;
		float scaleY = 1f;
		bool fits = this.FitsIn(bounds, rect);
		// One-page layout always draws. It scales the shape to the page size minus margins, for
		// example 500 wide into 450 gives 0.9.
		if (param.Format.Layout == PdfLayoutType.OnePage
			&& page.Section != null
			&& page.Section.PageSettings != null
			&& page.Section.PageSettings.Margins != null
			&& rect.Width > 0f
			&& rect.Height > 0f)
		{
			fits = true;
			SizeF size = page.ActualSize;
			float width = size.Width - page.Section.PageSettings.Margins.Left - page.Section.PageSettings.Margins.Right;
			size = page.ActualSize;
			float height = size.Height - page.Section.PageSettings.Margins.Top - page.Section.PageSettings.Margins.Bottom;
			scaleX = width / rect.Width;
			scaleY = height / rect.Height;
		}
		// With FitElement breaking, a shape that does not fit on the starting page is not drawn
		// there, so it moves whole to the next page.
		bool draw = param.Format.Break != PdfLayoutBreakType.FitElement
			|| fits
			|| !object.ReferenceEquals(page, param.Page);
		bool finished = false;
		if (draw)
		{
			RectangleF rectangleF = this.GetDrawBounds(bounds, rect);
			this.DrawShape(page.Canvas, bounds, rectangleF, scaleX, scaleY);
			fragment.Bounds = this.ClipHeight(bounds, rect);
			// The 0.01 tolerance treats tiny shortfalls from float error as finishing the shape.
			finished = bounds.Height + 0.01f >= rect.Height;
		}
		// One-page layout is always finished after a single page.
		fragment.Finished = finished || param.Format.Layout == PdfLayoutType.OnePage;
		fragment.Page = page;
		return fragment;
	}

	private RectangleF GetRemainingBounds(RectangleF bounds, LayoutFragment fragment)
	{
		RectangleF size = fragment.Bounds;
		bounds.Y += size.Height;
		bounds.Height -= size.Height;
		return bounds;
	}

	private bool FitsIn(RectangleF bounds, RectangleF rect)
	{
		return rect.Height <= bounds.Height + 0.01f;
	}

	private RectangleF GetDrawBounds(RectangleF bounds, RectangleF rect)
	{
		RectangleF rectangleF = bounds;
		// Shifts the drawing up by the part already placed, so only the next slice falls inside
		// the clip. With bounds Y 0 and rect.Y 800, drawing starts at −800.
		rectangleF.Y = rectangleF.Y - rect.Y;
		rectangleF.Height = rectangleF.Height + rect.Y;
		return rectangleF;
	}

	private RectangleF ClipHeight(RectangleF bounds, RectangleF rect)
	{
		RectangleF rectangleF = bounds;
		// The reported height never exceeds what is left of the shape.
		rectangleF.Height = Math.Min(rectangleF.Height, rect.Height);
		return rectangleF;
	}

	private void DrawShape(PdfCanvas canvas, RectangleF clipBounds, RectangleF drawBounds, float scaleX, float scaleY)
	{
		if (canvas == null)
			throw new ArgumentNullException("");
		// Saving and restoring the state keeps the clip and scale from affecting later drawing on
		// the canvas.
		PdfGraphicsState pdfGraphicsState = canvas.Save();
		try
		{
			canvas.SetClip(clipBounds);
			// A scale transform is applied only in the one-page case, where it differs from 1.
			if (scaleX != 1f || scaleY != 1f)
			{
				canvas.ScaleTransform(scaleX, scaleY);
			}
			this.ShapeWidget().Draw(canvas, drawBounds.Location);
		}
		finally
		{
			canvas.Restore(pdfGraphicsState);
		}
	}

	private EndPageLayoutEventArgs RaiseEndPageLayout(LayoutFragment fragment)
	{
		EndPageLayoutEventArgs endPageLayoutEventArgs = null;
		// The end event is raised only when the widget asks for it; otherwise null is returned and
		// the loops treat it as no cancel and no chosen next page.
		if (this.ShapeWidget().RaiseEndPageLayout)
		{
			PdfLayoutResult main = this.CreateResult(fragment);
			endPageLayoutEventArgs = new EndPageLayoutEventArgs(main);
			this.ShapeWidget().OnEndPageLayout(endPageLayoutEventArgs);
		}
		return endPageLayoutEventArgs;
	}

	private bool RaiseBeginPageLayout(PdfPageBase page, ref RectangleF bounds)
	{
		bool cancel = false;
		if (this.ShapeWidget().RaiseBeginPageLayout)
		{
			BeginPageLayoutEventArgs beginPageLayoutEventArgs = new BeginPageLayoutEventArgs(bounds, page);
			this.ShapeWidget().OnBeginPageLayout(beginPageLayoutEventArgs);
			cancel = beginPageLayoutEventArgs.Cancel;
			// The handler may replace the bounds, and they are written back to the caller through
			// the ref parameter.
			bounds = beginPageLayoutEventArgs.Bounds;
		}
		return cancel;
	}

	protected virtual float MeasureHeight(RectangleF bounds, RectangleF rect, PdfPageBase page)
	{
		// Returns the given height, which leaves the adjustment in LayoutHtml with no effect
		// unless a subclass overrides this.
		return bounds.Height;
	}
}
