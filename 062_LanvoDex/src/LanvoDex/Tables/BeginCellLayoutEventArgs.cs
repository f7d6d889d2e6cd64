using System.Drawing;
using LanvoDex.Graphics;

namespace LanvoDex.Tables
{
	/// <summary>
	/// Provides information for the <see cref="E:LanvoDex.Tables.PdfGrid.BeginCellLayout" /> event.
	/// </summary>
	public class BeginCellLayoutEventArgs : CellLayoutEventArgs
	{
		#region Fields

		private bool _skip;

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets a value indicating whether the cell must be skipped, which means it will not be drawn.
		/// </summary>
		public bool Skip
		{
			get
			{
				return _skip;
			}
			set
			{
				_skip = value;
			}
		}

		#endregion

		#region Constructors

		internal BeginCellLayoutEventArgs(PdfCanvas canvas, int rowIndex, int cellIndex, RectangleF bounds, string value)
			: base(canvas, rowIndex, cellIndex, bounds, value)
		{
		}

		#endregion
	}
}
