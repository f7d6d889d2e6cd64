using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using Spire.CompoundFile.Doc.Native;

namespace Spire.CompoundFile.Doc
{
	/// <summary>
	/// Represents a stream in a Compound File compatible structured storage. 
	/// </summary>
	internal class CompressedStream : System.IO.Stream, IDisposable
	{
		#region Access Modes

		/// <summary>
		/// Indicates that subsequent openings of the item are not denied read
		/// access.
		/// </summary>

		public const STGM STGM_READ =	STGM.STGM_SHARE_DENY_WRITE;

		/// <summary>
		/// Indicates that subsequent openings of the item are denied read access.
		/// </summary>

		public const STGM STGM_WRITE =		STGM.STGM_SHARE_EXCLUSIVE;

		/// <summary>
		/// Ensures that the object is created. If the object already exists,
		/// write access is denied and STG_E_FILEALREADYEXISTS is returned.
		/// </summary>

		public const STGM STGM_CREATE_NEW =	STGM.STGM_READWRITE | STGM.STGM_SHARE_EXCLUSIVE | STGM.STGM_CREATE;

		/// <summary>
		/// Ensures that the object exists, either allocating a new one or
		/// opening the existing item. If the object already exists, write access
		/// is requested.
		/// </summary>

		public const STGM STGM_CREATE =	STGM.STGM_READWRITE | STGM.STGM_SHARE_EXCLUSIVE;

		/// <summary>
		/// Indicates that subsequent openings of the object are not denied read
		/// or write access.
		/// Benefit: No one can deny access.
		/// Benefit: Always succeeds and returns immediately.
		/// Drawback: Multiple writers can cause inconsistency. Therefore, a
		///           direct-mode shared reader must be able to deal with the
		///           object changing unexpectedly.
		/// Note: Transacted access uses snapshot consistency and so is preferred
		/// for readers.
		/// </summary>

		public const STGM STGM_DENY_NONE = STGM.STGM_SHARE_DENY_NONE | STGM.STGM_DIRECT_SWMR;
		
		#endregion

		private const int kBlockSize = 0x8000; // internal block size used when copying the storage out

		private IStream m_pstm = null;
		private IStorage m_pstg = null;
		private bool m_bDisposed = false;
		private bool m_bCanRead = false;
		private bool m_bCanSeek = false;
		private bool m_bCanWrite = false;
		private bool m_bTransacted = false;  // true when the stream is open in transacted mode
		private string m_sFilename = null;     // requested filename
		private string m_sStmname = null;      // requested streamname
		private string m_sFullname = null;     // name of the storage opened or created by name
		private STGM m_AccessMode;  // requested/actual access mode
		private STGM m_OpenMode;  // requested/actual object open mode
		private long m_lFileSize = -1;  // size of the open stream
		private List<string> m_arrOpenStorages = new List<string>(); // cached list of substorage names
		private List<string> m_arrOpenStreams = new List<string>(); // cached list of substream names
		private ILockBytes m_plkbyt = null; // in-memory backing store, if any
        private long m_lPosition = 0; // position within stream

		#region Construction and Destruction

		private CompressedStream()
		{
		}

		/// <summary>
		/// Opens a storage file.
		/// </summary>
		/// <exception cref="ExternalException">If the file cannot be opened</exception>
		/// <param name="pathName">Name of the item to open</param>
		/// <param name="AccessMode">How the item is opened</param>
		public CompressedStream(string pathName, STGM AccessMode)
		{
			if (pathName == null) // name must be provided - no default 
				throw new ArgumentNullException("Argument_MustBeValidFilename");

			int dwErr = NativeMethods.StgOpenStorage(pathName, IntPtr.Zero, AccessMode, IntPtr.Zero, 0, out m_pstg);
			if(dwErr != 0)
				throw new ExternalException("COM_Error" + pathName, dwErr);

			RefreshElements(); // read the names of the contained streams and storages

			m_sFilename = pathName;
			m_AccessMode = AccessMode;
		}

