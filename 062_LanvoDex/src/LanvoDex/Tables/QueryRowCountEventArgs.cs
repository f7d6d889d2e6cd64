using System;
using LanvoDex.Actions;

namespace LanvoDex.Tables
{
	/// <summary>
	/// Defines data for the QueryRowCount event.
	/// </summary>
	public class QueryRowCountEventArgs : EventArgs
	{
		#region Fields

		private int _rowCount;

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the value indicating the number of rows to draw the table on all pages.
		/// </summary>
		public int RowCount
		{
			get
			{
				return _rowCount;
			}
			set
			{
				int ranking = 1;
				if (value <= 0)
				{
					throw new ArgumentOutOfRangeException(PdfNamedAction.DecryptString("MyUMKDYwN0MAKzw7VDo9Cz4dWkklLCwBLiAdPC4=", ranking));
				}
				_rowCount = value;
			}
		}

		#endregion

		#region Constructors

		internal QueryRowCountEventArgs()
		{
		}

		#endregion
	}
}
