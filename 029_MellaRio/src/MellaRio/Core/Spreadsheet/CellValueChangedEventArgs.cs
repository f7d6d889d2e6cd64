// Class held by no folder: the arguments of IWorksheet.CellValueChanged, as XlsRange.SetCellValue passes them to
// the sheet (the value before, the value after, the cell).
using System;

namespace MellaRio.Core.Spreadsheet
{
    public class CellValueChangedEventArgs : EventArgs
    {
        public CellValueChangedEventArgs(object oldValue, object newValue, IXLSRange range)
        {
            OldValue = oldValue;
            NewValue = newValue;
            Range = range;
        }

        public object OldValue { get; }

        public object NewValue { get; }

        public IXLSRange Range { get; }
    }
}
