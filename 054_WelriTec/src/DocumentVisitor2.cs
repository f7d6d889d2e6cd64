/// <summary>
/// Document visitor base class.
/// </summary>
abstract partial class DocumentVisitor2
{
	private int scopeDepth = 0;
	protected DocumentVisitor2()
	{
	}
	/// <summary>
	/// Visit start of the document.
	/// </summary>
	/// <returns>Next visit result.</returns>
	public virtual VisitResult VisitDocument(WelriTec.Document document)
	{
		return VisitResult.Continue;
	}
	/// <summary>
	/// Visit end of the document.
	/// </summary>
	/// <returns>Next visit result.</returns>
	public virtual VisitResult LeaveDocument(WelriTec.Document document)
	{
		return VisitResult.Continue;
	}
	/// <summary>
	/// Visit start of the section.
	/// </summary>
	/// <returns>Next visit result.</returns>
	public virtual VisitResult VisitSection(WelriTec.Section section)
	{
		return VisitResult.Continue;
	}
	/// <summary>
	/// Visit end of the section.
	/// </summary>
	/// <returns>Next visit result.</returns>
	public virtual VisitResult LeaveSection(WelriTec.Section section)
	{
		return VisitResult.Continue;
	}
	/// <summary>
	/// Visit end of the body.
	/// </summary>
	/// <returns>Next visit result.</returns>
	public virtual VisitResult LeaveBody(WelriTec.Body body)
	{
		return VisitResult.Continue;
	}
	/// <summary>
	/// Visit start of the body.
	/// </summary>
	/// <returns>Next visit result.</returns>
	public virtual VisitResult VisitBody(WelriTec.Body body)
	{
		return VisitResult.Continue;
	}
	/// <summary>
	/// Visit end of the header or footer.
	/// </summary>
	/// <returns>Next visit result.</returns>
	public virtual VisitResult LeaveHeaderFooter(WelriTec.HeaderFooter headerFooter)
	{
		return VisitResult.Continue;
	}
	/// <summary>
	/// Visit start of the header or footer.
	/// </summary>
	/// <returns>Next visit result.</returns>
	public virtual VisitResult VisitHeaderFooter(WelriTec.HeaderFooter headerFooter)
	{
		return VisitResult.Continue;
	}
	/// <summary>
	/// Visit paragraph.
	/// </summary>
	/// <returns>Next visit result.</returns>
	public virtual VisitResult VisitParagraph(WelriTec.Documents.Paragraph paragraph)
	{
		return VisitResult.Continue;
	}
	/// <summary>
	/// Visit end of the paragraph.
	/// </summary>
	/// <returns>Next visit result.</returns>
	public virtual VisitResult LeaveParagraph(WelriTec.Documents.Paragraph paragraph)
	{
		return VisitResult.Continue;
	}
	/// <summary>
	/// Visit the table start.
	/// </summary>
	/// <param name="table">The table instance.</param>
	/// <returns>Next visit result.</returns>
	public virtual VisitResult VisitTable(WelriTec.Table table)
	{
		return VisitResult.Continue;
	}
	/// <summary>
	/// Visit the table end.
	/// </summary>
	/// <param name="table">The table instance.</param>
	/// <returns>Next visit result.</returns>
	public virtual VisitResult LeaveTable(WelriTec.Table table)
	{
		return VisitResult.Continue;
	}
	/// <summary>
	/// Visit table row end.
	/// </summary>
	/// <returns>Next visit result.</returns>
	public virtual VisitResult LeaveTableRow(WelriTec.TableRow row)
	{
		return VisitResult.Continue;
	}
	/// <summary>
	/// Visit table row start.
	/// </summary>
	/// <returns>Next visit result.</returns>
	public virtual VisitResult VisitTableRow(WelriTec.TableRow row)
	{
		return VisitResult.Continue;
	}
	/// <summary>
	/// Visit table cell start.
	/// </summary>
	/// <returns>Next visit result.</returns>
	public virtual VisitResult VisitTableCell(WelriTec.TableCell cell)
	{
		return VisitResult.Continue;
	}
	/// <summary>
	/// Visit table cell end.
	/// </summary>
	/// <returns>Next visit result.</returns>
	public virtual VisitResult LeaveTableCell(WelriTec.TableCell cell)
	{
		return VisitResult.Continue;
	}
	/// <summary>
	/// Visit the text range.
	/// </summary>
	/// <param name="textRange">The text range instance.</param>
	/// <returns>Next visit result.</returns>
	public virtual VisitResult VisitTextRange(WelriTec.Fields.TextRange textRange)
	{
		return VisitResult.Continue;
	}
	/// <summary>
	/// Visit the symbol.
	/// </summary>
	/// <param name="symbol">The symbol instance.</param>
	/// <returns>Next visit result.</returns>
	public virtual VisitResult VisitSymbol(WelriTec.Fields.Symbol symbol)
	{
		return VisitResult.Continue;
	}
	/// <summary>
	/// Visit the field.
	/// </summary>
	/// <returns>Next visit result.</returns>
	public virtual VisitResult VisitField(WelriTec.Fields.Field field)
	{
		return VisitResult.Continue;
	}
	/// <summary>
	/// Visit the field mark.
	/// </summary>
	/// <param name="fieldMark">The field mark instance.</param>
	/// <returns>Next visit result.</returns>
	public virtual VisitResult VisitFieldMark(WelriTec.Fields.FieldMark fieldMark)
	{
		return VisitResult.Continue;
	}
	/// <summary>
	/// Visit the ruby annotation.
	/// </summary>
	/// <returns>Next visit result.</returns>
	public virtual VisitResult VisitRubyAnnotation(RubyAnnotation annotation)
	{
		return VisitResult.Continue;
	}
	/// <summary>
	/// Returns true if the visitor is enabled.
	/// </summary>
	internal virtual bool IsEnabled
	{
		get
		{
			return true;
		}
	}
	/// <summary>
	/// Visit the form field.
	/// </summary>
	/// <returns>Next visit result.</returns>
	public virtual VisitResult VisitFormField(WelriTec.Fields.FormField field)
	{
		return VisitResult.Continue;
	}
	/// <summary>
	/// Visits the bookmark start.
	/// </summary>
	/// <param name="bookmark">The BookmarkStart instance.</param>
	/// <returns>Next visit result.</returns>
	public virtual VisitResult VisitBookmarkStart(WelriTec.BookmarkStart bookmark)
	{
		return VisitResult.Continue;
	}
	/// <summary>
	/// Visit a break.
	/// </summary>
	/// <param name="breakElem">The break instance.</param>
	/// <returns>Next visit result.</returns>
	public virtual VisitResult VisitBreak(WelriTec.Break breakElem)
	{
		return VisitResult.Continue;
	}
	/// <summary>
	/// Visits the bookmark end.
	/// </summary>
	/// <param name="bookmark">The BookmarkEnd instance.</param>
	/// <returns>Next visit result.</returns>
	public virtual VisitResult VisitBookmarkEnd(WelriTec.BookmarkEnd bookmark)
	{
		return VisitResult.Continue;
	}
	/// <summary>
	/// Visits the footnote end.
	/// </summary>
	/// <param name="footnote">The Footnote instance.</param>
	/// <returns>Next visit result.</returns>
	public virtual VisitResult LeaveFootnote(WelriTec.Fields.Footnote footnote)
	{
		return VisitResult.Continue;
	}
	/// <summary>
	/// Visit the PermissionEnd.
	/// </summary>
	/// <param name="permissionEnd">The PermissionEnd instance.</param>
	/// <returns>Next visit result.</returns>
	public virtual VisitResult VisitPermissionEnd(WelriTec.PermissionEnd permissionEnd)
	{
		return VisitResult.Continue;
	}
	/// <summary>
	/// Visit the PermissionStart.
	/// </summary>
	/// <param name="permissionStart">The PermissionStart instance.</param>
	/// <returns>Next visit result.</returns>
	public virtual VisitResult VisitPermissionStart(WelriTec.PermissionStart permissionStart)
	{
		return VisitResult.Continue;
	}
	/// <summary>
	/// Visits the footnote start.
	/// </summary>
	/// <param name="footnote">The Footnote instance.</param>
	/// <returns>Next visit result.</returns>
	public virtual VisitResult VisitFootnote(WelriTec.Fields.Footnote footnote)
	{
		return VisitResult.Continue;
	}
	/// <summary>
	/// Visits the comment start.
	/// </summary>
	/// <param name="comment">The comment instance.</param>
	/// <returns>Next visit result.</returns>
	public virtual VisitResult VisitComment(WelriTec.Fields.Comment comment)
	{
		return VisitResult.Continue;
	}
	/// <summary>
	/// Visits the comment mark end.
	/// </summary>
	/// <param name="comment">The commentMark instance.</param>
	/// <returns>Next visit result.</returns>
	internal virtual VisitResult LeaveCommentMark(WelriTec.Documents.CommentMark comment)
	{
		return VisitResult.Continue;
	}
	/// <summary>
	/// Visits the comment end.
	/// </summary>
	/// <param name="comment">The comment instance.</param>
	/// <returns>Next visit result.</returns>
	public virtual VisitResult LeaveComment(WelriTec.Fields.Comment comment)
	{
		return VisitResult.Continue;
	}
	/// <summary>
	/// Visits the comment mark start.
	/// </summary>
	/// <param name="comment">The commentMark instance.</param>
	/// <returns>Next visit result.</returns>
	internal virtual VisitResult VisitCommentMark(WelriTec.Documents.CommentMark comment)
	{
		return VisitResult.Continue;
	}
	/// <summary>
	/// Visits the shape object end.
	/// </summary>
	/// <param name="shape">The ShapeObject instance.</param>
	/// <returns>Next visit result.</returns>
	public virtual VisitResult LeaveShapeObject(global::ShapeObject shape)
	{
		return VisitResult.Continue;
	}
	/// <summary>
	/// Visits the shape object start.
	/// </summary>
	/// <param name="shape">The ShapeObject instance.</param>
	/// <returns>Next visit result.</returns>
	public virtual VisitResult VisitShapeObject(global::ShapeObject shape)
	{
		return VisitResult.Continue;
	}
	/// <summary>
	/// Visits the group shape start.
	/// </summary>
	/// <param name="groupShape">The ShapeGroup instance.</param>
	/// <returns>Next visit result.</returns>
	public virtual VisitResult VisitShapeGroup(GroupShape groupShape)
	{
		return VisitResult.Continue;
	}
	/// <summary>
	/// Visits the group shape end.
	/// </summary>
	/// <param name="groupShape">The ShapeGroup instance.</param>
	/// <returns>Next visit result.</returns>
	public virtual VisitResult LeaveShapeGroup(GroupShape groupShape)
	{
		return VisitResult.Continue;
	}
#if WELRITEC_COMMENTCONTAINER_UNUSED // CommentContainer is declared in no file; nothing built calls these hooks
	/// <summary>
	/// Visit the comment container end.
	/// </summary>
	/// <returns>Next visit result.</returns>
	public virtual VisitResult LeaveElement(CommentContainer element)
	{
		return VisitResult.Continue;
	}
	/// <summary>
	/// Visit the comment container start.
	/// </summary>
	/// <returns>Next visit result.</returns>
	public virtual VisitResult VisitElement(CommentContainer element)
	{
		return VisitResult.Continue;
	}
#endif
	/// <summary>
	/// Visits the custom XML node start.
	/// </summary>
	/// <returns>Next visit result.</returns>
	public virtual VisitResult VisitSpan(BookmarkSource node)
	{
		return VisitResult.Continue;
	}
	/// <summary>
	/// Visits the custom XML node end.
	/// </summary>
	/// <returns>Next visit result.</returns>
	public virtual VisitResult LeaveSpan(BookmarkSource node)
	{
		return VisitResult.Continue;
	}
	/// <summary>
	/// Visit StructureDocumentTag end.
	/// </summary>
	/// <param name="sdt">The StructureDocumentTag instance.</param>
	/// <returns>Next visit result.</returns>
	public virtual VisitResult LeaveStructureDocumentTag(WelriTec.Documents.StructureDocumentTag sdt)
	{
		return VisitResult.Continue;
	}
	/// <summary>
	/// Visit StructureDocumentTag start.
	/// </summary>
	/// <param name="sdt">The StructureDocumentTag instance.</param>
	/// <returns>Next visit result.</returns>
	public virtual VisitResult VisitStructureDocumentTag(WelriTec.Documents.StructureDocumentTag sdt)
	{
		return VisitResult.Continue;
	}
	/// <summary>
	/// Visit StructureDocumentTagInline start.
	/// </summary>
	/// <param name="sdt">The StructureDocumentTagInline instance.</param>
	/// <returns>Next visit result.</returns>
	public virtual VisitResult VisitStructureDocumentTagInline(WelriTec.Documents.StructureDocumentTagInline sdt)
	{
		return VisitResult.Continue;
	}
	/// <summary>
	/// Visit StructureDocumentTagInline end.
	/// </summary>
	/// <param name="sdt">The StructureDocumentTagInline instance.</param>
	/// <returns>Next visit result.</returns>
	public virtual VisitResult LeaveStructureDocumentTagInline(WelriTec.Documents.StructureDocumentTagInline sdt)
	{
		return VisitResult.Continue;
	}
	/// <summary>
	/// Visit StructureDocumentTagCell start.
	/// </summary>
	/// <param name="sdt">The StructureDocumentTagCell instance.</param>
	/// <returns>Next visit result.</returns>
	public virtual VisitResult VisitStructureDocumentTagCell(WelriTec.Documents.StructureDocumentTagCell sdt)
	{
		return VisitResult.Continue;
	}
	/// <summary>
	/// Visit StructureDocumentTagCell end.
	/// </summary>
	/// <param name="sdt">The StructureDocumentTagCell instance.</param>
	/// <returns>Next visit result.</returns>
	public virtual VisitResult LeaveStructureDocumentTagCell(WelriTec.Documents.StructureDocumentTagCell sdt)
	{
		return VisitResult.Continue;
	}

