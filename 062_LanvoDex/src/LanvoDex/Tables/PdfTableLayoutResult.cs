using System.Drawing;
using LanvoDex.Graphics;

namespace LanvoDex.Tables
{
	/// <summary>
	/// Represents result of the table layouting operation.
	/// </summary>
	public class PdfTableLayoutResult : PdfLayoutResult
	{
		#region Fields

		private PdfStringLayoutResult[] _cellResults;

		private int _lastRowIndex;

		#endregion

		#region Properties

		internal PdfStringLayoutResult[] CellResults
		{
			get
			{
				return _cellResults;
			}
		}

		/// <summary>
		/// Gets the index of the last row, layouted with this result.
		/// </summary>
		public int LastRowIndex
		{
			get
			{
				return _lastRowIndex;
			}
		}

		#endregion

		#region Constructors

		internal PdfTableLayoutResult(PdfPageBase page, RectangleF bounds, int lastRowIndex, PdfStringLayoutResult[] cellResults)
			: base(page, bounds)
		{
			_lastRowIndex = lastRowIndex;
			_cellResults = cellResults;
		}

		#endregion
	}
}
