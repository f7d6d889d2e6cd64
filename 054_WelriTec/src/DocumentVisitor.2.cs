/// <summary>
/// Base class for walking a document tree, giving each node type virtual hooks, mostly as a
/// VisitStart and VisitEnd pair. Every hook here returns WriteResult.Continue, so a subclass
/// overrides only the nodes it handles and passes through the rest. ShouldVisitChildren defaults to
/// true. A private depth counter tracks nesting apart from the hooks: only EnterScope and ExitScope
/// change it, IsNested reads it, and no hook touches it.
/// </summary>
internal abstract class DocumentVisitor
{
    /// <summary>
    /// Never negative, because ExitScope subtracts one only while the value is above zero.
    /// </summary>
    private int depth;

    protected DocumentVisitor()
    {
    }

    /// <summary>
    /// Overloads are chosen by the argument's compile-time type, so a caller must pass the concrete
    /// node type to reach a specific hook such as this one.
    /// </summary>
    public virtual WriteResult VisitStart(WelriTec.Document A_0)
    {
        return WriteResult.Continue;
    }

    public virtual WriteResult VisitEnd(WelriTec.Document A_0)
    {
        return WriteResult.Continue;
    }

    /// <summary>
    /// Section's opening hook is named VisitBegin, not VisitStart, so an override of VisitStart
    /// will not catch sections.
    /// </summary>
    public virtual WriteResult VisitBegin(WelriTec.Section A_0)
    {
        return WriteResult.Continue;
    }

    public virtual WriteResult VisitEnd(WelriTec.Section A_0)
    {
        return WriteResult.Continue;
    }

    public virtual WriteResult VisitEnd(WelriTec.Body A_0)
    {
        return WriteResult.Continue;
    }

    public virtual WriteResult VisitStart(WelriTec.Body A_0)
    {
        return WriteResult.Continue;
    }

    public virtual WriteResult VisitEnd(WelriTec.HeaderFooter A_0)
    {
        return WriteResult.Continue;
    }

    public virtual WriteResult VisitStart(WelriTec.HeaderFooter A_0)
    {
        return WriteResult.Continue;
    }

    public virtual WriteResult VisitStart(WelriTec.Documents.Paragraph A_0)
    {
        return WriteResult.Continue;
    }

    public virtual WriteResult VisitEnd(WelriTec.Documents.Paragraph A_0)
    {
        return WriteResult.Continue;
    }

    public virtual WriteResult VisitStart(WelriTec.Table A_0)
    {
        return WriteResult.Continue;
    }

    public virtual WriteResult VisitEnd(WelriTec.Table A_0)
    {
        return WriteResult.Continue;
    }

    public virtual WriteResult VisitEnd(WelriTec.TableRow A_0)
    {
        return WriteResult.Continue;
    }

    public virtual WriteResult VisitStart(WelriTec.TableRow A_0)
    {
        return WriteResult.Continue;
    }

    public virtual WriteResult VisitStart(WelriTec.TableCell A_0)
    {
        return WriteResult.Continue;
    }

    public virtual WriteResult VisitEnd(WelriTec.TableCell A_0)
    {
        return WriteResult.Continue;
    }

    /// <summary>
    /// TextRange, Symbol, Field and FieldMark have only a VisitStart hook, so a subclass gets no
    /// end call to pair with them.
    /// </summary>
    public virtual WriteResult VisitStart(WelriTec.Fields.TextRange A_0)
    {
        return WriteResult.Continue;
    }

    public virtual WriteResult VisitStart(WelriTec.Fields.Symbol A_0)
    {
        return WriteResult.Continue;
    }

    public virtual WriteResult VisitStart(WelriTec.Fields.Field A_0)
    {
        return WriteResult.Continue;
    }

    public virtual WriteResult VisitStart(WelriTec.Fields.FieldMark A_0)
    {
        return WriteResult.Continue;
    }

    public virtual WriteResult VisitStart(BlockProperties A_0)
    {
        return WriteResult.Continue;
    }

    /// <summary>
    /// Nothing in this class reads the flag, so overriding it changes behaviour only where other
    /// code checks it.
    /// </summary>
    internal virtual bool ShouldVisitChildren
    {
        get
        {
            return true;
        }
    }

    public virtual WriteResult VisitStart(WelriTec.Fields.FormField A_0)
    {
        return WriteResult.Continue;
    }

    public virtual WriteResult VisitStart(WelriTec.BookmarkStart A_0)
    {
        return WriteResult.Continue;
    }

    public virtual WriteResult VisitStart(WelriTec.Break A_0)
    {
        return WriteResult.Continue;
    }

    public virtual WriteResult VisitStart(WelriTec.BookmarkEnd A_0)
    {
        return WriteResult.Continue;
    }

