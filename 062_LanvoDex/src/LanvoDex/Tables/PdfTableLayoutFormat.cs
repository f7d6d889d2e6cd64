using System;
using LanvoDex.Actions;
using LanvoDex.Graphics;

namespace LanvoDex.Tables
{
	/// <summary>
	/// Represents the class which defines formatting options applied to the <see cref="T:LanvoDex.Tables.PdfTable" /> during
	/// layout process.
	/// </summary>
	public class PdfTableLayoutFormat : PdfTextLayout
	{
		#region Fields

		private int _startColumnIndex;

		private int _endColumnIndex;

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the zero-based index of the column field to start drawing with. This property can be used to start drawing
		/// the table with the column other than first one.
		/// </summary>
		public int StartColumnIndex
		{
			get
			{
				return _startColumnIndex;
			}
			set
			{
				_startColumnIndex = value;
			}
		}

		/// <summary>
		/// Gets or sets zero-based index of the last column field to fit on the page while drawing.
		/// </summary>
		public int EndColumnIndex
		{
			get
			{
				return _endColumnIndex;
			}
			set
			{
				int ranking = 2;
				if (value >= 0)
				{
					_endColumnIndex = value;
					return;
				}
				throw new ArgumentOutOfRangeException(PdfNamedAction.DecryptString("MyUMKDYwJzBBKFM=", ranking));
			}
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Creates new instance of the <see cref="T:LanvoDex.Tables.PdfTableLayoutFormat" /> class.
		/// </summary>
		public PdfTableLayoutFormat()
		{
		}

		/// <summary>
		/// Creates new instance of the <see cref="T:LanvoDex.Tables.PdfTableLayoutFormat" /> class with the base text layout.
		/// </summary>
		public PdfTableLayoutFormat(PdfTextLayout baseFormat)
			: base(baseFormat)
		{
		}

		#endregion
	}
}
