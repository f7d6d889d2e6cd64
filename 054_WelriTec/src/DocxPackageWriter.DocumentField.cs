/// <summary>
/// The package writer's pieces name the document being written 'document' (the field block, DocxPackageWriter.Fields;
/// set by WriteDocument, .2.2) and 'adit' (the entry WriteDocumentParts, .2.3, and the pieces that follow it): one field.
/// </summary>
internal partial class DocxPackageWriter
{
	private WelriTec.Document adit
	{
		get { return document; }
		set { document = value; }
	}
}
