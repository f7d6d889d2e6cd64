/*
 * Lays out a shape widget across one or more PDF pages by drawing it once per page, clipped to
 * that page's bounds, and moving the undrawn remainder forward. LayoutPage loops: the begin event
 * may cancel or change the bounds, LayoutOnPage draws a slice and reports the height it used, the
 * end event may cancel or supply the next page, and GetRemainingBounds then shrinks the shape
 * bounds. LayoutHtmlPage runs the same cycle, but splits the height at an array of vertical
 * offsets and keeps leftover height in the fields zyx, zyy and zyz, which can persist between
 * calls.
 */
using System;
using System.Drawing;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.HtmlToPdf;

internal partial class ShapeWidgetPageLayout : LayoutBase
{
	public ShapeWidgetPageLayout(PdfShapeWidget A_0)
		: base(A_0)
	{
	}

	[System.Runtime.CompilerServices.SpecialName]
	public PdfShapeWidget GetShapeWidget()
	{
		// The cast yields null if the element is not a PdfShapeWidget, and the callers dereference
		// the result without a check.
		return ftz() as PdfShapeWidget;
	}

	protected override PdfLayoutResult LayoutPage(PdfLayoutParams A_0)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 7));
		}
		PdfPageBase pdfPageBase = A_0.Page;
		RectangleF bounds = A_0.Bounds;
		RectangleF bounds2 = GetShapeWidget().GetBounds();
		// With the location zeroed, Y counts how much of the shape is already drawn; for example,
		// a 500-high shape with 300 drawn has Y 300 and Height 200 left.
		bounds2.Location = PointF.Empty;
		PdfLayoutResult result = null;
		PageLayoutState state = default(PageLayoutState);
		state.Page2 = pdfPageBase;
		while (true)
		{
			// A handler may replace the bounds through the ref argument. A true result skips
			// drawing, and the loop then exits at the next check.
			bool flag = RaiseBeginPageLayout(pdfPageBase, ref bounds);
			EndPageLayoutEventArgs endPageLayoutEventArgs = null;
			if (!flag)
			{
				state = LayoutOnPage(pdfPageBase, bounds, bounds2, A_0);
				endPageLayoutEventArgs = RaiseEndPageLayout(state);
				flag = endPageLayoutEventArgs != null && endPageLayoutEventArgs.Cancel;
			}
			if (state.IsOnePageLayout || flag)
			{
				break;
			}
			// From the second page on, the bounds come from ftz rather than from the caller.
			bounds = ftz(A_0);
			bounds2 = GetRemainingBounds(bounds2, state);
			if (endPageLayoutEventArgs == null || endPageLayoutEventArgs.NextPage == null)
			{
				pdfPageBase = fuc(pdfPageBase);
			}
			else
			{
				pdfPageBase = endPageLayoutEventArgs.NextPage;
			}
		}
		result = GetLayoutResult(state);
		return result;
	}

	protected override PdfLayoutResult LayoutHtmlPage(HtmlToPdfLayoutParams A_0)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 12));
		}
		PdfLayoutParams pdfLayoutParams = new PdfLayoutParams();
		pdfLayoutParams.Bounds = A_0.Bounds;
		pdfLayoutParams.Format = A_0.Format;
		pdfLayoutParams.Page = A_0.Page;
		// With only one offset there is nothing to split, so the converted params go to fuc
		// instead of the offset loop.
		if (A_0.VerticalOffsets.Length == 1)
		{
			return fuc(pdfLayoutParams);
		}
		PdfPageBase pdfPageBase = A_0.Page;
		RectangleF bounds = A_0.Bounds;
		RectangleF shapeBounds = GetShapeWidget().GetBounds();
		shapeBounds.Location = PointF.Empty;
		PdfLayoutResult result = null;
		PageLayoutState state = default(PageLayoutState);
		state.Page2 = pdfPageBase;
		// The carried fields are reset only when the section holds one page; otherwise their
		// values from an earlier call are kept.
		if (A_0.Page.Section.Count == 1)
		{
			zyz = false;
			zyx = 0;
			zyy = 0f;
		}
		int processed = 0;
		float overflow = 0f;
		float layoutHeight = 0f;
		float measuredHeight = 0f;
		int offsetCount = A_0.VerticalOffsets.Length;
		float[] offsets = A_0.VerticalOffsets;
		for (int index = 0; index < offsets.Length; index++)
		{
			float offset = offsets[index];
			// zyx indexes VerticalOffsets. After the last entry it is clamped back to the last
			// index, zyz is set and zyy is cleared.
			while (A_0.VerticalOffsets[zyx] == offset)
			{
				if (processed == 0)
				{
					// The first slice runs from Bounds.Y down to the offset; for example, Y 50 and
					// offset 400 give a height of 350, which is also taken off zyy.
					bounds = new RectangleF(0f, A_0.Bounds.Y, 0f, offset - A_0.Bounds.Y);
					zyy -= offset - A_0.Bounds.Y;
				}
				else if (zyz)
				{
					// Empty bounds are widened by AdjustBounds to the page's remaining client
					// area.
					bounds = RectangleF.Empty;
				}
				else
				{
					bounds = new RectangleF(0f, 0f, 0f, offset);
				}
				if (zyy > 0f)
				{
					bounds.Height += zyy;
				}
				// A slice taller than the page is capped; for example, 900 against a client height
				// of 800 leaves 800 here and an overflow of 100.
				if (bounds.Height > pdfPageBase.GetClientSize().Height)
				{
					overflow = bounds.Height - pdfPageBase.GetClientSize().Height;
					bounds.Height = pdfPageBase.GetClientSize().Height;
				}
				else
				{
					overflow = 0f;
				}
				layoutHeight = bounds.Height;
				bool flag = RaiseBeginPageLayout(pdfPageBase, ref bounds);
				EndPageLayoutEventArgs endPageLayoutEventArgs = null;
				// MeasureHeight may shorten an oversize slice. Its default returns the bounds
				// height, which leaves the height unchanged.
				if (offset < pdfPageBase.GetClientSize().Height && layoutHeight + overflow > pdfPageBase.GetClientSize().Height)
				{
					measuredHeight = MeasureHeight(bounds, shapeBounds, pdfPageBase);
					bounds.Height -= bounds.Height - measuredHeight;
				}
				if (!flag)
				{
					state = LayoutOnPage(pdfPageBase, bounds, shapeBounds, pdfLayoutParams);
					endPageLayoutEventArgs = RaiseEndPageLayout(state);
					flag = endPageLayoutEventArgs != null && endPageLayoutEventArgs.Cancel;
				}
				// zyy becomes the part of the slice that was not drawn, plus any overflow, and is
				// carried to the next slice.
				zyy = bounds.Height - state.Bounds2.Height;
				zyy += overflow;
				if (state.IsOnePageLayout || flag)
				{
					result = GetLayoutResult(state);
					break;
				}
				bounds = ftz(pdfLayoutParams);
				shapeBounds = GetRemainingBounds(shapeBounds, state);
				if (endPageLayoutEventArgs == null || endPageLayoutEventArgs.NextPage == null)
				{
					pdfPageBase = fuc(pdfPageBase);
				}
				else
				{
					pdfPageBase = endPageLayoutEventArgs.NextPage;
				}
				if (offset < pdfPageBase.GetClientSize().Height && layoutHeight + zyy > pdfPageBase.GetClientSize().Height)
				{
					// The carried height is drawn across further pages, at most one page height
					// each. It is rounded so that small float remainders do not keep the loop
					// going.
					zyy += layoutHeight - measuredHeight;
					while (zyy > 0f)
					{
						if (zyy > pdfPageBase.GetClientSize().Height)
						{
							bounds = new RectangleF(0f, 0f, 0f, pdfPageBase.GetClientSize().Height);
						}
						else
						{
							bounds = new RectangleF(0f, 0f, 0f, zyy);
						}
						state = LayoutOnPage(pdfPageBase, bounds, shapeBounds, pdfLayoutParams);
						shapeBounds.Y += state.Bounds2.Height;
						shapeBounds.Height -= state.Bounds2.Height;
						zyy -= state.Bounds2.Height;
						zyy = (float)Math.Round(zyy);
						if (endPageLayoutEventArgs == null || endPageLayoutEventArgs.NextPage == null)
						{
							pdfPageBase = fuc(pdfPageBase);
						}
						else
						{
							pdfPageBase = endPageLayoutEventArgs.NextPage;
						}
					}
					zyy = 0f;
					overflow = 0f;
				}
				zyx++;
				processed++;
				if (zyx == offsetCount)
				{
					zyx--;
					zyz = true;
					zyy = 0f;
				}
			}
			if (state.IsOnePageLayout)
			{
				return result;
			}
		}
		return result;
	}

	protected virtual RectangleF AdjustBounds(PdfPageBase A_0, RectangleF A_1, RectangleF A_2, PdfLayoutParams A_3)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 1));
		}
		SizeF sizeF = A_0.Canvas.ClientSize;
		// A width or height of zero or less is filled from the client size minus the offset; for
		// example, client 600×800 with bounds (0,100,0,0) gives 600×700.
		A_1.Width = ((A_1.Width > 0f) ? A_1.Width : (sizeF.Width - A_1.X));
		A_1.Height = ((A_1.Height > 0f) ? A_1.Height : (sizeF.Height - A_1.Y));
		return A_1;
	}

	private PdfLayoutResult GetLayoutResult(PageLayoutState A_0)
	{
		return new PdfLayoutResult(A_0.Page2, A_0.Bounds2);
	}

	private PageLayoutState LayoutOnPage(PdfPageBase A_0, RectangleF A_1, RectangleF A_2, PdfLayoutParams A_3)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 0));
		}
		if (A_3 == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 0));
		}
		PageLayoutState result = default(PageLayoutState);
		A_1 = AdjustBounds(A_0, A_1, A_2, A_3);
		bool flag = FitsInBounds(A_1, A_2);
		// With the FitElement break, nothing is drawn on the starting page unless the whole
		// remainder fits, and Bounds2 then stays empty.
		bool flag2 = A_3.Format.Break != PdfLayoutBreakType.FitElement || flag || A_0 != A_3.Page;
		bool flag3 = false;
		if (flag2)
		{
			RectangleF rectangleF = GetDrawBounds(A_1, A_2);
			DrawShape(A_0.Canvas, A_1, rectangleF);
			result.Bounds2 = GetLayoutBounds(A_1, A_2);
			// The shape is finished once the available height covers all of the remaining height.
			flag3 = A_1.Height >= A_2.Height;
		}
		// OnePage layout stops after the first page whether or not the shape is finished.
		result.IsOnePageLayout = flag3 || A_3.Format.Layout == PdfLayoutType.OnePage;
		result.Page2 = A_0;
		return result;
	}

	private RectangleF GetRemainingBounds(RectangleF A_0, PageLayoutState A_1)
	{
		RectangleF rectangleF = A_1.Bounds2;
		A_0.Y += rectangleF.Height;
		A_0.Height -= rectangleF.Height;
		return A_0;
	}

	private bool FitsInBounds(RectangleF A_0, RectangleF A_1)
	{
		return A_1.Height <= A_0.Height;
	}

	private RectangleF GetDrawBounds(RectangleF A_0, RectangleF A_1)
	{
		RectangleF rectangleF = A_0;
		// The draw origin is moved up by the height already drawn, so only the next part falls
		// inside the clip; for example, Y 300 draws at -300.
		rectangleF.Y -= A_1.Y;
		rectangleF.Height += A_1.Y;
		return rectangleF;
	}

	private RectangleF GetLayoutBounds(RectangleF A_0, RectangleF A_1)
	{
		RectangleF rectangleF = A_0;
		// The height used is the smaller of the available height and the remaining height.
		rectangleF.Height = Math.Min(rectangleF.Height, A_1.Height);
		return rectangleF;
	}

	private void DrawShape(PdfCanvas A_0, RectangleF A_1, RectangleF A_2)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 0));
		}
		// Restoring in the finally block stops the clip from carrying over to later drawing, even
		// if Draw throws.
		PdfGraphicsState pdfGraphicsState = A_0.Save();
		try
		{
			A_0.SetClip(A_1);
			GetShapeWidget().Draw(A_0, A_2.Location);
		}
		finally
		{
			A_0.Restore(pdfGraphicsState);
		}
	}

	private EndPageLayoutEventArgs RaiseEndPageLayout(PageLayoutState A_0)
	{
		EndPageLayoutEventArgs endPageLayoutEventArgs = null;
		// The end event is raised only when the widget's flag is set; otherwise the result is null
		// and the caller picks the next page itself.
		if (GetShapeWidget().RaiseEndPageLayout)
		{
			PdfLayoutResult args = GetLayoutResult(A_0);
			endPageLayoutEventArgs = new EndPageLayoutEventArgs(args);
			GetShapeWidget().bqb(endPageLayoutEventArgs);
		}
		return endPageLayoutEventArgs;
	}

	private bool RaiseBeginPageLayout(PdfPageBase A_0, ref RectangleF A_1)
	{
		bool result = false;
		if (GetShapeWidget().RaiseBeginPageLayout)
		{
			BeginPageLayoutEventArgs beginPageLayoutEventArgs = new BeginPageLayoutEventArgs(A_1, A_0);
			GetShapeWidget().bqb(beginPageLayoutEventArgs);
			result = beginPageLayoutEventArgs.Cancel;
			// Bounds changed by the handler are copied back to the caller.
			A_1 = beginPageLayoutEventArgs.Bounds;
		}
		return result;
	}

	protected virtual float MeasureHeight(RectangleF A_0, RectangleF A_1, PdfPageBase A_2)
	{
		// The base version does no measuring and returns the available height.
		return A_0.Height;
	}
}
