/// <summary>
/// Wraps a fixed-size unmanaged record in the PROPVARIANT layout and pairs it with a managed
/// VariantData pair. The record has a 2-byte type tag at offset 0, a value slot at ValueOffset and
/// a second pointer slot at ExtraOffset. In the pair, iif selects whether iig holds an integer id
/// (1) or a pointer to a Unicode name string (0). Typed setters and the WriteValue dispatcher fill
/// the record, while ReadValue decodes it by its tag; the unmanaged strings and blocks they
/// allocate are tracked in lists and released together by Clear. Vectors keep their element count
/// in the value slot and their element block in the extra slot, with nested records wrapped by
/// non-owning PropVariant instances. WriteTo, Attach and ReleaseTo hand the pair and record to an
/// IVariantWriter, and Dispose frees tracked memory, the name string and, when owned, the record.
/// </summary>
internal class PropVariant : System.IDisposable, IPropertyValue
{
    /// <summary>
    /// VariantType reads as this value right after construction, because the constructor zeroes the
    /// whole record.
    /// </summary>
    public const int TypeEmpty = 0;
    /// <summary>
    /// Byte offset of the value slot; the bytes before it begin with the 2-byte type tag.
    /// </summary>
    public const int ValueOffset = 8;
    /// <summary>
    /// Step size used when the constructor zeroes the record in 4-byte writes.
    /// </summary>
    private const int IntSize = 4;
    /// <summary>
    /// Keeps only the low byte of the tag, so ReadString treats VT_VECTOR|VT_LPSTR like VT_LPSTR:
    /// 0x1000|30 masked gives 30.
    /// </summary>
    private const int TypeMask = 255;
    /// <summary>
    /// Selects the low 32 bits when a 64-bit FILETIME value is split into its two halves.
    /// </summary>
    private const long LowMask = 4294967295L;
    private const ulong HighMask = 18446744069414584320UL;
    private const int HighShift = 32;
    /// <summary>
    /// Difference in 100-ns ticks between the DateTime zero point and the FILETIME zero point;
    /// added when reading and subtracted when writing.
    /// </summary>
    internal const long FileTimeEpochTicks = 504911232000000000L;
    /// <summary>
    /// Bit 24 of iig: HasHighFlag tests it, FlagStrippedInt32 removes it, and Attach skips copying
    /// the value when it is set.
    /// </summary>
    internal const int FlagBit = 16777216;
    /// <summary>
    /// Tag that WriteTo passes whenever data is not in integer-id mode.
    /// </summary>
    private const uint DefaultTag = 2u;
    public static readonly int StructSize;
    public static readonly int ExtraOffset;

    /// <summary>
    /// Unmanaged Unicode strings allocated by this instance; freed by Clear.
    /// </summary>
    private System.Collections.Generic.List<System.IntPtr> stringAllocations = new System.Collections.Generic.List<System.IntPtr>();
    /// <summary>
    /// Unmanaged blocks (pointer tables, element records, blob bytes) allocated by this instance;
    /// freed by Clear.
    /// </summary>
    private System.Collections.Generic.List<System.IntPtr> memoryAllocations = new System.Collections.Generic.List<System.IntPtr>();
    private System.IntPtr buffer = System.Runtime.InteropServices.Marshal.AllocHGlobal(StructSize);
    /// <summary>
    /// When iif is 1, iig is an integer id; when iif is 0, iig points to a name string written by
    /// WriteString and freed by FreeStringValue.
    /// </summary>
    private VariantData data = new VariantData();
    /// <summary>
    /// Non-owning wrappers over element records inside a WriteObjectArray block, kept so that Clear
    /// can dispose them and release their string copies.
    /// </summary>
    private System.Collections.Generic.List<PropVariant> children = new System.Collections.Generic.List<PropVariant>();
    /// <summary>
    /// Set to false once Pointer adopts external memory, so Dispose will not free that memory.
    /// </summary>
    private bool ownsBuffer = true;

    /// <summary>
    /// Both sizes depend on pointer width: a 64-bit process gives StructSize 24 and ExtraOffset 16,
    /// and a 32-bit process gives 16 and 12.
    /// </summary>
    static PropVariant()
    {
        StructSize = 8 + System.IntPtr.Size * 2;
        ExtraOffset = 8 + System.IntPtr.Size;
    }

