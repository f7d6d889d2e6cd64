/*
 * Models one chart legend entry as a legend-entry BIFF record plus an optional text area. An entry
 * is built fresh or read from a record list. Either way it must sit under a
 * ChartLegendEntriesColl, which later decides whether the entry may be deleted. IsDeleted and
 * IsFormatted write their flags through to the record. WriteRecords emits the entry only when one
 * of those flags is set. Clone re-binds the copy to a new parent and deep-copies the record and
 * text area.
 */
using System;
using System.Collections.Generic;
using MellaRio.Charts;
using MellaRio.Core.Parser.Biff_Records;

namespace MellaRio.Core.Spreadsheet.Charts
{
    public class XlsChartLegendEntry : XlsObject, IChartLegendEntry
    {
        #region Fields
        private BiffLegendEntryRecord m_legendxn;


        private bool[] m_flags;

        private XlsChartTextArea m_textArea;
        private bool[] m_arrShowDefaults;
        private bool[] m_arrLeaders;

        private ChartLegendEntriesColl m_legendEntries;

        private bool[] m_arrSizeFlags;

        private int m_index;
        #endregion

        #region Constructors Internal
        internal XlsChartLegendEntry(IApplicationContext e, Object parent, int iIndex) : base(e,parent)
        {
            this.m_legendxn = (BiffLegendEntryRecord)RecordFactory.CreateRecord(TBIFFRecord.ChartLegendxn);
            // A fresh entry always starts with its own empty text area.
            m_textArea = new ChartTextArea((ExcelObjectFactory)e, this);

            m_index = iIndex;

            // Throws if no ChartLegendEntriesColl is found among the parents, so entries can only
            // be created inside a legend entries collection.
            this.SetParents();
        }
        /// <summary>
        /// Unlike the other constructor, this leaves m_textArea null unless a ChartText record
        /// appears inside the entry's Begin/End block.
        /// </summary>
        internal XlsChartLegendEntry(IApplicationContext e, Object parent, int iIndex, IList<BiffRecordRaw> arrRecords, ref int iCurrent)
            : base(e, parent)
        {
            int ex = 0;
            if (arrRecords == null)
                throw new ArgumentNullException(ex.ToString());

            m_index = iIndex;
            SetParents();

            // SetParents runs before ReadRecords so the owning collection is known even if reading
            // throws part way.
            ReadRecords(arrRecords, ref iCurrent);
        }

        #endregion

        #region Methods Internal

        /// <summary>
        /// Expects arrRecords[iCurrent] to be the legend-entry record and consumes it. If a Begin
        /// follows, it walks to the matching End. Example: for [Legendxn, Begin, ChartText…, End,
        /// X] starting at 0, iCurrent ends on X. With no Begin, it ends on the record right after
        /// Legendxn, which is left unread.
        /// </summary>
        internal void ReadRecords(IList<BiffRecordRaw> arrRecords, ref int iCurrent)
        {
            int ex = 3;
            if (arrRecords == null)
                throw new ArgumentNullException(ex.ToString());

            BiffRecordRaw record = arrRecords[iCurrent];

            // Throws if the current record is not a legend-entry record.
            record.CheckTypeCode(TBIFFRecord.ChartLegendxn);

            m_legendxn = (BiffLegendEntryRecord)arrRecords[iCurrent];

            iCurrent++;

            record = arrRecords[iCurrent];

            if (record.TypeCode != TBIFFRecord.Begin)
                return;

            iCurrent++;
            int iBeginBlockCount = 1;

            while (iBeginBlockCount != 0)
            {
                record = arrRecords[iCurrent];
                TBIFFRecord type = record.TypeCode;

                if (type == TBIFFRecord.ChartText)
                {
                    m_textArea = new ChartTextArea((ExcelObjectFactory)this.ReservedHandle, this);

                    // ParseRecords returns the index after the text area's records; the -1 offsets
                    // the iCurrent++ at the end of the loop so that record is not skipped.
                    iCurrent = m_textArea.ParseRecords(arrRecords, iCurrent) - 1;
                }
                else
                {
                    switch (type)
                    {
                        case TBIFFRecord.Begin:
                            // Nested blocks are passed over whole, not counted, so only the outer
                            // End brings iBeginBlockCount to zero; all other record types are
                            // ignored.
                            iCurrent = BiffRecordRaw.SkipBeginEndBlock(arrRecords, iCurrent);
                            break;
                        case TBIFFRecord.End:
                            iBeginBlockCount--;
                            break;
                    }
                }

                iCurrent++;
            }
        }
        
