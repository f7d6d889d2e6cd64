/*
 * Carries a GridModel as routed event data, set once by the constructor and exposed read-only.
 */
using System.Printing;
using System.Windows;
using Spire.Windows.ComponentModel;
namespace Spire.Spreadsheet.Grid
{
	internal class GridModelEventArgs : GridRoutedEventArgs
	{
		private GridModel gridModel;
		[Flag(true)]
		public GridModel GridModel
		{
			get
			{
				return this.gridModel;
			}
		}
		/// <summary>
		/// Stores the argument unchecked, so a null model is accepted.
		/// </summary>
		public GridModelEventArgs(GridModel gridModel)
		{
			this.gridModel = gridModel;
		}
	}
}
