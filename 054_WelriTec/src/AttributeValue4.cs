/*
 * A paragraph owned by a footnote that reports itself as a System document object. It keeps the
 * FootnoteId given at construction and a Body that stays null until SetBody is called. Its visitor
 * hooks do no work and return Continue.
 */
using System.Security;
using System.Security.Cryptography;
using System.Runtime.CompilerServices;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Web;

internal class AttributeValue4 : WelriTec.Documents.Paragraph, WelriTec.Interface.IDocumentObject
{
    private readonly FootnoteId owner;
    private WelriTec.Body body;

    internal AttributeValue4( WelriTec.Document document,FootnoteId footnoteId) : base(document)
    {
        owner = footnoteId;
    }

    internal VisitResult ResolveRun(DocumentVisitor2 visitor)
    {
        return VisitResult.Continue;
    }

    internal VisitResult ResolveSection(DocumentVisitor2 visitor)
    {
        return VisitResult.Continue;
    }

    /// <summary>
    /// Returns true for any argument, null included, so every containment query on this object gets
    /// a match.
    /// </summary>
    internal bool ContainsObject(WelriTec.DocumentObject documentObject)
    {
        return true;
    }

    [SpecialName]
    public override WelriTec.Documents.DocumentObjectType DocumentObjectType
    {
        get { return WelriTec.Documents.DocumentObjectType.System; }
    }

    [SpecialName]
    internal FootnoteId Owner()
    {
        return owner;
    }

    [SpecialName]
    public WelriTec.Body Body()
    {
        return body;
    }

    [SpecialName]
    public void SetBody(WelriTec.Body value)
    {
        body = value;
    }
}
