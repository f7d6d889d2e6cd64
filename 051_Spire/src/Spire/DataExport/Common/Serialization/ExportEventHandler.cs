/*
 * Delegate signature for handlers that receive a sender and a CellEventArgs.
 */
namespace Spire.DataExport.Common.Serialization
{
    internal delegate void ExportEventHandler(object sender, CellEventArgs e);
}
