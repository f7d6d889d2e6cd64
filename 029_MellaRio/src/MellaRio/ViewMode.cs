namespace MellaRio
{
    /// <summary>
    /// How a sheet is shown: the normal view, the page break preview or the page layout view
    /// (xlsx sheetView/@view normal, pageBreakPreview, pageLayout).
    /// </summary>
    public enum ViewMode
    {
        Normal,
        Preview,
        Layout
    }
}
