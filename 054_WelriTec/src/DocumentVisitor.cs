/*
 * Gives a base visitor over the document tree, with a hook for each node type, mostly in Visit and
 * Leave pairs. Each hook returns WriteResult.jmc, so a subclass overrides only the hooks it needs.
 * A private counter tracks nesting depth through EnterNesting and ExitNesting, and IsNested
 * reports whether that depth is above zero.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

/// <summary>
/// The class is abstract but has no abstract members, so a subclass compiles even if it overrides
/// nothing.
/// </summary>
internal abstract class DocumentVisitor
{
    /// <summary>
    /// The depth counter starts at 0, and ExitNesting keeps it from going below 0.
    /// </summary>
    private int nestingLevel;

    protected DocumentVisitor()
    {
    }

    /// <summary>
    /// Like every hook that follows, the default here returns jmc and has no side effects.
    /// </summary>
    public virtual WriteResult VisitDocument(Document A_0)
    {
        return WriteResult.jmc;
    }

    public virtual WriteResult LeaveDocument(Document A_0)
    {
        return WriteResult.jmc;
    }

    /// <summary>
    /// A section is opened with ProbeSection instead of a Visit hook and closed with LeaveSection.
    /// </summary>
    public virtual WriteResult ProbeSection(Section A_0)
    {
        return WriteResult.jmc;
    }

    public virtual WriteResult LeaveSection(Section A_0)
    {
        return WriteResult.jmc;
    }

    public virtual WriteResult LeaveBody(WelriTec.Body A_0)
    {
        return WriteResult.jmc;
    }

    public virtual WriteResult VisitBody(WelriTec.Body A_0)
    {
        return WriteResult.jmc;
    }

    public virtual WriteResult LeaveHeaderFooter(HeaderFooter A_0)
    {
        return WriteResult.jmc;
    }

    public virtual WriteResult VisitHeaderFooter(HeaderFooter A_0)
    {
        return WriteResult.jmc;
    }

    public virtual WriteResult VisitParagraph(WelriTec.Documents.Paragraph A_0)
    {
        return WriteResult.jmc;
    }

    public virtual WriteResult LeaveParagraph(WelriTec.Documents.Paragraph A_0)
    {
        return WriteResult.jmc;
    }

    public virtual WriteResult VisitTable(WelriTec.Table A_0)
    {
        return WriteResult.jmc;
    }

    public virtual WriteResult LeaveTable(WelriTec.Table A_0)
    {
        return WriteResult.jmc;
    }

    public virtual WriteResult LeaveTableRow(TableRow A_0)
    {
        return WriteResult.jmc;
    }

    public virtual WriteResult VisitTableRow(TableRow A_0)
    {
        return WriteResult.jmc;
    }

    public virtual WriteResult VisitTableCell(TableCell A_0)
    {
        return WriteResult.jmc;
    }

    public virtual WriteResult LeaveTableCell(TableCell A_0)
    {
        return WriteResult.jmc;
    }

    /// <summary>
    /// Text ranges, symbols, fields, field marks and ruby text each get a single Visit hook with no
    /// Leave counterpart.
    /// </summary>
    public virtual WriteResult VisitTextRange(WelriTec.Fields.TextRange A_0)
    {
        return WriteResult.jmc;
    }

    public virtual WriteResult VisitSymbol(Symbol A_0)
    {
        return WriteResult.jmc;
    }

    public virtual WriteResult VisitField(Field A_0)
    {
        return WriteResult.jmc;
    }

    public virtual WriteResult VisitFieldMark(FieldMark A_0)
    {
        return WriteResult.jmc;
    }

    public virtual WriteResult VisitRubyText(RubyText A_0)
    {
        return WriteResult.jmc;
    }

    /// <summary>
    /// Returns true unless overridden, and it yields a bool rather than a WriteResult.
    /// </summary>
    internal virtual bool IsEnabled()
    {
        return true;
    }

    public virtual WriteResult VisitFormField(FormField A_0)
    {
        return WriteResult.jmc;
    }

    public virtual WriteResult VisitBookmarkStart(BookmarkStart A_0)
    {
        return WriteResult.jmc;
    }

    public virtual WriteResult VisitBreak(Break A_0)
    {
        return WriteResult.jmc;
    }

    public virtual WriteResult VisitBookmarkEnd(BookmarkEnd A_0)
    {
        return WriteResult.jmc;
    }

    public virtual WriteResult LeaveFootnote(Footnote A_0)
    {
        return WriteResult.jmc;
    }

    public virtual WriteResult VisitPermissionEnd(PermissionEnd A_0)
    {
        return WriteResult.jmc;
    }

    public virtual WriteResult VisitPermissionStart(PermissionStart A_0)
    {
        return WriteResult.jmc;
    }

    public virtual WriteResult VisitFootnote(Footnote A_0)
    {
        return WriteResult.jmc;
    }

    public virtual WriteResult VisitComment(Comment A_0)
    {
        return WriteResult.jmc;
    }

    /// <summary>
    /// The comment mark hooks are internal, so only code in this assembly can override them, while
    /// the Comment pair is public.
    /// </summary>
    internal virtual WriteResult LeaveCommentMark(CommentMark A_0)
    {
        return WriteResult.jmc;
    }

    public virtual WriteResult LeaveComment(Comment A_0)
    {
        return WriteResult.jmc;
    }

    internal virtual WriteResult VisitCommentMark(CommentMark A_0)
    {
        return WriteResult.jmc;
    }

    public virtual WriteResult LeaveShapeObject(ShapeObject A_0)
    {
        return WriteResult.jmc;
    }

    public virtual WriteResult VisitShapeObject(ShapeObject A_0)
    {
        return WriteResult.jmc;
    }

    public virtual WriteResult VisitShapeGroup(ShapeGroup A_0)
    {
        return WriteResult.jmc;
    }

    public virtual WriteResult LeaveShapeGroup(ShapeGroup A_0)
    {
        return WriteResult.jmc;
    }

    public virtual WriteResult LeaveRangeNode(ContainerObject A_0)
    {
        return WriteResult.jmc;
    }

    /// <summary>
    /// Range node hooks accept any ContainerObject, and the marker node hooks below accept a
    /// BookmarkSource.
    /// </summary>
    public virtual WriteResult VisitRangeNode(ContainerObject A_0)
    {
        return WriteResult.jmc;
    }

    public virtual WriteResult VisitMarkerNode(BookmarkSource A_0)
    {
        return WriteResult.jmc;
    }

    public virtual WriteResult LeaveMarkerNode(BookmarkSource A_0)
    {
        return WriteResult.jmc;
    }

    public virtual WriteResult VisitStructureDocumentTag(StructureDocumentTag A_0)
    {
        return WriteResult.jmc;
    }

    /// <summary>
    /// A block structured tag gets Visit and Probe hooks instead of a Leave hook, while the inline,
    /// cell and row variants below use Visit and Leave pairs.
    /// </summary>
    public virtual WriteResult ProbeStructureDocumentTag(StructureDocumentTag A_0)
    {
        return WriteResult.jmc;
    }

    public virtual WriteResult VisitStructureDocumentTagInline(StructureDocumentTagInline A_0)
    {
        return WriteResult.jmc;
    }

    public virtual WriteResult LeaveStructureDocumentTagInline(StructureDocumentTagInline A_0)
    {
        return WriteResult.jmc;
    }

    public virtual WriteResult VisitStructureDocumentTagCell(StructureDocumentTagCell A_0)
    {
        return WriteResult.jmc;
    }

    public virtual WriteResult LeaveStructureDocumentTagCell(StructureDocumentTagCell A_0)
    {
        return WriteResult.jmc;
    }

    public virtual WriteResult VisitStructureDocumentTagRow(StructureDocumentTagRow A_0)
    {
        return WriteResult.jmc;
    }

    public virtual WriteResult LeaveStructureDocumentTagRow(StructureDocumentTagRow A_0)
    {
        return WriteResult.jmc;
    }

    /// <summary>
    /// Takes the base Node type and, like the others, returns jmc by default.
    /// </summary>
    public virtual WriteResult VisitNode(Node A_0)
    {
        return WriteResult.jmc;
    }

    internal void EnterNesting()
    {
        // Each call must be matched by an ExitNesting before IsNested returns false again.
        nestingLevel++;
    }

    internal void ExitNesting()
    {
        // The guard stops extra calls from driving the count negative: after one EnterNesting, two
        // ExitNesting calls leave it at 0, not -1, so IsNested reports false.
        if (nestingLevel > 0)
        {
            nestingLevel--;
        }
    }

    internal bool IsNested()
    {
        // Returns true for a depth of one or more.
        return nestingLevel > 0;
    }
}
