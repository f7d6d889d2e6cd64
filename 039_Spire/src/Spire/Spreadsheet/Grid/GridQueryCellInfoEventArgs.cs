using System;

using Spire.Spreadsheet.Cells;

namespace Spire.Spreadsheet.Grid
{
	/// <summary>
	/// EventArgs provided for QueryCellInfo event.
	/// </summary>
	internal sealed class GridQueryCellInfoEventArgs	:
		FlagEventArgs
	{
		private RowColumnIndex	rowColIndex;
		private GridStyleInfo	style;

		/// <summary>
		/// Constructor for QueryCellInfo event arguments.
		/// </summary>
		/// <param name="rowColIndex">Cell position to be queried</param>
		/// <param name="style">An existing <see cref="Spire.Spreadsheet.Grid.GridStyleInfo"/> instance where QueryCellInfo can store formatting relevant for the cell
		/// at the position given by parameter <i>rowColIndex</i>.</param>
		public GridQueryCellInfoEventArgs(RowColumnIndex rowColIndex, GridStyleInfo style)		
		{
			this.rowColIndex = rowColIndex;
			// Keeps the caller's instance, not a copy, so formatting a handler writes lands in
			// that object.
			this.style = style;
		}

		/// <summary>
		/// Returns the cell position defined when QueryCellInfo event was fired.
		/// </summary>
		[Flag(true)]
		public Cells.RowColumnIndex Cell
		{
			get { return this.rowColIndex; }
		}

		/// <summary>
		/// Gets or sets <see cref="Spire.Spreadsheet.Grid.GridStyleInfo"/> instance applied to the Cell.
		/// </summary>
		[Flag(true)]
		public GridStyleInfo Style
		{
			get { return this.style; }
			// Copies the settings of value into the stored instance instead of replacing it, so
			// the object passed to the constructor receives every change.
			set { this.style.ApplyStyle(value, Spire.Windows.Styles.StyleModifyType.Copy); }
		}
	}
}
