/*
 * Wraps one property value and its identifier for an IPropertyStorage, holding the value in an
 * unmanaged buffer laid out as a 16-bit type tag at offset 0 and a value area at offset 8. Typed
 * setters write the tag and the value, then record every unmanaged string, array or nested variant
 * they allocate so that FreeAllocations or Dispose can release it. Reads go through ReadValue,
 * which switches on the tag. The identifier sits in propertySpec as either a numeric id (Kind 1)
 * or a Unicode name pointer (Kind 0). InitializeFrom and SaveTo move both through ReadMultiple and
 * WriteMultiple.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using Spire.CompoundFile.Doc;
using Spire.CompoundFile.Doc.Native;
using WelriTec;
using FILETIME = System.Runtime.InteropServices.ComTypes.FILETIME;

internal class PropertyVariant : IDisposable, IPropertyValue
{
	public const int TypeOffset = 0;
	public const int ValueOffset = 8;
	private const int Int32Size = 4;
	private const int LowByteMask = 255;
	private const long LowDWordMask = 4294967295L;
	private const ulong HighDWordMask = 18446744069414584320UL;
	private const int DWordShift = 32;
	/// <summary>
	/// DateTime tick count of 1601-01-01, the FILETIME epoch; adding it turns FILETIME intervals
	/// into DateTime ticks.
	/// </summary>
	internal const long FileTimeEpochTicks = 504911232000000000L;
	/// <summary>
	/// Bit 24 of a numeric id. HasStorageFlag tests it and UnflaggedValue strips it.
	/// </summary>
	internal const int StorageFlag = 16777216;
	public static readonly int VariantSize;
	public static readonly int ExtraPointerOffset;

	/// <summary>
	/// Unmanaged Unicode strings and buffers written into the value area. They are freed together
	/// by FreeAllocations.
	/// </summary>
	private List<IntPtr> stringAllocations = new List<IntPtr>();
	private List<IntPtr> memoryAllocations = new List<IntPtr>();
	private IntPtr pointer = Marshal.AllocHGlobal(VariantSize);
	private VariantData propertySpec = default(VariantData);
	/// <summary>
	/// Non-owning variants laid over slots of an object-array buffer. Disposing them releases only
	/// their own string allocations.
	/// </summary>
	private List<PropertyVariant> nestedVariants = new List<PropertyVariant>();
	/// <summary>
	/// Becomes false once Pointer adopts an external buffer, so Dispose won't free memory this
	/// instance didn't allocate.
	/// </summary>
	private bool ownsMemory = true;

	static PropertyVariant()
	{
		// Tag area plus two pointer-sized fields: 16 bytes on a 32-bit process, 24 on a 64-bit
		// one.
		VariantSize = 8 + IntPtr.Size * 2;
		// Second value field, used as the element pointer for vectors and blobs. It sits at offset
		// 12 on 32-bit and 16 on 64-bit.
		ExtraPointerOffset = 8 + IntPtr.Size;
	}

	public PropertyVariant()
	{
		propertySpec.Kind = (IntPtr)1;
		int index = 0;
		int offset = 0;
		// Zeroes the buffer four bytes at a time, 4 or 6 writes depending on pointer size, so the
		// tag starts as 0 and no field holds garbage.
		while (index < VariantSize / Int32Size)
		{
			Marshal.WriteInt32(pointer, offset, 0);
			index++;
			offset += Int32Size;
		}
	}

	public PropertyVariant(IntPtr variant) : this()
	{
		// Adopts the given memory without owning it; ReadObjectArray and WriteObjectArray use this
		// to view one element of a shared array buffer.
		Pointer = variant;
	}

	internal PropertyVariant(PropertyDescriptor descriptor, IPropertyStorage storage, bool skipName) : this()
	{
		InitializeFrom(descriptor, storage, skipName);
	}

	~PropertyVariant()
	{
		Dispose();
	}

	public int IntValue
	{
		get
		{
			return ValueField.ToInt32();
		}
		set
		{
			FreeAllocations();
			VarType = VarEnum.VT_INT;
			ValueField = (IntPtr)value;
			ExtraField = IntPtr.Zero;
		}
	}

	public int I4Value
	{
		get
		{
			return ValueField.ToInt32();
		}
		set
		{
			FreeAllocations();
			VarType = VarEnum.VT_I4;
			ValueField = (IntPtr)value;
			ExtraField = IntPtr.Zero;
		}
	}

	public IntPtr Pointer
	{
		get
		{
			return pointer;
		}
		set
		{
			// Releases strings and buffers tied to the old contents before switching buffers. The
			// old buffer is freed only if this instance allocated it.
			FreeAllocations();
			if (pointer != value)
			{
				if (ownsMemory && pointer != IntPtr.Zero)
				{
					Marshal.FreeHGlobal(pointer);
				}
				pointer = value;
				ownsMemory = false;
			}
		}
	}

	public PIDSI SummaryId
	{
		get
		{
			return (PIDSI)(int)propertySpec.Data;
		}
		set
		{
			propertySpec.Kind = (IntPtr)1;
			propertySpec.Data = (IntPtr)(int)value;
		}
	}

	public PIDDSI DocSummaryInfoId
	{
		get
		{
			return (PIDDSI)(int)propertySpec.Data;
		}
		set
		{
			propertySpec.Data = (IntPtr)(int)value;
		}
	}

	public FILETIME FileTime
	{
		get
		{
			FILETIME fileTime = default(FILETIME);
			long value = Marshal.ReadInt64(pointer, ValueOffset);
			// Splits the 64-bit value into its two 32-bit halves; masking before the narrowing
			// cast keeps just the wanted bits.
			fileTime.dwLowDateTime = (int)(value & LowDWordMask);
			fileTime.dwHighDateTime = (int)((value >> DWordShift) & LowDWordMask);
			return fileTime;
		}
		set
		{
			VarType = VarEnum.VT_FILETIME;
			// The low half is cast to uint so a value such as 0xFFFFFFFF adds 4294967295 instead
			// of sign-extending to -1 and borrowing from the high half.
			long fileTime = ((long)value.dwHighDateTime << DWordShift) + (uint)value.dwLowDateTime;
			Marshal.WriteInt64(pointer, ValueOffset, fileTime);
		}
	}

	public bool BoolValue
	{
		get
		{
			return ValueField != IntPtr.Zero;
		}
		set
		{
			VarType = VarEnum.VT_BOOL;
			// Stores 1 for true. Reading treats any non-zero value as true.
			ValueField = (IntPtr)(value ? 1 : 0);
			ExtraField = IntPtr.Zero;
		}
	}

	public string StringValue
	{
		get
		{
			return Marshal.PtrToStringUni(ValueField);
		}
		set
		{
			// The unmanaged copy is recorded in stringAllocations and lives until the next
			// FreeAllocations or Dispose.
			IntPtr text = Marshal.StringToHGlobalUni(value);
			VarType = VarEnum.VT_LPWSTR;
			ValueField = text;
			ExtraField = IntPtr.Zero;
			stringAllocations.Add(text);
		}
	}

	public DateTime DateTimeValue
	{
		get
		{
			FILETIME fileTime = FileTime;
			long ticks = ((long)fileTime.dwHighDateTime << DWordShift) + (uint)fileTime.dwLowDateTime;
			// For example, a FILETIME of 10,000,000 (one second) plus the epoch gives 1601-01-01
			// 00:00:01.
			ticks += FileTimeEpochTicks;
			DateTime result = new DateTime(ticks);
			// Every id except EditTime is converted from stored UTC to local time; EditTime's
			// value is returned unconverted.
			if (SummaryId != PIDSI.EditTime)
			{
				result = result.ToLocalTime();
			}
			return result;
		}
		set
		{
			if (SummaryId != PIDSI.EditTime)
			{
				value = value.ToUniversalTime();
			}
			// Reverse of the getter. The tick difference is split into high and low halves and
			// written through FileTime, which also sets the VT_FILETIME tag.
			ulong ticks = (ulong)(value.Ticks - FileTimeEpochTicks);
			FILETIME fileTime = default(FILETIME);
			fileTime.dwHighDateTime = (int)((ticks & HighDWordMask) >> DWordShift);
			fileTime.dwLowDateTime = (int)(ticks & (ulong)LowDWordMask);
			FileTime = fileTime;
		}
	}

	public double DoubleValue
	{
		get
		{
			long bits = Marshal.ReadInt64(pointer, ValueOffset);
			return BitConverter.Int64BitsToDouble(bits);
		}
		set
		{
			VarType = VarEnum.VT_R8;
			long bits = BitConverter.DoubleToInt64Bits(value);
			Marshal.WriteInt64(pointer, ValueOffset, bits);
		}
	}

	string IPropertyValue.Name
	{
		get
		{
			// A name exists only when the spec is string-based (Kind 0). Numeric ids yield null.
			if (propertySpec.Kind == IntPtr.Zero)
			{
				IntPtr name = propertySpec.Data;
				return Marshal.PtrToStringUni(name);
			}
			return null;
		}
	}

	public string NonNullStringValue
	{
		set
		{
			if (value == null)
			{
				throw new ArgumentNullException(BookmarkStart.b("", 2));
			}
			// Despite the name, this sets the property's name in propertySpec, not its value.
			WriteString(value);
		}
	}

	object IPropertyValue.Value
	{
		get
		{
			return ReadValue();
		}
	}

	public bool HasStorageFlag
	{
		get
		{
			if (propertySpec.Kind == (IntPtr)1)
			{
				// For example, Data 0x1000005 has the flag set, and UnflaggedValue returns 5.
				return (propertySpec.Data.ToInt32() & StorageFlag) != 0;
			}
			return false;
		}
	}

	public int UnflaggedValue
	{
		get
		{
			if (!HasStorageFlag)
			{
				return propertySpec.Data.ToInt32();
			}
			return propertySpec.Data.ToInt32() - StorageFlag;
		}
	}

	public int RawInt
	{
		get
		{
			return propertySpec.Data.ToInt32();
		}
		set
		{
			// Switches the spec to numeric form. Any earlier name pointer in Data is overwritten
			// here, not freed.
			propertySpec.Kind = (IntPtr)1;
			propertySpec.Data = (IntPtr)value;
		}
	}

	int IPropertyValue.GetId()
	{
		return RawInt;
	}

	void IPropertyValue.SetId(int id)
	{
		RawInt = id;
	}

	public VarEnum VarType
	{
		get
		{
			return (VarEnum)Marshal.ReadInt16(pointer, TypeOffset);
		}
		set
		{
			Marshal.WriteInt16(pointer, TypeOffset, (short)value);
		}
	}

	VarEnum IPropertyValue.GetVarType()
	{
		return VarType;
	}

	private IntPtr ValueField
	{
		get
		{
			return Marshal.ReadIntPtr(pointer, ValueOffset);
		}
		set
		{
			Marshal.WriteIntPtr(pointer, ValueOffset, value);
		}
	}

	private IntPtr ExtraField
	{
		get
		{
			return Marshal.ReadIntPtr(pointer, ExtraPointerOffset);
		}
		set
		{
			Marshal.WriteIntPtr(pointer, ExtraPointerOffset, value);
		}
	}

	public string[] ReadStringArray()
	{
		// For a vector, the first value field holds the element count and ExtraField points to an
		// array of string pointers.
		int count = ValueField.ToInt32();
		string[] result = new string[count];
		IntPtr items = ExtraField;
		for (int i = 0; i < count; i++)
		{
			IntPtr item = Marshal.ReadIntPtr(items, i * IntPtr.Size);
			result[i] = ReadString(item);
		}
		return result;
	}

	private string ReadString(IntPtr text)
	{
		if (text == IntPtr.Zero)
		{
			throw new ArgumentNullException(BookmarkStart.b("", 4));
		}
		// Only the low byte is compared, so a vector tag such as VT_VECTOR|VT_LPSTR (0x101E) still
		// matches VT_LPSTR (0x1E).
		if (((int)VarType & LowByteMask) == (int)VarEnum.VT_LPSTR)
		{
			return ReadAnsiString(text);
		}
		return Marshal.PtrToStringUni(text);
	}

	private string ReadAnsiString(IntPtr text)
	{
		if (text == IntPtr.Zero)
		{
			throw new ArgumentNullException(BookmarkStart.b("", 17));
		}
		int length = 0;
		// Scans to the terminating NUL to find the byte length, then decodes those bytes with
		// Encoding.Default.
		while (Marshal.ReadByte(text, length) != 0)
		{
			length++;
		}
		byte[] bytes = new byte[length];
		Marshal.Copy(text, bytes, 0, length);
		Encoding encoding = Encoding.Default;
		return encoding.GetString(bytes, 0, length);
	}

	public object[] ReadObjectArray()
	{
		int count = ValueField.ToInt32();
		object[] result = new object[count];
		int offset = 0;
		for (int i = 0; i < count; i++)
		{
			IntPtr items = ExtraField;
			// Element i sits at ExtraField + i * VariantSize and is read through a non-owning
			// wrapper.
			PropertyVariant item = new PropertyVariant((IntPtr)(items.ToInt64() + offset));
			result[i] = item.ReadValue();
			offset += VariantSize;
		}
		return result;
	}

	public void WriteStringArray(string[] values)
	{
		FreeAllocations();
		int count = values.Length;
		IntPtr[] items = new IntPtr[count];
		// Pointer table for the strings. Each string pointer is written into it at i * IntPtr.Size
		// before the tag, count and table are stored.
		IntPtr buffer = Marshal.AllocHGlobal(count * IntPtr.Size);
		memoryAllocations.Add(buffer);
		for (int i = 0; i < count; i++)
		{
			items[i] = Marshal.StringToHGlobalUni(values[i]);
			stringAllocations.Add(items[i]);
		}
		int offset = 0;
		for (int i = 0; i < count; i++)
		{
			Marshal.WriteIntPtr(buffer, offset, items[i]);
			offset += IntPtr.Size;
		}
		VarType = VarEnum.VT_VECTOR | VarEnum.VT_LPWSTR;
		ValueField = (IntPtr)count;
		ExtraField = buffer;
	}

	public void WriteObjectArray(object[] values)
	{
		FreeAllocations();
		VarType = VarEnum.VT_VECTOR | VarEnum.VT_VARIANT;
		int count = values.Length;
		// One contiguous block of count variant slots, freed through memoryAllocations; the nested
		// wrappers only borrow their slot.
		IntPtr buffer = Marshal.AllocHGlobal(VariantSize * count);
		memoryAllocations.Add(buffer);
		int offset = 0;
		for (int i = 0; i < count; i++)
		{
			if (values[i] is int)
			{
				PropertyVariant item = new PropertyVariant((IntPtr)(buffer.ToInt64() + offset));
				item.IntValue = (int)values[i];
				// IntValue tags the slot VT_INT; the tag is then overwritten with VT_I4.
				item.VarType = VarEnum.VT_I4;
				nestedVariants.Add(item);
			}
			else if (values[i] is string)
			{
				PropertyVariant item = new PropertyVariant((IntPtr)(buffer.ToInt64() + offset));
				item.StringValue = (string)values[i];
				nestedVariants.Add(item);
			}
			// Elements that are neither int nor string get no nested variant. Their slot is still
			// stepped over, so later elements keep their index.
			offset += VariantSize;
		}
		ValueField = (IntPtr)count;
		ExtraField = buffer;
	}

	public void WriteBlob(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(BookmarkStart.b("", 13));
		}
		FreeAllocations();
		VarType = VarEnum.VT_BLOB;
		int length = data.Length;
		// Byte count goes in the first value field; a private copy of the data goes behind
		// ExtraField.
		ValueField = (IntPtr)length;
		IntPtr buffer = Marshal.AllocHGlobal(length);
		Marshal.Copy(data, 0, buffer, length);
		ExtraField = buffer;
		memoryAllocations.Add(buffer);
	}

	public void WriteString(string name)
	{
		if (name == null)
		{
			throw new ArgumentNullException(BookmarkStart.b("", 3));
		}
		if (name.Length == 0)
		{
			throw new ArgumentException(BookmarkStart.b("", 3));
		}
		// Any previous name is freed before the spec is switched to string form (Kind 0) pointing
		// at a fresh unmanaged copy.
		FreeName();
		propertySpec.Kind = IntPtr.Zero;
		propertySpec.Data = Marshal.StringToHGlobalUni(name);
	}

	public bool TrySetValue(object value, PropertyType type)
	{
		// Casts throw InvalidCastException when value doesn't match type; unhandled types return
		// false and leave the variant unchanged.
		switch (type)
		{
			case PropertyType.Int32:
				I4Value = (int)value;
				break;
			case PropertyType.Double:
				DoubleValue = (double)value;
				break;
			case PropertyType.Bool:
				BoolValue = (bool)value;
				break;
			case PropertyType.Int:
				IntValue = (int)value;
				break;
			case PropertyType.String:
				StringValue = value.ToString();
				break;
			case PropertyType.DateTime:
				DateTimeValue = (DateTime)value;
				break;
			case PropertyType.Blob:
				WriteBlob((byte[])value);
				break;
			case PropertyType.ObjectArray:
				WriteObjectArray((object[])value);
				break;
			case PropertyType.StringArray:
				WriteStringArray((string[])value);
				break;
			default:
				return false;
		}
		return true;
	}

	private void FreeAllocations()
	{
		// Strings go first, then raw buffers, then nested variants. Each list is cleared so a
		// second call frees nothing twice.
		for (int i = 0; i < stringAllocations.Count; i++)
		{
			Marshal.FreeHGlobal(stringAllocations[i]);
		}
		stringAllocations.Clear();
		for (int i = 0; i < memoryAllocations.Count; i++)
		{
			Marshal.FreeHGlobal(memoryAllocations[i]);
		}
		memoryAllocations.Clear();
		for (int i = 0; i < nestedVariants.Count; i++)
		{
			nestedVariants[i].Dispose();
		}
		nestedVariants.Clear();
	}

	private void FreeName()
	{
		IntPtr name = propertySpec.Data;
		// Only a string-based spec owns its Data pointer. A numeric id is never passed to
		// FreeHGlobal.
		if (propertySpec.Kind == IntPtr.Zero && name != IntPtr.Zero)
		{
			Marshal.FreeHGlobal(name);
			propertySpec.Data = IntPtr.Zero;
		}
	}

	private object ReadValue()
	{
		VarEnum type = VarType;
		// Address of the value area, for reading scalars stored inline.
		IntPtr data = (IntPtr)(pointer.ToInt64() + ValueOffset);
		switch (type)
		{
			case VarEnum.VT_I4:
			case VarEnum.VT_INT:
				return Marshal.ReadInt32(data);
			case VarEnum.VT_R8:
				return BitConverter.Int64BitsToDouble(Marshal.ReadInt64(data));
			case VarEnum.VT_BOOL:
				return Marshal.ReadInt32(data) != 0;
			case VarEnum.VT_LPSTR:
			case VarEnum.VT_LPWSTR:
			{
				string text = ReadString(ValueField);
				if (type == VarEnum.VT_LPSTR)
				{
					// An ANSI string is re-stored as an owned Unicode copy, which also retags the
					// variant VT_LPWSTR.
					StringValue = text;
				}
				return text;
			}
			case VarEnum.VT_FILETIME:
				return DateTimeValue;
			case VarEnum.VT_BLOB:
			{
				int length = ValueField.ToInt32();
				byte[] bytes = new byte[length];
				IntPtr buffer = ExtraField;
				Marshal.Copy(buffer, bytes, 0, length);
				return bytes;
			}
			case VarEnum.VT_VECTOR | VarEnum.VT_VARIANT:
				return ReadObjectArray();
			case VarEnum.VT_VECTOR | VarEnum.VT_LPSTR:
			case VarEnum.VT_VECTOR | VarEnum.VT_LPWSTR:
			{
				string[] values = ReadStringArray();
				VarType = VarEnum.VT_VECTOR | VarEnum.VT_LPWSTR;
				return values;
			}
			default:
				return null;
		}
	}

	[CLSCompliant(false)]
	public void SaveTo(IPropertyStorage storage)
	{
		// Name-based specs fall back to PID_FIRST_USABLE as the id handed to WriteMultiple.
		PID id = PID.PID_FIRST_USABLE;
		if (propertySpec.Kind == (IntPtr)1)
		{
			id = (PID)(uint)(int)propertySpec.Data;
		}
		storage.WriteMultiple(1u, ref propertySpec, Pointer, id);
	}

	internal void InitializeFrom(PropertyDescriptor descriptor, IPropertyStorage storage, bool skipName)
	{
		// The id is set in numeric form before ReadMultiple fills the value buffer.
		propertySpec.Data = (IntPtr)(long)descriptor.Id;
		propertySpec.Kind = (IntPtr)1;
		storage.ReadMultiple(1u, ref propertySpec, pointer);
		// A name is attached only if the caller allows it and the id lacks StorageFlag;
		// NonNullStringValue throws if the descriptor's name is null or empty.
		if (!skipName && (propertySpec.Data.ToInt32() & StorageFlag) == 0)
		{
			NonNullStringValue = descriptor.Name;
		}
	}

	[CLSCompliant(false)]
	public void SaveWithOptions(IPropertyStorage storage, bool option)
	{
		storage.ReadMultiple(1u, ref propertySpec, pointer);
	}

	public void Dispose()
	{
		// A zero pointer means an owned buffer was already released. Repeat calls, including the
		// one from the finalizer, then skip the frees.
		if (pointer != IntPtr.Zero)
		{
			FreeAllocations();
			FreeName();
			if (ownsMemory)
			{
				Marshal.FreeHGlobal(pointer);
				pointer = IntPtr.Zero;
			}
		}
		GC.SuppressFinalize(this);
	}
}
