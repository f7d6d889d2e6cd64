/*
 * Keeps a workbook's pivot caches in a dictionary keyed by an integer id that also serves as each
 * cache's stream id. LoadFromStorage reads every non-empty stream of the "_SX_DB_CUR2" sub-storage
 * into a cache and adds it. SaveToStorage writes each cache back into that sub-storage, in a
 * stream named after its StreamId. Add settles id clashes by moving the StreamId upward, so keys
 * stay unique. The owning workbook is found at construction and again on Clone, and it supplies
 * the application context that caches are built with.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using MellaRio.Core.Spreadsheet.PivotTables;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Security;

namespace MellaRio.Core.Spreadsheet.Collections
{
	///<summary>
	/// Represents collection of pivot caches
	///</summary>
	public class XlsPivotCachesCollection : ICloneParent
		,IPivotCaches, IEnumerable<XlsPivotCache>
	{
		internal const string CurrentCacheStreamName = "_SX_DB_CUR";
		private XlsWorkbook m_book;

		private Dictionary<int, XlsPivotCache> m_caches = new Dictionary<int, XlsPivotCache>();
		private List<int> m_order = new List<int>();

		#region Constructors
		internal XlsPivotCachesCollection( IApplicationContext application, object parent ):
			base()
		{
			this.m_book = FindParentWorkbook( parent );
		}

		//parsing
		internal XlsPivotCachesCollection( IApplicationContext application, object parent, IStringList fileWorkbook, IDecryptor decryptor ):
			this( application, parent )
		{
			LoadFromStorage( fileWorkbook, decryptor );
		}

		#endregion

		#region Private Methods
		
		internal void LoadFromStorage( IStringList fileWorkbook, IDecryptor decryptor )
		{
			if ( fileWorkbook == null )
				throw new ArgumentNullException("fileWorkbook");

			// Caches from an earlier load are dropped before reading.
			Clear();

			// Without the sub-storage the collection stays empty and no error is raised.
			if ( fileWorkbook.Contains( CurrentCacheStreamName + "2") == false ) return;

			IStringList fileRoot = null;
			
			try
			{
				fileRoot = fileWorkbook.OpenStorage( CurrentCacheStreamName + "2" );
				string[] streamNames = fileRoot.StreamNames;
				for ( int i = 0, len = streamNames.Length; i < len; i++ )
				{
					string strName = streamNames[i];
					StorageStream streamCache = fileRoot.OpenStream( strName );

					try
					{
						// A zero-length stream creates no cache.
						if ( streamCache.Length <= 0 )
							continue;

						var storCache = new BiffRecordReader2( streamCache );
						
						try
						{
							// The cache reads its records from the reader while it is being built,
							// so the reader and stream can be disposed right after, inner one
							// first.
							XlsPivotCache cache = new XlsPivotCache( Application, this, storCache, decryptor, strName);
							LoadCaches( strName, cache );
						}
						finally
						{
							if ( storCache != null )
								storCache.Dispose();
						};
					}
					finally
					{
						if ( streamCache != null )
							streamCache.Dispose();
					}
				}
			}
			finally
			{
				if ( fileRoot != null )
					fileRoot.Dispose();
			}
		}

		#endregion

		#region ICollection Members
		public void Clear()
		{
			m_caches.Clear();
		}
		#endregion

		internal void SaveToStorage( IStringList fileWorkbook, IEncryptor encryptor )
		{
			if ( fileWorkbook == null )
				throw new ArgumentNullException( "Storage" );

			int count = this.Count;
			// An empty collection writes nothing and does not open the sub-storage.
			if ( count <= 0)
				return;

			IStringList fileRoot = null;
			try
			{
				fileRoot = fileWorkbook.OpenStorage( CurrentCacheStreamName + "2" );

				foreach (XlsPivotCache cache in m_caches.Values )
				{
					ushort id = cache.StreamId;
					// The stream name is the id in decimal text, so StreamId 3 is written to
					// stream "3".
					StorageStream streamCache = fileRoot.CreateStream( id.ToString() );

					try
					{
						RecordArrayList dataList = new RecordArrayList();
						cache.SerializeDataToList( dataList);
						
						BiffStreamWriter writer = new BiffStreamWriter( streamCache );
						try
						{
							writer.WriteRecordList( dataList, encryptor );
						}
						finally
						{
							if ( writer != null)
								writer.Dispose();
						}
					}
					finally
					{
						if ( streamCache != null )
							streamCache.Dispose();
					}
				}
			}
			finally
			{
				if ( fileRoot != null)
					fileRoot.Dispose();
			}
		}

		public void Add( XlsPivotCache cache )
		{
			// The id that EnsureCacheId settles on is stored both in cache.Index and as the
			// dictionary key.
			int index = cache.Index = EnsureCacheId( cache );
			m_caches.Add( index, cache );
		}

		internal void AddWithIndex(int stid, XlsPivotCache cache)
		{
			// The given id is used as it is: StreamId is left unchanged, and Dictionary.Add throws
			// ArgumentException if that id is already taken.
			int index = cache.Index = stid;
			m_caches.Add( index, cache );
		}

		public PivotCache Add(CellRange range)
		{
			if (range == null)
				throw new ArgumentNullException("range");

			PivotCache cache = new PivotCache( (ExcelObjectFactory)(object)Application, this, range);
			Add( cache );
			return cache;
		}

		private void LoadCaches( string id, XlsPivotCache cache )
		{
			Add( cache );
		}

		/// <summary>
		/// Counts up from the cache's StreamId to the first free key. For example, StreamId 2 with
		/// keys 2 and 3 in use gives 4, and StreamId is set to 4.
		/// </summary>
		private int EnsureCacheId( XlsPivotCache cache )
		{
			int index = cache.StreamId;
			while( m_caches.ContainsKey( index ) )
				index ++;
			cache.StreamId = (ushort)index;

			return index;
		}

		///<summary>
		/// Removes cache with specified index.
		///</summary>
		///<param name="index">Index of the cache.</param>
		public void RemoveAt( int index )
		{
			// Removing an id that is not present does nothing.
			m_caches.Remove( index );
		}

		///<summary>
		/// Returns cache ids(index).
		///</summary>
		public int[] GetIndexes()
		{
			int[] retVal = new int[m_caches.Count];
			m_caches.Keys.CopyTo(retVal, 0);
			return retVal;
		}

		///<summary>
		/// Creates a copy of existing object.
		///</summary>
		public object Clone( object parent )
		{
			// MemberwiseClone copies the m_order reference, so the clone and the original share
			// one order list.
			XlsPivotCachesCollection retVal = (XlsPivotCachesCollection)base.MemberwiseClone();

			retVal.m_book = this.FindParentWorkbook( parent );
			retVal.m_caches = new Dictionary<int, XlsPivotCache>();
			foreach ( XlsPivotCache cache in m_caches.Values )
			{
				// Each cache is cloned with the new collection as its parent and goes through Add,
				// so its id is checked again by EnsureCacheId.
				XlsPivotCache cloned = (XlsPivotCache)cache.Clone( retVal );
				retVal.Add( cloned );
			}
			return retVal;
		}

		private XlsWorkbook FindParentWorkbook( object parent )
		{
			// Throws ArgumentOutOfRangeException when the parent chain holds no XlsWorkbook.
			XlsWorkbook book = (XlsWorkbook) XlsObject.FindParent( parent , typeof( XlsWorkbook ) );

			if ( book == null )
				throw new ArgumentOutOfRangeException("parent");

			return book;
		}

		IPivotCache IPivotCaches.this[int index]
		{
			// The index is an id key, not a position, and an id that is not present throws
			// KeyNotFoundException.
			get{return m_caches[index];}
		}

		internal XlsPivotCache this[int index] 
		{
			get{return m_caches[index];}
		}

		#region Properties

		public int Count
		{
			get	{	return m_caches.Count;	}
		}

		internal IApplicationContext Application
		{
			get
			{
				return m_book.AppImplementation;
			}
		}

		/// <summary>
		/// Gets parent object.
		/// </summary>
		public object Parent
		{
			get	{	return m_book;	}
		}

		#endregion

		#region IEnumerable Members
		/// <summary>
		/// Caches come in dictionary order, not in the order kept by Order.
		/// </summary>
		public IEnumerator<XlsPivotCache> GetEnumerator()
		{
			foreach ( XlsPivotCache cache in m_caches.Values )
				yield return cache;
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			foreach ( XlsPivotCache cache in m_caches.Values )
				yield return cache;
		}
		#endregion

		public List<int> Order
		{
			get {return m_order;}
		}
	}
}
