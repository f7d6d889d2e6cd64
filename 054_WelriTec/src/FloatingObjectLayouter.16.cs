internal partial class FloatingObjectLayouter : LayoutBase2
{
	private bool IsKeptWithNext(WelriTec.DocumentObject documentObject)
	{
		if (documentObject == null)
		{
			return false;
		}
		// Only the immediately preceding sibling decides, so an object with no previous sibling is
		// never kept with the next.
		WelriTec.Interface.IDocumentObject result = documentObject.PreviousSibling;
		if (result == null)
		{
			return false;
		}
		if (result is WelriTec.Documents.Paragraph && (result as WelriTec.Documents.Paragraph).Format.KeepFollow)
		{
			return true;
		}
		if (result is WelriTec.Table)
		{
			WelriTec.Table table = result as WelriTec.Table;
			// A table is judged by the index of its last row, so an empty table passes -1.
			return table.bxm(table.Rows.Count - 1);
		}
		return false;
	}
}
