/*
 * Lays out a shape widget across one or more PDF pages, drawing the slice of the shape that fits
 * on each page and carrying the rest onto later pages. Both Layout overloads run a page loop:
 * raise the begin-page event, call LayoutOnPage to clip and draw a slice, raise the end-page
 * event, then shift the shape bounds down by the drawn height with MoveBounds and move to the next
 * page. The loop stops when a LayoutState reports completion or an event cancels. The HTML
 * overload walks the caller's vertical offsets and keeps its position and carried-over height in
 * fields between calls.
 */
using System;
using System.Drawing;
using LanvoDex;
using LanvoDex.Annotations;
using LanvoDex.Graphics;

internal partial class ShapeWidgetLayouter : ListLayoutBase {
    public ShapeWidgetLayouter(PdfShapeWidget widget) : base(widget) {
    }

    /// <summary>
    /// The as cast yields null when dce() does not return a PdfShapeWidget.
    /// </summary>
    public PdfShapeWidget GetShapeWidget()
    {
        return this.dce() as PdfShapeWidget;
    }

    /// <summary>
    /// Internal implementation of one page layout.
    /// </summary>
    protected override PdfLayoutResult Layout(PdfLayoutParams param)
	{
		LanvoDex.PdfPageBase   pdf_page_base  = null;
		System.Drawing.RectangleF   rectangleF  = System.Drawing.RectangleF.Empty;
		System.Drawing.RectangleF   shapeBounds  = System.Drawing.RectangleF.Empty;
		LanvoDex.Graphics.PdfTemplate   pdfTemplate  = null;
		ShapeWidgetLayouter.LayoutState   layoutState = default(ShapeWidgetLayouter.LayoutState);
		bool   flag = false;
		LanvoDex.Graphics.EndPageLayoutEventArgs   endPageLayoutEventArgs = null;

		LanvoDex.Graphics.PdfLayoutResult   pdfLayoutResult  = null;
		if (param == null)
		{
			throw new ArgumentNullException(Pdf3DActivation.b("Z?Wwebt\0??????\0??????\0??????\0\0?????????b\0??",5));
		}
		pdf_page_base = param.Page;
		rectangleF = param.Bounds;
		shapeBounds = this.GetShapeWidget().GetBounds();
		pdfTemplate = this.GetShapeWidget() as LanvoDex.Graphics.PdfTemplate;
		// For a template rotated by 90 or 270 degrees with a positive amwp width, the shape takes
		// amwp's height as its width and amwp's width as its height.
		if (pdfTemplate != null
			&& (pdfTemplate.Rotation == LanvoDex.PdfPageRotateAngle.RotateAngle270 || pdfTemplate.Rotation == LanvoDex.PdfPageRotateAngle.RotateAngle90)
			&& pdfTemplate.amwp.Width > 0f)
		{
			shapeBounds = new System.Drawing.RectangleF(shapeBounds.X, shapeBounds.Y, pdfTemplate.amwp.Height, pdfTemplate.amwp.Width);
		}
		// Only size matters from here on; Y is then advanced by MoveBounds as slices are drawn, so
		// it records how much of the shape is already placed.
		shapeBounds.Location = PointF.Empty;
		pdfLayoutResult = null;
		layoutState = default(ShapeWidgetLayouter.LayoutState);
		layoutState.yyi = pdf_page_base;
		while (true)
		{
			flag = this.OnBeginPageLayout(pdf_page_base, ref rectangleF);
			endPageLayoutEventArgs = null;
			if (!flag)
			{
				layoutState = this.LayoutOnPage(pdf_page_base, rectangleF, shapeBounds, param);
				endPageLayoutEventArgs = this.OnEndPageLayout(layoutState);
				flag = endPageLayoutEventArgs != null && endPageLayoutEventArgs.Cancel;
			}
			// A cancel from either event also ends the loop. A begin-page cancel skips
			// LayoutOnPage, so the result is built from the previous page's state, or from the
			// starting page with empty bounds.
			if (layoutState.yyk || flag)
			{
				break;
			}
			rectangleF = this.dce(param);
			shapeBounds = this.MoveBounds(shapeBounds, layoutState);
			LanvoDex.PdfNewPage  newPage  = null;
			// A NextPage supplied by an end-page handler takes precedence over the page from dch.
			if (endPageLayoutEventArgs != null && endPageLayoutEventArgs.NextPage != null)
			{
				newPage = endPageLayoutEventArgs.NextPage;
			}
			else
			{
				newPage = this.dch(pdf_page_base);
			}
			pdf_page_base = newPage;
		}
		pdfLayoutResult = this.GetLayoutResult(layoutState);
		return pdfLayoutResult;
	}

