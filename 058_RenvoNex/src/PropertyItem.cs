/*
 * Wraps one tagged property: a 32-bit identifier whose high 16 bits are a property id and low 16
 * bits a kind, a type code, a raw byte buffer and, for list kinds, a list of child values. Factory
 * methods and setters pack longs, long pairs and dates into 8-byte buffers. Read methods unpack
 * the buffer as little-endian integers, a boolean, a FILETIME date or text. ToString picks one of
 * these readers from the kind. When the child list is non-empty, string reads return the joined
 * children instead of decoding the buffer.
 */
using System;
using System.Collections;

internal class PropertyItem
{
	/// <summary>
	/// The kind constants used in this class are compared with the low 16 bits of rawId, as
	/// returned by Kind.
	/// </summary>
	internal const int Int16Kind = 2;
	internal const int FileTimeKind = 3;
	internal const int ArrayKind = 10;
	internal const int BooleanKind = 11;
	internal const int DefaultKind = 13;
	internal const int Int64Kind = 20;
	internal const int StringKind = 30;
	internal const int UnicodeStringKind = 31;
	internal const int DateTimeKind = 64;
	internal const int BinaryKind = 72;
	internal const int ReservedKind = 253;
	internal const int TerminatorKind = 254;
	internal const int ExtendedKind = 258;
	internal const int BlockKind = 4096;
	internal const int SmallKind = 7;
	internal const int DefaultCode = 6;
	internal const int ShortCode = 5;
	internal const int NibbleCode = 4;
	internal const int ExtendedStringKind = 4168;
	internal const int ExtendedBinaryKind = 4160;
	internal const int ExtendedDateKind = 4116;
	internal const int ExtendedLongKind = 4103;
	internal const int ExtendedIntKind = 4102;
	internal const int ExtendedShortKind = 4101;
	internal const int ExtendedFlagKind = 4100;
	internal const int ExtendedNumberKind = 4099;
	internal const int ExtendedCodeKind = 4098;
	internal const int UnicodeKind = 4126;
	internal const int UnicodeBlockKind = 4127;
	internal const int PropertyListKind = 4354;

	/// <summary>
	/// Child values for list kinds. Created lazily by ChildList, or copied from the caller's list
	/// by the IList constructor.
	/// </summary>
	private ArrayList values;
	private long typeCode;
	/// <summary>
	/// Bits 16-31 hold the property id and bits 0-15 the kind. For example, 3604511 (0x0037001F)
	/// gives id 55 and kind 31.
	/// </summary>
	private long rawId;
	/// <summary>
	/// May be a private copy or a caller's array, depending on which constructor or setter stored
	/// it.
	/// </summary>
	private byte[] data;
	internal string Label;
	internal static long DefaultTypeCode;
	internal static long FallbackTypeCode;

	protected PropertyItem()
	{
		this.Label = "";
	}

	public PropertyItem(string label, long rawId, long typeCode, byte[] data)
	{
		this.rawId = rawId;
		this.typeCode = typeCode;
		this.Label = label;
		if (data != null)
		{
			// The caller's array is copied, so later changes to it do not reach this item. A null
			// array leaves data null.
			this.data = new byte[data.Length];
			Array.Copy(data, this.data, data.Length);
		}
	}

	public PropertyItem(long rawId, long typeCode, byte[] data) : this("", rawId, typeCode, data)
	{
	}

	public PropertyItem(long rawId, byte[] data) : this("", rawId, 6L, data)
	{
	}

	public PropertyItem(long rawId, IList values)
	{
		if (values == null)
		{
			throw new ArgumentNullException("values");
		}
		// Only the three list kinds are accepted. Any other kind throws before any field is set.
		int kind = (int)(rawId & 65535L);
		if (kind != UnicodeKind && kind != UnicodeBlockKind && kind != PropertyListKind)
		{
			throw new NotSupportedException("Property kind is not supported by the constructor");
		}
		this.values = new ArrayList(values);
		this.rawId = rawId;
		this.typeCode = 6L;
		this.Label = string.Empty;
		this.data = new byte[8];
		this.data.Initialize();
		// The first four bytes hold the element count times four, in BitConverter's machine byte
		// order. For example, three values give 12.
		Array.Copy(BitConverter.GetBytes(values.Count * 4), 0, this.data, 0, 4);
	}

	internal static PropertyItem CreateFromLong(long rawId, long value)
	{
		PropertyItem result;
		// A null literal binds to the byte[] overload rather than IList, because byte[] converts
		// to IList. So this gives type code 6 and null data, with no kind check.
		PropertyItem item = new PropertyItem(rawId, null);
		item.SetLongData(value);
		result = item;
		return result;
	}

	internal static PropertyItem CreateFromLongPair(long rawId, long low, long high)
	{
		PropertyItem result;
		PropertyItem item = new PropertyItem(rawId, null);
		item.SetPairData(low, high);
		result = item;
		return result;
	}

	internal static PropertyItem CreateFromBytes(long rawId, byte[] value)
	{
		PropertyItem result;
		PropertyItem item = new PropertyItem(rawId, null);
		// Stores the caller's array itself, not a copy, unlike SetData.
		item.data = value;
		result = item;
		return result;
	}

