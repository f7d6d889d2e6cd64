/*
 * Wraps a non-null PdfLayoutWidget and rejects null arguments before handing layout requests to
 * the subclass hooks ComputeLayout and ComputeHtmlLayout. GetNewPage and GetLayoutBounds are
 * helpers those hooks can use to move to the following page and to pick the rectangle to lay out
 * into.
 */
using System;
using System.Drawing;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.HtmlToPdf;

internal abstract class LayoutWidgetBase
{
	private PdfLayoutWidget widget;

	public PdfLayoutWidget LayoutWidget
	{
		get
		{
			return widget;
		}
	}

	protected abstract PdfLayoutResult ComputeLayout(PdfLayoutParams param);

	public LayoutWidgetBase(PdfLayoutWidget widget)
	{
		if (widget == null)
		{
			throw new ArgumentNullException("");
		}
		this.widget = widget;
	}

	public PdfLayoutResult Layout(PdfLayoutParams param)
	{
		if (param == null)
		{
			throw new ArgumentNullException("");
		}
		return ComputeLayout(param);
	}

	public PdfLayoutResult LayoutHtml(HtmlToPdfLayoutParams param)
	{
		if (param == null)
		{
			throw new ArgumentNullException("");
		}
		return ComputeHtmlLayout(param);
	}

	public PdfNewPage GetNewPage(PdfPageBase currentPage)
	{
		if (currentPage == null)
		{
			throw new ArgumentNullException("");
		}
		PdfSection section = currentPage.Section;
		PdfNewPage newPage = null;
		// If the current page is the section's last page, a page is appended; otherwise the
		// existing next page is reused. For example, with 3 pages, index 2 calls Add and index 0
		// returns section[1].
		int index = section.aui(currentPage);
		if (index == section.Count - 1)
		{
			newPage = section.Add();
		}
		else
		{
			newPage = section[index + 1];
		}
		return newPage;
	}

	/// <summary>
	/// Returns null unless overridden, so LayoutHtml yields null for widgets without HTML support.
	/// </summary>
	protected virtual PdfLayoutResult ComputeHtmlLayout(HtmlToPdfLayoutParams param)
	{
		return null;
	}

	protected RectangleF GetLayoutBounds(PdfLayoutParams param)
	{
		if (param == null)
		{
			throw new ArgumentNullException("");
		}
		RectangleF rectangleF;
		// Paginate bounds replace the parameter bounds entirely. Otherwise X, width and height are
		// kept and Y is forced to 0, so bounds (10, 50, 200, 300) become (10, 0, 200, 300).
		if (param.Format.UsePaginateBounds)
		{
			rectangleF = param.Format.PaginateBounds;
		}
		else
		{
			RectangleF bounds = param.Bounds;
			rectangleF = new RectangleF(bounds.X, 0f, param.Bounds.Width, param.Bounds.Height);
		}
		return rectangleF;
	}
}
