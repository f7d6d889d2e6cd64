/*
 * Reads a compound document, opened from a path or a stream, and turns the entries under its root
 * storage into an OutlookMessage2. ReadProperties describes each root entry as a stream with a
 * size or as a storage. It asks MsgNodeFactory.GetInstance() for a handler by entry name and lets
 * that handler load into the message. Multi-value string types first get a chance in
 * TryReadMultiValueStream. GetAttachments makes the same pass over storages whose names start with
 * "__attach_" and returns the attachments gathered on a scratch message.
 */
#pragma warning disable 1591
using System;
using System.IO;
using RenvoNex.Outlook;

internal sealed class MsgReader : IDisposable
{
	private CompoundStorage rootStorage;

	private CompoundDocument document;

	private bool disposed;

	private MsgReader()
	{
	}

	public MsgReader(string path)
	{
		if (path == null || path.Length == 0)
		{
			throw new ArgumentException("path should not be null orempty.");
		}
		document = new CompoundDocument(path);
		// The root storage is fetched once here and shared by both read methods.
		rootStorage = document.Root();
	}

	public MsgReader(Stream stream)
	{
		if (stream == null)
		{
			throw new ArgumentNullException("stream");
		}
		document = new CompoundDocument(stream);
		rootStorage = document.Root();
	}

	public OutlookMessage2 ReadProperties()
	{
		OutlookMessage2 message = new OutlookMessage2();
		ItemCollection entries = new ItemCollection();
		System.Collections.ICollection keys = rootStorage.Keys;
		foreach (object item in keys)
		{
			object value = rootStorage[item];
			bool isStorage = value is CompoundStorage;
			NativeFileInfo info = default(NativeFileInfo);
			info.Owner = ((!isStorage) ? PriorityLevel2.Stream : PriorityLevel2.Storage);
			info.FileName = item.ToString();
			if (!isStorage)
			{
				// Any entry that is not a storage is cast to MemoryStream, so another value type
				// would throw InvalidCastException.
				info.Size = ((MemoryStream)value).Length;
				entries.Add(new BinaryProperty(info));
				continue;
			}
			entries.Add(new QualifiedTypeName(info));
		}
		// A root with no entries gives back an empty message.
		if (entries.Count <= 0)
		{
			return message;
		}
		for (int i = 0; i < entries.Count; i++)
		{
			EntryDescriptor entry = entries[i];
			IRemoteEntity handler = MsgNodeFactory.GetInstance().Lookup(entry.GetName());
			// Only the low 16 bits of the handler's EntityVersion are kept; for example,
			// 0x12345678 gives kind 0x5678.
			ContactKind2 kind = (ContactKind2)(handler.EntityVersion() & 0xFFFF);
			// When TryReadMultiValueStream returns true, the handler's own Load is skipped; false
			// falls through to the normal load.
			if ((kind == ContactKind2.MultiValueString8 || kind == ContactKind2.MultiValueUnicode) && TryReadMultiValueStream(message, entry, rootStorage, handler.EntityVersion()))
			{
				continue;
			}
			handler.Load(message, entry, rootStorage);
		}
		return message;
	}

	private bool TryReadMultiValueStream(OutlookMessage2 message, EntryDescriptor entry, CompoundStorage storage, long tag)
	{
		// The name must be exactly 29 characters and start with "__substg1.0_", the tag as eight
		// uppercase hex digits, and "-". For tag 0x1234ABCD the prefix is "__substg1.0_1234ABCD-",
		// leaving eight characters after it.
		if (entry.GetName().Length != 29 || !entry.GetName().StartsWith(string.Format("__substg1.0_{0:X8}-", tag)))
		{
			return false;
		}
		PropertyValue property = message.GetPropertySet().GetEntry(tag);
		// The stream is dropped, yet still reported as handled, when its property is not yet in
		// the property set. Values are kept only if the property entry was loaded earlier in the
		// loop.
		if (property == null)
		{
			return true;
		}
		byte[] array = new byte[entry.Size()];
		storage.GetStream(entry.GetName()).Read(array, 0, (int)entry.Size());
		property.Values().Add(new PropertyValue(entry.GetName(), tag, PropertyValue.DefaultKind, array).ReadString(message.CodePage));
		byte[] bytes = new byte[8];
		// The first 4 bytes of the 8-byte buffer hold the value count times 4. After the third
		// value this is 12.
		Array.Copy(BitConverter.GetBytes(property.Values().Count * 4), 0, bytes, 0, 4);
		property.CopyDataFrom(bytes);
		return true;
	}

	public OutlookAttachmentCollection GetAttachments()
	{
		OutlookMessage2 message = new OutlookMessage2();
		ItemCollection entries = new ItemCollection();
		System.Collections.ICollection keys = rootStorage.Keys;
		foreach (object item in keys)
		{
			object reference = rootStorage[item];
			bool isStorage = reference is CompoundStorage;
			NativeFileInfo info = default(NativeFileInfo);
			info.Owner = ((!isStorage) ? PriorityLevel2.Stream : PriorityLevel2.Storage);
			info.FileName = item.ToString();
			if (!isStorage || info.FileName == null || !info.FileName.StartsWith("__attach_"))
			{
				continue;
			}
			entries.Add(new QualifiedTypeName(info));
		}
		foreach (EntryDescriptor entry in entries)
		{
			IRemoteEntity handler = MsgNodeFactory.GetInstance().Lookup(entry.GetName());
			handler.Load(message, entry, rootStorage);
		}
		return message.GetAttachments();
	}

	public void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// This only sets the flag; it makes no calls on document or rootStorage.
	/// </summary>
	private void Dispose(bool disposing)
	{
		if (!disposed)
		{
			disposed = true;
		}
	}

	~MsgReader()
	{
		Dispose(false);
	}
}
#pragma warning restore 1591
