// Class held by no folder: the arguments of XlsWorkbookObjectsCollection.TabSheetMoved (the sheet's tab position
// before and after), as XlsChartsCollection's handler reads them.
using System;

namespace MellaRio.Core.Spreadsheet.Collections
{
    public class TabSheetMovedEventArgs : EventArgs
    {
        public TabSheetMovedEventArgs(int oldIndex, int newIndex)
        {
            OldIndex = oldIndex;
            NewIndex = newIndex;
        }

        public int OldIndex { get; }

        public int NewIndex { get; }
    }
}
