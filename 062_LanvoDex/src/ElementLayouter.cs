/*
 * Provides the shared base for laying out a PdfLayoutWidget. The constructor rejects a null
 * widget, and the two public Layout overloads reject null parameters before passing them to the
 * matching LayoutInternal that subclasses supply. Subclasses also get GetNextPage, for moving onto
 * a following page, and GetPaginateBounds, for the area to lay out in.
 */
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.HtmlToPdf;
using System;
using System.Drawing;

internal abstract class ElementLayouter
{
	private PdfLayoutWidget element;
	public PdfLayoutWidget GetElement()
	{
		return this.element;
	}
	public ElementLayouter(PdfLayoutWidget element)
	{
		int key = 4;
		if (element == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("", key));
		}
		this.element = element;
	}
	protected abstract PdfLayoutResult LayoutInternal(PdfLayoutParams param);
	public PdfLayoutResult Layout(PdfLayoutParams param)
	{
		int key = 6;
		if (param == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("", key));
		}
		return this.LayoutInternal(param);
	}
	public PdfLayoutResult Layout(HtmlToPdfLayoutParams param)
	{
		int key = 7;
		if (param == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("", key));
		}
		return this.LayoutInternal(param);
	}
	public PdfNewPage GetNextPage(PdfPageBase currentPage)
	{
		int key = 4;
		if (currentPage == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("", key));
		}
		PdfSection section = currentPage.Section;
		PdfNewPage nextPage = null;
		int index = section.IndexOfPageBase(currentPage);
		// When the current page is the last in its section, a new page is appended to that
		// section; otherwise the existing next page is reused.
		if (index == section.Count - 1)
		{
			nextPage = section.Add();
		}
		else
		{
			nextPage = section[index + 1];
		}
		return nextPage;
	}
	/// <summary>
	/// Subclasses that don't override this make Layout(HtmlToPdfLayoutParams) return null.
	/// </summary>
	protected virtual PdfLayoutResult LayoutInternal(HtmlToPdfLayoutParams param)
	{
		return null;
	}
	protected RectangleF GetPaginateBounds(PdfLayoutParams param)
	{
		int key = 9;
		if (param == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("", key));
		}
		if (param.Format.UsePaginateBounds)
		{
			return param.Format.PaginateBounds;
		}
		// Only Y is reset to 0, so bounds (10, 50, 200, 300) give (10, 0, 200, 300).
		RectangleF bounds = param.Bounds;
		return new RectangleF(bounds.X, 0f, param.Bounds.Width, param.Bounds.Height);
	}
}
