using System;
using LanvoDex.Actions;

namespace LanvoDex.Tables
{
	/// <summary>
	/// Defines data for the QueryColumnCount event.
	/// </summary>
	public class QueryColumnCountEventArgs : EventArgs
	{
		#region Fields

		private int _columnCount;

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the value indicating total number of columns in the data set.
		/// </summary>
		public int ColumnCount
		{
			get
			{
				return _columnCount;
			}
			set
			{
				int ranking = 16;
				if (value <= 0)
				{
					throw new ArgumentOutOfRangeException(PdfNamedAction.DecryptString("MyUMKDYwK0MBLSIwUSQ8GiwbWUc=", ranking));
				}
				_columnCount = value;
			}
		}

		#endregion

		#region Constructors

		internal QueryColumnCountEventArgs()
		{
		}

		#endregion
	}
}
