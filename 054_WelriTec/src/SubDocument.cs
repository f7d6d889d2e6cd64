/*
 * A paragraph-level object that holds a text string, reports its type as SubDocument, and passes
 * the result of visitor.ᜀ(this) to base.ᜀ when visited.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;

/// <summary>
/// Represents a sub-document.
/// </summary>
internal partial class SubDocument : ParagraphBase, IDocumentObject
{
    internal SubDocument(Document document, string text) : base(document)
    {
        this.Text = text;
    }

    internal string Text
    {
        get
        {
            return this.dhn;
        }
        set
        {
            // The value goes through StringUtil.ᜁ before dhn is changed.
            StringUtil.ᜁ(value, BookmarkStart.b("产䀉唋读前嘏哑", 4));
            this.dhn = value;
        }
    }

    public override DocumentObjectType DocumentObjectType
    {
        get
        {
            return DocumentObjectType.SubDocument;
        }
    }

    internal override bool Accept(IDocumentVisitor visitor)
    {
        return base.ᜀ(visitor.ᜀ(this));
    }
}
