// Written from its callers: the docx reader's ApplyNames (DocxReader.ImportDocument, a DocxReader half) marks the
// relation id that names a form control of the part on the picture paragraph, as its twin WordXmlReader.10.3 ApplyMatchingName
// does (RelationId).

internal partial class PictureParagraph
{
	/// <summary>
	/// The relation id among the paragraph's ids that the reader's field flags know (set by the docx reader's ApplyNames).
	/// </summary>
	internal string RelationId { get; set; }
}
