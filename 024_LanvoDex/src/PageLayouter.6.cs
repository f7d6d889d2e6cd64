/*
 * Lays out a shape widget over one or more PDF pages. LayoutPage draws the part of the widget that
 * fits the current page, then moves the widget's client window down by the drawn height and goes
 * to a following page, until the rest fits or a page event cancels. Begin and end page layout
 * events can change bounds, cancel, or supply the next page. LayoutHtml follows the same cycle but
 * cuts the widget at given vertical offsets, and carries leftover height between slices and
 * between calls in the fields ajli, ajlh and ajlj.
 */
using System;
using System.Drawing;
using LanvoDex.Graphics;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.HtmlToPdf;

internal partial class PageLayouter : ElementLayouter
{
	public PageLayouter(PdfShapeWidget widget) : base(widget)
	{
	}

	/// <summary>
	/// The as cast returns null when the base element is not a PdfShapeWidget.
	/// </summary>
	public PdfShapeWidget GetWidget()
	{
		return base.jdc() as PdfShapeWidget;
	}

	protected override PdfLayoutResult LayoutPage(PdfLayoutParams layoutParams)
	{
		PdfPageBase pdfPageBase;
		RectangleF bounds;
		RectangleF clientRectangle;
		PdfTemplate pdfTemplate;
		LayoutState state;
		bool flag;
		EndPageLayoutEventArgs endPageLayoutEventArgs;
		PdfLayoutResult result;
		int num = 7;
		if (layoutParams == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("翌掕䥞\uf324薑怓\ue546㜸䢺쀿\ua64b飑然\uf6f3㾡죰鹗㶏秕れ䖷ᎄᕩ笘", num));
		}
		pdfPageBase = layoutParams.Page;
		bounds = layoutParams.Bounds;
		clientRectangle = GetWidget().GetBounds();
		// For a template rotated by 90 or 270 degrees, the client size is taken from biw with
		// width and height swapped, and only when biw width is positive.
		if (GetWidget() is PdfTemplate)
		{
			pdfTemplate = (GetWidget() as PdfTemplate);
			if (pdfTemplate != null
				&& (pdfTemplate.Rotation == PdfPageRotateAngle.RotateAngle270 || pdfTemplate.Rotation == PdfPageRotateAngle.RotateAngle90)
				&& pdfTemplate.biw.Width > 0f)
			{
				clientRectangle = new RectangleF(clientRectangle.X, clientRectangle.Y, pdfTemplate.biw.Height, pdfTemplate.biw.Width);
			}
		}
		// The client rectangle is in the widget's own coordinates. Its Y later advances by each
		// page's drawn height.
		clientRectangle.Location = PointF.Empty;
		state = default(LayoutState);
		state.Page2 = pdfPageBase;
		while (true)
		{
			// A cancelled begin event skips drawing. flag stays true, so the loop ends on this
			// page.
			flag = this.FireBeginPageLayout(pdfPageBase, ref bounds);
			endPageLayoutEventArgs = null;
			if (!flag)
			{
				state = this.LayoutOnPage(pdfPageBase, bounds, clientRectangle, layoutParams);
				endPageLayoutEventArgs = this.FireEndPageLayout(state);
				flag = endPageLayoutEventArgs != null && endPageLayoutEventArgs.Cancel;
			}
			// The loop ends when the rest of the widget fit on this page, or when an event
			// cancelled.
			if (state.SinglePage || flag)
			{
				break;
			}
			bounds = this.jdc(layoutParams);
			clientRectangle = this.GetNextClientBounds(clientRectangle, state);
			// A NextPage supplied by the end handler takes priority over the page from jdf.
			if (endPageLayoutEventArgs == null || endPageLayoutEventArgs.NextPage == null)
			{
				pdfPageBase = this.jdf(pdfPageBase);
			}
			else
			{
				pdfPageBase = endPageLayoutEventArgs.NextPage;
			}
		}
		// If the first page was cancelled at begin, the result carries that page and an empty
		// area.
		result = this.GetLayoutResult(state);
		return result;
	}

	/// <summary>
	/// A non-positive width or height becomes the space from X or Y to the canvas client edge.
	/// Example: client width 500, X 50, Width 0 gives 450.
	/// </summary>
	protected virtual RectangleF ResolveBounds(PdfPageBase page, RectangleF bounds, RectangleF clientRectangle, PdfLayoutParams layoutParams)
	{
		if (page == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("喯\u2007挱愳䘵呷龹ꛍ皏뵑悓쨕ᥗ奙畛䊝久ਟ伡䨣ⵥ㹧起婩横猫٭繯\ua4b1", 9));
		}
		SizeF clientSize = page.Canvas.ClientSize;
		bounds.Width = ((bounds.Width > 0f) ? bounds.Width : (clientSize.Width - bounds.X));
		bounds.Height = ((bounds.Height > 0f) ? bounds.Height : (clientSize.Height - bounds.Y));
		return bounds;
	}

	private PdfLayoutResult GetLayoutResult(LayoutState state)
	{
		return new PdfLayoutResult(state.Page2, state.Area);
	}

	private LayoutState LayoutOnPage(PdfPageBase page, RectangleF bounds, RectangleF clientRectangle, PdfLayoutParams layoutParams)
	{
		LayoutState result = default(LayoutState);
		if (page == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("꾐뺒踔\uff16㞘Ⳛಚ⳺瀼䪾덀븂粄碆庈傊", 8));
		}
		if (layoutParams == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("成Ⳓ账ᑖ倘꬚䪜ᱞ䵠క鬢んԤ胦注㹪範Ӭ", 8));
		}
		bounds = this.ResolveBounds(page, bounds, clientRectangle, layoutParams);
		float horizontalFactor = 1f;
		float verticalFactor = 1f;
		// Without the OnePage branch, drawing on the original page needs this when the break type
		// is FitElement.
		bool flag = this.FitsIn(bounds, clientRectangle);
		// OnePage scales the widget into the page area inside the margins. Example: page width
		// 600, margins 50 and 50, client width 250 gives a horizontal factor of 2.
		if (layoutParams.Format.Layout == PdfLayoutType.OnePage
			&& page.Section != null
			&& page.Section.PageSettings != null
			&& page.Section.PageSettings.Margins != null
			&& clientRectangle.Width > 0f
			&& clientRectangle.Height > 0f)
		{
			flag = true;
			SizeF actualSize = page.ActualSize;
			float width = actualSize.Width - page.Section.PageSettings.Margins.Left - page.Section.PageSettings.Margins.Right;
			SizeF actualSize2 = page.ActualSize;
			float height = actualSize2.Height - page.Section.PageSettings.Margins.Top - page.Section.PageSettings.Margins.Bottom;
			horizontalFactor = width / clientRectangle.Width;
			verticalFactor = height / clientRectangle.Height;
		}
		bool flag2 = false;
		// Under FitElement, a widget that does not fit on the original page is not drawn there.
		// Area stays empty and SinglePage stays false, so the caller moves to the next page.
		if (layoutParams.Format.Break != PdfLayoutBreakType.FitElement || flag || page != layoutParams.Page)
		{
			RectangleF boundsAfterDrawing = GetDrawBounds(bounds, clientRectangle);
			this.DrawWidget(page.Canvas, bounds, boundsAfterDrawing, horizontalFactor, verticalFactor);
			result.Area = this.GetArea(bounds, clientRectangle);
			// The slice counts as final when the bounds cover all the remaining client height,
			// within 0.01.
			flag2 = bounds.Height + 0.01f >= clientRectangle.Height;
		}
		result.SinglePage = flag2 || layoutParams.Format.Layout == PdfLayoutType.OnePage;
		result.Page2 = page;
		return result;
	}

	/// <summary>
	/// The remaining window moves past the drawn area. Example: Y 0, Height 1000, area 700 gives Y
	/// 700, Height 300.
	/// </summary>
	private RectangleF GetNextClientBounds(RectangleF clientRectangle, LayoutState state)
	{
		RectangleF area = state.Area;
		clientRectangle.Y += area.Height;
		clientRectangle.Height -= area.Height;
		return clientRectangle;
	}

	private bool FitsIn(RectangleF bounds, RectangleF clientRectangle)
	{
		// The 0.01 tolerance absorbs float rounding in heights.
		return clientRectangle.Height <= bounds.Height + 0.01f;
	}

	/// <summary>
	/// Shifts the draw origin up by the part already drawn, so only the next band falls inside the
	/// clip. Example: bounds Y 0 and client Y 700 draw at Y -700.
	/// </summary>
	private RectangleF GetDrawBounds(RectangleF bounds, RectangleF clientRectangle)
	{
		RectangleF result = bounds;
		result.Y -= clientRectangle.Y;
		result.Height += clientRectangle.Y;
		return result;
	}

	/// <summary>
	/// The reported area is never taller than what is left of the widget.
	/// </summary>
	private RectangleF GetArea(RectangleF bounds, RectangleF clientRectangle)
	{
		RectangleF result = bounds;
		result.Height = Math.Min(result.Height, clientRectangle.Height);
		return result;
	}

	/// <summary>
	/// Save and Restore keep the clip and scale from reaching later drawing on the same canvas. The
	/// clip is set before scaling, so it uses unscaled coordinates.
	/// </summary>
	private void DrawWidget(PdfCanvas canvas, RectangleF bounds, RectangleF drawBounds, float horizontalFactor, float verticalFactor)
	{
		if (canvas == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("嚾\u2007", 12));
		}
		PdfGraphicsState state = canvas.Save();
		try
		{
			canvas.SetClip(bounds);
			if (horizontalFactor != 1f || verticalFactor != 1f)
			{
				canvas.ScaleTransform(horizontalFactor, verticalFactor);
			}
			GetWidget().Draw(canvas, drawBounds.Location);
		}
		finally
		{
			canvas.Restore(state);
		}
	}

	/// <summary>
	/// Null means the event is not raised. Callers read that as no cancel and no next page.
	/// </summary>
	private EndPageLayoutEventArgs FireEndPageLayout(LayoutState state)
	{
		EndPageLayoutEventArgs result;
		if (!GetWidget().RaiseEndPageLayout)
		{
			result = null;
		}
		else
		{
			PdfLayoutResult e = this.GetLayoutResult(state);
			EndPageLayoutEventArgs endPageLayoutEventArgs = new EndPageLayoutEventArgs(e);
			GetWidget().bgg(endPageLayoutEventArgs);
			result = endPageLayoutEventArgs;
		}
		return result;
	}

	/// <summary>
	/// Returns true to cancel. The handler's bounds replace the caller's bounds.
	/// </summary>
	private bool FireBeginPageLayout(PdfPageBase page, ref RectangleF bounds)
	{
		bool result;
		if (!GetWidget().RaiseBeginPageLayout)
		{
			result = false;
		}
		else
		{
			BeginPageLayoutEventArgs beginPageLayoutEventArgs = new BeginPageLayoutEventArgs(bounds, page);
			GetWidget().bgg(beginPageLayoutEventArgs);
			bool cancel = beginPageLayoutEventArgs.Cancel;
			bounds = beginPageLayoutEventArgs.Bounds;
			result = cancel;
		}
		return result;
	}

	protected override PdfLayoutResult LayoutHtml(HtmlToPdfLayoutParams htmlParams)
	{
		if (htmlParams == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("萱ᝇ槵橷頹홻᥽૽쨿私ᩃ㽅榇䙉뙋嵍橏䵑⍓搕込熗焙儭㍯姱畳蹵躷ﶹ탻팽\ue07f櫁笃媅驇↉㊋㪍庑户ࡓ尕嶗\u07d8姚", 6));
		}
		PdfLayoutParams pdfLayoutParams = new PdfLayoutParams();
		pdfLayoutParams.Bounds = htmlParams.Bounds;
		pdfLayoutParams.Format = htmlParams.Format;
		pdfLayoutParams.Page = htmlParams.Page;
		// With exactly one offset, the copied parameters go to jdf instead of the slicing loop
		// below.
		if (htmlParams.VerticalOffsets.Length == 1)
		{
			return this.jdf(pdfLayoutParams);
		}
		PdfPageBase page = htmlParams.Page;
		RectangleF bounds = htmlParams.Bounds;
		RectangleF clientRectangle = this.GetWidget().GetBounds();
		clientRectangle.Location = PointF.Empty;
		PdfLayoutResult result = null;
		LayoutState state = default(LayoutState);
		state.Page2 = page;
		// The shared fields reset only when the section has one page. Otherwise leftover state
		// from an earlier call carries over.
		if (htmlParams.Page.Section.Count == 1)
		{
			ajlj = false;
			ajlh = 0;
			ajli = 0f;
		}
		int layoutCount = 0;
		float overflowHeight = 0f;
		float requestedHeight = 0f;
		float fittedHeight = 0f;
		int offsetCount = htmlParams.VerticalOffsets.Length;
		float[] verticalOffsets = htmlParams.VerticalOffsets;
		for (int i = 0; i < verticalOffsets.Length; i++)
		{
			float verticalOffset = verticalOffsets[i];
			// ajlh advances once per pass. At the last offset it is held there and ajlj is set, so
			// later matching passes use empty bounds.
			while (htmlParams.VerticalOffsets[ajlh] == verticalOffset)
			{
				if (layoutCount == 0)
				{
					// The first slice runs from Bounds.Y down to the first offset. Example: Y 100
					// and offset 400 give height 300, and ajli drops by 300.
					bounds = new RectangleF(0f, htmlParams.Bounds.Y, 0f, verticalOffset - htmlParams.Bounds.Y);
					ajli -= verticalOffset - htmlParams.Bounds.Y;
				}
				else if (!ajlj)
				{
					// Later slices start at the page top with height equal to the offset.
					bounds = new RectangleF(0f, 0f, 0f, verticalOffset);
				}
				else
				{
					bounds = RectangleF.Empty;
				}
				if (ajli > 0f)
				{
					bounds.Height += ajli;
				}
				// A slice taller than the page is clamped to the page. The excess is kept in
				// overflowHeight.
				if (bounds.Height > page.GetClientSize().Height)
				{
					overflowHeight = bounds.Height - page.GetClientSize().Height;
					bounds.Height = page.GetClientSize().Height;
				}
				else
				{
					overflowHeight = 0f;
				}
				requestedHeight = bounds.Height;
				bool cancel = this.FireBeginPageLayout(page, ref bounds);
				EndPageLayoutEventArgs pdfEventArgs = null;
				// GetHeight may shrink a slice that starts on the page but runs past it. The
				// subtraction sets the height to fittedHeight.
				if (verticalOffset < page.GetClientSize().Height && requestedHeight + overflowHeight > page.GetClientSize().Height)
				{
					fittedHeight = this.GetHeight(bounds, clientRectangle, page);
					bounds.Height -= bounds.Height - fittedHeight;
				}
				if (!cancel)
				{
					state = this.LayoutOnPage(page, bounds, clientRectangle, pdfLayoutParams);
					pdfEventArgs = this.FireEndPageLayout(state);
					cancel = pdfEventArgs != null && pdfEventArgs.Cancel;
				}
				// The leftover is the undrawn part of this slice plus any clamped overflow.
				ajli = bounds.Height - state.Area.Height;
				ajli += overflowHeight;
				if (state.SinglePage || cancel)
				{
					result = this.GetLayoutResult(state);
					break;
				}
				bounds = this.jdc(pdfLayoutParams);
				clientRectangle = this.GetNextClientBounds(clientRectangle, state);
				if (pdfEventArgs == null || pdfEventArgs.NextPage == null)
				{
					page = this.jdf(page);
				}
				else
				{
					page = pdfEventArgs.NextPage;
				}
				// When the leftover will not fit, it is drawn on following pages, at most one page
				// height at a time. The value is rounded, so a remainder below 0.5 ends the loop.
				if (verticalOffset < page.GetClientSize().Height && requestedHeight + ajli > page.GetClientSize().Height)
				{
					ajli += requestedHeight - fittedHeight;
					while (ajli > 0f)
					{
						if (ajli > page.GetClientSize().Height)
						{
							bounds = new RectangleF(0f, 0f, 0f, page.GetClientSize().Height);
						}
						else
						{
							bounds = new RectangleF(0f, 0f, 0f, ajli);
						}
						state = this.LayoutOnPage(page, bounds, clientRectangle, pdfLayoutParams);
						clientRectangle.Y += state.Area.Height;
						clientRectangle.Height -= state.Area.Height;
						ajli -= state.Area.Height;
						ajli = (float)Math.Round(ajli);
						if (pdfEventArgs == null || pdfEventArgs.NextPage == null)
						{
							page = this.jdf(page);
						}
						else
						{
							page = pdfEventArgs.NextPage;
						}
					}
					ajli = 0f;
					overflowHeight = 0f;
				}
				ajlh++;
				layoutCount++;
				if (ajlh == offsetCount)
				{
					ajlh--;
					ajlj = true;
					ajli = 0f;
				}
			}
			if (state.SinglePage)
			{
				break;
			}
		}
		// Null unless some pass ended on a single page or on a cancel.
		return result;
	}

	/// <summary>
	/// The base version keeps the height unchanged. An override can shorten a slice that crosses
	/// the page end.
	/// </summary>
	protected virtual float GetHeight(RectangleF bounds, RectangleF clientRectangle, PdfPageBase page)
	{
		return bounds.Height;
	}
}
