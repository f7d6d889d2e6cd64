/*
 * Keeps named cell ranges in a list and finds them by case-insensitive name. SetBounds creates a
 * range the first time it sees a name and then widens that range's stored bounds on each call,
 * with -1 marking a bound not yet set. GetBounds copies a named range into a DataRange as bytes,
 * each one more than the stored value. An unknown name leaves the DataRange untouched.
 */
using System;
using System.Collections;
using Spire.DataExport.XLS;

namespace Spire.DataExport.Common.Serialization
{
    internal class DataRangeCollection : IEnumerable
    {
        private ArrayList ranges = new ArrayList();

        public CellRangeInfo this[int index]
        {
            get
            {
                return this.ranges[index] as CellRangeInfo;
            }
            set
            {
                this.ranges[index] = value;
            }
        }

        public int Count
        {
            get
            {
                return this.ranges.Count;
            }
        }

        public IEnumerator GetEnumerator()
        {
            return this.ranges.GetEnumerator();
        }

        public int Add(CellRangeInfo range)
        {
            return this.ranges.Add(range);
        }

        public void RemoveAt(int index)
        {
            this.ranges.RemoveAt(index);
        }

        public void Clear()
        {
            this.ranges.Clear();
        }

        /// <summary>
        /// The first call for a name fills every bound still at -1. Later calls move a bound only
        /// outward, so repeated calls keep the smallest and largest values seen.
        /// </summary>
        public void SetBounds(string name, int row, int column)
        {
            int num = this.IndexOf(name);
            if (num == -1)
            {
                num = this.Add(new CellRangeInfo(name));
            }
            if (row < this[num].LastRow || this[num].LastRow == -1)
            {
                this[num].LastRow = row;
            }
            if (row > this[num].LastColumn || this[num].LastColumn == -1)
            {
                this[num].LastColumn = row;
            }
            if (column < this[num].FirstRow || this[num].FirstRow == -1)
            {
                this[num].FirstRow = column;
            }
            if (column > this[num].FirstColumn || this[num].FirstColumn == -1)
            {
                this[num].FirstColumn = column;
            }
        }

        /// <summary>
        /// A linear scan with string.Compare and ignoreCase true, so "Sheet" and "SHEET" match.
        /// Returns the first match, or -1 if none matches.
        /// </summary>
        public int IndexOf(string name)
        {
            for (int num = 0; num < this.Count; num++)
            {
                if (string.Compare(this[num].Text, name, true) == 0)
                {
                    return num;
                }
            }
            return -1;
        }

        /// <summary>
        /// A null range or an unknown name does nothing. Each value gets one added before the byte
        /// cast, so a stored 0 is written as 1 and a bound still at -1 becomes 0. The cast keeps
        /// only the low eight bits.
        /// </summary>
        public void GetBounds(string name, DataRange range)
        {
            if (range != null)
            {
                int num = this.IndexOf(name);
                if (num != -1)
                {
                    range.ColX = (byte)(this[num].FirstRow + 1);
                    range.RowX = (byte)(this[num].LastRow + 1);
                    range.ColY = (byte)(this[num].FirstColumn + 1);
                    range.RowY = (byte)(this[num].LastColumn + 1);
                }
            }
        }
    }
}
