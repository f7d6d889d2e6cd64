using System;
using System.Collections.Generic;
using System.Drawing;

using MellaRio.Core.Parser.Biff_Records;

namespace MellaRio.Core.Spreadsheet.Collections
{
    /// <summary>
    /// Represents a collection of <see cref="ConditionalFormatWrapper">ConditionalFormatWrapper</see> objects.
    /// </summary>
    public class XlsWorksheetConditionalFormats : CollectionExtended<XlsConditionalFormats>, ICloneParent
    {
        private Dictionary<XlsConditionalFormats, XlsConditionalFormats> m_dicIndex =
            new Dictionary<XlsConditionalFormats, XlsConditionalFormats>();

        #region Constructors

        internal XlsWorksheetConditionalFormats(IApplicationContext parent, object owner)
            : base(parent, owner)
        { }

        #endregion

        #region Find

        /// <summary>
        /// Finds the conditional formats that contain any of the specified ranges.
        /// </summary>
        public XlsConditionalFormats Find(Rectangle[] arrRanges)
        {
            if (arrRanges != null)
            {
                int nLength = arrRanges.Length;

                if (nLength == 0)
                    return null;

                for (int i = 0, nCount = Count; i < nCount; i++)
                {
                    XlsConditionalFormats cfs = this[i];

                    for (int j = 0, nRangesCount = cfs.CellRectangles.Count; j < nRangesCount; j++)
                    {
                        for (int k = 0; k < nLength; k++)
                        {
                            if (cfs.CellRectangles[j] == arrRanges[k])
                                return cfs;
                        }
                    }
                }
            }

            return null;
        }
        #endregion

        #region Overrides

        /// <summary>
        /// Returns the stored conditional format equal to the specified one.
        /// </summary>
        /// <param name="formats">Conditional format to look for.</param>
        /// <returns>Stored conditional format, or null if there is none.</returns>
        public XlsConditionalFormats Contains(XlsConditionalFormats formats)
        {
            XlsConditionalFormats result;
            if (formats == null)
            {
                throw new ArgumentNullException("formats");
            }
            m_dicIndex.TryGetValue(formats, out result);

            return result;
        }

        /// <summary>
        /// Adds formatting conditons to sheet.
        /// </summary>
        /// <param name="formats">Conditional format to add.</param>
        /// <returns>Added conditional format.</returns>
        public XlsConditionalFormats Add(XlsConditionalFormats formats)
        {


            if (formats == null)
                throw new ArgumentNullException("formats");

            XlsConditionalFormats conditional = null;

            if (m_dicIndex.TryGetValue(formats, out conditional))
            {
                conditional.AddCells(formats);
                return conditional; // is not a new Conditional
            }


            base.Add(formats);
            m_dicIndex.Add(formats, formats);
            return formats;
        }

        /// <summary>
        /// Removes conditional format objects by delete ranges.
        /// </summary>
        /// <param name="arrRanges">Ranges to remove.</param>
        public void Remove(Rectangle[] arrRanges)
        {
            if (arrRanges != null)
            {
                if (arrRanges.Length > 0)
                {
                    int nRemoved = 0;
                    List<XlsConditionalFormats> list = InnerList;

                    int nIndex = 0;
                    int nCount = Count;

                    for (int endIndex = nCount; nIndex < endIndex; nIndex++)
                    {
                        XlsConditionalFormats cfs = this[nIndex];
                        cfs.Remove(arrRanges);

                        if (cfs.IsEmpty)
                        {
                            int nLast = endIndex - 1;

                            if (nLast != nIndex)
                            {
                                XlsConditionalFormats forSwap = list[nLast];
                                list[nLast] = cfs;
                                list[nIndex] = forSwap;
                            }

                            nRemoved++;
                            endIndex--;
                            nIndex--;
                            m_dicIndex.Remove(cfs);
                        }
                    }

                    if (nRemoved > 0)
                        list.RemoveRange(Count - nRemoved, nRemoved);
                }
            }

        }

        #endregion

        #region CopyFrom
        public void CopyFrom(XlsWorksheetConditionalFormats srcFormats)
        {
            if (srcFormats == null)
                throw new ArgumentNullException("srcFormats");

            for (int iGroup = 0, nCount = srcFormats.Count; iGroup < nCount; iGroup++)
            {
                XlsConditionalFormats xlsCFsOriginal = srcFormats[iGroup] as XlsConditionalFormats;
                XlsConditionalFormats xlsCFsNew = new XlsConditionalFormats(ReservedHandle, this, xlsCFsOriginal);
                Add(xlsCFsNew);
            }
        }
        #endregion

        #region Clone
        public override object Clone(object parent)
        {
            XlsWorksheetConditionalFormats retValue = (XlsWorksheetConditionalFormats)base.Clone(parent);
            retValue.m_dicIndex = ArrayCloner.CloneDictionaryWithContext(m_dicIndex, retValue);

            return retValue;
        }
        #endregion

        #region Internal: Remove

        internal void RemoveEntry(XlsConditionalFormats formats)
        {
            base.Remove(formats);
            m_dicIndex.Remove(formats);
        }

        #endregion

#if MELLARIO_XLSWORKSHEETCONDITIONALFORMATS_UNUSED // called by nothing built; XlsConditionalFormats (among the written files) has no RemoveByColumn, RemoveRow, SerializeDataToList or update_range
        internal void ApplyFlags(bool[] hiddenColumns)
        {
            List<XlsConditionalFormats> items = InnerList;
            int i = 0, count = items.Count;
            for (; i < count; i++)
            {
                XlsConditionalFormats conditionFormat = items[i];
                conditionFormat.RemoveByColumn(hiddenColumns);
            }
        }

        internal void ApplyIndices(int[] hiddenRows)
        {
            List<XlsConditionalFormats> items = InnerList;
            int i = 0, count = items.Count;
            for (; i < count; i++)
            {
                XlsConditionalFormats conditionFormat = items[i];
                conditionFormat.RemoveRow(hiddenRows);
            }
        }

        /// <summary>
        /// Serializes records.
        /// </summary>
        /// <param name="records">List of records to serialize.</param>
        public void SerializeDataToList(RecordArrayList records)
        {
            if (records == null)
                throw new ArgumentNullException("records");

            for (int i = 0, nCount = Count; i < nCount; i++)
            {
                this[i].SerializeDataToList(records);
            }
        }

        /// <summary>
        /// Updates referenced ranges
        /// </summary>
        /// <param name="firstRow">first row of source range</param>
        /// <param name="firstColumn">first column of source range</param>
        /// <param name="source">source range</param>
        /// <param name="row">first row of destination range</param>
        /// <param name="dest">destination range</param>
        internal void ApplyRanges(int firstRow, int firstColumn, Rectangle source, int row, Rectangle dest)
        {
            for (int i = 0, nCount = Count; i < nCount; i++)
            {
                this[i].update_range(firstRow, firstColumn, source, row, dest);
            }
        }
#endif
    }
}