	/// <summary>
	/// Internal implementation of the Html layout.
	/// </summary>
	protected override PdfLayoutResult Layout(LanvoDex.HtmlToPdf.HtmlToPdfLayoutParams param)
	{
		if (param == null)
		{
			throw new ArgumentNullException(Pdf3DActivation.b("\u0011???[???????\u0003?????\u0003?????\u0003?????\0\0??????b\u0001??????\u0001??????\u0001?????\u0002??????L?????\u001B?????]???????=??????????\0??????p?????\0??????\0?????Y????????\0??????^",2));
		}
		LanvoDex.Graphics.PdfLayoutParams   pdfLayoutParams  = new LanvoDex.Graphics.PdfLayoutParams();
		pdfLayoutParams.Bounds = param.Bounds;
		pdfLayoutParams.Format = param.Format;
		pdfLayoutParams.Page = param.Page;
		// With a single vertical offset, the work is handed to dch with plain layout parameters.
		if (param.VerticalOffsets.Length == 1)
		{
			return this.dch(pdfLayoutParams);
		}
		LanvoDex.PdfPageBase   pdf_page_base = param.Page;
		System.Drawing.RectangleF   rectangleF = param.Bounds;
		System.Drawing.RectangleF   rectangleF2 = this.GetShapeWidget().GetBounds();
		rectangleF2.Location = PointF.Empty;
		LanvoDex.Graphics.PdfLayoutResult   pdfLayoutResult  = null;
		ShapeWidgetLayouter.LayoutState   layoutState = default(ShapeWidgetLayouter.LayoutState);
		layoutState.yyi = pdf_page_base;
		// yyd, yye and yyf persist between calls and are reset only when the section holds exactly
		// one page.
		if (param.Page.Section.Count == 1)
		{
			this.yyf = false;
			this.yyd = 0;
			this.yye = 0f;
		}
		int   laidOutCount = 0;
		float   overflow = 0f;
		float   usedHeight = 0f;
		float   pageHeight = 0f;
		int   offsetCount = param.VerticalOffsets.Length;
		float[]   verticalOffsets = param.VerticalOffsets;
		LanvoDex.Graphics.EndPageLayoutEventArgs   endPageLayoutEventArgs = null;
		bool   cancel = false;
		for (int index = 0; index < verticalOffsets.Length; index++)
		{
			float offset = verticalOffsets[index];
			// yyd indexes the offset now being consumed. The inner loop repeats while that entry
			// equals the current offset.
			while (param.VerticalOffsets[this.yyd] == offset)
			{
				if (laidOutCount != 0)
				{
					if (!this.yyf)
					{
						rectangleF = new System.Drawing.RectangleF(0f, 0f, 0f, offset);
					}
					else
					{
						rectangleF = System.Drawing.RectangleF.Empty;
					}
				}
				else
				{
					// The first slice starts at the caller's top bound and runs down to the
					// offset. Its height is taken from yye so the carried amount accounts for it.
					rectangleF = new System.Drawing.RectangleF(0f, param.Bounds.Y, 0f, offset - param.Bounds.Y);
					this.yye -= offset - param.Bounds.Y;
				}
				// Positive carried height from the previous slice extends this one.
				if (this.yye > 0f)
				{
					rectangleF.Height += this.yye;
				}
				// Height is clamped to the page's client height, with the excess kept in overflow.
				// Example: client height 800, offset 700 and carried 200 give 900, so the height
				// becomes 800 and overflow is 100.
				if (rectangleF.Height > pdf_page_base.GetClientSize().Height)
				{
					overflow = rectangleF.Height - pdf_page_base.GetClientSize().Height;
					rectangleF.Height = pdf_page_base.GetClientSize().Height;
				}
				else
				{
					overflow = 0f;
				}
				usedHeight = rectangleF.Height;
				cancel = this.OnBeginPageLayout(pdf_page_base, ref rectangleF);
				endPageLayoutEventArgs = null;
				// When the slice overran the page, GetPageHeight may shorten it. The base version
				// returns the height unchanged, so the subtraction then has no effect.
				if (offset < pdf_page_base.GetClientSize().Height && usedHeight + overflow > pdf_page_base.GetClientSize().Height)
				{
					pageHeight = this.GetPageHeight(rectangleF, rectangleF2, pdf_page_base);
					rectangleF.Height -= rectangleF.Height - pageHeight;
				}
				if (!cancel)
				{
					layoutState = this.LayoutOnPage(pdf_page_base, rectangleF, rectangleF2, pdfLayoutParams);
					endPageLayoutEventArgs = this.OnEndPageLayout(layoutState);
					cancel = endPageLayoutEventArgs != null && endPageLayoutEventArgs.Cancel;
				}
				// The unused part of the slice plus any clamped overflow is carried into the next
				// pass.
				this.yye = rectangleF.Height - layoutState.yyj.Height;
				this.yye += overflow;
				// On completion or cancel, the result is built and the inner loop ends.
				// pdfLayoutResult stays null if no pass reaches this point.
				if (layoutState.yyk || cancel)
				{
					pdfLayoutResult = this.GetLayoutResult(layoutState);
					break;
				}
				rectangleF = this.dce(pdfLayoutParams);
				rectangleF2 = this.MoveBounds(rectangleF2, layoutState);
				if (endPageLayoutEventArgs != null && endPageLayoutEventArgs.NextPage != null)
				{
					pdf_page_base = endPageLayoutEventArgs.NextPage;
				}
				else
				{
					pdf_page_base = this.dch(pdf_page_base);
				}
				// If the carried height still exceeds the new page, the remainder is drawn in
				// page-sized slices on successive pages until yye reaches zero.
				if (offset < pdf_page_base.GetClientSize().Height && usedHeight + this.yye > pdf_page_base.GetClientSize().Height)
				{
					this.yye += usedHeight - pageHeight;
					while (this.yye > 0f)
					{
						if (this.yye > pdf_page_base.GetClientSize().Height)
						{
							rectangleF = new System.Drawing.RectangleF(0f, 0f, 0f, pdf_page_base.GetClientSize().Height);
						}
						else
						{
							rectangleF = new System.Drawing.RectangleF(0f, 0f, 0f, this.yye);
						}
						layoutState = this.LayoutOnPage(pdf_page_base, rectangleF, rectangleF2, pdfLayoutParams);
						rectangleF2.Y += layoutState.yyj.Height;
						rectangleF2.Height -= layoutState.yyj.Height;
						this.yye -= layoutState.yyj.Height;
						// Rounding stops fractional leftovers from producing further near-empty
						// slices.
						this.yye = (float)Math.Round((double)this.yye);
						if (endPageLayoutEventArgs != null && endPageLayoutEventArgs.NextPage != null)
						{
							pdf_page_base = endPageLayoutEventArgs.NextPage;
						}
						else
						{
							pdf_page_base = this.dch(pdf_page_base);
						}
					}
					this.yye = 0f;
					overflow = 0f;
				}
				this.yyd++;
				laidOutCount++;
				// After the last offset, yyd is held on the final index and yyf is set, so later
				// slices get empty bounds and nothing more is carried.
				if (this.yyd == offsetCount)
				{
					this.yyd--;
					this.yyf = true;
					this.yye = 0f;
				}
			}
			if (layoutState.yyk)
			{
				break;
			}
		}
		return pdfLayoutResult;
	}

