using LanvoDex.Graphics;
using LanvoDex.General;
using LanvoDex.Widget;

namespace LanvoDex.Tables
{
    #region enum

    /// <summary>
    /// Describes the source of column and row counts.
    /// </summary>
    public enum PdfHeaderSource
    {
        /// <summary>Column and row calculation is based on the assigned DataSource property value (see PdfGrid.Source and PdfMultiColumnList.Source).</summary>
        ColumnCaptions,
        /// <summary>Row calculation is based on a query for the row count from an custom extenal data source.</summary>
        Rows
    }

    /// <summary>
    /// Describes the PDF grid's data source.
    /// </summary>
    public enum PdfTableDataSourceType
    {
        /// <summary>The grid/list's data source is based on an external source type, eg, DataSet.</summary>
        External,
        /// <summary>The list's structure (number of columns) cells content is based on the DataTable assigned to the DataSource property.</summary>
        TableDirect
    }

    #endregion

}