	internal static PropertyItem CreateFromDate(long rawId, DateTime value)
	{
		PropertyItem result;
		PropertyItem item = new PropertyItem(rawId, null);
		item.SetDateData(value);
		result = item;
		return result;
	}

	public virtual string Identifier()
	{
		// the tag's text from the constants table, as its twins PropertyValue.TagText / MapiProperty.DisplayTag do
		return ConstantTable.LookupCachedString(rawId);
	}

	public virtual string Text()
	{
		return Label;
	}

	public virtual long PropertyId()
	{
		// Masks bits 16-31 and shifts them down to give the property id.
		return (rawId & 4294901760L) >> 16;
	}

	public virtual long RawId()
	{
		return rawId;
	}

	public virtual int Kind()
	{
		return (int)(rawId & 65535L);
	}

	/// <summary>
	/// Returns the internal array itself, so callers can change the item's bytes.
	/// </summary>
	public virtual byte[] Bytes()
	{
		return data;
	}

	internal void ClearData()
	{
		data = null;
	}

	internal void SetData(byte[] value)
	{
		if (value == null)
		{
			return;
		}
		// A null value is ignored and keeps the current data. Otherwise the array is copied.
		data = new byte[value.Length];
		Array.Copy(value, data, value.Length);
	}

	internal void SetLongData(long value)
	{
		// Only the low 32 bits of value are stored, little-endian, and byte 4 is set to 3. For
		// example, 0x01020304 gives 04 03 02 01 03 00 00 00.
		byte[] bytes = new byte[8];
		bytes[0] = (byte)(value & 255);
		bytes[1] = (byte)((value & 65280) >> 8);
		bytes[2] = (byte)((value & 16711680) >> 16);
		bytes[3] = (byte)((value & 4278190080L) >> 24);
		bytes[4] = 3;
		data = bytes;
	}

	internal void SetId(long value)
	{
		rawId = value;
	}

	internal void SetPairData(long low, long high)
	{
		byte[] bytes;

		// Stores low little-endian in bytes 0-3 and high big-endian in bytes 4-7. For example, low
		// 1 and high 1 give 01 00 00 00 00 00 00 01.
		bytes = new byte[8];
		bytes[0] = (byte)(low & 255);
		bytes[1] = (byte)((low & 65280) >> 8);
		bytes[2] = (byte)((low & 16711680) >> 16);
		bytes[3] = (byte)((low & 4278190080L) >> 24);
		bytes[4] = (byte)((high & 4278190080L) >> 24);
		bytes[5] = (byte)((high & 16711680) >> 16);
		bytes[6] = (byte)((high & 65280) >> 8);
		bytes[7] = (byte)(high & 255);
		data = bytes;
	}

	internal void SetDateData(DateTime value)
	{
		// Stores the local time's FILETIME value as 8 little-endian bytes, which ReadDateTime
		// reads back through ReadInt64.
		long num = value.ToFileTime();
		byte[] bytes = new byte[8];
		bytes[0] = (byte)(num & 255);
		bytes[1] = (byte)((num & 65280) >> 8);
		bytes[2] = (byte)((num & 16711680) >> 16);
		bytes[3] = (byte)((num & 4278190080L) >> 24);
		bytes[4] = (byte)((num & 1095216660480L) >> 32);
		bytes[5] = (byte)((num & 280375465082880L) >> 40);
		bytes[6] = (byte)((num & 71776119061217280L) >> 48);
		bytes[7] = (byte)((num >> 56) & 255);
		data = bytes;
	}

	internal void SetDataReference(byte[] value)
	{
		data = value;
	}

	public virtual long ReadInt64()
	{
		if (data == null || data.Length == 0)
		{
			throw new InvalidOperationException("The binary data can not be empty.");
		}
		// Buffers shorter than 8 bytes fall back to ReadInt32, which can in turn fall back to
		// ReadInt16.
		if (data.Length < 8)
		{
			return ReadInt32();
		}
		// Each half is built from its highest byte down. For example, 01 00 00 00 02 00 00 00
		// gives low 1 and high 2, so the result is 8589934593.
		long low = data[3];
		long high = data[7];
		for (int i = 1; i < 4; i++)
		{
			low = (low << 8) + data[3 - i];
			high = (high << 8) + data[7 - i];
		}
		return (high << 32) | low;
	}

	public virtual int ReadInt32()
	{
		if (data == null || data.Length == 0)
		{
			throw new InvalidOperationException("The binary data can not be empty.");
		}
		if (data.Length < 4)
		{
			return ReadInt16();
		}
		// Shifting wraps without a check, so a high byte of 0x80 or more gives a negative value.
		// For example, FF FF FF FF gives -1.
		int num = data[3];
		for (int i = 1; i < 4; i++)
		{
			num = (num << 8) + data[3 - i];
		}
		return num;
	}

