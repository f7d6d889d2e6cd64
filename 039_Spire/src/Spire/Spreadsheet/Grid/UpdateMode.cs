/*
 * Update timing options; RowCachedMode is the zero default and Empty is a separate member.
 */
namespace Spire.Spreadsheet.Grid
{
    public enum UpdateMode
    {
        RowCachedMode,
        LostFocus,
        PropertyChanged,
        Empty
    }
}
