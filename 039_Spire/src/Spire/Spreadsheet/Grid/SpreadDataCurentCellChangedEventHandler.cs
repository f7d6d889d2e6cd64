/*
 * Event handler signature taking the sender and SpreadDataCurrentCellChanged.
 */
namespace Spire.Spreadsheet.Grid
{
    internal delegate void SpreadDataCurentCellChangedEventHandler( object sender, SpreadDataCurrentCellChanged e );

}
