/*
 * Carries the cell range list and optional clipboard text for a grid cut or paste, plus a
 * DataObject a handler can attach. Every value is settable, so handlers can replace them, and
 * RangeList is tagged Flag(true) on top of the FlagEventArgs base.
 */
using System.Windows;
using Spire.Spreadsheet.Utility.Common;
namespace Spire.Spreadsheet.Grid
{
    internal class GridCutPasteEventArgs : FlagEventArgs
    {
        internal delegate void GridCutPasteEventHandler(object sender, GridCutPasteEventArgs args);
        private DataObject dataObject;
        private GridRangeInfoList rangeList;
        /// <summary>
        /// Defaults to empty, so the range-only constructor gives empty text rather than null.
        /// </summary>
        private string clipboardText = string.Empty;

        public GridCutPasteEventArgs(GridRangeInfoList rangeList)
        {
            this.rangeList = rangeList;
        }

        public GridCutPasteEventArgs(GridRangeInfoList rangeList, string clipboardText)
        {
            this.rangeList = rangeList;
            this.clipboardText = clipboardText;
        }

        /// <summary>
        /// Neither constructor sets this, so it stays null until assigned.
        /// </summary>
        public DataObject DataObject
        {
            get { return dataObject; }
            set { dataObject = value; }
        }


        [Flag(true)]
        public GridRangeInfoList RangeList
        {
            get { return rangeList; }
            set { rangeList = value; }
        }

        public string ClipboardText
        {
            get { return clipboardText; }
            set { clipboardText = value; }
        }
    }
}
