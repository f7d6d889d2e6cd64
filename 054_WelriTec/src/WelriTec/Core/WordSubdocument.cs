namespace WelriTec.Core
{
	/// <summary>
	/// The stories of a binary Word document, in the order the file information block counts their characters
	/// (main text, footnotes, headers and footers, comments, endnotes, text boxes, header text boxes); the binary
	/// readers and writers keep their pieces, fields and positions per story.
	/// </summary>
	internal enum WordSubdocument
	{
		Main = 0,
		Footnote = 1,
		HeaderFooter = 2,
		Annotation = 3,
		Endnote = 4,
		TextBox = 5,
		HeaderTextBox = 6
	}
}
