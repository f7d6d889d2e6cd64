// Class held by no folder: the cell comments of one sheet (XlsWorksheet.InnerComments), written from its callers:
// the ranges look a comment up by its cell and remove it, the xlsx writers walk the comments in order, and the
// comment shape parser adds each comment shape it reads (Add), the xlsx reader drops them (Clear); the range and the
// readers add a new comment on a cell (AddComment).
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Shapes;

namespace MellaRio.Core.Spreadsheet.Collections
{
    public class XlsCommentsCollection : XlsObject, IComments
    {
        private readonly List<ICommentShape> comments = new List<ICommentShape>();

        internal XlsCommentsCollection(IApplicationContext application, object parent)
            : base(application, parent)
        {
        }

        public int Count
        {
            get { return comments.Count; }
        }

        public ICommentShape this[int index]
        {
            get { return comments[index]; }
        }

        // The comment of the cell at row and column (1-based), or null.
        public ICommentShape this[int row, int column]
        {
            get
            {
                foreach (ICommentShape comment in comments)
                {
                    if (comment.Row == row && comment.Column == column)
                        return comment;
                }
                return null;
            }
        }

        internal void Add(ICommentShape comment)
        {
            if (comment != null)
                comments.Add(comment);
        }

        internal void Remove(ICommentShape comment)
        {
            comments.Remove(comment);
        }

        // A new comment on the cell at row and column (1-based): a comment shape among the sheet's shapes.
        internal ICommentShape AddComment(int row, int column)
        {
            return AddComment(row, column, false);
        }

        // bIsParseOptions as the range passes it; the comment is made the same way either way.
        internal ICommentShape AddComment(int row, int column, bool bIsParseOptions)
        {
            XlsWorksheet sheet = (XlsWorksheet)FindParent(typeof(XlsWorksheet), true);
            XlsShapesCollection shapes = sheet.InnerShapes;
            XlsComment comment = ((AppHost)AppImplementation).CreateComment(shapes);
            comment.Row = row;
            comment.Column = column;
            shapes.AddShape(comment);
            Add(comment);
            return comment;
        }

        // Drops every comment (the xlsx reader, when the sheet has no comments part).
        internal void Clear()
        {
            comments.Clear();
        }
    }
}