	/// <summary>
	/// Fills in the missing width and height of the bounds from the page's client size.
	/// </summary>
	protected virtual System.Drawing.RectangleF NormalizeBounds(LanvoDex.PdfPageBase page, System.Drawing.RectangleF bounds, System.Drawing.RectangleF shapeBounds, LanvoDex.Graphics.PdfLayoutParams layoutParams)
	{
		// Only page is used. A zero or negative width or height is replaced by the client size
		// minus the origin. Example: client width 595, X 50 and width 0 give 545.
		if (page == null)
		{
			throw new ArgumentNullException(Pdf3DActivation.b("@?Qiwa",1));
		}
		SizeF   clientSize = page.Canvas.ClientSize;
		bounds.Width = ((bounds.Width > 0f) ? bounds.Width : (clientSize.Width - bounds.X));
		bounds.Height = ((bounds.Height > 0f) ? bounds.Height : (clientSize.Height - bounds.Y));
		return bounds;
	}

	/// <summary>
	/// Creates the layout result for the current layout state.
	/// </summary>
	private LanvoDex.Graphics.PdfLayoutResult GetLayoutResult(ShapeWidgetLayouter.LayoutState state)
	{
		return new LanvoDex.Graphics.PdfLayoutResult(state.yyi, state.yyj);
	}

