/*
 * Lays a shape widget out across one or more PDF pages, drawing on each page the slice of the
 * widget that fits and then moving on to a new page for the rest. PerformLayout and LayoutHtml
 * both loop page by page. On each page they raise the begin-page event, call LayoutOnPage to clip,
 * scale and draw, then raise the end-page event. After that they advance the widget bounds by the
 * height just placed. LayoutHtml also splits the widget at the given vertical offsets and carries
 * leftover height between calls in the fields alol, alom and alon.
 */
using LanvoDex.Graphics;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.HtmlToPdf;
using System.Drawing;
using System;

internal partial class PdfShapeWidgetLayouter : LayoutBase
{
	public PdfShapeWidgetLayouter(PdfShapeWidget widget) : base(widget)
	{
	}

	/// <summary>
	/// Returns null when the object from jlf is not a PdfShapeWidget.
	/// </summary>
	public PdfShapeWidget Widget()
	{
		return this.jlf() as PdfShapeWidget;
	}

	protected override PdfLayoutResult PerformLayout(PdfLayoutParams param)
	{
		if (param == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 13));
		}
		PdfPageBase pdfPageBase = param.Page;
		RectangleF rectangleF = param.Bounds;
		// Widget bounds are made relative (location zeroed below); their Y then tracks how much of
		// the widget has already been placed.
		RectangleF bounds = this.Widget().GetBounds();
		PdfTemplate pdfTemplate = null;
		if (this.Widget() is PdfTemplate)
		{
			pdfTemplate = this.Widget() as PdfTemplate;
			// For a template turned 90 or 270 degrees, the width and height of blm are swapped so
			// the space the widget takes on the page is measured as rotated.
			if (pdfTemplate != null && (pdfTemplate.Rotation == PdfPageRotateAngle.RotateAngle270 || pdfTemplate.Rotation == PdfPageRotateAngle.RotateAngle90) && pdfTemplate.blm.Width > 0f)
			{
				bounds = new RectangleF(bounds.X, bounds.Y, pdfTemplate.blm.Height, pdfTemplate.blm.Width);
			}
		}
		bounds.Location = PointF.Empty;
		PdfLayoutResult result = null;
		PageLayoutState state = default(PageLayoutState);
		state.aloq = pdfPageBase;
		for (;;)
		{
			// A handler may cancel the page or change rectangleF through the ref parameter.
			bool flag = this.OnBeginPageLayout(pdfPageBase, ref rectangleF);
			EndPageLayoutEventArgs endPageLayoutEventArgs = null;
			if (!flag)
			{
				state = this.LayoutOnPage(pdfPageBase, rectangleF, bounds, param);
				endPageLayoutEventArgs = this.OnEndPageLayout(state);
				bool flag2;
				if (endPageLayoutEventArgs != null)
				{
					flag2 = endPageLayoutEventArgs.Cancel;
				}
				else
				{
					flag2 = false;
				}
				flag = flag2;
			}
			// Stops when LayoutOnPage reports the widget finished or an event cancelled. If the
			// very first begin event cancels, the result is the start page with empty bounds.
			if (state.alos || flag)
			{
				break;
			}
			rectangleF = this.jlf(param);
			bounds = this.AdvanceBounds(bounds, state);
			PdfNewPage pdfNewPage;
			// The next page comes from an end-event handler if one supplied it, otherwise from jli
			// on the current page.
			if (endPageLayoutEventArgs == null || endPageLayoutEventArgs.NextPage == null)
			{
				pdfNewPage = this.jli(pdfPageBase);
			}
			else
			{
				pdfNewPage = endPageLayoutEventArgs.NextPage;
			}
			pdfPageBase = pdfNewPage;
		}
		result = this.GetLayoutResult(state);
		return result;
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
		// A single offset means no splitting, so the plain layout path through jli is used.
		if (param.VerticalOffsets.Length == 1)
		{
			return this.jli(pdfLayoutParams);
		}
		PdfPageBase pdfPageBase = param.Page;
		RectangleF rectangleF = param.Bounds;
		RectangleF bounds = this.Widget().GetBounds();
		bounds.Location = PointF.Empty;
		PdfLayoutResult result = null;
		PageLayoutState state = default(PageLayoutState);
		state.aloq = pdfPageBase;
		// The carried state in alon, alol and alom is reset only while the section holds one page.
		if (param.Page.Section.Count == 1)
		{
			this.alon = false;
			this.alol = 0;
			this.alom = 0f;
		}
		int processedCount = 0;
		float overflow = 0f;
		float pageHeight = 0f;
		float regionHeight = 0f;
		int offsetCount = param.VerticalOffsets.Length;
		float[] verticalOffsets = param.VerticalOffsets;
		for (int i = 0; i < verticalOffsets.Length; i++)
		{
			float offset = verticalOffsets[i];
			// Lays out each page slice whose offset matches the entry at index alol.
			while (param.VerticalOffsets[this.alol] == offset)
			{
				if (processedCount == 0)
				{
					// The first slice runs from Bounds.Y down to the offset, and the same height
					// is taken off the carried remainder.
					rectangleF = new RectangleF(0f, param.Bounds.Y, 0f, offset - param.Bounds.Y);
					this.alom -= offset - param.Bounds.Y;
				}
				else if (this.alon)
				{
					rectangleF = RectangleF.Empty;
				}
				else
				{
					rectangleF = new RectangleF(0f, 0f, 0f, offset);
				}
				if (this.alom > 0f)
				{
					rectangleF.Height += this.alom;
				}
				SizeF clientSize = pdfPageBase.GetClientSize();
				// Clamps to the page. Example: client height 800 and slice height 900 give
				// overflow 100 and height 800.
				if (rectangleF.Height > clientSize.Height)
				{
					overflow = rectangleF.Height - clientSize.Height;
					rectangleF.Height = clientSize.Height;
				}
				else
				{
					overflow = 0f;
				}
				pageHeight = rectangleF.Height;
				bool flag = this.OnBeginPageLayout(pdfPageBase, ref rectangleF);
				EndPageLayoutEventArgs endPageLayoutEventArgs = null;
				// When the slice starts on this page but runs past its bottom, the rectangle is
				// cut to GetRegionHeight's value; the subtraction on the next line leaves exactly
				// regionHeight.
				if (offset < pdfPageBase.GetClientSize().Height && pageHeight + overflow > pdfPageBase.GetClientSize().Height)
				{
					regionHeight = this.GetRegionHeight(rectangleF, bounds, pdfPageBase);
					rectangleF.Height -= rectangleF.Height - regionHeight;
				}
				if (!flag)
				{
					state = this.LayoutOnPage(pdfPageBase, rectangleF, bounds, pdfLayoutParams);
					endPageLayoutEventArgs = this.OnEndPageLayout(state);
					bool flag2;
					if (endPageLayoutEventArgs != null)
					{
						flag2 = endPageLayoutEventArgs.Cancel;
					}
					else
					{
						flag2 = false;
					}
					flag = flag2;
				}
				// Carries the unused height plus any overflow to the next slice. Example:
				// rectangle 800, placed 600, overflow 100 gives alom 300.
				this.alom = rectangleF.Height - state.alor.Height;
				this.alom += overflow;
				if (state.alos || flag)
				{
					result = this.GetLayoutResult(state);
					break;
				}
				rectangleF = this.jlf(pdfLayoutParams);
				bounds = this.AdvanceBounds(bounds, state);
				PdfNewPage pdfNewPage;
				if (endPageLayoutEventArgs == null || endPageLayoutEventArgs.NextPage == null)
				{
					pdfNewPage = this.jli(pdfPageBase);
				}
				else
				{
					pdfNewPage = endPageLayoutEventArgs.NextPage;
				}
				pdfPageBase = pdfNewPage;
				// If the carried height still cannot fit on the new page, it is drawn in chunks of
				// at most one client height on successive pages until none is left.
				if (offset < pdfPageBase.GetClientSize().Height && pageHeight + this.alom > pdfPageBase.GetClientSize().Height)
				{
					this.alom += pageHeight - regionHeight;
					while (this.alom > 0f)
					{
						if (this.alom > pdfPageBase.GetClientSize().Height)
						{
							rectangleF = new RectangleF(0f, 0f, 0f, pdfPageBase.GetClientSize().Height);
						}
						else
						{
							rectangleF = new RectangleF(0f, 0f, 0f, this.alom);
						}
						state = this.LayoutOnPage(pdfPageBase, rectangleF, bounds, pdfLayoutParams);
						bounds.Y += state.alor.Height;
						bounds.Height -= state.alor.Height;
						this.alom -= state.alor.Height;
						// Rounding ends the loop on fractional leftovers. For example, 0.4 rounds
						// to 0.
						this.alom = (float)Math.Round((double)this.alom);
						if (endPageLayoutEventArgs == null || endPageLayoutEventArgs.NextPage == null)
						{
							pdfNewPage = this.jli(pdfPageBase);
						}
						else
						{
							pdfNewPage = endPageLayoutEventArgs.NextPage;
						}
						pdfPageBase = pdfNewPage;
					}
					this.alom = 0f;
					overflow = 0f;
				}
				this.alol++;
				processedCount++;
				// Past the last offset, the index is pinned to the final entry, and alon makes
				// later slices use an empty rectangle.
				if (this.alol == offsetCount)
				{
					this.alol--;
					this.alon = true;
					this.alom = 0f;
				}
			}
			if (state.alos)
			{
				return result;
			}
		}
		return result;
	}

	protected virtual RectangleF ComputePageBounds(PdfPageBase page, RectangleF bounds, RectangleF widgetBounds, PdfLayoutParams param)
	{
		if (page != null)
		{
			SizeF clientSize = page.Canvas.ClientSize;
			// A non-positive size means "to the edge of the client area". Example: client width
			// 595, X 50, width 0 gives width 545.
			bounds.Width = ((bounds.Width > 0f) ? bounds.Width : (clientSize.Width - bounds.X));
			bounds.Height = ((bounds.Height > 0f) ? bounds.Height : (clientSize.Height - bounds.Y));
			return bounds;
		}
		throw new ArgumentNullException(PdfNamedAction.b("", 5));
	}

	private PdfLayoutResult GetLayoutResult(PageLayoutState state)
	{
		return new PdfLayoutResult(state.aloq, state.alor);
	}

	private PageLayoutState LayoutOnPage(PdfPageBase page, RectangleF bounds, RectangleF widgetBounds, PdfLayoutParams param)
	{
		if (page == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 15));
		}
		if (param == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 15));
		}
		PageLayoutState result = default(PageLayoutState);
		bounds = this.ComputePageBounds(page, bounds, widgetBounds, param);
		float num = 1f;
		float num2 = 1f;
		bool flag = this.IsFitting(bounds, widgetBounds);
		// For one-page layout, the widget is forced to fit and scaled so its size matches the page
		// minus margins. Example: page width 612, side margins 36 each and widget width 1080 give
		// scale 540/1080 = 0.5.
		if (param.Format.Layout == PdfLayoutType.OnePage && page.Section != null && page.Section.PageSettings != null && page.Section.PageSettings.Margins != null && widgetBounds.Width > 0f && widgetBounds.Height > 0f)
		{
			flag = true;
			num = (page.ActualSize.Width - page.Section.PageSettings.Margins.Left - page.Section.PageSettings.Margins.Right) / widgetBounds.Width;
			num2 = (page.ActualSize.Height - page.Section.PageSettings.Margins.Top - page.Section.PageSettings.Margins.Bottom) / widgetBounds.Height;
		}
		// With FitElement breaking, a widget that does not fit on the starting page is not drawn
		// there at all, so it moves whole to the next page.
		bool flag2 = param.Format.Break != PdfLayoutBreakType.FitElement || flag || page != param.Page;
		bool flag3 = false;
		if (flag2)
		{
			RectangleF rectangleF = this.GetDrawBounds(bounds, widgetBounds);
			this.DrawWidget(page.Canvas, bounds, rectangleF, num, num2);
			result.alor = this.GetLayoutedBounds(bounds, widgetBounds);
			flag3 = (bounds.Height + 0.01f >= widgetBounds.Height);
		}
		// Done once the remaining widget height fits the page, within 0.01, or always for one-page
		// layout.
		result.alos = flag3 || param.Format.Layout == PdfLayoutType.OnePage;
		result.aloq = page;
		return result;
	}

	private RectangleF AdvanceBounds(RectangleF bounds, PageLayoutState state)
	{
		// Moves the widget window down by the height just placed, so the next page starts where
		// this one stopped.
		RectangleF result = state.alor;
		bounds.Y += result.Height;
		bounds.Height -= result.Height;
		return bounds;
	}

	private bool IsFitting(RectangleF bounds, RectangleF widgetBounds)
	{
		return widgetBounds.Height <= bounds.Height + 0.01f;
	}

	/// <summary>
	/// Shifts drawing up by the already-placed height so the next unplaced part lands at the top of
	/// the clip. Example: widget Y 300 draws at bounds.Y minus 300.
	/// </summary>
	private RectangleF GetDrawBounds(RectangleF bounds, RectangleF widgetBounds)
	{
		RectangleF result = bounds;
		result.Y -= widgetBounds.Y;
		result.Height += widgetBounds.Y;
		return result;
	}

	/// <summary>
	/// The placed height is whichever is smaller, the page space or the remaining widget height.
	/// </summary>
	private RectangleF GetLayoutedBounds(RectangleF bounds, RectangleF widgetBounds)
	{
		bounds.Height = Math.Min(bounds.Height, widgetBounds.Height);
		return bounds;
	}

	private void DrawWidget(PdfCanvas canvas, RectangleF clipBounds, RectangleF drawBounds, float scaleX, float scaleY)
	{
		if (canvas == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 16));
		}
		// Save and Restore in finally keep the clip and scale from leaking into later drawing,
		// even if Draw throws.
		PdfGraphicsState state = canvas.Save();
		try
		{
			canvas.SetClip(clipBounds);
			if (scaleX != 1f || scaleY != 1f)
			{
				canvas.ScaleTransform(scaleX, scaleY);
			}
			this.Widget().Draw(canvas, drawBounds.Location);
		}
		finally
		{
			canvas.Restore(state);
		}
	}

	private EndPageLayoutEventArgs OnEndPageLayout(PageLayoutState state)
	{
		EndPageLayoutEventArgs endPageLayoutEventArgs = null;
		// Returns null when the event is not raised; callers treat that as no cancel and the
		// default next page.
		if (this.Widget().RaiseEndPageLayout)
		{
			PdfLayoutResult result = this.GetLayoutResult(state);
			endPageLayoutEventArgs = new EndPageLayoutEventArgs(result);
			this.Widget().biu(endPageLayoutEventArgs);
		}
		return endPageLayoutEventArgs;
	}

	private bool OnBeginPageLayout(PdfPageBase page, ref RectangleF bounds)
	{
		bool result = false;
		if (this.Widget().RaiseBeginPageLayout)
		{
			BeginPageLayoutEventArgs beginPageLayoutEventArgs = new BeginPageLayoutEventArgs(bounds, page);
			this.Widget().biu(beginPageLayoutEventArgs);
			result = beginPageLayoutEventArgs.Cancel;
			// Writes any bounds change the handler made back to the caller.
			bounds = beginPageLayoutEventArgs.Bounds;
		}
		return result;
	}

	protected virtual float GetRegionHeight(RectangleF bounds, RectangleF widgetBounds, PdfPageBase page)
	{
		// The default returns the rectangle's own height, so the cut in LayoutHtml changes nothing
		// unless this is overridden.
		return bounds.Height;
	}
}
