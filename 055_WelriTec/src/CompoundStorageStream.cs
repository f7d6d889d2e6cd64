/*
 * Wraps a COM structured-storage (compound file) object and one of its streams as a .NET Stream. A
 * storage is opened from a file path, built from the remaining bytes of another Stream copied into
 * HGlobal-backed lock bytes, shared from a parent instance, or made by the static factories. The
 * names of the child streams and storages are cached in two lists by enumerating the storage. One
 * stream at a time is opened or created on that storage, and Read, Write, Seek and SetLength go
 * through it while position and length are tracked locally. Close commits and releases the stream,
 * and Dispose also releases the storage and lock bytes.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using IO = System.IO;
using Spire.CompoundFile.Doc.Native;

// @cond DOXYGEN_EXCLUDE
internal class CompoundStorageStream : IO.Stream, IDisposable
{
	/// <summary>
	/// Stays -1 until OpenStream measures the stream; after that, Write grows it and SetLength sets
	/// it.
	/// </summary>
	private Int64 streamLength = -1;
	public const STGM ShareDenyWrite=STGM.STGM_SHARE_DENY_WRITE;
	public const STGM ShareExclusive=STGM.STGM_SHARE_EXCLUSIVE;
	/// <summary>
	/// Default mode for CreateStorage, CreateStream and the docfile factories; STGM_CREATE makes an
	/// existing element with the same name be replaced rather than fail.
	/// </summary>
	public const STGM CreateNewExclusive=STGM.STGM_READWRITE|STGM.STGM_SHARE_EXCLUSIVE|STGM.STGM_CREATE;
	public const STGM ReadWriteExclusive=STGM.STGM_READWRITE|STGM.STGM_SHARE_EXCLUSIVE;
	public const STGM DirectReadShared=STGM.STGM_SHARE_DENY_NONE|STGM.STGM_DIRECT_SWMR;
	/// <summary>
	/// Chunk size CopyTo uses for each ReadAt from the lock bytes.
	/// </summary>
	private const Int32 BufferSize=1024*32;

	private IComStream stream;
	private IComStorage storage;
	private Boolean disposed;
	private Boolean canRead;
	private Boolean canWrite;
	private Boolean canSeek;
	private Boolean transacted;
	private String sourcePath;
	private String streamName;
	private String storageName;
	private STGM storageMode;
	private STGM streamMode;
	/// <summary>
	/// Mirrors the native seek pointer; Seek, Read and Write update it from their results instead
	/// of querying the stream each time.
	/// </summary>
	private Int64 position;
	/// <summary>
	/// Filled by RefreshElements and appended by CreateStorage; OpenStream, FindStreamName,
	/// HasStream and HasStorage search these lists, not the storage itself.
	/// </summary>
	private List<String> streamNames = new  List<String> ();
	private List<String> storageNames = new  List<String> ();
	private IComLockBytes lockBytes;

	public override Boolean CanRead
	{
		get
		{
			return canRead;
		}
	}

	public override Boolean CanSeek
	{
		get
		{
			return canSeek;
		}
	}

	public override Boolean CanWrite
	{
		get
		{
			return canWrite;
		}
	}

	public Boolean IsTransacted
	{
		get
		{
			return transacted;
		}
	}

	public override Int64 Length
	{
		get
		{
			return streamLength;
		}
	}

	public override Int64 Position
	{
		get
		{
			return position;
		}
		set
		{
			Seek(value,IO.SeekOrigin.Begin);
		}
	}

	public String[] StreamNames
	{
		get
		{
			return streamNames.ToArray();
		}
	}

	public String[] StorageNames
	{
		get
		{
			return storageNames.ToArray();
		}
	}

    public IComStorage StorageHandle 
	{ 
		get
		{
			return storage;
		}			
	}

	public IComStream StreamHandle 
	{ 
		get
		{
			return stream;
		}			
	}

	public string StreamName
    {
		get
		{
			return streamName;
		}
    }

		public string StorageName
    {
		get
		{
			return storageName;
		}
    }

	public IComLockBytes LockBytesHandle 
	{ 
		get
		{
			return lockBytes;
		}			
	}

	public string SourcePath
	{ 
		get
		{
			return sourcePath;
		}			
	}

	/// <summary>
	/// Used by the factory methods, which assign storage and other fields directly after
	/// construction.
	/// </summary>
	CompoundStorageStream() 
	{}

	public CompoundStorageStream( String path,	STGM mode)
	{
		Int32 result;
		if(path==null)
			throw new ArgumentNullException("ᜐa");
		result=NativeStorageApi.StgOpenStorage(path,IntPtr.Zero,mode,IntPtr.Zero,0,out storage);
		if(result!=0)
			throw new ExternalException("ᜑa"+path,result);
		// Needs storage to be set already, because enumeration goes through it.
		RefreshElements();
		sourcePath=path;
		storageMode=mode;
	}

	public CompoundStorageStream( String path,	STGM mode,
	             String name,	STGM 
	             streamAccess)
		:this(path,mode)
	{
		// OpenStream throws unless the name is in the stream list that RefreshElements just
		// filled.
		OpenStream(name,streamAccess);
	}

	/// <summary>
	/// STGM_READ is zero, so both modes here are read-only and the opened stream reports CanWrite
	/// false.
	/// </summary>
	public CompoundStorageStream( 
		String path,	
		String name
	) : this(path,ShareDenyWrite,name,ShareExclusive) 
	{}

	public CompoundStorageStream( String path)	:
		this(path,ShareDenyWrite)
	{}

	public CompoundStorageStream( CompoundStorageStream parent, 
	             String name)
		:this(parent,name,ShareExclusive)
	{
	}

	public CompoundStorageStream( CompoundStorageStream parent, 
	             String name, 
	             STGM mode)
		:this(parent,name,ShareExclusive,false)
	{
	}

	public CompoundStorageStream( CompoundStorageStream parent, 
	             String name, 
	             STGM mode, 
	             Boolean create)
	{
		if (parent == null)
			throw new ArgumentNullException("ᜑa");
		if (parent.storage == null)
			throw new ArgumentException("ᜑa");
		if (name == null)
			throw new ArgumentNullException("sprᜋ");
		// Reaches the parent's storage through its IUnknown pointer; Release drops the extra
		// reference that GetIUnknownForObject added.
		IntPtr unknown = Marshal.GetIUnknownForObject(parent.storage);
		storage = (IComStorage)Marshal.GetObjectForIUnknown(unknown);
		Marshal.Release(unknown);
		storageMode = parent.storageMode;
		// Copies the parent's cached names so OpenStream can find the stream without enumerating
		// again.
		storageNames.AddRange(parent.storageNames);
		streamNames.AddRange(parent.streamNames);
		if (create)
		{
			CreateStream(name,mode);
			return;
		}
		OpenStream(name,mode);
	}

	public CompoundStorageStream(
		IO.Stream source, 
		STGM mode)
	{
		Int32 result;
		if(source is CompoundStorageStream)
			throw new ArgumentException("ᜑa");
		// Passing true asks for the HGlobal memory to be freed when the lock bytes object is
		// released.
		result=NativeStorageApi.CreateILockBytesOnHGlobal(IntPtr.Zero,true,out lockBytes);
		if(result!=0)
			throw new ExternalException("ᜑa", result);
		// Only the bytes from the source's current position to its end are taken; the loop repeats
		// because Read may return fewer bytes than asked.
		Int32 count = (Int32)(source.Length - source.Position);
		Byte[] data = new Byte[count];
		Int32 total = 0;
		while(total<count)
		{
			Int32 read = source.Read(data,total,count-total);
			if(read<=0)
				break;
			total+=read;
		}
		result=lockBytes.WriteAt(0,data,(UInt32)data.Length,out UInt32 written);
		if(result!=0)
			throw new ExternalException("ᜑa",result);
		result=lockBytes.Flush();
		if(result!=0)
			throw new ExternalException("ᜑa",result);
		// Parses the bytes just written into the lock bytes as a compound file.
		result=NativeStorageApi.StgOpenStorageOnILockBytes(lockBytes,null,mode,0,0,out storage);
		if(result!=0)
			throw new ExternalException("ᜑa",result);
		RefreshElements();
		storageMode=mode;
	}

	public CompoundStorageStream(
		IO.Stream source
	)	:
		this(source,ShareExclusive)
	{}

		/// <summary>
		/// Close runs first so the open stream is committed before the storage and lock bytes are
		/// released. Afterwards the name lists are null, which CollectElement checks for.
		/// </summary>
		public new void Dispose()
	{
		if(disposed)
			return;
		disposed=true;
		Close();
        if (storage != null)
        {
            Marshal.ReleaseComObject(storage);
            storage = null;
        }
            if (lockBytes != null)
        {
			Marshal.FinalReleaseComObject(lockBytes);
			GC.SuppressFinalize(lockBytes);
			lockBytes = null;
		}
		if ( storageName != null ) { 
			storageName = null;
		}
		disposed = true; 
		storageNames = null; 
		streamNames = null; 
	}

	public void OpenStream(String name)
	{
		OpenStream(name,ShareExclusive);
	}

	public void OpenStream(String name, STGM mode)
	{
		Boolean found = false;
		EnsureStorage();
		if (name == null)
			throw new ArgumentNullException("ᜑa");
		// Matching ignores case, and the spelling stored in the list replaces the caller's before
		// the native open.
		for (Int32 index = 0; index < streamNames.Count; index++)
		{
			String existing = streamNames[index];
			if (String.Compare(existing, name, true) == 0)
			{
				found = true;
				name = existing;
				break;
			}
		}
		if (!found)
			throw new ArgumentException("ᜑa"+name);
		// Only one stream is held at a time, so a current one is committed and released through
		// Close first.
		if (stream != null)
			Close();
		Int32 result= storage.OpenStream(name,0,mode,0,out stream);
		if(result!=0)
			throw new ExternalException("ᜑa",result);
		streamLength=GetStreamLength();
		position=0;
		// The low two STGM bits hold the access mode. For example, STGM_READWRITE (2) & 3 = 2
		// makes the stream writable, while ShareExclusive alone gives 0 and read-only.
		canWrite=((Int32)mode&3)>0;
		canSeek=true;
		canRead=true;
		transacted=((Int32)mode&(Int32)STGM.STGM_TRANSACTED)>0;
		streamName = name;
		streamMode = mode;
	}

	public CompoundStorageStream OpenStorage(String name)
	{
		return OpenStorage(name,ShareExclusive);
	}

	public CompoundStorageStream OpenStorage(String name, STGM mode)
	{
		Int32 result;
		if(name==null)
			throw new ArgumentNullException("ᜑa");
		EnsureStorage();
		// The returned instance owns the child storage and gets its own name lists; this
		// instance's lists are not changed.
		result=storage.OpenStorage(name,IntPtr.Zero,mode,IntPtr.Zero,0,out IComStorage child);
		if(result!=0)
			throw new ExternalException("ᜑa"+name,result);
		var opened = new CompoundStorageStream();
		opened.storage = child;
		opened.storageName = name;
		opened.RefreshElements();
		opened.storageMode = mode;
		return opened;
	}

	public CompoundStorageStream CreateStorage(String name)
	{
		return CreateStorage(name,CreateNewExclusive);
	}

	public CompoundStorageStream CreateStorage(String name, STGM mode)
	{
		Int32 result;
		if(name==null)
			throw new ArgumentNullException("ᜑa");
		EnsureStorage();
		result=storage.CreateStorage(name,mode,0u,0u,out IComStorage child);
		if(result!=0)
			throw new ExternalException("ᜑa"+name,result);
		var created = new CompoundStorageStream();
		created.storage = child;
		created.storageName = name;
		child = null;
		created.RefreshElements();
		created.storageMode = mode;
		// Recording the name lets HasStorage see the new child without enumerating again.
		storageNames.Add(name);
		return created;
	}

	public void CreateStream(String name)
	{
		CreateStream(name,CreateNewExclusive);
	}

	public void CreateStream(String name , STGM mode)
	{
		Int32 result=storage.CreateStream(name,mode,0,0,ref stream);
		if(result!=0)
			throw new ExternalException("ᜑa",result);
		streamName = name;
		streamNames.Add(name);
		position=0;
		canWrite=((Int32)mode&3)>0;
		canSeek=true;
		canRead=true;
		transacted=((Int32)mode&(Int32)STGM.STGM_TRANSACTED)>0;
		// Rebuilds both name lists from the storage now that the new stream exists.
		RefreshElements();
	}

	/// <summary>
	/// Copies the raw lock-bytes contents, which is the whole compound file image and not the open
	/// stream, so it works only for instances built on lock bytes. A short read ends the loop. For
	/// example, 70000 bytes are read as 32768, 32768 and then 4464. An exact multiple such as 65536
	/// ends with a third read of zero bytes.
	/// </summary>
	public new void CopyTo(IO.Stream destination)
	{
		Byte[] buffer = null;
		Int64 offset = 0;
		Int32 result = 0;
		UInt32 read;
		if(destination==null)
			throw new ArgumentNullException("ᜑa");
		if (lockBytes == null)
			throw new ArgumentNullException("ᜑa");
		buffer = new Byte[BufferSize];
		while(true)
		{
			result=lockBytes.ReadAt((UInt64)offset,buffer,(UInt32)BufferSize,out read);
			if(result!=0)
				throw new ExternalException("ᜑa",result) ;
			destination.Write(buffer,0,(Int32)read);
			if(read<BufferSize)
				break;
			offset += BufferSize;
		}
	}

	/// <summary>
	/// Matches without regard to case and returns the stored spelling, or null when nothing
	/// matches. HasStream and HasStorage compare case-sensitively.
	/// </summary>
	public String FindStreamName(String name)
	{
		if(name==null)
			throw new ArgumentNullException("ᜑa");
		if(name.Length==0)
			throw new ArgumentException("ᜑa");
		for (Int32 index = 0; index < streamNames.Count; index++)
		{
			String existing = streamNames[index];
			if (String.Compare(existing, name, true) == 0)
				return existing;
		}
		return null;
	}

	public Boolean HasStream(String name)
	{
		if(name==null || name.Length==0)
			return false;
		for (Int32 index = 0; index < streamNames.Count; index++)
		{
			if (streamNames[index].Equals(name))
				return true;
		}
		return false;
	}

	public Boolean HasStorage(String name)
	{
		if(name==null || name.Length==0)
			return false;
		for (Int32 index = 0; index < storageNames.Count; index++)
		{
			if (storageNames[index].Equals(name))
				return true;
		}
		return false;
	}

	/// <summary>
	/// Returns the native HRESULT instead of throwing, and the cached name lists are left as they
	/// are.
	/// </summary>
	public Int32 DestroyElement(String name)
	{
		return storage.DestroyElement(name);
	}

	/// <summary>
	/// Needs a source made by OpenStorage or CreateStorage, since only those set StorageName. The
	/// storage's contents are copied into a same-named child of target, which is opened or created
	/// first, and target is then committed.
	/// </summary>
	public static void CopyElements(CompoundStorageStream source, CompoundStorageStream target)
	{
		if(source==null)
			throw new ArgumentNullException("ᜑa");
		if(target==null)
			throw new ArgumentNullException("ᜑa");
		String name = source.StorageName;
		if(name==null)
			throw new ArgumentException("ᜑa");
		using (CompoundStorageStream child = target.HasStorage(name) ? target.OpenStorage(name) : target.CreateStorage(name))
		{
			source.StorageHandle.CopyTo(0u,IntPtr.Zero,IntPtr.Zero,child.StorageHandle);
			target.StorageHandle.Commit(0u);
		}
	}

	public static CompoundStorageStream CreateDocfile(String path)
	{
		// The returned instance has empty name lists and no SourcePath.
		Int32 result=NativeStorageApi.StgCreateDocfile(path,CreateNewExclusive,0u,out IComStorage created);
		if(result!=0)
			throw new ExternalException("ᜑa",result);
		var document = new CompoundStorageStream();
		document.storage = created;
		return document;
	}

	public static CompoundStorageStream CreateInMemory()
	{
		Int32 result=NativeStorageApi.CreateILockBytesOnHGlobal(IntPtr.Zero,true,out IComLockBytes memory);
		if(result!=0)
			throw new ExternalException("ᜑa",result);
		result=NativeStorageApi.StgCreateDocfileOnILockBytes(memory,CreateNewExclusive,0,out IComStorage created);
		if(result!=0)
			throw new ExternalException("ᜑa",result);
		var document = new CompoundStorageStream();
		document.storage = created;
		// Keeping the lock bytes lets CopyTo export the finished file image later.
		document.lockBytes = memory;
		return document;
	}

	/// <summary>
	/// Commits the stream before releasing it. The storage stays open, so another stream can be
	/// opened afterwards.
	/// </summary>
	public override void Close()
	{
		base.Close();
		if ( stream != null ) { 
			stream.Commit(0u);
			Marshal.FinalReleaseComObject(stream);
			GC.SuppressFinalize(stream);
			stream = null;
		}
		streamName = null;
	}

	public override void Flush()
	{
		Commit(STGC.STGC_DEFAULT);
		if(lockBytes!=null)
			lockBytes.Flush();
	}

	/// <summary>
	/// The stream is committed only if OpenStream recorded a transacted mode; the storage is
	/// committed in every case.
	/// </summary>
	public virtual void Commit(STGC flags)
	{ 
		Int32 result;
		if ((streamMode & STGM.STGM_TRANSACTED) == STGM.STGM_TRANSACTED)
		{
			EnsureStream();
			result = stream.Commit((UInt32)flags);
			if (result != 0)
				throw new ExternalException("ᜑa", result);
		}
		storage.Commit((UInt32)flags);
 	} 

	/// <summary>
	/// Does nothing unless the stream was opened transacted.
	/// </summary>
	public virtual void Revert () 
	{ 
		Int32 result;
		if ((streamMode & STGM.STGM_TRANSACTED) == STGM.STGM_TRANSACTED)
		{
			EnsureStream();
            result = stream.Revert();
		}
		else
            return;
		if (result != 0)
			throw new ExternalException("ᜑa", result);
	}

	public override Int64 Seek(Int64 offset, IO.SeekOrigin origin)
	{
		EnsureStream();
		// The new position comes from the native seek result, so it reflects what the stream
		// actually did with the offset.
		Int32 result=stream.Seek(offset,origin,out Int64 newPosition);
		if(result!=0)
			throw new ExternalException("ᜑa",result);
		position=newPosition;
		return position;
	}

	public override void SetLength(Int64 value)
	{
		EnsureStream();
		Int32 result=stream.SetSize((UInt64)value);
		if(result!=0)
			throw new ExternalException("ᜑa",result);
		streamLength = value;
	}

	public override Int32 Read(
		Byte[] buffer, 
		Int32 offset, 
		Int32 count
	)
	{
		Byte[]target;
		UInt32 bytesRead ;
		UInt32 toRead;
		if(buffer==null)
			throw new ArgumentNullException("ᜑa");
		if(offset<0)
			throw new ArgumentOutOfRangeException("ᜑa");
		if(count<0)
			throw new ArgumentOutOfRangeException("ᜑa");
		if(buffer.Length-offset<count)
			throw new ArgumentException("ᜑa");
		EnsureStream();
		// End of stream is decided from the cached length, not by asking the native stream.
		if(streamLength==position)
			return 0;
		bytesRead=0;
		toRead=(UInt32)count;
		// The native Read fills an array from index 0, so a nonzero offset goes through a
		// temporary array. For example, offset 10 and count 100 read into a 100-byte array that is
		// then copied to buffer[10] onward.
		if(offset>0)
			target=new Byte[count];
		else 
			target=buffer;
		Int32 result=stream.Read(target,toRead,ref bytesRead);
		if(result!=0)
			throw new ExternalException("ᜑa",result);
		if(offset>0)
			Buffer.BlockCopy(target,0,buffer,offset, (Int32)bytesRead);
		position+= bytesRead;
		return (Int32)bytesRead;
	}

	public override void Write(
		Byte[] buffer, 
		Int32 offset, 
		Int32 count
	)
	{
		UInt32 toWrite;
		UInt32 written;
		Byte[]source;
		if(!CanWrite)
			throw new ArgumentException("ᜑa");
		if(buffer==null)
			throw new ArgumentNullException("ᜑa");
		if(offset<0)
			throw new ArgumentOutOfRangeException("ᜑa");
		if(count<0)
			throw new ArgumentOutOfRangeException("ᜑa");
		if(buffer.Length-offset<count)
			throw new ArgumentException("ᜑa");
		EnsureStream();
		toWrite=(UInt32)count;
		written=0;
		// Copies the slice out for the same reason, because the native Write takes bytes from
		// index 0.
		if(offset>0)
		{
			source=new Byte[count];
			Array.Copy(buffer,offset,source,0,count);
		}
		else 
			source=buffer;
		Int32 result=stream.Write(source,toWrite,ref written);
		if(result!=0)
			throw new ExternalException("ᜑa",result);
		position+=written;
		// For example, with length 50 and position 40, writing 20 bytes gives position 60 and
		// length 60.
		if(position>streamLength)
			streamLength=position;
	}

	private void EnsureStorage()
	{
		if(storage==null)
			throw new ArgumentNullException("ᜑa","ᜑa");
	}

	private void EnsureStream()
	{
		if(stream==null)
			throw new ArgumentNullException("ᜑa","ᜑa");
	}

	/// <summary>
	/// Seek also rewrites the position field, so the last Seek restores both the native pointer and
	/// the field before the end offset is returned.
	/// </summary>
	private Int64 GetStreamLength()
	{
		EnsureStream();
		Int64 current=Seek(0,IO.SeekOrigin.Current);
		Int64 end=Seek(0,IO.SeekOrigin.End);
		Seek(current,IO.SeekOrigin.Begin);
		return end;
	}

	/// <summary>
	/// Both lists are cleared first, so they reflect only what the storage currently enumerates.
	/// </summary>
	private void RefreshElements()
	{
		storageNames.Clear();
		streamNames.Clear();
		EnumerateElements(new ElementVisitor(CollectElement),null);
	}

	private void CollectElement(StatEntry entry, Object state)
	{
		if(entry.Type==STGTY.STGTY_STREAM)
		{
			if(streamNames!=null)
				streamNames.Add(entry.Name);
		}
		else if(entry.Type==STGTY.STGTY_STORAGE)
		{
			if(storageNames!=null)
				storageNames.Add(entry.Name);
		}
	}

	private void EnumerateElements(ElementVisitor visitor, Object state)
	{
		IStatEnumerator enumerator;
		Int32 result;
		if(visitor==null)
			throw new ArgumentNullException("ᜑa");
		EnsureStorage();
		enumerator=null;
		// Reset restarts the enumerator at the first element before the first Next.
		result=storage.EnumElements(0,IntPtr.Zero,0,ref enumerator);
		if(result!=0)
			throw new ExternalException("ᜑa",result);
		if(enumerator==null)
			throw new SystemException("ᜑa");
		result=enumerator.Reset();
		if(result!=0)
			throw new ExternalException("ᜑa",result);
		StatEntry entry=default(StatEntry);
		UInt32 fetched=0;
		// Next returns 0 when it fetched one entry and 1 (S_FALSE) at the end, so only other
		// results are treated as errors below.
		result=enumerator.Next(1,ref entry,ref fetched);
		while(result==0 && fetched==1)
		{
			visitor(entry,state);
			result=enumerator.Next(1,ref entry,ref fetched);
		}
		if(result>1 || result<0)
			throw new ExternalException("ᜑa",result);
		if(enumerator!=null)
		{
			// The enumerator is released as soon as enumeration finishes, not left to the
			// finalizer.
			Marshal.FinalReleaseComObject(enumerator);
			GC.SuppressFinalize(enumerator);
			enumerator=null;
		}
	}

	/// <summary>
	/// Called once per enumerated element, with the caller's state passed through unchanged.
	/// </summary>
	internal delegate void ElementVisitor(StatEntry entry, Object state);
}
// @endcond