    /// <summary>
    /// Starts data in integer-id mode with iig zero and zeroes the record in IntSize steps (6
    /// writes for a 24-byte record), so the tag reads VT_EMPTY and both slots are zero.
    /// </summary>
    public PropVariant()
    {
        data.iif = (System.IntPtr)1L;
        for (int i = 0; i < StructSize / IntSize; i++)
        {
            System.Runtime.InteropServices.Marshal.WriteInt32(buffer, i * IntSize, 0);
        }
    }

    /// <summary>
    /// Runs the default constructor, then switches to the given address without writing to it, so
    /// an existing record there is read as-is and is not freed by Dispose.
    /// </summary>
    public PropVariant(System.IntPtr pointer) : this()
    {
        Pointer = pointer;
    }

    internal PropVariant(SourceDescriptor descriptor, IVariantWriter writer, bool skipValue) : this()
    {
        Attach(descriptor, writer, skipValue);
    }

    /// <summary>
    /// Runs the same cleanup as Dispose when Dispose was never called.
    /// </summary>
    ~PropVariant()
    {
        Dispose();
    }

    /// <summary>
    /// Stores the int directly in the value slot; Clear first releases earlier strings, blocks and
    /// children, and the extra slot is zeroed so no stale block address remains. The getter reads
    /// the slot whatever the current tag is.
    /// </summary>
    public int IntValue
    {
        get
        {
            return ValuePointer.ToInt32();
        }
        set
        {
            Clear();
            VariantType = System.Runtime.InteropServices.VarEnum.VT_INT;
            ValuePointer = (System.IntPtr)value;
            ExtraPointer = System.IntPtr.Zero;
        }
    }

    /// <summary>
    /// Same storage and cleanup as IntValue, but tagged VT_I4 instead of VT_INT.
    /// </summary>
    public int Int32Value
    {
        get
        {
            return ValuePointer.ToInt32();
        }
        set
        {
            Clear();
            VariantType = System.Runtime.InteropServices.VarEnum.VT_I4;
            ValuePointer = (System.IntPtr)value;
            ExtraPointer = System.IntPtr.Zero;
        }
    }

    public System.IntPtr Buffer
    {
        get
        {
            return buffer;
        }
    }

    /// <summary>
    /// Clear runs before the switch so allocations tied to the old record are released; assigning
    /// the current address only clears.
    /// </summary>
    public System.IntPtr Pointer
    {
        set
        {
            Clear();
            if (buffer != value)
            {
                buffer = value;
                ownsBuffer = false;
            }
        }
    }

    /// <summary>
    /// Views iig as an IntPropertyKind, which DateTimeValue checks; the setter also forces
    /// integer-id mode.
    /// </summary>
    public IntPropertyKind KindValue
    {
        get
        {
            return (IntPropertyKind)(int)data.iig;
        }
        set
        {
            data.iif = (System.IntPtr)1L;
            data.iig = (System.IntPtr)(long)(int)value;
        }
    }

    /// <summary>
    /// Uses the same iig slot as KindValue, viewed as BuiltinPropertyId; unlike KindValue, the
    /// setter leaves iif unchanged.
    /// </summary>
    public BuiltinPropertyId FlagsValue
    {
        get
        {
            return (BuiltinPropertyId)(int)data.iig;
        }
        set
        {
            data.iig = (System.IntPtr)(long)(int)value;
        }
    }

    /// <summary>
    /// Treats the 8 bytes at ValueOffset as one 64-bit value. When composing, the low half is cast
    /// through uint so a negative dwLowDateTime is not sign-extended: high 1 and low -1 give
    /// 0x1FFFFFFFF.
    /// </summary>
    public System.Runtime.InteropServices.ComTypes.FILETIME FileTimeRaw
    {
        get
        {
            System.Runtime.InteropServices.ComTypes.FILETIME fileTime = new System.Runtime.InteropServices.ComTypes.FILETIME();
            long raw = System.Runtime.InteropServices.Marshal.ReadInt64(buffer, ValueOffset);
            fileTime.dwLowDateTime = (int)(raw & LowMask);
            fileTime.dwHighDateTime = (int)((raw >> HighShift) & LowMask);
            return fileTime;
        }
        set
        {
            VariantType = System.Runtime.InteropServices.VarEnum.VT_FILETIME;
            long raw = ((long)value.dwHighDateTime << HighShift) + (uint)value.dwLowDateTime;
            System.Runtime.InteropServices.Marshal.WriteInt64(buffer, ValueOffset, raw);
        }
    }