		/// <summary>
		/// Opens a storage file and a stream within it.
		/// </summary>
		/// <exception cref="ExternalException">If the file cannot be opened</exception>
		/// <param name="pathName">Name of the file to open</param>
		/// <param name="AccessMode">How the file is opened</param>
		/// <param name="streamName">Name of the stream to open</param>
		/// <param name="OpenMode">How the stream is opened</param>
		public CompressedStream(string pathName, STGM AccessMode, string streamName, STGM OpenMode) : this(pathName, AccessMode)
		{
			Open(streamName, OpenMode); // open the item requested
		}

		/// <summary>
		/// Opens a stream in the requested mode
		/// </summary>
		/// <exception cref="ExternalException">If the stream cannot be opened</exception>
		/// <exception cref="ArgumentException">If the stream name doesn't exist</exception>
		/// <param name="pathName">Name of the file to open</param>
		/// <param name="streamName">Name of the stream to open</param>
		public CompressedStream(string pathName, string streamName) : this(pathName, STGM_READ, streamName, STGM_WRITE)
		{
		}

		/// <summary>
		/// Opens a storage file in read mode
		/// </summary>
		/// <exception cref="ExternalException">If the file cannot be opened</exception>
		/// <param name="pathName">Name of the file to open</param>
		public CompressedStream(string pathName) : this(pathName, STGM_READ)
		{
		}

		/// <summary>
		/// Opens a stream under the provided parent storage
		/// </summary>
		/// <exception cref="ExternalException">If the stream cannot be opened</exception>
		/// <param name="iParent">Parent of the stream to open</param>
		/// <param name="name">Name of the item to open</param>
		public CompressedStream(CompressedStream iParent, string name) : this(iParent, name, STGM.STGM_SHARE_EXCLUSIVE)
		{
		}

		/// <summary>
		/// Opens a stream in the requested mode under the provided parent storage
		/// </summary>
		/// <exception cref="ExternalException">If the stream cannot be opened</exception>
		/// <param name="iParent">Parent of the stream to open</param>
		/// <param name="name">Name of the item to open</param>
		/// <param name="OpenMode">How the stream is opened</param>
		public CompressedStream(CompressedStream iParent, string name, STGM OpenMode) : this(iParent, name, OpenMode, false)
		{
		}

		/// <summary>
		/// Opens or creates a stream in the requested mode under the provided parent storage
		/// </summary>
		/// <exception cref="ExternalException">If the stream cannot be opened</exception>
		/// <param name="iParent">Parent of the stream to open</param>
		/// <param name="name">Name of the item to open</param>
		/// <param name="OpenMode">How the stream is opened</param>
		/// <param name="bCreate">Indicates whether to create the stream instead of opening it</param>
		public CompressedStream(CompressedStream iParent, string name, STGM OpenMode, bool bCreate)
		{
			if (iParent == null)
				throw new ArgumentNullException("iParent");
			if (iParent.m_pstg == null)
				throw new ArgumentException("Invalid storage object");
			if (name == null)
				throw new ArgumentNullException("name");

			// duplicate parent object reference
			IntPtr ptr = Marshal.GetIUnknownForObject(iParent.m_pstg);
			m_pstg = (IStorage) Marshal.GetObjectForIUnknown(ptr);
			Marshal.Release(ptr);

			m_AccessMode = iParent.m_AccessMode;
			this.m_arrOpenStorages.AddRange(iParent.m_arrOpenStorages);
			this.m_arrOpenStreams.AddRange(iParent.m_arrOpenStreams);

			// create or open the stream under the parent storage
			if (bCreate)
				CreateStream(name, OpenMode);
			else
				Open(name, OpenMode);
		}

		/// <summary>
		/// Opens a storage from the rest of a .NET stream, copied into memory
		/// </summary>
		/// <exception cref="ExternalException">If the storage cannot be opened</exception>
		/// <param name="iParent">Stream holding the compound file</param>
		public CompressedStream(System.IO.Stream iParent) : this(iParent, STGM.STGM_SHARE_EXCLUSIVE)
		{
		}

