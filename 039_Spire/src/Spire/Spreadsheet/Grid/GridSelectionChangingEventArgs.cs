/*
 * Describes a grid selection change before it happens, building on CancellableEventArgs. Either
 * constructor sets Range and Reason, and one also sets a click range. Only Range stays writable
 * afterwards, so a handler can replace the proposed range.
 */
using System;
using Spire.Windows.WPF;

namespace Spire.Spreadsheet.Grid
{
    internal sealed class GridSelectionChangingEventArgs : CancellableEventArgs
    {
        GridRangeInfo range;

        /// <summary>
        /// This first runs the two-argument constructor, so clickRange holds Empty until this body
        /// overwrites it.
        /// </summary>
        public GridSelectionChangingEventArgs(GridRangeInfo range, GridSelectionReason reason, GridRangeInfo clickRange)
            : this(range, reason)
        {
            this.clickRange = clickRange;
        }
        /// <summary>
        /// Stays Empty when the two-argument constructor is used.
        /// </summary>
        GridRangeInfo clickRange = GridRangeInfo.Empty;
        
        public GridSelectionChangingEventArgs(GridRangeInfo range, GridSelectionReason reason)
        {
            this.range = range;
            this.reason = reason;
        }

        [Flag(true)]
        public GridRangeInfo Range
        {
            get
            {
                return this.range;
            }
            set
            {
                this.range = value;
            }
        }
        [Flag(true)]
        public GridRangeInfo ClickRange
        {
            get
            {
                return this.clickRange;
            }
        }
        GridSelectionReason reason;

        [Flag(true)]
        public GridSelectionReason Reason
        {
            get
            {
                return this.reason;
            }
        }
    }
}