	public virtual short ReadInt16()
	{
		int num;

		if (data == null || data.Length == 0)
		{
			throw new InvalidOperationException("The binary data can not be empty.");
		}
		if (data.Length < 2)
		{
			// A one-byte buffer returns that byte unsigned, from 0 to 255.
			return data[0];
		}
		num = data[1];
		num = (num << 8) + data[0];
		return (short)num;
	}

	public virtual bool ReadBoolean()
	{
		if (data == null || data.Length == 0)
		{
			throw new InvalidOperationException("The binary data can not be empty.");
		}
		// Only the first byte is tested, so any non-zero first byte means true.
		if (data[0] == 0)
		{
			return false;
		}
		return true;
	}

	public virtual DateTime ReadDateTime()
	{
		long fileTime = ReadInt64();
		return DateTime.FromFileTime(fileTime);
	}

	public virtual string DecodeString(int codePage)
	{
		string text;
		System.Text.Encoding encoding = null;
		long num;
		if (data == null || data.Length <= 0)
		{
			return null;
		}
		try
		{
			// An unknown or unsupported code page is swallowed and leaves encoding null, which
			// later selects ASCII.
			encoding = System.Text.Encoding.GetEncoding(codePage);
			// For code page 20866, the encoding is swapped for the one named by its
			// WindowsCodePage.
			if (codePage == 20866)
			{
				encoding = System.Text.Encoding.GetEncoding(encoding.WindowsCodePage);
			}
		}
		catch (ArgumentException)
		{
		}
		catch (NotSupportedException)
		{
		}
		// A non-empty child list wins over the buffer, but only when the buffer itself is also
		// non-empty.
		if (values != null && values.Count > 0)
		{
			return JoinValues();
		}
		num = rawId & 65535L;
		if (num == StringKind || num == UnicodeKind)
		{
			if (encoding == null)
			{
				text = System.Text.Encoding.ASCII.GetString(data);
			}
			else
			{
				// When the comparison finds UTF-8, code page 1252 is used instead.
				if (encoding == System.Text.Encoding.UTF8)
				{
					encoding = System.Text.Encoding.GetEncoding(1252);
				}
				text = encoding.GetString(data);
			}
		}
		else
		{
			// All kinds other than 30 and 4126 are read as UTF-16 little-endian.
			text = System.Text.Encoding.Unicode.GetString(data);
		}
		return StripNulls(text);
	}

	private static string StripNulls(string value)
	{
		if (string.IsNullOrEmpty(value))
		{
			return value;
		}
		// Removes every embedded NUL, not only trailing ones.
		return value.Replace("\0", "");
	}

	public virtual string ReadString()
	{
		string text;
		long num;
		if (data == null || data.Length <= 0)
		{
			return null;
		}
		num = rawId & 65535L;
		if (values != null && values.Count > 0)
		{
			return JoinValues();
		}
		if (num == StringKind || num == UnicodeKind)
		{
			// Narrow-text kinds pass their bytes through TextTransforms.EncodeBinaryRtf before
			// ASCII decoding, and ignore any code page.
			text = System.Text.Encoding.ASCII.GetString(TextTransforms.EncodeBinaryRtf(data));
		}
		else
		{
			text = System.Text.Encoding.Unicode.GetString(data);
		}
		return StripNulls(text);
	}

	private string JoinValues()
	{
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		for (int i = 0; i < ChildList().Count; i++)
		{
			// Each child is followed by a comma. The final comma is cut below, so children 1 and 2
			// give "1,2".
			stringBuilder.AppendFormat("{0},", ChildList()[i].ToString());
		}
		if (stringBuilder.Length <= 0)
		{
			return string.Empty;
		}
		return stringBuilder.ToString(0, stringBuilder.Length - 1);
	}

	public virtual bool HasDefaultTypeCode()
	{
		// Compares against the mutable static DefaultTypeCode, which the static constructor sets
		// to 6.
		return typeCode == DefaultTypeCode;
	}

	public IList ChildList()
	{
		// Creates and keeps an empty list on first use, so the result is never null.
		return values ?? (values = new ArrayList());
	}

	public override string ToString()
	{
		// The numeric, boolean and date readers throw for a null or empty buffer. Kinds without a
		// case fall to hex output.
		switch (Kind())
		{
		case Int16Kind:
			return ReadInt16().ToString();
		case FileTimeKind:
			return ReadInt32().ToString();
		case BooleanKind:
			return ReadBoolean().ToString();
		case Int64Kind:
			return ReadInt64().ToString();
		case StringKind:
		case UnicodeStringKind:
			return ReadString();
		case DateTimeKind:
			return ReadDateTime().ToString();
		default:
			return ToHexString();
		}
	}

	private string ToHexString()
	{
		if (data == null)
		{
			return "";
		}
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		for (int i = 0; i < data.Length; i++)
		{
			// Writes two uppercase hex digits per byte, so {0x0A, 0xFF} gives "0AFF".
			stringBuilder.AppendFormat("{0:X2}", data[i]);
		}
		return stringBuilder.ToString();
	}

	static PropertyItem()
	{
		DefaultTypeCode = 6L;
		FallbackTypeCode = 2L;
	}
}
