namespace Spire.Spreadsheet.Grid
{
    /// <summary>
    /// Provides constants for use by the ActivateCurrentCellBehavior property on cell models to specify how a cell
    /// renderer becomes activated.
    /// </summary>
    public enum SpreadCellActivateAction
    {
        None = 0,

        /// <summary>
        /// Specifies that cell is activated when you click on a cell.
        /// </summary>
        ClickOnCell = 1,

        /// <summary>
        /// Specifies that cell is activated by setting CurrentCell = this.
        /// For example, when it's clicked on using keyboard like TAB, SHIFT+TAB, 
        /// UP, DOWN, LEFT, RIGHT, RETURN.
        /// </summary>
        SetCurrent = 1 << 1,

        /// <summary>
        /// Specifies that cell is activated when you double click on a cell.
        /// </summary>
        DblClickOnCell = 1 << 2,
        
        /// <summary>
        /// This includes the SetCurrent bit: 2 | (1 &lt;&lt; 3) = 2 | 8 = 10. A test for the
        /// SetCurrent bit also matches SelectAll.
        /// </summary>
        SelectAll = SetCurrent | 1 << 3,
        /// <summary>
        /// This includes the ClickOnCell bit: 1 | (1 &lt;&lt; 4) = 1 | 16 = 17.
        /// </summary>
        PositionCaret = ClickOnCell | 1 << 4
    }
}