		/// <summary>
		/// Opens a storage from the rest of a .NET stream, copied into memory
		/// </summary>
		/// <exception cref="ExternalException">If the storage cannot be opened</exception>
		/// <param name="iParent">Stream holding the compound file</param>
		/// <param name="OpenMode">How the storage is opened</param>
		public CompressedStream(System.IO.Stream iParent, STGM OpenMode)
		{
			if(iParent is CompressedStream)
				throw new ArgumentException("Argument_MustBeStreamNotCompressedStream");

			int dwErr = NativeMethods.CreateILockBytesOnHGlobal(IntPtr.Zero, true, out m_plkbyt);
			if(dwErr != 0)
				throw new ExternalException("COM_Error", dwErr);

			// no direct way to get the size of the Stream, so read the rest of it
			int iSize = (int)(iParent.Length - iParent.Position);
			byte[] arrDebug = new byte[iSize];
			iParent.Read(arrDebug, 0, iSize); // read the rest of the whole thing (file)

			// save the raw memory into the lockbytes and reopen it as a storage
			uint cbWritten;
			dwErr = m_plkbyt.WriteAt(0, arrDebug, (uint) arrDebug.Length, out cbWritten);

			if(dwErr != 0)
				throw new ExternalException("Argument_MustBeStreamNotCompressedStream", dwErr);

			dwErr = m_plkbyt.Flush();
			if(dwErr != 0)
				throw new ExternalException("COM_Error", dwErr);

			//open the lockBytes
			dwErr = NativeMethods.StgOpenStorageOnILockBytes(m_plkbyt, null, OpenMode, 0, 0, out m_pstg);

			if(dwErr != 0)
				throw new ExternalException("COM_Error" , dwErr);

			RefreshElements();
			this.m_AccessMode = OpenMode;
		}

        #endregion

        #region Cached information

        /// <summary>
        /// If true, indicates reads are allowed from the compound file stream. Commits do not affect the result.
        /// </summary>
        public override bool CanRead { get { return m_bCanRead; } }

        /// <summary>
        /// If true, performs a Seek operation to seek within the stream.
        /// </summary>
        public override bool CanSeek { get { return m_bCanSeek; } }

        /// <summary>
        /// Returns true when writing is supported.
        /// </summary>
        public override bool CanWrite { get { return m_bCanWrite; } }

        /// <summary>
        /// Returns true if transacted mode is being used.
        /// </summary>
        public bool IsTransacted { get { return m_bTransacted; } }

		/// <summary>
		/// Returns the cached length of the open stream.
		/// </summary>
		public override long Length { get { return m_lFileSize; } }

		/// <summary>
		/// Gets or sets the current read/write position within the compound file stream.
		/// </summary>
		public override long Position { get { return m_lPosition; } set { Seek(value, SeekOrigin.Begin); } }

		/// <summary>
		/// Returns the names of the storages contained in this storage.
		/// </summary>
		public string[] OpenStorages { get { return m_arrOpenStorages.ToArray(); } }

		/// <summary>
		/// Returns the names of the streams contained in this storage.
		/// </summary>
		public string[] OpenStreams { get { return m_arrOpenStreams.ToArray(); } }

		/// <summary>
		/// Gets the storage object wrapped by this instance.
		/// </summary>
		public IStorage ParentStorage { get { return m_pstg; } }

		/// <summary>
		/// Gets the stream object (if any) currently open in the storage.
		/// </summary>
		public IStream ParentStream { get { return m_pstm; } }

		/// <summary>
		/// Gets the in-memory backing store (if any) of the storage.
		/// </summary>
		public ILockBytes LockBytes { get { return m_plkbyt; } }

		/// <summary>
		/// If not null, indicates the filename used to open this storage.
		/// </summary>
		public string Filename { get { return m_sFilename; } }

