/*
 * Marshals objects to and from byte arrays through one block of COM task memory. Bytes are copied
 * into the block and read back as a structure, or a structure is written into the block and its
 * bytes are copied out to a caller's array. The block grows to fit each request but never shrinks.
 * GetInstance gives each thread its own lazily built buffer, so successive loads on one thread
 * overwrite each other's bytes.
 */
using System;
using System.Runtime.InteropServices;


internal class UnmanagedBuffer
{
    /// <summary>
    /// Starting capacity used by the parameterless constructor, and so by GetInstance.
    /// </summary>
    private const int DefaultSize = 8228;

    private const int MinimumSize = 1024;

    private const int MaximumSize = int.MaxValue;

    private const string AllocationErrorMessage = "Application was unable to allocate memory block";

    private IntPtr memory;

    private int capacity;

    /// <summary>
    /// The cached instance is per thread, so GetInstance never hands one buffer to two threads.
    /// </summary>
    [ThreadStatic]
    private static UnmanagedBuffer instance;

    internal UnmanagedBuffer()
        : this(8228)
    {
    }

    internal UnmanagedBuffer(int size)
    {
        // Example: new UnmanagedBuffer(200) allocates 1024 bytes, not 200.
        if (size < 1024)
        {
            size = 1024;
        }
        while (size <= int.MaxValue)
        {
            memory = Marshal.AllocCoTaskMem(size);
            capacity = size;
            if (memory.ToInt64() == 0L)
            {
                throw new OutOfMemoryException(Spire.CompoundFile.Doc.ClipboardData.b("\u000f甂愄", 11));
            }
            return;
        }
        throw new ArgumentOutOfRangeException(Spire.CompoundFile.Doc.ClipboardData.b("ᨮ昰″昦Ⰴ愶", 11), Spire.CompoundFile.Doc.ClipboardData.b("ᨮ昰″昦Ⰴ愶", 11) + int.MaxValue);
    }

    internal void Resize(int size)
    {
        // The buffer only grows: a request for 500 bytes on a 1024-byte buffer returns at once and
        // keeps the current block.
        if (size <= capacity)
        {
            return;
        }
        if (size > int.MaxValue)
        {
            throw new ArgumentOutOfRangeException(Spire.CompoundFile.Doc.ClipboardData.b("Ⰾ̿", 18), size, Spire.CompoundFile.Doc.ClipboardData.b("Ⰾ̿ᘶ砨争", 18) + int.MaxValue);
        }
        // Reallocation may move the block, so the new pointer replaces memory.
        memory = Marshal.ReAllocCoTaskMem(memory, size);
        capacity = size;
        if (memory.ToInt64() == 0L)
        {
            throw new OutOfMemoryException(Spire.CompoundFile.Doc.ClipboardData.b("Ⰾ̿", 18));
        }
    }

    internal void CopyFrom(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(Spire.CompoundFile.Doc.ClipboardData.b("Ⴜ", 3));
        }
        int length = data.Length;
        // Empty input returns early without touching the block, so a following ReadStructure sees
        // the bytes left by the previous copy.
        if (length == 0)
        {
            return;
        }
        Resize(length);
        Marshal.Copy(data, 0, memory, length);
    }

    internal void CopyFrom(byte[] data, int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(Spire.CompoundFile.Doc.ClipboardData.b("Ⴜ", 2));
        }
        if (offset < 0)
        {
            throw new ArgumentOutOfRangeException(Spire.CompoundFile.Doc.ClipboardData.b("ᨶ䠸Ⰺ᬴᰾", 2));
        }
        // Copies the tail of data from offset to its end; for a 10-byte array and offset 4 that is
        // 6 bytes.
        int length = data.Length - offset;
        if (length == 0)
        {
            return;
        }
        Resize(length);
        Marshal.Copy(data, offset, memory, length);
    }

    internal void CopyFrom(byte[] data, int offset, int count)
    {
        if (data == null)
        {
            throw new ArgumentNullException(Spire.CompoundFile.Doc.ClipboardData.b("ᨶ㐸愺", 5));
        }
        if (offset < 0)
        {
            throw new ArgumentOutOfRangeException(Spire.CompoundFile.Doc.ClipboardData.b("ᨶ䠸Ⰺ᬴᰾", 5));
        }
        if (count <= 0)
        {
            return;
        }
        // Example: a 10-byte array with offset 4 has 6 bytes available, so count 6 is copied and
        // count 7 throws.
        int available = data.Length - offset;
        if (available >= count)
        {
            Resize(count);
            Marshal.Copy(data, offset, memory, count);
            return;
        }
        throw new ArgumentOutOfRangeException(Spire.CompoundFile.Doc.ClipboardData.b("ᨶ㐸愺ᘼᬾᨨ嘺眼戾誀", 5));
    }

    internal void ReadStructure(object structure)
    {
        if (structure == null)
        {
            throw new ArgumentNullException(Spire.CompoundFile.Doc.ClipboardData.b("Ⰾ嬺ᠼ㈾", 18));
        }
        // Fills the fields of the existing object from the start of the block; this overload needs
        // a class with sequential or explicit layout, not a boxed value type.
        Marshal.PtrToStructure(memory, structure);
    }

    internal void LoadStructure(byte[] data, object structure)
    {
        CopyFrom(data);
        ReadStructure(structure);
    }

    internal void LoadStructure(byte[] data, int offset, object structure)
    {
        CopyFrom(data, offset);
        ReadStructure(structure);
    }

    internal void LoadStructure(byte[] data, int offset, int count, object structure)
    {
        CopyFrom(data, offset, count);
        ReadStructure(structure);
    }

    internal void StoreStructure(object structure, byte[] data, int offset, int count)
    {
        if (data == null)
        {
            throw new ArgumentNullException(Spire.CompoundFile.Doc.ClipboardData.b("ᨶ䠸Ⰺ᬴᰾", 10));
        }
        if (offset >= data.Length)
        {
            throw new ArgumentOutOfRangeException(Spire.CompoundFile.Doc.ClipboardData.b("ᨶ䠸Ⰺ᬴᰾", 10));
        }
        if (offset < 0)
        {
            throw new ArgumentOutOfRangeException(Spire.CompoundFile.Doc.ClipboardData.b("ᨶ䠸Ⰺ᬴᰾", 10));
        }
        // Example: a 16-byte array accepts offset 8 with count 8, since 8 + 8 = 16, but rejects
        // count 9.
        if (offset + count > data.Length)
        {
            throw new ArgumentOutOfRangeException(Spire.CompoundFile.Doc.ClipboardData.b("ᨶ㐸愺嘼社簰评\ue410砼瀾戀", 10));
        }
        if (structure == null)
        {
            throw new ArgumentNullException(Spire.CompoundFile.Doc.ClipboardData.b("ᨶ䠸Ⰺ᬴᰾", 10));
        }
        // The marshaled structure has to fit in the block, which Resize has made at least count
        // bytes.
        Resize(count);
        // fDeleteOld is false because the block holds raw bytes, not an earlier marshaled
        // structure whose allocations could be freed.
        Marshal.StructureToPtr(structure, memory, fDeleteOld: false);
        Marshal.Copy(memory, data, offset, count);
        // Frees any memory the marshaler allocated for reference fields; the bytes already copied
        // into data stay as they are.
        Marshal.DestroyStructure(memory, structure.GetType());
    }

    internal static UnmanagedBuffer GetInstance()
    {
        // Created with the default size the first time each thread asks.
        if (instance == null)
        {
            instance = new UnmanagedBuffer();
        }
        return instance;
    }
}
