using System.Drawing;
using LanvoDex.Graphics;

namespace LanvoDex.Tables
{
	/// <summary>
	/// Provides information for the <see cref="E:LanvoDex.Tables.PdfGrid.EndCellLayout" /> event.
	/// </summary>
	public class EndCellLayoutEventArgs : CellLayoutEventArgs
	{
		#region Constructors

		internal EndCellLayoutEventArgs(PdfCanvas canvas, int rowIndex, int cellIndex, RectangleF bounds, string value)
			: base(canvas, rowIndex, cellIndex, bounds, value)
		{
		}

		#endregion
	}
}
