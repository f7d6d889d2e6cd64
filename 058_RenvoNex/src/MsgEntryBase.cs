/*
 * Loads one entry of a compound storage tree and recurses into its children. Load finds the
 * entry's storage: either a named sub-storage or, for a binary property held as a stream, the root
 * of an embedded compound document parsed from that stream's bytes. It then describes each child
 * as a storage descriptor or a sized stream descriptor. WriteEntries passes each descriptor to the
 * handler the cursor looks up by name, whose Load repeats the process one level down.
 */
using System;
using System.IO;

internal abstract class MsgEntryBase : IRemoteEntity
{
	public CompoundStorage Directory;
	public abstract IRemoteEntity Clone();
	public abstract string EntityName();
	public abstract long EntityVersion();
	public virtual void Load(IRangeCursor cursor, EntryDescriptor entry, CompoundStorage parent)
	{
		bool exists = parent.ContainsKey(entry.RefName());
		CompoundStorage storage = parent[entry.RefName()] as CompoundStorage;
		ItemCollection items = new ItemCollection();
		if (entry is BinaryProperty)
		{
			if (exists && storage == null)
			{
				var stream = parent.GetStream(entry.RefName());
				// The read is capped at the stream's length; for example, a declared size of 100
				// with a 40-byte stream reads 40 bytes.
				long size = Math.Min(entry.Size(), stream.Length);
				if (size < 0)
				{
					throw new CorruptionException("Specified MSG file is corrupt");
				}
				byte[] data = new byte[size];
				stream.Read(data, 0, (int)size);
				CompoundDocument document = new CompoundDocument(new MemoryStream(data));
				storage = document.Root();
			}
		}
		if (exists && storage == null)
		{
			throw new CorruptionException("Specified MSG file is corrupt");
		}
		foreach (object key in storage.Keys)
		{
			object value = storage[key];
			bool isStorage = value is CompoundStorage;
			NativeFileInfo info = new NativeFileInfo();
			info.Owner = isStorage ? PriorityLevel2.Storage : PriorityLevel2.Normal;
			info.FileName = key.ToString();
			if (isStorage)
			{
				items.Add(new QualifiedTypeName(info));
			}
			else
			{
				// Each value that is not a storage is cast to MemoryStream, so any other stream
				// type throws InvalidCastException.
				info.Size = ((MemoryStream)value).Length;
				items.Add(new BinaryProperty(info));
			}
		}
		if (Directory == null)
		{
			// Only the first parent seen is kept, so later loads of nested entries leave Directory
			// unchanged.
			Directory = parent;
		}
		WriteEntries(cursor, entry, items, storage);
	}
	protected virtual void WriteEntries(IRangeCursor cursor, EntryDescriptor entry, ItemCollection items, CompoundStorage storage)
	{
		if (items != null)
		{
			foreach (EntryDescriptor child in items)
			{
				IRemoteEntity node = cursor.Lookup(child.RefName());
				node.Load(cursor, child, storage);
			}
		}
	}
}
