using System;
using System.Collections;
using System.Collections.Generic;
using LanvoDex.Grid;

namespace LanvoDex.Grid

{
    /// <summary>
    /// Represents a collection of rows in <see cref="LanvoDex.Grid.PdfGrid"/>
    /// </summary>
    public class PdfGridHeaderCollection : IEnumerable
    {
        #region Fields

        private PdfGrid mGrid;

        private List<PdfGridRow> mRows;
        #endregion
        //Constructors
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfGridHeaderCollection"/> class.
        /// </summary>
        /// <param name="grid"><see cref="PdfGrid"/> value.</param>
        public PdfGridHeaderCollection(PdfGrid grid)
        {
            mGrid = grid;
            mRows = new List<PdfGridRow>();
        }
        #endregion
        //Implementation
        #region Implementations

        /// <summary>
        /// Adds the specified row.
        /// </summary>
        /// <param name="row">Row to add.</param>
        internal void AddRow(PdfGridRow row)
        {
            mRows.Add(row);
        }
        #endregion

        //Implementation
        #region Implementations

        /// <summary>
        /// Returns the array of grid rows.
        /// </summary>
        /// <param name="count">Count of rows</param>
        /// <returns>Created row.</returns>
        public PdfGridRow[] Add(Int32 count)
        {
            for (Int32 i = 0; i < count; i++)
            {
                PdfGridRow row = new PdfGridRow(mGrid);
                for (Int32 j = 0; j < mGrid.Columns.Count; j++)
                    row.Cells.Add(new PdfGridCell());
                mRows.Add(row);
            }
            return mRows.ToArray();
        }
        #endregion

        public void Clear()
        {
            mRows.Clear();
        }
        /// <summary>
        /// Applies PdfGridRow style or cell style to PdfGridHeaders.
        /// </summary>
        ///<param name="style">style of the Header</param>
        public void ApplyStyle(PdfGridStyleBase style)
        {
            if (style is PdfGridCellStyle)
            {
                foreach (PdfGridRow row in mGrid.Headers)
                {
                    foreach (PdfGridCell cell in row.Cells)
                    {
                        cell.Style = style as PdfGridCellStyle;
                    }
                }
            }
            else if (style is PdfGridRowStyle)
            {
                foreach (PdfGridRow row in mGrid.Headers)
                {
                    row.Style = style as PdfGridRowStyle;
                }
            }
        }

        #region IEnumerable Members

        /// <summary>
        /// Gets the enumerator.
        /// </summary>
        /// <returns>Enumerator.</returns>
        public IEnumerator GetEnumerator()
        {
            return new HeaderEnumerator(this);
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets the <see cref="LanvoDex.Grid.PdfGridRow"/> at the specified index.
        /// </summary>
        public PdfGridRow this[int index]
        {
            get
            {
                if (index < 0)
                    throw new IndexOutOfRangeException();
                if (index >= Count)
                    throw new IndexOutOfRangeException();
                return mRows[index];
            }
        }
        /// <summary>
        /// Gets the row count.
        /// </summary>
        public int Count
        {
            get
            {
                return mRows.Count;
            }
        }
               
        #endregion
        
        /// <summary>
        /// PdfGridHeaderCollection enumerator.
        /// </summary>
        private struct HeaderEnumerator : IEnumerator
        {
            private PdfGridHeaderCollection collection;
            private int index;

            internal HeaderEnumerator(PdfGridHeaderCollection obj)
            {
                if (obj == null)
                    throw new ArgumentNullException();

                collection = obj;
                index = -1;
            }

            #region IEnumerator Members

            object IEnumerator.Current
            {
                get
                {
                    CheckIndex();
                    return collection[index];
                }
            }

            public bool MoveNext()
            {
                ++index;
                return index < collection.Count;
            }

            public void Reset()
            {
                index = -1;
            }
            #endregion

            private void CheckIndex()
            {
                if (index < 0 || index >= collection.Count)
                    throw new IndexOutOfRangeException();
            }
        }
    }
}
