// Written from its callers (WelriTec.Fields.SubDocument.Accept; the out renderings _ilsp SubDocumentParagraph and 055
// SubDocumentParagraph call it too): the visit of a subdocument reference, a leaf.
abstract partial class DocumentVisitor2
{
	/// <summary>
	/// Visits the subdocument.
	/// </summary>
	/// <returns>Next visit result.</returns>
	public virtual VisitResult VisitSubDocument(WelriTec.Fields.SubDocument subDocument)
	{
		return VisitResult.Continue;
	}
}
