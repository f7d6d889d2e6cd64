using System;
using System.Collections.Generic;
using System.Linq;

using System.IO;
using System.IO.MemoryMappedFiles;

using BRASATEC.Application;

namespace BRASATEC.Analysis
{
	/// <summary>
	/// RespondentList is a memory map that is favorable for handling multiple respondents interactively (async/multi-threaded) with low memory footprint and, especially, utilizing 64 bit address space.
	/// </summary>
	/// <typeparam name="T">A Respondent; other types will not work.</typeparam>
	public class RespondentList<T> : IDisposable where T : IMemoryMappedFileSerialization, new()
	{
		// 128 M = 1 GiB / 8
		// Assume that caching larger respondent sets means that there is plenty of memory.
		public const int CacheSize = 128 * 1048576;
		#region Resource Management
		/// <summary>
		/// The respondents are read through this read-only map after writing finishes. It is null
		/// while a writer is open.
		/// </summary>
		MemoryMappedFile mmf;
		string strFileName = string.Empty;
		/// <summary>
		/// The offsets and lengths are parallel lists, with one entry per respondent, in write
		/// order.
		/// </summary>
		List<long> lstOffsets = new List<long>();
		List<int> lstLengths = new List<int>();
		Cache<int, T> cache = new Cache<int, T>(CacheSize);

		~RespondentList()
		{
			// The finalizer runs the same cleanup so that the temporary file is deleted even if
			// Dispose is never called.
			Dispose();
		}

		/// <summary>
		/// Disposes of the contents of the memory map and all temporary files related to it.
		/// </summary>
		public void Dispose()
		{
			// Exceptions are swallowed so that disposal, including from the finalizer, never
			// throws.
			try
			{
				if (mmf != null)
				{
					mmf.Dispose();
					mmf = null;
				}
				if (File.Exists(strFileName))
				{
					// don't keep persisting respondent utility files.
					File.Delete(strFileName);
				}
				if (cache != null)
				{
					cache.Dispose();
					cache = null;
				}
			}
			catch
			{
			}
		}
		#endregion

		#region Basic Accessors
		/// <summary>
		/// Obtains the number of respondents in the respondent list.
		/// </summary>
		public int Count { get { return lstOffsets.Count; } }

		/// <summary>
		/// Retrieves a respondent represented by the memory map at a designated index.
		/// </summary>
		/// <param name="idx">a 0-based index to be referenced.</param>
		/// <remarks>
		/// Don't read this src with the emphasis on the mmf.CreateViewAccessor.  The using keyword handles the .Dispose() for the accessor.  The emphasis is that appropriate lengths are retrieved.
		/// </remarks>
		/// <returns>a respondent represented by the index, or an exception if the index is out of bounds.</returns>
		public T this[int idx]
		{
			get
			{
				if (idx < 0 || idx > this.Count - 1)
				{
					throw new IndexOutOfRangeException();
				}
				// A cache miss returns null, and this check assumes T is a reference type.
				T res = cache[idx];
				if (res == null)
				{
					// The view covers only this respondent's byte range.
					using (MemoryMappedViewAccessor sa =
					  mmf.CreateViewAccessor(lstOffsets[idx], lstLengths[idx], MemoryMappedFileAccess.Read))
					{
						res = new T();
						res.Deserialize(sa, true);
						cache.Add(idx, res);
					}
				}
				return res;
			}
		}

		#endregion

		internal delegate void WritingFinishedHandler();

