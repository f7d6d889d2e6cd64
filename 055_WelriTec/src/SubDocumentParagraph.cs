/*
 * Holds the path of a subdocument as a paragraph in a document. The constructor stores the path
 * through the Text setter, which passes each value to StringHelper.CheckStrNullOrEmpty before
 * keeping it. ObjectType reports SubDocument. Accept hands the paragraph to
 * CloneVisitor.VisitSubDocument and passes that result on to the base Accept overload.
 */
using WelriTec;
using WelriTec.Fields;
using WelriTec.Interface;

/// <summary>
/// Represents a reference to a subdocument.
/// </summary>
internal class SubDocumentParagraph : ParagraphBase, IDocumentObject
{
    private string subDocumentPath;

    internal SubDocumentParagraph(Document doc, string filePath)
        : base(doc)
    {
        Text = filePath;
    }

    internal string Text
    {
        get
        {
            return this.subDocumentPath;
        }
        set
        {
            StringHelper.CheckStrNullOrEmpty(value ,"item");
            this.subDocumentPath = value;
        }
    }


    #region IDocumentObject Members
    public override WelriTec.Documents.DocumentObjectType ObjectType
    {
        get
        {
            return WelriTec.Documents.DocumentObjectType.SubDocument;
        }
    }

    #endregion

    internal override bool Accept(CloneVisitor visitor)
    {
        return Accept(visitor.VisitSubDocument(this));
    }
}