		/// <summary>
		/// If not null, indicates the name of the stream currently open.
		/// </summary>
		public string StreamName { get { return m_sStmname; } }

		/// <summary>
		/// If not null, indicates the name of the storage as it was opened or created.
		/// </summary>
		public string FullName { get { return m_sFullname; } }

		#endregion

		#region Virtual Stream Overrides

		/// <summary>
		/// Commits and closes the stream currently open. The storage stays open.
		/// </summary>
		public override void Close()
		{
			base.Close();

			if (m_pstm != null)
			{
				m_pstm.Commit(0);
				Marshal.FinalReleaseComObject(m_pstm);
				GC.SuppressFinalize(m_pstm);
				m_pstm = null;
			}

			m_sStmname = null;
		}

		
		/// <summary>
		/// Commits the storage and flushes the in-memory backing store, if any
		/// </summary>
		public override void Flush()
		{
            this.Commit(STGC.STGC_DEFAULT);

            if (m_plkbyt != null)
                m_plkbyt.Flush();
		}


        /// <summary>
        /// Commits the open stream when in transacted mode, then commits the storage.
        /// </summary>
        /// <param name="grfCommitFlags"></param>
        public virtual void Commit(STGC grfCommitFlags)
        {
            int dwErr;
            if((m_OpenMode & STGM.STGM_TRANSACTED) == STGM.STGM_TRANSACTED)
            {
                ThrowIfNullStream();
                dwErr = this.m_pstm.Commit((uint)grfCommitFlags);
                if(0 != dwErr)
                    throw new ExternalException("COM_Error", dwErr);
            }
            m_pstg.Commit((uint)grfCommitFlags);
        }

        /// <summary>
        /// Discards the changes made to the open stream since the last commit (transacted mode only).
        /// </summary>
        public virtual void Revert()
        {
            int dwErr;
            if((m_OpenMode & STGM.STGM_TRANSACTED) == STGM.STGM_TRANSACTED)
            {
                ThrowIfNullStream();
                dwErr = this.m_pstm.Revert();
                if(0 != dwErr)
                    throw new ExternalException("COM_Error", dwErr);
                return;
            }
            // else no action required, all data is committed as it is written
        }

		/// <summary>
		/// Sets the location of the current position in the stream
		/// </summary> 
		/// <param name="offset">Byte position to seek to/from</param> 
		/// <param name="loc">The seek location</param> 
		public override long Seek(long offset, SeekOrigin loc)
		{
			ThrowIfNullStream();
			long lNewPos;
			int dwErr = m_pstm.Seek(offset, loc, out lNewPos);
			if(dwErr != 0)
				throw new ExternalException("COM_Error", dwErr);
			this.m_lPosition = lNewPos;
			return m_lPosition;
		}


		/// <summary>
		/// Sets the size of the stream to the specified value
		/// </summary> 
		/// <param name="value">The number of bytes that the stream must be set to</param> 
		public override void SetLength(long value)
		{
			ThrowIfNullStream();
			int dwErr = m_pstm.SetSize((ulong)value);
			if(dwErr != 0)
				throw new ExternalException("COM_Error", dwErr);
			this.m_lFileSize = value;
		}

		/// <summary>
		/// Reads a sequence of bytes and advances the position
		/// </summary> 
		/// <param name="buffer">The buffer to read the data into</param> 
		/// <param name="offset">Offset into buffer to begin writing</param> 
		/// <param name="count">Number of bytes to read</param> 
		public override int Read(byte[] buffer, int offset, int count)
		{
			if(buffer == null)
				throw new ArgumentNullException("buffer");
			if(offset < 0)
				throw new ArgumentOutOfRangeException("offset");
			if(count < 0)
				throw new ArgumentOutOfRangeException("count");
			if(buffer.Length - offset < count)
				throw new ArgumentException("Argument_InvalidOffLen");

			ThrowIfNullStream();

			if(m_lFileSize == m_lPosition)
				return 0; // at end of stream

			uint chrRead = 0;
			uint cbToRead = (uint) count;
			byte[] arrRead;
			if(offset > 0)
				arrRead = new byte[count];
			else
				arrRead = buffer;

			int dwErr = m_pstm.Read(arrRead, cbToRead, ref chrRead);
				
			if(dwErr != 0)
				throw new ExternalException("COM_Error", dwErr);

			if(offset > 0)
				Buffer.BlockCopy(arrRead, 0, buffer, offset, (int) chrRead);

			m_lPosition += chrRead;

			return (int)chrRead;
		}

