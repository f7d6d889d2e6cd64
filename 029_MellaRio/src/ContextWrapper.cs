internal partial class ContextWrapper
{
	internal bool IsEnabled;

	internal CellFormat7 Inner;

	internal ContextWrapper(WorkbookContext A_0)
	{
		Inner = new CellFormat7(A_0);
	}

	/// <summary>
	/// Returns the result of Rules() on Inner, the CellFormat7 built in the constructor.
	/// </summary>
	internal FontInfo2 Content()
	{
		return Inner.Rules();
	}
}
