namespace LanvoDex.Graphics
{
    /// <summary>
    /// Represent the method that will handle the BeginPageLayout event of a PdfDocument.
    /// </summary>
    public delegate void BeginPageLayoutEventHandler(
		object sender,
        BeginPageLayoutEventArgs e);
    /// <summary>
    /// Represent the method that will handle the EndPageLayout event of a PdfDocument.
    /// </summary>
    public delegate void EndPageLayoutEventHandler(
        object sender,
        EndPageLayoutEventArgs e);
    /// <summary>
    /// Represent the method that will handle the EndTextPageLayout event of a PdfDocument.
    /// </summary>
    public delegate void EndTextPageLayoutEventHandler(
        object sender,
        EndTextPageLayoutEventArgs e);
}
