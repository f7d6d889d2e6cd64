using System;
using LanvoDex.Actions;

namespace LanvoDex.Tables
{
	/// <summary>
	/// Provides information for the QueryNextRow event.
	/// </summary>
	public class QueryNextRowEventArgs : EventArgs
	{
		#region Fields

		private string[] _rowData;

		private int _columnCount;

		private int _rowIndex;

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the row data for the next row. Null indicates no more rows in the data collection exists.
		/// Row data must contain values for all columns. For example, if the current row index is 3
		/// and the ColumnCount is 6 then the RowData must be of length 6 and contain 6 values for the next row with index 4.
		/// </summary>
		public string[] RowData
		{
			get
			{
				return _rowData;
			}
			set
			{
				int verv = 7;
				if (ColumnCount != 0 && value != null && value.Length != ColumnCount)
				{
					throw new ArgumentException(PdfNamedAction.DecryptString("KyUSTA9CLQgfChkhUiE4HisDT0k=", verv), PdfNamedAction.DecryptString("KyUSTA9WKz48BSMVUyweKw0=", verv));
				}
				_rowData = value;
			}
		}

		/// <summary>
		/// Gets the number of columns in the current row.
		/// </summary>
		public int ColumnCount
		{
			get
			{
				return _columnCount;
			}
		}

		/// <summary>
		/// Gets the zero based index of the next row.
		/// </summary>
		public int RowIndex
		{
			get
			{
				return _rowIndex;
			}
		}

		#endregion

		#region Constructors

		internal QueryNextRowEventArgs(int columnCount, int rowIndex)
		{
			int ranking = 4;
			if (columnCount < 0)
			{
				throw new ArgumentOutOfRangeException(PdfNamedAction.DecryptString("LhQgUzgXNDU+AjAbWCo6CQ==", ranking));
			}
			_columnCount = columnCount;
			_rowIndex = rowIndex;
		}

		#endregion
	}
}
