/*
 * Lays out a shape widget over one or more pages by cutting its height into slices that fit each
 * page. Layout loops page by page. For each page it raises the begin event, which may cancel or
 * change the bounds. It then draws the part of the widget that fits through LayoutOnPage and
 * raises the end event. Finally it moves the widget bounds down by the height used and goes to the
 * next page, until a slice finishes the widget or an event cancels. LayoutHtml does the same,
 * driven by an array of vertical offsets, and carries leftover height between slices in the fields
 * alpe, alpf and alpg.
 */
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.HtmlToPdf;
using System;
using System.Drawing;

internal partial class ShapeWidgetLayouter : LayouterBase
{
	public ShapeWidgetLayouter(PdfShapeWidget widget) : base(widget)
	{
	}

	public new PdfShapeWidget Widget()
	{
		return jln() as PdfShapeWidget;
	}

	protected override PdfLayoutResult Layout(PdfLayoutParams A_0)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException("args");
		}
		PdfPageBase pdfPageBase = A_0.Page;
		RectangleF bounds = A_0.Bounds;
		RectangleF bounds2 = Widget().GetBounds();
		PdfTemplate pdfTemplate = Widget() as PdfTemplate;
		// For a template rotated 90 or 270 degrees, bounds2 takes the height of bme as its width
		// and the width of bme as its height.
		if (pdfTemplate != null && (pdfTemplate.Rotation == PdfPageRotateAngle.RotateAngle270 || pdfTemplate.Rotation == PdfPageRotateAngle.RotateAngle90) && pdfTemplate.bme.Width > 0f)
		{
			bounds2 = new RectangleF(bounds2.X, bounds2.Y, pdfTemplate.bme.Height, pdfTemplate.bme.Width);
		}
		// The location is zeroed so that bounds2.Y counts how much of the widget has already been
		// placed, starting at 0.
		bounds2.Location = PointF.Empty;
		LayoutState state = default(LayoutState);
		state.alpj = pdfPageBase;
		// If the begin event cancels on the first page, state stays default, and the result
		// carries the first page with empty bounds.
		while (true)
		{
			bool flag = RaiseBeginPageLayout(pdfPageBase, ref bounds);
			EndPageLayoutEventArgs endPageLayoutEventArgs = null;
			if (!flag)
			{
				state = LayoutOnPage(pdfPageBase, bounds, bounds2, A_0);
				endPageLayoutEventArgs = RaiseEndPageLayout(state);
				flag = (endPageLayoutEventArgs != null && endPageLayoutEventArgs.Cancel);
			}
			if (state.alpl || flag)
			{
				break;
			}
			bounds = jln(A_0);
			// Example: for a widget 500 high that used 300 on this page, bounds2 becomes Y=300,
			// Height=200.
			bounds2 = GetNextWidgetBounds(bounds2, state);
			pdfPageBase = ((endPageLayoutEventArgs != null && endPageLayoutEventArgs.NextPage != null) ? endPageLayoutEventArgs.NextPage : jlq(pdfPageBase));
		}
		return GetLayoutResult(state);
	}

	protected override PdfLayoutResult LayoutHtml(HtmlToPdfLayoutParams A_0)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException("args");
		}
		PdfLayoutParams pdfLayoutParams = new PdfLayoutParams();
		pdfLayoutParams.Bounds = A_0.Bounds;
		pdfLayoutParams.Format = A_0.Format;
		pdfLayoutParams.Page = A_0.Page;
		if (A_0.VerticalOffsets.Length == 1)
		{
			return jlq(pdfLayoutParams);
		}
		PdfPageBase pdfPageBase = A_0.Page;
		RectangleF bounds = A_0.Bounds;
		RectangleF bounds2 = Widget().GetBounds();
		bounds2.Location = PointF.Empty;
		PdfLayoutResult result = null;
		LayoutState state = default(LayoutState);
		state.alpj = pdfPageBase;
		// The carried fields are reset only when the section has one page; otherwise values from
		// an earlier call are kept.
		if (A_0.Page.Section.Count == 1)
		{
			alpg = false;
			alpe = 0;
			alpf = 0f;
		}
		int num = 0;
		float num2 = 0f;
		float num3 = 0f;
		float num4 = 0f;
		int num5 = A_0.VerticalOffsets.Length;
		float[] verticalOffsets = A_0.VerticalOffsets;
		int num6 = 0;
		while (num6 < verticalOffsets.Length)
		{
			float num7 = verticalOffsets[num6];
			// alpe is advanced once per pass, so this inner loop walks the offsets in step with
			// num6.
			while (A_0.VerticalOffsets[alpe] == num7)
			{
				if (num == 0)
				{
					// The first slice runs from Bounds.Y down to the first offset, and that height
					// is taken off the carried leftover.
					bounds = new RectangleF(0f, A_0.Bounds.Y, 0f, num7 - A_0.Bounds.Y);
					alpf -= num7 - A_0.Bounds.Y;
				}
				else if (alpg)
				{
					bounds = RectangleF.Empty;
				}
				else
				{
					bounds = new RectangleF(0f, 0f, 0f, num7);
				}
				if (alpf > 0f)
				{
					bounds.Height += alpf;
				}
				// Any height over the page client height is moved into num2. Example: a 900 slice
				// on an 800 page gives Height=800 and num2=100.
				if (bounds.Height > pdfPageBase.GetClientSize().Height)
				{
					num2 = bounds.Height - pdfPageBase.GetClientSize().Height;
					bounds.Height = pdfPageBase.GetClientSize().Height;
				}
				else
				{
					num2 = 0f;
				}
				num3 = bounds.Height;
				bool flag = RaiseBeginPageLayout(pdfPageBase, ref bounds);
				EndPageLayoutEventArgs endPageLayoutEventArgs = null;
				if (num7 < pdfPageBase.GetClientSize().Height && num3 + num2 > pdfPageBase.GetClientSize().Height)
				{
					num4 = GetLayoutHeight(bounds, bounds2, pdfPageBase);
					// This amounts to setting Height to num4. With the base GetLayoutHeight, the
					// height is unchanged.
					bounds.Height -= bounds.Height - num4;
				}
				if (!flag)
				{
					state = LayoutOnPage(pdfPageBase, bounds, bounds2, pdfLayoutParams);
					endPageLayoutEventArgs = RaiseEndPageLayout(state);
					flag = (endPageLayoutEventArgs != null && endPageLayoutEventArgs.Cancel);
				}
				// The carried leftover is the part of the slice that was not used, plus the
				// overflow, and it is added to the next slice.
				alpf = bounds.Height - state.alpk.Height;
				alpf += num2;
				if (state.alpl || flag)
				{
					result = GetLayoutResult(state);
					break;
				}
				bounds = jln(pdfLayoutParams);
				bounds2 = GetNextWidgetBounds(bounds2, state);
				pdfPageBase = ((endPageLayoutEventArgs != null && endPageLayoutEventArgs.NextPage != null) ? endPageLayoutEventArgs.NextPage : jlq(pdfPageBase));
				// When the carried height still overflows, the rest is drawn in chunks of at most
				// one page. alpf is rounded after each chunk so that a fractional remainder cannot
				// keep the loop running.
				if (num7 < pdfPageBase.GetClientSize().Height && num3 + alpf > pdfPageBase.GetClientSize().Height)
				{
					alpf += num3 - num4;
					while (alpf > 0f)
					{
						float height = (alpf > pdfPageBase.GetClientSize().Height) ? pdfPageBase.GetClientSize().Height : alpf;
						bounds = new RectangleF(0f, 0f, 0f, height);
						state = LayoutOnPage(pdfPageBase, bounds, bounds2, pdfLayoutParams);
						bounds2.Y += state.alpk.Height;
						bounds2.Height -= state.alpk.Height;
						alpf -= state.alpk.Height;
						alpf = (float)Math.Round(alpf);
						pdfPageBase = ((endPageLayoutEventArgs != null && endPageLayoutEventArgs.NextPage != null) ? endPageLayoutEventArgs.NextPage : jlq(pdfPageBase));
					}
					alpf = 0f;
					num2 = 0f;
				}
				alpe++;
				num++;
				// Once the offsets run out, alpe stays on the last index and alpg is set. Later
				// slices then get empty bounds, which NormalizeBounds widens to the rest of the
				// page.
				if (alpe == num5)
				{
					alpe--;
					alpg = true;
					alpf = 0f;
				}
			}
			if (state.alpl)
			{
				return result;
			}
			num6++;
		}
		return result;
	}

	protected virtual RectangleF NormalizeBounds(PdfPageBase A_0, RectangleF A_1, RectangleF A_2, PdfLayoutParams A_3)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException("currPage");
		}
		SizeF sizeF = A_0.Canvas.ClientSize;
		// Zero or negative sizes are filled with the client area left after X and Y. Example: a
		// 595x842 client and bounds (0,100,0,0) give width 595 and height 742.
		A_1.Width = ((!(A_1.Width > 0f)) ? (sizeF.Width - A_1.X) : A_1.Width);
		A_1.Height = ((!(A_1.Height > 0f)) ? (sizeF.Height - A_1.Y) : A_1.Height);
		return A_1;
	}

	private PdfLayoutResult GetLayoutResult(LayoutState A_0)
	{
		PdfLayoutResult pdfLayoutResult = new PdfLayoutResult(A_0.alpj, A_0.alpk);
		return pdfLayoutResult;
	}

	private LayoutState LayoutOnPage(PdfPageBase A_0, RectangleF A_1, RectangleF A_2, PdfLayoutParams A_3)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException("currPage");
		}
		if (A_3 == null)
		{
			throw new ArgumentNullException("args");
		}
		LayoutState result = default(LayoutState);
		A_1 = NormalizeBounds(A_0, A_1, A_2, A_3);
		float num = 1f;
		float num2 = 1f;
		bool flag = FitsInBounds(A_1, A_2);
		// For the OnePage layout, scale factors shrink or stretch the whole widget to the page
		// area inside the margins. Example: a 600-wide page with 50 margins on each side and a
		// 1000-wide widget gives num = 0.5.
		if (A_3.Format.Layout == PdfLayoutType.OnePage && A_0.Section != null && A_0.Section.PageSettings != null && A_0.Section.PageSettings.Margins != null && A_2.Width > 0f && A_2.Height > 0f)
		{
			flag = true;
			SizeF actualSize = A_0.ActualSize;
			float num3 = actualSize.Width - A_0.Section.PageSettings.Margins.Left - A_0.Section.PageSettings.Margins.Right;
			SizeF actualSize2 = A_0.ActualSize;
			float num4 = actualSize2.Height - A_0.Section.PageSettings.Margins.Top - A_0.Section.PageSettings.Margins.Bottom;
			num = num3 / A_2.Width;
			num2 = num4 / A_2.Height;
		}
		// With FitElement, a widget that does not fit is not drawn on the starting page. alpk
		// stays empty, so the caller retries on the next page with the widget bounds unchanged.
		bool draw = A_3.Format.Break != PdfLayoutBreakType.FitElement || flag || A_0 != A_3.Page;
		bool finished = false;
		if (draw)
		{
			RectangleF a_ = GetDrawBounds(A_1, A_2);
			DrawWidget(A_0.Canvas, A_1, a_, num, num2);
			result.alpk = GetUsedBounds(A_1, A_2);
			// The widget is finished when this slice covers all its remaining height, within a
			// tolerance of 0.01.
			finished = A_1.Height + 0.01f >= A_2.Height;
		}
		result.alpl = finished || A_3.Format.Layout == PdfLayoutType.OnePage;
		result.alpj = A_0;
		return result;
	}

	private RectangleF GetNextWidgetBounds(RectangleF A_0, LayoutState A_1)
	{
		RectangleF alpk = A_1.alpk;
		A_0.Y += alpk.Height;
		A_0.Height -= alpk.Height;
		return A_0;
	}

	private bool FitsInBounds(RectangleF A_0, RectangleF A_1)
	{
		bool result = A_1.Height <= A_0.Height + 0.01f;
		return result;
	}

	private RectangleF GetDrawBounds(RectangleF A_0, RectangleF A_1)
	{
		RectangleF result = A_0;
		// The draw point is moved up by the height already placed so that the next unplaced part
		// appears at the top of the slice. Example: slice Y=0 and widget Y=300 give a draw Y of
		// -300.
		result.Y -= A_1.Y;
		result.Height += A_1.Y;
		return result;
	}

	private RectangleF GetUsedBounds(RectangleF A_0, RectangleF A_1)
	{
		RectangleF result = A_0;
		result.Height = Math.Min(result.Height, A_1.Height);
		return result;
	}

	private void DrawWidget(PdfCanvas A_0, RectangleF A_1, RectangleF A_2, float A_3, float A_4)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException("canvas");
		}
		// Saving and restoring in finally keeps the clip and the scale from leaking into later
		// drawing, even if Draw throws.
		PdfGraphicsState state = A_0.Save();
		try
		{
			A_0.SetClip(A_1);
			if (A_3 != 1f || A_4 != 1f)
			{
				A_0.ScaleTransform(A_3, A_4);
			}
			Widget().Draw(A_0, A_2.Location);
		}
		finally
		{
			A_0.Restore(state);
		}
	}

	private EndPageLayoutEventArgs RaiseEndPageLayout(LayoutState A_0)
	{
		// Null means no handler was raised. Callers read null as no cancel and no NextPage.
		EndPageLayoutEventArgs result = null;
		if (Widget().RaiseEndPageLayout)
		{
			PdfLayoutResult args = GetLayoutResult(A_0);
			EndPageLayoutEventArgs endPageLayoutEventArgs = new EndPageLayoutEventArgs(args);
			Widget().bjr(endPageLayoutEventArgs);
			result = endPageLayoutEventArgs;
		}
		return result;
	}

	private bool RaiseBeginPageLayout(PdfPageBase A_0, ref RectangleF A_1)
	{
		bool result = false;
		if (Widget().RaiseBeginPageLayout)
		{
			BeginPageLayoutEventArgs beginPageLayoutEventArgs = new BeginPageLayoutEventArgs(A_1, A_0);
			Widget().bjr(beginPageLayoutEventArgs);
			result = beginPageLayoutEventArgs.Cancel;
			// The handler may replace the bounds, and the change goes back to the caller through
			// ref.
			A_1 = beginPageLayoutEventArgs.Bounds;
		}
		return result;
	}

	protected virtual float GetLayoutHeight(RectangleF A_0, RectangleF A_1, PdfPageBase A_2)
	{
		// The base hook returns the slice height unchanged. LayoutHtml uses the value to shorten a
		// slice whose content overflows the page.
		return A_0.Height;
	}
}