        protected internal void SetParents()
        {
            int Exception_Message = 8;
            this.m_legendEntries = (ChartLegendEntriesColl)this.FindParent(typeof(ChartLegendEntriesColl));
            if (this.m_legendEntries == null)
                throw new ArgumentNullException(Exception_Message.ToString());
        }

        internal void WriteRecords(IList<IRecordStorage> list)
        {
            int ex = 3;
            if (list == null)
                throw new ArgumentException(ex.ToString());

            // An entry that is neither formatted nor deleted writes nothing.
            if (!IsFormatted && !IsDeleted)
                return;

            // A clone is added, so the output list does not share the live record.
            list.Add((IRecordStorage)m_legendxn.Clone());

            if (m_textArea != null)
            {
                // The text area is wrapped in Begin/End, the same layout ReadRecords expects.
                list.Add(RecordFactory.CreateRecord(TBIFFRecord.Begin));
                m_textArea.SerializeDataToList(list);
                list.Add(RecordFactory.CreateRecord(TBIFFRecord.End));
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets whether current item of legend is deleted.
        /// </summary>
        public bool IsDeleted
        {
            get 
            {
                return m_legendxn.IsDeleted; 
            }
            // Deleting checks CanDelete for this entry's index, a check skipped while the workbook
            // is loading, and clears the formatted flag first. Undeleting only clears the record
            // flag.
            set
            {
                int Exception_Message = 4;
                if (IsDeleted != value)
                {
                    if (value)
                    {
                        if (!m_legendEntries.CanDelete(m_index) && !m_textArea.ParentWorkbook.Loading)
                            throw new ApplicationException(Exception_Message.ToString());

                        IsFormatted = !value;
                    }

                    m_legendxn.IsDeleted = value;

                }
            }
        }

        /// <summary>
        /// Gets or sets whether current legend item should be formatted.
        /// </summary>
        public bool IsFormatted
        {
            get
            {
                return m_legendxn.IsFormatted;
            }
            set
            {
                // Turning formatting on replaces the text area with a new one, which drops any
                // earlier text settings, and clears the deleted flag. Turning it off leaves the
                // text area in place.
                if (value != IsFormatted)
                {
                    m_legendxn.IsFormatted = value;
                    if (value)
                    {
                        m_textArea = new ChartTextArea((ExcelObjectFactory)ReservedHandle, this);
                        m_legendxn.IsDeleted = false;
                    }
                }
            }
        }

        /// <summary>
        /// Gets text area of current entry of legend.
        /// </summary>
        public IChartTextArea TextArea
        {
            // Sets the record flags directly rather than through IsFormatted, so no new text area
            // is made; for an entry read without a ChartText block this returns null.
            get 
            {
                m_legendxn.IsDeleted = false;
                m_legendxn.IsFormatted = true;
                return this.m_textArea; 
            }
        }

        /// <summary>
        /// Gets or sets index of legend entity.
        /// </summary>
        public int LegendEntityIndex
        {
            get { return m_legendxn.EntityIndex; }
            // Stored in the record as a 16-bit unsigned value.
            set { this.m_legendxn.EntityIndex = (UInt16)value; }
        }

        /// <summary>
        /// Gets index of current entry of legend.
        /// </summary>
        public int Index
        {
            // This index is what IsDeleted passes to CanDelete; it is not written to the record.
            get { return this.m_index; }
            set { this.m_index = value; }
        }
        #endregion
        #region Methods
        /// <summary>
        /// Clears current legend item.
        /// </summary>
        public void Clear()
        {
            // Clears only the formatted flag; a deleted entry stays deleted.
            this.IsFormatted = false;
        }
        /// <summary>
        /// Deletes current legend item.
        /// </summary>
        public void Delete()
        {
            // Goes through IsDeleted, so the CanDelete check applies.
            this.IsDeleted = true;
        }

        public XlsChartLegendEntry Clone(object parent, Dictionary<int, int> dicIndexes, Dictionary<string, string> dicNewSheetNames)
        {
            // MemberwiseClone copies fields shallowly; the record and text area are replaced below
            // so the copy does not share them with this entry.
            XlsChartLegendEntry entry = (XlsChartLegendEntry)this.MemberwiseClone();

            entry.SetParent(parent);
            // Looks up the legend entries collection again under the new parent and throws if
            // there is none.
            entry.SetParents();

            if (this.m_textArea != null)
                entry.m_textArea = (XlsChartTextArea)this.m_textArea.Clone(entry, dicIndexes, dicNewSheetNames);

            entry.m_legendxn = (BiffLegendEntryRecord)ArrayCloner.CloneObject(this.m_legendxn);


            return entry;

        }
        #endregion
    }
}
