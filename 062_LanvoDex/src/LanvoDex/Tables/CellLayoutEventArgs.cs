using System;
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.Graphics;

namespace LanvoDex.Tables
{
	/// <summary>
	/// Provides basic information for the <see cref="E:LanvoDex.Tables.PdfGrid.BeginCellLayout" /> and
	/// <see cref="E:LanvoDex.Tables.PdfGrid.EndCellLayout" /> events.
	/// </summary>
	public abstract class CellLayoutEventArgs : EventArgs
	{
		#region Fields

		private int _rowIndex;

		private int _cellIndex;

		private string _value;

		private RectangleF _bounds;

		private PdfCanvas _graphics;

		#endregion

		#region Properties

		/// <summary>
		/// Gets the zero-based index of the row to which cell belongs.
		/// </summary>
		public int RowIndex
		{
			get
			{
				return _rowIndex;
			}
		}

		/// <summary>
		/// Gets the zero-based index of the cell.
		/// </summary>
		public int CellIndex
		{
			get
			{
				return _cellIndex;
			}
		}

		/// <summary>
		/// Gets the text of the cell.
		/// </summary>
		public string Value
		{
			get
			{
				return _value;
			}
		}

		/// <summary>
		/// Gets the bounds of the cell.
		/// </summary>
		public RectangleF Bounds
		{
			get
			{
				return _bounds;
			}
		}

		/// <summary>
		/// Gets the <see cref="T:LanvoDex.Graphics.PdfCanvas" /> which corresponds to the current cell. It can be used to draw cell content.
		/// </summary>
		public PdfCanvas Graphics
		{
			get
			{
				return _graphics;
			}
		}

		#endregion

		#region Constructors

		internal CellLayoutEventArgs(PdfCanvas canvas, int rowIndex, int cellIndex, RectangleF bounds, string value)
		{
			int ranking = 14;
			if (canvas == null)
			{
				throw new ArgumentNullException(PdfNamedAction.DecryptString("PSAQOSk=", ranking));
			}
			_rowIndex = rowIndex;
			_cellIndex = cellIndex;
			_value = value;
			_bounds = bounds;
			_graphics = canvas;
		}

		#endregion
	}
}
