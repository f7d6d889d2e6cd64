/*
 * Lays out a shape widget across one or more PDF pages, drawing a clipped slice of it on each page
 * until its full height has been placed. Layout and LayoutHtml both loop over pages and call
 * RaiseBeginPage, LayoutOnPage and RaiseEndPage in that order. After each page they move the
 * remaining shape bounds down by the height just placed and go to the next page. LayoutOnPage
 * works out the target area and decides whether to draw, and DrawShape renders the shape with a
 * clip and an optional scale. The HTML path sizes each slice from a list of vertical offsets and
 * carries leftover height between iterations in the ancn, anco and ancp fields.
 */
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.HtmlToPdf;
using System;
using System.Drawing;

internal partial class ShapeWidgetLayout : GridLayoutBase
{
	public PdfShapeWidget GetShape()
	{
		return base.jpt() as PdfShapeWidget;
	}

	public ShapeWidgetLayout(PdfShapeWidget widget)
		: base(widget)
	{
	}

	protected override PdfLayoutResult Layout(PdfLayoutParams param)
	{
		if (param == null)
		{
			throw new ArgumentNullException("");
		}
		PdfPageBase page = param.Page;
		RectangleF bounds = param.Bounds;
		RectangleF shapeBounds = GetShape().GetBounds();
		PdfTemplate template = GetShape() as PdfTemplate;
		// For a template rotated 90 or 270 degrees, the width and height of bvz are swapped, so
		// the layout measures the rotated footprint rather than the unrotated one.
		if (template != null
			&& (template.Rotation == PdfPageRotateAngle.RotateAngle270 || template.Rotation == PdfPageRotateAngle.RotateAngle90)
			&& template.bvz.Width > 0f)
		{
			shapeBounds = new RectangleF(shapeBounds.X, shapeBounds.Y, template.bvz.Height, template.bvz.Width);
		}
		// Location is zeroed so that shapeBounds.Y counts how much of the shape has already been
		// placed. For a shape 1000 tall with 700 placed on the first page, ShiftBounds leaves
		// Y=700 and Height=300.
		shapeBounds.Location = PointF.Empty;
		LayoutState state = default(LayoutState);
		state.ancs = page;
		while (true)
		{
			bool cancel = RaiseBeginPage(page, ref bounds);
			EndPageLayoutEventArgs endArgs = null;
			if (!cancel)
			{
				state = LayoutOnPage(page, bounds, shapeBounds, param);
				endArgs = RaiseEndPage(state);
				cancel = endArgs != null && endArgs.Cancel;
			}
			// If the begin event cancels on the first page, state still holds its initial value
			// with only the page set, so the result reports that page with empty bounds.
			if (state.ancu || cancel)
			{
				break;
			}
			bounds = jpt(param);
			shapeBounds = ShiftBounds(shapeBounds, state);
			page = endArgs != null && endArgs.NextPage != null ? endArgs.NextPage : jpw(page);
		}
		return GetLayoutResult(state);
	}

