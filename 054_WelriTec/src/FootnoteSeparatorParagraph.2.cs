/*
 * Implements a footnote separator paragraph that holds a fixed separator type, reports itself as a
 * System object and keeps a settable owner body. Its walker callbacks always return Continue, and
 * Contains returns true for any object it is given.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Interface;

/// <summary>
/// Represents footnote separator paragraph.
/// </summary>
internal class FootnoteSeparatorParagraph : Paragraph, IDocumentObject
{
    /// <summary>
    /// Set once in the constructor and only read through SeparatorType.
    /// </summary>
    private readonly FootnoteSeparatorType separatorType;
    private Body ownerBody;

    internal FootnoteSeparatorParagraph(Document document, FootnoteSeparatorType type)
        : base(document)
    { separatorType = type; }

    internal VisitorAction VisitBefore(DocumentWalker walker)
    {
        return VisitorAction.Continue;
    }

    internal VisitorAction VisitAfter(DocumentWalker walker)
    {
        return VisitorAction.Continue;
    }

    /// <summary>
    /// Returns true for any argument without looking at it.
    /// </summary>
    internal bool Contains(DocumentObject documentObject)
    {
        return true;
    }

    public override DocumentObjectType DocumentObjectKind()
    {
        return DocumentObjectType.System;
    }

    internal FootnoteSeparatorType SeparatorType()
    {
        return this.separatorType;
    }

    /// <summary>
    /// Returns null until the setter below has been called.
    /// </summary>
    public Body OwnerBody()
    {
        return this.ownerBody;
    }

    public void OwnerBody(Body body)
    {
        this.ownerBody = body;
    }
}