    /// <summary>
    /// False whenever the value slot is zero, which includes an int value of 0 and a false bool.
    /// </summary>
    public bool HasPointer
    {
        get
        {
            return ValuePointer != System.IntPtr.Zero;
        }
    }

    /// <summary>
    /// Writes 1 or 0, and ReadValue treats any nonzero 32-bit value as true. It does not call
    /// Clear, so earlier allocations stay tracked until the next Clear or Dispose.
    /// </summary>
    public bool BoolValue
    {
        set
        {
            VariantType = System.Runtime.InteropServices.VarEnum.VT_BOOL;
            ValuePointer = (System.IntPtr)(value ? 1 : 0);
            ExtraPointer = System.IntPtr.Zero;
        }
    }

    /// <summary>
    /// The setter copies the string to unmanaged memory, stores its address and tracks the copy;
    /// the getter decodes whatever address the value slot holds.
    /// </summary>
    public string UnicodeValue
    {
        get
        {
            return System.Runtime.InteropServices.Marshal.PtrToStringUni(ValuePointer);
        }
        set
        {
            System.IntPtr strPtr = System.Runtime.InteropServices.Marshal.StringToHGlobalUni(value);
            VariantType = System.Runtime.InteropServices.VarEnum.VT_LPWSTR;
            ValuePointer = strPtr;
            ExtraPointer = System.IntPtr.Zero;
            stringAllocations.Add(strPtr);
        }
    }

    /// <summary>
    /// The two FILETIME halves are joined into 100-ns ticks and shifted by FileTimeEpochTicks. For
    /// every kind except EditTime, the stored value is UTC: it is converted to local time on read
    /// and to UTC before write. EditTime values are stored unconverted.
    /// </summary>
    public System.DateTime DateTimeValue
    {
        get
        {
            System.Runtime.InteropServices.ComTypes.FILETIME fileTime = FileTimeRaw;
            long ticks = ((long)fileTime.dwHighDateTime << HighShift) + (uint)fileTime.dwLowDateTime;
            ticks += FileTimeEpochTicks;
            System.DateTime dt = new System.DateTime(ticks);
            if (KindValue != IntPropertyKind.EditTime)
            {
                dt = dt.ToLocalTime();
            }
            return dt;
        }
        set
        {
            if (KindValue != IntPropertyKind.EditTime)
            {
                value = value.ToUniversalTime();
            }
            ulong int64Value = (ulong)(value.Ticks - FileTimeEpochTicks);
            System.Runtime.InteropServices.ComTypes.FILETIME fileTime = new System.Runtime.InteropServices.ComTypes.FILETIME();
            fileTime.dwHighDateTime = (int)((int64Value & HighMask) >> HighShift);
            fileTime.dwLowDateTime = (int)(int64Value & (ulong)LowMask);
            FileTimeRaw = fileTime;
        }
    }

    /// <summary>
    /// Reinterprets the 8 bytes at ValueOffset as IEEE double bits, with no numeric conversion.
    /// </summary>
    public double DoubleValue
    {
        get
        {
            long raw = System.Runtime.InteropServices.Marshal.ReadInt64(buffer, ValueOffset);
            return System.BitConverter.Int64BitsToDouble(raw);
        }
        set
        {
            VariantType = System.Runtime.InteropServices.VarEnum.VT_R8;
            long raw = System.BitConverter.DoubleToInt64Bits(value);
            System.Runtime.InteropServices.Marshal.WriteInt64(buffer, ValueOffset, raw);
        }
    }

    /// <summary>
    /// Works on the name side of data, not on the record. The getter returns null unless iif is 0;
    /// the setter rejects null, and WriteString also rejects an empty string.
    /// </summary>
    public string StringValue
    {
        get
        {
            if (data.iif == (System.IntPtr)0L)
            {
                System.IntPtr namePtr = data.iig;
                return System.Runtime.InteropServices.Marshal.PtrToStringUni(namePtr);
            }
            return null;
        }
        set
        {
            if (value == null)
            {
                throw new System.ArgumentNullException(WelriTec.BookmarkStart.b("", 7));
            }
            WriteString(value);
        }
    }

