using LanvoDex.Graphics;

namespace LanvoDex.Tables
{
	public class LightTableEndPageLayoutEventArgs : EndPageLayoutEventArgs
	{
		#region Fields

		private int _startRowIndex;

		private int _endRowIndex;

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

		/// <summary>
		/// Gets the zero-based index of the last laid out row field.
		/// </summary>
		public int EndRowIndex
		{
			get
			{
				return _endRowIndex;
			}
		}

		#endregion

		#region Constructors

		internal LightTableEndPageLayoutEventArgs(PdfTableLayoutResult result, int startRowIndex, int endRowIndex)
			: base(result)
		{
			_startRowIndex = startRowIndex;
			_endRowIndex = endRowIndex;
		}

		#endregion
	}
}
