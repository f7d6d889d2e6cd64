/*
 * Builds event data that reports conversion progress as a percentage of sheets done, computed from
 * the sheet count and the zero-based index of the active sheet.
 */
using System;

namespace MellaRio.Converter
{
    public class ProgressEventArgs : EventArgs
    {
        private int activeSheetIndex;

        private float currentProgress;

        private int noOfSheets;

        public ProgressEventArgs(int noOfSheets, int activeSheetIndex, object source)
            : base()
        {
            this.noOfSheets = noOfSheets;
            this.activeSheetIndex = activeSheetIndex;
            // The share of one sheet times sheets finished so far, e.g. 4 sheets at index 1 gives
            // 25 * 2 = 50; a sheet count of 0 yields infinity by float division.
            currentProgress = 100f / noOfSheets * (activeSheetIndex + 1);
        }

        public float CurrentProgressChanged
        {
            get
            {
                return currentProgress;
            }
            set
            {
                currentProgress = value;
            }
        }
    }
}
