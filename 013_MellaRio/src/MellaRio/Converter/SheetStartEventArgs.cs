/*
 * Event data for the start of a sheet's conversion, with a one-based sheet number and a writable
 * Skip flag.
 */
using System;
using MellaRio.Core;

namespace MellaRio.Converter
{
    public class SheetStartEventArgs : EventArgs
    {
        /// <summary>
        /// Holds -1 only until the constructor assigns it.
        /// </summary>
        private int _currentSheet = -1;
        private long _currentRow;
        private string[] _onePageSheetNames = null;
        private string _fileDir = null;
        private long[] _truedRows = null;
        private int[] _truedColumns = null;
        private int[] _truedEndColumns = null;
        private bool _skip = false;

        /// <summary>
        /// Skip is still false when this runs, so the stored number is always currentSheet + 1:
        /// sheet index 0 is reported as 1.
        /// </summary>
        public SheetStartEventArgs(int currentSheet, object source)
        {
            if (_skip == false) _currentSheet = currentSheet + 1;
        }

        public int CurrentSheet
        {
            get
            {
                return _currentSheet;
            }
            set
            {
                _currentSheet = value;
            }
        }

        public bool Skip
        {
            get
            {
                return _skip;
            }
            set
            {
                _skip = value;
            }
        }

    }
}
