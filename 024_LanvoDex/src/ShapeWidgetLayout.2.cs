/*
 * Lays out a shape widget over one or more PDF pages, drawing on each page the slice that fits and
 * carrying the rest forward. LayoutPage and LayoutHtml share one loop: raise the begin-page event
 * (which may change the bounds or cancel), let LayoutWidget clip and draw the visible slice, raise
 * the end-page event (which may cancel or pick the next page), then shrink realBounds by the drawn
 * height and move on. realBounds starts at the origin in both loops, so its Y is the height of the
 * shape already drawn. LayoutHtml also walks a list of vertical offsets, keeping its position and
 * leftover height in the instance fields amfx, amfy and amfz between passes and calls.
 */
using System;
using System.Linq;
using System.Drawing;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.HtmlToPdf;

internal partial class ShapeWidgetLayout : ElementLayouter
{
	public ShapeWidgetLayout(PdfShapeWidget widget) : base(widget)
	{
	}

	#region REGION
	/// <summary>
	/// The "as" cast yields null when the element is not a PdfShapeWidget.
	/// </summary>
	public PdfShapeWidget Widget()
	{
		return jlc() as PdfShapeWidget;
	}
	#endregion

	#region METHOD
	/// <summary>
	/// Represents the shape widget elment's layout implementation.
	/// </summary>
	/// <param name="param">Layout pareameters.</param>
	/// <returns>The results of widget layout.</returns>
	protected override PdfLayoutResult LayoutPage(PdfLayoutParams param)
	{
		PdfPageBase currentPage = null;
		RectangleF currentBounds;
		RectangleF realBounds;
		PdfTemplate template;
		LayoutState layoutInfo;
		bool pageIsLocked;
		EndPageLayoutEventArgs args;
		//Template
		if (param != null)
		{
			currentPage = param.Page;
			currentBounds = param.Bounds;
			realBounds = Widget().GetBounds();
			// For a template turned 90 or 270 degrees, width and height swap: a bux of 200 wide by
			// 50 high is laid out as 50 wide by 200 high.
			if (Widget() is PdfTemplate)
			{
				template = Widget() as PdfTemplate;
				//Swap the size of a rotated template.
				if (template != null
					&& (template.Rotation == PdfPageRotateAngle.RotateAngle270 || template.Rotation == PdfPageRotateAngle.RotateAngle90)
					&& template.bux.Width > 0)
				{
					realBounds = new RectangleF(realBounds.X, realBounds.Y, template.bux.Height, template.bux.Width);
				}
			}
			// With the location zeroed, Y counts the height already consumed rather than the
			// shape's page position.
			realBounds.Location = PointF.Empty;
			// Created up front so a cancel on the very first begin-page event still leaves a
			// result to return for the current page.
			layoutInfo = new LayoutState();
			layoutInfo.amgc = currentPage;
			while (true)
			{
				pageIsLocked = OnBeginPageLayout(currentPage, ref currentBounds);
				args = null;
				if (!pageIsLocked)
				{
					layoutInfo = LayoutWidget(currentPage, currentBounds, realBounds, param);
					args = OnEndPageLayout(layoutInfo);
					pageIsLocked = args != null ? args.Cancel : false;
				}
				// Stops when amge is set (the rest of the shape fitted, or OnePage layout) or a
				// handler cancelled.
				if (layoutInfo.amge || pageIsLocked)
				{
					break;
				}
				currentBounds = jlc(param);
				// Example: 500 high remaining and 300 drawn gives Y 300 and Height 200 for the
				// next page.
				realBounds = CalculateRemainingBounds(realBounds, layoutInfo);
				if (args != null && args.NextPage != null)
				{
					currentPage = args.NextPage;
				}
				else
				{
					currentPage = jlf(currentPage);
				}
			}
			return GetLayoutResult(layoutInfo);
		}
		else
		{
            throw new System.ArgumentNullException(PdfNamedAction.b("", 3));
		}
	}