	/// <summary>
	/// Draws the shape on a page with a specified bounds.
	/// </summary>
	private ShapeWidgetLayouter.LayoutState LayoutOnPage(LanvoDex.PdfPageBase page, System.Drawing.RectangleF bounds, System.Drawing.RectangleF shapeBounds, LanvoDex.Graphics.PdfLayoutParams layoutParams)
	{
		ShapeWidgetLayouter.LayoutState   layoutState = default(ShapeWidgetLayouter.LayoutState);
		float   num = 1f;
		float   num2 = 1f;
		bool   flag = false;
		bool   flag2 = false;
		bool   flag3 = false;
		if (page == null)
		{
			throw new ArgumentNullException(Pdf3DActivation.b("@?Tbwd",18));
		}
		if (layoutParams == null)
		{
			throw new ArgumentNullException(Pdf3DActivation.b("@?Tbwd",18));
		}
		bounds = this.NormalizeBounds(page, bounds, shapeBounds, layoutParams);
		// The 0.01 tolerance keeps rounding noise from counting as too little space.
		flag3 = this.HasEnoughSpace(bounds, shapeBounds);
		// For one-page layout on a page with margins, the shape always counts as fitting and is
		// scaled to the area inside the margins. Example: a 612×792 page with 36 margins gives
		// 540×720. A 1080×720 shape gives scaleX 0.5 and scaleY 1.
		if (layoutParams.Format.Layout == LanvoDex.Graphics.PdfLayoutType.OnePage && page.Section != null && page.Section.PageSettings != null && page.Section.PageSettings.Margins != null && shapeBounds.Width > 0f && shapeBounds.Height > 0f)
		{
			flag3 = true;
			SizeF   actualSize  = page.ActualSize;
			float num3 = actualSize.Width - page.Section.PageSettings.Margins.Left - page.Section.PageSettings.Margins.Right;
			actualSize = page.ActualSize;
			float num4 = actualSize.Height - page.Section.PageSettings.Margins.Top - page.Section.PageSettings.Margins.Bottom;
			num = num3 / shapeBounds.Width;
			num2 = num4 / shapeBounds.Height;
		}
		// With FitElement, a shape that does not fit is skipped on the starting page and drawn on
		// any later page. Skipped pages leave yyj empty, so MoveBounds shifts nothing.
		if (layoutParams.Format.Break != LanvoDex.Graphics.PdfLayoutBreakType.FitElement || flag3)
		{
			flag2 = true;
		}
		else
		{
			flag2 = page != layoutParams.Page;
		}
		flag = false;
		if (flag2)
		{
			this.DrawShape(page.Canvas, bounds, this.RemoveOffset(bounds, shapeBounds), num, num2);
			// The reported bounds are no taller than the part of the shape still left to place.
			layoutState.yyj = this.LimitHeight(bounds, shapeBounds);
			flag = bounds.Height + 0.01f >= shapeBounds.Height;
		}
		// A one-page layout always finishes after its first page, even when the shape was cut off.
		layoutState.yyk = flag || layoutParams.Format.Layout == LanvoDex.Graphics.PdfLayoutType.OnePage;
		layoutState.yyi = page;
		return layoutState;
	}

	/// <summary>
	/// Moves the bounds below the current layout result bounds.
	/// </summary>
	private System.Drawing.RectangleF MoveBounds(System.Drawing.RectangleF bounds, ShapeWidgetLayouter.LayoutState state)
	{
		// Example: a 1000-high shape with 700 drawn moves to Y 700 with height 300.
		System.Drawing.RectangleF   rectangleF = state.yyj;
		bounds.Y += rectangleF.Height;
		bounds.Height -= rectangleF.Height;
		return bounds;
	}

