using System;
using System.Drawing.Printing;
using System.IO;
using System.Text;
using System.Collections;
using System.Runtime.InteropServices;

internal class RecordTableSerializer
{
	internal static Guid StorageClassGuid;

	internal static Guid FileFormatGuid;

	internal static Guid SummaryInfoGuid;

	private Guid ownerGuid;

	private SheetEntryList entries = new SheetEntryList();

	private const int HeaderSize = 8;

	private const int EntrySize = 8;

	private const short DefaultCodePage = 1252;

	private const short UnicodeCodePage = 1200;

	private const int Alignment = 4;

	private const int DictionaryPropertyId = 0;

	private const int CodePagePropertyId = 1;

	internal RecordTableSerializer(Guid owner)
	{
		ownerGuid = owner;
	}

	internal RecordTableSerializer(Guid owner, BinaryReader reader)
	{
		ownerGuid = owner;
		long position = reader.BaseStream.Position;
		reader.ReadInt32();
		int id = reader.ReadInt32();
		KeyedItemList pairs = new KeyedItemList();
		for (int i = 0; i < id; i++)
		{
			pairs.Add(new IntPair(reader));
		}
		int num = 1252;
		int num2 = pairs.IndexOfKey(1);
		if (num2 != -1)
		{
			reader.BaseStream.Position = position + num2;
			short num3 = (short)ReadValue(reader, 0);
			num = (ushort)num3;
		}
		Hashtable hashtable = new Hashtable();
		int num4 = pairs.IndexOfKey(0);
		if (num4 != -1)
		{
			reader.BaseStream.Position = position + num4;
			ReadDictionary(reader, hashtable, num);
		}
		for (int j = 0; j < pairs.Count; j++)
		{
			int propertyId = pairs[j].First;
			if (propertyId != 0 && propertyId != 1)
			{
				reader.BaseStream.Position = position + pairs[j].Second;
				object obj = ReadValue(reader, num);
				if (obj != null)
				{
					string text = (string)hashtable[propertyId];
					entries.Add(new TagInfo(propertyId, text, obj));
				}
			}
		}
	}

	internal byte[] ToBytes()
	{
		MemoryStream memoryStream = new MemoryStream();
		BinaryWriter binaryWriter = new BinaryWriter(memoryStream, Encoding.Unicode);
		int num = 8 + 8 * entries.Count;
		if (entries.ContainsFlagged)
		{
			num += 8;
		}
		num += 8;
		memoryStream.Position = num;
		KeyedItemList pairs = new KeyedItemList();
		if (entries.ContainsFlagged)
		{
			pairs.Add(new IntPair(0, (int)memoryStream.Position));
			WriteDictionary(binaryWriter, entries);
		}
		pairs.Add(new IntPair(1, (int)memoryStream.Position));
		WriteValue(binaryWriter, (short)1200);
		for (int j = 0; j < entries.Count; j++)
		{
			TagInfo entry = entries[j];
			pairs.Add(new IntPair(entry.Id, (int)memoryStream.Position));
			WriteValue(binaryWriter, entry.Value);
		}
		memoryStream.Position = 0L;
		binaryWriter.Write((int)memoryStream.Length);
		binaryWriter.Write(pairs.Count);
		for (int i = 0; i < pairs.Count; i++)
		{
			pairs[i].WriteTo(binaryWriter);
		}
		return memoryStream.ToArray();
	}

	internal SheetEntryList Entries()
	{
		return entries;
	}

	internal Guid OwnerGuid()
	{
		return ownerGuid;
	}

	private static void ReadDictionary(BinaryReader reader, Hashtable names, int codePage)
	{
		int num = reader.ReadInt32();
		for (int i = 0; i < num; i++)
		{
			int num2 = reader.ReadInt32();
			string text;
			if (codePage == 1200)
			{
				text = ReadUnicodeString(reader);
				Utilities.AlignStreamPosition(reader.BaseStream, 4);
			}
			else
			{
				text = ReadCodePageString(reader, codePage);
			}
			if (names[num2] != null)
			{
				names[num2] = text;
			}
			else
			{
				names.Add(num2, text);
			}
		}
	}

