/*
 * Per-sheet bookkeeping for an XLS export: SheetInfo holds a sheet's Index, Title, stream position
 * values and used cell range, and SheetInfoList keeps these objects in insertion order. CheckCell
 * finds a sheet by its Index value and widens its row and column bounds.
 */
using System.Collections;
using System;
namespace Spire.DataExport.XLS
{
    /// <summary>
    /// The four bounds start at -1, meaning no cell has been recorded for the sheet yet.
    /// </summary>
    internal class SheetInfo
    {
        private int _index = 0;
        private string _title = string.Empty;
        private int _bofpos = 0;
        private int _addpos = 0;
        private int _firstrow = -1;
        private int _lastrow = -1;
        private int _firstcol = -1;
        private int _lastcol = -1;
        private int _dimpos = 0;

        public SheetInfo() { }

        public int Index { get { return _index; } set { _index = value; } }
        public string Title { get { return _title; } set { _title = value; } }
        public int BOFPos { get { return _bofpos; } set { _bofpos = value; } }
        public int AddPos { get { return _addpos; } set { _addpos = value; } }

        public int FirstRow { get { return _firstrow; } set { _firstrow = value; } }
        public int LastRow { get { return _lastrow; } set { _lastrow = value; } }
        public int FirstCol { get { return _firstcol; } set { _firstcol = value; } }
        public int LastCol { get { return _lastcol; } set { _lastcol = value; } }

        public int DimensionPos { get { return _dimpos; } set { _dimpos = value; } }
    }

    internal class SheetInfoList : IEnumerable
    {
        private ArrayList _List = new ArrayList();
        public SheetInfoList()
        {
        }

        public IEnumerator GetEnumerator()
        {
            return _List.GetEnumerator();
        }

        /// <summary>
        /// Returns the position in the list, which is independent of the item's Index property.
        /// </summary>
        public int Add(SheetInfo Item)
        {
            return _List.Add(Item);
        }

        /// <summary>
        /// Widens the sheet's bounds to include Row and Col; an unknown SheetIndex is ignored.
        /// Example: a first call with (3, 5) sets both row bounds to 3 and both column bounds to 5;
        /// a call with (1, 7) then gives FirstRow 1, LastRow 3, FirstCol 5, LastCol 7.
        /// </summary>
        public void CheckCell(int SheetIndex, int Row, int Col)
        {
            int si = IndexOfSheetIndex(SheetIndex);

            if (si > -1)
            {
                if (Row < this[si].FirstRow || this[si].FirstRow == -1)
                    this[si].FirstRow = Row;
                if (Row > this[si].LastRow || this[si].LastRow == -1)
                    this[si].LastRow = Row;

                if (Col < this[si].FirstCol || this[si].FirstCol == -1)
                    this[si].FirstCol = Col;
                if (Col > this[si].LastCol)
                {
                    this[si].LastCol = Col;
                }
                if (this[si].LastCol == -1)
                {
                    this[si].LastCol = Col;
                }
            }
        }

        public void Delete(int Index)
        {
            _List.RemoveAt(Index);
        }
        /// <summary>
        /// Linear search on SheetInfo.Index that returns the list position of the first match, or
        /// -1 when none matches.
        /// </summary>
        public int IndexOfSheetIndex(int SheetIndex)
        {
            for (int i = 0; i < Count; i++)
                if (this[i].Index == SheetIndex)
                    return i;
            return -1;
        }
        /// <summary>
        /// Indexed by list position, not by SheetInfo.Index; use IndexOfSheetIndex to translate.
        /// </summary>
        public SheetInfo this[int Index]
        {
            get { return _List[Index] as SheetInfo; }
            set { _List[Index] = value; }
        }
        public int Count { get { return _List.Count; } }
    }
}
