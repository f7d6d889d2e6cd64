/*
 * Lays out a shape widget across one or more PDF pages, drawing on each page the slice that fits
 * its bounds and moving on until the whole shape height is placed or a handler cancels. LayoutPage
 * and LayoutHtml both loop over pages and call LayoutOnPage, which draws a clipped, shifted copy
 * of the widget and returns the consumed rectangle in a LayoutState. AdvanceBounds then moves the
 * shape's window down by that height. LayoutHtml also walks a list of vertical offsets, carrying
 * leftover height between passes in the fields ankj, ankk and ankl.
 */
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.HtmlToPdf;
using System;
using System.Drawing;

internal partial class PageLayouter : GridLayoutBase
{
	public PageLayouter(PdfShapeWidget shapeWidget)
		: base(shapeWidget)
	{
	}

	[System.Runtime.CompilerServices.SpecialName]
	public PdfShapeWidget GetShapeWidget()
	{
		return jvn() as PdfShapeWidget;
	}

	protected override PdfLayoutResult LayoutPage(PdfLayoutParams param)
	{
		if (param == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 10));
		}
		PdfPageBase pdfPageBase = param.Page;
		RectangleF bounds = param.Bounds;
		// Templates turned 90 or 270 degrees swap width and height, so a bwn of 200x500 yields
		// shape bounds 500 wide and 200 high.
		RectangleF shapeBounds = GetShapeWidget().GetBounds();
		PdfTemplate pdfTemplate = GetShapeWidget() as PdfTemplate;
		if (pdfTemplate != null
			&& (pdfTemplate.Rotation == PdfPageRotateAngle.RotateAngle270 || pdfTemplate.Rotation == PdfPageRotateAngle.RotateAngle90)
			&& pdfTemplate.bwn.Width > 0f)
		{
			shapeBounds = new RectangleF(shapeBounds.X, shapeBounds.Y, pdfTemplate.bwn.Height, pdfTemplate.bwn.Width);
		}
		// Shape bounds start at the origin, so Y counts how much of the shape has already been
		// laid out.
		shapeBounds.Location = PointF.Empty;
		LayoutState state = default(LayoutState);
		state.anko = pdfPageBase;
		while (true)
		{
			// A cancelled first page leaves state with only anko set, so the result carries that
			// page and an empty rectangle.
			bool cancel = OnBeginPageLayout(pdfPageBase, ref bounds);
			EndPageLayoutEventArgs endPageLayoutEventArgs = null;
			if (!cancel)
			{
				state = LayoutOnPage(pdfPageBase, bounds, shapeBounds, param);
				endPageLayoutEventArgs = OnEndPageLayout(state);
				cancel = endPageLayoutEventArgs != null && endPageLayoutEventArgs.Cancel;
			}
			if (state.ankq || cancel)
			{
				break;
			}
			// ankp is empty when LayoutOnPage skipped drawing, so the shape window stays put and
			// the whole shape is retried on the next page.
			bounds = jvn(param);
			shapeBounds = AdvanceBounds(shapeBounds, state);
			pdfPageBase = (endPageLayoutEventArgs != null && endPageLayoutEventArgs.NextPage != null)
				? endPageLayoutEventArgs.NextPage
				: jvq(pdfPageBase);
		}
		return GetLayoutResult(state);
	}

	protected override PdfLayoutResult LayoutHtml(HtmlToPdfLayoutParams param)
	{
		if (param == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 12));
		}
		PdfLayoutParams pdfLayoutParams = new PdfLayoutParams();
		pdfLayoutParams.Bounds = param.Bounds;
		pdfLayoutParams.Format = param.Format;
		pdfLayoutParams.Page = param.Page;
		// With a single offset there is nothing to split, so jvq handles the converted params
		// directly.
		if (param.VerticalOffsets.Length == 1)
		{
			return jvq(pdfLayoutParams);
		}
		PdfPageBase page = param.Page;
		RectangleF bounds = param.Bounds;
		RectangleF shapeBounds = GetShapeWidget().GetBounds();
		shapeBounds.Location = PointF.Empty;
		PdfLayoutResult result = null;
		LayoutState state = default(LayoutState);
		state.anko = page;
		// The carry-over fields are reset only for a one-page section; otherwise values from
		// earlier calls keep feeding this one.
		if (param.Page.Section.Count == 1)
		{
			ankl = false;
			ankj = 0;
			ankk = 0f;
		}
		int layoutCount = 0;
		float overflow = 0f;
		float boundsHeight = 0f;
		float fittedHeight = 0f;
		int offsetCount = param.VerticalOffsets.Length;
		float[] verticalOffsets = param.VerticalOffsets;
		for (int index = 0; index < verticalOffsets.Length; index++)
		{
			float verticalOffset = verticalOffsets[index];
			// Repeats while the offset at ankj still equals this offset; ankj moves forward each
			// pass and is pinned at the last index further down.
			while (param.VerticalOffsets[ankj] == verticalOffset)
			{
				if (layoutCount != 0)
				{
					if (ankl)
					{
						bounds = RectangleF.Empty;
					}
					else
					{
						// Once ankl is set the bounds are empty, so ComputePageBounds falls back
						// to the full client area.
						bounds = new RectangleF(0f, 0f, 0f, verticalOffset);
					}
				}
				else
				{
					// The first slice spans from the start Y to the offset, e.g. Y 50 and offset
					// 300 give height 250, which is also taken off ankk.
					bounds = new RectangleF(0f, param.Bounds.Y, 0f, verticalOffset - param.Bounds.Y);
					ankk -= verticalOffset - param.Bounds.Y;
				}
				if (ankk > 0f)
				{
					bounds.Height += ankk;
				}
				// Excess above the client height is kept as overflow, e.g. 900 against 800 leaves
				// height 800 and overflow 100.
				if (bounds.Height > page.GetClientSize().Height)
				{
					overflow = bounds.Height - page.GetClientSize().Height;
					bounds.Height = page.GetClientSize().Height;
				}
				else
				{
					overflow = 0f;
				}
				boundsHeight = bounds.Height;
				bool cancel = OnBeginPageLayout(page, ref bounds);
				EndPageLayoutEventArgs endPageLayoutEventArgs = null;
				// The offset lies on this page but the slice plus overflow does not fit, so the
				// height is cut to ComputeHeight, which by default returns it unchanged.
				if (verticalOffset < page.GetClientSize().Height && boundsHeight + overflow > page.GetClientSize().Height)
				{
					fittedHeight = ComputeHeight(bounds, shapeBounds, page);
					bounds.Height -= bounds.Height - fittedHeight;
				}
				if (!cancel)
				{
					state = LayoutOnPage(page, bounds, shapeBounds, pdfLayoutParams);
					endPageLayoutEventArgs = OnEndPageLayout(state);
					cancel = endPageLayoutEventArgs != null && endPageLayoutEventArgs.Cancel;
				}
				// Unused height on this page plus any overflow carries into the next slice through
				// the check above.
				ankk = bounds.Height - state.ankp.Height;
				ankk += overflow;
				if (state.ankq || cancel)
				{
					result = GetLayoutResult(state);
					break;
				}
				bounds = jvn(pdfLayoutParams);
				shapeBounds = AdvanceBounds(shapeBounds, state);
				page = (endPageLayoutEventArgs != null && endPageLayoutEventArgs.NextPage != null)
					? endPageLayoutEventArgs.NextPage
					: jvq(page);
				// Spills the remaining height over as many pages as needed, at most one client
				// height per page, moving the shape window by each consumed height. Rounding stops
				// tiny float remainders from forcing extra passes.
				if (verticalOffset < page.GetClientSize().Height && boundsHeight + ankk > page.GetClientSize().Height)
				{
					ankk += boundsHeight - fittedHeight;
					while (ankk > 0f)
					{
						if (ankk > page.GetClientSize().Height)
						{
							bounds = new RectangleF(0f, 0f, 0f, page.GetClientSize().Height);
						}
						else
						{
							bounds = new RectangleF(0f, 0f, 0f, ankk);
						}
						state = LayoutOnPage(page, bounds, shapeBounds, pdfLayoutParams);
						shapeBounds.Y += state.ankp.Height;
						shapeBounds.Height -= state.ankp.Height;
						ankk -= state.ankp.Height;
						ankk = (float)Math.Round(ankk);
						page = (endPageLayoutEventArgs != null && endPageLayoutEventArgs.NextPage != null)
							? endPageLayoutEventArgs.NextPage
							: jvq(page);
					}
					ankk = 0f;
					overflow = 0f;
				}
				ankj++;
				layoutCount++;
				// After the last offset, ankj stays on it and ankl makes later passes use the full
				// page.
				if (ankj == offsetCount)
				{
					ankj--;
					ankl = true;
					ankk = 0f;
				}
			}
			if (state.ankq)
			{
				return result;
			}
		}
		return result;
	}

	protected virtual RectangleF ComputePageBounds(PdfPageBase page, RectangleF bounds, RectangleF shapeBounds, PdfLayoutParams param)
	{
		if (page == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 1));
		}
		SizeF clientSize = page.Canvas.ClientSize;
		// Non-positive sizes fill the page from the origin, e.g. client 500x700 and bounds
		// (20,30,0,0) give 480x670.
		bounds.Width = ((bounds.Width > 0f) ? bounds.Width : (clientSize.Width - bounds.X));
		bounds.Height = ((bounds.Height > 0f) ? bounds.Height : (clientSize.Height - bounds.Y));
		return bounds;
	}

	private PdfLayoutResult GetLayoutResult(LayoutState state)
	{
		return new PdfLayoutResult(state.anko, state.ankp);
	}

	private LayoutState LayoutOnPage(PdfPageBase page, RectangleF bounds, RectangleF shapeBounds, PdfLayoutParams param)
	{
		if (page == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 3));
		}
		if (param == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 3));
		}
		LayoutState state = default(LayoutState);
		bounds = ComputePageBounds(page, bounds, shapeBounds, param);
		float scaleX = 1f;
		float scaleY = 1f;
		bool fits = FitsHeight(bounds, shapeBounds);
		// OnePage scales the shape into the page area inside the margins, each axis on its own:
		// page 612x792, 36pt margins and shape 1080x360 give scaleX 0.5 and scaleY 2.
		if (param.Format.Layout == PdfLayoutType.OnePage
			&& page.Section != null
			&& page.Section.PageSettings != null
			&& page.Section.PageSettings.Margins != null
			&& shapeBounds.Width > 0f
			&& shapeBounds.Height > 0f)
		{
			fits = true;
			float width = page.ActualSize.Width - page.Section.PageSettings.Margins.Left - page.Section.PageSettings.Margins.Right;
			float height = page.ActualSize.Height - page.Section.PageSettings.Margins.Top - page.Section.PageSettings.Margins.Bottom;
			scaleX = width / shapeBounds.Width;
			scaleY = height / shapeBounds.Height;
		}
		// With FitElement, a shape that does not fit is skipped only on the starting page; later
		// pages always draw.
		bool draw = param.Format.Break != PdfLayoutBreakType.FitElement || fits || page != param.Page;
		bool finished = false;
		if (draw)
		{
			RectangleF drawBounds = GetDrawBounds(bounds, shapeBounds);
			DrawShape(page.Canvas, bounds, drawBounds, scaleX, scaleY);
			state.ankp = ClipHeight(bounds, shapeBounds);
			// Done when the page height covers the remaining shape height, within a 0.01
			// tolerance.
			finished = bounds.Height + 0.01f >= shapeBounds.Height;
		}
		// OnePage always ends after the first page.
		state.ankq = finished || param.Format.Layout == PdfLayoutType.OnePage;
		state.anko = page;
		return state;
	}

	private RectangleF AdvanceBounds(RectangleF bounds, LayoutState state)
	{
		RectangleF layoutBounds = state.ankp;
		bounds.Y += layoutBounds.Height;
		bounds.Height -= layoutBounds.Height;
		return bounds;
	}

	private bool FitsHeight(RectangleF bounds, RectangleF shapeBounds)
	{
		return shapeBounds.Height <= bounds.Height + 0.01f;
	}

	private RectangleF GetDrawBounds(RectangleF bounds, RectangleF shapeBounds)
	{
		// Shifts the drawing up by the height already laid out, e.g. shape Y 300 puts it at -300,
		// so earlier parts fall outside the clip.
		RectangleF result = bounds;
		result.Y -= shapeBounds.Y;
		result.Height += shapeBounds.Y;
		return result;
	}

	private RectangleF ClipHeight(RectangleF bounds, RectangleF shapeBounds)
	{
		RectangleF result = bounds;
		// Consumed height is the smaller of the page bounds and the remaining shape height.
		result.Height = Math.Min(result.Height, shapeBounds.Height);
		return result;
	}

	private void DrawShape(PdfCanvas canvas, RectangleF clipBounds, RectangleF drawBounds, float scaleX, float scaleY)
	{
		if (canvas == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 13));
		}
		// The restore in finally keeps clip and scale from reaching later canvas drawing, even if
		// Draw throws.
		PdfGraphicsState pdfGraphicsState = canvas.Save();
		try
		{
			canvas.SetClip(clipBounds);
			// Scaling is applied after clipping, so the clip stays in unscaled page coordinates
			// while the draw location is scaled.
			if (scaleX != 1f || scaleY != 1f)
			{
				canvas.ScaleTransform(scaleX, scaleY);
			}
			GetShapeWidget().Draw(canvas, drawBounds.Location);
		}
		finally
		{
			canvas.Restore(pdfGraphicsState);
		}
	}

	private EndPageLayoutEventArgs OnEndPageLayout(LayoutState state)
	{
		EndPageLayoutEventArgs endPageLayoutEventArgs = null;
		// Without the flag no args are built and null is returned, so callers fall back to jvq for
		// the next page.
		if (GetShapeWidget().RaiseEndPageLayout)
		{
			PdfLayoutResult args = GetLayoutResult(state);
			endPageLayoutEventArgs = new EndPageLayoutEventArgs(args);
			GetShapeWidget().btw(endPageLayoutEventArgs);
		}
		return endPageLayoutEventArgs;
	}

	private bool OnBeginPageLayout(PdfPageBase page, ref RectangleF bounds)
	{
		bool cancel = false;
		if (GetShapeWidget().RaiseBeginPageLayout)
		{
			BeginPageLayoutEventArgs beginPageLayoutEventArgs = new BeginPageLayoutEventArgs(bounds, page);
			GetShapeWidget().btw(beginPageLayoutEventArgs);
			cancel = beginPageLayoutEventArgs.Cancel;
			// The handler's bounds are copied back whether or not it cancelled.
			bounds = beginPageLayoutEventArgs.Bounds;
		}
		return cancel;
	}

	protected virtual float ComputeHeight(RectangleF bounds, RectangleF shapeBounds, PdfPageBase page)
	{
		return bounds.Height;
	}
}
