/*
 * Provides a base for layout engines that each wrap one non-null widget. Layout and LayoutHtml
 * reject null parameters and hand off to the abstract LayoutCore or the virtual LayoutHtmlCore;
 * the latter returns null unless a subclass overrides it. CreatePages yields the page after a
 * given page in its section, and GetPageBounds gives the rectangle that derived classes lay out
 * into.
 */
using System;
using System.Drawing;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.HtmlToPdf;

internal abstract class LayoutEngine3
{
	/// <summary>
	/// Set only in the constructor, which rejects null, so Widget never returns null.
	/// </summary>
	private PdfLayoutWidget widget;

	public LayoutEngine3(PdfLayoutWidget A_0)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("全ツセリカエメーヤー能セチヒシツオヲエケ半全著ル著ニフテワセ能綴半け書ホ書テセカセ満ひししCc", 9));
		}
		this.widget = A_0;
	}

	public PdfLayoutWidget Widget()
	{
		return this.widget;
	}

	protected abstract PdfLayoutResult LayoutCore(PdfLayoutParams A_0);

	public PdfLayoutResult Layout(PdfLayoutParams A_0)
	{
		int num = 7;
		if (A_0 == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("全ツセリカエメーヤー能セチヒシツオヲエケ半全著ル著ニフテワセ能綴半け書ホ書テセカセ満ひししCc", num));
		}
		return this.LayoutCore(A_0);
	}

	public PdfLayoutResult LayoutHtml(HtmlToPdfLayoutParams A_0)
	{
		int num = 15;
		if (A_0 == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("全ツセリカエメーヤー能セチヒシツオヲエケ半全著ル著ニフテワセ能綴半け書ホ書テセカセ満ひししCc", num));
		}
		return this.LayoutHtmlCore(A_0);
	}

	public PdfNewPage CreatePages(PdfPageBase A_0)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("全ツセリカエメーヤー能セチヒシツオヲエケ半全著ル著ニフテワセ能綴半け書ホ書テセカセ満ひししCc", 1));
		}
		PdfSection pdfSection = A_0.Section;
		PdfNewPage result = null;
		int num2 = pdfSection.IndexOfPageBase(A_0);
		// When the page is last in its section a new page is appended. For example, with three
		// pages, index 2 triggers Add, while index 0 returns the existing page at index 1.
		if (num2 == pdfSection.Count - 1)
		{
			result = pdfSection.Add();
		}
		else
		{
			result = pdfSection[num2 + 1];
		}
		return result;
	}

	protected virtual PdfLayoutResult LayoutHtmlCore(HtmlToPdfLayoutParams A_0)
	{
		return null;
	}

	protected RectangleF GetPageBounds(PdfLayoutParams A_0)
	{
		int num = 18;
		if (A_0 == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("全ツセリカエメーヤー能セチヒシツオヲエケ半全著ル著ニフテワセ能綴半け書ホ書テセカセ満ひししCc", num));
		}
		// Paginate bounds take precedence whenever the format asks for them, and the regular
		// bounds are then ignored.
		if (A_0.Format.UsePaginateBounds)
		{
			return A_0.Format.PaginateBounds;
		}
		RectangleF result = A_0.Bounds;
		// Keeps X, width and height but forces Y to 0, so bounds (10, 50, 200, 300) become (10, 0,
		// 200, 300).
		return new RectangleF(result.X, 0f, A_0.Bounds.Width, A_0.Bounds.Height);
	}
}
