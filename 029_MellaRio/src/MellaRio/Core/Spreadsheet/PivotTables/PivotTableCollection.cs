using MellaRio.Collections;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.PivotTables;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Parser.Biff_Records;
using System.Collections;
using System;
using MellaRio.Core.Interface;
using System.Linq;
using MellaRio.Core.Spreadsheet;
using System.Collections.Generic;

namespace MellaRio.Core.Spreadsheet.PivotTables
{
	public class PivotTableCollection : CollectionExtended<object>, ICloneParent, IEnumerable<XlsPivotTable>, IPivotTables
	{
		public IPivotTable this[int index]
		{
			get
			{
				if (index < 0 || index >= Count)
				{
					throw new ArgumentOutOfRangeException($"Index {index} is out of range.");
				}
				return (IPivotTable)InnerList[index];
			}
		}

		public IPivotTable this[string name]
		{
			get
			{
				IPivotTable match = null;
				foreach (IPivotTable pivotTable in InnerList)
				{
					if (pivotTable.Name == name)
					{
						match = pivotTable;
						break;
					}
				}
				return match;
			}
		}

		public XlsWorksheet ParentWorksheet
		{
			get { return base.FindParent(typeof(XlsWorksheet)) as XlsWorksheet; }
		}

		internal PivotTableCollection(IApplicationContext application, object parent) : base(application, parent)
		{
		}

		// called by nothing built; XlsPivotTable.Parse (the BIFF pivot view records) is held nowhere
#if MELLARIO_PIVOTTABLES_PARSE_UNUSED
		public int Parse(IList data, int iPos)
		{
			BiffRecordRaw record = null;

			if (data == null)
			{
				throw new ArgumentNullException("data");
			}
			if (iPos < 0 || iPos > data.Count - 1)
			{
				throw new ArgumentOutOfRangeException("iPos", "iPos");
			}
			record = (BiffRecordRaw)data[iPos];
			while (record.TypeCode == TBIFFRecord.PivotViewDefinition)
			{
				XlsPivotTable pivotTable = new XlsPivotTable((IApplicationContext)this.AppImplementation, this);

				iPos = pivotTable.Parse(data, iPos);
				record = (BiffRecordRaw)data[iPos];
				base.Add(pivotTable);
			}

			return iPos;
		}
#endif

        // called by nothing built; XlsPivotTable.Serialize (the BIFF pivot view records) is held nowhere
#if MELLARIO_PIVOTTABLES_SERIALIZE_UNUSED
        [CLSCompliant(false)]
		internal void Serialize(RecordArrayList records)
		{
			if (records == null)
			{
				throw new ArgumentNullException("records");
			}

			int i = 0, count = Count;
			while (i < count)
			{
				XlsPivotTable table = (XlsPivotTable)InnerList[i];
				table.Serialize(records);
				i++;
			}
		}
#endif

        internal void AddTable(XlsPivotTable pivot)
        {
            base.Add(pivot);
        }

        public PivotTable Add(string name, CellRange location, PivotCache cache)
        {
            PivotTable pivot = new PivotTable((ExcelObjectFactory)(object)this.AppImplementation, this, cache.Index, location) { Name = name };
            pivot.Cache.IsRefreshOnLoad = true;
            AddTable(pivot);
            return pivot;
        }

        // called by nothing built; XlsPivotTable.Clone is held nowhere
#if MELLARIO_PIVOTTABLES_CLONE_UNUSED
        public PivotTablesCollection Clone(XlsWorksheet worksheet, Dictionary<string, string> hashWorksheetNames)
        {
            PivotTablesCollection pivots = new PivotTablesCollection((ExcelObjectFactory)(object)worksheet.AppImplementation, worksheet);
            XlsWorkbook workbook = worksheet.ParentWorkbook;

            int i = 0, count = Count;
            while (i < count)
            {
                XlsPivotTable item = (XlsPivotTable)this[i];
                item = item.Clone(pivots, hashWorksheetNames);
                pivots.AddTable(item);
                i++;
            }

            return pivots;
        }
#endif

