/*
 * Wraps an unmanaged PROPVARIANT-style buffer with typed getters and setters for ints, doubles,
 * bools, FILETIME dates, strings, blobs and string or variant vectors. The buffer holds a 16-bit
 * type tag at offset 0, a value or element count at offset 8 and a data pointer at DataOffset.
 * Unmanaged memory allocated by setters is recorded in stringPointers, bufferPointers or children,
 * and FreeAllocations releases it before several setters write a new value and again on Dispose. A
 * separate idHandle pair holds either a numeric property id (X = 1) or a pointer to a name string
 * (X = 0), and LoadFrom, SaveTo and SaveWithId pass that pair and the buffer to an
 * IPropertyStorage call. GetValue dispatches on the type tag to return a boxed managed value.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Collections.Generic;

using Spire.CompoundFile;
using Spire.CompoundFile.XLS;
using Spire.CompoundFile.XLS.Native;
using System.Runtime.InteropServices.ComTypes;
using FILETIME = System.Runtime.InteropServices.ComTypes.FILETIME;

using System.Text;

using Spire.CompoundFile.XLS.Net;

using MellaRio.Core.Spreadsheet.Collections;

internal class PropVariant : IDisposable, IPropertyData
{
    public const int TypeOffset = 0;
    /// <summary>
    /// The value slot starts at byte 8, after the 16-bit type tag and padding; integer, bool,
    /// double, FILETIME and string-pointer values, as well as vector and blob counts, live here.
    /// </summary>
    public const int ValueOffset = 8;
    private const int Int32Size = 4;
    private const int TypeMask = 255;
    private const long LowPartMask = 4294967295L;
    private const ulong HighPartMask = 0xFFFFFFFF00000000;
    private const int HighPartShift = 32;
    /// <summary>
    /// Added to a FILETIME count to get DateTime ticks and subtracted when converting back, since
    /// the two count from different base dates.
    /// </summary>
    internal const long FileTimeEpochTicks = 504911232000000000L;
    /// <summary>
    /// Bit marking a custom property id; GetBaseId strips it, e.g. 0x01000005 gives 5.
    /// </summary>
    internal const int CustomIdFlag = 0x01000000;
    /// <summary>
    /// Set in the static constructor from the pointer width: 24 bytes in a 64-bit process, 16 in a
    /// 32-bit one.
    /// </summary>
    public static readonly int VariantSize;
    /// <summary>
    /// Offset of the data pointer that follows the value slot: 16 on 64-bit, 12 on 32-bit, so a
    /// vector or blob keeps its count at 8 and its pointer right after it.
    /// </summary>
    public static readonly int DataOffset;

    /// <summary>
    /// Unicode strings allocated by this instance; FreeAllocations frees them.
    /// </summary>
    private List<IntPtr> stringPointers = new List<IntPtr>();

    /// <summary>
    /// Pointer arrays, variant element blocks and blob copies allocated by this instance;
    /// FreeAllocations frees them.
    /// </summary>
    private List<IntPtr> bufferPointers = new List<IntPtr>();

    /// <summary>
    /// Each instance starts with its own buffer; AttachBuffer can swap it for memory owned
    /// elsewhere.
    /// </summary>
    private IntPtr buffer = Marshal.AllocHGlobal(VariantSize);

    /// <summary>
    /// X says how to read Y: 1 means Y is a numeric property id, 0 means Y points to an unmanaged
    /// Unicode name that FreeName releases.
    /// </summary>
    private ChartPoint idHandle = new ChartPoint();

    /// <summary>
    /// Wrappers over the element slots written by SetObjectArray; disposing them frees the strings
    /// they allocated.
    /// </summary>
    private List<PropVariant> children = new List<PropVariant>();


    /// <summary>
    /// Becomes false once AttachBuffer points at external memory, so Dispose leaves that memory
    /// alone.
    /// </summary>
    private bool ownsBuffer = true;

    public PropVariant()
    {
        // New instances start in numeric-id mode.
        idHandle.X = (IntPtr)1;
        int index = 0, ptr = 0;
        // Zeroes the buffer four bytes at a time, e.g. six writes for a 24-byte buffer, so the
        // type tag reads as empty and no stale pointers are seen.
        while (index < (VariantSize / 4))
        {
            Marshal.WriteInt32(buffer, ptr, 0);
            ++index;
            ptr += 4;
        }
    }

    /// <summary>
    /// Wraps existing memory, such as one element slot of a variant vector, without taking
    /// ownership of it.
    /// </summary>
    public PropVariant(IntPtr ptr)
        : this()
    {
        AttachBuffer(ptr);
    }

    internal PropVariant(VariantRecord record, IPropertyStorage property, bool doUserType)
        : this()
    {
        LoadFrom(record, property, doUserType);
    }

    [CLSCompliant(false)]
    public int GetInt32()
    {
        return ((IntPtr)GetValuePointer()).ToInt32();
    }

    [CLSCompliant(false)]
    public void SetInt32(int value)
    {
        // Releases strings, arrays or child elements left from a previous value before the slots
        // are overwritten.
        FreeAllocations();
        SetVarType(VarEnum.VT_INT);
        SetValuePointer((IntPtr)value);
        // Clears the data pointer so no vector or blob pointer from an earlier value remains.
        SetDataPointer(IntPtr.Zero);
    }

    [CLSCompliant(false)]
    public int GetInt32Value()
    {
        return ((IntPtr)GetValuePointer()).ToInt32();
    }

    [CLSCompliant(false)]
    public void SetI4(int value)
    {
        FreeAllocations();
        // Differs from SetInt32 only in the tag; GetValue reads VT_I4 and VT_INT the same way.
        SetVarType(VarEnum.VT_I4);
        SetValuePointer((IntPtr)value);
        SetDataPointer(IntPtr.Zero);
    }

    public IntPtr GetBuffer()
    {
        return buffer;
    }

    [CLSCompliant(false)]
    public void AttachBuffer(IntPtr ptr)
    {
        // Frees allocations tied to the current value first; attaching the buffer already held
        // changes nothing else.
        FreeAllocations();
        if (buffer != ptr)
        {
            buffer = ptr;
            ownsBuffer = false;
        }
    }

    [CLSCompliant(false)]
    public PIDSI GetSummaryId()
    {
        // Reads the id half of idHandle without checking which mode X is in.
        return (PIDSI)(int)(IntPtr)idHandle.Y;
    }

    [CLSCompliant(false)]
    public void SetSummaryId(PIDSI id)
    {
        idHandle.X = (IntPtr)1;
        idHandle.Y = (IntPtr)(int)id;
    }

    [CLSCompliant(false)]
    public PIDDSI GetDocSummaryId()
    {
        return (PIDDSI)(int)(IntPtr)idHandle.Y;
    }

    [CLSCompliant(false)]
    public void SetDocSummaryId(PIDDSI id)
    {
        // Unlike SetSummaryId, this leaves idHandle.X unchanged.
        idHandle.Y = (IntPtr)(int)id;
    }

    [CLSCompliant(false)]
    public FILETIME GetFileTime()
    {
        FILETIME time=new FILETIME();
        // The 64-bit FILETIME sits in the value slot and is split into 32-bit halves, e.g.
        // 0x0000000100000002 gives high 1 and low 2.
        long num = Marshal.ReadInt64(buffer, 8);
        time.dwLowDateTime = (int)(num & (long)0xFFFFFFFF);
        time.dwHighDateTime = (int)((num >> 32) & 0xFFFFFFFF);
        return time;
    }

    [CLSCompliant(false)]
    public void SetFileTime(FILETIME value)
    {
        SetVarType(VarEnum.VT_FILETIME);
        // The low half is widened as unsigned so a set top bit does not sign-extend into the high
        // half.
        long num = ((long)(value.dwHighDateTime) << 32) + (uint)value.dwLowDateTime;
        Marshal.WriteInt64(buffer, 8, num);
    }

    [CLSCompliant(false)]
    public bool HasPointer()
    {
        return GetValuePointer() != IntPtr.Zero;
    }

    [CLSCompliant(false)]
    public void SetBool(bool value)
    {
        SetVarType(VarEnum.VT_BOOL);
        SetValuePointer((IntPtr)(value ? 1 : 0));
        SetDataPointer(IntPtr.Zero);
    }

    [CLSCompliant(false)]
    public string GetString()
    {
        // Treats the value slot as a pointer to a null-terminated UTF-16 string.
        return Marshal.PtrToStringUni(GetValuePointer());
    }

    [CLSCompliant(false)]
    public void SetStringValue(string value)
    {
        IntPtr ptr = Marshal.StringToHGlobalUni(value);
        SetVarType(VarEnum.VT_LPWSTR);
        SetValuePointer(ptr);
        SetDataPointer(IntPtr.Zero);
        // Recording the copy lets FreeAllocations or Dispose free it later.
        stringPointers.Add(ptr);
    }

    [CLSCompliant(false)]
    public DateTime GetDateTime()
    {
        FILETIME time = GetFileTime();
        long fileTime = ((long)(time.dwHighDateTime) << 32) + (uint)time.dwLowDateTime;
        fileTime += FileTimeEpochTicks;
        DateTime now = new DateTime(fileTime);
        // Values other than EditTime are stored in UTC and returned as local time; EditTime is
        // left unconverted in both directions.
        if (GetSummaryId() != PIDSI.EditTime)
            now = now.ToLocalTime();
        return now;
    }

    [CLSCompliant(false)]
    public void SetDateTime(DateTime value)
    {
        if (GetSummaryId() != PIDSI.EditTime)
            value = value.ToUniversalTime();
        // Subtracting the base gives the FILETIME count, which is then split into high and low
        // halves for SetFileTime.
        ulong num = (ulong)(value.Ticks - FileTimeEpochTicks);
        FILETIME time = new FILETIME();
        time.dwHighDateTime = (int)((num & HighPartMask) >> 32);
        time.dwLowDateTime = (int)(num & 0xFFFFFFFF);
        SetFileTime(time);
    }

    [CLSCompliant(false)]
    public double GetDouble()
    {
        // Reinterprets the eight bytes in the value slot as an IEEE double.
        long n = Marshal.ReadInt64(buffer, 8);
        return BitConverter.Int64BitsToDouble(n);
    }

    [CLSCompliant(false)]
    public void SetDouble(double value)
    {
        SetVarType(VarEnum.VT_R8);
        long n = BitConverter.DoubleToInt64Bits(value);
        Marshal.WriteInt64(buffer, 8, n);
    }


    #region IPropertyData Members

    [CLSCompliant(false)]
    string IPropertyData.Name
    {
        get
        {
            // Only name mode (X = 0) has a name; a numeric id gives null.
            if (idHandle.X == (IntPtr)0)
            {
                IntPtr ptr = idHandle.Y;
                return Marshal.PtrToStringUni(ptr);
            }
            else
            {
                return null;
            }
        }
    }

    [CLSCompliant(false)]
    public void SetNonNullString(string value)
    {
        // Null is rejected here, and SetStringProperty also rejects an empty string.
        if (value == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 16));
        SetStringProperty(value);
    }

    [CLSCompliant(false)]
    object IPropertyData.Value
    {
        get { return GetValue(); }
    }

    [CLSCompliant(false)]
    public bool IsCustomId()
    {
        // Only a numeric id can be custom, so name mode always returns false.
        if (idHandle.X == (IntPtr)1)
            return (((IntPtr)idHandle.Y).ToInt32() & CustomIdFlag) != 0;

        return false;
    }

    [CLSCompliant(false)]
    public int GetBaseId()
    {
        if (!IsCustomId())
            return ((IntPtr)idHandle.Y).ToInt32();

        // Removes the flag bit to leave the base id.
        return ((IntPtr)idHandle.Y).ToInt32() - CustomIdFlag;
    }

    [CLSCompliant(false)]
    int IPropertyData.Id
    {
        get { return ((IntPtr)idHandle.Y).ToInt32(); }
        set
        {
            // Assigning an id switches idHandle to numeric mode.
            idHandle.X = (IntPtr)1;
            idHandle.Y = (IntPtr)value;
        }
    }

    public string[] GetStringArray()
    {
        // The element count is in the value slot and the pointer array is at DataOffset, with one
        // pointer-sized string address per entry.
        IntPtr storage = GetValuePointer();
        int count = storage.ToInt32();
        string[] array = new string[count];
        IntPtr arrayPtr = GetDataPointer();
        for (int index = 0; index < count; index++)
        {
            IntPtr handle = Marshal.ReadIntPtr(arrayPtr,
               index * IntPtr.Size);
            array[index] = ReadString(handle);
        }
        return array;
    }

    [CLSCompliant(false)]
    private string ReadString(IntPtr ptr)
    {
        if (ptr == IntPtr.Zero)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 0));

        // The low byte of the type tag chooses ANSI or Unicode, so the same reader serves single
        // strings and string vectors.
        int type = (int)((IPropertyData)this).Type & 0xFF;
        if (type == (int)VarEnum.VT_LPSTR)
            return ReadAnsiString(ptr);
        return Marshal.PtrToStringUni(ptr);
    }

    [CLSCompliant(false)]
    private string ReadAnsiString(IntPtr ptr)
    {
        if (ptr == IntPtr.Zero)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 8));
        var length = 0;
        // Scans for the terminating zero byte to find the length, then decodes the bytes with
        // Encoding.Default.
        while (Marshal.ReadByte(ptr, length) != 0)
            length++;
        var ansiBytes = new byte[length];
        Marshal.Copy(ptr, ansiBytes, 0, length);
        var encoding = Encoding.Default;
        var unicodeString = encoding.GetString(ansiBytes, 0, length);
        return unicodeString;
    }

    public object[] GetObjectArray()
    {
        IntPtr storage = GetValuePointer();
        int count = storage.ToInt32();
        object[] array = new object[count];
        GetDataPointer();
        int num = 0;
        // Elements lie back to back, VariantSize bytes apart; each is wrapped in place without
        // copying and read through its own GetValue.
        for (int index = 0; index < count; index++)
        {
            IntPtr pointer = GetDataPointer() + num;
            IPropertyData ipd = new PropVariant(pointer);
            array[index] = ipd.Value;
            num += VariantSize;
        }
        return array;
    }

    [CLSCompliant(false)]
    public void SetStringArray(string[] value)
    {
        FreeAllocations();
        int count = value.Length;
        IntPtr[] strPtrs = new IntPtr[count];
        // The pointer array and each string copy are recorded, so FreeAllocations releases them
        // together.
        IntPtr arrayPtr = Marshal.AllocHGlobal(count * IntPtr.Size);
        bufferPointers.Add(arrayPtr);    // cleanup pointer
        for (int index = 0; index < count; index++)
        {
            strPtrs[index] = Marshal.StringToHGlobalUni(value[index]);
            stringPointers.Add(strPtrs[index]);
        }

        int i = 0;
        for (int index = 0; index < count; index++)
        {
            Marshal.WriteIntPtr(arrayPtr, i, strPtrs[index]);
            i += IntPtr.Size;
        }

        SetVarType(VarEnum.VT_LPWSTR | VarEnum.VT_VECTOR);
        // The count goes in the value slot and the array address at DataOffset, the layout
        // GetStringArray reads back.
        SetValuePointer((IntPtr)count);
        SetDataPointer(arrayPtr);
    }

    public void SetObjectArray(object[] value)
    {
        FreeAllocations();
        SetVarType(VarEnum.VT_VARIANT | VarEnum.VT_VECTOR);
        int size = value.Length;
        // One VariantSize slot per element, in a single block tracked through bufferPointers.
        IntPtr arrayPtr = Marshal.AllocHGlobal(VariantSize * size);
        bufferPointers.Add(arrayPtr);
        int pHead = 0;
        for (int index = 0; index < size; index++)
        {
            int pNext = pHead + VariantSize;
            // Only string and int elements are written into their slots; the wrappers are kept in
            // children so their strings are freed with this value.
            if (value[index] is string)
            {
                PropVariant result = new PropVariant(arrayPtr + pHead);
                result.SetStringValue((string)value[index]);
                children.Add(result);
            }

            if (value[index] is int)
            {
                PropVariant result = new PropVariant(arrayPtr + pHead);
                result.SetInt32((int)value[index]);
                // SetInt32 tags the element VT_INT, so the tag is then changed to VT_I4.
                result.SetVarType(VarEnum.VT_I4);
                children.Add(result);
            }
            pHead = pNext;
        }
        SetValuePointer((IntPtr)size);
        SetDataPointer(arrayPtr);
    }

    [CLSCompliant(false)]
    public void SetBlob(byte[] value)
    {
        if (value == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 4));
        FreeAllocations();
        SetVarType(VarEnum.VT_BLOB);
        // The blob length goes in the value slot and the address of a copy of the bytes at
        // DataOffset; an empty array stores length 0.
        int size = value.Length;
        SetValuePointer((IntPtr)size);
        IntPtr ptr = Marshal.AllocHGlobal(size);
        Marshal.Copy(value, 0, ptr, size);
        SetDataPointer(ptr);
        bufferPointers.Add(ptr);
    }

    [CLSCompliant(false)]
    public void SetStringProperty(string value)
    {
        IntPtr ptr;
        if (value == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 8));
        // An empty name is rejected as well as a null one.
        if (value.Length == 0)
            throw new ArgumentException(RecordTableEnumerator.b("\uf1b1\uf3b3\uf505", 8));
        // Frees any earlier name before storing the new pointer and switching idHandle to name
        // mode.
        FreeName();
        idHandle.X = (IntPtr)0;
        ptr = Marshal.StringToHGlobalUni(value);
        idHandle.Y = ptr;
    }

    /// <summary>
    /// Writes the value according to the given property type
    /// </summary>
    /// <param name="value">The value to write</param>
    /// <param name="type">The PropertyType of the value</param>
    /// <returns>True if the value was written or false</returns>
    [CLSCompliant(false)]
    public bool SetValue(object value, PropertyType type)
    {
        // Each case unboxes or casts value to its expected type, so a mismatched object throws
        // InvalidCastException; String accepts any non-null object through ToString, and an
        // unknown type returns false with nothing changed.
        switch (type)
        {
            case PropertyType.Int32:
                SetI4((int)value);
                break;
            case PropertyType.Double:
                SetDouble((double)value);
                break;
            case PropertyType.Bool:
                SetBool((bool)value);
                break;
            case PropertyType.Blob:
                SetBlob((byte[])value);
                break;
            case PropertyType.DateTime:
                SetDateTime((DateTime)value);
                break;
            case PropertyType.ObjectArray:
                SetObjectArray((object[])value);
                break;
            case PropertyType.StringArray:
                SetStringArray((string[])value);
                break;
            case PropertyType.String:
                SetStringValue(value.ToString());
                break;
            case PropertyType.Int:
                SetInt32((int)value);
                break;
            default:
                return false;
        }

        return true;
    }


    [CLSCompliant(false)]
    private IntPtr GetValuePointer()
    {
        return Marshal.ReadIntPtr(buffer, 8);
    }


    [CLSCompliant(false)]
    private void SetValuePointer(IntPtr ptr)
    {
        Marshal.WriteIntPtr(buffer, 8, ptr);
    }

    [CLSCompliant(false)]
    private IntPtr GetDataPointer()
    {
        return Marshal.ReadIntPtr(buffer, DataOffset);
    }


    [CLSCompliant(false)]
    private void SetDataPointer(IntPtr ptr)
    {
        Marshal.WriteIntPtr(buffer, DataOffset, ptr);
    }

    [CLSCompliant(false)]
    VarEnum IPropertyData.Type
    {
        get
        {
            // Reads the 16-bit type tag, including any VT_VECTOR bit.
            return (VarEnum)Marshal.ReadInt16(buffer, 0);
        }
    }

    [CLSCompliant(false)]
    public void SetVarType(VarEnum type)
    {
        Marshal.WriteInt16(buffer, 0, (short)type);
    }

    #endregion

    private void FreeAllocations()
    {
        // Frees every recorded string and block, then disposes the child wrappers; clearing the
        // lists makes a second call do nothing.
        foreach (IntPtr ptr in stringPointers)
        {
            Marshal.FreeHGlobal(ptr);
        }

        foreach (IntPtr ptr in bufferPointers)
        {
            Marshal.FreeHGlobal(ptr);
        }

        stringPointers.Clear();
        bufferPointers.Clear();

        foreach (PropVariant i in children)
        {
            i.Dispose();
        }

        children.Clear();
    }

    private void FreeName()
    {
        long n = (long)idHandle.Y;
        // Frees only in name mode and only when a pointer is held; zeroing Y makes repeated calls
        // harmless.
        if (idHandle.X == (IntPtr)0 && n != 0)
        {
            IntPtr ptr1 = (IntPtr)n;
            Marshal.FreeHGlobal(ptr1);
            idHandle.Y = IntPtr.Zero;
        }
    }

    private object GetValue()
    {
        VarEnum type = (VarEnum)Marshal.ReadInt16(buffer, 0);
        // Address of the value slot, used by the scalar cases below.
        IntPtr ptr1 = new IntPtr(buffer.ToInt64() + 8L);
        switch (type)
        {
            case VarEnum.VT_LPSTR:
            case VarEnum.VT_LPWSTR:
                {
                    string data = ReadString(GetValuePointer());
                    // An ANSI string is stored again as a Unicode copy, so after the first read
                    // the tag is VT_LPWSTR.
                    if (type == VarEnum.VT_LPSTR)
                        SetStringValue(data);
                    return data;
                }

            case VarEnum.VT_I4:
            case VarEnum.VT_INT:
                // Both integer tags read the low 32 bits of the value slot.
                return (int)Marshal.ReadInt32(ptr1);

            case VarEnum.VT_R8:
                {
                    long num = Marshal.ReadInt64(ptr1);
                    return BitConverter.Int64BitsToDouble(num);
                }

            case VarEnum.VT_FILETIME:
                return GetDateTime();

            case VarEnum.VT_BLOB:
                {
                    // The blob length comes from the value slot, and the bytes are copied from the
                    // data pointer into a new managed array.
                    int length = GetValuePointer().ToInt32();
                    byte[] array = new byte[length];
                    IntPtr ptr = GetDataPointer();
                    Marshal.Copy(ptr, array, 0, length);
                    return array;
                }

            case (VarEnum.VT_VARIANT | VarEnum.VT_VECTOR):
                return GetObjectArray();

            case (VarEnum.VT_LPSTR | VarEnum.VT_VECTOR):
            case (VarEnum.VT_LPWSTR | VarEnum.VT_VECTOR):
                {
                    object value = GetStringArray();
                    // The strings are read before the tag changes, because ReadString uses the tag
                    // to choose between ANSI and Unicode.
                    SetVarType(VarEnum.VT_LPWSTR | VarEnum.VT_VECTOR);
                    return value;
                }

            case VarEnum.VT_BOOL:
                // Any nonzero value reads as true.
                return Marshal.ReadInt32(ptr1) != 0;
        }

        // Tags not handled above give null.
        return null;
    }

    /// <summary>
    /// Writes a reference to this property to the given property handle
    /// </summary>
    /// <param name="property"></param>
    [CLSCompliant(false)]
    public void SaveWithId(IPropertyStorage property)
    {
        PID id;
        // Numeric mode passes the stored id, and name mode falls back to PID.PID_FIRST_USABLE.
        if (idHandle.X == (IntPtr)1)
            id = (PID)(uint)((int)idHandle.Y);
        else
            id = PID.PID_FIRST_USABLE;

        property.__n5feceb66ffc86f38d952786c(1u, ref idHandle, GetBuffer(), id);
    }

    /// <summary>
    /// Attaches the given property to our PropertyHandle
    /// </summary>
    /// <param name="record"></param>
    /// <param name="property"></param>
    /// <param name="doUserType">Should use the user type</param>
    [CLSCompliant(false)]
    internal void LoadFrom(VariantRecord record, IPropertyStorage property, bool doUserType)
    {
        // The record's Flags become the numeric id before the storage call fills the buffer.
        idHandle.Y = (IntPtr)(long)record.Flags;
        idHandle.X = (IntPtr)1;

        property.__n5feceb66ffc86f38d952786c(1u, ref idHandle, buffer);

        // Unless doUserType is set, a non-custom id is replaced by record.Text as this property's
        // name, which throws if that text is null or empty.
        if (!doUserType && (((IntPtr)idHandle.Y).ToInt32() & CustomIdFlag) == 0)
            SetNonNullString(record.Text);
    }

    [CLSCompliant(false)]
    public void SaveTo(IPropertyStorage property, bool doUserType)
    {
        // Passes the current idHandle and buffer to the storage call.
        property.__n5feceb66ffc86f38d952786c(1u, ref idHandle, buffer);
    }

    #region IDisposable Members

    public void Dispose()
    {
        // A zero buffer means an owned buffer was already freed, so a repeated call skips the
        // cleanup.
        if (buffer != IntPtr.Zero)
        {
            FreeAllocations();
            FreeName();

            // Attached memory is left to its owner.
            if (ownsBuffer)
            {
                Marshal.FreeHGlobal(buffer);
                buffer = IntPtr.Zero;
            }
        }

        System.GC.SuppressFinalize(this);
    }

    #endregion

    static PropVariant()
    {
        // Eight bytes of tag and padding plus two pointer-sized slots.
        VariantSize = 8 + IntPtr.Size * 2;
        DataOffset = 8 + IntPtr.Size;
    }

    ~PropVariant()
    {
        // Runs the same cleanup when Dispose was never called.
        Dispose();
    }
}