		/// <summary>
		/// Writes a sequence of bytes, advances the position within the stream
		/// and extends the stream if the end of the data is reached. An exception will be thrown
		/// if CanWrite is false.
		/// </summary> 
		/// <param name="buffer">Buffer containing the data to write to the stream</param> 
		/// <param name="offset">Offset into buffer to start writing from</param> 
		/// <param name="count">The number of bytes to write to the stream</param> 
		public override void Write(byte[] buffer, int offset, int count)
		{
			if (CanWrite == false)
				throw new ArgumentException("Stream_NotOpenForWrite");

			if(buffer == null)
				throw new ArgumentNullException("buffer");
			if(offset < 0)
				throw new ArgumentOutOfRangeException("offset");
			if(count < 0)
				throw new ArgumentOutOfRangeException("count");
			if(buffer.Length - offset < count)
				throw new ArgumentException("Argument_InvalidOffLen");

			ThrowIfNullStream();

			uint cbToWrite = (uint) count;
			uint chrWritten = 0;
			byte[] arrWrite;
			if(offset > 0)
			{
				arrWrite = new byte[count];
				Array.Copy(buffer, offset, arrWrite, 0, count);
			}
			else
				arrWrite = buffer;

            int dwErr = m_pstm.Write(arrWrite, cbToWrite, ref chrWritten);
				
			if(dwErr != 0)
				throw new ExternalException("Error_Writing", dwErr);

			m_lPosition += chrWritten; // update stream stats
			if(m_lFileSize < m_lPosition)
				this.m_lFileSize = m_lPosition;
		}

		#endregion

		#region Stream Object Cleanup and Destruction

		/// <summary>
		/// Closes the stream and releases the storage and its backing store
		/// </summary>
		public new void Dispose()
		{
			if (m_bDisposed)
				return;

			m_bDisposed = true;
			Close();

			if (m_pstg != null)
			{
				Marshal.ReleaseComObject(m_pstg);
				m_pstg = null;
			}

			if (m_plkbyt != null)
			{
				Marshal.FinalReleaseComObject(m_plkbyt);
				GC.SuppressFinalize(m_plkbyt);
				m_plkbyt = null;
			}

			m_sFullname = null;
			m_bDisposed = true;
			m_arrOpenStorages = null;
			m_arrOpenStreams = null;
		}

		#endregion

        #region Members

		/// <summary>
		/// Opens a stream of this storage for exclusive access.
		/// </summary>
		/// <param name="name">Name of the stream (case insensitive)</param>
		public void Open(string name)
		{
			Open(name, STGM.STGM_SHARE_EXCLUSIVE);
		}

		/// <summary>
		/// Opens a stream of this storage in the requested mode, closing the stream open before.
		/// </summary>
		/// <exception cref="ArgumentException">If the stream name doesn't exist</exception>
		/// <param name="name">Name of the stream (case insensitive)</param>
		/// <param name="OpenMode">How the stream is opened</param>
		public void Open(string name, STGM OpenMode)
		{
			ThrowIfNullStorage();
			if (name == null)
				throw new ArgumentNullException("name");

			// look the stream up and use its stored name
			bool bFound = false;
			for (int idx = 0; idx < m_arrOpenStreams.Count; idx++)
			{
				string sName = m_arrOpenStreams[idx];
				if (string.Compare(sName, name, true) == 0)
				{
					bFound = true;
					name = sName;
					break;
				}
			}

			if (!bFound)
				throw new ArgumentException("Stream_NotFound: " + name);

			if (m_pstm != null)
				Close();

			int dwErr = m_pstg.OpenStream(name, 0, OpenMode, 0, out m_pstm);
			if (dwErr != 0)
				throw new ExternalException("COM_Error", dwErr);

			m_lFileSize = GetStreamLength();
			m_lPosition = 0;
			m_bCanWrite = (OpenMode & (STGM.STGM_WRITE | STGM.STGM_READWRITE)) != 0;
			m_bCanSeek = true;
			m_bCanRead = true;
			m_bTransacted = (OpenMode & STGM.STGM_TRANSACTED) != 0;
			m_sStmname = name;
			m_OpenMode = OpenMode;
		}

