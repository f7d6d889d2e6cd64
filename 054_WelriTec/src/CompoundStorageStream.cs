/*
 * Wraps a compound-file structured storage, opened from a file, from the bytes of another Stream
 * or built in memory, as a System.IO.Stream over one child stream at a time. Each instance holds
 * one storage object, an optional active stream and, for memory-backed instances, the lock-bytes
 * store under the storage. Names of child streams and storages are cached in two lists, filled by
 * enumerating the storage through DoCallBack, and the open, find and contains lookups check those
 * lists rather than the storage itself. A stream must be opened or created before Read, Write,
 * Seek, SetLength or Flush, which otherwise throw ArgumentNullException. Sub-storages come back as
 * separate instances that the caller must dispose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using Spire.CompoundFile.Doc;
using Spire.CompoundFile.Doc.Native;

internal class CompoundStorageStream : System.IO.Stream, System.IDisposable
{
	/// <summary>
	/// STGM_READ is zero, so a mode carrying no access bit, such as this one and
	/// ShareExclusiveMode, opens read-only.
	/// </summary>
	public const STGM ShareDenyWriteMode = STGM.STGM_SHARE_DENY_WRITE;
	public const STGM ShareExclusiveMode = STGM.STGM_SHARE_EXCLUSIVE;
	/// <summary>
	/// Used by CreateStream, CreateStorage, CreateDocfile and CreateInMemory; STGM_CREATE replaces
	/// an existing element or file of the same name.
	/// </summary>
	public const STGM CreateMode = ( STGM.STGM_READWRITE | STGM.STGM_SHARE_EXCLUSIVE | STGM.STGM_CREATE );
	public const STGM ReadWriteExclusiveMode = ( STGM.STGM_READWRITE | STGM.STGM_SHARE_EXCLUSIVE );
	/// <summary>
	/// Chunk size, in bytes, that CopyTo reads from the lock-bytes store on each pass.
	/// </summary>
	private const int OLE_HRESULT_BUF_SIZE = ( 32768 );
	public const STGM DirectSwmrMode = ( STGM.STGM_SHARE_DENY_NONE | STGM.STGM_DIRECT_SWMR );
	/// <summary>
	/// Child stream that Read, Write, Seek and SetLength act on; null until OpenStreamWithMode or
	/// CreateStream sets it, and reset to null by Close.
	/// </summary>
	private IByteStream __activeStream = null;
	private IStructuredStorage __enclosingStorage = null;
	private bool __isDisposed = false;

	private bool __isCanRead = false;
	private bool __isCanWrite = false;
	private bool __isCanSeek = false;
	private bool __isStorage = false;

	private string __filePath = null;
	private string __streamName = null;
	private string __storageName = null;

	private STGM __storageMode = 0;
	private STGM __streamMode = 0;
	private long __position = 0;
	/// <summary>
	/// Set only for instances built from a Stream or by CreateInMemory; CopyTo needs it, and Flush
	/// and Dispose act on it only when it is present.
	/// </summary>
	private IRawByteStore __enclosingLockBytes = null;

	/// <summary>
	/// Cached length of the active stream, -1 until OpenStreamWithMode, SetLength or Write sets it.
	/// </summary>
	private long __length = -1;
	/// <summary>
	/// Names of the child streams and child storages with their stored case, rebuilt by
	/// __CleanElementStatus and set to null by Dispose.
	/// </summary>
	private List<string> __streams = new List<string>();
	private List<string> __storages = new List<string>();

	public override bool CanRead
	{
		get
		{
			return this.__isCanRead;
		}
	}

	public override bool CanSeek
	{
		get
		{
			return this.__isCanSeek;
		}
	}

	public override bool CanWrite
	{
		get
		{
			return this.__isCanWrite;
		}
	}

	/// <summary>
	/// Returns the flag that OpenStreamWithMode and CreateStream set when the stream mode includes
	/// STGM_TRANSACTED.
	/// </summary>
	public bool GetPriority()
	{
		return this.__isStorage;
	}

	public override long Length
	{
		get
		{
			return this.__length;
		}
	}

	public override long Position
	{
		get
		{
			return this.__position;
		}
		set
		{
			// Goes through Seek, so the cached position is whatever the storage stream reports
			// back, not the value passed in.
			this.Seek( value, SeekOrigin.Begin );
		}
	}

	public string[] GetStreamNames()
	{
		return this.__streams.ToArray();
	}

	public string[] GetStorageNames()
	{
		return this.__storages.ToArray();
	}

	public IStructuredStorage GetStorage()
	{
		return this.__enclosingStorage;
	}

	public IByteStream GetStream()
	{
		return this.__activeStream;
	}

	public string GetStreamName()
	{
		return this.__streamName;
	}

	public string GetStorageName()
	{
		return this.__storageName;
	}

	public IRawByteStore GetLockBytes()
	{
		return this.__enclosingLockBytes;
	}

	public string GetFileName()
	{
		return this.__filePath;
	}

	/// <summary>
	/// Releases only the active stream; the storage and lock bytes stay open so that another stream
	/// can be opened on this instance afterwards.
	/// </summary>
	public override void Close()
	{
		base.Close();
		if ( this.__activeStream != null )
		{
			// The active stream's __n5feceb66ffc86f38d952786c is called with 0 before the COM
			// wrapper is released, because the release sets the field to null.
			this.__activeStream.__n5feceb66ffc86f38d952786c( 0u );
			Marshal.FinalReleaseComObject( ( object )this.__activeStream );
			GC.SuppressFinalize( ( object )this.__activeStream );
			this.__activeStream = null;
		}
		this.__streamName = null;
	}

	/// <summary>
	/// Passes STGC_DEFAULT to the overload below, then calls the lock-bytes method when a
	/// lock-bytes store is present.
	/// </summary>
	public override void Flush()
	{
		this.Flush( STGC.STGC_DEFAULT );
		if ( this.__enclosingLockBytes != null )
		{
			this.__enclosingLockBytes.__n5feceb66ffc86f38d952786c();
		}
	}

	/// <summary>
	/// Stream-level call only when the stream was opened with STGM_TRANSACTED, and it throws
	/// ExternalException carrying the nonzero result; the storage-level call after it runs in every
	/// mode.
	/// </summary>
	public virtual void Flush( STGC flags )
	{
		if ( ( this.__streamMode & STGM.STGM_TRANSACTED ) == STGM.STGM_TRANSACTED )
		{
			this.__ThrowExceptionIfTransactedModeActive();
			int stgResult = this.__activeStream.__n5feceb66ffc86f38d952786c( ( uint )flags );
			if ( stgResult != 0 )
			{
				throw new System.Runtime.InteropServices.ExternalException( ClipboardData.b( "MyStream_Stream_commit_error", 19 ), stgResult );
			}
		}
		this.__enclosingStorage.__n5feceb66ffc86f38d952786c( ( uint )flags );
	}

	/// <summary>
	/// Returns without doing anything when the stream is not transacted; otherwise it needs an
	/// active stream and turns a nonzero result into ExternalException.
	/// </summary>
	public virtual void CommitTransacted()
	{
		if ( ( this.__streamMode & STGM.STGM_TRANSACTED ) != STGM.STGM_TRANSACTED )
		{
			return;
		}
		this.__ThrowExceptionIfTransactedModeActive();
		int stgResult = this.__activeStream.__n5feceb66ffc86f38d952786c();
		if ( stgResult != 0 )
		{
			throw new System.Runtime.InteropServices.ExternalException( ClipboardData.b( "MyStream_cache_flsh_error", 9 ), stgResult );
		}
	}

	/// <summary>
	/// The native call reports the resulting absolute position, which replaces the cached position,
	/// so the Begin, Current and End origins all leave the cache correct.
	/// </summary>
	public override long Seek( long offset, SeekOrigin origin )
	{
		long newPosition;
		this.__ThrowExceptionIfTransactedModeActive();
		int stgResult = this.__activeStream.__n5feceb66ffc86f38d952786c( offset, origin, out newPosition );
		if ( stgResult != 0 )
		{
			throw new System.Runtime.InteropServices.ExternalException( ClipboardData.b( "MyStream_stream_seek_error", 17 ), stgResult );
		}
		this.__position = newPosition;
		return this.__position;
	}

	public override void SetLength( long value )
	{
		this.__ThrowExceptionIfTransactedModeActive();
		int stgResult = this.__activeStream.__n5feceb66ffc86f38d952786c( ( ulong )value );
		if ( stgResult != 0 )
		{
			throw new System.Runtime.InteropServices.ExternalException( ClipboardData.b( "MyStream_stream_size_error", 13 ), stgResult );
		}
		// The cache is updated only after the native resize has succeeded.
		this.__length = value;
	}

	/// <summary>
	/// The checks follow the Stream contract: with a buffer of 10, offset 4 and count 7, 10 - 4 = 6
	/// is less than 7, so ArgumentException is thrown.
	/// </summary>
	public override int Read( byte[] buffer, int offset, int count )
	{
		if ( buffer == null )
		{
			throw new System.ArgumentNullException( ClipboardData.b( "MyStream_stream_nobuffer_error", 1 ) );
		}
		if ( offset < 0 )
		{
			throw new System.ArgumentOutOfRangeException( ClipboardData.b( "MyStream_stream_offset_error", 1 ) );
		}
		if ( count < 0 )
		{
			throw new System.ArgumentOutOfRangeException( ClipboardData.b( "MyStream_stream_count_error", 1 ) );
		}
		if ( buffer.Length - offset < count )
		{
			throw new System.ArgumentException( ClipboardData.b( "MyStream_stream_buffer_error", 1 ) );
		}
		this.__ThrowExceptionIfTransactedModeActive();
		// Answers end-of-stream from the cached length and position without a native call.
		if ( this.__length == this.__position )
		{
			return 0;
		}

		uint retrievedBytes = 0;
		uint requestBytes = ( uint )count;
		byte[] localBuffer;
		// The native read always fills from index 0, so a nonzero offset reads into a temporary
		// array of count bytes; with offset 4 and count 6, up to 6 bytes land in a new array and
		// are copied to buffer[4..9].
		if ( offset > 0 )
		{
			localBuffer = new byte[ count ];
		}
		else
		{
			localBuffer = buffer;
		}
		int stgResult = this.__activeStream.__n5feceb66ffc86f38d952786c( localBuffer, requestBytes, ref retrievedBytes );
		if ( stgResult != 0 )
		{
			throw new System.Runtime.InteropServices.ExternalException( ClipboardData.b( "MyStream_stream_read_error", 1 ), stgResult );
		}
		if ( offset > 0 )
		{
			System.Buffer.BlockCopy( localBuffer, 0, buffer, offset, ( int )retrievedBytes );
		}
		// Advanced by the count actually read, which can be less than the count asked for near the
		// end of the stream.
		this.__position += retrievedBytes;
		return ( int )retrievedBytes;
	}

	public override void Write( byte[] buffer, int offset, int count )
	{
		// CanWrite comes from the STGM_WRITE or STGM_READWRITE bits of the open mode, so a stream
		// opened read-only is refused here before any other check.
		if ( !this.CanWrite )
		{
			throw new System.ArgumentException( ClipboardData.b( "MyStream_stream_write_error", 3 ) );
		}
		if ( buffer == null )
		{
			throw new System.ArgumentNullException( ClipboardData.b( "MyStream_no_stream_data_error", 3 ) );
		}
		if ( offset < 0 )
		{
			throw new System.ArgumentOutOfRangeException( ClipboardData.b( "MyStream_stream_offset_error", 3 ) );
		}
		if ( count < 0 )
		{
			throw new System.ArgumentOutOfRangeException( ClipboardData.b( "MyStream_stream_count_error", 3 ) );
		}
		if ( buffer.Length - offset < count )
		{
			throw new System.ArgumentException( ClipboardData.b( "MyStream_stream_data_error", 3 ) );
		}
		this.__ThrowExceptionIfTransactedModeActive();

		uint bytesToWrite = ( uint )count;
		uint writtenBytes = 0;
		byte[] localBuffer;
		// As in Read, a nonzero offset is handled by copying the slice to index 0 of a new array
		// before the native write.
		if ( offset > 0 )
		{
			localBuffer = new byte[ count ];
		}
		else
		{
			localBuffer = buffer;
		}
		if ( offset > 0 )
		{
			System.Array.Copy( buffer, offset, localBuffer, 0, count );
		}
		int stgResult = this.__activeStream.Write( localBuffer, bytesToWrite, ref writtenBytes );
		if ( stgResult != 0 )
		{
			throw new System.Runtime.InteropServices.ExternalException( ClipboardData.b( "MyStream_stream_write_error", 3 ), stgResult );
		}
		this.__position += writtenBytes;
		// Writing past the end grows the cached length: length 100, position 90, 20 bytes written
		// gives position 110 and length 110.
		if ( this.__length < this.__position )
		{
			this.__length = this.__position;
		}
	}

	/// <summary>
	/// Used by the factory methods, which set the storage fields themselves.
	/// </summary>
	private CompoundStorageStream()
	{
	}

	/// <summary>
	/// Opens the compound file at filePath with dwMode and caches the names of its top-level
	/// children; no stream is open afterwards.
	/// </summary>
	public CompoundStorageStream( string filePath, STGM dwMode )
	{
		if ( filePath == null )
		{
			throw new System.ArgumentNullException( ClipboardData.b( "MyStream_file_path_error", 14 ) );
		}
		int result = NativeStorageApi.StgOpenStorage( filePath, System.IntPtr.Zero, dwMode, System.IntPtr.Zero, 0u, out this.__enclosingStorage );
		if ( result != 0 )
		{
			throw new System.Runtime.InteropServices.ExternalException( ClipboardData.b( "MyStream_Storage_open_error", 14 ) + filePath, result );
		}
		// Must follow the open, because the enumeration inside throws when no storage is set.
		this.__CleanElementStatus();
		this.__filePath = filePath;
		this.__storageMode = dwMode;
	}

	/// <summary>
	/// The stream name must already be in the cached list, matched without regard to case, or
	/// ArgumentException is thrown.
	/// </summary>
	public CompoundStorageStream( string filePath, STGM dwMode, string streamName, STGM openMode )
		: this( filePath, dwMode )
	{
		this.OpenStreamWithMode( streamName, openMode );
	}

	public CompoundStorageStream( string filePath, string streamName )
		: this( filePath, ShareDenyWriteMode, streamName, ShareExclusiveMode )
	{
	}

	public CompoundStorageStream( string filePath )
		: this( filePath, ShareDenyWriteMode )
	{
	}

	/// <summary>
	/// Opens a named stream that already exists in the parent's storage, sharing that storage
	/// object.
	/// </summary>
	public CompoundStorageStream( CompoundStorageStream compoundStream, string streamName )
		: this( compoundStream, streamName, ShareExclusiveMode )
	{
	}

	public CompoundStorageStream( CompoundStorageStream compoundStream, string streamName, STGM openModeFlags )
		: this( compoundStream, streamName, ShareExclusiveMode, false )
	{
	}

	/// <summary>
	/// createNew selects CreateStream instead of OpenStreamWithMode for the named stream.
	/// </summary>
	public CompoundStorageStream( CompoundStorageStream compoundStream, string streamName, STGM openModeFlags, bool createNew )
	{
		if ( compoundStream == null )
		{
			throw new System.ArgumentNullException( ClipboardData.b( "MyStream_Compound_Stream_error", 7 ) );
		}
		if ( compoundStream.__enclosingStorage == null )
		{
			throw new System.ArgumentException( ClipboardData.b( "MyStream_Compound_Storage_error", 7 ) );
		}
		if ( streamName == null )
		{
			throw new System.ArgumentNullException( ClipboardData.b( "MyStream_Storage_Instance_error", 7 ) );
		}
		// GetIUnknownForObject adds a reference to the pointer it returns, so the Release balances
		// it once the wrapper has been obtained.
		IntPtr interfacePtr = Marshal.GetIUnknownForObject( compoundStream.__enclosingStorage );
		this.__enclosingStorage = ( IStructuredStorage )Marshal.GetObjectForIUnknown( interfacePtr );
		Marshal.Release( interfacePtr );
		this.__storageMode = compoundStream.__storageMode;
		// The name lists are copied from the parent instead of enumerating the storage again.
		this.__storages.AddRange( compoundStream.__storages );
		this.__streams.AddRange( compoundStream.__streams );
		if ( !createNew )
		{
			this.OpenStreamWithMode( streamName, openModeFlags );
		}
		else
		{
			this.CreateStream( streamName, openModeFlags );
		}
	}

	/// <summary>
	/// Copies the bytes of stream from its current position to its end into an in-memory lock-bytes
	/// store and opens them as a compound file with openModeFlags.
	/// </summary>
	public CompoundStorageStream( Stream stream, STGM openModeFlags )
	{
		if ( stream is CompoundStorageStream )
		{
			throw new System.ArgumentException( ClipboardData.b( "MyStream_stream_param_error", 17 ) );
		}
		// true asks for the global memory to be freed when the lock-bytes store is released.
		int stgResult = NativeStorageApi.CreateILockBytesOnHGlobal( System.IntPtr.Zero, true, out this.__enclosingLockBytes );
		if ( stgResult != 0 )
		{
			throw new System.Runtime.InteropServices.ExternalException( ClipboardData.b( "MyStream_stream_not_lockbyte_error", 17 ), stgResult );
		}
		// Only what lies after the current position is taken: Length 5000 and Position 1000 give
		// 4000 bytes, written at offset 0 of the store.
		int bytesLength = ( int )( stream.Length - stream.Position );
		byte[] streamBytes = new byte[ bytesLength ];
		stream.Read( streamBytes, 0, bytesLength );
		uint pcbWritten;
		stgResult = this.__enclosingLockBytes.WriteAt( 0ul, streamBytes, ( uint )streamBytes.Length, out pcbWritten );
		if ( stgResult != 0 )
		{
			throw new System.Runtime.InteropServices.ExternalException( ClipboardData.b( "MyStream_stream_not_lockbyte_error", 17 ), stgResult );
		}
		stgResult = this.__enclosingLockBytes.__n5feceb66ffc86f38d952786c();
		if ( stgResult != 0 )
		{
			throw new System.Runtime.InteropServices.ExternalException( ClipboardData.b( "MyStream_stream_not_lockbyte_error", 17 ), stgResult );
		}
		// The storage is opened over the store just filled, so the order of steps cannot change.
		stgResult = NativeStorageApi.StgOpenStorageOnILockBytes( this.__enclosingLockBytes, null, openModeFlags, 0, 0, out this.__enclosingStorage );
		if ( stgResult != 0 )
		{
			throw new System.Runtime.InteropServices.ExternalException( ClipboardData.b( "MyStream_stream_not_lockbyte_error", 17 ), stgResult );
		}
		this.__CleanElementStatus();
		this.__storageMode = openModeFlags;
	}

	public CompoundStorageStream( Stream stream )
		: this( stream, ShareExclusiveMode )
	{
	}

	/// <summary>
	/// Because System.IDisposable is listed again in the base list, IDisposable.Dispose, and with
	/// it every using block, maps to this method.
	/// </summary>
	public new void Dispose()
	{
		// A second call returns at once; the lists set to null below are not used again.
		if ( this.__isDisposed )
		{
			return;
		}
		this.__isDisposed = true;
		// Close releases the active stream first, then the storage and lock bytes are released
		// here.
		this.Close();
		if ( this.__enclosingStorage != null )
		{
			Marshal.ReleaseComObject( ( object )this.__enclosingStorage );
			this.__enclosingStorage = null;
		}
		if ( this.__enclosingLockBytes != null )
		{
			Marshal.FinalReleaseComObject( ( object )this.__enclosingLockBytes );
			GC.SuppressFinalize( ( object )this.__enclosingLockBytes );
			this.__enclosingLockBytes = null;
		}
		this.__storageName = null;
		this.__isDisposed = true;
		this.__storages = null;
		this.__streams = null;
	}

	public void OpenStream( string name )
	{
		// Opens the stream with STGM_SHARE_EXCLUSIVE and no access bit, so it is read-only.
		this.OpenStreamWithMode( name, STGM.STGM_SHARE_EXCLUSIVE );
	}

	public void OpenStreamWithMode( string name, STGM openModeFlags )
	{
		this.__ThrowExceptionIfEnclosingStorageNull();
		if ( name == null )
		{
			throw new System.ArgumentNullException( ClipboardData.b( "MyStream_Stream_name_error", 15 ) );
		}
		bool isFound = false;
		// Lookup ignores case and replaces name with the cached spelling, so "data" finds an entry
		// stored as "Data" and opens it under "Data".
		for ( int count = 0; count < this.__streams.Count; count++ )
		{
			string current = this.__streams[ count ];
			if ( string.Compare( current, name, true ) == 0 )
			{
				isFound = true;
				name = current;
				break;
			}
		}
		if ( !isFound )
		{
			throw new System.ArgumentException( ClipboardData.b( "MyStream_substream_error", 15 ) + name );
		}
		// Only one stream is active per instance, so any stream already open is closed before it
		// is replaced.
		if ( this.__activeStream != null )
		{
			this.Close();
		}
		int result = this.__enclosingStorage.__n5feceb66ffc86f38d952786c( name, 0u, openModeFlags, 0u, out this.__activeStream );
		if ( result != 0 )
		{
			throw new System.Runtime.InteropServices.ExternalException( ClipboardData.b( "MyStream_stgresult_error", 15 ), result );
		}
		// __GetLength seeks on the stream, so it must follow the assignment of __activeStream;
		// position is then reset to 0.
		this.__length = this.__GetLength();
		this.__position = 0;
		this.__isCanWrite = ( ( openModeFlags & ( STGM.STGM_WRITE | STGM.STGM_READWRITE ) ) != 0 );
		this.__isCanSeek = ( true );
		this.__isCanRead = ( true );
		this.__isStorage = ( ( openModeFlags & STGM.STGM_TRANSACTED ) == STGM.STGM_TRANSACTED );
		this.__streamName = name;
		this.__streamMode = openModeFlags;
	}

	public CompoundStorageStream OpenStorage( string storageName )
	{
		return this.OpenStorage( storageName, STGM.STGM_SHARE_EXCLUSIVE );
	}

	/// <summary>
	/// Opens an existing child storage as a new, separate instance whose name lists are enumerated
	/// from that child; the caller must dispose it.
	/// </summary>
	public CompoundStorageStream OpenStorage( string storageName, STGM openModeFlags )
	{
		if ( storageName == null )
		{
			throw new System.ArgumentNullException( ClipboardData.b( "MyStream_storage_name_error", 12 ) );
		}
		this.__ThrowExceptionIfEnclosingStorageNull();
		IStructuredStorage activeStg;
		int stgResult = this.__enclosingStorage.__n5feceb66ffc86f38d952786c( storageName, System.IntPtr.Zero, openModeFlags, System.IntPtr.Zero, 0u, out activeStg );
		if ( stgResult != 0 )
		{
			throw new System.Runtime.InteropServices.ExternalException( ClipboardData.b( "MyStream_stgresult_error", 12 ) + storageName, stgResult );
		}
		CompoundStorageStream retStorage = new CompoundStorageStream();
		retStorage.__enclosingStorage = activeStg;
		retStorage.__storageName = storageName;
		retStorage.__CleanElementStatus();
		retStorage.__storageMode = openModeFlags;
		return retStorage;
	}

	public CompoundStorageStream CreateStorage( string storageName )
	{
		return this.CreateStorageWithMode( storageName, CreateMode );
	}

	/// <summary>
	/// Creates a child storage with openModeFlags and returns it as a new instance; the name is
	/// added to this instance's storage list so that ContainsStorage sees it at once.
	/// </summary>
	public CompoundStorageStream CreateStorageWithMode( string storageName, STGM openModeFlags )
	{
		if ( storageName == null )
		{
			throw new System.ArgumentNullException( ClipboardData.b( "MyStream_storage_error", 18 ) );
		}
		this.__ThrowExceptionIfEnclosingStorageNull();
		IStructuredStorage enclosingStorage;
		int stgResult = this.__enclosingStorage.__n5feceb66ffc86f38d952786c( storageName, openModeFlags, 0u, 0u, out enclosingStorage );
		if ( stgResult != 0 )
		{
			throw new System.Runtime.InteropServices.ExternalException( ClipboardData.b( "MyStream_MCS_error", 18 ) + storageName, stgResult );
		}
		CompoundStorageStream retVal = new CompoundStorageStream();
		retVal.__enclosingStorage = enclosingStorage;
		retVal.__storageName = storageName;
		retVal.__CleanElementStatus();
		retVal.__storageMode = openModeFlags;
		this.__storages.Add( storageName );
		return retVal;
	}

	public void CreateStream( string name )
	{
		this.CreateStream( name, CreateMode );
	}

	/// <summary>
	/// Makes the new stream the active one with position 0; the name lists are then rebuilt from
	/// the storage enumeration.
	/// </summary>
	public void CreateStream( string name, STGM openModeFlags )
	{
		int result = this.__enclosingStorage.__n5feceb66ffc86f38d952786c( name, openModeFlags, 0u, 0u, ref this.__activeStream );
		if ( result != 0 )
		{
			throw new System.Runtime.InteropServices.ExternalException( ClipboardData.b( "MyStream_Substream_error", 18 ), result );
		}
		this.__streamName = name;
		this.__streams.Add( name );
		this.__position = 0;
		this.__isCanWrite = ( ( openModeFlags & ( STGM.STGM_WRITE | STGM.STGM_READWRITE ) ) != 0 );
		this.__isCanSeek = ( true );
		this.__isCanRead = ( true );
		this.__isStorage = ( ( openModeFlags & STGM.STGM_TRANSACTED ) == STGM.STGM_TRANSACTED );
		this.__CleanElementStatus();
	}

	/// <summary>
	/// Copies the whole lock-bytes store, not the active stream, so only instances built from a
	/// Stream or by CreateInMemory can use it.
	/// </summary>
	public new void CopyTo( Stream otherStream )
	{
		if ( otherStream == null )
		{
			throw new System.ArgumentNullException( ClipboardData.b( "MyStream_no_stream_data_error", 1 ) );
		}
		if ( this.__enclosingLockBytes == null )
		{
			throw new System.ArgumentNullException( ClipboardData.b( "MyStream_LockByte_notimp_error", 1 ) );
		}
		byte[] buffer = new byte[ OLE_HRESULT_BUF_SIZE ];
		long readCount = 0;
		while ( true )
		{
			uint bytesActuallyRead;
			int result = this.__enclosingLockBytes.__n5feceb66ffc86f38d952786c( ( ulong )readCount, buffer, OLE_HRESULT_BUF_SIZE, out bytesActuallyRead );
			if ( result != 0 )
			{
				throw new System.Runtime.InteropServices.ExternalException( ClipboardData.b( "MyStream_stream_read_error", 1 ), result );
			}
			otherStream.Write( buffer, 0, ( int )bytesActuallyRead );
			// A short chunk ends the copy: 70000 bytes give chunks of 32768, 32768 and 4464; for
			// exactly 65536 a third read returns 0 and writes nothing before returning.
			if ( bytesActuallyRead < OLE_HRESULT_BUF_SIZE )
			{
				return;
			}
			readCount += OLE_HRESULT_BUF_SIZE;
		}
	}

	/// <summary>
	/// Returns the cached spelling of a stream name matched without regard to case, or null when
	/// none matches; null or empty input throws.
	/// </summary>
	public string FindStreamName( string fileName )
	{
		if ( fileName == null )
		{
			throw new ArgumentNullException( ClipboardData.b( "MyStream_filename_error", 15 ) );
		}
		if ( fileName.Length == 0 )
		{
			throw new ArgumentException( ClipboardData.b( "MyStream_args_error", 15 ) );
		}
		int length = this.__streams.Count;
		for ( int count = 0; count < length; count++ )
		{
			string current = this.__streams[ count ];
			if ( string.Compare( current, fileName, true ) == 0 )
			{
				return current;
			}
		}
		return null;
	}

	/// <summary>
	/// Unlike FindStreamName, matching here is case-sensitive and null or empty input gives false
	/// instead of throwing.
	/// </summary>
	public bool ContainsStream( string fileName )
	{
		if ( fileName == null )
		{
			return false;
		}
		if ( fileName.Length == 0 )
		{
			return false;
		}
		int length = this.__streams.Count;
		for ( int count = 0; count < length; count++ )
		{
			if ( this.__streams[ count ].Equals( fileName ) )
			{
				return true;
			}
		}
		return false;
	}

	public bool ContainsStorage( string fileName )
	{
		if ( fileName == null )
		{
			return false;
		}
		if ( fileName.Length == 0 )
		{
			return false;
		}
		int length = this.__storages.Count;
		for ( int count = 0; count < length; count++ )
		{
			if ( this.__storages[ count ].Equals( fileName ) )
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Hands the name to the storage's __n5feceb66ffc86f38d952786c and returns its result code
	/// without checking it.
	/// </summary>
	public int ValidateName( string fileName )
	{
		return this.__enclosingStorage.__n5feceb66ffc86f38d952786c( fileName );
	}

	/// <summary>
	/// sourceStorage must carry a storage name, which only OpenStorage and CreateStorageWithMode
	/// set; a child of that name is created in, or opened from, destinationStorage and passed to
	/// the source storage's method.
	/// </summary>
	public static void TransFileStream( CompoundStorageStream sourceStorage, CompoundStorageStream destinationStorage )
	{
		if ( sourceStorage == null )
		{
			throw new System.ArgumentNullException( ClipboardData.b( "MyStream_Src_Storage_error", 10 ) );
		}
		if ( destinationStorage == null )
		{
			throw new System.ArgumentNullException( ClipboardData.b( "MyStream_Dest_Storage_error", 10 ) );
		}
		string pwcsName = sourceStorage.GetStorageName();
		if ( pwcsName == null )
		{
			throw new System.ArgumentException( ClipboardData.b( "MyStream_Src_Storage_error", 10 ) );
		}
		// ContainsStorage is case-sensitive, so a name differing only in case goes to
		// CreateStorage.
		bool isStoragePresent = destinationStorage.ContainsStorage( pwcsName );
		CompoundStorageStream substorage;
		if ( !isStoragePresent )
		{
			substorage = destinationStorage.CreateStorage( pwcsName );
		}
		else
		{
			substorage = destinationStorage.OpenStorage( pwcsName );
		}
		// The child instance is disposed here, after the destination storage's method has been
		// called with 0.
		using ( substorage )
		{
			sourceStorage.GetStorage().__n5feceb66ffc86f38d952786c( 0u, System.IntPtr.Zero, System.IntPtr.Zero, substorage.GetStorage() );
			destinationStorage.GetStorage().__n5feceb66ffc86f38d952786c( 0u );
		}
	}

	/// <summary>
	/// Creates a compound file with CreateMode, replacing any file at filePath; the instance
	/// returned has empty name lists, no file path and no storage name.
	/// </summary>
	public static CompoundStorageStream CreateDocfile( string filePath )
	{
		IStructuredStorage enclosingStorage;
		int stgResult = NativeStorageApi.StgCreateDocfile( filePath, CreateMode, 0u, out enclosingStorage );
		if ( stgResult != 0 )
		{
			throw new System.Runtime.InteropServices.ExternalException( ClipboardData.b( "MyStream_Storage_create_error", 1 ), stgResult );
		}
		CompoundStorageStream retVal = new CompoundStorageStream();
		retVal.__enclosingStorage = enclosingStorage;
		return retVal;
	}

	/// <summary>
	/// Builds a new, empty compound file in global memory and keeps the lock-bytes store, so CopyTo
	/// can later write its bytes out.
	/// </summary>
	public static CompoundStorageStream CreateInMemory()
	{
		IRawByteStore lockBytes;
		IStructuredStorage enclosingStorage;
		int stgResult = NativeStorageApi.CreateILockBytesOnHGlobal( System.IntPtr.Zero, true, out lockBytes );
		if ( stgResult != 0 )
		{
			throw new System.Runtime.InteropServices.ExternalException( ClipboardData.b( "MyStream_stream_not_lockbyte_error", 9 ), stgResult );
		}
		stgResult = NativeStorageApi.StgCreateDocfileOnILockBytes( lockBytes, CreateMode, 0, out enclosingStorage );
		if ( stgResult != 0 )
		{
			throw new System.Runtime.InteropServices.ExternalException( ClipboardData.b( "MyStream_stream_not_lockbyte_error", 9 ), stgResult );
		}
		CompoundStorageStream retVal = new CompoundStorageStream();
		retVal.__enclosingStorage = enclosingStorage;
		retVal.__enclosingLockBytes = lockBytes;
		return retVal;
	}

	private void __ThrowExceptionIfEnclosingStorageNull()
	{
		if ( this.__enclosingStorage == null )
		{
			throw new ArgumentNullException( ClipboardData.b( "enclosingStorage", 3 ), ClipboardData.b( "MyStream_substorage_error", 3 ) );
		}
	}

	/// <summary>
	/// Throws when no stream is active, whatever the mode.
	/// </summary>
	private void __ThrowExceptionIfTransactedModeActive()
	{
		if ( this.__activeStream == null )
		{
			throw new ArgumentNullException( ClipboardData.b( "ActiveStream", 2 ), ClipboardData.b( "MyStream_stream_nodata_error", 2 ) );
		}
	}

	/// <summary>
	/// Saves the current position, seeks to the end to learn the length, then seeks back, so the
	/// cached position is left as it was.
	/// </summary>
	private long __GetLength()
	{
		this.__ThrowExceptionIfTransactedModeActive();
		long saveStreamPosition = Seek( 0, System.IO.SeekOrigin.Current );
		long retVal = Seek( 0, System.IO.SeekOrigin.End );
		Seek( saveStreamPosition, System.IO.SeekOrigin.Begin );
		return retVal;
	}

	/// <summary>
	/// Collects names into a new list passed as the callback state, leaving the cached lists
	/// unchanged.
	/// </summary>
	private System.Collections.Generic.List< string > __GetTransactedStreams()
	{
		List<string> retVal = new List<string>();
		this.DoCallBack( new EntryVisitor( this.__StatStreams ), retVal );
		return retVal;
	}

	private System.Collections.Generic.List< string > __GetTransactedStorages()
	{
		List<string> retVal = new List<string>();
		this.DoCallBack( new EntryVisitor( this.__StatStorages ), retVal );
		return retVal;
	}

	/// <summary>
	/// Clears both cached lists and refills them in one enumeration; the storage must be set first.
	/// </summary>
	private void __CleanElementStatus()
	{
		this.__storages.Clear();
		this.__streams.Clear();
		DoCallBack(
			new EntryVisitor( __CleanStatus ),
			null );
	}

	private void __StatStreams( StorageStat myStat, object instance )
	{
		if ( myStat.Type == STGTY.STGTY_STREAM )
		{
			((List<string>)instance).Add( myStat.Name );
		}
	}

	private void __StatStorages( StorageStat myStat, object instance )
	{
		if ( myStat.Type == STGTY.STGTY_STORAGE )
		{
			((List<string>)instance).Add( myStat.Name );
		}
	}

	/// <summary>
	/// The null checks cover the lists being set to null by Dispose.
	/// </summary>
	private void __CleanStatus( StorageStat myStat, object instance )
	{
		if ( myStat.Type == STGTY.STGTY_STREAM )
		{
			if ( this.__streams != null )
			{
				this.__streams.Add( myStat.Name );
			}
		}
		else if ( myStat.Type == STGTY.STGTY_STORAGE )
		{
			if ( this.__storages != null )
			{
				this.__storages.Add( myStat.Name );
			}
		}
	}

	/// <summary>
	/// Walks the direct children of the storage one entry at a time, passing each StorageStat and
	/// instance to cbf.
	/// </summary>
	private void DoCallBack( EntryVisitor cbf, object instance )
	{
		if ( cbf == null )
		{
			throw new System.ArgumentNullException( ClipboardData.b( "MyStream_instance_error", 0 ) );
		}
		this.__ThrowExceptionIfEnclosingStorageNull();
		IEnumStatHandle enumStat = null;
		int result = this.__enclosingStorage.__n5feceb66ffc86f38d952786c( 0u, IntPtr.Zero, 0u, ref enumStat );
		if ( result != 0 )
		{
			throw new System.Runtime.InteropServices.ExternalException( ClipboardData.b( "MyStream_enum_error", 0 ), result );
		}
		if ( enumStat == null )
		{
			throw new System.SystemException( ClipboardData.b( "MyStream_enum_error", 0 ) );
		}
		// The enumerator is reset before the first fetch so that the walk starts at the first
		// entry.
		result = enumStat.__n5feceb66ffc86f38d952786c();
		if ( result != 0 )
		{
			throw new System.Runtime.InteropServices.ExternalException( ClipboardData.b( "MyStream_enum_reset_error", 0 ), result );
		}
		StorageStat stat = default( StorageStat );
		uint countFetched = 0;
		result = enumStat.__n5feceb66ffc86f38d952786c( 1u, ref stat, ref countFetched );
		// Result 1 (S_FALSE) or a fetch of zero entries ends the walk; any result above 1 or below
		// 0 throws ExternalException.
		while ( result == 0 && countFetched == 1u )
		{
			cbf( stat, instance );
			result = enumStat.__n5feceb66ffc86f38d952786c( 1u, ref stat, ref countFetched );
		}
		if ( result > 1 || result < 0 )
		{
			throw new System.Runtime.InteropServices.ExternalException( ClipboardData.b( "MyStream_enum_next_error", 0 ), result );
		}
		if ( enumStat != null )
		{
			Marshal.FinalReleaseComObject( ( object )enumStat );
			GC.SuppressFinalize( ( object )enumStat );
			enumStat = null;
		}
	}

	/// <summary>
	/// Callback for DoCallBack, which receives one enumerated entry and the state object handed to
	/// DoCallBack.
	/// </summary>
	internal delegate void EntryVisitor( StorageStat myStat, object instance );
}
