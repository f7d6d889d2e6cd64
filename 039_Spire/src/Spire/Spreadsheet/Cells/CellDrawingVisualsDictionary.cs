/*
 * Keys DrawingVisual cells by row and column index, starts with NotifyMovedRow off, and can be
 * given a callbacks object through SetCallbacks.
 */
using System.Windows.Media;

namespace Spire.Spreadsheet.Cells
{
    internal class CellDrawingVisualsDictionary : RowColumnIndexValueDictionary<DrawingVisual>
    {
        public CellDrawingVisualsDictionary()
        {
            NotifyMovedRow = false;
        }

        public CellDrawingVisualsDictionary(IRowColumnIndexValueDictionaryCallbacks<DrawingVisual> callbacks)
            : this()
        {
            base.SetCallbacks(callbacks);
        }
    }
}
