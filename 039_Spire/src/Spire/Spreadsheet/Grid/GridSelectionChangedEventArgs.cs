/*
 * Carries the result of a grid selection change as read-only data: the new range, the reason for
 * the change, and a list of ranges given at construction. The constructor fixes all three values,
 * and the properties only read them back.
 */
using System;
using Spire.Windows.ComponentModel;
using Spire.Windows.WPF;

namespace Spire.Spreadsheet.Grid
{
    internal sealed class GridSelectionChangedEventArgs : GridRoutedEventArgs
    {
        GridRangeInfo range;
        GridSelectionReason reason;
        GridRangeInfoList ranges;

        /// <summary>
        /// The cellsToReset list is stored as given, and OldRanges returns it.
        /// </summary>
        public GridSelectionChangedEventArgs(GridRangeInfo range, GridRangeInfoList cellsToReset, GridSelectionReason reason)
        {
            this.range = range;
            this.reason = reason;
            this.ranges = cellsToReset;

        }

        [Flag(true)]
        public GridRangeInfo Range
        {
            get
            {
                return this.range;
            }
        }

        [Flag(true)]
        public GridSelectionReason Reason
        {
            get
            {
                return this.reason;
            }
        }
        
        [Flag(true)]
        public GridRangeInfoList OldRanges
        {
            get
            {
                return this.ranges;
            }
        } 
    }
}
