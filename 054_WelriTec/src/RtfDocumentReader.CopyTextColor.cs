// Written from its callers (the control-word step RtfImporter.14 ApplyControlWord, built as a half of RtfDocumentReader).
using WelriTec.Documents;

internal partial class RtfDocumentReader
{
	// \facingp: odd and even pages have their own headers and footers (the section's setting is set with it);
	// the twin 055 RtfDocumentReader.15 keeps the same flag.
	private bool hasOddEvenHeaders;

	// The row being defined is the table's last row (\lastrow); the twin 055 RtfDocumentReader.15 keeps it as a flag too.
	private bool isLastRow;

	/// <summary>The text color of the current group (\cf): the color read last, as the twin RtfImporter.23 CopyTextColor.</summary>
	private void CopyTextColor(RtfColor color)
	{
		currentContext.FirstBorder = color;
		currentContext.HasFirstBorder = true;
	}

	/// <summary>
	/// The background color of the current group's runs (the importer rendering's Highlight, which its character
	/// format step applies as background and highlight; the built ApplyCharacterFormat takes SecondBorder as the background).
	/// </summary>
	private void SetShading(RtfColor color)
	{
		currentContext.SecondBorder = color;
		currentContext.HasSecondBorder = true;
	}

	/// <summary>The last paragraph of the body being read: the one \cell and \nestcell have just added.</summary>
	private Paragraph GetLastParagraph()
	{
		return currentBody != null ? currentBody.LastParagraph : null;
	}
}
