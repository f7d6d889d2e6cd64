using System.ComponentModel;

namespace Spire.Spreadsheet.Grid
{
	/// <summary>
	/// Base model for Widget in a GridCell
	/// </summary>
	[DesignTimeVisible(false)]
	internal class SpreadCellNestedGridModel : SpreadCellModelBase
	{
		private GridNestedAxisLayout rowLayout, columnLayout;

		public SpreadCellNestedGridModel()
			: this(GridNestedAxisLayout.Normal, GridNestedAxisLayout.Normal)
		{ }

		public SpreadCellNestedGridModel(GridNestedAxisLayout rowLayout, GridNestedAxisLayout columnLayout)
		{
			this.rowLayout = rowLayout;
			this.columnLayout = columnLayout;
		}

		/// <summary>
		/// Creates a new nested grid renderer for this model.
		/// </summary>
		internal override ISpreadCellRenderer CreateRenderer()
		{
			// Each renderer is built with this model's current row and column layouts, so changing
			// them afterwards does not affect renderers that already exist.
			ISpreadCellRenderer renderer = new SpreadCellNestedGridRenderer(rowLayout, columnLayout);
			renderer.Model = this;
			return renderer;
		}

		public GridNestedAxisLayout RowLayout
		{
			get
			{
				return rowLayout;
			}
			set
			{
				rowLayout = value;
			}
		}

		public GridNestedAxisLayout ColumnLayout
		{
			get
			{
				return columnLayout;
			}
			set
			{
				columnLayout = value;
			}
		}

		/// <summary>
		/// Returns a deep copy of this object
		/// </summary>
		public override SpreadCellModelBase Clone()
		{
			// Copies only the two layout settings.
			return new SpreadCellNestedGridModel(rowLayout, columnLayout);
		}
	}
}
