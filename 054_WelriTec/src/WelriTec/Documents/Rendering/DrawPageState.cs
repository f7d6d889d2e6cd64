// Written from its callers: which part of a page is being drawn (PageLayoutCalculator.4 sets it per header/footer/body block).
namespace WelriTec.Documents.Rendering
{
	internal enum DrawPageState
	{
		DrawHeader,
		DrawFooter,
		DrawBody
	}
}
