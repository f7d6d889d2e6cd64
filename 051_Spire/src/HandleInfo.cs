/*
 * Plain value structs. HandleInfo pairs a native handle with an offset and a length, ObjectId
 * wraps a 64-bit value, and StorageEntry groups links, a key, a class id, flags, sector, size, a
 * name and two times.
 */
using System.Runtime.InteropServices;

[ComConversionLoss()]
struct HandleInfo
{
	[ComConversionLoss()]
	public System.IntPtr Handle;
	public uint Offset;
	public uint Length;

	/// <summary>
	/// Sets the three fields as given, without checking them.
	/// </summary>
	public HandleInfo(System.IntPtr handle, uint offset, uint length)
	{
		this.Handle=handle;
		this.Offset=offset;
		this.Length=length;
	}
}

struct ObjectId
{
    public ulong Value;

    public ObjectId(ulong value)
    {
        Value = value;
    }
}

struct StorageEntry
{
    public NodeReference     Previous;
    public ObjectId          Key;
    public System.Guid       ClassId;
    public NodeReference     Next;
    public uint              Flags;
    public uint              Sector;
    public uint              Size;
    public NodeReference     Child;
    public string            Name;
    public uint              CreatedTime;
    public uint              ModifiedTime;

    /// <summary>
    /// Copies every argument into the field of the same name, with no checks.
    /// </summary>
    public StorageEntry(NodeReference previous,
                 ObjectId             key,
                 System.Guid          classId,
                 NodeReference        next,
                 uint flags,
                 uint sector,
                 uint size,
                 NodeReference child,
                 string name,
                 uint createdTime,
                 uint modifiedTime
    )
    {
        Previous = previous;
        Key = key;
        ClassId = classId;
        Next = next;
        Flags = flags;
        Sector = sector;
        Size = size;
        Child = child;
        Name = name;
        CreatedTime = createdTime;
        ModifiedTime = modifiedTime;
    }
}
