namespace WelriTec.Documents.Markup
{
	/// <summary>
	/// Where a custom XML or content control element stands: around blocks, inside a paragraph, around table
	/// rows or around cells.
	/// </summary>
	public enum MarkupLevel
	{
		Block,
		Inline,
		Row,
		Cell
	}
}
