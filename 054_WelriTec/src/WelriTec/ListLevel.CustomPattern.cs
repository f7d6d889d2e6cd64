// Written from its callers: the docx list level reader (DocxReader ParseListLevel, WordMLReader.3; twins
// spr_.17, spr_.5.3, CharacterFormatReader.38) reads a custom number format (w:numFmt "custom" with its format) into the
// level's custom pattern, and the numbering writer (DocxPackageWriter.WriteListStyles WriteLevel; twin DocumentExporter.47) writes it
// back: the pattern is ListFormat2 (Pattern = the fallback number style, CustomPart = the kind of zero-padded number).

/// <summary>
/// The kind of a custom (zero-padded) list number: two, three or four leading zeros before the one-digit numbers.
/// The readers and writers name only these three; the values are fresh.
/// </summary>
internal enum CustomPatternPart
{
	LeadingTwoZero = 1,
	LeadingThreedZero = 2,
	LeadingFourZero = 3
}

namespace WelriTec.Documents
{
	public partial class ListLevel
	{
		private ListFormat2 m_customPattern;

		/// <summary>
		/// The custom number format of a level whose PatternType is CustomType (null for any other level).
		/// </summary>
		internal ListFormat2 CustomPattern
		{
			get { return m_customPattern; }
			set { m_customPattern = value; }
		}
	}
}

// Written from its callers: the VML fill reader (DocxReader.ReadTextBoxContent ReadBackground2; twins WordXmlImporter.25,
// Core.CreateShapeReader) keeps the fill's recolor and rotate flags, and the text box fill writer (DocxPackageWriter.WriteItems
// WriteFillFormat; twin .23 WriteFill) writes them back on the fill element.
namespace WelriTec
{
	public partial class Background
	{
		/// <summary>
		/// The fill picture is recoloured (VML fill recolor).
		/// </summary>
		internal bool Recolor { get; set; }

		/// <summary>
		/// The fill turns with the shape (VML fill rotate).
		/// </summary>
		internal bool Rotate { get; set; }
	}
}
