namespace LanvoDex.General.Paper.Drawing.Rendering.Pdf
{
    /// <summary>
    /// Specifies the PDF compliance level.
    /// </summary>
    /// <remarks>
    /// Current implementation only supports PDF/A-1b.
    /// </remarks>
    public enum PdfCompliance
    {
        /// <summary>
        /// It is normal PDF file.
        /// </summary>
        None,
        /// <summary>
        /// Supports PDF/A-1b.
        /// </summary>
        PdfA1b,
    }
}
