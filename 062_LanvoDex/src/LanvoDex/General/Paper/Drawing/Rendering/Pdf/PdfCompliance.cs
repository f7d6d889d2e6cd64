namespace LanvoDex.General.Paper.Drawing.Rendering.Pdf
{
	/// <summary>
	/// Possible PDF compilianse options.
	/// </summary>
	public enum PdfCompliance
	{
		/// <summary>
		/// No compilance.
		/// </summary>
		None,
		/// <summary>
		/// The Level B compilance of PDF/A-1 
		/// </summary>
		PdfA1b
	}
}
