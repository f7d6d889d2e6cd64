/*
 * Internal two-state mode for the grouping controller: GroupDrag or GroupDrop.
 */
namespace Spire.Spreadsheet.Grid
{
    internal enum SpreadDataGroupingControllerMode
    {
        GroupDrag,
        GroupDrop
    }
}
