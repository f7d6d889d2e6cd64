// Interface held by no folder: a cell comment as the range and the writers see it (IXLSRange.Comment, the sheet's
// comment collection, the xlsx comments writer): its author and the cell it belongs to (row and column 1-based).
// Written from those callers; the comment shape class behind it (XlsComment) is not written yet.
namespace MellaRio.Core
{
    public interface ICommentShape
    {
        string Author { get; }
        int Row { get; }
        int Column { get; }
    }
}
