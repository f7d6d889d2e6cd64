// Written from its callers (CompoundStorage2 and EmbeddedStream; the LanvoDex class of this name is
// internal to LanvoDex): the data stream of one stream entry of a compound file (Spire.CompoundFile.Doc.CompoundFile2).
// Its data are held in a cache stream read from the file when it is opened (CompoundFile2.OpenEntryStream); Flush writes the
// cache back into the file's sectors (CompoundFile2.SetEntryStream). EmbeddedStream, the large-stream form, drops the cache
// and reads and writes the sectors directly.
using System.IO;

internal class BaseRecord : Stream, IItemsHolder
{
	private CompoundFile2 storage;

	private CompoundEntry entry;

	private Stream cacheStream;

	public BaseRecord(CompoundFile2 storage, CompoundEntry entry)
	{
		this.storage = storage;
		this.entry = entry;
		cacheStream = storage.OpenEntryStream(entry);
	}

	protected CompoundFile2 Storage
	{
		get { return storage; }
	}

	protected CompoundEntry Entry
	{
		get { return entry; }
	}

	protected Stream CacheStream
	{
		get { return cacheStream; }
		set { cacheStream = value; }
	}

	internal CompoundEntry GetEntry()
	{
		return entry;
	}

	CompoundEntry IItemsHolder.Entry()
	{
		return entry;
	}

	// A stream entry has no children: like CompoundStorage2's own entry, its left link is cleared before the parent relinks.
	public void RecreateStorageTree()
	{
		entry.SetLeftSiblingId(-1);
	}

	public override bool CanRead
	{
		get { return true; }
	}

	public override bool CanSeek
	{
		get { return true; }
	}

	public override bool CanWrite
	{
		get { return true; }
	}

	public override long Length
	{
		get { return cacheStream.Length; }
	}

	public override long Position
	{
		get { return cacheStream.Position; }
		set { cacheStream.Position = value; }
	}

	public override void Flush()
	{
		long position = cacheStream.Position;
		storage.SetEntryStream(entry, cacheStream);
		cacheStream.Position = position;
	}

	public override int Read(byte[] buffer, int offset, int count)
	{
		return cacheStream.Read(buffer, offset, count);
	}

	public override void Write(byte[] buffer, int offset, int count)
	{
		cacheStream.Write(buffer, offset, count);
	}

	public override long Seek(long offset, SeekOrigin origin)
	{
		return cacheStream.Seek(offset, origin);
	}

	public override void SetLength(long value)
	{
		cacheStream.SetLength(value);
	}

	// EmbeddedStream overrides it; CompoundStorage2.DeleteStream calls it after the entry is released.
	public new virtual void Dispose()
	{
		if (cacheStream != null)
		{
			cacheStream.Dispose();
			cacheStream = null;
		}
	}
}
