namespace Spire.PdfViewer.Font
{
	using Spire.PdfViewer.SL.Graphics;

	public class GlyphOutline
	{
		#region Private members

		private WPFGraphicsPath path = null;
		#endregion

		#region Public members

		public WPFGraphicsPath Path
		{
			get { return path; }
		}

		#endregion

		#region Constructor
		
		/// <summary>
		/// Initializes a new instance of the <see cref="GlyphOutline"/> class.
		/// </summary>
		public GlyphOutline()
		{	}
		
		#endregion
    }
}
