// Written from its callers (the docx table reader DocxReader.ReadCell): the paragraph format given to
// a whole cell (read from the cell's own w:pPr and imported into each paragraph of the cell, as the twin readers
// CharacterFormatReader.9 and DocumentXmlReader.9 do); null until a cell has one.
using WelriTec.Formatting;

namespace WelriTec
{
	public partial class TableCell
	{
		internal ParagraphFormat ParagraphFormat { get; set; }
	}
}