    /// <summary>
    /// Represents the shape widget elment's layout implementation.
    /// </summary>
    /// <param name="param">Layout pareameters.</param>
    /// <returns>The results of widget layout.</returns>
    protected override PdfLayoutResult LayoutHtml(HtmlToPdfLayoutParams param)
    {
		PdfLayoutParams cparam = null;
		PdfPageBase currentPage = null;
		RectangleF currentBounds;
		RectangleF realBounds = RectangleF.Empty;
		PdfLayoutResult result = null;
		LayoutState layoutInfo = new LayoutState();
		int layoutCount = 0;
		float overflowHeight = 0;
		float requestedHeight = 0;
		float measuredHeight = 0;
		float verticalOffset = 0;
		int currentTotalVerticalOffset = 0;
		bool pageIsLocked = false;
		EndPageLayoutEventArgs args = null;

		if (param == null)
		{
            throw new System.ArgumentNullException(PdfNamedAction.b("", 19));
		}
		// LayoutWidget needs a PdfLayoutParams, so bounds, format and page are copied out of the
		// HTML parameters.
		cparam = new PdfLayoutParams();
		cparam.Bounds = param.Bounds;
		cparam.Format = param.Format;
		cparam.Page = param.Page;
		// With exactly one offset the work goes to jlf and none of the offset handling below runs.
		if (param.VerticalOffsets.Length == 1)
		{
			return jlf(cparam);
		}

		currentPage = param.Page;
		currentBounds = param.Bounds;
		realBounds = Widget().GetBounds();
		realBounds.Location = PointF.Empty;
		layoutInfo.amgc = currentPage;
		// The offset state is reset only when the section has one page; otherwise values left by
		// an earlier call carry over.
		if (param.Page.Section.Count == 1)
		{
			amfz = false;
			amfx = 0;
			amfy = 0;
		}

		//Elements page break
		currentTotalVerticalOffset = param.VerticalOffsets.Length;
		float[] verticalOffsetList = param.VerticalOffsets;
		int k = 0;
		while (k < verticalOffsetList.Length)
		{
			verticalOffset = verticalOffsetList[k];
			// Repeats while the entry at amfx equals the current offset; amfx advances each pass.
			while (param.VerticalOffsets[amfx] == verticalOffset)
			{
				if (layoutCount == 0)
				{
					// The first slice runs from the top of the bounds down to the offset: Bounds.Y
					// 100 and offset 700 give a height of 600, which is also taken off amfy.
					currentBounds = new RectangleF(0, param.Bounds.Y, 0, verticalOffset - param.Bounds.Y);
					amfy = amfy - (verticalOffset - param.Bounds.Y);
				}
				else if (amfz)
				{
					// Empty bounds make ClampBounds stretch the slice to the full client area.
					currentBounds = RectangleF.Empty;
				}
				else
				{
					currentBounds = new RectangleF(0, 0, 0, verticalOffset);
				}
				if (amfy > 0)
				{
					currentBounds.Height += amfy;
				}
				// Caps the slice at the page's client height and keeps the excess: 900 requested
				// on an 800 page leaves 100 of overflow.
				if (currentBounds.Height > currentPage.GetClientSize().Height)
				{
					overflowHeight = currentBounds.Height - currentPage.GetClientSize().Height;
					currentBounds.Height = currentPage.GetClientSize().Height;
				}
				else
				{
					overflowHeight = 0;
				}

				requestedHeight = currentBounds.Height;
				pageIsLocked = OnBeginPageLayout(currentPage, ref currentBounds);
				args = null;
				// When the offset lies on this page but the slice plus overflow would not fit, the
				// height becomes MeasureHeight's value (the subtraction below leaves exactly
				// measuredHeight).
				if (verticalOffset < currentPage.GetClientSize().Height
					&& requestedHeight + overflowHeight > currentPage.GetClientSize().Height)
				{
					measuredHeight = MeasureHeight(currentBounds, realBounds, currentPage);
					currentBounds.Height -= currentBounds.Height - measuredHeight;
				}
				if (!pageIsLocked)
				{
					layoutInfo = LayoutWidget(currentPage, currentBounds, realBounds, cparam);
					args = OnEndPageLayout(layoutInfo);
					pageIsLocked = args != null ? args.Cancel : false;
				}
				// Unused height of this slice plus the overflow is carried into the next slice.
				amfy = currentBounds.Height - layoutInfo.amgd.Height;
				amfy += overflowHeight;
				if (layoutInfo.amge || pageIsLocked)
				{
					result = GetLayoutResult(layoutInfo);
					break;
				}

				//Continue on the next page
				currentBounds = jlc(cparam);
				realBounds = CalculateRemainingBounds(realBounds, layoutInfo);
				if (args != null && args.NextPage != null)
				{
					currentPage = args.NextPage;
				}
				else
				{
					currentPage = jlf(currentPage);
				}
				// If the carried height still exceeds the new page, it is drawn page by page, each
				// piece at most one client height, until none is left.
				if (verticalOffset < currentPage.GetClientSize().Height
					&& requestedHeight + amfy > currentPage.GetClientSize().Height)
				{
					amfy += requestedHeight - measuredHeight;
					while (amfy > 0)
					{
						if (amfy > currentPage.GetClientSize().Height)
						{
							currentBounds = new RectangleF(0, 0, 0, currentPage.GetClientSize().Height);
						}
						else
						{
							currentBounds = new RectangleF(0, 0, 0, amfy);
						}
						layoutInfo = LayoutWidget(currentPage, currentBounds, realBounds, cparam);
						realBounds.Y += layoutInfo.amgd.Height;
						realBounds.Height -= layoutInfo.amgd.Height;
						amfy -= layoutInfo.amgd.Height;
						// Rounding lets a fractional remainder such as 0.3 end the loop.
						amfy = (float)Math.Round(amfy);
						if (args != null && args.NextPage != null)
						{
							currentPage = args.NextPage;
						}
						else
						{
							currentPage = jlf(currentPage);
						}
					}
					amfy = 0;
					overflowHeight = 0;
				}

				amfx++;
				layoutCount++;
				// Past the last offset, amfx stays on the final index and amfz makes later slices
				// use empty bounds.
				if (amfx == currentTotalVerticalOffset)
				{
					amfx--;
					amfz = true;
					amfy = 0;
				}
			}
			if (layoutInfo.amge)
			{
				return result;
			}
			k++;
		}
		return result;
    }