	protected override PdfLayoutResult LayoutHtml(HtmlToPdfLayoutParams param)
	{
		if (param == null)
		{
			throw new ArgumentNullException("");
		}
		PdfLayoutParams layoutParams = new PdfLayoutParams();
		layoutParams.Bounds = param.Bounds;
		layoutParams.Format = param.Format;
		layoutParams.Page = param.Page;
		// A single offset needs no slicing, so the work goes to jpw with the converted parameters.
		if (param.VerticalOffsets.Length == 1)
		{
			return jpw(layoutParams);
		}
		PdfPageBase page = param.Page;
		RectangleF bounds = param.Bounds;
		RectangleF shapeBounds = GetShape().GetBounds();
		shapeBounds.Location = PointF.Empty;
		PdfLayoutResult result = null;
		LayoutState state = default(LayoutState);
		state.ancs = page;
		// With exactly one page in the section, the carried fields are reset so the layout starts
		// at offset index 0 with no leftover height.
		if (param.Page.Section.Count == 1)
		{
			ancp = false;
			ancn = 0;
			anco = 0f;
		}
		int pageIndex = 0;
		float overflow = 0f;
		float pageHeight = 0f;
		float measuredHeight = 0f;
		int offsetCount = param.VerticalOffsets.Length;
		float[] offsets = param.VerticalOffsets;
		for (int index = 0; index < offsets.Length; index++)
		{
			float offset = offsets[index];
			// ancn indexes the offset currently being consumed. The inner loop repeats while that
			// indexed value equals offset.
			while (param.VerticalOffsets[ancn] == offset)
			{
				if (pageIndex == 0)
				{
					// The first slice runs from Bounds.Y down to the offset. For example, Y=100
					// and offset 600 give a height of 500, and anco is reduced by that amount.
					bounds = new RectangleF(0f, param.Bounds.Y, 0f, offset - param.Bounds.Y);
					anco -= offset - param.Bounds.Y;
				}
				else if (ancp)
				{
					// Once the offsets are exhausted, an empty rectangle makes ResolveBounds use
					// the whole client area.
					bounds = RectangleF.Empty;
				}
				else
				{
					bounds = new RectangleF(0f, 0f, 0f, offset);
				}
				if (anco > 0f)
				{
					bounds.Height += anco;
				}
				// The slice is capped at the page's client height and the excess is kept in
				// overflow. A height of 900 with a client height of 800 gives 800 and an overflow
				// of 100.
				if (bounds.Height > page.GetClientSize().Height)
				{
					overflow = bounds.Height - page.GetClientSize().Height;
					bounds.Height = page.GetClientSize().Height;
				}
				else
				{
					overflow = 0f;
				}
				pageHeight = bounds.Height;
				bool cancel = RaiseBeginPage(page, ref bounds);
				EndPageLayoutEventArgs endArgs = null;
				if (offset < page.GetClientSize().Height && pageHeight + overflow > page.GetClientSize().Height)
				{
					measuredHeight = MeasureHeight(bounds, shapeBounds, page);
					// This sets the height to measuredHeight. The base MeasureHeight returns the
					// height unchanged.
					bounds.Height -= bounds.Height - measuredHeight;
				}
				if (!cancel)
				{
					state = LayoutOnPage(page, bounds, shapeBounds, layoutParams);
					endArgs = RaiseEndPage(state);
					cancel = endArgs != null && endArgs.Cancel;
				}
				// The unused part of this slice plus any overflow is carried forward and added to
				// the next slice at the anco check above.
				anco = bounds.Height - state.anct.Height;
				anco += overflow;
				if (state.ancu || cancel)
				{
					result = GetLayoutResult(state);
					break;
				}
				bounds = jpt(layoutParams);
				shapeBounds = ShiftBounds(shapeBounds, state);
				page = endArgs != null && endArgs.NextPage != null ? endArgs.NextPage : jpw(page);
				// When the carried height does not fit on the new page, it is drained in slices of
				// at most one client height each. Every slice advances shapeBounds and the page.
				if (offset < page.GetClientSize().Height && pageHeight + anco > page.GetClientSize().Height)
				{
					anco += pageHeight - measuredHeight;
					while (anco > 0f)
					{
						if (anco > page.GetClientSize().Height)
						{
							bounds = new RectangleF(0f, 0f, 0f, page.GetClientSize().Height);
						}
						else
						{
							bounds = new RectangleF(0f, 0f, 0f, anco);
						}
						state = LayoutOnPage(page, bounds, shapeBounds, layoutParams);
						shapeBounds.Y += state.anct.Height;
						shapeBounds.Height -= state.anct.Height;
						anco -= state.anct.Height;
						// Rounding stops tiny floating-point remainders from keeping the drain
						// loop running.
						anco = (float)Math.Round(anco);
						page = endArgs != null && endArgs.NextPage != null ? endArgs.NextPage : jpw(page);
					}
					anco = 0f;
					overflow = 0f;
				}
				ancn++;
				pageIndex++;
				// After the last offset, ancn is pinned at the last index and ancp is set, so
				// later pages get full-page slices.
				if (ancn == offsetCount)
				{
					ancn--;
					ancp = true;
					anco = 0f;
				}
			}
			if (state.ancu)
			{
				return result;
			}
		}
		return result;
	}

	protected virtual RectangleF ResolveBounds(PdfPageBase page, RectangleF bounds, RectangleF shapeBounds, PdfLayoutParams param)
	{
		if (page == null)
		{
			throw new ArgumentNullException("");
		}
		SizeF clientSize = page.Canvas.ClientSize;
		// A non-positive size means the area extends to the client edge. For example, X=50 with a
		// client width of 500 gives a width of 450.
		bounds.Width = bounds.Width > 0f ? bounds.Width : clientSize.Width - bounds.X;
		bounds.Height = bounds.Height > 0f ? bounds.Height : clientSize.Height - bounds.Y;
		return bounds;
	}

	private PdfLayoutResult GetLayoutResult(LayoutState state)
	{
		PdfLayoutResult result = new PdfLayoutResult(state.ancs, state.anct);
		return result;
	}