		/// <summary>
		/// Gets a writer for this respondent list.
		/// </summary>
		/// <returns>a writer for adding respondents.</returns>
		public RespondentListWriter GetWriter()
		{
			// if an existing file name already exists, then start from scratch.
			if (File.Exists(strFileName))
			{
				// Dispose releases the old map and file and nulls the cache, so the cache must be
				// recreated here.
				Dispose();
				lstOffsets.Clear();
				lstLengths.Clear();
				cache = new Cache<int, T>(CacheSize);
			}

			// Each writer gets a new temporary file, and Dispose deletes it.
			strFileName = Path.GetTempFileName();
			return new RespondentListWriter()
			{
				list = this,
				writer = new BinaryWriter(File.Create(strFileName)),
				finished = () =>
				{
					// The map is created only once, and a second Close does nothing.
					if (this.mmf == null)
					{
						if (!File.Exists(strFileName))
						{
							throw new Exception("The respondent list has not been created.");
						}

						// create a read-only memory mapped file from the temporary file, using a unique map name and the file's full length.
						// an empty file cannot be mapped; with no respondents the map is not needed.
						long iFileLength = new FileInfo(strFileName).Length;
						if (iFileLength > 0)
						{
							this.mmf = MemoryMappedFile.CreateFromFile(strFileName, FileMode.Open, UniqueIdentifier.Generate(), iFileLength, MemoryMappedFileAccess.Read);
						}
					}
				}
			};
		}

		/// <summary>
		/// A respondent list writer provides a way to add respondents to the respondent list.
		/// </summary>
		/// <example>
		/// using (RespondentList&lt;Respondent&gt; newlist = new RespondentList&lt;Respondent&gt;())
		/// {
		///   using (RespondentList&lt;Respondent&gt;.RespondentListWriter rlw = newlist.GetWriter())
		///   {
		///     foreach (Respondent resp in reps)
		///     {
		///       rlw.Add(resp);
		///     }
		///   }
		/// 
		///   foreach (Respondent r in repList)
		///   {
		///     Assert.IsTrue(r.Equals((Respondent)repList[i]));
		///   }
		/// }
		/// </example>
		public class RespondentListWriter : IDisposable
		{
			#region Overrides

			internal RespondentList<T> list;
			internal BinaryWriter writer;
			internal WritingFinishedHandler finished;

			/// <summary>
			/// Adds a respondent to the respondent list and appropriately handles bookkeeping between all the respondents in the respondent list.
			/// </summary>
			/// <param name="resp">the respondent to be added.</param>
			public void Add(T resp)
			{
				int iLength = resp.GetSerializedSize(true);
				long iStartIdx = 0;

				if (list.Count > 0)
				{
					// Records are contiguous: each one starts where the previous one ended. This
					// relies on GetSerializedSize matching the bytes that Serialize writes.
					iStartIdx = list.lstOffsets.Last() + list.lstLengths.Last();
				}

				resp.Serialize(this.writer, true);

				// moved to after the serialization to disambiguate interoperability between multiple file seeks.
				list.lstOffsets.Add(iStartIdx);
				list.lstLengths.Add(iLength);
			}

			/// <summary>
			/// Adds multiple respondents to the respondent list.
			/// </summary>
			/// <param name="resps">the respondents to be added.</param>
			public void AddRange(params T[] resps)
			{
				foreach (T res in resps)
				{
					Add(res);
				}
			}

			/// <summary>
			/// Adds a collection of respondents to the respondent list.
			/// </summary>
			/// <param name="resps">the respondents to be added.</param>
			public void AddRange(IEnumerable<T> resps)
			{
				foreach (T res in resps)
				{
					Add(res);
				}
			}

			/// <summary>
			/// Closes the respondent list writer and notified the respondent list's generated memory map structure to continue to manipulate the contents of its memory map.
			/// </summary>
			public void Close()
			{
				// close the writer to make the respondent list writable.
				if (writer != null)
				{
					// The file must be closed before it is mapped. Otherwise creating the map
					// would fail, because the file is still open for writing.
					writer.Close();
					writer = null;
				}

				// in case the finished handler was not hooked correctly.
				if (finished != null)
				{
					// let the RespondentList<T> memory map do its job.
					finished();
				}
			}

			/// <summary>
			/// Disposes of the respondent list writer.
			/// </summary>
			public void Dispose()
			{
				Close();
			}
			#endregion
		}
	}
}
