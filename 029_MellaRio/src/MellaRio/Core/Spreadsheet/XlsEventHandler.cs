namespace MellaRio.Core.Spreadsheet
{
    /// <summary>
    /// Represents the method that will handle an event related to <see cref="T:MellaRio.Core.Spreadsheet.XlsWorksheet" />.
    /// </summary>
    public delegate void XlsEventHandler(object sender, XlsEventArgs e);
}
