/*
 * Wraps a PROPVARIANT-shaped block of unmanaged memory, together with a rawVariant value, for
 * reading and writing document properties through PropertyStorage. Setting rawVariant.ᜀ to 1 marks
 * rawVariant.ᜁ as a numeric property id, and setting it to 0 marks ᜁ as a pointer to a name
 * string. Typed setters write a VarEnum tag at offset 0 and the value at offset 8, either inline
 * or as a count plus a pointer in the next pointer-sized slot. Memory they allocate is tracked in
 * lists and released by FreeAllocations, which the integer, blob and array writers call, and by
 * Dispose. ReadValue turns the tag and slots back into a managed object, and SaveTo, Persist and
 * Initialize hand rawVariant and the buffer to PropertyStorage.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using FILETIME = System.Runtime.InteropServices.ComTypes.FILETIME;

internal class PropVariant : IDisposable, IVariant
{
    public const int ZeroValue = 0;

    /// <summary>
    /// Offset of the value union: a 2-byte VarEnum tag is followed by padding up to byte 8.
    /// </summary>
    public const int ValueOffset = 8;

    private const int Int32Size = 4;

    /// <summary>
    /// Keeps only the low byte of the tag, so a VT_VECTOR | VT_LPSTR tag still matches VT_LPSTR in
    /// ReadString.
    /// </summary>
    private const int TypeMask = 255;

    /// <summary>
    /// 0xFFFFFFFF, the low 32 bits; HighMask is the matching upper 32 bits of a 64-bit value.
    /// </summary>
    private const long LowMask = 4294967295L;

    private const ulong HighMask = 18446744069414584320UL;

    private const int HighShift = 32;

    /// <summary>
    /// DateTime tick count at the FILETIME epoch, added when reading a FILETIME and subtracted when
    /// writing one.
    /// </summary>
    internal const long FileTimeEpochTicks = 504911232000000000L;

    /// <summary>
    /// Bit 24 (0x1000000) of the integer held in rawVariant.ᜁ, tested by HasExtraFlag and
    /// Initialize.
    /// </summary>
    internal const int ExtraFlagBit = 16777216;

    /// <summary>
    /// Tag plus padding (8 bytes) plus two pointer-sized slots: 24 bytes in a 64-bit process, 16 in
    /// a 32-bit one; also the stride between elements of a variant vector.
    /// </summary>
    public static readonly int HeaderSize;

    public static readonly int SecondPointerOffset;

    /// <summary>
    /// Unmanaged Unicode strings and buffers owned by this instance; FreeAllconsole-free release
    /// happens in FreeAllocations, so every pointer added here must come from AllocHGlobal or
    /// StringToHGlobalUni.
    /// </summary>
    private List<IntPtr> allocatedStrings = new List<IntPtr>();

    private List<IntPtr> allocatedBuffers = new List<IntPtr>();

    /// <summary>
    /// The static constructor has already set HeaderSize when this initializer runs, so the
    /// allocation has the full header size.
    /// </summary>
    private IntPtr buffer = Marshal.AllocHGlobal(HeaderSize);

    private RawVariant rawVariant = default(RawVariant);

    /// <summary>
    /// Non-owning wrappers over element blocks of a written object array, disposed in
    /// FreeAllocations so that their string copies are freed.
    /// </summary>
    private List<PropVariant> children = new List<PropVariant>();

    /// <summary>
    /// Cleared by AttachBuffer; when false, Dispose leaves the buffer memory to whoever supplied
    /// it.
    /// </summary>
    private bool ownsBuffer = true;

    static PropVariant()
    {
        HeaderSize = 8 + IntPtr.Size * 2;
        SecondPointerOffset = 8 + IntPtr.Size;
    }

    /// <summary>
    /// Instantiates a new, empty instance with an unspecified type.
    /// </summary>
    public PropVariant()
    {
        // New instances start in id mode with a zero id.
        rawVariant.ᜀ = (IntPtr)1L;
        // AllocHGlobal does not zero memory, so the header is cleared 4 bytes at a time: 6 writes
        // on 64-bit, 4 on 32-bit.
        for (int i = 0, offset = 0; i < HeaderSize / Int32Size; i++, offset += Int32Size)
        {
            Marshal.WriteInt32(buffer, offset, 0);
        }
    }

    /// <summary>
    /// Views an existing PROPVARIANT block without taking ownership of it.
    /// </summary>
    public PropVariant(IntPtr A_0) : this()
    {
        AttachBuffer(A_0);
    }

    internal PropVariant(PropertySetInfo A_0, PropertyStorage A_1, bool A_2) : this()
    {
        Initialize(A_0, A_1, A_2);
    }

    ~PropVariant()
    {
        Dispose();
    }

    public int IntValue
    {
        get
        {
            // On 64-bit the pointer-sized read is narrowed to 32 bits, so the slot must hold a
            // value that fits in an int.
            return ValuePointer.ToInt32();
        }
        set
        {
            FreeAllocations();
            VarType = VarEnum.VT_INT;
            // The pointer-sized write also clears the upper bytes of the slot on 64-bit, and
            // clearing SecondPointer leaves no stale array pointer behind.
            ValuePointer = (IntPtr)value;
            SecondPointer = IntPtr.Zero;
        }
    }

    public int Int32Value
    {
        get
        {
            return ValuePointer.ToInt32();
        }
        set
        {
            FreeAllocations();
            // Same storage as IntValue; only the tag differs, VT_I4 instead of VT_INT.
            VarType = VarEnum.VT_I4;
            ValuePointer = (IntPtr)value;
            SecondPointer = IntPtr.Zero;
        }
    }

    public IntPtr BufferPointer
    {
        get
        {
            return buffer;
        }
    }

    public void AttachBuffer(IntPtr A_0)
    {
        FreeAllocations();
        // Attaching the buffer already held keeps ownership unchanged, so that block is still
        // freed on Dispose.
        if (buffer != A_0)
        {
            buffer = A_0;
            ownsBuffer = false;
        }
    }

    public Spire.CompoundFile.Doc.Native.PIDSI PropertyId
    {
        get
        {
            return (Spire.CompoundFile.Doc.Native.PIDSI)(int)rawVariant.ᜁ;
        }
        set
        {
            // Switches to id mode; the DocumentPropertyId setter below changes only the id and
            // leaves the mode as it is.
            rawVariant.ᜀ = (IntPtr)1L;
            rawVariant.ᜁ = (IntPtr)(long)(int)value;
        }
    }

    public Spire.CompoundFile.Doc.Native.PIDDSI DocumentPropertyId
    {
        get
        {
            return (Spire.CompoundFile.Doc.Native.PIDDSI)(int)rawVariant.ᜁ;
        }
        set
        {
            rawVariant.ᜁ = (IntPtr)(long)(int)value;
        }
    }

    public FILETIME FileTimeValue
    {
        get
        {
            FILETIME fileTime = default(FILETIME);
            // Splits the 64-bit value into two 32-bit halves, e.g. 0x0000000100000002 gives low 2
            // and high 1.
            long bits = Marshal.ReadInt64(buffer, ValueOffset);
            fileTime.dwLowDateTime = (int)(bits & LowMask);
            fileTime.dwHighDateTime = (int)(bits >> HighShift & LowMask);
            return fileTime;
        }
        set
        {
            VarType = VarEnum.VT_FILETIME;
            // The low half is widened through uint so that a negative dwLowDateTime does not
            // sign-extend into the high half.
            long bits = ((long)value.dwHighDateTime << HighShift) + (uint)value.dwLowDateTime;
            Marshal.WriteInt64(buffer, ValueOffset, bits);
        }
    }

    public bool HasBuffer
    {
        get
        {
            return ValuePointer != IntPtr.Zero;
        }
    }

    public bool BoolValue
    {
        set
        {
            VarType = VarEnum.VT_BOOL;
            ValuePointer = (IntPtr)(value ? 1 : 0);
            SecondPointer = IntPtr.Zero;
        }
    }

    public string StringValue
    {
        get
        {
            return Marshal.PtrToStringUni(ValuePointer);
        }
        set
        {
            // Stores an unmanaged Unicode copy and records it so that FreeAllocations releases it
            // later.
            IntPtr text = Marshal.StringToHGlobalUni(value);
            VarType = VarEnum.VT_LPWSTR;
            ValuePointer = text;
            SecondPointer = IntPtr.Zero;
            allocatedStrings.Add(text);
        }
    }

    public DateTime DateTimeValue
    {
        get
        {
            FILETIME fileTime = FileTimeValue;
            // new DateTime(ticks) has Unspecified kind, which ToLocalTime treats as UTC; EditTime
            // values skip this conversion on both read and write.
            long ticks = ((long)fileTime.dwHighDateTime << HighShift) + (uint)fileTime.dwLowDateTime;
            ticks += FileTimeEpochTicks;
            DateTime result = new DateTime(ticks);
            if (PropertyId != Spire.CompoundFile.Doc.Native.PIDSI.EditTime)
            {
                result = result.ToLocalTime();
            }
            return result;
        }
        set
        {
            if (PropertyId != Spire.CompoundFile.Doc.Native.PIDSI.EditTime)
            {
                value = value.ToUniversalTime();
            }
            // E.g. a value whose Ticks exceed the epoch by 0x100000005 gives dwHighDateTime 1 and
            // dwLowDateTime 5.
            ulong ticks = (ulong)(value.Ticks - FileTimeEpochTicks);
            FILETIME fileTime = default(FILETIME);
            fileTime.dwHighDateTime = (int)((ticks & HighMask) >> HighShift);
            fileTime.dwLowDateTime = (int)(ticks & (ulong)LowMask);
            FileTimeValue = fileTime;
        }
    }

    public double DoubleValue
    {
        get
        {
            long bits = Marshal.ReadInt64(buffer, ValueOffset);
            return BitConverter.Int64BitsToDouble(bits);
        }
        set
        {
            VarType = VarEnum.VT_R8;
            long bits = BitConverter.DoubleToInt64Bits(value);
            Marshal.WriteInt64(buffer, ValueOffset, bits);
        }
    }

    string IVariant.ᜂ()
    {
        // Returns the name only in name mode (ᜀ == 0); in id mode ᜁ holds a number, not a pointer,
        // and null is returned.
        if (rawVariant.ᜀ == (IntPtr)0L)
        {
            IntPtr name = rawVariant.ᜁ;
            return Marshal.PtrToStringUni(name);
        }
        return null;
    }

    public string AsString
    {
        set
        {
            if (value == null)
            {
                throw new ArgumentNullException(WelriTec.BookmarkStart.b("", 13));
            }
            // SetString additionally rejects an empty string.
            SetString(value);
        }
    }

    object IVariant.ᜀ()
    {
        return ReadValue();
    }

    public bool HasExtraFlag
    {
        get
        {
            if (rawVariant.ᜀ == (IntPtr)1L)
            {
                // Only meaningful in id mode, where ᜁ holds an integer and not a name pointer.
                return (rawVariant.ᜁ.ToInt32() & ExtraFlagBit) != 0;
            }
            return false;
        }
    }

    public int ValueWithoutFlag
    {
        get
        {
            if (!HasExtraFlag)
            {
                return rawVariant.ᜁ.ToInt32();
            }
            // Subtracting the bit clears it because HasExtraFlag has just shown it is set, e.g.
            // 0x1000005 gives 5.
            return rawVariant.ᜁ.ToInt32() - ExtraFlagBit;
        }
    }

    public int RawInt32
    {
        get
        {
            return rawVariant.ᜁ.ToInt32();
        }
        set
        {
            rawVariant.ᜀ = (IntPtr)1L;
            rawVariant.ᜁ = (IntPtr)value;
        }
    }

    int IVariant.ᜃ()
    {
        return RawInt32;
    }

    void IVariant.ᜀ(int A_0)
    {
        RawInt32 = A_0;
    }

    public string[] ReadStringArray()
    {
        // Vector layout: the element count is in the value slot and a pointer to an array of
        // string pointers is in the second slot.
        int count = ValuePointer.ToInt32();
        string[] result = new string[count];
        IntPtr array = SecondPointer;
        for (int i = 0; i < count; i++)
        {
            IntPtr item = Marshal.ReadIntPtr(array, i * IntPtr.Size);
            // A null element pointer makes ReadString throw ArgumentNullException and aborts the
            // whole read.
            result[i] = ReadString(item);
        }
        return result;
    }

    private string ReadString(IntPtr A_0)
    {
        if (A_0 == IntPtr.Zero)
        {
            throw new ArgumentNullException(WelriTec.BookmarkStart.b("", 10));
        }
        if (((int)VarType & TypeMask) == (int)VarEnum.VT_LPSTR)
        {
            return ReadAnsiString(A_0);
        }
        return Marshal.PtrToStringUni(A_0);
    }

    private string ReadAnsiString(IntPtr A_0)
    {
        if (A_0 == IntPtr.Zero)
        {
            throw new ArgumentNullException(WelriTec.BookmarkStart.b("", 3));
        }
        int length = 0;
        // Scans for the terminating zero byte to find the length, then decodes with
        // Encoding.Default, whose code page depends on the runtime and platform.
        while (Marshal.ReadByte(A_0, length) != 0)
        {
            length++;
        }
        byte[] bytes = new byte[length];
        Marshal.Copy(A_0, bytes, 0, length);
        Encoding encoding = Encoding.Default;
        return encoding.GetString(bytes, 0, length);
    }

    public object[] ReadObjectArray()
    {
        // Elements are consecutive PROPVARIANT blocks HeaderSize bytes apart, starting at
        // SecondPointer; each is read through a non-owning wrapper.
        int count = ValuePointer.ToInt32();
        object[] result = new object[count];
        int offset = 0;
        for (int i = 0; i < count; i++)
        {
            PropVariant item = new PropVariant((IntPtr)(SecondPointer.ToInt64() + offset));
            result[i] = item.ReadValue();
            offset += HeaderSize;
        }
        return result;
    }

    public void WriteStringArray(string[] A_0)
    {
        FreeAllocations();
        int count = A_0.Length;
        IntPtr[] pointers = new IntPtr[count];
        // Holds one pointer per string; its address goes into the second slot, with the count in
        // the value slot.
        IntPtr array = Marshal.AllocHGlobal(count * IntPtr.Size);
        allocatedBuffers.Add(array);
        for (int i = 0; i < count; i++)
        {
            // Each string gets its own unmanaged copy, tracked so that FreeAllocations can release
            // it.
            pointers[i] = Marshal.StringToHGlobalUni(A_0[i]);
            allocatedStrings.Add(pointers[i]);
        }
        int offset = 0;
        for (int i = 0; i < count; i++)
        {
            Marshal.WriteIntPtr(array, offset, pointers[i]);
            offset += IntPtr.Size;
        }
        VarType = VarEnum.VT_VECTOR | VarEnum.VT_LPWSTR;
        ValuePointer = (IntPtr)count;
        SecondPointer = array;
    }

    public void WriteObjectArray(object[] A_0)
    {
        FreeAllocations();
        VarType = VarEnum.VT_VECTOR | VarEnum.VT_VARIANT;
        int count = A_0.Length;
        // One contiguous block of HeaderSize bytes per element; only int and string elements are
        // written, and other element types leave their block untouched.
        IntPtr array = Marshal.AllocHGlobal(HeaderSize * count);
        allocatedBuffers.Add(array);
        int offset = 0;
        for (int i = 0; i < count; i++)
        {
            if (A_0[i] is int)
            {
                PropVariant item = new PropVariant((IntPtr)(array.ToInt64() + offset));
                item.IntValue = (int)A_0[i];
                // Overrides the VT_INT tag set by IntValue, so integer elements are stored as
                // VT_I4.
                item.VarType = VarEnum.VT_I4;
                children.Add(item);
            }
            else if (A_0[i] is string)
            {
                PropVariant item = new PropVariant((IntPtr)(array.ToInt64() + offset));
                item.StringValue = (string)A_0[i];
                children.Add(item);
            }
            offset += HeaderSize;
        }
        ValuePointer = (IntPtr)count;
        SecondPointer = array;
    }

    public void WriteBlob(byte[] A_0)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException(WelriTec.BookmarkStart.b("", 0));
        }
        FreeAllocations();
        VarType = VarEnum.VT_BLOB;
        int length = A_0.Length;
        // Blob layout: the byte count is in the value slot and a pointer to an unmanaged copy of
        // the bytes is in the second slot.
        ValuePointer = (IntPtr)length;
        IntPtr data = Marshal.AllocHGlobal(length);
        Marshal.Copy(A_0, 0, data, length);
        SecondPointer = data;
        allocatedBuffers.Add(data);
    }

    public void SetString(string A_0)
    {
        int key = 14;
        if (A_0 == null)
        {
            throw new ArgumentNullException(WelriTec.BookmarkStart.b("", key));
        }
        if (A_0.Length == 0)
        {
            throw new ArgumentException(WelriTec.BookmarkStart.b("", key));
        }
        // Releases any previous name before storing the new pointer, then switches to name mode so
        // that FreeNameString and IVariant.ᜂ treat ᜁ as a string.
        FreeNameString();
        rawVariant.ᜀ = (IntPtr)0L;
        IntPtr name = Marshal.StringToHGlobalUni(A_0);
        rawVariant.ᜁ = name;
    }

    public bool TrySetProperty(object A_0, Spire.CompoundFile.Doc.PropertyType A_1)
    {
        // Each case casts A_0 to the type its setter needs, so a mismatched object throws
        // InvalidCastException; a PropertyType with no case returns false and leaves the value
        // unchanged.
        switch (A_1)
        {
            case Spire.CompoundFile.Doc.PropertyType.Int32:
                Int32Value = (int)A_0;
                return true;
            case Spire.CompoundFile.Doc.PropertyType.Double:
                DoubleValue = (double)A_0;
                return true;
            case Spire.CompoundFile.Doc.PropertyType.Bool:
                BoolValue = (bool)A_0;
                return true;
            case Spire.CompoundFile.Doc.PropertyType.Int:
                IntValue = (int)A_0;
                return true;
            case Spire.CompoundFile.Doc.PropertyType.String:
                // Any object is accepted here because only ToString is used.
                StringValue = A_0.ToString();
                return true;
            case Spire.CompoundFile.Doc.PropertyType.DateTime:
                DateTimeValue = (DateTime)A_0;
                return true;
            case Spire.CompoundFile.Doc.PropertyType.Blob:
                WriteBlob((byte[])A_0);
                return true;
            case Spire.CompoundFile.Doc.PropertyType.ObjectArray:
                WriteObjectArray((object[])A_0);
                return true;
            case Spire.CompoundFile.Doc.PropertyType.StringArray:
                WriteStringArray((string[])A_0);
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Pointer-sized slot at offset 8 that holds either an inline scalar or the count of a blob or
    /// vector.
    /// </summary>
    private IntPtr ValuePointer
    {
        get
        {
            return Marshal.ReadIntPtr(buffer, ValueOffset);
        }
        set
        {
            Marshal.WriteIntPtr(buffer, ValueOffset, value);
        }
    }

    /// <summary>
    /// Pointer-sized slot right after ValuePointer (offset 16 on 64-bit, 12 on 32-bit) that holds
    /// the data pointer of a blob or vector.
    /// </summary>
    private IntPtr SecondPointer
    {
        get
        {
            return Marshal.ReadIntPtr(buffer, SecondPointerOffset);
        }
        set
        {
            Marshal.WriteIntPtr(buffer, SecondPointerOffset, value);
        }
    }

    public VarEnum VarType
    {
        get
        {
            // The tag is the 16-bit value at the start of the block.
            return (VarEnum)Marshal.ReadInt16(buffer, 0);
        }
        set
        {
            Marshal.WriteInt16(buffer, 0, (short)value);
        }
    }

    VarEnum IVariant.ᜁ()
    {
        return VarType;
    }

    private void FreeAllocations()
    {
        for (int i = 0; i < allocatedStrings.Count; i++)
        {
            Marshal.FreeHGlobal(allocatedStrings[i]);
        }
        // Lists are cleared after freeing so that a second call, for example from Dispose after a
        // setter, frees nothing twice.
        allocatedStrings.Clear();
        for (int i = 0; i < allocatedBuffers.Count; i++)
        {
            Marshal.FreeHGlobal(allocatedBuffers[i]);
        }
        allocatedBuffers.Clear();
        for (int i = 0; i < children.Count; i++)
        {
            children[i].Dispose();
        }
        children.Clear();
    }

    private void FreeNameString()
    {
        IntPtr name = rawVariant.ᜁ;
        // Frees only in name mode; in id mode ᜁ is a number, not a pointer, and zeroing it
        // afterwards prevents a double free.
        if (rawVariant.ᜀ == (IntPtr)0L && name != IntPtr.Zero)
        {
            Marshal.FreeHGlobal(name);
            rawVariant.ᜁ = IntPtr.Zero;
        }
    }

    private object ReadValue()
    {
        VarEnum type = VarType;
        // Address of the value slot, used for the inline scalar types.
        IntPtr value = (IntPtr)(buffer.ToInt64() + ValueOffset);
        switch (type)
        {
            case VarEnum.VT_I4:
            case VarEnum.VT_INT:
                return Marshal.ReadInt32(value);
            case VarEnum.VT_R8:
                long bits = Marshal.ReadInt64(value);
                return BitConverter.Int64BitsToDouble(bits);
            case VarEnum.VT_BOOL:
                // Booleans are read as a 32-bit value, and any non-zero value counts as true.
                return Marshal.ReadInt32(value) != 0;
            case VarEnum.VT_LPSTR:
            case VarEnum.VT_LPWSTR:
                string text = ReadString(ValuePointer);
                if (type == VarEnum.VT_LPSTR)
                {
                    // Rewrites an ANSI string as an owned Unicode copy tagged VT_LPWSTR, so later
                    // reads take the Unicode path.
                    StringValue = text;
                }
                return text;
            case VarEnum.VT_FILETIME:
                return DateTimeValue;
            case VarEnum.VT_BLOB:
                int length = ValuePointer.ToInt32();
                byte[] data = new byte[length];
                Marshal.Copy(SecondPointer, data, 0, length);
                return data;
            case VarEnum.VT_VECTOR | VarEnum.VT_VARIANT:
                return ReadObjectArray();
            case VarEnum.VT_VECTOR | VarEnum.VT_LPSTR:
            case VarEnum.VT_VECTOR | VarEnum.VT_LPWSTR:
                string[] strings = ReadStringArray();
                // After reading, the tag is rewritten as a vector of VT_LPWSTR whatever the
                // element type was.
                VarType = VarEnum.VT_VECTOR | VarEnum.VT_LPWSTR;
                return strings;
            default:
                // Tags with no case, including VT_EMPTY, give null.
                return null;
        }
    }

    [CLSCompliant(false)]
    public void SaveTo(PropertyStorage A_0)
    {
        Spire.CompoundFile.Doc.Native.PID id = Spire.CompoundFile.Doc.Native.PID.PID_FIRST_USABLE;
        // In id mode the stored id is used; otherwise PID_FIRST_USABLE is passed with the named
        // property.
        if (rawVariant.ᜀ == (IntPtr)1L)
        {
            id = (Spire.CompoundFile.Doc.Native.PID)(uint)(int)rawVariant.ᜁ;
        }
        A_0.ᜀ(1u, ref rawVariant, BufferPointer, id);
    }

    internal void Initialize(PropertySetInfo A_0, PropertyStorage A_1, bool A_2)
    {
        // Starts in id mode with A_0.ᜁ and passes rawVariant by reference, then checks ᜁ again
        // after the call.
        rawVariant.ᜁ = (IntPtr)(long)A_0.ᜁ;
        rawVariant.ᜀ = (IntPtr)1L;
        A_1.ᜀ(1u, ref rawVariant, buffer);
        // When A_2 is false and bit 24 is clear, A_0.ᜀ is stored as the name; AsString throws if
        // that value is null.
        if (!A_2 && (rawVariant.ᜁ.ToInt32() & ExtraFlagBit) == 0)
        {
            AsString = A_0.ᜀ;
        }
    }

    [CLSCompliant(false)]
    public void Persist(PropertyStorage A_0, bool A_1)
    {
        A_0.ᜀ(1u, ref rawVariant, buffer);
    }

    public void Dispose()
    {
        // A zero buffer marks an owned instance that has already been disposed.
        if (buffer != IntPtr.Zero)
        {
            FreeAllocations();
            FreeNameString();
            if (ownsBuffer)
            {
                Marshal.FreeHGlobal(buffer);
                buffer = IntPtr.Zero;
            }
        }
        // The finalizer also calls this method, so suppressing finalization here stops a second
        // run after an explicit Dispose.
        GC.SuppressFinalize(this);
    }
}
