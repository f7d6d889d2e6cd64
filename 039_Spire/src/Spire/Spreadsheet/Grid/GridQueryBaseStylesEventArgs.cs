using System.Collections.Generic;

namespace Spire.Spreadsheet.Grid
{
    /// <summary>
    /// Summary description for GridQueryBaseStylesEventArgs.
    /// </summary>
    internal sealed class GridQueryBaseStylesEventArgs : FlagEventArgs
    {
        #region Variables
        private Spire.Spreadsheet.Cells.RowColumnIndex mRowColumnIndex;
        private GridStyleInfo mStyle;
        /// <summary>
        /// The list starts empty and is created once, so handlers add base styles to it through
        /// BaseStyles rather than replacing it.
        /// </summary>
        private List<GridStyleInfo> mBaseStyles = new List<GridStyleInfo>();
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance for the given cell and style.
        /// </summary>
        public GridQueryBaseStylesEventArgs(Spire.Spreadsheet.Cells.RowColumnIndex rowColumnIndex, GridStyleInfo gridStyle)
        {
            this.mRowColumnIndex = rowColumnIndex;
            // The style is held by reference, so changes a handler makes to it are seen by whoever
            // raised the event.
            this.mStyle = gridStyle;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Summary description for Cell.
        /// </summary>
        [Flag(true)]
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
        [Flag(true)]
        public GridStyleInfo Style
        {
            get
            {
                return mStyle;
            }
        }

        /// <summary>
        /// Summary description for BaseStyles.
        /// </summary>
        public List<GridStyleInfo> BaseStyles
        {
            // Only a getter exists; the list itself never changes, only its contents, and an empty
            // list means no base styles were added.
            get
            {
                return mBaseStyles;
            }
        }
        #endregion
    }
}
