using System;
using System.Drawing;

namespace LanvoDex.Tables
{
	/// <summary>
	/// Provides information for the EndRowLayout event.
	/// </summary>
	public class EndRowLayoutEventArgs : EventArgs
	{
		#region Fields

		private int _rowIndex;

		private bool _layoutCompleted;

		private bool _cancel;

		private RectangleF _bounds;

		#endregion

		#region Properties

		/// <summary>
		/// Gets zero-based index of the current row.
		/// </summary>
		public int RowIndex
		{
			get
			{
				return _rowIndex;
			}
		}

		/// <summary>
		/// Gets a boolean value indicating whether layout was completed for the row.
		/// </summary>
		public bool LayoutCompleted
		{
			get
			{
				return _layoutCompleted;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the layouting of the current row must be interrupted
		/// and the value of the LayoutCompleted property must be set to false. In this case not the entire row has been drawn, and the
		/// rest part of cells must be repainted some other time.
		/// </summary>
		public bool Cancel
		{
			get
			{
				return _cancel;
			}
			set
			{
				_cancel = value;
			}
		}

		/// <summary>
		/// Gets the bounds of the current row.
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

		internal EndRowLayoutEventArgs(int rowIndex, bool layoutCompleted, RectangleF bounds)
		{
			_rowIndex = rowIndex;
			_layoutCompleted = layoutCompleted;
			_bounds = bounds;
		}

		#endregion
	}
}
