/*
 * Reads and writes one section of a binary property set: a size and an entry count, a table of
 * id/offset pairs, then typed values at those offsets. The reading constructor first decodes the
 * code page entry (id 1), then the id-to-name dictionary (id 0), and finally every other value,
 * because string decoding for the last two depends on the code page. Serialize works the other way
 * round. It skips past a reserved header, writes the values while recording their offsets, then
 * rewinds and fills in the header. Names and values end up in a shared PropertyCollection.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

internal class PropertySet
{
	private const short DefaultCodePage = 1252;
	private const short UnicodeCodePage = 1200;
	private const int Alignment = 4;
	private const int DictionaryPropertyId = 0;
	private const int CodePagePropertyId = 1;
	private const int FirstNamedPropertyId = 2;
	private const int MaxPropertyId = int.MaxValue;
	private const int LocalePropertyId = int.MinValue;
	private const int BehaviorPropertyId = -2147483645;
	public static readonly Guid FirstFormatId =
		new Guid("89B1E9F05232439cA708238E18EDCEA5");
	public static readonly Guid SecondFormatId =
		new Guid("F29F85E0427348ec92F7617FA23BBCB5");
	public static readonly Guid ThirdFormatId =
		new Guid("D5CDD505-2E9C-101B-9397-08002B2CF9AE");
	private readonly int codePage;

	private readonly PropertyCollection properties;
	private Guid formatId = Guid.Empty;

	private PropertySet(Guid formatId)
	{
		this.formatId = formatId;
		this.properties = new PropertyCollection();
	}

	/// <summary>
	/// Rejects zero and negative code pages. UnicodeCodePage (1200) selects UTF-16 strings on
	/// write, and any other value selects Encoding.GetEncoding bytes.
	/// </summary>
	public PropertySet(Guid formatId, int codePage) : this(formatId)
	{
		if (codePage <= 0)
		{
			throw new ArgumentOutOfRangeException("code");
		}
		this.codePage = codePage;
	}

	/// <summary>
	/// Expects the reader at the start of a section. Each offset read from the table is added to
	/// start, so the section can sit anywhere in the stream.
	/// </summary>
	public PropertySet(Guid formatId, BinaryReader reader) : this(formatId)
	{
		long start = reader.BaseStream.Position;
		// This is the section size written by Serialize, and it is read only to move past it.
		reader.ReadInt32();
		int count = reader.ReadInt32();
		ArrayList entries = new ArrayList();
		for (int i = 0; i < count; i++)
		{
			// The whole table is read before any value, because the code page and dictionary
			// entries may appear anywhere in it.
			entries.Add(new PropertyEntry(reader));
		}
		this.codePage = DefaultCodePage;
		int codePageOffset = FindOffset(entries, CodePagePropertyId);
		if (codePageOffset != -1)
		{
			reader.BaseStream.Position = start + codePageOffset;
			// The code page argument is 0 here because only a VT_I2 value is kept, and that type
			// needs no string decoding.
			object codePageValue = ReadValue(reader, 0);
			if (codePageValue is short)
			{
				short shortCodePage = (short)codePageValue;
				// The short is widened as unsigned, so a stored -536 becomes 65000 rather than a
				// negative code page.
				this.codePage = (int)shortCodePage & 65535;
			}
		}
		Hashtable names = new Hashtable();
		int dictionaryOffset = FindOffset(entries, DictionaryPropertyId);
		if (dictionaryOffset != -1)
		{
			reader.BaseStream.Position = start + dictionaryOffset;
			ReadDictionary(reader, names, this.codePage);
		}
		for (int j = 0; j < entries.Count; j++)
		{
			PropertyEntry entry = (PropertyEntry)entries[j];
			// The masked id decides which entries are values. Ids 0 and 1 were already consumed
			// above and are skipped.
			long id = entry.amuq & 268435455L;
			if (id >= FirstNamedPropertyId && id <= MaxPropertyId)
			{
				reader.BaseStream.Position = start + entry.amur;
				object value = ReadValue(reader, this.codePage);
				// Types that ReadValue does not handle, and variant vectors that fail validation,
				// come back as null and are dropped.
				if (value != null)
				{
					// The lookup uses the unmasked amuq. A Hashtable returns null for a missing
					// key, so unnamed properties get a null name.
					string name = (string)names[entry.amuq];
					this.properties.oum(new NamedEntry2(entry.amuq, name, value));
				}
			}
		}
	}

	public PropertyCollection GetProperties()
	{
		return this.properties;
	}

	public Guid GetFormatId()
	{
		return this.formatId;
	}

	public int GetCodePage()
	{
		return this.codePage;
	}

	/// <summary>
	/// Matches amuq exactly against the id and returns the first amur found, or -1 when no entry
	/// has that id.
	/// </summary>
	private static int FindOffset(ArrayList entries, int id)
	{
		for (int i = 0; i < entries.Count; i++)
		{
			PropertyEntry entry = (PropertyEntry)entries[i];
			if (entry.amuq == id)
			{
				return entry.amur;
			}
		}

		return -1;
	}

	public byte[] Serialize()
	{
		MemoryStream memoryStream = new MemoryStream();
		BinaryWriter writer = new BinaryWriter(memoryStream);
		// The reservation counts 8 bytes per table entry. For 3 properties plus a dictionary it is
		// 16 + 24 + 8 = 48, which covers the size, the count and five entries.
		int headerSize = 16 + 8 * this.properties.oun();
		bool hasDictionary = this.properties.oum() || this.formatId.Equals(PropertySet.ThirdFormatId);
		if (hasDictionary)
		{
			headerSize += 8;
		}
		memoryStream.Position = (long)headerSize;
		ArrayList entries = new ArrayList();
		if (hasDictionary)
		{
			entries.Add(new PropertyEntry(DictionaryPropertyId, (int)memoryStream.Position));
			WriteDictionary(writer, this.properties, this.codePage);
		}
		entries.Add(new PropertyEntry(CodePagePropertyId, (int)memoryStream.Position));
		// The code page is always written as a VT_I2 value, which is the type the reading
		// constructor accepts.
		WriteValue(writer, (short)this.codePage, this.codePage, true);
		for (int i = 0; i < this.properties.oun(); i++)
		{
			NamedEntry2 property = this.properties.oum(i);
			entries.Add(new PropertyEntry(property.Id, (int)memoryStream.Position));
			WriteValue(writer, property.asys, this.codePage, true);
		}
		// Goes back to offset 0 only after every value is written, so the size written next is the
		// final stream length.
		memoryStream.Position = 0L;
		writer.Write((int)memoryStream.Length);
		writer.Write(entries.Count);
		for (int i = 0; i < entries.Count; i++)
		{
			PropertyEntry entry = (PropertyEntry)entries[i];
			entry.amus(writer);
		}

		return memoryStream.ToArray();
	}

	private static void ReadDictionary(BinaryReader reader, Hashtable names, int codePage)
	{
		int count = reader.ReadInt32();
		for (int i = 0; i < count; i++)
		{
			int id = reader.ReadInt32();
			string text = PropertySet.ReadString(reader, codePage);
			// Reading stops at the first name rejected by StringUtil.aaxq, and later dictionary
			// entries are left unread. A duplicate id makes Hashtable.Add throw.
			if (!StringUtil.aaxq(text))
			{
				return;
			}
			names.Add(id, text);
		}
	}

	private static void WriteDictionary(BinaryWriter writer, PropertyCollection collection, int codePage)
	{
		// The count comes from ouo(), while only entries with IsValidName are written after it.
		writer.Write(collection.ouo());
		for (int i = 0; i < collection.oun(); i++)
		{
			NamedEntry2 entry = collection.oum(i);
			if (entry.IsValidName)
			{
				writer.Write(entry.Id);
				PropertySet.WriteString(writer, entry.asyr, codePage);
			}
		}
	}

	private static object ReadValue(BinaryReader reader, int codePage)
	{
		VarEnum varEnum = (VarEnum)reader.ReadInt32();
		switch (varEnum)
		{
		case VarEnum.VT_I2:
			return reader.ReadInt16();
		case VarEnum.VT_I4:
			return reader.ReadInt32();
		case VarEnum.VT_R8:
			return reader.ReadDouble();
		case VarEnum.VT_BOOL:
			// Any nonzero short reads as true. WriteValue stores true as -1.
			return reader.ReadInt16() != 0;
		case VarEnum.VT_UI4:
			return reader.ReadUInt32();
		case VarEnum.VT_LPSTR:
			return PropertySet.ReadAnsiString(reader, codePage);
		case VarEnum.VT_LPWSTR:
		{
			string text = PropertySet.ReadUnicodeString(reader);
			StringUtil.aaxm(reader.BaseStream, Alignment);
			return text;
		}
		case VarEnum.VT_FILETIME:
		{
			long ticks = reader.ReadInt64();
			// A raw value of 0 falls in this range, so it reads back as DateTime.MinValue. This
			// matches WriteValue writing 0 for MinValue.
			if (ticks <= DateTime.MinValue.Ticks || ticks > DateTime.MaxValue.Ticks)
			{
				return DateTime.MinValue;
			}
			return ValueConverter.alcz(ticks, "");
		}
		case VarEnum.VT_BLOB:
		{
			int length = PropertySet.ReadCount(reader, 1);
			return reader.ReadBytes(length);
		}
		case VarEnum.VT_VECTOR | VarEnum.VT_VARIANT:
			return PropertySet.ReadVariantVector(reader, codePage);
		case VarEnum.VT_VECTOR | VarEnum.VT_LPSTR:
			// ANSI string vectors cannot be decoded as UTF-16, so a Unicode section falls back to
			// DefaultCodePage for them.
			return PropertySet.ReadStringVector(reader, codePage == UnicodeCodePage ? DefaultCodePage : codePage);
		case VarEnum.VT_VECTOR | VarEnum.VT_LPWSTR:
			return PropertySet.ReadStringVector(reader, codePage);
		default:
			return null;
		}
	}

	private static int ReadCount(BinaryReader reader, int elementSize)
	{
		int count = reader.ReadInt32();
		Stream stream = reader.BaseStream;
		// Rejects negative counts and counts larger than the remaining bytes allow. With 10 bytes
		// left and elementSize 4, the largest accepted count is 2.
		if (count < 0 || count > (stream.Length - stream.Position) / elementSize)
		{
			throw new InvalidDataException();
		}
		return count;
	}

	private static string[] ReadStringVector(BinaryReader reader, int codePage)
	{
		int count = PropertySet.ReadCount(reader, 4);
		string[] array = new string[count];
		for (int i = 0; i < count; i++)
		{
			array[i] = PropertySet.ReadString(reader, codePage);
		}

		return array;
	}

	private static object[] ReadVariantVector(BinaryReader reader, int codePage)
	{
		int count = PropertySet.ReadCount(reader, 4);
		object[] array = new object[count];
		for (int i = 0; i < array.Length; i++)
		{
			array[i] = PropertySet.ReadValue(reader, codePage);
		}
		bool isValid = true;
		for (int i = 0; i < array.Length; i++)
		{
			object obj = array[i];
			// StringUtil.aaxl(i) picks, per index, whether the element must be a positive int or a
			// string. One mismatch makes the whole vector null.
			isValid = (isValid && (StringUtil.aaxl((long)i) ? (obj is int && (int)obj > 0) : (obj is string)));
		}

		return (!isValid) ? null : array;
	}

	/// <summary>
	/// Only top-level values pass pad as true. Elements of a variant vector are written with no
	/// StringUtil.aaxm call after each one.
	/// </summary>
	private static void WriteValue(BinaryWriter writer, object value, int codePage, bool pad)
	{
		if (value is string)
		{
			if (codePage != UnicodeCodePage)
			{
				writer.Write((int)VarEnum.VT_LPSTR);
			}
			else
			{
				writer.Write((int)VarEnum.VT_LPWSTR);
			}
			PropertySet.WriteString(writer, (string)value, codePage);
		}
		else if (value is short)
		{
			writer.Write((int)VarEnum.VT_I2);
			writer.Write((short)value);
		}
		else if (value is int)
		{
			writer.Write((int)VarEnum.VT_I4);
			writer.Write((int)value);
		}
		else if (value is uint)
		{
			writer.Write((int)VarEnum.VT_UI4);
			writer.Write((uint)value);
		}
		else if (value is double)
		{
			writer.Write((int)VarEnum.VT_R8);
			writer.Write((double)value);
		}
		else if (value is bool)
		{
			writer.Write((int)VarEnum.VT_BOOL);
			writer.Write((short)(((bool)value) ? -1 : 0));
		}
		else if (value is DateTime)
		{
			writer.Write((int)VarEnum.VT_FILETIME);
			DateTime dateTime = (DateTime)value;
			if (dateTime != DateTime.MinValue)
			{
				writer.Write(ValueConverter.alcz(dateTime, ""));
			}
			else
			{
				writer.Write(0L);
			}
		}
		else if (value is byte[])
		{
			writer.Write((int)VarEnum.VT_BLOB);
			byte[] bytes = (byte[])value;
			writer.Write(bytes.Length);
			writer.Write(bytes);
		}
		else if (value is string[])
		{
			if (codePage != UnicodeCodePage)
			{
				writer.Write((int)(VarEnum.VT_VECTOR | VarEnum.VT_LPSTR));
			}
			else
			{
				writer.Write((int)(VarEnum.VT_VECTOR | VarEnum.VT_LPWSTR));
			}
			string[] strings = (string[])value;
			writer.Write(strings.Length);
			for (int i = 0; i < strings.Length; i++)
			{
				string text = strings[i];
				PropertySet.WriteString(writer, text, codePage);
			}
		}
		else if (value is object[])
		{
			writer.Write((int)(VarEnum.VT_VECTOR | VarEnum.VT_VARIANT));
			object[] array = (object[])value;
			writer.Write(array.Length);
			for (int i = 0; i < array.Length; i++)
			{
				object obj = array[i];
				PropertySet.WriteValue(writer, obj, codePage, false);
			}
		}
		else
		{
			// Null and any type not listed above end up here.
			throw new NotSupportedException("");
		}
		if (pad)
		{
			StringUtil.aaxm(writer.BaseStream, Alignment);
		}
	}

	private static string ReadAnsiString(BinaryReader reader, int codePage)
	{
		int length = reader.ReadInt32();
		// When StringUtil.aaxl rejects the length, an empty string is returned instead.
		if (!StringUtil.aaxl(reader, length))
		{
			length = 0;
		}
		byte[] bytes = reader.ReadBytes(length);
		string result = Encoding.GetEncoding(codePage).GetString(bytes, 0, length);
		// new char[1] holds a single '\0', so trailing terminator characters are removed.
		return result.TrimEnd(new char[1]);
	}

	private static void WriteAnsiString(BinaryWriter writer, string text, int codePage)
	{
		// The terminator is appended before encoding, so the written length counts it in bytes.
		text += '\0';
		byte[] bytes = Encoding.GetEncoding(codePage).GetBytes(text);
		writer.Write(bytes.Length);
		writer.Write(bytes);
	}

	private static string ReadUnicodeString(BinaryReader reader)
	{
		// The count is in UTF-16 code units. For "ab" the stored count is 3, so 6 bytes are read
		// and the first 4 are decoded. Math.Max keeps a count of 0 from giving a negative length.
		int length = PropertySet.ReadCount(reader, 2) * 2;
		byte[] bytes = reader.ReadBytes(length);
		return Encoding.Unicode.GetString(bytes, 0, Math.Max(length - 2, 0));
	}

	private static void WriteUnicodeString(BinaryWriter writer, string text)
	{
		// The count is the UTF-16 code units plus one for the zero short written after the text.
		writer.Write(text.Length + 1);
		writer.Write(Encoding.Unicode.GetBytes(text));
		writer.Write((short)0);
	}

	private static string ReadString(BinaryReader reader, int codePage)
	{
		// Only the Unicode path calls StringUtil.aaxm after the string. ANSI strings are read back
		// to back.
		if (codePage == UnicodeCodePage)
		{
			string text = PropertySet.ReadUnicodeString(reader);
			StringUtil.aaxm(reader.BaseStream, Alignment);
			return text;
		}
		return PropertySet.ReadAnsiString(reader, codePage);
	}

	private static void WriteString(BinaryWriter writer, string text, int codePage)
	{
		if (codePage == UnicodeCodePage)
		{
			PropertySet.WriteUnicodeString(writer, text);
			StringUtil.aaxm(writer.BaseStream, Alignment);
			return;
		}
		PropertySet.WriteAnsiString(writer, text, codePage);
	}
}
