/// <summary>
/// Reads the bytes of a directory entry from the stream that the storage holds under the entry's
/// key and passes them to the action context as one MapiProperty. The amount read is the entry's
/// size, cut down to what is left in the stream and held at zero or more; nothing is passed when no
/// stream is found. The static name and length accessors back the matching instance overrides.
/// </summary>
internal class DoNothingAction : StreamBackedEntry {
	public override void __n5feceb66ffc86f38d952786c(IActionContext context, DirectoryEntry2 entry, StreamStorage storage)
	{
		System.IO.MemoryStream    stream;
		stream = storage.GetStream(entry.__nef2d127de37b942baad06145());

		if (stream != null)
		{
		    long    size;
		    long    available;
		    size = (long)entry.Size();
		    available = stream.Length - stream.Position;

		    if (size > available)
		    {
		        size = available;
		    }

		    if (size < 0)
		    {
		        size = 0;
		    }

		    byte[]    data;
		    data = new byte[size];
		    stream.Read(data, 0, (int)size);
		    context.__n5feceb66ffc86f38d952786c(new MapiProperty(entry.__nef2d127de37b942baad06145(), EntrySize(), MapiProperty.DefaultKind, data), MapiProperty.DefaultKind, EntrySize());
		}
	}

	public override IPropertyValue CreateNew()
	{
		return new DoNothingAction();
	}

	public override string __n4e07408562bedb8b60ce05c1()
	{
		return DefaultActionName();
	}

	public override long ActionLength()
	{
		return __n5feceb66ffc86f38d952786c();
	}

	public static string DefaultActionName()
	{
		return "DoNothing";
	}

	public static long __n5feceb66ffc86f38d952786c()
	{
		return 9223372036854774808L;
	}
}
