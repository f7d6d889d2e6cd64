/*
 * Builds the data-cell variant of a nested grid cell model, whose renderer shares the model's row
 * and column layouts and receives the model itself before use.
 */
using Spire.Spreadsheet;

namespace Spire.Spreadsheet.Grid
{
    [System.ComponentModel.DesignTimeVisible(false)]
    internal class SpreadDataCellNestedGridModel : SpreadCellNestedGridModel
    {
        public SpreadDataCellNestedGridModel(GridNestedAxisLayout rowLayout, GridNestedAxisLayout columnLayout)
            : base(rowLayout, columnLayout)
        {
        }

        internal override ISpreadCellRenderer CreateRenderer()
        {
            // The renderer is built from the same layout objects the base constructor was given.
            SpreadDataCellNestedGridRenderer therenderer = new SpreadDataCellNestedGridRenderer(this.RowLayout, this.ColumnLayout);
            // Hands this model to the new renderer via wv before it is returned.
            therenderer.wv(this);
            return therenderer;
        }
    }
}