        // called by nothing built (Remove, RemoveByIndex and RemovePivotCache only call each other); XlsPivotTable.SubstitudeCache is held nowhere
#if MELLARIO_PIVOTTABLES_REMOVE_UNUSED
        public void Remove(string name)
        {
            int num = 0;
            XlsPivotTable match = null;
            foreach (XlsPivotTable pivot in InnerList)
            {
                if (pivot.Name.Equals(name))
                {
                    match = pivot;
                    break;
                }
                else
                {
                    num++;
                }
            }
            if (match == null)
            {
                return;
            }
            InnerList.RemoveAt(num);
            RemovePivotCache(match);
        }

        internal void RemoveByIndex(int iIndex)
        {
            string name = ((XlsPivotTable)this[iIndex]).Name;
            Remove(name);
        }

        private void RemovePivotCache(XlsPivotTable pivot)
        {
            XlsWorkbook book = pivot.Workbook;
            XlsPivotCachesCollection caches = book.PivotCaches;
            book.RemovePivotCache(pivot.CacheIndex);
            pivot.SubstitudeCache();
        }
#endif

        internal void ClearTables()
        {
            Clear();
        }

        internal bool RangeOverlapsTable(int iIndex, int iNumber, bool isRow, bool isDelete)
        {
            int lastIndex = Count - 1;

            while (lastIndex >= 0)
            {
                XlsPivotTable pvtTable = (XlsPivotTable)this.InnerList[lastIndex];
                CellRange location = pvtTable.Location;

                if (location != null)
                {
                    if (isRow)
                    {
                        if ((location.Row < iIndex) && (location.LastRow >= iIndex))
                            return false;
                        if (isDelete
                            && (location.Row < iIndex + iNumber)
                            && (location.LastRow >= iIndex + iNumber))
                            return false;
                    }
                    else
                    {
                        if ((location.Column < iIndex) && (location.LastColumn >= iIndex))
                            return false;
                        if (isDelete
                            && (location.Column < iIndex + iNumber)
                            && (location.LastColumn + iNumber >= iIndex + iNumber))
                            return false;
                    }
                }

                lastIndex--;
            }

            return true;
        }

        internal bool CellInTable(int iRow, int iNumber, int iColumn, int iCount)
        {
            int lastIndex = Count - 1;

            while (lastIndex >= 0)
            {
                XlsPivotTable pvtTable = (XlsPivotTable)this.InnerList[lastIndex];
                CellRange location = pvtTable.Location;

                if (location != null)
                {
                    if ((iColumn > location.Column) && (iColumn < location.LastColumn))
                        return false;
                    if ((iColumn + iCount - 1 <= location.Column)
                        || (iColumn + iCount - 1 >= location.LastColumn))
                        return true;
                    if ((iRow - iNumber >= location.Row) && (iRow - iNumber <= location.LastRow))
                        return false;
                    return (iRow - 1 < location.Row) || (iRow - 1 > location.LastRow);
                }

                lastIndex--;
            }

            return true;
        }

        internal void ShiftTables(int iIndex, int iNumber, bool isRow, bool isDelete)
        {
            if (isDelete)
            {
                iNumber = -iNumber;
            }
            if (this.InnerList == null) return;
            if (this.InnerList.Count > 0)
            {
                foreach (XlsPivotTable item in InnerList)
                {
                    CellRange range = item.Location;

                    if (isRow)
                    {
                        if (range != null && range.Row >= iIndex)
                        {
                            item.MoveLocation(iNumber, 0);
                        }
                    }
                    else
                    {
                        if (range != null && range.Column >= iIndex)
                        {
                            item.MoveLocation(0, iNumber);
                        }
                    }
                }

            }
        }

        public IEnumerator<XlsPivotTable> GetEnumerator()
        {
            XlsPivotTable item;
            foreach (var item_loopVariable in InnerList)
            {
                item = (XlsPivotTable)item_loopVariable;
                yield return item;
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            XlsPivotTable item;
            foreach (var item_loopVariable in InnerList)
            {
                item = (XlsPivotTable)item_loopVariable;
                yield return item;
            }
        }
	}
}
