/*
 * Represents a paragraph item that points to an external subdocument by file name. It reports
 * itself as a SubDocument object and takes part in visits by passing itself to the visitor's
 * external-subdocument handler.
 */
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;

/// <summary>
/// A paragraph item that refers to an external subdocument by file name.
/// </summary>
internal class ExternalSubDocument : ParagraphBase, IDocumentObject
{
	#region Fields

	string m_fileName;

	#endregion

	#region Construction

	internal ExternalSubDocument(WelriTec.Document document, string fileName)
		: base(document)
	{
		// Going through SetFileName applies the same null check at construction as on later
		// changes.
		SetFileName(fileName);
	}

	#endregion

	#region Methods

	internal string GetFileName()
	{
		return m_fileName;
	}

	internal void SetFileName(string fileName)
	{
		StringUtils.CheckNotNull(fileName, "fileName");
		m_fileName = fileName;
	}

	public override DocumentObjectType DocumentObjectType
	{
		get { return DocumentObjectType.SubDocument; }
	}

	internal override bool Accept(DocumentVisitor visitor)
	{
		// The visitor's answer is turned into a bool, so a visit can be stopped here.
		return VisitorActionToBool(visitor.VisitExternalSubDocument(this));
	}

	#endregion
}