	/// <summary>
	/// Visit StructureDocumentTagRow start.
	/// </summary>
	/// <param name="sdt">The StructureDocumentTagRow instance.</param>
	/// <returns>Next visit result.</returns>
	public virtual VisitResult VisitStructureDocumentTagRow(WelriTec.Documents.StructureDocumentTagRow sdt)
	{
		return VisitResult.Continue;
	}
	/// <summary>
	/// Visit StructureDocumentTagRow end.
	/// </summary>
	/// <param name="sdt">The StructureDocumentTagRow instance.</param>
	/// <returns>Next visit result.</returns>
	public virtual VisitResult LeaveStructureDocumentTagRow(WelriTec.Documents.StructureDocumentTagRow sdt)
	{
		return VisitResult.Continue;
	}

#if WELRITEC_DOCUMENTVISITOR2_ELEMENT_UNUSED // called and overridden by nothing built; DocumentElement3 is declared nowhere (the twin DocumentVisitor.cs VisitNode names Node, declared nowhere too)
	/// <summary>
	/// Visit a document element.
	/// </summary>
	/// <returns>Next visit result.</returns>
	public virtual VisitResult VisitDocumentElement(DocumentElement3 element)
	{
		return VisitResult.Continue;
	}
#endif

	internal void BeginScope()
	{
		scopeDepth++;
	}

	internal void EndScope()
	{    
		if (scopeDepth > 0)
			scopeDepth--;
	}

	internal bool HasScope
	{
		get
		{
			return scopeDepth > 0;
		}
	}
}
