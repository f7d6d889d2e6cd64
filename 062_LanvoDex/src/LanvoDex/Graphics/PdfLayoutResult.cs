using System.Drawing;

namespace LanvoDex.Graphics
{
	/// <summary>
	/// Represents result of layouting operations.
	/// </summary>
	public class PdfLayoutResult
	{
		#region Fields

		private PdfPageBase _page;

		private RectangleF _bounds;

		#endregion

		#region Properties

		/// <summary>
		/// Gets the page on which the content was layouted.
		/// </summary>
		public PdfPageBase Page
		{
			get
			{
				return _page;
			}
		}

		/// <summary>
		/// Gets the area occupied by the layouted content.
		/// </summary>
		public RectangleF Bounds
		{
			get
			{
				return _bounds;
			}
		}

		#endregion

		#region Constructors

		internal PdfLayoutResult(PdfPageBase page, RectangleF bounds)
		{
			_page = page;
			_bounds = bounds;
		}

		#endregion
	}
}
