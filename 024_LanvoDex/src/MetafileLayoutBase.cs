/*
 * Lays out a shape widget over one or more PDF pages, painting one clipped slice of its height on
 * each page until the rest fits or an event handler cancels. Layout loops page by page:
 * BeginLayout may cancel or change the bounds, PaintShape sizes the region, clips, optionally
 * scales and draws, and EndLayout may cancel or supply the next page. After each slice,
 * shapeBounds moves down by the drawn height, so its Y counts how much of the shape is already
 * drawn. LayoutHtml does the same, but the slices follow an array of vertical offsets and leftover
 * height is carried across calls in the fields anjg, anjh and anji.
 */
using System;
using System.Drawing;

using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.HtmlToPdf;

internal partial class MetafileLayoutBase : GridLayouterBase
{
	#region Constructors



	public MetafileLayoutBase(PdfShapeWidget owner)
		: base(owner)
	{
	}



	#endregion

	#region Properties



	public PdfShapeWidget Widget
	{
		// The as cast yields null rather than throwing when jui() returns something other than a
		// PdfShapeWidget.
		get { return jui() as PdfShapeWidget; }
	}



	#endregion

	#region Methods

	protected override PdfLayoutResult Layout(PdfLayoutParams param)
	{
		if (param == null)
			throw new ArgumentNullException("param");

		PdfPageBase page = param.Page;
		RectangleF bounds = param.Bounds;

		RectangleF shapeBounds = Widget.GetBounds();

		// For a template rotated by 90 or 270 degrees, the width and height of bvv are swapped, so
		// a bvv of 200 by 100 gives a shape 100 wide and 200 tall to paginate.
		if (Widget is PdfTemplate)
		{
			PdfTemplate template = Widget as PdfTemplate;
			if (template != null
				&& (template.Rotation == PdfPageRotateAngle.RotateAngle270 || template.Rotation == PdfPageRotateAngle.RotateAngle90)
				&& template.bvv.Width > 0)
			{
				shapeBounds = new RectangleF(shapeBounds.X, shapeBounds.Y, template.bvv.Height, template.bvv.Width);
			}
		}

		// Resetting the location to the origin makes shapeBounds.Y start at zero drawn height.
		shapeBounds.Location = PointF.Empty;
		PdfLayoutResult result = null;
		LayoutState state = default(LayoutState);
		state.anjl = page;

		while (true)
		{
			bool cancelLayout = BeginLayout(page, ref bounds);
			EndPageLayoutEventArgs e = null;

			if (!cancelLayout)
			{
				state = PaintShape(page, bounds, shapeBounds, param);
				e = EndLayout(state);
				cancelLayout = e != null ? e.Cancel : false;
			}

			// PaintShape sets anjn once the remaining shape fitted, which ends the page loop.
			if (state.anjn || cancelLayout)
			{
				break;
			}

			bounds = jui(param);
			shapeBounds = ShiftRectangle(shapeBounds, state);
			// A page set by the EndPageLayout handler takes precedence over jul(page).
			page = (e != null && e.NextPage != null) ? e.NextPage : jul(page);
		}

		// If BeginLayout cancels on a later page, state still holds the previous page's values.
		result = CreateLayoutResult(state);
		return result;
	}

