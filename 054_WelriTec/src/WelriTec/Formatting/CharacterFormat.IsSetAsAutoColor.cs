// Written from its callers: the docx run-colour reader DocxReader.ReadCharacterFormat (and its renderings WordXmlReader.10.2/
// .15.3, CharacterFormatReader.42, WordXmlImporter.43, CharacterPropertyReader) set it when w:color is "auto"; the HTML writers
// DocumentXmlWriter.13.2/.18 read it to write black. No other name for it stands in any file.
namespace WelriTec.Formatting
{
	public partial class CharacterFormat
	{
		// True when the run's text colour was given as automatic (w:color w:val="auto").
		internal bool IsSetAsAutoColor { get; set; }
	}
}