	/// <summary>
	/// Determines if there's enough space for a node.
	/// </summary>
	private bool HasEnoughSpace(System.Drawing.RectangleF bounds, System.Drawing.RectangleF shapeBounds)
	{
		return shapeBounds.Height <= bounds.Height + 0.01f;
	}

	/// <summary>
	/// Shifts the bounds up by the offset of the shape bounds.
	/// </summary>
	private System.Drawing.RectangleF RemoveOffset(System.Drawing.RectangleF bounds, System.Drawing.RectangleF shapeBounds)
	{
		// Drawing the shape shifted up by the part already placed makes the next unplaced slice
		// begin at the top of the clip. Example: bounds Y 0 with shape Y 700 draws at -700.
		System.Drawing.RectangleF   result = bounds;
		result.Y -= shapeBounds.Y;
		result.Height += shapeBounds.Y;
		return result;
	}

	/// <summary>
	/// Limits the height of the bounds to the height of the shape bounds.
	/// </summary>
	private System.Drawing.RectangleF LimitHeight(System.Drawing.RectangleF bounds, System.Drawing.RectangleF shapeBounds)
	{
		System.Drawing.RectangleF   result = bounds;
		result.Height = Math.Min(result.Height, shapeBounds.Height);
		return result;
	}

	/// <summary>
	/// Draws the shape on the canvas.
	/// </summary>
	private void DrawShape(LanvoDex.Graphics.PdfCanvas canvas, System.Drawing.RectangleF clipBounds, System.Drawing.RectangleF drawBounds, float scaleX, float scaleY)
	{
		if (canvas == null)
		{
			throw new ArgumentNullException(Pdf3DActivation.b("Z?Taqej{XHqoe",9));
		}
		// Restoring in finally keeps the clip and scale from leaking into later drawing, even if
		// Draw throws.
		LanvoDex.Graphics.PdfGraphicsState   pdfGraphicsState  = canvas.Save();
		try
		{
			canvas.SetClip(clipBounds);
			if (scaleX != 1f || scaleY != 1f)
			{
				canvas.ScaleTransform(scaleX, scaleY);
			}
			this.GetShapeWidget().Draw(canvas, drawBounds.Location);
		}
		finally
		{
			canvas.Restore(pdfGraphicsState);
		}
	}

	/// <summary>
	/// Raises the end page layout event.
	/// </summary>
	private LanvoDex.Graphics.EndPageLayoutEventArgs OnEndPageLayout(ShapeWidgetLayouter.LayoutState state)
	{
		LanvoDex.Graphics.EndPageLayoutEventArgs   result  = null;
		// Returns null when the widget does not raise the event, so callers must check for null
		// before reading Cancel or NextPage.
		if (this.GetShapeWidget().RaiseEndPageLayout)
		{
			PdfLayoutResult result2 = GetLayoutResult(state);
			EndPageLayoutEventArgs e = new EndPageLayoutEventArgs(result2);
			this.GetShapeWidget().bkm(e);
			result = e;
		}
		return result;
	}

	/// <summary>
	/// Raises the begin page layout event and takes the bounds it returns.
	/// </summary>
	private bool OnBeginPageLayout(LanvoDex.PdfPageBase page, ref System.Drawing.RectangleF bounds)
	{
		bool   result  = false;
		// The handler's bounds replace the caller's bounds even when it cancels. Without the
		// event, the method returns false and leaves the bounds unchanged.
		if (this.GetShapeWidget().RaiseBeginPageLayout)
		{
			BeginPageLayoutEventArgs e = new BeginPageLayoutEventArgs(bounds, page);
			this.GetShapeWidget().bkm(e);
			if (e.Cancel)
			{
				result = e.Cancel;
			}
			bounds = e.Bounds;
		}
		return result;
	}

	/// <summary>
	/// Returns the height of the split result.
	/// </summary>
	protected virtual float GetPageHeight(System.Drawing.RectangleF bounds, System.Drawing.RectangleF shapeBounds, LanvoDex.PdfPageBase page)
	{
		// Returns the slice height unchanged. Overrides can return a smaller height to move the
		// split point on a page.
		return bounds.Height;
	}
}