	private LayoutState LayoutOnPage(PdfPageBase page, RectangleF bounds, RectangleF shapeBounds, PdfLayoutParams param)
	{
		if (page == null)
		{
			throw new ArgumentNullException("");
		}
		if (param == null)
		{
			throw new ArgumentNullException("");
		}
		LayoutState state = default(LayoutState);
		bounds = ResolveBounds(page, bounds, shapeBounds, param);
		float scaleX = 1f;
		float scaleY = 1f;
		bool fits = FitsInBounds(bounds, shapeBounds);
		// OnePage with margins forces drawing and scales the shape to the area inside the margins.
		// An area of 500×700 and a shape of 1000×1400 give a scale of 0.5 on both axes.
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
		bool finished = false;
		// With the FitElement break, an oversized shape is not drawn on the starting page. ancu
		// stays false, so the caller moves on to the next page.
		if (param.Format.Break != PdfLayoutBreakType.FitElement || fits || page != param.Page)
		{
			RectangleF drawBounds = GetDrawBounds(bounds, shapeBounds);
			DrawShape(page.Canvas, bounds, drawBounds, scaleX, scaleY);
			state.anct = ClipHeight(bounds, shapeBounds);
			// The 0.01 tolerance absorbs float rounding when the remaining height exactly fills
			// the bounds.
			finished = bounds.Height + 0.01f >= shapeBounds.Height;
		}
		state.ancu = finished || param.Format.Layout == PdfLayoutType.OnePage;
		state.ancs = page;
		return state;
	}

	private RectangleF ShiftBounds(RectangleF bounds, LayoutState state)
	{
		RectangleF laidOut = state.anct;
		bounds.Y += laidOut.Height;
		bounds.Height -= laidOut.Height;
		return bounds;
	}

	private bool FitsInBounds(RectangleF bounds, RectangleF shapeBounds)
	{
		return shapeBounds.Height <= bounds.Height + 0.01f;
	}

	private RectangleF GetDrawBounds(RectangleF bounds, RectangleF shapeBounds)
	{
		RectangleF result = bounds;
		// The origin moves up by the height already placed, so that part lies above the clip.
		// Bounds Y=0 with shapeBounds.Y=700 draws at Y=-700.
		result.Y -= shapeBounds.Y;
		result.Height += shapeBounds.Y;
		return result;
	}

	private RectangleF ClipHeight(RectangleF bounds, RectangleF shapeBounds)
	{
		RectangleF result = bounds;
		result.Height = Math.Min(result.Height, shapeBounds.Height);
		return result;
	}

	private void DrawShape(PdfCanvas canvas, RectangleF clip, RectangleF drawBounds, float scaleX, float scaleY)
	{
		if (canvas == null)
		{
			throw new ArgumentNullException("");
		}
		// The restore in finally keeps the clip and scale from affecting later drawing on the
		// canvas, even if Draw throws.
		PdfGraphicsState state = canvas.Save();
		try
		{
			canvas.SetClip(clip);
			if (scaleX != 1f || scaleY != 1f)
			{
				canvas.ScaleTransform(scaleX, scaleY);
			}
			GetShape().Draw(canvas, drawBounds.Location);
		}
		finally
		{
			canvas.Restore(state);
		}
	}

	private EndPageLayoutEventArgs RaiseEndPage(LayoutState state)
	{
		EndPageLayoutEventArgs args = null;
		if (GetShape().RaiseEndPageLayout)
		{
			PdfLayoutResult result = GetLayoutResult(state);
			args = new EndPageLayoutEventArgs(result);
			GetShape().bta(args);
		}
		return args;
	}

	private bool RaiseBeginPage(PdfPageBase page, ref RectangleF bounds)
	{
		bool cancel = false;
		// Event arguments are only built when the flag is set, and the handler can replace the
		// bounds through args.Bounds.
		if (GetShape().RaiseBeginPageLayout)
		{
			BeginPageLayoutEventArgs args = new BeginPageLayoutEventArgs(bounds, page);
			GetShape().bta(args);
			cancel = args.Cancel;
			bounds = args.Bounds;
		}
		return cancel;
	}

	/// <summary>
	/// Overrides may return a smaller height, which LayoutHtml applies when a slice overflows the
	/// page.
	/// </summary>
	protected virtual float MeasureHeight(RectangleF bounds, RectangleF shapeBounds, PdfPageBase page)
	{
		float height = bounds.Height;
		return height;
	}
}
