/*
 * Holds lookup data in four constructor-set, getter-only classes, each with a List subclass whose
 * Get method returns a new array of its items. RowPatternList and CellList search by comparing an
 * int array element by element and return a field of the first exact match, or -1. Region turns
 * its stored bounds into inclusive index runs that wrap past 52 back to 1.
 */
using System.Collections.Generic;

internal partial class LookupTables
{
    /// <summary>
    /// Pairs an int array with an orientation and a length; FindSegmentIndex matches on the first
    /// two and returns the length.
    /// </summary>
    internal class RowPattern
    {
        private int length;
        private Orientation orientation;
        private int[] values;

        public int Length
        {
            get { return length; }
        }

        public Orientation Orientation
        {
            get { return orientation; }
        }

        public int[] Values
        {
            get { return values; }
        }

        /// <summary>
        /// The values array is stored as passed, not copied, so later changes by the caller show
        /// through Values.
        /// </summary>
        public RowPattern(int length, Orientation orientation, int[] values)
        {
            this.length = length;
            this.orientation = orientation;
            this.values = values;
        }
    }

    internal class RowPatternList : List<RowPattern>
    {
        internal RowPatternList()
        {
        }

        internal RowPatternList(int capacity)
            : base(capacity)
        {
        }

        internal RowPattern[] GetSegments()
        {
            return ToArray();
        }

        /// <summary>
        /// Scans in list order and returns Length of the first pattern whose orientation matches
        /// and whose values equal the given array element by element, so duplicates after the first
        /// are never reached; -1 means no match. An empty array matches a same-orientation pattern
        /// with empty values.
        /// </summary>
        public int FindSegmentIndex(int[] values, Orientation orientation)
        {
            foreach (RowPattern pattern in this)
            {
                // The length check up front keeps the element loop from reading past either array.
                if (pattern.Orientation != orientation || pattern.Values.Length != values.Length)
                {
                    continue;
                }

                bool match = true;
                for (int i = 0; i < values.Length; i++)
                {
                    if (values[i] != pattern.Values[i])
                    {
                        match = false;
                        break;
                    }
                }

                if (match)
                {
                    return pattern.Length;
                }
            }
            return -1;
        }
    }

    /// <summary>
    /// Holds an id and two arrays as passed, with no check that their lengths agree.
    /// </summary>
    internal class Bucket
    {
        private int id;
        private int[] keys;
        private int[] values;

        public int Id
        {
            get { return id; }
        }

        public int[] Keys
        {
            get { return keys; }
        }

        public int[] Values
        {
            get { return values; }
        }

        public Bucket(int id, int[] keys, int[] values)
        {
            this.id = id;
            this.keys = keys;
            this.values = values;
        }
    }

    internal class BucketList : List<Bucket>
    {
        internal BucketList()
        {
        }

        internal BucketList(int capacity)
            : base(capacity)
        {
        }

        /// <summary>
        /// ToArray gives a new array on each call, though the Bucket objects in it are shared with
        /// the list.
        /// </summary>
        internal Bucket[] GetBuckets()
        {
            return ToArray();
        }
    }

    /// <summary>
    /// Keeps a start point plus three bound pairs, endX/endY, offsetX/offsetY and limitX/limitY,
    /// each turned by BuildIndices into an inclusive index run that wraps after MaxCount.
    /// </summary>
    private class Region
    {
        private const int MaxCount = 52;
        private int startX;
        private int startY;
        private int endX;
        private int endY;
        private int offsetX;
        private int offsetY;
        private int limitX;
        private int limitY;

        public int StartX
        {
            get { return startX; }
        }

        public int StartY
        {
            get { return startY; }
        }

        /// <summary>
        /// Leaves both limits at -1, which makes GetSplitIndices return an empty array.
        /// </summary>
        public Region(int startX, int startY, int endX, int endY, int offsetX, int offsetY)
            : this(startX, startY, endX, endY, offsetX, offsetY, -1, -1)
        {
        }

        public Region(int startX, int startY, int endX, int endY, int offsetX, int offsetY, int limitX, int limitY)
        {
            this.startX = startX;
            this.startY = startY;
            this.endX = endX;
            this.endY = endY;
            this.offsetX = offsetX;
            this.offsetY = offsetY;
            this.limitX = limitX;
            this.limitY = limitY;
        }

        /// <summary>
        /// Mode 0, 1 or 2 picks the bound pair. When to exceeds from, the run is from..to;
        /// otherwise it goes from..52 and restarts at 1 up to to. E.g. from 50, to 2 gives 50, 51,
        /// 52, 1, 2, and equal bounds 5 and 5 give 5..52 then 1..5. Any other mode leaves both
        /// bounds at 0 and yields 0..52.
        /// </summary>
        private int[] BuildIndices(int mode)
        {
            int from = 0;
            int to = 0;
            if (mode == 0)
            {
                from = endX;
                to = endY;
            }
            if (mode == 1)
            {
                from = offsetX;
                to = offsetY;
            }
            if (mode == 2)
            {
                from = limitX;
                to = limitY;
            }

            // The numbers are collected in an sprᤸ and handed back through its ᜂ call.
            sprᤸ indices = new sprᤸ();
            if (to > from)
            {
                for (int i = from; i <= to; i++)
                {
                    indices.Add(i);
                }
            }
            else
            {
                for (int i = from; i <= MaxCount; i++)
                {
                    indices.Add(i);
                }
                for (int i = 1; i <= to; i++)
                {
                    indices.Add(i);
                }
            }
            return indices.ᜂ();
        }

        public int[] GetFirstIndices()
        {
            return BuildIndices(0);
        }

        public int[] GetSecondIndices()
        {
            return BuildIndices(1);
        }

        /// <summary>
        /// Builds the limit run only when startX is at least 3 and both limits are at least 1, so
        /// the -1 defaults never reach BuildIndices.
        /// </summary>
        public int[] GetSplitIndices()
        {
            if (startX >= 3 && limitX >= 1 && limitY >= 1)
            {
                return BuildIndices(2);
            }
            return new int[0];
        }
    }

    private class RegionList : List<Region>
    {
        internal RegionList()
        {
        }

        internal RegionList(int capacity)
            : base(capacity)
        {
        }

        internal Region[] GetRegions()
        {
            return ToArray();
        }
    }

    internal class Cell
    {
        private int row;
        private int column;
        private int[] values;

        public int Row
        {
            get { return row; }
        }

        public int Column
        {
            get { return column; }
        }

        public int[] Values
        {
            get { return values; }
        }

        public Cell(int row, int column, int[] values)
        {
            this.row = row;
            this.column = column;
            this.values = values;
        }
    }

    internal class CellList : List<Cell>
    {
        internal CellList()
        {
        }

        internal CellList(int capacity)
            : base(capacity)
        {
        }

        internal Cell[] GetCells()
        {
            return ToArray();
        }

        /// <summary>
        /// Works like FindSegmentIndex but ignores orientation: returns Row of the first cell whose
        /// values equal the given array element by element, or -1 when none does.
        /// </summary>
        public int FindCellIndex(int[] values)
        {
            foreach (Cell cell in this)
            {
                if (cell.Values.Length != values.Length)
                {
                    continue;
                }

                bool match = true;
                for (int i = 0; i < values.Length; i++)
                {
                    if (values[i] != cell.Values[i])
                    {
                        match = false;
                        break;
                    }
                }

                if (match)
                {
                    return cell.Row;
                }
            }
            return -1;
        }
    }

    internal enum Orientation
    {
        Horizontal = 0,
        Vertical = 1
    }
}
