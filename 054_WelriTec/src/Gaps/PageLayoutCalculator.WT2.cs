// The page setup of a page layout calculator under the name the paginator and page renderers call it by (forwarder).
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
}