		/// <summary>
		/// Opens a substorage of this storage for exclusive access.
		/// </summary>
		/// <param name="name">Name of the substorage</param>
		public CompressedStream OpenStorage(string name)
		{
			return OpenStorage(name, STGM.STGM_SHARE_EXCLUSIVE);
		}

		/// <summary>
		/// Opens a substorage of this storage in the requested mode.
		/// </summary>
		/// <param name="name">Name of the substorage</param>
		/// <param name="OpenMode">How the substorage is opened</param>
		public CompressedStream OpenStorage(string name, STGM OpenMode)
		{
			if (name == null)
				throw new ArgumentNullException("name");

			ThrowIfNullStorage();
			IStorage pstg;
			int dwErr = m_pstg.OpenStorage(name, IntPtr.Zero, OpenMode, IntPtr.Zero, 0, out pstg);
			if (dwErr != 0)
				throw new ExternalException("COM_Error" + name, dwErr);

			CompressedStream storage = new CompressedStream();
			storage.m_pstg = pstg;
			storage.m_sFullname = name;
			storage.RefreshElements();
			storage.m_AccessMode = OpenMode;
			return storage;
		}

		/// <summary>
		/// Creates a substorage of this storage.
		/// </summary>
		/// <param name="name">Name of the substorage</param>
		public CompressedStream CreateStorage(string name)
		{
			return CreateStorage(name, STGM_CREATE_NEW);
		}

		/// <summary>
		/// Creates a substorage of this storage in the requested mode.
		/// </summary>
		/// <param name="name">Name of the substorage</param>
		/// <param name="OpenMode">How the substorage is created</param>
		public CompressedStream CreateStorage(string name, STGM OpenMode)
		{
			if (name == null)
				throw new ArgumentNullException("name");

			ThrowIfNullStorage();
			IStorage pstg;
			int dwErr = m_pstg.CreateStorage(name, OpenMode, 0, 0, out pstg);
			if (dwErr != 0)
				throw new ExternalException("COM_Error" + name, dwErr);

			CompressedStream storage = new CompressedStream();
			storage.m_pstg = pstg;
			storage.m_sFullname = name;
			pstg = null;
			storage.RefreshElements();
			storage.m_AccessMode = OpenMode;
			m_arrOpenStorages.Add(name);
			return storage;
		}

		/// <summary>
		/// Creates a stream in this storage and makes it the open stream.
		/// </summary>
		/// <param name="name">Name of the stream</param>
		public void CreateStream(string name)
		{
			CreateStream(name, STGM_CREATE_NEW);
		}

		/// <summary>
		/// Creates a stream in this storage in the requested mode and makes it the open stream.
		/// </summary>
		/// <param name="name">Name of the stream</param>
		/// <param name="OpenMode">How the stream is created</param>
		public void CreateStream(string name, STGM OpenMode)
		{
			int dwErr = m_pstg.CreateStream(name, OpenMode, 0, 0, ref m_pstm);
			if (dwErr != 0)
				throw new ExternalException("COM_Error", dwErr);

			m_sStmname = name;
			m_arrOpenStreams.Add(name);
			m_lPosition = 0;
			m_bCanWrite = (OpenMode & (STGM.STGM_WRITE | STGM.STGM_READWRITE)) != 0;
			m_bCanSeek = true;
			m_bCanRead = true;
			m_bTransacted = (OpenMode & STGM.STGM_TRANSACTED) != 0;
			RefreshElements();
		}

