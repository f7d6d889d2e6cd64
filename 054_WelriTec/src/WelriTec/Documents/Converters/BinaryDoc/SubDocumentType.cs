namespace WelriTec.Documents.Converters.BinaryDoc
{
	/// <summary>
	/// Story of a binary Word document, in the order the format keeps its text (3 is the unused macro story).
	/// </summary>
	public enum SubDocumentType
	{
		Main = 0,
		Footnote = 1,
		Header = 2,
		Comment = 4,
		Endnote = 5,
		Textbox = 6,
		HeaderTextBox = 7
	}
}