    public virtual WriteResult VisitEnd(WelriTec.Fields.Footnote A_0)
    {
        return WriteResult.Continue;
    }

    public virtual WriteResult VisitStart(WelriTec.PermissionEnd A_0)
    {
        return WriteResult.Continue;
    }

    public virtual WriteResult VisitStart(WelriTec.PermissionStart A_0)
    {
        return WriteResult.Continue;
    }

    public virtual WriteResult VisitStart(WelriTec.Fields.Footnote A_0)
    {
        return WriteResult.Continue;
    }

    public virtual WriteResult VisitStart(WelriTec.Fields.Comment A_0)
    {
        return WriteResult.Continue;
    }

    /// <summary>
    /// Both CommentMark hooks are internal, unlike the public hooks around them, so only code with
    /// internal access can override them.
    /// </summary>
    internal virtual WriteResult VisitEnd(WelriTec.Documents.CommentMark A_0)
    {
        return WriteResult.Continue;
    }

    public virtual WriteResult VisitEnd(WelriTec.Fields.Comment A_0)
    {
        return WriteResult.Continue;
    }

    internal virtual WriteResult VisitStart(WelriTec.Documents.CommentMark A_0)
    {
        return WriteResult.Continue;
    }

    public virtual WriteResult VisitEnd(WelriTec.Fields.ShapeObject A_0)
    {
        return WriteResult.Continue;
    }

    public virtual WriteResult VisitStart(WelriTec.Fields.ShapeObject A_0)
    {
        return WriteResult.Continue;
    }

    public virtual WriteResult VisitStart(WelriTec.Fields.ShapeGroup A_0)
    {
        return WriteResult.Continue;
    }

    public virtual WriteResult VisitEnd(WelriTec.Fields.ShapeGroup A_0)
    {
        return WriteResult.Continue;
    }

    /// <summary>
    /// These ContainerNode and ContentNode2 hooks receive any node passed under those static types,
    /// whatever its runtime type.
    /// </summary>
    public virtual WriteResult VisitEnd(ContainerNode A_0)
    {
        return WriteResult.Continue;
    }

    public virtual WriteResult VisitStart(ContainerNode A_0)
    {
        return WriteResult.Continue;
    }

    public virtual WriteResult VisitStart(ContentNode2 A_0)
    {
        return WriteResult.Continue;
    }

    public virtual WriteResult VisitEnd(ContentNode2 A_0)
    {
        return WriteResult.Continue;
    }

    /// <summary>
    /// StructureDocumentTag has VisitStart and VisitBegin but no VisitEnd, unlike the inline, cell
    /// and row variants that follow.
    /// </summary>
    public virtual WriteResult VisitStart(WelriTec.Documents.StructureDocumentTag A_0)
    {
        return WriteResult.Continue;
    }

    public virtual WriteResult VisitBegin(WelriTec.Documents.StructureDocumentTag A_0)
    {
        return WriteResult.Continue;
    }

    public virtual WriteResult VisitStart(WelriTec.Documents.StructureDocumentTagInline A_0)
    {
        return WriteResult.Continue;
    }

    public virtual WriteResult VisitEnd(WelriTec.Documents.StructureDocumentTagInline A_0)
    {
        return WriteResult.Continue;
    }

    public virtual WriteResult VisitStart(WelriTec.Documents.StructureDocumentTagCell A_0)
    {
        return WriteResult.Continue;
    }

    public virtual WriteResult VisitEnd(WelriTec.Documents.StructureDocumentTagCell A_0)
    {
        return WriteResult.Continue;
    }

    public virtual WriteResult VisitStart(WelriTec.Documents.StructureDocumentTagRow A_0)
    {
        return WriteResult.Continue;
    }

    public virtual WriteResult VisitEnd(WelriTec.Documents.StructureDocumentTagRow A_0)
    {
        return WriteResult.Continue;
    }

    /// <summary>
    /// RevisionNode has a start hook only.
    /// </summary>
    public virtual WriteResult VisitStart(RevisionNode A_0)
    {
        return WriteResult.Continue;
    }

    internal void EnterScope()
    {
        depth++;
    }

    /// <summary>
    /// Unmatched exits are ignored. Entering once and exiting twice leaves depth at 0 and IsNested
    /// false, and the next EnterScope makes IsNested true again.
    /// </summary>
    internal void ExitScope()
    {
        if (depth > 0)
        {
            depth--;
        }
    }

    /// <summary>
    /// True after more EnterScope calls than effective ExitScope calls, and false on a fresh
    /// instance.
    /// </summary>
    internal bool IsNested
    {
        get
        {
            return depth > 0;
        }
    }
}