		/// <summary>
		/// Writes the whole in-memory backing store of the storage to the given stream.
		/// </summary>
		/// <param name="stream">Stream to write to</param>
		public void SaveTo(System.IO.Stream stream)
		{
			if (stream == null)
				throw new ArgumentNullException("stream");
			if (m_plkbyt == null)
				throw new ArgumentNullException("LockBytes");

			byte[] arrBlock = new byte[kBlockSize];
			long lOffset = 0;
			uint cbRead;
			while (true)
			{
				int dwErr = m_plkbyt.ReadAt((ulong) lOffset, arrBlock, (uint) kBlockSize, out cbRead);
				if (dwErr != 0)
					throw new ExternalException("COM_Error", dwErr);

				stream.Write(arrBlock, 0, (int) cbRead);
				if (cbRead < kBlockSize)
					return;

				lOffset += kBlockSize;
			}
		}

        #region Static String Methods

        /// <summary>
        /// Searches the stream names of this storage (case insensitive search).
        /// </summary>
        /// <param name="name">Name to search for</param>
        /// <returns>Stored name found or null if not found</returns>
        public string IndexOfAny(string name)
 		{
            if (name == null) throw new ArgumentNullException("name");
            if (name.Length == 0) throw new ArgumentException("Cannot search for empty string.");

            int idx = 0;
            int length = m_arrOpenStreams.Count;
            while (idx < length)
            {
                string sName = m_arrOpenStreams[idx];
                if (string.Compare(sName, name, true) == 0)
                    return sName;
                idx++;
            }

            return null;
 		}

        /// <summary>
        /// Indicates if name is one of the streams in this storage (case sensitive search).
        /// </summary>
        /// <param name="name">Name to search for</param>
        /// <returns>True if name in the list, otherwise false</returns>
        public bool IsStreamOpen(string name)
        {
            if (name == null) return false;
            if (name.Length == 0) return false;

            int idx = 0;
            int length = m_arrOpenStreams.Count;
            while (idx < length)
            {
                if (m_arrOpenStreams[idx].Equals(name)) return true;
                idx++;
            }
            return false;
        }

        /// <summary>
        /// Indicates if name is one of the storages in this storage (case sensitive search).
        /// </summary>
        /// <param name="name">Name to search for</param>
        /// <returns>True if name in the list, otherwise false</returns>
        public bool IsStorageOpen(string name)
        {
            if (name == null) return false;
            if (name.Length == 0) return false;

            int idx = 0;
            int length = m_arrOpenStorages.Count;
            while (idx < length)
            {
                if (m_arrOpenStorages[idx].Equals(name)) return true;
                idx++;
            }
            return false;
        }
#endregion

		/// <summary>
		/// Removes a stream or substorage from this storage.
		/// </summary>
		/// <param name="name">Name of the element</param>
		/// <returns>Result code of the operation</returns>
		public int DestroyElement(string name)
		{
			return m_pstg.DestroyElement(name);
		}

		/// <summary>
		/// Copies a named storage into the destination storage, opening or creating the
		/// substorage of the same name there, and commits the destination.
		/// </summary>
		/// <param name="source">Storage to copy</param>
		/// <param name="destination">Storage to copy into</param>
		public static void CopyStorage(CompressedStream source, CompressedStream destination)
		{
			if (source == null)
				throw new ArgumentNullException("source");
			if (destination == null)
				throw new ArgumentNullException("destination");

			string sName = source.FullName;
			if (sName == null)
				throw new ArgumentException("Storage_NoName");

			bool bExists = destination.IsStorageOpen(sName);
			using (CompressedStream target = bExists ? destination.OpenStorage(sName) : destination.CreateStorage(sName))
			{
				source.ParentStorage.CopyTo(0, IntPtr.Zero, IntPtr.Zero, target.ParentStorage);
				destination.ParentStorage.Commit(0);
			}
		}