    public object Value
    {
        get
        {
            return ReadValue();
        }
    }

    /// <summary>
    /// Only meaningful in integer-id mode; when iif is not 1 it is false even if bit 24 of iig is
    /// set.
    /// </summary>
    public bool HasHighFlag
    {
        get
        {
            if (data.iif == (System.IntPtr)1L)
            {
                return (data.iig.ToInt32() & FlagBit) != 0;
            }
            return false;
        }
    }

    /// <summary>
    /// Example: iig 16777221 with the flag set yields 5; outside integer-id mode the raw value
    /// comes back unchanged.
    /// </summary>
    public int FlagStrippedInt32
    {
        get
        {
            if (!HasHighFlag)
            {
                return data.iig.ToInt32();
            }
            return data.iig.ToInt32() - FlagBit;
        }
    }

    public int RawId
    {
        get
        {
            return data.iig.ToInt32();
        }
    }

    public int PropertyId
    {
        set
        {
            data.iif = (System.IntPtr)1L;
            data.iig = (System.IntPtr)value;
        }
    }

    /// <summary>
    /// Reads and writes only the 2-byte tag at offset 0, leaving both slots untouched.
    /// </summary>
    public System.Runtime.InteropServices.VarEnum VariantType
    {
        get
        {
            return (System.Runtime.InteropServices.VarEnum)System.Runtime.InteropServices.Marshal.ReadInt16(buffer, 0);
        }
        set
        {
            System.Runtime.InteropServices.Marshal.WriteInt16(buffer, 0, (short)(int)value);
        }
    }

    /// <summary>
    /// Pointer-sized, so in a 32-bit process it covers only 4 of the 8 bytes that DoubleValue and
    /// FileTimeRaw use.
    /// </summary>
    private System.IntPtr ValuePointer
    {
        get
        {
            return System.Runtime.InteropServices.Marshal.ReadIntPtr(buffer, ValueOffset);
        }
        set
        {
            System.Runtime.InteropServices.Marshal.WriteIntPtr(buffer, ValueOffset, value);
        }
    }

    /// <summary>
    /// For vectors and blobs this slot holds the address of the element table or byte block.
    /// </summary>
    private System.IntPtr ExtraPointer
    {
        get
        {
            return System.Runtime.InteropServices.Marshal.ReadIntPtr(buffer, ExtraOffset);
        }
        set
        {
            System.Runtime.InteropServices.Marshal.WriteIntPtr(buffer, ExtraOffset, value);
        }
    }

    /// <summary>
    /// Expects the vector layout: count in the value slot and a table of string pointers in the
    /// extra slot. Each entry goes through ReadString, so ANSI or Unicode decoding follows the tag,
    /// and a zero entry throws.
    /// </summary>
    public string[] ReadStrings()
    {
        int count = ValuePointer.ToInt32();
        string[] strings = new string[count];
        System.IntPtr stringArray = ExtraPointer;
        for (int i = 0; i < count; i++)
        {
            System.IntPtr item = System.Runtime.InteropServices.Marshal.ReadIntPtr(stringArray, i * System.IntPtr.Size);
            strings[i] = ReadString(item);
        }
        return strings;
    }

    /// <summary>
    /// Only the masked low byte of the tag decides the encoding, so scalar and vector ANSI strings
    /// share this path.
    /// </summary>
    private string ReadString(System.IntPtr text)
    {
        if (text == System.IntPtr.Zero)
        {
            throw new System.ArgumentNullException(WelriTec.BookmarkStart.b("", 18));
        }
        if (((int)VariantType & TypeMask) == (int)System.Runtime.InteropServices.VarEnum.VT_LPSTR)
        {
            return ReadAnsiString(text);
        }
        return System.Runtime.InteropServices.Marshal.PtrToStringUni(text);
    }

    /// <summary>
    /// Counts bytes up to the first zero byte, then decodes exactly those bytes with
    /// Encoding.Default; a leading zero byte yields an empty string.
    /// </summary>
    private string ReadAnsiString(System.IntPtr text)
    {
        if (text == System.IntPtr.Zero)
        {
            throw new System.ArgumentNullException(WelriTec.BookmarkStart.b("", 2));
        }
        int length = 0;
        while (System.Runtime.InteropServices.Marshal.ReadByte(text, length) != 0)
        {
            length++;
        }
        byte[] bytes = new byte[length];
        System.Runtime.InteropServices.Marshal.Copy(text, bytes, 0, length);
        System.Text.Encoding encoding = System.Text.Encoding.Default;
        return encoding.GetString(bytes, 0, length);
    }

