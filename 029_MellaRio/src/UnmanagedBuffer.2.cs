/*
 * Keeps one block of unmanaged memory from the COM task allocator and uses it as a staging area
 * between byte arrays and marshalled structures. The write methods copy bytes to the start of the
 * block, calling Resize first so the block can hold them. The read methods marshal a structure
 * from the start of the block, so a write has to come first for the read to see that data, and the
 * combined methods do exactly that in order. WriteStructureToBytes works the other way,
 * marshalling a structure into the block and copying bytes out to an array.
 */
using System;
using System.Runtime.InteropServices;

internal class UnmanagedBuffer
{
    private const int DefaultSize = 8228;
    private const int MinSize = 1024;
    private const int MaxSize = int.MaxValue;
    private const string AllocationErrorMessage = "Application was unable to allocate memory block";
    private IntPtr memoryBlock;
    private int blockSize;

    public UnmanagedBuffer()
    : this(8228)
    {
    }

    public UnmanagedBuffer(int size)
    {
        int maxValue;
        // Requests below the minimum are raised, so new UnmanagedBuffer(100) allocates 1024 bytes.
        if (size < 1024) {
            size = 1024;
        }
        if (size > int.MaxValue) {
            maxValue = int.MaxValue;
            throw new ArgumentOutOfRangeException("", "" + maxValue.ToString());
        }
        memoryBlock = Marshal.AllocCoTaskMem(size);
        blockSize = size;
        if (memoryBlock.ToInt64() == 0) {
            throw new OutOfMemoryException("");
        }
    }

    public void Resize(int size)
    {
        int maxValue;
        // The block only grows. With 8228 bytes, a request for 500 changes nothing, while a
        // request for 10000 reallocates to 10000 bytes.
        if (size <= blockSize) {
            return;
        }
        if (size > int.MaxValue) {
            maxValue = int.MaxValue;
            throw new ArgumentOutOfRangeException("", "" + maxValue);
        }
        // Reallocation may move the block, so the field is reassigned and any pointer taken before
        // this call may no longer be valid.
        memoryBlock = Marshal.ReAllocCoTaskMem(memoryBlock, size);
        blockSize = size;
        if (memoryBlock.ToInt64() == 0) {
            throw new OutOfMemoryException("");
        }
    }

    public void WriteBytes(byte[] data)
    {
        int length;
        if (data == null) {
            throw new ArgumentNullException("");
        }
        length = data.Length;
        if (length != 0) {
            Resize(length);
            Marshal.Copy(data, 0, memoryBlock, length);
        }
    }

    public void WriteBytesFrom(byte[] data, int offset)
    {
        int length;
        if (data == null) {
            throw new ArgumentNullException("");
        }
        if (offset < 0) {
            throw new ArgumentOutOfRangeException("");
        }
        // Copies everything from offset to the end of the array. For a 10-byte array at offset 4
        // this is 6 bytes, and an offset equal to the length copies nothing.
        length = data.Length - offset;
        if (length != 0) {
            Resize(length);
            Marshal.Copy(data, offset, memoryBlock, length);
            return;
        }
    }

    public void WriteBytesRange(byte[] data, int offset, int count)
    {
        int length;
        if (data == null) {
            throw new ArgumentNullException("");
        }
        if (offset < 0) {
            throw new ArgumentOutOfRangeException("");
        }
        // A count of zero or less copies nothing and leaves the block as it was.
        if (count <= 0) {
            return;
        }
        length = data.Length - offset;
        // The range must fit inside the array. At offset 4 in a 10-byte array only 6 bytes remain,
        // so a count of 7 throws.
        if (length < count) {
            throw new ArgumentOutOfRangeException("");
        }
        Resize(count);
        Marshal.Copy(data, offset, memoryBlock, count);
    }

    public object ReadStructure(Type structureType)
    {
        if (structureType == null) {
            throw new ArgumentNullException("");
        }
        // Reads from the start of the block however many bytes were last written, so any bytes
        // past that come from earlier contents.
        return Marshal.PtrToStructure(memoryBlock, structureType);
    }

    public void ReadInto(object structure)
    {
        if (structure == null) {
            throw new ArgumentNullException("");
        }
        // This overload fills an existing object, which has to be an instance of a formatted class
        // rather than a boxed value type.
        Marshal.PtrToStructure(memoryBlock, structure);
    }

    public void WriteBytesAndReadInto(byte[] data, object structure)
    {
        WriteBytes(data);
        ReadInto(structure);
    }

    public void WriteBytesFromAndReadInto(byte[] data, int offset, object structure)
    {
        WriteBytesFrom(data, offset);
        ReadInto(structure);
    }

    public void WriteBytesRangeAndReadInto(byte[] data, int offset, int count, object structure)
    {
        WriteBytesRange(data, offset, count);
        ReadInto(structure);
    }

    public void WriteStructureToBytes(object structure, byte[] data, int count)
    {
        int length;
        if (structure == null) {
            throw new ArgumentNullException("");
        }
        if (data == null) {
            throw new ArgumentNullException("");
        }
        length = count;
        if (data.Length < length) {
            throw new ArgumentException("", "");
        }
        Resize(length);
        // Passing false means nothing that the block held before is freed before this structure
        // overwrites it.
        Marshal.StructureToPtr(structure, memoryBlock, false);
        // The caller's count should cover the marshalled size of the structure, since exactly
        // count bytes are copied out of the block.
        Marshal.Copy(memoryBlock, data, 0, count);
        // Frees the unmanaged memory that the marshalled fields point to, only after their bytes
        // have been copied. The block itself stays allocated for reuse.
        Marshal.DestroyStructure(memoryBlock, structure.GetType());
    }
}
