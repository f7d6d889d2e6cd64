/*
 * Filter bar modes, Immediate or OnEnter; Immediate is the zero default.
 */
namespace Spire.Spreadsheet.Grid
{
    public enum SpreadDataFilterBarMode
    {
        Immediate, 
        OnEnter
    }
}
