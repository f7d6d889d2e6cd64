internal class PropVariant : System.IDisposable, IVariantAccess {
    /// <summary>
	/// Offset for VARIANT.vt
	/// </summary>
	public const int VarTypeOffset = 0;

	/// <summary>
	/// Offset for VARIANT.value
	/// </summary>
	public const int ValueOffset = 8;

	/// <devdoc>
	/// Mask for the 32 least significant bits (0xFFFFFFFF).
	/// </devdoc>
	private const long LowDwordMask = 0xFFFFFFFF;

	/// <devdoc>
	/// Mask for the 32 most significant bits.
	/// </devdoc>
	private const ulong HighDwordMask = 0xFFFFFFFF00000000;

	/// <devdoc>
	/// Shift for the 32 most significant bits.
	/// </devdoc>
	private const int DwordShift = 32;

	/// <summary>
	/// Ticks of 1 January 1601, the start of FILETIME.
	/// </summary>
	internal const long FileTimeEpochTicks = 504911232000000000;

	/// <summary>
	/// Flag bit in the property identifier.
	/// </summary>
	internal const int OwnedFlag = 0x01000000;

	/// <summary>
	/// Unmanaged memory that holds the PROPVARIANT
	/// </summary>
	private nint variantPointer = System.Runtime.InteropServices.Marshal.AllocHGlobal(VariantSize);

	/// <devdoc>
	/// Property specification (kind and identifier or name).
	/// </devdoc>
	private NativeVariantData propertySpec = default(NativeVariantData);

	/// <summary>
	/// Collection of string memory for cleaning up
	/// </summary>
	private System.Collections.Generic.List<nint> stringAllocations = new System.Collections.Generic.List<nint>();

	/// <summary>
	/// Collection of memory, which stores pointer of pointer.
	/// </summary>
	private System.Collections.Generic.List<nint> bufferAllocations = new System.Collections.Generic.List<nint>();

	/// <summary>
	/// Collection of sub PropVariant for cleaning up
	/// </summary>
	private System.Collections.Generic.List<PropVariant> childVariants = new System.Collections.Generic.List<PropVariant>();

	/// <devdoc>
	/// Whether the PROPVARIANT memory is owned and freed by this instance.
	/// </devdoc>
	private bool ownsMemory = true;

	/// <summary>
	/// Size of a PROPVARIANT in bytes.
	/// </summary>
	public static readonly int VariantSize;

	/// <summary>
	/// Offset of the second value slot (element or blob pointer).
	/// </summary>
	public static readonly int SecondaryOffset;

	/// <summary>
	/// Constructor
	/// </summary>
	public PropVariant() {
        propertySpec.ᜀ = (System.IntPtr)1L;
        int array_length = 0;
        int index = 0;

        while (true) {
            if (array_length >= VariantSize / 4)
            {
                break;
            }
            System.Runtime.InteropServices.Marshal.WriteInt32(variantPointer, index, 0);
            array_length++;
            index = index + 4;
        }
    }

    public PropVariant(nint pointer) : this ()
	{
		SetPointer(pointer);
	}

    internal PropVariant(TaggedValue value, INativePropertyStorage storage, bool skipName) : this ()
	{
		ReadFrom(value, storage, skipName);
	}

    /// <summary>
    /// Gets int value
    /// </summary>
    public int GetIntValue()
    {
        return ((System.IntPtr)GetValuePointer()).ToInt32();
    }

    /// <summary>
    /// Sets int value
    /// </summary>
    public void SetIntValue(int value)
    {
        Clear();
        SetVarType(System.Runtime.InteropServices.VarEnum.VT_INT);
        SetValuePointer((System.IntPtr)value);
        SetSecondaryPointer(System.IntPtr.Zero);
    }

    /// <summary>
    /// Gets 32-bit int value
    /// </summary>
    public int GetInt32Value()
    {
        return ((System.IntPtr)GetValuePointer()).ToInt32();
    }

    /// <summary>
    /// Sets 32-bit int value
    /// </summary>
    public void SetInt32Value(int value)
    {
        Clear();
        SetVarType(System.Runtime.InteropServices.VarEnum.VT_I4);
        SetValuePointer((System.IntPtr)value);
        SetSecondaryPointer(System.IntPtr.Zero);
    }
    
    /// <summary>
    /// Gets the unmanaged memory pointer that points toward PROPVARIANT
    /// </summary>
    public nint GetPointer()
    {
        return variantPointer;
    }

    /// <summary>
    /// Sets the unmanaged memory pointer that points toward PROPVARIANT
    /// </summary>
    public void SetPointer(System.IntPtr pointer)
    {
        Clear();
        if (variantPointer != pointer)
        {
            variantPointer = pointer;
            ownsMemory = false;
        }
    }
    
    /// <summary>
    /// Gets PIDSI value
    /// </summary>
    public Spire.CompoundFile.Doc.Native.PIDSI GetSummaryPropertyId()
    {
        return (Spire.CompoundFile.Doc.Native.PIDSI)(int)(System.IntPtr)propertySpec.ᜁ;
    }

    /// <summary>
    /// Sets PIDSI value
    /// </summary>
    public void SetSummaryPropertyId(Spire.CompoundFile.Doc.Native.PIDSI id)
    {
        propertySpec.ᜀ = (System.IntPtr)1L;
        propertySpec.ᜁ = (System.IntPtr)(int)id;
    }
    
    /// <summary>
    /// Gets PIDDSI value
    /// </summary>
    public Spire.CompoundFile.Doc.Native.PIDDSI GetDocumentSummaryPropertyId()
    {
        return (Spire.CompoundFile.Doc.Native.PIDDSI)(int)(System.IntPtr)propertySpec.ᜁ;
    }

    /// <summary>
    /// Sets PIDDSI value
    /// </summary>
    public void SetDocumentSummaryPropertyId(Spire.CompoundFile.Doc.Native.PIDDSI id)
    {
        propertySpec.ᜁ = (System.IntPtr)(int)id;
    }

    /// <summary>
    /// Gets FILETIME value
    /// </summary>
    public System.Runtime.InteropServices.ComTypes.FILETIME GetFileTime()
    {
        System.Runtime.InteropServices.ComTypes.FILETIME ret_value;
        ret_value = default(System.Runtime.InteropServices.ComTypes.FILETIME);
        long ticks = System.Runtime.InteropServices.Marshal.ReadInt64(variantPointer, ValueOffset);
        ret_value.dwLowDateTime = (int)(ticks & PropVariant.LowDwordMask);
        ret_value.dwHighDateTime = (int)((ticks >> PropVariant.DwordShift) & PropVariant.LowDwordMask);
        return ret_value;
    }

    /// <summary>
    /// Sets FILETIME value
    /// </summary>
    public void SetFileTime(System.Runtime.InteropServices.ComTypes.FILETIME fileTime)
    {
        SetVarType(System.Runtime.InteropServices.VarEnum.VT_FILETIME);
        long ticks = ((long)(fileTime.dwHighDateTime) << PropVariant.DwordShift) + (uint)fileTime.dwLowDateTime;
        System.Runtime.InteropServices.Marshal.WriteInt64(variantPointer, ValueOffset, ticks);
    }

    /// <summary>
    /// Gets bool value
    /// </summary>
    public bool GetBoolValue()
    {
        return GetValuePointer() != System.IntPtr.Zero;
    }

    /// <summary>
    /// Sets bool value
    /// </summary>
    public void SetBoolValue(bool value)
    {
        SetVarType(System.Runtime.InteropServices.VarEnum.VT_BOOL);
        SetValuePointer((System.IntPtr)(value ? 1 : 0));
        SetSecondaryPointer(System.IntPtr.Zero);
    }
    
    /// <summary>
    /// Gets string value 
    /// </summary>
    public string GetStringValue()
    {
        return System.Runtime.InteropServices.Marshal.PtrToStringUni(GetValuePointer());
    }

    /// <summary>
    /// Sets string value 
    /// </summary>
    public void SetStringValue(string value)
    {
        nint stringPointer = System.Runtime.InteropServices.Marshal.StringToHGlobalUni(value);
        SetVarType(System.Runtime.InteropServices.VarEnum.VT_LPWSTR);
        SetValuePointer(stringPointer);
        SetSecondaryPointer(System.IntPtr.Zero);
        stringAllocations.Add(stringPointer);
    }
    
    /// <summary>
    /// Gets DateTime value
    /// </summary>
    public System.DateTime GetDateTime()
    {
        System.Runtime.InteropServices.ComTypes.FILETIME ft = GetFileTime();
        long ticks = ((long)(ft.dwHighDateTime) << PropVariant.DwordShift) + (uint)ft.dwLowDateTime;
        ticks = ticks + PropVariant.FileTimeEpochTicks;
        System.DateTime dt = new System.DateTime(ticks);
        if (GetSummaryPropertyId() != Spire.CompoundFile.Doc.Native.PIDSI.EditTime)
        {
            dt = dt.ToLocalTime();
        }
        return dt;
    }

    /// <summary>
    /// Sets DateTime value
    /// </summary>
    public void SetDateTime(System.DateTime value)
    {
        if (GetSummaryPropertyId() != Spire.CompoundFile.Doc.Native.PIDSI.EditTime)
        {
            value = value.ToUniversalTime();
        }
        ulong ticks = (ulong)(value.Ticks - PropVariant.FileTimeEpochTicks);
        System.Runtime.InteropServices.ComTypes.FILETIME ft = default(System.Runtime.InteropServices.ComTypes.FILETIME);
        ft.dwHighDateTime = (int)((ticks & PropVariant.HighDwordMask) >> PropVariant.DwordShift);
        ft.dwLowDateTime = (int)(ticks & PropVariant.LowDwordMask);
        SetFileTime(ft);
    }

    /// <summary>
    /// Gets double value
    /// </summary>
    public double GetDoubleValue()
    {
        long val = System.Runtime.InteropServices.Marshal.ReadInt64(variantPointer, ValueOffset);
        return System.BitConverter.Int64BitsToDouble(val);
    }

    /// <summary>
    /// Sets double value
    /// </summary>
    public void SetDoubleValue(double value)
    {
        SetVarType(System.Runtime.InteropServices.VarEnum.VT_R8);
        long val = System.BitConverter.DoubleToInt64Bits(value);
        System.Runtime.InteropServices.Marshal.WriteInt64(variantPointer, ValueOffset, val);
    }

    /// <summary>
    /// Gets the property name 
    /// </summary>
    string IVariantAccess.ᜂ()
    {
        if (propertySpec.ᜀ == (System.IntPtr)0L)
        {
            nint pszVal = propertySpec.ᜁ;
            return System.Runtime.InteropServices.Marshal.PtrToStringUni(pszVal);
        }
        return null;
    }

    /// <summary>
    /// Sets the property name 
    /// </summary>
    public void SetName(string name)
    {
        if (name == null)
        {
            throw new System.ArgumentNullException(WelriTec.BookmarkStart.b("", 1));
        }
        SetNameSpec(name);
    }
    
    /// <summary>
    /// Gets value
    /// </summary>
    object IVariantAccess.ᜀ()
    {
        return GetValue();
    }
    
    /// <summary>
    /// Determines whether the property identifier carries the owned flag.
    /// </summary>
    public bool HasOwnedFlag()
    {
        if (propertySpec.ᜀ == (System.IntPtr)1L)
        {
            return !((((System.IntPtr)propertySpec.ᜁ).ToInt32() & PropVariant.OwnedFlag) == 0);
        }
        return false;
    }

    /// <summary>
    /// Gets the property identifier without the owned flag
    /// </summary>
    public int GetPropertyId()
    {
        if (!HasOwnedFlag()) { return ((System.IntPtr)propertySpec.ᜁ).ToInt32(); }
        return ((System.IntPtr)propertySpec.ᜁ).ToInt32() - PropVariant.OwnedFlag;
    }
    
    /// <summary>
    /// Gets the raw property identifier
    /// </summary>
    public int GetRawPropertyId()
    {
        return ((System.IntPtr)propertySpec.ᜁ).ToInt32();
    }

    int IVariantAccess.ᜃ()
    {
        return this.GetRawPropertyId();
    }

    /// <summary>
    /// Sets the property identifier
    /// </summary>
    public void SetPropertyId(int id)
    {
        propertySpec.ᜀ = (System.IntPtr)1L;
        propertySpec.ᜁ = (System.IntPtr)id;
    }

    void IVariantAccess.ᜀ(int id)
    {
        this.SetPropertyId(id);
    }

    #region PROPVAR__WSTR__Get&SetMethod

    /// <summary>
    /// Specialize implementation of getting Array of String
    /// </summary>
    public string[] GetStringArray()
    {
        int count = ((System.IntPtr)GetValuePointer()).ToInt32();
        string[] ret_value = new string[count];
        nint elements = GetSecondaryPointer();
        for (int i = 0; i < count; i++)
        {
            nint pw = System.Runtime.InteropServices.Marshal.ReadIntPtr(elements, i * System.IntPtr.Size);
            ret_value[i] = ReadString(pw);
        }
        return ret_value;
    }


    /// <summary>
    /// Get string value from the pointer value.  
    /// </summary>
    private string ReadString(nint pointer)
    {
        if (pointer == System.IntPtr.Zero)
        {
            throw new System.ArgumentNullException(WelriTec.BookmarkStart.b("", 19));
        }
        if (((int)GetVarType() & 255) == (int)System.Runtime.InteropServices.VarEnum.VT_LPSTR)
        {
            return ReadAnsiString(pointer);
        }
        return System.Runtime.InteropServices.Marshal.PtrToStringUni(pointer);
    }

    /// <summary>
    /// If the blob does not contain the length of the string.
    /// This function check it byte by byte and pull the length of string
    /// out and combine into the string.
    /// </summary>
    private string ReadAnsiString(nint pointer)
    {
        if (pointer == System.IntPtr.Zero)
        {
            throw new System.ArgumentNullException(WelriTec.BookmarkStart.b("", 13));
        }
        int length = 0;
        while (System.Runtime.InteropServices.Marshal.ReadByte(pointer, length) != 0)
        {
            length++;
        }
        byte[] abBytes = new byte[length];
        System.Runtime.InteropServices.Marshal.Copy(pointer, abBytes, 0, length);
        System.Text.Encoding textEncode = System.Text.Encoding.Default;
        return textEncode.GetString(abBytes, 0, length);
    }


    /// <summary>
    /// Gets an array of PropVariant
    /// </summary>
    public object[] GetObjectArray()
    {
        int count = ((System.IntPtr)GetValuePointer()).ToInt32();
        object[] ret_value = new object[count];
        int offset = 0;
        for (int i = 0; i < count; i++)
        {
            System.IntPtr elements = GetSecondaryPointer();
            PropVariant pv = new PropVariant((System.IntPtr)(elements.ToInt64() + offset));
            ret_value[i] = pv.GetValue();
            offset = offset + PropVariant.VariantSize;
        }
        return ret_value;
    }

    /// <summary>
    /// Sets Array of String
    /// </summary>
    public void SetStringArray(string[] values)
    {
        Clear();
        int count = values.Length;
        System.IntPtr[] pPointers = new System.IntPtr[count];
        nint pPointer = System.Runtime.InteropServices.Marshal.AllocHGlobal(count * System.IntPtr.Size);
        bufferAllocations.Add(pPointer);
        for (int i = 0; i < count; i++)
        {
            pPointers[i] = System.Runtime.InteropServices.Marshal.StringToHGlobalUni(values[i]);
            stringAllocations.Add(pPointers[i]);
        }
        int offset = 0;
        for (int i = 0; i < count; i++)
        {
            System.Runtime.InteropServices.Marshal.WriteIntPtr(pPointer, offset, pPointers[i]);
            offset = offset + System.IntPtr.Size;
        }
        SetVarType(System.Runtime.InteropServices.VarEnum.VT_VECTOR | System.Runtime.InteropServices.VarEnum.VT_LPWSTR);
        SetValuePointer((System.IntPtr)count);
        SetSecondaryPointer(pPointer);
    }


    /// <summary>
    /// sets PropVariant[].
    /// </summary>
    public void SetObjectArray(object[] values)
    {
        Clear();
        SetVarType(System.Runtime.InteropServices.VarEnum.VT_VECTOR | System.Runtime.InteropServices.VarEnum.VT_VARIANT);
        int count = values.Length;
        System.IntPtr block = System.Runtime.InteropServices.Marshal.AllocHGlobal(PropVariant.VariantSize * count);
        bufferAllocations.Add(block);
        int offset = 0;
        for (int i = 0; i < count; i++)
        {
            if (values[i] is int)
            {
                PropVariant pv = new PropVariant((System.IntPtr)(block.ToInt64() + offset));
                pv.SetIntValue((int)values[i]);
                pv.SetVarType(System.Runtime.InteropServices.VarEnum.VT_I4);
                childVariants.Add(pv);
            }
            else if (values[i] is string)
            {
                PropVariant pv = new PropVariant((System.IntPtr)(block.ToInt64() + offset));
                pv.SetStringValue((string)values[i]);
                childVariants.Add(pv);
            }
            offset = offset + PropVariant.VariantSize;
        }
        SetValuePointer((System.IntPtr)count);
        SetSecondaryPointer(block);
    }


    /// <summary>
    /// Sets Blob.
    /// </summary>
    public void SetBlob(byte[] data)
    {
        if (data == null) { throw new System.ArgumentNullException(WelriTec.BookmarkStart.b("", 0)); }
        Clear();
        SetVarType(System.Runtime.InteropServices.VarEnum.VT_BLOB);
        int array_length = data.Length;
        SetValuePointer((System.IntPtr)array_length);
        nint pBlobMemory = System.Runtime.InteropServices.Marshal.AllocHGlobal(array_length);
        System.Runtime.InteropServices.Marshal.Copy(data, 0, pBlobMemory, array_length);
        SetSecondaryPointer(pBlobMemory);
        bufferAllocations.Add(pBlobMemory);
    }


    /// <summary>
    /// Sets the property name in the property specification.
    /// </summary>
    public void SetNameSpec(string name)
    {
        if (name == null)
        {
            throw new System.ArgumentNullException(WelriTec.BookmarkStart.b("", 17));
        }
        if (name.Length == 0)
        {
            throw new System.ArgumentException(WelriTec.BookmarkStart.b("", 17));
        }
        ClearName();
        propertySpec.ᜀ = (System.IntPtr)0L;
        nint newValue = System.Runtime.InteropServices.Marshal.StringToHGlobalUni(name);
        propertySpec.ᜁ = (System.IntPtr)newValue;
    }


    #endregion
    /// <summary>
    /// Sets the value of the PropVariant for the given property type.
    /// Returns false when the type is not supported.
    /// </summary>
    public bool SetValue(object value, Spire.CompoundFile.Doc.PropertyType type)
    {
        switch (type)
        {
            case Spire.CompoundFile.Doc.PropertyType.Int32:
                SetInt32Value((int)value);
                break;
            case Spire.CompoundFile.Doc.PropertyType.Double:
                SetDoubleValue((double)value);
                break;
            case Spire.CompoundFile.Doc.PropertyType.Bool:
                SetBoolValue((bool)value);
                break;
            case Spire.CompoundFile.Doc.PropertyType.Int:
                SetIntValue((int)value);
                break;
            case Spire.CompoundFile.Doc.PropertyType.String:
                SetStringValue(value.ToString());
                break;
            case Spire.CompoundFile.Doc.PropertyType.DateTime:
                SetDateTime((System.DateTime)value);
                break;
            case Spire.CompoundFile.Doc.PropertyType.Blob:
                SetBlob((byte[])value);
                break;
            case Spire.CompoundFile.Doc.PropertyType.ObjectArray:
                SetObjectArray((object[])value);
                break;
            case Spire.CompoundFile.Doc.PropertyType.StringArray:
                SetStringArray((string[])value);
                break;
            default:
                return false;
        }
        return true;
    }


    /// <summary>
    /// Gets the first value slot of PROPVARIANT.
    /// </summary>
    private nint GetValuePointer()
    {
        return System.Runtime.InteropServices.Marshal.ReadIntPtr(variantPointer, ValueOffset);
    }

    /// <summary>
    /// Sets the first value slot of PROPVARIANT.
    /// </summary>
    private void SetValuePointer(nint value)
    {
        System.Runtime.InteropServices.Marshal.WriteIntPtr(variantPointer, ValueOffset, value);
    }

    /// <summary>
    /// Gets the second value slot of PROPVARIANT (elements or blob data).
    /// </summary>
    private nint GetSecondaryPointer()
    {
        return System.Runtime.InteropServices.Marshal.ReadIntPtr(variantPointer, SecondaryOffset);
    }

    /// <summary>
    /// Sets the second value slot of PROPVARIANT (elements or blob data).
    /// </summary>
    private void SetSecondaryPointer(nint value)
    {
        System.Runtime.InteropServices.Marshal.WriteIntPtr(variantPointer, SecondaryOffset, value);
    }
    
    /// <summary>
    /// Gets VARTYPE 
    /// </summary>
    public System.Runtime.InteropServices.VarEnum GetVarType()
    {
        return (System.Runtime.InteropServices.VarEnum)System.Runtime.InteropServices.Marshal.ReadInt16(variantPointer, VarTypeOffset);
    }

    System.Runtime.InteropServices.VarEnum IVariantAccess.ᜁ()
    {
        return this.GetVarType();
    }

    /// <summary>
    /// Sets VARTYPE 
    /// </summary>
    public void SetVarType(System.Runtime.InteropServices.VarEnum varType)
    {
        System.Runtime.InteropServices.Marshal.WriteInt16(variantPointer, VarTypeOffset, (short)varType);
    }
    
    /// <summary>
    /// Free Unmanaged memories allocated for the variant.
    /// </summary>
    private void Clear()
    {
        int count = stringAllocations.Count;
        for (int i = 0; i < count; i++)
        {
            System.Runtime.InteropServices.Marshal.FreeHGlobal(stringAllocations[i]);
        }
        stringAllocations.Clear();
        count = bufferAllocations.Count;
        for (int i = 0; i < count; i++)
        {
            System.Runtime.InteropServices.Marshal.FreeHGlobal(bufferAllocations[i]);
        }
        bufferAllocations.Clear();
        for (int i = 0; i < childVariants.Count; i++)
        {
            childVariants[i].Dispose();
        }
        childVariants.Clear();
    }

    /// <summary>
    /// Frees the property name held in the property specification.
    /// </summary>
    private void ClearName()
    {
        if (propertySpec.ᜀ == (System.IntPtr)0L)
        {
            nint nameBuffer = propertySpec.ᜁ;
            if (nameBuffer != System.IntPtr.Zero)
            {
                System.Runtime.InteropServices.Marshal.FreeHGlobal(nameBuffer);
                propertySpec.ᜁ = System.IntPtr.Zero;
            }
        }
    }

    /// <summary>
    /// Gets the Value of the PropVariant.  Null is returned for unsupported types.
    /// </summary>
    private object GetValue()
    {
        System.Runtime.InteropServices.VarEnum vt = GetVarType();
        nint ptr = new System.IntPtr(((System.IntPtr)variantPointer).ToInt64() + PropVariant.ValueOffset);
        switch (vt)
        {
            case System.Runtime.InteropServices.VarEnum.VT_I4:
            case System.Runtime.InteropServices.VarEnum.VT_INT:
                return System.Runtime.InteropServices.Marshal.ReadInt32(ptr);
            case System.Runtime.InteropServices.VarEnum.VT_R8:
                long bits = System.Runtime.InteropServices.Marshal.ReadInt64(ptr);
                return System.BitConverter.Int64BitsToDouble(bits);
            case System.Runtime.InteropServices.VarEnum.VT_BOOL:
                return !(System.Runtime.InteropServices.Marshal.ReadInt32(ptr) == 0);
            case System.Runtime.InteropServices.VarEnum.VT_LPSTR:
            case System.Runtime.InteropServices.VarEnum.VT_LPWSTR:
                string ret = ReadString(GetValuePointer());
                if (vt == System.Runtime.InteropServices.VarEnum.VT_LPSTR)
                {
                    SetStringValue(ret);
                }
                return ret;
            case System.Runtime.InteropServices.VarEnum.VT_FILETIME:
                return GetDateTime();
            case System.Runtime.InteropServices.VarEnum.VT_BLOB:
                int count = ((System.IntPtr)GetValuePointer()).ToInt32();
                byte[] ab = new byte[count];
                nint pblobdata = GetSecondaryPointer();
                System.Runtime.InteropServices.Marshal.Copy(pblobdata, ab, 0, count);
                return ab;
            case System.Runtime.InteropServices.VarEnum.VT_VECTOR | System.Runtime.InteropServices.VarEnum.VT_VARIANT:
                return GetObjectArray();
            case System.Runtime.InteropServices.VarEnum.VT_VECTOR | System.Runtime.InteropServices.VarEnum.VT_LPSTR:
            case System.Runtime.InteropServices.VarEnum.VT_VECTOR | System.Runtime.InteropServices.VarEnum.VT_LPWSTR:
                object ret_value = GetStringArray();
                SetVarType(System.Runtime.InteropServices.VarEnum.VT_VECTOR | System.Runtime.InteropServices.VarEnum.VT_LPWSTR);
                return ret_value;
            default:
                return null;
        }
    }
    
    /// <summary>
    /// Writes the PROPVARIANT into the property storage.
    /// </summary>
    [System.CLSCompliant(false)]
    public void WriteTo(INativePropertyStorage storage)
    {
        Spire.CompoundFile.Doc.Native.PID identifier = Spire.CompoundFile.Doc.Native.PID.PID_FIRST_USABLE;
        if (propertySpec.ᜀ == (System.IntPtr)1L)
        {
            identifier = (Spire.CompoundFile.Doc.Native.PID)(uint)(int)(System.IntPtr)propertySpec.ᜁ;
        }
        storage.WriteLocalizedProperty(1u, ref propertySpec, GetPointer(), identifier);
    }


    /// <summary>
    /// Reads the PROPVARIANT for the identifier of the property and keeps its name. 
    /// </summary>
    internal void ReadFrom(TaggedValue value, INativePropertyStorage storage, bool skipName)
    {
        propertySpec.ᜁ = (System.IntPtr)(long)value.Tag;
        propertySpec.ᜀ = (System.IntPtr)1L;
        storage.ReadLocalizedProperty(1u, ref propertySpec, variantPointer);
        if (!skipName && (((System.IntPtr)propertySpec.ᜁ).ToInt32() & PropVariant.OwnedFlag) == 0)
        {
            SetName(value.Label);
        }
    }
    #region IDisposable Members

    /// <summary>
    /// Reads the PROPVARIANT from the property storage.
    /// </summary>
    [System.CLSCompliant(false)]
    public void Read(INativePropertyStorage storage, bool flag)
    {
        storage.ReadLocalizedProperty(1u, ref propertySpec, variantPointer);
    }


    /// <summary>
    /// Frees the unmanaged memory held by the PropVariant.
    /// </summary>
    public void Dispose()
    {
        if (variantPointer != System.IntPtr.Zero)
        {
            Clear();
            ClearName();
            if (ownsMemory)
            {
                System.Runtime.InteropServices.Marshal.FreeHGlobal(variantPointer);
                variantPointer = System.IntPtr.Zero;
            }
        }
        System.GC.SuppressFinalize(this);
    }

    #endregion
    /// <summary>
    /// Releases the unmanaged memory when the PropVariant was not disposed.
    /// </summary>
    ~PropVariant()
    {
        Dispose();
    }
    
    /// <summary>
    /// Static constructor
    /// </summary>
    static PropVariant()
    {
        VariantSize = 8 + System.IntPtr.Size * 2;
        SecondaryOffset = 8 + System.IntPtr.Size;
    }
}
