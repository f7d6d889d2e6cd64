/*
 * Turns comment and symbol nodes into output during a visitor walk. When RTF output is active, the
 * nodes go to an RtfExporter; otherwise, when the content kind is Comment, markup elements are
 * written through the context's writer. WriteComment and FinishComment must be called as a pair:
 * the first sets the in-comment flag and opens the comment element, and the second closes the
 * element and clears the flag.
 */
using WelriTec.Fields;

internal class CommentVisitor
{
	private readonly RtfExporter exporter;

	private readonly BookmarkWriter bookmarkWriter;

	private readonly DocumentContext2 context;

	internal CommentVisitor(DocumentContext2 documentContext)
	{
		context = documentContext;
		bookmarkWriter = new BookmarkWriter(context);
		exporter = new RtfExporter(context);
	}

	internal VisitResult WriteComment(Comment comment)
	{
		// A comment whose parent is a CommentContainer is skipped along with its subtree, unless
		// the context asks for nested comments.
		if (comment.ParentObject is CommentContainer && !context.IncludeNestedComments())
		{
			return VisitResult.SkipThisNode;
		}
		context.SetInComment(true);
		if (context.IsRtfOutput())
		{
			// The RTF path returns here, so no start markup is written, but FinishComment still
			// clears the in-comment flag.
			exporter.ExportComment(comment);
			return VisitResult.Continue;
		}
		if (context.ContentKind() == ContentKind3.Comment)
		{
			MarkupWriter2 current = context.Writer();
			bookmarkWriter.WriteCommentStart();
			current.WriteStartElement("");
			current.WriteAttribute("", comment.Format.Author);
			current.WriteAttribute("", comment.Format.DateTime.ToString("") + "");
			current.WriteAttribute("", comment.Format.Initial);
		}
		return VisitResult.Continue;
	}

	internal VisitResult FinishComment(Comment comment)
	{
		if (context.ContentKind() == ContentKind3.Comment)
		{
			context.Writer().WriteEndElement("");
			bookmarkWriter.WriteCommentEnd();
		}
		context.SetInComment(false);
		return VisitResult.Continue;
	}

	internal VisitResult WriteSymbol(Symbol symbol)
	{
		if (symbol.ParentObject is CommentContainer && !context.IncludeNestedComments())
		{
			return VisitResult.SkipThisNode;
		}
		if (context.IsRtfOutput())
		{
			exporter.ExportSymbol(symbol);
			return VisitResult.Continue;
		}
		if (context.ContentKind() == ContentKind3.Comment)
		{
			context.Writer().WriteStartElement("");
			// The label comes from the exporter and is followed by the symbol's single character
			// as text.
			context.Writer().WriteAttributeValue("", exporter.NextNoteLabel());
			MarkupWriter2 current = context.Writer();
			char text = symbol.Text;
			current.WriteText(text.ToString());
			context.Writer().WriteEndElement("");
		}
		return VisitResult.Continue;
	}
}
