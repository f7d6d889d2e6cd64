using Spire.Spreadsheet.Cells;

namespace Spire.Spreadsheet.Grid
{
    interface ISpreadCellModelFactory
    {
        /// <summary>
        /// Builds the cell model for a cell type name within the given grid model.
        /// </summary>
        SpreadCellModelBase CreateCellModel(string type, GridModel model);

        /// <summary>
        /// Returns a boolean value that indicates whether this factory is used for default cell model.
        /// </summary>
        bool IsDefault{get;}
    }
}
