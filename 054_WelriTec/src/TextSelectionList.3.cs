/// <summary>
/// A typed list of text selections with no extra behavior.
/// </summary>
internal class TextSelectionList : System.Collections.Generic.List<WelriTec.Documents.TextSelection>
{
	public TextSelectionList()
	{
	}
}
