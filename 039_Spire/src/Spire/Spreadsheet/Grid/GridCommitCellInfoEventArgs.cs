using Spire.Windows.Styles;

namespace Spire.Spreadsheet.Grid
{
    /// <summary>
    /// Summary description for GridCommitCellInfoEventArgs.
    /// </summary>
    internal sealed class GridCommitCellInfoEventArgs : FlagEventArgs
    {
        #region Variables
        private Spire.Spreadsheet.Cells.RowColumnIndex mRowColumnIndex;
        private GridStyleInfo mStyle;
        private StyleInfoProperty mSip;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance for the given cell, style and style property.
        /// </summary>
        public GridCommitCellInfoEventArgs(Spire.Spreadsheet.Cells.RowColumnIndex rowColumnIndex, GridStyleInfo gridStyle, 
            StyleInfoProperty sip)
        {
            this.mRowColumnIndex = rowColumnIndex;
            this.mStyle = gridStyle;
            // Kept separately from the style so handlers can tell which single property the
            // committed change concerns.
            this.mSip = sip;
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
            set
            {
                // Copies the assigned values into the held style rather than swapping the
                // reference, so the caller's style object reflects the change.
                mStyle.Modify(value, Windows.Styles.StyleModifyType.Copy);
            }
        }

        /// <summary>
        /// Summary description for StyleProperty.
        /// </summary>
        public StyleInfoProperty StyleProperty
        {
            get
            {
                return mSip;
            }
            // Writable, unlike Cell, so a handler may change which property the commit is reported
            // against.
            set
            {
                mSip = value;
            }
        }
        #endregion
    }
}
