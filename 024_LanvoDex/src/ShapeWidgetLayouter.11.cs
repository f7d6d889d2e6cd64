/*
 * Lays out a shape widget over one or more PDF pages by drawing it clipped to each page's area and
 * carrying the undrawn lower part to the next page. Each page step raises the begin-page event,
 * which may cancel or replace the bounds, then calls LayoutOnPage to draw and report the used
 * height. It then raises the end-page event, which may cancel or name the next page, and
 * GetRemainingBounds moves the shape window down by the used height. LayoutHtml repeats this per
 * vertical offset, sharing pageBreakPending, offsetIndex and remainingHeight across calls.
 */
using System;
using System.Drawing;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.HtmlToPdf;

internal partial class ShapeWidgetLayouter : GridLayoutBase
{
	[System.Runtime.CompilerServices.SpecialName]
	public PdfShapeWidget Widget() => GetElement() as PdfShapeWidget;

	public ShapeWidgetLayouter(PdfShapeWidget A_0)
		: base(A_0)
	{
	}

	protected override PdfLayoutResult Layout(PdfLayoutParams layoutParams)
	{
		if (layoutParams == null)
		{
			throw new ArgumentNullException("layoutParams");
		}
		PdfPageBase page = layoutParams.Page;
		RectangleF bounds = layoutParams.Bounds;
		RectangleF shapeBounds = Widget().GetBounds();
		PdfTemplate pdfTemplate = Widget() as PdfTemplate;
		// A template rotated by 90 or 270 degrees swaps its original width and height, so an
		// original 200x100 is laid out 200 tall.
		if (pdfTemplate != null
			&& (pdfTemplate.Rotation == PdfPageRotateAngle.RotateAngle270 || pdfTemplate.Rotation == PdfPageRotateAngle.RotateAngle90)
			&& pdfTemplate.OriginalSize.Width > 0f)
		{
			shapeBounds = new RectangleF(shapeBounds.X, shapeBounds.Y, pdfTemplate.OriginalSize.Height, pdfTemplate.OriginalSize.Width);
		}
		// With the location zeroed, shapeBounds.Y measures how much of the shape is already drawn,
		// and GetRemainingBounds advances it.
		shapeBounds.Location = PointF.Empty;
		LayoutState state = default(LayoutState);
		state.Page = page;
		while (true)
		{
			bool cancel = RaiseBeginPageLayout(page, ref bounds);
			EndPageLayoutEventArgs endPageLayoutEventArgs = null;
			if (!cancel)
			{
				state = LayoutOnPage(page, bounds, shapeBounds, layoutParams);
				endPageLayoutEventArgs = RaiseEndPageLayout(state);
				cancel = endPageLayoutEventArgs != null && endPageLayoutEventArgs.Cancel;
			}
			// If cancelled before LayoutOnPage ran, state still holds the previous page's result,
			// or the start page set above.
			if (state.Finished || cancel)
			{
				break;
			}
			// Continuation pages use GetPaintBounds rather than the caller's original bounds.
			bounds = GetPaintBounds(layoutParams);
			shapeBounds = GetRemainingBounds(shapeBounds, state);
			if (endPageLayoutEventArgs != null && endPageLayoutEventArgs.NextPage != null)
			{
				page = endPageLayoutEventArgs.NextPage;
			}
			else
			{
				page = GetNextPage(page);
			}
		}
		return GetLayoutResult(state);
	}

