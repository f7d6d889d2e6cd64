// Written from its callers (XlsRange.Comment of a range of several cells): the comment of such a range,
// read over the comments of its cells, as RTFStringArray is the rich text over its cells. The author is the one all
// the cells' comments share (null when a cell has none or they differ); row and column are the range's first cell.
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;

internal partial class AppHost
{
    internal ICommentShape GetRangeComment(XlsRange range)
    {
        return new RangeCommentShape(range);
    }
}

namespace MellaRio.Core.Spreadsheet
{
    internal class RangeCommentShape : ICommentShape
    {
        private readonly XlsRange m_range;

        internal RangeCommentShape(XlsRange range)
        {
            m_range = range;
        }

        public string Author
        {
            get
            {
                XlsWorksheet sheet = m_range.InnerWorksheet;
                string author = null;
                for (int row = m_range.FirstRow; row <= m_range.LastRow; row++)
                {
                    for (int column = m_range.FirstColumn; column <= m_range.LastColumn; column++)
                    {
                        ICommentShape comment = sheet.InnerComments[row, column];
                        if (comment == null)
                            return null;
                        if (author == null)
                            author = comment.Author;
                        else if (author != comment.Author)
                            return null;
                    }
                }
                return author;
            }
        }

        public int Row
        {
            get { return m_range.FirstRow; }
        }

        public int Column
        {
            get { return m_range.FirstColumn; }
        }
    }
}
