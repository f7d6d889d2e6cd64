/*
 * Carries the number of sheets finished, taking a zero-based sheet index and storing it one
 * higher.
 */
using System;

namespace MellaRio.Converter
{
    public class SheetFinishedEventArgs : EventArgs
    {
        private int afterSheet = -1;

        public SheetFinishedEventArgs(int afterSheet, object source)
            : base()
        {
            // Turns the zero-based index into a count, so index 0 reports 1.
            this.afterSheet = afterSheet + 1;
        }

        public int AfterSheet
        {
            get
            {
                return afterSheet;
            }
        }
    }
}