	/// <summary>
	/// Get the actual bounds of the widget, by definited bounds.
	/// </summary>
	/// <param name="bounds">Defined bounds</param>
	/// <param name="actualBounds">Actual bounds</param>
	/// <returns>The actual bounds of the widget.</returns>
	protected virtual RectangleF ClampBounds(PdfPageBase page, RectangleF bounds, RectangleF actualBounds, PdfLayoutParams layout)
	{
		// A zero or negative width or height extends to the client edge: client width 595 with X
		// 50 and width 0 gives 545.
		if (page != null)
		{
			SizeF clientSize = page.Canvas.ClientSize;
			bounds.Width = bounds.Width > 0 ? bounds.Width : clientSize.Width - bounds.X;
			bounds.Height = bounds.Height > 0 ? bounds.Height : clientSize.Height - bounds.Y;
			return bounds;
		}
		else
		{
            throw new System.ArgumentNullException(PdfNamedAction.b("", 4));
		}
	}

	/// <summary>
	/// Create layoutResult for shape
	/// </summary>
	/// <param name="layoutInfo"></param>
	/// <returns></returns>
	private PdfLayoutResult GetLayoutResult(LayoutState layoutInfo)
	{
		// Page and bounds come from the state's amgc and amgd.
		PdfLayoutResult result = new PdfLayoutResult(layoutInfo.amgc, layoutInfo.amgd);
		return result;
	}

	/// <summary>
	/// Get layout information of shape.
	/// </summary>
	/// <param name="canvas"></param>
	/// <param name="bounds"></param>
	/// <param name="realBounds"></param>
	/// <returns></returns>
	private LayoutState LayoutWidget(PdfPageBase canvas, RectangleF bounds, RectangleF realBounds, PdfLayoutParams layout)
	{
		LayoutState info = new LayoutState();
		//Check parameters
		if (canvas == null)
		{
            throw new System.ArgumentNullException(PdfNamedAction.b("", 8));
		}
		if (layout == null)
		{
            throw new System.ArgumentNullException(PdfNamedAction.b("", 8));
		}
		//Compute
		bounds = ClampBounds(canvas, bounds, realBounds, layout);
		float scaleX = 1;
		float scaleY = 1;
		// The remaining shape fits if its height is within the slot plus a 0.01 tolerance.
		bool lockCurrentPage = FitsInBounds(bounds, realBounds);
		// OnePage layout scales the whole shape into the page minus margins: an 842 page with 36
		// top and bottom margins and a 1540-high shape gives scaleY 0.5.
		if (layout.Format.Layout == PdfLayoutType.OnePage
			&& canvas.Section != null
			&& canvas.Section.PageSettings != null
			&& canvas.Section.PageSettings.Margins != null
			&& realBounds.Width > 0
			&& realBounds.Height > 0)
		{
			scaleX = (canvas.ActualSize.Width - canvas.Section.PageSettings.Margins.Left -
				canvas.Section.PageSettings.Margins.Right) / realBounds.Width;
			scaleY = (canvas.ActualSize.Height - canvas.Section.PageSettings.Margins.Top -
				canvas.Section.PageSettings.Margins.Bottom) / realBounds.Height;
			lockCurrentPage = true;
		}

		// With FitElement breaking, nothing is drawn on the starting page unless the shape fits,
		// which pushes it whole to a later page.
		bool drawWidget = layout.Format.Break != PdfLayoutBreakType.FitElement || lockCurrentPage || canvas != layout.Page;
		bool movedToNextPage = false;
		if (drawWidget)
		{
			RectangleF shapeLayout = OffsetBounds(bounds, realBounds);
			DrawWidget(canvas.Canvas, bounds, shapeLayout, scaleX, scaleY);
			info.amgd = GetAvailableBounds(bounds, realBounds);
			// Layout is complete once the slot covers the remaining height, within 0.01.
			movedToNextPage = bounds.Height + 0.01f >= realBounds.Height;
		}
		// OnePage layout always finishes after a single page.
		if (movedToNextPage) { movedToNextPage = true; } else { movedToNextPage = layout.Format.Layout == PdfLayoutType.OnePage; }

		info.amge = movedToNextPage;
		info.amgc = canvas;
		return info;
	}