    /// <summary>
    /// Elements are StructSize-byte records placed back to back in the extra block, at offsets 0,
    /// 24 and 48 for three elements on 64-bit. Each is wrapped without copying and decoded through
    /// ReadValue, so nested vectors also work.
    /// </summary>
    public object[] ReadObjectArray()
    {
        int count = ValuePointer.ToInt32();
        object[] values = new object[count];
        int offset = 0;
        for (int i = 0; i < count; i++)
        {
            System.IntPtr items = ExtraPointer;
            PropVariant item = new PropVariant((System.IntPtr)(items.ToInt64() + offset));
            values[i] = item.ReadValue();
            offset += StructSize;
        }
        return values;
    }

    /// <summary>
    /// Builds a table of count pointers, copies each string to unmanaged memory and writes its
    /// address into the table. It then tags VT_VECTOR|VT_LPWSTR, storing the count in the value
    /// slot and the table in the extra slot; both the table and the strings are tracked.
    /// </summary>
    public void WriteStringArray(string[] ary)
    {
        Clear();
        int count = ary.Length;
        System.IntPtr[] pointers = new System.IntPtr[count];
        System.IntPtr block = System.Runtime.InteropServices.Marshal.AllocHGlobal(count * System.IntPtr.Size);
        memoryAllocations.Add(block);
        for (int i = 0; i < count; i++)
        {
            pointers[i] = System.Runtime.InteropServices.Marshal.StringToHGlobalUni(ary[i]);
            stringAllocations.Add(pointers[i]);
        }
        int offset = 0;
        for (int i = 0; i < count; i++)
        {
            System.Runtime.InteropServices.Marshal.WriteIntPtr(block, offset, pointers[i]);
            offset += System.IntPtr.Size;
        }
        VariantType = System.Runtime.InteropServices.VarEnum.VT_VECTOR | System.Runtime.InteropServices.VarEnum.VT_LPWSTR;
        ValuePointer = (System.IntPtr)count;
        ExtraPointer = block;
    }

    /// <summary>
    /// Allocates count records of StructSize bytes. Int and string elements are written through
    /// child wrappers on their slots, with the int case retagged from VT_INT to VT_I4; elements of
    /// other types only advance the offset.
    /// </summary>
    public void WriteObjectArray(object[] ary)
    {
        Clear();
        VariantType = System.Runtime.InteropServices.VarEnum.VT_VECTOR | System.Runtime.InteropServices.VarEnum.VT_VARIANT;
        int count = ary.Length;
        System.IntPtr block = System.Runtime.InteropServices.Marshal.AllocHGlobal(StructSize * count);
        memoryAllocations.Add(block);
        int offset = 0;
        for (int i = 0; i < count; i++)
        {
            if (ary[i] is int)
            {
                PropVariant item = new PropVariant((System.IntPtr)(block.ToInt64() + offset));
                item.IntValue = (int)ary[i];
                item.VariantType = System.Runtime.InteropServices.VarEnum.VT_I4;
                children.Add(item);
            }
            else if (ary[i] is string)
            {
                PropVariant item = new PropVariant((System.IntPtr)(block.ToInt64() + offset));
                item.UnicodeValue = (string)ary[i];
                children.Add(item);
            }
            offset += StructSize;
        }
        ValuePointer = (System.IntPtr)count;
        ExtraPointer = block;
    }

    /// <summary>
    /// Stores the byte count in the value slot and a tracked unmanaged copy of the bytes in the
    /// extra slot, the same layout ReadValue expects for VT_BLOB.
    /// </summary>
    public void WriteBlob(byte[] ary)
    {
        if (ary == null)
        {
            throw new System.ArgumentNullException(WelriTec.BookmarkStart.b("", 4));
        }
        Clear();
        VariantType = System.Runtime.InteropServices.VarEnum.VT_BLOB;
        int length = ary.Length;
        ValuePointer = (System.IntPtr)length;
        System.IntPtr bytes = System.Runtime.InteropServices.Marshal.AllocHGlobal(length);
        System.Runtime.InteropServices.Marshal.Copy(ary, 0, bytes, length);
        ExtraPointer = bytes;
        memoryAllocations.Add(bytes);
    }