	protected override PdfLayoutResult LayoutHtml(HtmlToPdfLayoutParams param)
	{
		if (param == null)
			throw new ArgumentNullException("param");

		PdfLayoutParams newParam = new PdfLayoutParams();
		newParam.Bounds = param.Bounds;
		newParam.Format = param.Format;
		newParam.Page = param.Page;
		// With a single vertical offset, the work goes to jul(newParam) instead of the
		// offset-driven loop below.
		if (param.VerticalOffsets.Length == 1)
		{
			return jul(newParam);
		}

		PdfPageBase page = param.Page;
		RectangleF bounds = param.Bounds;
		RectangleF shapeBounds = Widget.GetBounds();
		shapeBounds.Location = PointF.Empty;
		PdfLayoutResult result = null;
		LayoutState state = default(LayoutState);
		state.anjl = page;

		// The carried fields are reset only for a one-page section; otherwise values from earlier
		// calls persist.
		if (param.Page.Section.Count == 1)
		{
			anji = false;
			anjg = 0;
			anjh = 0f;
		}

		int drawIndex = 0;
		float overHeight = 0, lastHeight = 0, fitHeight = 0;
		int verticalOffsetsLength = param.VerticalOffsets.Length;
		float[] drawPositions = param.VerticalOffsets;
		for (int index = 0; index < drawPositions.Length; index++)
		{
			float drawPosition = drawPositions[index];
			// Equal consecutive offsets are consumed in the same pass, because anjg advances past
			// each entry matching drawPosition.
			while (param.VerticalOffsets[anjg] == drawPosition)
			{
				if (drawIndex == 0)
				{
					// The first slice runs from Bounds.Y down to the first offset: Bounds.Y 50 and
					// offset 300 give height 250, and anjh drops by 250.
					bounds = new RectangleF(0, param.Bounds.Y, 0, drawPosition - param.Bounds.Y);
					anjh -= drawPosition - param.Bounds.Y;
				}
				else if (anji)
				{
					// Once the offsets are used up, empty bounds make ComputeRegion fill the rest
					// of the page.
					bounds = RectangleF.Empty;
				}
				else
				{
					bounds = new RectangleF(0, 0, 0, drawPosition);
				}

				if (anjh > 0)
				{
					bounds.Height += anjh;
				}

				// Height beyond the page is split off into overHeight: 900 on an 800-high page
				// leaves 800 and overHeight 100.
				if (bounds.Height > page.GetClientSize().Height)
				{
					overHeight = bounds.Height - page.GetClientSize().Height;
					bounds.Height = page.GetClientSize().Height;
				}
				else
				{
					overHeight = 0;
				}

				lastHeight = bounds.Height;
				bool cancelLayout = BeginLayout(page, ref bounds);
				EndPageLayoutEventArgs e = null;

				// When the offset lies on this page but the slice plus its excess overflows, the
				// height is trimmed to ComputeHeight's result.
				if (drawPosition < page.GetClientSize().Height && lastHeight + overHeight > page.GetClientSize().Height)
				{
					fitHeight = ComputeHeight(bounds, shapeBounds, page);
					bounds.Height -= bounds.Height - fitHeight;
				}

				if (!cancelLayout)
				{
					state = PaintShape(page, bounds, shapeBounds, newParam);
					e = EndLayout(state);
					cancelLayout = e != null ? e.Cancel : false;
				}

				// The undrawn part of the slice plus its excess carries into the next slice
				// through anjh.
				anjh = bounds.Height - state.anjm.Height;
				anjh += overHeight;

				if (state.anjn || cancelLayout)
				{
					result = CreateLayoutResult(state);
					break;
				}

				bounds = jui(newParam);
				shapeBounds = ShiftRectangle(shapeBounds, state);
				page = (e != null && e.NextPage != null) ? e.NextPage : jul(page);

				if (drawPosition < page.GetClientSize().Height && lastHeight + anjh > page.GetClientSize().Height)
				{
					// The remaining height is painted in pieces of at most one page each, without
					// raising the page events; rounding drops fractional residue so the loop ends.
					anjh += lastHeight - fitHeight;
					while (anjh > 0)
					{
						if (anjh > page.GetClientSize().Height)
						{
							bounds = new RectangleF(0, 0, 0, page.GetClientSize().Height);
						}
						else
						{
							bounds = new RectangleF(0, 0, 0, anjh);
						}

						state = PaintShape(page, bounds, shapeBounds, newParam);
						shapeBounds.Y += state.anjm.Height;
						shapeBounds.Height -= state.anjm.Height;
						anjh -= state.anjm.Height;
						anjh = (float)Math.Round(anjh);
						page = (e != null && e.NextPage != null) ? e.NextPage : jul(page);
					}
					anjh = 0;
					overHeight = 0;
				}

				anjg++;
				drawIndex++;
				// Running past the last offset pins anjg to the last index and sets anji, so later
				// slices use empty bounds.
				if (anjg == verticalOffsetsLength)
				{
					anjg--;
					anji = true;
					anjh = 0f;
				}
			}

			if (state.anjn)
			{
				return result;
			}
		}
		return result;
	}



	/// <summary>
	/// A width or height of zero or less becomes the space from the left or top edge to the canvas
	/// client edge: client width 600 and Left 50 give width 550.
	/// </summary>
	protected virtual RectangleF ComputeRegion(PdfPageBase page, RectangleF desiredBounds, RectangleF shapeBounds, PdfLayoutParams param)
	{
		if (page == null)
			throw new ArgumentNullException("param");

		SizeF pageSize = page.Canvas.ClientSize;

		desiredBounds.Width = desiredBounds.Width > 0 ? desiredBounds.Width : pageSize.Width - desiredBounds.Left;
		desiredBounds.Height = desiredBounds.Height > 0 ? desiredBounds.Height : pageSize.Height - desiredBounds.Y;

		return desiredBounds;
	}

	private PdfLayoutResult CreateLayoutResult(LayoutState state)
	{
		PdfLayoutResult result = new PdfLayoutResult(state.anjl, state.anjm);
		return result;
	}



