/*
 * Declares a read-write selected flag; ISupportsRecordSelection requires its node type to
 * implement it.
 */
using Spire.Spreadsheet.Cells;

namespace Spire.Spreadsheet.Grid
{
    interface ISelectable
    {
        bool IsSelected { get; set; }
    }
}
