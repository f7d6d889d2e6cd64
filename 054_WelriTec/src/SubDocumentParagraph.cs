/*
 * Paragraph item that stores a subdocument name and reports DocumentObjectType.SubDocument. The
 * constructor assigns through the property, so the name is validated there too.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;

/// <summary>
/// Paragraph item that holds the name of a subdocument.
/// </summary>
internal class SubDocumentParagraph : ParagraphBase, IDocumentObject
{
    #region Fields & Properties

    string _RawData;
    #endregion

    #region Constructor
    internal SubDocumentParagraph(Document doc, string data)
        : base(doc)
    {
        SubDocumentName = data;
    }
    #endregion

    #region Properties

    internal string SubDocumentName
    {
        get { return _RawData; }
        set
        {
            // StringValidator.ᜁ runs before the assignment, so if the check throws, the stored
            // name is unchanged.
            StringValidator.ᜁ(value, SR.s("kbU"));
            _RawData = value;
        }
    }
    public override DocumentObjectType ObjectType
    {
        get { return DocumentObjectType.SubDocument; }
    }
    #endregion

    #region Accept Members

    internal override bool Accept(IDocumentVisitor visitor)
    {
        // Passes the visitor's result for this item to ᜀ and returns what that reports.
        return this.ᜀ(visitor.ᜀ(this));
    }
    #endregion
}
