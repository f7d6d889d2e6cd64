/*
 * Manages one block of unmanaged memory from the COM task allocator and uses it to convert between
 * byte arrays and marshaled structures. CopyFrom grows the block when needed and copies bytes to
 * its start, and ReadStructure then builds or fills a structure from those bytes; the
 * CopyFromThenRead overloads chain the two steps. WriteStructure goes the other way: it marshals a
 * structure into the block, copies size bytes out to a caller's array, and releases memory that
 * marshaling allocated for the structure's fields. The block only grows: a smaller request keeps
 * the current size.
 */
using System;
using System.Runtime.InteropServices;

internal class NativeBuffer
{
    /// <summary>
    /// Initial capacity used by the parameterless constructor.
    /// </summary>
    private const int DefaultSize = 8228;
    /// <summary>
    /// Smaller requests are raised to this size rather than rejected; for example, new
    /// NativeBuffer(100) allocates 1024 bytes.
    /// </summary>
    private const int MinSize = 1024;
    /// <summary>
    /// Equal to int.MaxValue.
    /// </summary>
    private const int MaxSize = 2147483647;
    private const string AllocErrorMessage = "Application was unable to allocate memory block";
    /// <summary>
    /// Start of the block; every copy and marshal call works from this address at offset 0.
    /// </summary>
    private IntPtr m_pointer;
    /// <summary>
    /// Current capacity in bytes, which Resize compares against before reallocating.
    /// </summary>
    private int m_size;

    // Constructs NativeBuffer with default alloc size
    public NativeBuffer() : this(DefaultSize)
    {
    }

    public NativeBuffer(int size)
    {
        if (size < MinSize)
            size = MinSize;
        if (size > MaxSize)
        {
            string paramName = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("produce invalid supply with zero radius spokes", 13);
            string message = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("produce invalid supply with zero radius spokes", 13) + MaxSize.ToString();
            throw new System.ArgumentOutOfRangeException(paramName, message);
        }
        m_pointer = System.Runtime.InteropServices.Marshal.AllocCoTaskMem(size);
        this.m_size = size;
        // A zero pointer is treated as a failed allocation; m_size is already set by then.
        if (this.m_pointer.ToInt64() != 0L)
            return;
        throw new System.OutOfMemoryException(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("produce invalid supply with zero radius spokes", 13));
    }

    /// <summary>
    /// Only grows: a request at or below the current size, including zero or negative, leaves the
    /// block untouched; otherwise ReAllocCoTaskMem may return a new address, so m_pointer is
    /// replaced.
    /// </summary>
    public void Resize(int size)
    {
        if (size <= this.m_size)
            return;
        if (size > MaxSize)
            throw new System.ArgumentOutOfRangeException(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("produce invalid supply with zero radius spokes", 2), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("produce invalid supply with zero radius spokes", 2) + MaxSize);
        this.m_pointer = System.Runtime.InteropServices.Marshal.ReAllocCoTaskMem(this.m_pointer, size);
        this.m_size = size;
        if (this.m_pointer.ToInt64() == 0L)
            throw new System.OutOfMemoryException(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("produce invalid supply with zero radius spokes", 2));
    }

    /// <summary>
    /// Copies the whole array to the block's start; an empty array leaves the block and its earlier
    /// bytes unchanged.
    /// </summary>
    public void CopyFrom(byte[] data)
    {
        if (data == null)
            throw new System.ArgumentNullException(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("produce invalid supply with zero radius spokes", 15));
        int length = data.Length;
        if (length != 0)
        {
            this.Resize(length);
            System.Runtime.InteropServices.Marshal.Copy(data, 0, this.m_pointer, length);
        }
    }

