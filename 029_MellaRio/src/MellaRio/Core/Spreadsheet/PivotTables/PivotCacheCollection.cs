/*
 * Holds a workbook's pivot caches in a dictionary keyed by each cache's stream id, and reads and
 * writes them as streams inside an OLE sub-storage named by DEF_PIVOT_CACHE_STORAGE. Load and Add
 * both go through RegisterCache, which picks a free stream id and uses it as the cache's index.
 * Save writes one stream per cache, named after its stream id. Workbook must be set before any
 * registration, because choosing an id consults the workbook's data holder. ResolveCacheIndex
 * finds or creates a matching cache and returns its index.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using MellaRio.Core;
using MellaRio.Core.Interface;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Security;


namespace MellaRio.Core.Spreadsheet.PivotTables
{
	public class PivotCacheCollection : ICloneParent, IPivotCaches, IEnumerable<XlsPivotCache>
	{
        #region Methods

		public void Clear()
		{
			m_eximCache.Clear();
		}

		public object Clone(object parent)
		{
			PivotCacheCollection result = MemberwiseClone() as PivotCacheCollection;

			// The workbook is set before any clone is registered, since RegisterCache reads
			// Workbook.DataHolder when choosing ids.
			result.Workbook = FindParent( parent );
			// MemberwiseClone shares the source dictionary, so the copy gets its own before the
			// cloned caches are added.
			result.m_eximCache = new Dictionary<int, XlsPivotCache>();

			foreach (XlsPivotCache cache in m_eximCache.Values)
			{
				XlsPivotCache clone = cache.Clone(result) as XlsPivotCache;
				result.RegisterCache( clone );
			}

			return result;
		}

		public IEnumerator<XlsPivotCache> GetEnumerator()
		{
			// Yields caches in dictionary order, not in the sequence held by Order.
			foreach (XlsPivotCache cache in m_eximCache.Values)
				yield return cache;
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			foreach (XlsPivotCache cache in m_eximCache.Values)
				yield return cache;
		}

		private XlsWorkbook FindParent(object parent)
		{
			// Throws unless some ancestor of the given parent is an XlsWorkbook.
			XlsWorkbook result = XlsObject.FindParent(parent, typeof(XlsWorkbook)) as XlsWorkbook;

			if (result == null)
				throw new ArgumentOutOfRangeException("parent");

			return result;
		}

		internal void Load(OleStorage bStorage, IDecryptor decryptor)
		{
			if (bStorage == null)
				throw new ArgumentNullException("bStorage");

			// Clearing comes first, so a storage without the pivot cache sub-storage leaves the
			// collection empty.
			this.Clear();
			if (!bStorage.ContainsStorage(DEF_PIVOT_CACHE_STORAGE))
				return;

			using (OleStorage cacheStorage = bStorage.GetStorage(DEF_PIVOT_CACHE_STORAGE))
			{
				string[] names = cacheStorage.StreamNames();
				foreach (string name in names)
				{
					using (OleStream stream = cacheStorage.OpenStream(name))
					{
						using (PivotCacheReader reader = new PivotCacheReader(stream))
						{
							XlsPivotCache cache = new XlsPivotCache(this.Application, this, reader, decryptor, name);
							this.AddExImCache(name, cache);
						}
					}
				}
			}
		}

		internal void RegisterCache( XlsPivotCache cache )
		{
			// The chosen stream id also becomes the cache's index and its dictionary key.
			int index = cache.Index = GetValidStreamId( cache );
			m_eximCache.Add( index, cache );
		}

		private int GetValidStreamId(XlsPivotCache cache)
		{
			int id = cache.StreamId;

			PivotDataHolder dataHolder = Workbook.DataHolder;
			Dictionary<string, string> exCaches = null;
			if (dataHolder != null)
				exCaches = dataHolder.GetPivotCachesStorages();
			// Counts up from the cache's own stream id past ids already in use here, and past ids
			// whose successor (id + 1, as text) names a storage in the data holder. For example,
			// StreamId 3 with keys 3 and 4 taken and no data holder gives 5.
			while ((m_eximCache.ContainsKey(id))
				|| ((exCaches != null) && (exCaches.ContainsKey((id + 1).ToString()))))
				id++;
			// The chosen id is written back to the cache, so Save names its stream after the final
			// id.
			cache.StreamId = (ushort)id;

			return id;
		}

		public PivotCache Add( CellRange range )
		{
			if (range == null)
				throw new ArgumentNullException("range");

			PivotCache pivotCache = new PivotCache( (ExcelObjectFactory)(object)Application, this, range );
			RegisterCache( pivotCache );
			// Only caches created through Add are recorded in Order; loaded or cloned caches are
			// not.
			m_order.Add( pivotCache.Index );
			return pivotCache;
		}

		internal void Save(OleStorage bStorage, IEncryptor encryptor)
		{
			if (bStorage == null)
				throw new ArgumentNullException("bStorage");

			// With no caches, nothing is written and the sub-storage is not opened.
			int count = Count;
			if (count == 0)
				return;

			using (OleStorage cacheStorage = bStorage.OpenStorage(DEF_PIVOT_CACHE_STORAGE))
			{
				foreach (XlsPivotCache cache in m_eximCache.Values)
				{
					// The stream name is the decimal stream id, which is unique here because ids
					// double as dictionary keys.
					string name = cache.StreamId.ToString();
					using (OleStream stream = cacheStorage.CreateStream(name))
					{
						RecordArrayList arrList = new RecordArrayList();
						cache.SerializeDataToList(arrList);
						using (PivotCacheWriter writer = new PivotCacheWriter(stream))
						{
							writer.WriteRecordList( arrList, encryptor);
						}
					}
				}
			}
		}

        #endregion

        #region Properties

        public const string DEF_PIVOT_CACHE_STORAGE = "_SX_DB_CUR";
		internal XlsWorkbook Workbook;
		
		/// <summary>
        /// 透视表缓存的集合。
        /// </summary>
		IPivotCache IPivotCaches.this[int id]
		{
			get { return m_eximCache[id]; }
		}

		internal XlsPivotCache this[int index]
		{
			get { return m_eximCache[index]; }
		}

		/// <summary>
        /// 获取集合中透视表缓存的数量。
        /// </summary>
		public int Count
		{
			get { return m_eximCache.Count; }
		}

		internal IApplicationContext Application
		{
			get { return Workbook.AppImplementation; }
		}

		public object Parent
		{
			get { return Workbook; }
		}

        /// <summary>
        /// 透视表缓存中的顺序列表。
        /// </summary>
		public List<int> Order
		{
			get { return m_order; }
		}
		#endregion

		#region Fields
		private Dictionary<int, XlsPivotCache> m_eximCache = new Dictionary<int, XlsPivotCache>();
		private List<int> m_order = new List<int>();
		#endregion

		#region Constructors

		internal PivotCacheCollection(IApplicationContext application, object parent)
		{
			Workbook = FindParent(parent);
		}


		internal PivotCacheCollection(IApplicationContext application, object parent,
			 OleStorage bStorage, IDecryptor decryptor)
			: this(application, parent)
		{
			Load(bStorage, decryptor);
		}

		private void AddExImCache(string name, XlsPivotCache cache)
		{
			RegisterCache(cache);
		}

		internal int ResolveCacheIndex(XlsPivotCache pivotCache,
			Dictionary<string, string> oldSheetNames )
		{
			IXLSRange oldRange = pivotCache.SourceRange;
			XlsPivotCache result = null;

			// Without a source range, a cache is matched by comparing its preserved data.
			if (oldRange == null)
			{
				int count = Count;
				for (int i = 0; i < count; i++)
				{
					XlsPivotCache cache = this[i];
					if (cache.ComparePreservedData(pivotCache))
					{
						result = cache;
						break;
					}
				}
			}
			else
			{
				string sheetName = oldRange.Worksheet.Name;
				// oldSheetNames maps a sheet's old name to its current one, so the range is looked
				// up in the renamed sheet.
				if ((oldSheetNames != null) && (oldSheetNames.ContainsKey(sheetName)))
					sheetName = oldSheetNames[sheetName];

				// The same local address is looked up on the resolved sheet of this workbook.
				IXLSRange range = Workbook.Worksheets[sheetName][oldRange.RangeAddressLocal];
				int count = Count;
				for (int i = 0; i < count; i++)
				{
					XlsPivotCache oldCache = this[i];
					if (oldCache.SourceRange.RangeAddressLocal == range.RangeAddressLocal)
					{
						result = oldCache;
						break;
					}
				}

				// With no cache on that address, a new one is built for the range and registered.
				if (result == null)
					result = Add(range as CellRange);
			}

			// This is reached only when no cache matched the preserved data; a clone of the given
			// cache is registered here under a fresh id.
			if (result == null)
			{
				result = pivotCache.Clone(this) as XlsPivotCache;
				RegisterCache(result);
			}
			
			return result.Index;
		}
		#endregion
	}
}