	private LayoutState PaintShape(PdfPageBase page, RectangleF desiredBounds, RectangleF shapeBounds, PdfLayoutParams param)
	{
		if (page == null)
			throw new ArgumentNullException("page");
		if (param == null)
			throw new ArgumentNullException("param");

		LayoutState state = default(LayoutState);
		desiredBounds = ComputeRegion(page, desiredBounds, shapeBounds, param);
		float scaleWidth = 1;
		float scaleHeight = 1;

		bool fit = FitsPage(desiredBounds, shapeBounds);
		// Under OnePage with margins and a non-empty shape, the shape is scaled onto the page less
		// margins: 612 wide with 36 margins each side and a shape 1080 wide gives scaleWidth 0.5.
		if (param.Format.Layout == PdfLayoutType.OnePage
			&& page.Section != null
			&& page.Section.PageSettings != null
			&& page.Section.PageSettings.Margins != null
			&& shapeBounds.Width > 0
			&& shapeBounds.Height > 0)
		{
			fit = true;
			SizeF canvasSize = page.ActualSize;
			float leftDeflatedWidth = canvasSize.Width - page.Section.PageSettings.Margins.Left - page.Section.PageSettings.Margins.Right;
			canvasSize = page.ActualSize;
			float topDeflatedHeight = canvasSize.Height - page.Section.PageSettings.Margins.Top - page.Section.PageSettings.Margins.Bottom;
			scaleWidth = leftDeflatedWidth / shapeBounds.Width;
			scaleHeight = topDeflatedHeight / shapeBounds.Height;
		}

		// With the FitElement break, a shape that does not fit is not painted on the starting page
		// but is painted on any later page.
		bool paint = param.Format.Break != PdfLayoutBreakType.FitElement || fit || page != param.Page;
		bool overFlowHeight = false;
		if (paint)
		{
			RectangleF clipRectangle = AdjustBounds(desiredBounds, shapeBounds);
			PaintAppearance(page.Canvas, desiredBounds, clipRectangle, scaleWidth, scaleHeight);
			state.anjm = ResizeRectangle(desiredBounds, shapeBounds);
			//minus a deviation to correct int and float's problem 
			overFlowHeight = desiredBounds.Height + 0.01f >= shapeBounds.Height;
		}

		// Under OnePage the layout always counts as finished after one page.
		bool fitPage = overFlowHeight || param.Format.Layout == PdfLayoutType.OnePage;
		state.anjn = fitPage;
		state.anjl = page;
		return state;
	}

	/// <summary>
	/// Moves the shape slice down by the drawn height and shortens it by the same amount.
	/// </summary>
	private RectangleF ShiftRectangle(RectangleF desiredBounds, LayoutState state)
	{
		RectangleF drawnSize = state.anjm;
		desiredBounds.Y += drawnSize.Height;
		desiredBounds.Height -= drawnSize.Height;

		return desiredBounds;
	}

	private bool FitsPage(RectangleF desiredBounds, RectangleF drawnSize)
	{
		// The 0.01 tolerance keeps float rounding from rejecting an exact fit.
		bool fit = drawnSize.Height <= desiredBounds.Height + 0.01f;
		return fit;
	}

	/// <summary>
	/// Moving the origin up by the already drawn height places the next undrawn part at the top of
	/// the slice: slice Y 0 and shape Y 300 draw the widget at Y -300.
	/// </summary>
	private RectangleF AdjustBounds(RectangleF desiredBounds, RectangleF drawnSize)
	{
		RectangleF clipBounds = desiredBounds;
		clipBounds.Y -= drawnSize.Y;
		clipBounds.Height += drawnSize.Y;
		return clipBounds;
	}

	private RectangleF ResizeRectangle(RectangleF desiredBounds, RectangleF drawnSize)
	{
		// The reported drawn height is the slice height capped at the remaining shape height.
		desiredBounds.Height = Math.Min(desiredBounds.Height, drawnSize.Height);
		return desiredBounds;
	}

	private void PaintAppearance(PdfCanvas canvas, RectangleF desiredBounds, RectangleF clipBounds, float scaleWidth, float scaleHeight)
	{
		if (canvas == null)
			throw new ArgumentNullException("canvas");
		// Restoring in finally keeps the clip and scale from reaching later drawing on this
		// canvas, even when Draw throws.
		PdfGraphicsState state = canvas.Save();
		try
		{
			canvas.SetClip(desiredBounds);
			// The clip is set before scaling, so it stays in unscaled page coordinates.
			if (scaleWidth != 1 || scaleHeight != 1)
			{
				canvas.ScaleTransform(scaleWidth, scaleHeight);
			}
			Widget.Draw(canvas, clipBounds.Location);
		}
		finally
		{
			canvas.Restore(state);
		}
	}

	private EndPageLayoutEventArgs EndLayout(LayoutState state)
	{
		EndPageLayoutEventArgs e = null;

		// A null result means no handler ran; callers then neither cancel nor switch page.
		if (Widget.RaiseEndPageLayout)
		{
			PdfLayoutResult rs = CreateLayoutResult(state);

			// raise EndPageLayout event
			e = new EndPageLayoutEventArgs(rs);
			Widget.btf(e);
		}
		return e;
	}

	private bool BeginLayout(PdfPageBase page, ref RectangleF bounds)
	{
		bool cancel;

		//raise BeginPageLayout event
		if (Widget.RaiseBeginPageLayout)
		{
			BeginPageLayoutEventArgs e = new BeginPageLayoutEventArgs(bounds, page);
			Widget.btf(e);

			cancel = e.Cancel;
			// The handler may change the bounds, which reach the caller through ref.
			bounds = e.Bounds;
		}
		else
		{
			cancel = false;

		}

		return cancel;
	}


	protected virtual float ComputeHeight(RectangleF currentBounds, RectangleF shapeBounds, PdfPageBase page)
	{
		// The base version returns the height unchanged, which makes the trim in LayoutHtml a
		// no-op unless overridden.
		return currentBounds.Height;
	}



	#endregion
}
