namespace WelriTec
{
	/// <summary>
	/// Where the HTML writer puts the style sheet: in the page's head, or in a file of its own beside the page.
	/// </summary>
	public enum CssStyleSheetType
	{
		Internal,
		External
	}
}
