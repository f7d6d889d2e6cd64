using LanvoDex;

/// <summary>
/// Scales pages for display
/// </summary>
internal interface IPageScaler
{
    void FitToPage(PdfPageBase page);

    /// <summary>
    /// Takes a float, whereas IPdfDocumentViewer.ZoomTo takes an int percentage.
    /// </summary>
    void SetZoom(float zoom);
}