    /// <summary>
    /// Copies from offset to the end of the array; for example, a 10-byte array with offset 4 puts
    /// 6 bytes at the block's start.
    /// </summary>
    public void CopyFrom(byte[] data, int offset)
    {
        if (data == null)
            throw new System.ArgumentNullException(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("produce invalid supply with zero radius spokes", 16));
        if (offset < 0)
            throw new System.ArgumentOutOfRangeException(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("produce invalid supply with zero radius spokes", 16));
        int length = data.Length - offset;
        if (length != 0)
        {
            this.Resize(length);
            System.Runtime.InteropServices.Marshal.Copy(data, offset, this.m_pointer, length);
        }
    }

    /// <summary>
    /// A count of zero or less does nothing; a count larger than the bytes left after offset
    /// throws, so 10 bytes with offset 4 and count 7 fails because only 6 remain.
    /// </summary>
    public void CopyFrom(byte[] data, int offset, int count)
    {
        if (data == null)
            throw new System.ArgumentNullException(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("produce invalid supply with zero radius spokes", 4));
        if (offset < 0)
            throw new System.ArgumentOutOfRangeException(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("produce invalid supply with zero radius spokes", 4));
        if (count <= 0)
            return;
        int length = data.Length - offset;
        if (length < count)
            throw new System.ArgumentOutOfRangeException(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("produce invalid supply with zero radius spokes", 4));
        this.Resize(count);
        System.Runtime.InteropServices.Marshal.Copy(data, offset, this.m_pointer, count);
    }

    /// <summary>
    /// Builds a new instance from the block's start; Marshal reads the type's full unmanaged size,
    /// so enough bytes must have been copied in first.
    /// </summary>
    public object ReadStructure(System.Type structureType)
    {
        return structureType != null ? System.Runtime.InteropServices.Marshal.PtrToStructure(this.m_pointer, structureType) : throw new System.ArgumentNullException(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("produce invalid supply with zero radius spokes", 0));
    }

    /// <summary>
    /// Fills an existing object, which Marshal requires to be a reference type with sequential or
    /// explicit layout.
    /// </summary>
    public void ReadStructure(object structure)
    {
        if (structure == null)
            throw new System.ArgumentNullException(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("produce invalid supply with zero radius spokes", 6));
        System.Runtime.InteropServices.Marshal.PtrToStructure(this.m_pointer, structure);
    }

    /// <summary>
    /// Since CopyFrom skips empty arrays, an empty array makes this read whatever bytes the block
    /// already held.
    /// </summary>
    public void CopyFromThenRead(byte[] data, object structure)
    {
        this.CopyFrom(data);
        this.ReadStructure(structure);
    }

    public void CopyFromThenRead(byte[] data, int offset, object structure)
    {
        this.CopyFrom(data, offset);
        this.ReadStructure(structure);
    }

    public void CopyFromThenRead(byte[] data, int offset, int count, object structure)
    {
        this.CopyFrom(data, offset, count);
        this.ReadStructure(structure);
    }

    public void WriteStructure(object structure, byte[] buffer, int size)
    {
        if (structure == null)
            throw new System.ArgumentNullException(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("produce invalid supply with zero radius spokes", 2));
        if (buffer == null)
            throw new System.ArgumentNullException(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("produce invalid supply with zero radius spokes", 2));
        if (buffer.Length < size)
            throw new System.ArgumentException(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("produce invalid supply with zero radius spokes", 2), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("produce invalid supply with zero radius spokes", 2));
        this.Resize(size);
        // Passing false skips freeing old contents, because the block holds leftover bytes, not a
        // marshaled structure whose fields could be released.
        System.Runtime.InteropServices.Marshal.StructureToPtr(structure, this.m_pointer, false);
        System.Runtime.InteropServices.Marshal.Copy(this.m_pointer, buffer, 0, size);
        // Frees unmanaged memory that marshaling allocated for fields such as strings, after the
        // bytes are copied out, so only the copy in buffer remains.
        System.Runtime.InteropServices.Marshal.DestroyStructure(this.m_pointer, structure.GetType());
    }
}
