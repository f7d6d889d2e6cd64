/*
 * Gives a PageView, built from the context's page and the options, as the page surface.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Text.Layout;
using System.Runtime.CompilerServices;

internal class PageViewAdapter : PageProviderBase
{
	private readonly PageView pageView;

	public PageViewAdapter(PageContext2 context, RenderOptions3 options)
	{
		// The view is built once here and returned on each GetSurface call.
		pageView = new PageView(context.GetPage(), options);
	}

	[SpecialName]
	PageSurface IPageSurfaceProvider.GetSurface()
	{
		return pageView;
	}
}
