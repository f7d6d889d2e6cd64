namespace MellaRio.Core.Spreadsheet.Collections
{
    /// <summary>
    /// Represent method that will handle <see cref="TabSheetMovedEvent"/> for TabSheetCollection.
    /// </summary>
    public delegate void TabSheetMovedEventHandler(object sender, TabSheetMovedEventArgs args);
}