	protected override PdfLayoutResult LayoutHtml(HtmlToPdfLayoutParams layoutParams)
	{
		if (layoutParams == null)
		{
			throw new ArgumentNullException("layoutParams");
		}
		PdfLayoutParams pageLayoutParams = new PdfLayoutParams();
		pageLayoutParams.Bounds = layoutParams.Bounds;
		pageLayoutParams.Format = layoutParams.Format;
		pageLayoutParams.Page = layoutParams.Page;
		// A single offset needs no splitting, so the plain page layout runs instead.
		if (layoutParams.VerticalOffsets.Length == 1)
		{
			return RunLayout(pageLayoutParams);
		}
		PdfPageBase page = layoutParams.Page;
		RectangleF bounds = layoutParams.Bounds;
		RectangleF shapeBounds = Widget().GetBounds();
		shapeBounds.Location = PointF.Empty;
		PdfLayoutResult result = null;
		LayoutState state = default(LayoutState);
		state.Page = page;
		// These are reset only while the section has one page; otherwise values from the previous
		// call carry on.
		if (layoutParams.Page.Section.Count == 1)
		{
			pageBreakPending = false;
			offsetIndex = 0;
			remainingHeight = 0f;
		}
		int pass = 0;
		float overflow = 0f;
		float boundsHeight = 0f;
		float availableHeight = 0f;
		int offsetCount = layoutParams.VerticalOffsets.Length;
		float[] verticalOffsets = layoutParams.VerticalOffsets;
		for (int index = 0; index < verticalOffsets.Length; index++)
		{
			float offset = verticalOffsets[index];
			// offsetIndex normally advances once per pass; once pinned to the last entry, this
			// loop repeats for the last offset until the layout finishes or is cancelled.
			while (layoutParams.VerticalOffsets[offsetIndex] == offset)
			{
				if (pass == 0)
				{
					// The first pass spans from the layout top to the offset: Bounds.Y 50 and
					// offset 300 give height 250, also taken off remainingHeight.
					bounds = new RectangleF(0f, layoutParams.Bounds.Y, 0f, offset - layoutParams.Bounds.Y);
					remainingHeight -= offset - layoutParams.Bounds.Y;
				}
				else if (pageBreakPending)
				{
					// Empty bounds make ResolveBounds extend width and height to the whole client
					// area.
					bounds = RectangleF.Empty;
				}
				else
				{
					bounds = new RectangleF(0f, 0f, 0f, offset);
				}
				if (remainingHeight > 0f)
				{
					bounds.Height += remainingHeight;
				}
				// Height is capped at the page client height and the excess kept: 900 on an 800
				// page gives 800 and an overflow of 100.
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
				bool cancel = RaiseBeginPageLayout(page, ref bounds);
				EndPageLayoutEventArgs endPageLayoutEventArgs = null;
				// This subtraction sets the height to GetAvailableHeight, which by default returns
				// it unchanged.
				if (offset < page.GetClientSize().Height && boundsHeight + overflow > page.GetClientSize().Height)
				{
					availableHeight = GetAvailableHeight(bounds, shapeBounds, page);
					bounds.Height -= bounds.Height - availableHeight;
				}
				if (!cancel)
				{
					state = LayoutOnPage(page, bounds, shapeBounds, pageLayoutParams);
					endPageLayoutEventArgs = RaiseEndPageLayout(state);
					cancel = endPageLayoutEventArgs != null && endPageLayoutEventArgs.Cancel;
				}
				// The unused part of the bounds plus any overflow is carried into the next pass.
				remainingHeight = bounds.Height - state.Bounds.Height;
				remainingHeight += overflow;
				if (state.Finished || cancel)
				{
					result = GetLayoutResult(state);
					break;
				}
				bounds = GetPaintBounds(pageLayoutParams);
				shapeBounds = GetRemainingBounds(shapeBounds, state);
				if (endPageLayoutEventArgs != null && endPageLayoutEventArgs.NextPage != null)
				{
					page = endPageLayoutEventArgs.NextPage;
				}
				else
				{
					page = GetNextPage(page);
				}
				// Content taller than the page is drawn in page-sized pieces, each moving the
				// shape window down by the height used. Rounding stops the loop on a tiny
				// fractional remainder.
				if (offset < page.GetClientSize().Height && boundsHeight + remainingHeight > page.GetClientSize().Height)
				{
					remainingHeight += boundsHeight - availableHeight;
					while (remainingHeight > 0f)
					{
						if (remainingHeight > page.GetClientSize().Height)
						{
							bounds = new RectangleF(0f, 0f, 0f, page.GetClientSize().Height);
						}
						else
						{
							bounds = new RectangleF(0f, 0f, 0f, remainingHeight);
						}
						state = LayoutOnPage(page, bounds, shapeBounds, pageLayoutParams);
						shapeBounds.Y += state.Bounds.Height;
						shapeBounds.Height -= state.Bounds.Height;
						remainingHeight -= state.Bounds.Height;
						remainingHeight = (float)Math.Round((double)remainingHeight);
						if (endPageLayoutEventArgs != null && endPageLayoutEventArgs.NextPage != null)
						{
							page = endPageLayoutEventArgs.NextPage;
						}
						else
						{
							page = GetNextPage(page);
						}
					}
					remainingHeight = 0f;
					overflow = 0f;
				}
				offsetIndex++;
				pass++;
				// After the last offset the index is pinned and the next pass takes a full page
				// via pageBreakPending.
				if (offsetIndex == offsetCount)
				{
					offsetIndex--;
					pageBreakPending = true;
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

	/// <summary>
	/// A width or height of zero or less means up to the client edge: X 20 with width 0 on a
	/// 500-wide client gives 480.
	/// </summary>
	protected virtual RectangleF ResolveBounds(PdfPageBase page, RectangleF bounds, RectangleF shapeBounds, PdfLayoutParams layoutParams)
	{
		if (page == null)
		{
			throw new ArgumentNullException(nameof(page));
		}
		SizeF clientSize = page.Canvas.ClientSize;
		bounds.Width = ((bounds.Width > 0f) ? bounds.Width : (clientSize.Width - bounds.X));
		bounds.Height = ((bounds.Height > 0f) ? bounds.Height : (clientSize.Height - bounds.Y));
		return bounds;
	}

	private PdfLayoutResult GetLayoutResult(LayoutState state)
	{
		PdfLayoutResult result = new PdfLayoutResult(state.Page, state.Bounds);
		return result;
	}

	/// <summary>
	/// Draws the visible slice of the shape into currentBounds and reports the height used and
	/// whether the shape is complete.
	/// </summary>
	private LayoutState LayoutOnPage(PdfPageBase page, RectangleF currentBounds, RectangleF shapeBounds, PdfLayoutParams layoutParams)
	{
		if (page == null)
		{
			throw new ArgumentNullException(nameof(page));
		}
		if (layoutParams == null)
		{
			throw new ArgumentNullException(nameof(layoutParams));
		}
		LayoutState result = default(LayoutState);
		currentBounds = ResolveBounds(page, currentBounds, shapeBounds, layoutParams);
		float scaleX = 1f;
		float scaleY = 1f;
		bool fits = FitsInto(currentBounds, shapeBounds);
		// OnePage layout stretches the shape to the margin box: a 600x800 page with 40 margins and
		// a 260x380 shape gives scales 2 and 2. Such a layout always counts as finished.
		if (layoutParams.Format.Layout == PdfLayoutType.OnePage
			&& page.Section != null
			&& page.Section.PageSettings != null
			&& page.Section.PageSettings.Margins != null
			&& shapeBounds.Width > 0f
			&& shapeBounds.Height > 0f)
		{
			fits = true;
			PdfMargins margins = page.Section.PageSettings.Margins;
			SizeF actualSize = page.ActualSize;
			float width = actualSize.Width - margins.Left - margins.Right;
			float height = actualSize.Height - margins.Top - margins.Bottom;
			scaleX = width / shapeBounds.Width;
			scaleY = height / shapeBounds.Height;
		}
		// With FitElement, a shape that does not fit is not drawn on the first page, leaving
		// Bounds empty and Finished false so the caller moves on.
		bool draw = layoutParams.Format.Break != PdfLayoutBreakType.FitElement || fits || page != layoutParams.Page;
		bool finished = false;
		if (draw)
		{
			RectangleF drawBounds = GetDrawBounds(currentBounds, shapeBounds);
			DrawShape(page.Canvas, currentBounds, drawBounds, scaleX, scaleY);
			result.Bounds = GetUsedBounds(currentBounds, shapeBounds);
			// The 0.01 tolerance absorbs float rounding when the shape ends exactly at the bottom.
			finished = (currentBounds.Height + 0.01f >= shapeBounds.Height);
		}
		result.Finished = finished || layoutParams.Format.Layout == PdfLayoutType.OnePage;
		result.Page = page;
		return result;
	}

	/// <summary>
	/// Shape height 1000 with 700 used gives Y 700 and height 300 still to draw.
	/// </summary>
	private RectangleF GetRemainingBounds(RectangleF shapeBounds, LayoutState state)
	{
		RectangleF usedBounds = state.Bounds;
		shapeBounds.Y += usedBounds.Height;
		shapeBounds.Height -= usedBounds.Height;
		return shapeBounds;
	}

	private bool FitsInto(RectangleF currentBounds, RectangleF shapeBounds)
	{
		return shapeBounds.Height <= currentBounds.Height + 0.01f;
	}

	/// <summary>
	/// Moving the origin up by shapeBounds.Y puts the part already drawn above the clip: Y 0 with
	/// shape Y 700 draws at -700.
	/// </summary>
	private RectangleF GetDrawBounds(RectangleF currentBounds, RectangleF shapeBounds)
	{
		RectangleF result = currentBounds;
		result.Y -= shapeBounds.Y;
		result.Height += shapeBounds.Y;
		return result;
	}

	private RectangleF GetUsedBounds(RectangleF currentBounds, RectangleF shapeBounds)
	{
		RectangleF result = currentBounds;
		// The used height is what is available or what is left of the shape, whichever is smaller.
		result.Height = Math.Min(result.Height, shapeBounds.Height);
		return result;
	}

	private void DrawShape(PdfCanvas canvas, RectangleF clipBounds, RectangleF drawBounds, float scaleX, float scaleY)
	{
		if (canvas == null)
		{
			throw new ArgumentNullException(nameof(canvas));
		}
		// Save and Restore keep the clip and scale from affecting later drawing on the canvas.
		PdfGraphicsState graphicsState = canvas.Save();
		try
		{
			canvas.SetClip(clipBounds);
			if (scaleX != 1f || scaleY != 1f)
			{
				canvas.ScaleTransform(scaleX, scaleY);
			}
			Widget().Draw(canvas, drawBounds.Location);
		}
		finally
		{
			canvas.Restore(graphicsState);
		}
	}

	private EndPageLayoutEventArgs RaiseEndPageLayout(LayoutState state)
	{
		EndPageLayoutEventArgs result = null;
		// Events fire only when the widget enables them; otherwise null is returned and callers
		// treat it as not cancelled.
		if (Widget().RaiseEndPageLayout)
		{
			PdfLayoutResult layoutResult = GetLayoutResult(state);
			EndPageLayoutEventArgs endPageLayoutEventArgs = new EndPageLayoutEventArgs(layoutResult);
			Widget().OnEndPageLayout(endPageLayoutEventArgs);
			result = endPageLayoutEventArgs;
		}
		return result;
	}

	private bool RaiseBeginPageLayout(PdfPageBase page, ref RectangleF bounds)
	{
		bool result = false;
		if (Widget().RaiseBeginPageLayout)
		{
			BeginPageLayoutEventArgs beginPageLayoutEventArgs = new BeginPageLayoutEventArgs(bounds, page);
			Widget().OnBeginPageLayout(beginPageLayoutEventArgs);
			result = beginPageLayoutEventArgs.Cancel;
			bounds = beginPageLayoutEventArgs.Bounds;
		}
		return result;
	}

	/// <summary>
	/// Returns the given height unchanged; LayoutHtml uses it to shrink the slice when content
	/// overflows the page.
	/// </summary>
	protected virtual float GetAvailableHeight(RectangleF bounds, RectangleF shapeBounds, PdfPageBase page)
	{
		return bounds.Height;
	}
}
