/*
 * Holds the grouping settings of a pivot field: bounds, interval, automatic-bound flags and a
 * parent index. The bounds are kept twice, once as doubles and once as dates, and groupLevel
 * decides which pair Start and End return. GroupByTypes reaches through the parent record to its
 * owner's ajng list to find the group levels used by the field's siblings. The public getters only
 * read state, which internal code fills through the fields.
 */
using System;
using MellaRio.Core;
using MellaRio.Implementation.Spreadsheet.DataLists;
using MellaRio;


namespace MellaRio.Core.Converter.Spreadsheet.PivotTable 
{
    public class PivotRange               
    {
        /// <summary>
        /// Defaults: both indexes start at -1, the interval at 1, both bounds as automatic, and
        /// flagBytes as two zero bytes; the parent record is kept for GroupByTypes.
        /// </summary>
        internal PivotRange(SheetRecord parent)
        {
            this.flagBytes = new byte[2];
            this.parentIndex = -1;
            this.baseIndex = -1;
            this.groupInterval = 1;
            this.ownerField = parent;
            autoStart = true;
            autoEnd = true;
        }
        
        public object IsAutoStart
        {
            get
            {
                return this.autoStart;
            }
        }
        public object IsAutoEnd
        {
            get
            {
                return this.autoEnd;
            }
        }
        public object Start
        {
            get
            {
                // A groupLevel of Number returns the boxed double, and any other level returns the
                // boxed DateTime, so startNumber 10 with level Number gives 10.0.
                return this.groupLevel == DataValidationType.Number ? (object)this.startNumber : (object)this.startDate;
            }
        }
        public object End
        {
            get
            {
                return this.groupLevel == DataValidationType.Number ? (object)this.endNumber : (object)this.endDate;
            }
        }
        public object By
        {
            get
            {
                return this.groupInterval;
            }
        }
        public bool[] GroupByTypes
        {
            get
            {
                bool[] array = new bool[8];
                // The result stays all false when there is no parent or owner. Each collapsed
                // record whose antm.parentIndex equals this parentIndex marks the slot at its
                // groupLevel, and levels outside 0..7 are skipped, so a match at level 3 sets
                // array[3].
                if (this.ownerField != null && this.ownerField.GetOwner() != null)
                {
                    foreach (SheetRecord current in this.ownerField.GetOwner().ajng)
                    {
                        if (current.IsCollapsed() && current.antm.parentIndex == this.parentIndex)
                        {
                            int level = (int)current.antm.groupLevel;
                            if (level >= 0 && level < array.Length)
                            {
                                array[level] = true;
                            }
                        }
                    }
                }
                return array;
            }
        }
        internal bool autoStart;
        internal bool autoEnd;
        internal DataValidationType groupLevel;
        internal System.Collections.ArrayList groupItems;
        internal byte[] flagBytes;
        internal DateTime startDate;
        internal DateTime endDate;
        internal double startNumber;
        internal double endNumber;
        internal double groupInterval;
        internal int parentIndex;
        internal int baseIndex;
        internal SheetRecord ownerField;
        internal System.Collections.ArrayList groupTypeItems;
    }
}
