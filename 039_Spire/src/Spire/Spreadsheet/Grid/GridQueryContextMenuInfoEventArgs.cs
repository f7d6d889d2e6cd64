namespace Spire.Spreadsheet.Grid
{
    /// <summary>
    /// Summary description for GridQueryContextMenuInfoEventArgs.
    /// </summary>
    internal sealed class GridQueryContextMenuInfoEventArgs : FlagEventArgs
    {
        #region Variables
        private Spire.Spreadsheet.Cells.RowColumnIndex mRowColumnIndex;
        private GridStyleInfo mStyle;
        private bool mCancel;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance for the given cell, style and cancel flag.
        /// </summary>
        public GridQueryContextMenuInfoEventArgs(Spire.Spreadsheet.Cells.RowColumnIndex rowColumnIndex, GridStyleInfo gridStyle, bool bCancel)
        {
            this.mRowColumnIndex = rowColumnIndex;
            this.mStyle = gridStyle;
            // Set through the property so the initial value follows the same path as a handler's
            // later change.
            Cancel = bCancel;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Summary description for Cancel.
        /// </summary>
        public bool Cancel
        {
            // A handler sets this to true to request cancellation; the value passed to the
            // constructor is only the starting state.
            get
            {
                return mCancel;
            }
            set
            {
                mCancel = value;
            }
        }

        /// <summary>
        /// Summary description for Cell.
        /// </summary>
        public Spire.Spreadsheet.Cells.RowColumnIndex Cell
        {
            get
            {
                return mRowColumnIndex;
            }
        }

        /// <summary>
        /// Summary description for Style.
        /// </summary>
        public GridStyleInfo Style
        {
            get
            {
                return mStyle;
            }
            set
            {
                // Assigning Style copies the given values into the existing style object instead
                // of replacing the reference, so the caller's style object is updated in place.
                mStyle.Modify(value, Windows.Styles.StyleModifyType.Copy);
            }
        }
        #endregion
    }
}
