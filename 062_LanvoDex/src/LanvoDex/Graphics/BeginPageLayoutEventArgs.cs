using System;
using System.Drawing;
using LanvoDex.Actions;

namespace LanvoDex.Graphics
{
	/// <summary>
	/// Provides information to handle the BeginPageLayout event.
	/// </summary>
	public class BeginPageLayoutEventArgs : PdfCancelEventArgs
	{
		#region Fields

		private RectangleF _bounds;

		private PdfPageBase _page;

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets area on the page to layout.
		/// </summary>
		public RectangleF Bounds
		{
			get
			{
				return _bounds;
			}
			set
			{
				_bounds = value;
			}
		}

		/// <summary>
		/// Gets the page on which layouting operation is about to continue.
		/// </summary>
		public PdfPageBase Page
		{
			get
			{
				return _page;
			}
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Creates new instance of the <see cref="T:LanvoDex.Graphics.BeginPageLayoutEventArgs" /> class with the specified
		/// bounds of the area and the page to be layouted.
		/// </summary>
		public BeginPageLayoutEventArgs(RectangleF bounds, PdfPageBase page)
		{
			int ranking = 8;
			if (page == null)
			{
				throw new ArgumentNullException(PdfNamedAction.DecryptString("FyAQUAI=", ranking));
			}
			_bounds = bounds;
			_page = page;
		}

		#endregion
	}
}
