// Class held by no folder: the workbook's sheets of every kind (worksheets, chart sheets, macro sheets) in tab
// order, written from its callers: XlsWorkbook makes it (through the WorkbookObjectsCollection front), sizes it
// before reading a BIFF stream, counts it for the active tab, clears and disposes it; the worksheet list and the
// chart sheets add and remove their sheets in it; moving a tab tells the chart sheets (TabSheetMoved).
using System;

namespace MellaRio.Core.Spreadsheet.Collections
{
    public class XlsWorkbookObjectsCollection : CollectionExtended<ITabSheet>, ITabSheets
    {
        internal XlsWorkbookObjectsCollection(IApplicationContext application, object parent)
            : base(application, parent)
        {
        }

        public event TabSheetMovedEventHandler TabSheetMoved;

        ITabSheet ITabSheets.this[int index]
        {
            get { return this[index]; }
        }

        internal void EnsureCapacity(int count)
        {
            if (InnerList.Capacity < count)
            {
                InnerList.Capacity = count;
            }
        }

        // A new sheet takes the next tab (after the sheets present); a sheet already held keeps its place.
        internal void AddInOrder(ITabSheet sheet)
        {
            if (sheet == null)
                throw new ArgumentNullException("sheet");
            if (!Contains(sheet))
            {
                Add(sheet);
            }
        }

        // Moves the sheet at oldIndex to newIndex and tells the listeners.
        internal void Move(int oldIndex, int newIndex)
        {
            if (oldIndex == newIndex)
                return;
            ITabSheet sheet = this[oldIndex];
            InnerList.RemoveAt(oldIndex);
            InnerList.Insert(newIndex, sheet);
            TabSheetMoved?.Invoke(this, new TabSheetMovedEventArgs(oldIndex, newIndex));
        }

        // Releases the sheets (the workbook is being disposed) and empties the list.
        internal void DisposeInternalData()
        {
            foreach (ITabSheet sheet in InnerList)
            {
                (sheet as IDisposable)?.Dispose();
            }
            Clear();
        }

        public override object Clone(object parent)
        {
            XlsWorkbookObjectsCollection clone = (XlsWorkbookObjectsCollection)base.Clone(parent);
            clone.TabSheetMoved = null;
            return clone;
        }
    }
}