    /// <summary>
    /// Frees any earlier name string before replacing it and switches data to name mode (iif 0);
    /// the record itself is not touched.
    /// </summary>
    public void WriteString(string value)
    {
        if (value == null)
        {
            throw new System.ArgumentNullException(WelriTec.BookmarkStart.b("", 15));
        }
        if (value.Length == 0)
        {
            throw new System.ArgumentException(WelriTec.BookmarkStart.b("", 15));
        }
        FreeStringValue();
        data.iif = (System.IntPtr)0L;
        System.IntPtr strPtr = System.Runtime.InteropServices.Marshal.StringToHGlobalUni(value);
        data.iig = strPtr;
    }

    /// <summary>
    /// Maps each PropertyType to its setter and returns false, changing nothing, for any other
    /// type. Unboxing a value of the wrong type throws InvalidCastException, while String accepts
    /// any object through ToString.
    /// </summary>
    public bool WriteValue(object value, Spire.CompoundFile.Doc.PropertyType type)
    {
        switch (type)
        {
            case Spire.CompoundFile.Doc.PropertyType.Int32:
                Int32Value = (int)value;
                return true;
            case Spire.CompoundFile.Doc.PropertyType.Double:
                DoubleValue = (double)value;
                return true;
            case Spire.CompoundFile.Doc.PropertyType.Bool:
                BoolValue = (bool)value;
                return true;
            case Spire.CompoundFile.Doc.PropertyType.Int:
                IntValue = (int)value;
                return true;
            case Spire.CompoundFile.Doc.PropertyType.String:
                UnicodeValue = value.ToString();
                return true;
            case Spire.CompoundFile.Doc.PropertyType.DateTime:
                DateTimeValue = (System.DateTime)value;
                return true;
            case Spire.CompoundFile.Doc.PropertyType.Blob:
                WriteBlob((byte[])value);
                return true;
            case Spire.CompoundFile.Doc.PropertyType.ObjectArray:
                WriteObjectArray((object[])value);
                return true;
            case Spire.CompoundFile.Doc.PropertyType.StringArray:
                WriteStringArray((string[])value);
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Releases every tracked string and block and disposes the child wrappers; neither the record
    /// memory nor the name string is affected.
    /// </summary>
    private void Clear()
    {
        for (int i = 0; i < stringAllocations.Count; i++)
        {
            System.IntPtr allocation = stringAllocations[i];
            System.Runtime.InteropServices.Marshal.FreeHGlobal(allocation);
        }
        stringAllocations.Clear();
        for (int i = 0; i < memoryAllocations.Count; i++)
        {
            System.IntPtr allocation = memoryAllocations[i];
            System.Runtime.InteropServices.Marshal.FreeHGlobal(allocation);
        }
        memoryAllocations.Clear();
        for (int i = 0; i < children.Count; i++)
        {
            children[i].Dispose();
        }
        children.Clear();
    }

    /// <summary>
    /// Acts only in name mode, and zeroes iig so that a second call does nothing.
    /// </summary>
    private void FreeStringValue()
    {
        if (data.iif == (System.IntPtr)0L)
        {
            System.IntPtr strPtr = data.iig;
            if (strPtr != System.IntPtr.Zero)
            {
                System.Runtime.InteropServices.Marshal.FreeHGlobal(strPtr);
                data.iig = System.IntPtr.Zero;
            }
        }
    }

    /// <summary>
    /// Returns a boxed value chosen by the full tag, and null for tags not listed. A VT_LPSTR
    /// string is read as ANSI, then rewritten through UnicodeValue, so the record becomes VT_LPWSTR
    /// and points at a copy owned by this instance.
    /// </summary>
    private object ReadValue()
    {
        System.Runtime.InteropServices.VarEnum type = VariantType;
        System.IntPtr valueAddress = (System.IntPtr)(buffer.ToInt64() + ValueOffset);
        switch (type)
        {
            case System.Runtime.InteropServices.VarEnum.VT_I4:
            case System.Runtime.InteropServices.VarEnum.VT_INT:
                return System.Runtime.InteropServices.Marshal.ReadInt32(valueAddress);
            case System.Runtime.InteropServices.VarEnum.VT_R8:
                return System.BitConverter.Int64BitsToDouble(System.Runtime.InteropServices.Marshal.ReadInt64(valueAddress));
            case System.Runtime.InteropServices.VarEnum.VT_BOOL:
                return System.Runtime.InteropServices.Marshal.ReadInt32(valueAddress) != 0;
            case System.Runtime.InteropServices.VarEnum.VT_LPSTR:
            case System.Runtime.InteropServices.VarEnum.VT_LPWSTR:
            {
                string text = ReadString(ValuePointer);
                if (type == System.Runtime.InteropServices.VarEnum.VT_LPSTR)
                {
                    UnicodeValue = text;
                }
                return text;
            }
            case System.Runtime.InteropServices.VarEnum.VT_FILETIME:
                return DateTimeValue;
            case System.Runtime.InteropServices.VarEnum.VT_BLOB:
            {
                int length = ValuePointer.ToInt32();
                byte[] bytes = new byte[length];
                System.IntPtr source = ExtraPointer;
                System.Runtime.InteropServices.Marshal.Copy(source, bytes, 0, length);
                return bytes;
            }
            case System.Runtime.InteropServices.VarEnum.VT_VECTOR | System.Runtime.InteropServices.VarEnum.VT_VARIANT:
                return ReadObjectArray();
            case System.Runtime.InteropServices.VarEnum.VT_VECTOR | System.Runtime.InteropServices.VarEnum.VT_LPSTR:
            case System.Runtime.InteropServices.VarEnum.VT_VECTOR | System.Runtime.InteropServices.VarEnum.VT_LPWSTR:
            {
                string[] strings = ReadStrings();
                VariantType = System.Runtime.InteropServices.VarEnum.VT_VECTOR | System.Runtime.InteropServices.VarEnum.VT_LPWSTR;
                return strings;
            }
            default:
                return null;
        }
    }

    /// <summary>
    /// Passes iig as the tag when in integer-id mode (iif 1) and DefaultTag otherwise, along with
    /// data by reference and the record address.
    /// </summary>
    [System.CLSCompliant(false)]
    public void WriteTo(IVariantWriter writer)
    {
        ValueTag tag = (ValueTag)DefaultTag;
        if (data.iif == (System.IntPtr)1L)
        {
            tag = (ValueTag)(uint)data.iig.ToInt32();
        }
        writer.__n5feceb66ffc86f38d952786c(1u, ref data, Buffer, tag);
    }

    /// <summary>
    /// Seeds iig with descriptor.iid in integer-id mode before calling the writer. The flag test
    /// reads iig after the call, so it sees any value the writer stored through the ref. With
    /// skipValue or the flag set, the value slot is left as the call left it; otherwise it receives
    /// descriptor.iic.
    /// </summary>
    internal void Attach(SourceDescriptor descriptor, IVariantWriter writer, bool skipValue)
    {
        data.iig = (System.IntPtr)(long)descriptor.iid;
        data.iif = (System.IntPtr)1L;
        writer.__n5feceb66ffc86f38d952786c(1u, ref data, buffer);
        if (skipValue)
        {
            return;
        }
        if ((data.iig.ToInt32() & FlagBit) != 0)
        {
            return;
        }
        ValuePointer = descriptor.iic;
    }

    /// <summary>
    /// Passes data by reference and the record address to the writer, with the same first argument
    /// as Attach.
    /// </summary>
    [System.CLSCompliant(false)]
    public void ReleaseTo(IVariantWriter writer, bool skipDirty)
    {
        writer.__n5feceb66ffc86f38d952786c(1u, ref data, buffer);
    }

    /// <summary>
    /// Cleanup runs only while buffer is non-zero. An owned buffer is freed and zeroed, so repeated
    /// calls skip the work; an adopted one stays allocated. Finalization is suppressed either way.
    /// </summary>
    public void Dispose()
    {
        if (buffer != System.IntPtr.Zero)
        {
            Clear();
            FreeStringValue();
            if (ownsBuffer)
            {
                System.Runtime.InteropServices.Marshal.FreeHGlobal(buffer);
                buffer = System.IntPtr.Zero;
            }
        }
        System.GC.SuppressFinalize(this);
    }
}
