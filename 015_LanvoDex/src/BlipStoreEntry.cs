/*
 * Reads and writes one blip store entry as a fixed sequence: header, two blip types, a 16-byte
 * uid, flags, three unsigned sizes, a skipped byte, a name length, two padding bytes, a UTF-16
 * name and an optional blip. ReadFrom and WriteEntry must keep the same field order. On write the
 * header is rebuilt from the CreateHeader template, and a payload that wraps another entry is
 * written by recursion.
 */
using System.IO;
using System.Text;
using LanvoDex.General.Paper.Word.Doc.Structures.ODRAW;

internal class BlipStoreEntry : DrawingRecord
{
	private Msobliptype primaryBlipType;
	private Msobliptype secondaryBlipType;
	private long dataLength;
	private BlipRecord payload;
	private long trailerSize;
	private string name = "";
	private byte[] uid;
	private RecordData header = new RecordData();
	private long tagLength;
	private int flags;
	private byte[] extraBytes;

	internal Msobliptype PrimaryBlipType
	{
		get { return primaryBlipType; }
		set { primaryBlipType = value; }
	}

	internal Msobliptype SecondaryBlipType
	{
		get { return secondaryBlipType; }
		set { secondaryBlipType = value; }
	}

	internal long DataLength
	{
		get { return dataLength; }
		set { dataLength = value; }
	}

	internal BlipRecord Payload
	{
		get { return payload; }
		set { payload = value; }
	}

	internal long TrailerSize
	{
		get { return trailerSize; }
		set { trailerSize = value; }
	}

	internal string Name
	{
		get { return name; }
		set { name = value; }
	}

	internal byte[] Uid
	{
		get { return uid; }
		set { uid = value; }
	}

	internal RecordData Header
	{
		get { return header; }
		set { header = value; }
	}

	internal long TagLength
	{
		get { return tagLength; }
		set { tagLength = value; }
	}

	internal int Flags
	{
		get { return flags; }
		set { flags = value; }
	}

	public byte[] ExtraBytes
	{
		get { return extraBytes; }
		set { extraBytes = value; }
	}

	/// <summary>
	/// Builds the fixed header template. WriteEntry then adds the secondary blip type and a length
	/// to it.
	/// </summary>
	public static RecordTemplate CreateHeader()
	{
		RecordTemplate template = new RecordTemplate();
		template.ResetTailShort(2);
		template.AddShort(0);
		template.AddShort(1);
		template.AddShort(2);
		template.AddShort(3);
		template.AddShort(4);
		template.AddShort(5);
		template.AddShort(6);
		template.AddShort(7);
		template.AddShort(17);
		template.AddShort(18);
		template.ResetInt(61447);
		return template;
	}

	protected override void ReadFrom(BinaryReader reader)
	{
		Header.Read(reader);
		// Secondary comes before primary, which matches the write order.
		SecondaryBlipType = (Msobliptype)BinaryHelper.ReadInt16(reader);
		PrimaryBlipType = (Msobliptype)BinaryHelper.ReadInt16(reader);
		Uid = reader.ReadBytes(16);
		Flags = BinaryHelper.ReadInt32(reader);
		// The three sizes are read as unsigned 32-bit values into longs, so large sizes stay
		// positive.
		TagLength = BinaryHelper.ReadUInt32(reader);
		DataLength = BinaryHelper.ReadUInt32(reader);
		TrailerSize = BinaryHelper.ReadUInt32(reader);
		// One byte is skipped here. WriteEntry writes a zero in its place.
		reader.ReadByte();
		short nameLength = BinaryHelper.ReadInt16(reader);
		reader.ReadBytes(2);
		// nameLength counts bytes, not characters. Trailing NULs are trimmed, so Name holds no
		// terminator.
		Name = Encoding.Unicode.GetString(reader.ReadBytes(nameLength)).TrimEnd('\0');
		// Payload stays null unless a blip follows.
		if (BlipRecord.IsBlipAhead(reader))
		{
			Payload = new BlipRecord();
			Payload.Read(reader);
		}
	}

	private void WriteEntry(BinaryWriter writer)
	{
		BlipStoreEntry entry = this;
		byte[] array = null;
		short nameLength = 0;
		// An empty name leaves array null and nameLength zero, so no name bytes are written. The
		// name "ab" becomes "ab\0", which gives 6 bytes.
		if (entry.Name.Length > 0)
		{
			array = Encoding.Unicode.GetBytes(entry.Name + "\0");
			nameLength = (short)array.Length;
		}
		RecordTemplate template = CreateHeader();
		template.ResetShort((short)entry.SecondaryBlipType);
		// For the 6-byte name above, this length is 42.
		template.AddLong(nameLength + 36);
		// The header is replaced on every write, discarding whatever ReadFrom loaded.
		entry.Header = template.BuildRecord();
		entry.Header.Write(writer);
		// The cast through byte keeps only the low 8 bits of each type, widened to a short.
		BinaryHelper.Write(writer, (short)(byte)entry.SecondaryBlipType);
		BinaryHelper.Write(writer, (short)(byte)entry.PrimaryBlipType);
		writer.Write(entry.Uid);
		BinaryHelper.Write(writer, entry.Flags);
		BinaryHelper.Write(writer, entry.TagLength);
		BinaryHelper.Write(writer, entry.DataLength);
		BinaryHelper.Write(writer, entry.TrailerSize);
		writer.Write((byte)0);
		BinaryHelper.Write(writer, nameLength);
		writer.Write(new byte[2]);
		if (nameLength > 0 && array != null)
		{
			writer.Write(array);
		}
		if (entry.payload != null)
		{
			// A payload holding another entry is written through that entry's WriteEntry. Any
			// other payload writes itself.
			BlipStoreEntry nested = entry.payload.GetRecord() as BlipStoreEntry;
			if (nested != null)
			{
				nested.WriteEntry(writer);
				return;
			}
			entry.payload.Write(writer);
		}
	}

	protected override void WriteTo(BinaryWriter writer)
	{
		WriteEntry(writer);
	}
}
