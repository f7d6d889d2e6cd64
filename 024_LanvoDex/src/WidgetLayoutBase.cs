/*
 * Base for laying out a widget: it keeps the widget passed at construction, rejects null
 * arguments, and hands PDF layout to the subclass's ComputeLayout and HTML layout to OnLayoutHtml.
 * It also offers helpers for picking the page that follows a given page and for the rectangle to
 * lay out in.
 */
using System;
using System.Drawing;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.HtmlToPdf;

internal abstract class WidgetLayoutBase
{
	private PdfLayoutWidget widget;

	protected abstract PdfLayoutResult ComputeLayout(PdfLayoutParams param);

	public WidgetLayoutBase(PdfLayoutWidget widget)
	{
		if (widget == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("<\u001d::!$8\"5<=&", 11));
		}
		this.widget = widget;
	}

	public PdfLayoutWidget GetLayoutWidget()
	{
		return this.widget;
	}

	public PdfLayoutResult Layout(PdfLayoutParams param)
	{
		if (param == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b(".9!;;\t;4&-;", 14));
		}
		return this.ComputeLayout(param);
	}

	public PdfLayoutResult LayoutHtml(HtmlToPdfLayoutParams param)
	{
		if (param == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("7:5}$5;.%q-4&", 1));
		}
		return this.OnLayoutHtml(param);
	}

	public PdfNewPage FindNewPage(PdfPageBase page)
	{
		PdfNewPage result = null;
		if (page == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("Yz|_", 12));
		}
		PdfSection section = page.Section;
		int num = section.ᜀ(page);
		// If the page is not the last one in its section, the next page is taken by index;
		// otherwise the section's own call supplies the result.
		if (num != section.Count - 1)
		{
			result = section[num + 1];
		}
		else
		{
			result = section.ᜄ();
		}
		return result;
	}

	protected virtual PdfLayoutResult OnLayoutHtml(HtmlToPdfLayoutParams param)
	{
		// Returns null unless a subclass overrides it.
		return null;
	}

	protected RectangleF ComputeLayoutBounds(PdfLayoutParams param)
	{
		if (param == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("m\\AcSTI_\u001bM_l]tJGV", 19));
		}
		RectangleF paginateBounds;
		if (param.Format.UsePaginateBounds)
		{
			paginateBounds = param.Format.PaginateBounds;
		}
		else
		{
			// Keeps X, width and height but sets Y to 0, so bounds (50, 120, 300, 400) become (50,
			// 0, 300, 400).
			RectangleF bounds = param.Bounds;
			paginateBounds = new RectangleF(bounds.X, 0f, param.Bounds.Width, param.Bounds.Height);
		}
		return paginateBounds;
	}
}
