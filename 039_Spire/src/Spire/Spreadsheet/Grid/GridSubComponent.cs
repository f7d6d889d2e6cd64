/*
 * Keeps the grid given to the protected constructor and exposes it through a get-only property.
 */
namespace Spire.Spreadsheet.Grid
{
	internal class GridSubComponent : CopyPasteBase
	{
		private GridControlBase grid;

		protected GridSubComponent(GridControlBase grid)
		{
			this.grid = grid;
		}

		public GridControlBase Grid
		{
			get
			{
				return grid;
			}
		}
	}
}
