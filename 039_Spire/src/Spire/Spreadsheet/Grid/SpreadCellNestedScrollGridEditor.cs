/*
 * Hosts a SpreadCellNestedGridEditor inside a ScrollViewer so a cell can show a nested grid.
 * Initialize passes the outer grid and source model to the inner grid. It then hides the scroll
 * bar on each axis whose layout the inner grid shares, and shows it automatically otherwise.
 * ArrangeCell hands arrange arguments to the inner grid's Load, and focus given to the viewer is
 * forwarded to the inner grid.
 */
using System.Windows;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Controls.Primitives;
using Spire.Spreadsheet.Cells;

namespace Spire.Spreadsheet.Grid
{
	/// <summary>
	/// Container for a nested grid. The nested grid will share
	/// scrolling and gridlines with the container.
	/// </summary>
	[DesignTimeVisible(false)]
	internal class SpreadCellNestedScrollGridEditor : System.Windows.Controls.ScrollViewer
	{
		private SpreadCellNestedGridEditor grid = new SpreadCellNestedGridEditor();

		public SpreadCellNestedScrollGridEditor() {
			this.Focusable = true;
			this.CanContentScroll = true;
			this.Background = Brushes.Transparent;
			this.Content = grid;
			// The grid is both the content and a logical child, so the Grid setter removes the old
			// one from the logical tree before adding its replacement.
			this.AddLogicalChild(grid);
		}

		protected override void OnGotFocus(RoutedEventArgs e)
		{
			base.OnGotFocus(e);
			this.Grid.Focus();
		}

		public void Initialize(GridControlBase grid, GridModel sourceModel, GridNestedAxisLayout rowLayout, GridNestedAxisLayout columnLayout)
		{
			this.grid.SetCellDependent(grid, sourceModel, rowLayout, columnLayout);
			this.VerticalScrollBarVisibility = this.grid.ShareRowLayout ? ScrollBarVisibility.Hidden : ScrollBarVisibility.Auto;
			this.HorizontalScrollBarVisibility = this.grid.ShareColumnLayout ? ScrollBarVisibility.Hidden : ScrollBarVisibility.Auto;
		}

		public SpreadCellNestedGridEditor Grid
		{
			get
			{
				return grid;
			}
			set
			{
				if (grid != value)
				{
					if (grid != null)
						this.RemoveLogicalChild(grid);

					grid = value;
					this.Content = grid;
					// Assigning ScrollInfo makes the viewer delegate scrolling to the new grid,
					// which must implement IScrollInfo; a null value clears it.
					this.ScrollInfo = grid;

					if (grid != null)
						this.AddLogicalChild(grid);
				}
			}
		}

		public void ArrangeCell(Spire.Spreadsheet.Cells.ArrangeCellArgs e)
		{
			this.grid.Load(this, e);
		}
	}
}
