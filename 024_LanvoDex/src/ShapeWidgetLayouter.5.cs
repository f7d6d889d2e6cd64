/*
 * Lays out a shape widget over one or more PDF pages, drawing a clipped slice of the shape on each
 * page until its full height is placed or an event handler cancels. Layout calls LayoutOnPage once
 * per page, raises begin and end page events, and moves the shape's bounds down by the height just
 * drawn. It then goes to the page the end event names, or to the one juw returns. LayoutHtml
 * follows the same steps against a list of vertical offsets, carrying leftover height between
 * pages in the fields ankg, ankf and ankh.
 */
using System;
using System.Drawing;

using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.HtmlToPdf;

internal partial class ShapeWidgetLayouter : GridLayoutBase
{
	public ShapeWidgetLayouter(PdfShapeWidget widget) : base(widget)
	{
	}

	/// <summary>
	/// Returns null when what jut returns is not a PdfShapeWidget, and every caller below
	/// dereferences the result.
	/// </summary>
	public PdfShapeWidget Shape()
	{
		return this.jut() as PdfShapeWidget;
	}

	protected override PdfLayoutResult Layout(PdfLayoutParams param)
	{
		PdfPageBase page;
		RectangleF bounds;
		RectangleF shapeBounds;
		PdfTemplate template;
		LayoutState state;
		bool cancel;
		EndPageLayoutEventArgs endPageLayoutEventArgs;
		if (param == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 13));
		}
		page = param.Page;
		bounds = param.Bounds;
		shapeBounds = this.Shape().GetBounds();
		template = this.Shape() as PdfTemplate;
		// A template rotated by 90 or 270 degrees with a positive bxb width swaps bxb's width and
		// height, so a 100 by 40 bxb lays out 40 wide and 100 tall.
		if (template != null
			&& (template.Rotation == PdfPageRotateAngle.RotateAngle270 || template.Rotation == PdfPageRotateAngle.RotateAngle90)
			&& template.bxb.Width > 0f)
		{
			shapeBounds = new RectangleF(shapeBounds.X, shapeBounds.Y, template.bxb.Height, template.bxb.Width);
		}
		// With the location zeroed, Y counts how far into the shape layout has reached, and
		// ShiftBounds advances it page by page.
		shapeBounds.Location = PointF.Empty;
		state = default(LayoutState);
		state.ankk = page;
		while (true)
		{
			// A cancelled begin event draws nothing and breaks below with the previous page's
			// state, or the default state on the first page.
			cancel = this.OnBeginPageLayout(page, ref bounds);
			endPageLayoutEventArgs = null;
			if (!cancel)
			{
				state = this.LayoutOnPage(page, bounds, shapeBounds, param);
				endPageLayoutEventArgs = this.OnEndPageLayout(state);
				cancel = endPageLayoutEventArgs != null && endPageLayoutEventArgs.Cancel;
			}
			if (state.ankm || cancel)
			{
				break;
			}
			// Later pages take their bounds from jut rather than param.Bounds.
			bounds = this.jut(param);
			shapeBounds = this.ShiftBounds(shapeBounds, state);
			if (endPageLayoutEventArgs != null && endPageLayoutEventArgs.NextPage != null)
			{
				page = endPageLayoutEventArgs.NextPage;
			}
			else
			{
				page = this.juw(page);
			}
		}
		return this.CreateResult(state);
	}

	protected override PdfLayoutResult LayoutHtml(HtmlToPdfLayoutParams param)
	{
		PdfLayoutParams layoutParams;
		PdfPageBase page;
		RectangleF bounds;
		RectangleF shapeBounds;
		PdfLayoutResult result;
		LayoutState state;
		int pass;
		float overflow;
		float requestedHeight;
		float remainingHeight;
		int count;
		float offset;
		bool cancel;
		EndPageLayoutEventArgs endPageLayoutEventArgs;
		float[] verticalOffsets;
		SizeF clientSize;
		if (param == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 18));
		}
		layoutParams = new PdfLayoutParams();
		layoutParams.Bounds = param.Bounds;
		layoutParams.Format = param.Format;
		layoutParams.Page = param.Page;
		// A single offset needs no splitting, so layout goes to juw with the plain parameters.
		if (param.VerticalOffsets.Length == 1)
		{
			return this.juw(layoutParams);
		}
		page = param.Page;
		bounds = param.Bounds;
		shapeBounds = this.Shape().GetBounds();
		shapeBounds.Location = PointF.Empty;
		result = null;
		state = default(LayoutState);
		state.ankk = page;
		// The carry fields persist between calls on this layouter and are reset only when
		// param.Page.Section.Count is 1.
		if (param.Page.Section.Count == 1)
		{
			this.ankh = false;
			this.ankf = 0;
			this.ankg = 0f;
		}
		pass = 0;
		overflow = 0f;
		requestedHeight = 0f;
		remainingHeight = 0f;
		count = param.VerticalOffsets.Length;
		verticalOffsets = param.VerticalOffsets;
		for (int index = 0; index < verticalOffsets.Length; index++)
		{
			offset = verticalOffsets[index];
			// The inner loop runs while the offset at index ankf equals the current offset, and
			// ankf advances on each pass.
			while (param.VerticalOffsets[this.ankf] == offset)
			{
				// The first pass spans from param.Bounds.Y down to the offset and subtracts that
				// span from ankg, so offset 300 with Bounds.Y 100 gives height 200. Later passes
				// start at the page top.
				if (pass == 0)
				{
					bounds = new RectangleF(0f, param.Bounds.Y, 0f, offset - param.Bounds.Y);
					this.ankg -= offset - param.Bounds.Y;
				}
				else if (this.ankh)
				{
					bounds = RectangleF.Empty;
				}
				else
				{
					bounds = new RectangleF(0f, 0f, 0f, offset);
				}
				// A positive ankg is height left over from the previous page.
				if (this.ankg > 0f)
				{
					bounds.Height += this.ankg;
				}
				clientSize = page.GetClientSize();
				// Height above the client area is cut and held in overflow, so 900 on an 800
				// client height leaves 800 with overflow 100.
				if (bounds.Height > clientSize.Height)
				{
					overflow = bounds.Height - clientSize.Height;
					bounds.Height = clientSize.Height;
				}
				else
				{
					overflow = 0f;
				}
				requestedHeight = bounds.Height;
				cancel = this.OnBeginPageLayout(page, ref bounds);
				endPageLayoutEventArgs = null;
				clientSize = page.GetClientSize();
				// When the offset lies on this page but the request plus overflow does not fit,
				// the height is set to what GetRemainingHeight returns.
				if (offset < clientSize.Height && requestedHeight + overflow > clientSize.Height)
				{
					remainingHeight = this.GetRemainingHeight(bounds, shapeBounds, page);
					bounds.Height -= bounds.Height - remainingHeight;
				}
				if (!cancel)
				{
					state = this.LayoutOnPage(page, bounds, shapeBounds, layoutParams);
					endPageLayoutEventArgs = this.OnEndPageLayout(state);
					cancel = endPageLayoutEventArgs != null && endPageLayoutEventArgs.Cancel;
				}
				// ankg records the part of bounds the shape did not use, plus the overflow, for
				// the next page.
				this.ankg = bounds.Height - state.ankl.Height;
				this.ankg += overflow;
				if (state.ankm || cancel)
				{
					result = this.CreateResult(state);
					break;
				}
				bounds = this.jut(layoutParams);
				shapeBounds = this.ShiftBounds(shapeBounds, state);
				if (endPageLayoutEventArgs != null && endPageLayoutEventArgs.NextPage != null)
				{
					page = endPageLayoutEventArgs.NextPage;
				}
				else
				{
					page = this.juw(page);
				}
				clientSize = page.GetClientSize();
				// If the request plus the carry still exceeds the new page, the carry is drawn in
				// chunks of at most one client height, moving the shape and the page after each
				// chunk, and is then cleared.
				if (offset < clientSize.Height && requestedHeight + this.ankg > clientSize.Height)
				{
					this.ankg += requestedHeight - remainingHeight;
					while (this.ankg > 0f)
					{
						clientSize = page.GetClientSize();
						if (this.ankg > clientSize.Height)
						{
							bounds = new RectangleF(0f, 0f, 0f, clientSize.Height);
						}
						else
						{
							bounds = new RectangleF(0f, 0f, 0f, this.ankg);
						}
						state = this.LayoutOnPage(page, bounds, shapeBounds, layoutParams);
						shapeBounds.Y += state.ankl.Height;
						shapeBounds.Height -= state.ankl.Height;
						this.ankg -= state.ankl.Height;
						// Rounding to a whole value lets a residue below 0.5 end the loop.
						this.ankg = (float)Math.Round((double)this.ankg);
						// No events are raised inside this loop, and the NextPage of the last end
						// event is reused for every chunk.
						if (endPageLayoutEventArgs != null && endPageLayoutEventArgs.NextPage != null)
						{
							page = endPageLayoutEventArgs.NextPage;
						}
						else
						{
							page = this.juw(page);
						}
					}
					this.ankg = 0f;
					overflow = 0f;
				}
				this.ankf++;
				pass++;
				// Once every offset is used, ankf stays on the last index and ankh makes later
				// passes use empty bounds.
				if (this.ankf == count)
				{
					this.ankf--;
					this.ankh = true;
					this.ankg = 0f;
				}
			}
			if (state.ankm)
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
			throw new ArgumentNullException(PdfNamedAction.b("", 13));
		}
		else
		{
			SizeF clientSize = page.Canvas.ClientSize;
			// A width or height of zero or less is filled from the canvas client size minus the
			// origin, so X 50 on a 600 wide client gives 550.
			bounds.Width = (bounds.Width > 0f ? bounds.Width : clientSize.Width - bounds.X);
			bounds.Height = (bounds.Height > 0f ? bounds.Height : clientSize.Height - bounds.Y);
			return bounds;
		}
	}

	private PdfLayoutResult CreateResult(LayoutState state)
	{
		PdfLayoutResult pdfLayoutResult = new PdfLayoutResult(state.ankk, state.ankl);
		return pdfLayoutResult;
	}

	private LayoutState LayoutOnPage(PdfPageBase page, RectangleF bounds, RectangleF shapeBounds, PdfLayoutParams param)
	{
		LayoutState state;
		float scaleX;
		float scaleY;
		bool fits;
		bool draw;
		bool complete;
		if (page == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 2));
		}
		if (param == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 2));
		}
		state = default(LayoutState);
		bounds = this.ResolveBounds(page, bounds, shapeBounds, param);
		scaleX = 1f;
		scaleY = 1f;
		fits = this.FitsIn(bounds, shapeBounds);
		// OnePage layout with margins and a non-empty shape always draws, scaling the shape to the
		// page area inside the margins. A 500 wide area with a 250 wide shape gives scaleX 2.
		if (param.Format.Layout == PdfLayoutType.OnePage
			&& page.Section != null
			&& page.Section.PageSettings != null
			&& page.Section.PageSettings.Margins != null
			&& shapeBounds.Width > 0f
			&& shapeBounds.Height > 0f)
		{
			fits = true;
			SizeF actualSize = page.ActualSize;
			float width = actualSize.Width - page.Section.PageSettings.Margins.Left - page.Section.PageSettings.Margins.Right;
			SizeF sizeF = page.ActualSize;
			float height = sizeF.Height - page.Section.PageSettings.Margins.Top - page.Section.PageSettings.Margins.Bottom;
			scaleX = width / shapeBounds.Width;
			scaleY = height / shapeBounds.Height;
		}
		// A FitElement break skips drawing only on the starting page when the shape does not fit,
		// which leaves state.ankl as an empty rectangle.
		draw = param.Format.Break != PdfLayoutBreakType.FitElement || fits || !object.ReferenceEquals(page, param.Page);
		complete = false;
		if (draw)
		{
			this.DrawShape(page.Canvas, bounds, this.OffsetBounds(bounds, shapeBounds), scaleX, scaleY);
			state.ankl = this.ClampHeight(bounds, shapeBounds);
			// The 0.01 tolerance counts a near-equal height as complete.
			complete = bounds.Height + 0.01f >= shapeBounds.Height;
		}
		// OnePage layout always ends after this page, whether or not anything was drawn.
		state.ankm = complete || param.Format.Layout == PdfLayoutType.OnePage;
		state.ankk = page;
		return state;
	}

	private RectangleF ShiftBounds(RectangleF bounds, LayoutState state)
	{
		RectangleF rectangleF = state.ankl;
		bounds.Y = bounds.Y + rectangleF.Height;
		bounds.Height = bounds.Height - rectangleF.Height;
		return bounds;
	}

	private bool FitsIn(RectangleF bounds, RectangleF shapeBounds)
	{
		return shapeBounds.Height <= bounds.Height + 0.01f;
	}

	/// <summary>
	/// Moves the drawing origin up by the part already laid out so the clip shows the next slice.
	/// Bounds Y 20 with shape Y 300 draws at Y -280, with the height grown by 300.
	/// </summary>
	private RectangleF OffsetBounds(RectangleF bounds, RectangleF shapeBounds)
	{
		RectangleF rectangleF = bounds;
		rectangleF.Y -= shapeBounds.Y;
		rectangleF.Height += shapeBounds.Y;
		return rectangleF;
	}

	/// <summary>
	/// The height used on a page is the bounds height capped at what remains of the shape.
	/// </summary>
	private RectangleF ClampHeight(RectangleF bounds, RectangleF shapeBounds)
	{
		if (bounds.Height > shapeBounds.Height)
		{
			bounds.Height = shapeBounds.Height;
		}
		return bounds;
	}

	private void DrawShape(PdfCanvas canvas, RectangleF clip, RectangleF location, float scaleX, float scaleY)
	{
		if (canvas == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 9));
		}
		// Restoring in finally undoes the clip and the scaling even if Draw throws.
		PdfGraphicsState pdfGraphicsState = canvas.Save();
		try
		{
			canvas.SetClip(clip);
			if (scaleX != 1f || scaleY != 1f)
			{
				canvas.ScaleTransform(scaleX, scaleY);
			}
			this.Shape().Draw(canvas, location.Location);
		}
		finally
		{
			canvas.Restore(pdfGraphicsState);
		}
	}

	private EndPageLayoutEventArgs OnEndPageLayout(LayoutState state)
	{
		EndPageLayoutEventArgs endPageLayoutEventArgs;
		// End page arguments are built and passed to bud only when RaiseEndPageLayout is set,
		// otherwise the result is null.
		if (!this.Shape().RaiseEndPageLayout)
		{
			endPageLayoutEventArgs = null;
		}
		else
		{
			PdfLayoutResult pdfLayoutResult = this.CreateResult(state);
			endPageLayoutEventArgs = new EndPageLayoutEventArgs(pdfLayoutResult);
			this.Shape().bud(endPageLayoutEventArgs);
		}
		return endPageLayoutEventArgs;
	}

	private bool OnBeginPageLayout(PdfPageBase page, ref RectangleF bounds)
	{
		bool cancel;
		if (!this.Shape().RaiseBeginPageLayout)
		{
			cancel = false;
		}
		else
		{
			// Handlers reached through bud may replace the bounds and cancel, and both are copied
			// back to the caller.
			BeginPageLayoutEventArgs beginPageLayoutEventArgs = new BeginPageLayoutEventArgs(bounds, page);
			this.Shape().bud(beginPageLayoutEventArgs);
			cancel = beginPageLayoutEventArgs.Cancel;
			bounds = beginPageLayoutEventArgs.Bounds;
		}
		return cancel;
	}

	/// <summary>
	/// The default keeps the full bounds height, so the cut in LayoutHtml changes nothing unless an
	/// override returns less.
	/// </summary>
	protected virtual float GetRemainingHeight(RectangleF bounds, RectangleF shapeBounds, PdfPageBase page)
	{
		return bounds.Height;
	}
}
