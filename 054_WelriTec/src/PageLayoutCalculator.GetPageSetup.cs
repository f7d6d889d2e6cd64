// The page setup and the laid-out items of a page layout calculator under the names the paginator and page renderers call them by (forwarders).
using WelriTec;
using WelriTec.Documents;
using WelriTec.Documents.Rendering;
using WelriTec.Interface;

internal partial class PageLayoutCalculator
{
	internal PageSetup GetPageSetup()
	{
		return Layout;
	}

	internal ChildItemList GetLayoutItems()
	{
		return layoutItems;
	}
}
