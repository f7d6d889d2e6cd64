using WelriTec;
using WelriTec.Documents.Converters.OpenDocument.Output;
using WelriTec.Fields;

/// <summary>
/// Writes the start and end of comments while a document is written in the
/// OpenDocument format.
/// </summary>
internal class OpenDocumentContentWriterClient
{
    private readonly CommentWriter _commentWriter;
    private readonly FormattingWriter _formattingWriter;
    private readonly DocumentVisitor _visitor;

    internal OpenDocumentContentWriterClient(DocumentVisitor sourceVisitor)
    {
        _visitor = sourceVisitor;
        _formattingWriter = new FormattingWriter(_visitor);
        _commentWriter = new CommentWriter(_visitor);
    }

    /// <summary>
    /// Handles the start of a comment. Comments inside math are skipped unless
    /// the writer allows them.
    /// </summary>
    internal VisitorAction VisitCommentStart(Comment comment)
    {
        if (comment.ParentObject is MathElement && !_visitor.AllowsCommentsInMath)
            return VisitorAction.SkipThisElement;

        _visitor.IsInComment = true;

        if (_visitor.WritesCommentsSeparately)
        {
            _commentWriter.Write(comment);
        }
        else if (_visitor.WritingStage == OpenDocumentWritingStage.ContentBody)
        {
            PartWriter partWriter = _visitor.CurrentPartWriter;
            _formattingWriter.BeginComment();
            partWriter.WriteStartElement(WelriTec.Collections.ColumnCollection.b("", 6));
        }

        return VisitorAction.Continue;
    }

    /// <summary>
    /// Handles the end of a comment and leaves the comment scope.
    /// </summary>
    internal VisitorAction VisitCommentEnd(Comment comment)
    {
        if (_visitor.WritingStage == OpenDocumentWritingStage.ContentBody)
        {
            _visitor.CurrentPartWriter.WriteEndElement(WelriTec.Collections.ColumnCollection.b("", 18));
            _formattingWriter.EndComment();
        }

        _visitor.IsInComment = false;
        return VisitorAction.Continue;
    }
}