	private RectangleF CalculateRemainingBounds(RectangleF bounds, LayoutState layoutInfo)
	{
		RectangleF res = layoutInfo.amgd;
		bounds.Y += res.Height;
		bounds.Height -= res.Height;
		return bounds;

	}

	/// <summary>
	///bounds - offset, to get the shape layout.
	/// </summary>
	/// <param name="bounds"></param>
	/// <param name="realBounds"></param>
	/// <returns></returns>
	private RectangleF OffsetBounds(RectangleF bounds, RectangleF realBounds)
	{
		// Shifting up by the consumed height places the already drawn part above the clip, so only
		// the next slice shows: Y 0 with 300 consumed draws from -300.
		RectangleF shapeLayout = bounds;
		shapeLayout.Y -= realBounds.Y;
		shapeLayout.Height += realBounds.Y;
		return shapeLayout;
	}

	private bool FitsInBounds(RectangleF bounds, RectangleF realBounds)
	{
		return realBounds.Height <= bounds.Height + 0.01f;
	}

	/// <summary>
	/// Get the min value of height. It be used to decide the write area of shape.
	/// </summary>
	/// <param name="bounds"></param>
	/// <param name="realBounds"></param>
	/// <returns></returns>
	private RectangleF GetAvailableBounds(RectangleF bounds, RectangleF realBounds)
	{
		// The drawn height is the smaller of the slot and what remains of the shape.
		RectangleF availablebounds = bounds;
		availablebounds.Height = Math.Min(availablebounds.Height, realBounds.Height);
		return availablebounds;
	}

	/// <summary>
	/// Do layout tasks.
	/// </summary>
	/// <param name="canvas"></param>
	/// <param name="bounds"></param>
	/// <param name="realBounds"></param>
	/// <param name="scaleX"></param>
	/// <param name="scaleY"></param>
	private void DrawWidget(PdfCanvas canvas, RectangleF bounds, RectangleF realBounds,
		float scaleX, float scaleY)
	{
		if (canvas == null)
		{
            throw new System.ArgumentNullException(PdfNamedAction.b("", 5));
		}
		// Restoring in finally keeps the clip and scale from leaking onto later drawing, even when
		// Draw throws.
		PdfGraphicsState state = canvas.Save();
		try
		{
			canvas.SetClip(bounds);
			// Scaling is applied after the clip, so the clip rectangle stays in unscaled page
			// coordinates.
			if (scaleX != 1 || scaleY != 1)
			{
				canvas.ScaleTransform(scaleX, scaleY);
			}
			Widget().Draw(canvas, realBounds.Location);
		}
		finally
		{
			canvas.Restore(state);
		}
	}

	/// <summary>
	/// Raise the EndPageLayout event.
	/// </summary>
	/// <returns>The event arguments, or null if the event is not raised.</returns>
	private EndPageLayoutEventArgs OnEndPageLayout(LayoutState info)
	{
		EndPageLayoutEventArgs result = null;
		// Args are built only when the widget asks for the event; callers read null as not
		// cancelled with no next page.
		if (Widget().RaiseEndPageLayout)
		{
			{
				PdfLayoutResult pdfLayoutResult = GetLayoutResult(info);
				result = new EndPageLayoutEventArgs(pdfLayoutResult);
				Widget().bsn(result);
			}
		}
		return result;
	}

	/// <summary>
	/// Raise the BeginPageLayout event.
	/// </summary>
	/// <param name="page"></param>
	/// <param name="bounds"></param>
	/// <returns>True if the layout process be cancelled, else false.</returns>
	private bool OnBeginPageLayout(PdfPageBase page, ref RectangleF bounds)
	{
		bool cancel = false;
		if (Widget().RaiseBeginPageLayout)
		{
            {
                BeginPageLayoutEventArgs argsReload = new BeginPageLayoutEventArgs(bounds, page);
                Widget().bsn(argsReload);
                cancel = argsReload.Cancel;
                // A handler may move or resize the bounds, and that is passed back to the caller
                // through the ref parameter.
                bounds = argsReload.Bounds;
            }
		}
		return cancel;
	}

	/// <summary>
	/// Get the height of the widget.
	/// </summary>
	/// <param name="actualBounds"></param>
	/// <param name="bounds"></param>
	/// <returns></returns>
	protected virtual float MeasureHeight(RectangleF actualBounds, RectangleF bounds, PdfPageBase page)
	{
		// Returns the first argument's height unchanged, so the adjustment in LayoutHtml has no
		// effect unless a subclass overrides this.
		return actualBounds.Height;
	}
	#endregion
}
