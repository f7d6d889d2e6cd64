namespace Spire.Spreadsheet.Grid
{
    /// <summary>
    /// Indicates the cell type of a column.
    /// </summary>
    public enum SpreadDataCellType
    {
        
        /// <summary>
        /// Header is 1, so 0 names no cell type. Later members count up by order: Static 2, TextBox
        /// 3, through SprTimeEditor 21.
        /// </summary>
        Header = 1,

        /// <summary>
        /// Indicates that a column is rendered as a static column.
        /// </summary>
        Static,

        /// <summary>
        /// Indicates that a column is rendered as an editable text box column.
        /// </summary>
        TextBox,

        /// <summary>
        /// Indicates that a column is rendered as a text block column. It does not support editing.
        /// </summary>
        TextBlock,

        /// <summary>
        /// Indicates that a column is rendered as a check box column.
        /// </summary>
        CheckBox,

        /// <summary>
        /// Indicates that a column is rendered as a data templated column.
        /// Cells will show templates which is static and do not support the SelectedItem property
        /// </summary>
        DataTemplate,

        /// <summary>
        /// Indicates a that a column is a bound data templated column.
        /// Cells will show data templates which is bound to the SelectedItem property
        /// </summary>
        DataBoundTemplate,

        /// <summary>
        /// Indicates a that a column is a bound button template column.
        /// </summary>
        Button,

        /// <summary>
        /// Indicates that a column will evaluate excel formula.
        /// </summary>
        FormulaCell,

        /// <summary>
        /// Indicates a column whose type is MaskEdit.
        /// </summary>
        MaskEdit,

        /// <summary>
        /// Indicates a column whose type is PercentEdit.
        /// </summary>
        PercentEdit,

        /// <summary>
        /// Indicates a column whose type is DoubleEdit.
        /// </summary>
        DoubleEdit,

        /// <summary>
        /// Indicates a column whose type is IntegerEdit.
        /// </summary>
        IntegerEdit,

        /// <summary>
        /// Indicates a column whose type is CurrencyEdit.
        /// </summary>
        CurrencyEdit,

        /// <summary>
        /// Indicates a column whose type is DateEditor.
        /// </summary>
        SprDateEditor,

        /// <summary>
        /// Indicates a column whose type is UpDownEdit.
        /// </summary>
        UpDownEdit,

        /// <summary>
        /// Indicates a column whose type is ComboBox.
        /// </summary>
        ComboBox,

        /// <summary>
        /// Indicates a column whose type is DropDownList.
        /// </summary>
        DropDownList,

        /// <summary>
        /// Indicates a column whose type is an ImageCell.
        /// </summary>
        ImageCell,

        /// <summary>
        /// ImageContent is 20 and carries no explanatory summary. Inserting a member before it
        /// shifts this value and SprTimeEditor, which is 21.
        /// </summary>
        ImageContent,
        
        /// <summary>
        /// Indicates a column whose type is SpreadTimeEditor.
        /// </summary>
        SprTimeEditor,
    }
}
