/*
 * Event data for the start of a table page layout, adding the first row index to the bounds and
 * page held by the base class.
 */
using System.Drawing;
using LanvoDex.Graphics;

namespace LanvoDex.Tables
{
	public class LightTableBeginPageLayoutEventArgs : BeginPageLayoutEventArgs
	{
		#region Fields

		private int _startRowIndex;

		#endregion

		#region Properties

		/// <summary>
		/// Gets the zero-based index of the first row field.
		/// </summary>
		public int StartRowIndex
		{
			get
			{
				return _startRowIndex;
			}
		}

		#endregion

		#region Constructors

		/// <summary>
		/// The base constructor throws ArgumentNullException on a null page; startRowIndex is
		/// stored without any range check.
		/// </summary>
		internal LightTableBeginPageLayoutEventArgs(RectangleF bounds, PdfPageBase page, int startRowIndex)
			: base(bounds, page)
		{
			_startRowIndex = startRowIndex;
		}

		#endregion
	}
}
