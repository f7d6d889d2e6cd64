/*
 * Reads and writes one section of an OLE property set: a table of (id, offset) pairs followed by
 * values, each tagged with a VarEnum type code. The reading constructor first finds the code page
 * entry (id 1), then the name dictionary (id 0), and only then decodes the other values, because
 * string decoding and name lookup both depend on those two. ToByteArray reverses this path. It
 * reserves room for the header, writes the dictionary, the code page and the values, then seeks
 * back to fill in the size and the offset table. The code page held by the instance selects ANSI
 * or UTF-16 strings throughout.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Runtime.InteropServices;
using WelriTec;
internal class OlePropertySet
{
	private const short AnsiCodePage = 1252;
	private const short UnicodeCodePage = 1200;
	private const int Alignment = 4;
	private const int DictionaryPropertyId = 0;
	private const int CodePagePropertyId = 1;
	private const int FirstUserPropertyId = 2;
	private const int MaxPropertyId = 2147483647;
	private const int LocalePropertyId = -2147483648;
	private const int BehaviorPropertyId = -2147483645;
	private const long FileTimeEpochTicks = 504911232000000000L;
	public static Guid SummaryFormatId;
	public static Guid DocumentSummaryFormatId;
	public static Guid NullFormatId;
	/// <summary>
	/// Code page 1200 means UTF-16 strings; any other value is passed to Encoding.GetEncoding for
	/// ANSI strings.
	/// </summary>
	private readonly int codePage;
	private readonly RtfEntryList properties;
	private Guid formatId = Guid.Empty;
	private OlePropertySet(Guid formatId)
	{
		this.formatId = formatId;
		properties = new RtfEntryList();
	}
	public OlePropertySet(Guid formatId, int codePage)
		: this(formatId)
	{
		// Rejects zero and negative code pages before storing one, so later Encoding.GetEncoding
		// calls never see them.
		int stringId = 8;
		if (codePage <= 0)
		{
			throw new ArgumentOutOfRangeException(BookmarkStart.b("", stringId));
		}
		this.codePage = codePage;
	}
	public OlePropertySet(Guid formatId, BinaryReader reader)
		: this(formatId)
	{
		// Offsets in the table are relative to the section start, so the start is saved before
		// anything is read.
		long start = reader.BaseStream.Position;
		// The section size field is read only to advance past it.
		reader.ReadInt32();
		int count = reader.ReadInt32();
		ArrayList offsets = new ArrayList();
		for (int i = 0; i < count; i++)
		{
			offsets.Add(new IntPoint(reader));
		}
		// Falls back to 1252 when the section has no code page entry.
		codePage = 1252;
		int codePageOffset = FindOffset(offsets, 1);
		if (codePageOffset != -1)
		{
			reader.BaseStream.Position = start + codePageOffset;
			// Code page 0 is passed because the code page value is expected to be a short, whose
			// decoding needs no code page.
			object codePageValue = ReadValue(reader, 0);
			if (codePageValue is short)
			{
				short shortValue = (short)codePageValue;
				// Masking reads the short as unsigned: code page 65001 stored as short -535
				// becomes -535 & 65535 = 65001.
				codePage = shortValue & 65535;
			}
		}
		Hashtable names = new Hashtable();
		int dictionaryOffset = FindOffset(offsets, 0);
		if (dictionaryOffset != -1)
		{
			reader.BaseStream.Position = start + dictionaryOffset;
			ReadDictionary(reader, names, codePage);
		}
		for (int i = 0; i < offsets.Count; i++)
		{
			IntPoint entry = (IntPoint)offsets[i];
			// Only the low 28 bits of the id are tested, so an id of 0x80000000 masks to 0 and is
			// skipped along with the dictionary and code page entries.
			long id = entry.X & 268435455;
			if (id < 2 || id > 2147483647L)
			{
				continue;
			}
			reader.BaseStream.Position = start + entry.Y;
			object value = ReadValue(reader, codePage);
			// ReadValue returns null for type codes it does not decode, and such properties are
			// dropped.
			if (value == null)
			{
				continue;
			}
			// The name is looked up by the unmasked id and stays null when the dictionary has no
			// entry for it.
			string name = (string)names[entry.X];
			properties.Add(new NamedProperty(entry.X, name, value));
		}
	}
	[System.Runtime.CompilerServices.SpecialName]
	public RtfEntryList Properties()
	{
		return properties;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public Guid FormatId()
	{
		return formatId;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public int CodePage()
	{
		return codePage;
	}
	private static int FindOffset(ArrayList offsets, int id)
	{
		for (int i = 0; i < offsets.Count; i++)
		{
			IntPoint entry = (IntPoint)offsets[i];
			if (entry.X == id)
			{
				return entry.Y;
			}
		}
		return -1;
	}
	public byte[] ToByteArray()
	{
		MemoryStream stream = new MemoryStream();
		BinaryWriter writer = new BinaryWriter(stream);
		// The reserved space is 8 bytes for size and count plus 8 per table entry. The 16 covers
		// those 8 bytes and the code page entry, so 3 properties give 16 + 24 = 40 bytes, and 48
		// with a dictionary.
		int headerSize = 16 + 8 * properties.get_Count();
		// A dictionary is written when the property list reports a marked entry or the format id
		// is NullFormatId, and it adds one table entry.
		bool hasDictionary = properties.HasMarkedEntry() || formatId.Equals(NullFormatId);
		if (hasDictionary)
		{
			headerSize += 8;
		}
		stream.Position = headerSize;
		ArrayList entries = new ArrayList();
		if (hasDictionary)
		{
			entries.Add(new IntPoint(0, (int)stream.Position));
			WriteDictionary(writer, properties, codePage);
		}
		entries.Add(new IntPoint(1, (int)stream.Position));
		// The code page is written as a short so that the reading constructor sees a short value.
		WriteValue(writer, (object)(short)codePage, codePage, true);
		for (int i = 0; i < properties.get_Count(); i++)
		{
			NamedProperty property = properties.get_Item(i);
			entries.Add(new IntPoint(property.Id, (int)stream.Position));
			WriteValue(writer, property.Value, codePage, true);
		}
		// Seeks back to fill the reserved header only now, since the total length and every offset
		// are known only after all values are written.
		stream.Position = 0;
		writer.Write((int)stream.Length);
		writer.Write(entries.Count);
		for (int i = 0; i < entries.Count; i++)
		{
			IntPoint entry = (IntPoint)entries[i];
			entry.Write(writer);
		}
		return stream.ToArray();
	}
	private static void ReadDictionary(BinaryReader reader, Hashtable names, int codePage)
	{
		// Stops at the first empty name and keeps the pairs read so far.
		int count = reader.ReadInt32();
		for (int i = 0; i < count; i++)
		{
			int id = reader.ReadInt32();
			string name = ReadString(reader, codePage);
			if (StringHelper.HasText(name))
			{
				names.Add(id, name);
			}
			else
			{
				return;
			}
		}
	}
	private static void WriteDictionary(BinaryWriter writer, RtfEntryList properties, int codePage)
	{
		// The count comes from CountMarked, while the loop writes only properties whose names have
		// text.
		writer.Write(properties.CountMarked());
		for (int i = 0; i < properties.get_Count(); i++)
		{
			NamedProperty property = properties.get_Item(i);
			if (!property.HasName())
			{
				continue;
			}
			writer.Write(property.Id);
			WriteString(writer, property.Name, codePage);
		}
	}
	private static object ReadValue(BinaryReader reader, int codePage)
	{
		// Each value starts with a 4-byte VarEnum type code that selects how the following bytes
		// are read.
		VarEnum vt = (VarEnum)reader.ReadInt32();
		switch (vt)
		{
		case VarEnum.VT_I2:
			return reader.ReadInt16();
		case VarEnum.VT_I4:
			return reader.ReadInt32();
		case VarEnum.VT_R4:
			// VT_R4 returns null without reading its payload.
			return null;
		case VarEnum.VT_R8:
			return reader.ReadDouble();
		case VarEnum.VT_BOOL:
			// Any nonzero VARIANT_BOOL is read as true.
			return reader.ReadInt16() != 0;
		case VarEnum.VT_UI4:
			return reader.ReadUInt32();
		case VarEnum.VT_LPSTR:
			return ReadAnsiString(reader, codePage);
		case VarEnum.VT_LPWSTR:
		{
			string text = ReadUnicodeString(reader);
			// UTF-16 strings are padded to a 4-byte boundary, so the reader skips the padding.
			StringHelper.Align(reader.BaseStream, 4);
			return text;
		}
		case VarEnum.VT_FILETIME:
		{
			long ticks = reader.ReadInt64();
			// A FILETIME of 0 (or a negative one) becomes DateTime.MinValue, matching WriteValue,
			// which writes 0 for MinValue.
			if (ticks > DateTime.MinValue.Ticks)
			{
				DateTime maxValue = DateTime.MaxValue;
				if (ticks <= maxValue.Ticks)
				{
					return FromFileTime(ticks, BookmarkStart.b("", 3));
				}
			}
			return DateTime.MinValue;
		}
		case VarEnum.VT_BLOB:
		{
			int length = reader.ReadInt32();
			// A length that is negative or longer than the bytes left in the stream reads as an
			// empty blob.
			if (!CanReadItems(reader, length, 1))
			{
				length = 0;
			}
			byte[] data = reader.ReadBytes(length);
			return data;
		}
		case VarEnum.VT_VECTOR | VarEnum.VT_VARIANT:
			return ReadVariantVector(reader, codePage);
		case VarEnum.VT_VECTOR | VarEnum.VT_LPSTR:
		{
			// An ANSI string vector in a UTF-16 section is decoded with code page 1252.
			int vectorCodePage = ((codePage == 1200) ? 1252 : codePage);
			return ReadStringVector(reader, vectorCodePage);
		}
		case VarEnum.VT_VECTOR | VarEnum.VT_LPWSTR:
			return ReadStringVector(reader, codePage);
		default:
			return null;
		}
	}
	private static bool CanReadItems(BinaryReader reader, int count, int itemSize)
	{
		long remaining = reader.BaseStream.Length - reader.BaseStream.Position;
		// The product is computed in long so that a large count, such as 0x40000000 items of 4
		// bytes, cannot overflow int and pass the check.
		return count >= 0 && (long)count * itemSize <= remaining;
	}
	private static string[] ReadStringVector(BinaryReader reader, int codePage)
	{
		int count = reader.ReadInt32();
		// Each string holds at least a 4-byte length prefix, so 4 bytes per item is the lower
		// bound used for the check.
		if (!CanReadItems(reader, count, 4))
		{
			count = 0;
		}
		string[] items = new string[count];
		for (int i = 0; i < count; i++)
		{
			items[i] = ReadString(reader, codePage);
		}
		return items;
	}
	private static object[] ReadVariantVector(BinaryReader reader, int codePage)
	{
		int count = reader.ReadInt32();
		if (!CanReadItems(reader, count, 4))
		{
			count = 0;
		}
		object[] items = new object[count];
		for (int i = 0; i < count; i++)
		{
			int itemType = reader.ReadInt32();
			// Peeks at the item type and rewinds so that ReadValue can read the type code itself.
			reader.BaseStream.Position -= 4;
			if ((itemType & (int)VarEnum.VT_VECTOR) != 0)
			{
				// A nested vector makes the whole vector unreadable and returns null.
				return null;
			}
			items[i] = ReadValue(reader, codePage);
		}
		bool flag = true;
		for (int i = 0; i < items.Length; i++)
		{
			object item = items[i];
			// The vector is kept only when it alternates string and positive int, such as
			// {"Title", 2, "Headings", 3}. Any other pattern makes the result null.
			flag &= ((!StringHelper.IsOdd(i)) ? (item is string) : (item is int && (int)item > 0));
		}
		return (!flag) ? null : items;
	}
	private static void WriteValue(BinaryWriter writer, object value, int codePage, bool align)
	{
		if (value is int)
		{
			// Type codes are VarEnum values: 3 VT_I4, 30 VT_LPSTR, 31 VT_LPWSTR, 2 VT_I2, 11
			// VT_BOOL, 19 VT_UI4, 4108 vector of VT_VARIANT, 64 VT_FILETIME, 65 VT_BLOB, 5 VT_R8,
			// and 4126/4127 vectors of VT_LPSTR/VT_LPWSTR.
			writer.Write(3);
			writer.Write((int)value);
		}
		else if (value is string)
		{
			if (codePage != 1200)
			{
				writer.Write(30);
			}
			else
			{
				writer.Write(31);
			}
			WriteString(writer, (string)value, codePage);
		}
		else if (value is short)
		{
			writer.Write(2);
			writer.Write((short)value);
		}
		else if (value is bool)
		{
			writer.Write(11);
			bool flag = (bool)value;
			// True is written as -1, the VARIANT_BOOL form, and false as 0.
			writer.Write(((!flag) ? ((short)0) : ((short)(-1))));
		}
		else if (value is uint)
		{
			writer.Write(19);
			writer.Write((uint)value);
		}
		else if (value is object[])
		{
			writer.Write(4108);
			object[] items = (object[])value;
			writer.Write(items.Length);
			for (int i = 0; i < items.Length; i++)
			{
				object item = items[i];
				// Items of a variant vector are written unaligned; only top-level values get
				// padded.
				WriteValue(writer, item, codePage, false);
			}
		}
		else if (value is System.DateTime)
		{
			writer.Write(64);
			System.DateTime dateTime = (System.DateTime)value;
			if (dateTime != DateTime.MinValue)
			{
				writer.Write(ToFileTime(dateTime, BookmarkStart.b("", 15)));
			}
			else
			{
				writer.Write(0L);
			}
		}
		else if (value is byte[])
		{
			writer.Write(65);
			byte[] data = (byte[])value;
			writer.Write(data.Length);
			writer.Write(data);
		}
		else if (value is double)
		{
			writer.Write(5);
			writer.Write((double)value);
		}
		else if (value is string[])
		{
			if (codePage != 1200)
			{
				writer.Write(4126);
			}
			else
			{
				writer.Write(4127);
			}
			string[] items = (string[])value;
			writer.Write(items.Length);
			foreach (string item in items)
			{
				WriteString(writer, item, codePage);
			}
		}
		else
		{
			// Values of any other type cannot be written and throw.
			throw new NotSupportedException(BookmarkStart.b("", 15));
		}
		if (align)
		{
			StringHelper.Align(writer.BaseStream, 4);
		}
	}
	private static string ReadAnsiString(BinaryReader reader, int codePage)
	{
		int length = reader.ReadInt32();
		if (!StringHelper.CanRead(reader, length))
		{
			length = 0;
		}
		byte[] bytes = reader.ReadBytes(length);
		string text = System.Text.Encoding.GetEncoding(codePage).GetString(bytes, 0, length);
		// The length includes the trailing null that WriteAnsiString appends, so trailing '\0'
		// characters are trimmed after decoding.
		return text.TrimEnd(new char[1]);
	}
	private static void WriteAnsiString(BinaryWriter writer, string text, int codePage)
	{
		// The terminator is added before encoding, so the written length counts it.
		text += '\0';
		byte[] bytes = System.Text.Encoding.GetEncoding(codePage).GetBytes(text);
		writer.Write(bytes.Length);
		writer.Write(bytes);
	}
	private static string ReadUnicodeString(BinaryReader reader)
	{
		int charCount = reader.ReadInt32();
		if (!CanReadItems(reader, charCount, 2))
		{
			charCount = 0;
		}
		byte[] bytes = reader.ReadBytes(charCount * 2);
		// The count is in characters including the terminator: "Hi" is stored as 3, so 6 bytes are
		// read and the first 4 are decoded.
		return System.Text.Encoding.Unicode.GetString(bytes, 0, Math.Max(bytes.Length - 2, 0));
	}
	private static void WriteUnicodeString(BinaryWriter writer, string text)
	{
		// Mirrors ReadUnicodeString by writing a count of Length + 1 and then a 2-byte terminator.
		writer.Write(text.Length + 1);
		writer.Write(System.Text.Encoding.Unicode.GetBytes(text));
		writer.Write((short)0);
	}
	private static string ReadString(BinaryReader reader, int codePage)
	{
		string text;
		if (codePage == 1200)
		{
			text = ReadUnicodeString(reader);
			StringHelper.Align(reader.BaseStream, 4);
		}
		else
		{
			text = ReadAnsiString(reader, codePage);
		}
		return text;
	}
	private static void WriteString(BinaryWriter writer, string text, int codePage)
	{
		if (codePage == 1200)
		{
			WriteUnicodeString(writer, text);
			StringHelper.Align(writer.BaseStream, 4);
		}
		else
		{
			WriteAnsiString(writer, text, codePage);
		}
	}
	public static System.DateTime FromFileTime(long fileTime, string paramName)
	{
		if (fileTime < 0)
		{
			throw new ArgumentOutOfRangeException(paramName);
		}
		// Adds FileTimeEpochTicks to turn a FILETIME count into DateTime ticks, with the result
		// marked as UTC.
		long ticks = fileTime + 504911232000000000L;
		return new System.DateTime(ticks, DateTimeKind.Utc);
	}
	public static long ToFileTime(System.DateTime dateTime, string paramName)
	{
		// Dates whose ticks are below FileTimeEpochTicks would give a negative FILETIME and throw.
		long fileTime = dateTime.Ticks - 504911232000000000L;
		if (fileTime < 0)
		{
			throw new ArgumentOutOfRangeException(paramName);
		}
		return fileTime;
	}
	static OlePropertySet()
	{
		// All three format ids are built at type load from the same string id.
		int stringId = 14;
		SummaryFormatId = new Guid(BookmarkStart.b("", stringId));
		DocumentSummaryFormatId = new Guid(BookmarkStart.b("", stringId));
		NullFormatId = new Guid(BookmarkStart.b("", stringId));
	}
}