		/// <summary>
		/// Creates a new storage file.
		/// </summary>
		/// <param name="pathName">Name of the file to create</param>
		public static CompressedStream Create(string pathName)
		{
			IStorage pstg;
			int dwErr = NativeMethods.StgCreateDocfile(pathName, STGM_CREATE_NEW, 0, out pstg);
			if (dwErr != 0)
				throw new ExternalException("COM_Error", dwErr);

			CompressedStream storage = new CompressedStream();
			storage.m_pstg = pstg;
			return storage;
		}

		/// <summary>
		/// Creates a new storage held in memory.
		/// </summary>
		public static CompressedStream CreateInMemory()
		{
			ILockBytes plkbyt;
			IStorage pstg;
			int dwErr = NativeMethods.CreateILockBytesOnHGlobal(IntPtr.Zero, true, out plkbyt);
			if (dwErr != 0)
				throw new ExternalException("COM_Error", dwErr);

			dwErr = NativeMethods.StgCreateDocfileOnILockBytes(plkbyt, STGM_CREATE_NEW, 0, out pstg);
			if (dwErr != 0)
				throw new ExternalException("COM_Error", dwErr);

			CompressedStream storage = new CompressedStream();
			storage.m_pstg = pstg;
			storage.m_plkbyt = plkbyt;
			return storage;
		}

		private void ThrowIfNullStorage()
		{
			if (m_pstg == null)
				throw new ArgumentNullException("storage", "Storage_NotOpen");
		}

		private void ThrowIfNullStream()
		{
			if (m_pstm == null)
				throw new ArgumentNullException("stream", "Stream_NotOpen");
		}

		private long GetStreamLength()
		{
			ThrowIfNullStream();
			long lCurrent = Seek(0, SeekOrigin.Current);
			long lEnd = Seek(0, SeekOrigin.End);
			Seek(lCurrent, SeekOrigin.Begin);
			return lEnd;
		}

		private void RefreshElements()
		{
			m_arrOpenStorages.Clear();
			m_arrOpenStreams.Clear();
			EnumElements(new ElementCallback(AddElementName), null);
		}

		private void AddElementName(STATSTG stat, object state)
		{
			if (stat.type == STGTY.STGTY_STREAM)
			{
				if (m_arrOpenStreams != null)
					m_arrOpenStreams.Add(stat.pwcsName);
			}
			else if (stat.type == STGTY.STGTY_STORAGE)
			{
				if (m_arrOpenStorages != null)
					m_arrOpenStorages.Add(stat.pwcsName);
			}
		}

		private void EnumElements(ElementCallback callback, object state)
		{
			if (callback == null)
				throw new ArgumentNullException("callback");

			ThrowIfNullStorage();
			IEnumSTATSTG enumerator = null;
			int dwErr = m_pstg.EnumElements(0, IntPtr.Zero, 0, ref enumerator);
			if (dwErr != 0)
				throw new ExternalException("COM_Error", dwErr);
			if (enumerator == null)
				throw new SystemException("Enumerator_NotCreated");

			dwErr = enumerator.Reset();
			if (dwErr != 0)
				throw new ExternalException("COM_Error", dwErr);

			STATSTG stat = default(STATSTG);
			uint fetched = 0;
			dwErr = enumerator.Next(1, ref stat, ref fetched);
			while (dwErr == 0 && fetched == 1)
			{
				callback(stat, state);
				dwErr = enumerator.Next(1, ref stat, ref fetched);
			}

			if (dwErr > 1 || dwErr < 0)
				throw new ExternalException("COM_Error", dwErr);

			if (enumerator != null)
			{
				Marshal.FinalReleaseComObject(enumerator);
				GC.SuppressFinalize(enumerator);
				enumerator = null;
			}
		}

		internal delegate void ElementCallback(STATSTG stat, object state);

#endregion
    }
}
