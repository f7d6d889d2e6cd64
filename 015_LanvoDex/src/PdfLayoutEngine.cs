/*
 * Base for laying a widget out onto PDF pages. A subclass supplies LayoutCore, and each public
 * Layout overload rejects a null parameter before forwarding to it. The HTML overload yields null
 * unless a subclass overrides it. ResolveNewPage finds the page to continue on, and
 * GetLayoutBounds gives the rectangle to lay out into.
 */
using System;
using System.Drawing;

using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.HtmlToPdf;

internal abstract class PdfLayoutEngine
{
	public PdfLayoutEngine(LanvoDex.Graphics.PdfLayoutWidget widget)
	{
		if(widget == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("", 5));
		}
		this.widget = widget;
	}
	public LanvoDex.Graphics.PdfLayoutWidget LayoutWidget()
	{ return this.widget; }
	public LanvoDex.Graphics.PdfLayoutResult Layout(LanvoDex.Graphics.PdfLayoutParams param)
	{
		if(param == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("", 2));
		}
		return this.LayoutCore(param);
	}
	public LanvoDex.Graphics.PdfLayoutResult Layout(LanvoDex.HtmlToPdf.HtmlToPdfLayoutParams param)
	{
		if(param == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("", 6));
		}
		return this.LayoutCore(param);
	}
	/// <summary>
	/// Returns the page after page in its section and adds one when page is the last. In a
	/// three-page section, index 2 calls section.Add(), while index 0 returns section[1].
	/// </summary>
	public LanvoDex.PdfNewPage ResolveNewPage(LanvoDex.PdfPageBase page)
	{
		if(page == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("", 6));
		}
		LanvoDex.PdfSection section = page.Section;
		LanvoDex.PdfNewPage pdfNewPage = null;
		int index = section.IndexOf(page);
		LanvoDex.PdfNewPage result;
		if(index == section.Count - 1)
		{
			pdfNewPage = section.Add();
			result = pdfNewPage;
			return result;
		}
		pdfNewPage = section[index + 1];
		result = pdfNewPage;
		return result;
	}
	protected abstract LanvoDex.Graphics.PdfLayoutResult LayoutCore(LanvoDex.Graphics.PdfLayoutParams param);
	protected virtual LanvoDex.Graphics.PdfLayoutResult LayoutCore(LanvoDex.HtmlToPdf.HtmlToPdfLayoutParams param)
	{
		return null;
	}
	/// <summary>
	/// Uses the format's paginate bounds when requested. Otherwise it keeps the X, width and height
	/// of param.Bounds but sets Y to 0, so (10, 50, 200, 300) becomes (10, 0, 200, 300).
	/// </summary>
	protected System.Drawing.RectangleF GetLayoutBounds(LanvoDex.Graphics.PdfLayoutParams param)
	{
		if(param == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("", 9));
		}
		RectangleF result;
		if(param.Format.UsePaginateBounds)
		{
			result = param.Format.PaginateBounds;
		}
		else
		{
			RectangleF paginateBounds = param.Bounds;
			float left = paginateBounds.X;
			float x = 0f;
			RectangleF bounds = param.Bounds;
			float width = bounds.Width;
			RectangleF bounds2 = param.Bounds;
			result = new RectangleF(left, x, width, bounds2.Height);
		}
		return result;
	}
	private LanvoDex.Graphics.PdfLayoutWidget widget;
}