	private static void WriteDictionary(BinaryWriter writer, SheetEntryList list)
	{
		writer.Write(list.CountFlagged);
		for (int i = 0; i < list.Count; i++)
		{
			TagInfo entry = list[i];
			if (entry.HasName())
			{
				writer.Write(entry.Id);
				WriteUnicodeString(writer, entry.Name);
				Utilities.AlignStreamPosition(writer.BaseStream, 4);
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
		case VarEnum.VT_UI4:
			return reader.ReadUInt32();
		case VarEnum.VT_R4:
			return null;
		case VarEnum.VT_R8:
			return reader.ReadDouble();
		case VarEnum.VT_BOOL:
			return reader.ReadInt16() != 0;
		case VarEnum.VT_FILETIME:
			try
			{
				long num = reader.ReadInt64();
				DateTime result;
				if (num != 0)
				{
					result = Utilities.FromEpochTicks(num, "file toImage time stamps are UTC");
				}
				else
				{
					result = DateTime.MinValue;
				}
				return result;
			}
			catch (Exception)
			{
				DateTime result = DateTime.Now;
				return result;
			}
		case VarEnum.VT_LPSTR:
			return ReadCodePageString(reader, codePage);
		case VarEnum.VT_LPWSTR:
			return ReadUnicodeString(reader);
		case VarEnum.VT_BLOB:
		{
			int num2 = AvailableLength(reader.BaseStream, reader.ReadInt32());
			byte[] result = reader.ReadBytes(num2);
			return result;
		}
		default:
			return null;
		}
	}

	private static void WriteValue(BinaryWriter writer, object value)
	{
		if (value is bool)
		{
			writer.Write(11);
			bool flag = (bool)value;
			writer.Write((short)(flag ? (-1) : 0));
		}
		else if (value is int)
		{
			writer.Write(3);
			writer.Write(Convert.ToInt32(value));
		}
		else if (value is short)
		{
			writer.Write(2);
			writer.Write(Convert.ToInt16(value));
		}
		else if (value is double)
		{
			writer.Write(5);
			writer.Write(Convert.ToDouble(value));
		}
		else if (value is uint)
		{
			writer.Write(19);
			writer.Write(Convert.ToUInt32(value));
		}
		else if (value is byte[])
		{
			writer.Write(65);
			byte[] array = (byte[])value;
			writer.Write(array.Length);
			writer.Write(array);
		}
		else if (value is DateTime)
		{
			DateTime dateTime = Convert.ToDateTime(value);
			writer.Write(64);
			if (dateTime != DateTime.MinValue)
			{
				writer.Write(Utilities.ToEpochTicks(dateTime, "file toImage time stamps are UTC"));
			}
			else
			{
				writer.Write(0L);
			}
		}
		else if (value is string)
		{
			writer.Write(31);
			WriteUnicodeString(writer, Convert.ToString(value));
		}
		else
		{
			throw new NotSupportedException("file toImage value type is not supported");
		}
		Utilities.AlignStreamPosition(writer.BaseStream, 4);
	}

	private static string ReadCodePageString(BinaryReader reader, int codePage)
	{
		int num = AvailableLength(reader.BaseStream, reader.ReadInt32());
		byte[] bytes = reader.ReadBytes(num);
		return Encoding.GetEncoding(codePage).GetString(bytes, 0, bytes.Length).Replace("\0", "");
	}

	private static string ReadUnicodeString(BinaryReader reader)
	{
		int num = AvailableLength(reader.BaseStream, (long)reader.ReadInt32() * 2);
		byte[] bytes = reader.ReadBytes(num);
		return Encoding.Unicode.GetString(bytes, 0, Math.Max(bytes.Length - 2, 0));
	}

	private static int AvailableLength(Stream stream, long length)
	{
		long available = Math.Max(stream.Length - stream.Position, 0L);
		if (length < 0)
		{
			return 0;
		}
		return (int)Math.Min(length, available);
	}

	private static void WriteUnicodeString(BinaryWriter writer, string text)
	{
		writer.Write(text.Length + 1);
		byte[] bytes = Encoding.Unicode.GetBytes(text);
		writer.Write(bytes);
		writer.Write((short)0);
	}

	static RecordTableSerializer()
	{
		StorageClassGuid = new Guid("02d5cdd3-8c23-1068-b229-00aa003d7379");
		FileFormatGuid = new Guid("d5cdd505-2e9c-101b-9397-08002b2cf9ae");
		SummaryInfoGuid = new Guid("d5cdd502-2e9c-101b-9397-08002b2cf9ae");
	}
}
