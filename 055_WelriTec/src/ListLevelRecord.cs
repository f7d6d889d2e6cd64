/*
 * Serializes one list level to and from a stream in a fixed field order, so Load must read exactly
 * what Save writes. Numeric fields, a packed flag byte, nine number positions and two one-byte
 * block lengths come first, then the paragraph block, the character block and the number text. On
 * load, each property block is parsed entry by entry into the ParagraphProperties and
 * CharacterFormat readers.
 */
using System.IO;
using System.Reflection;

internal class ListLevelRecord : RecordBase
{
	internal int StartAt;

	internal WelriTec.Documents.ListPatternType PatternType;

	internal WelriTec.Documents.ListNumberAlignment Alignment;

	internal bool IsLegal;

	internal bool NoRestart;

	internal bool IndentSaved;

	internal bool Converted;

	internal bool UnusedFlag;

	internal bool Tentative;

	internal byte[] NumberPositions;

	internal WelriTec.Documents.FollowCharacterType FollowCharacter;

	internal int IndentSave;

	internal int SpaceAfter;

	internal int RestartLimit;

	internal CharacterFormat2 CharacterFormat;

	internal ContentProperties ParagraphProperties;

	internal string NumberText;


	internal ListLevelRecord()
	{
		// The parameterless constructor leaves CharacterFormat and ParagraphProperties null, and
		// Save reads both, so they must be assigned before saving.
		NumberPositions = new byte[9];
	}

	internal ListLevelRecord(Stream stream)
	{
		Load(stream);
	}

	internal void Save(Stream stream)
	{
		WriteInt32(stream, StartAt);
		stream.WriteByte((byte)PatternType);
		int num2 = 0;
		num2 |= (int)Alignment;
		// Alignment takes the low two bits and each flag one higher bit; for example, alignment 1
		// with IsLegal and Tentative gives 1|4|128 = 133.
		num2 |= ((IsLegal ? 4 : 0) | (NoRestart ? 8 : 0) | (IndentSaved ? 16 : 0) | (Converted ? 32 : 0) | (UnusedFlag ? 64 : 0) | (Tentative ? 128 : 0));
		stream.WriteByte((byte)num2);
		stream.Write(NumberPositions, 0, NumberPositions.Length);
		stream.WriteByte((byte)FollowCharacter);
		WriteInt32(stream, IndentSave);
		WriteInt32(stream, SpaceAfter);
		// Block lengths are written character first and paragraph second, each as one byte, while
		// the blocks themselves follow in the opposite order.
		stream.WriteByte((byte)CharacterFormat.GetProperties().Size);
		stream.WriteByte((byte)ParagraphProperties.GetProperties().Size);
		WriteUInt16(stream, (ushort)RestartLimit);
		ParagraphProperties.GetProperties().WriteTo(stream);
		CharacterFormat.GetProperties().WriteTo(stream);
		WriteString(stream, NumberText);
	}

	private void Load(Stream stream)
	{
		NumberPositions = new byte[9];
		StartAt = (int)ReadUInt32(stream);
		PatternType = (WelriTec.Documents.ListPatternType)stream.ReadByte();
		int num = stream.ReadByte();
		Alignment = (WelriTec.Documents.ListNumberAlignment)(num & 3);
		IsLegal = ((num & 4) != 0);
		NoRestart = ((num & 8) != 0);
		IndentSaved = ((num & 0x10) != 0);
		Converted = ((num & 0x20) != 0);
		UnusedFlag = ((num & 0x40) != 0);
		Tentative = ((num & 0x80) != 0);
		NumberPositions = ReadBytes(stream, 9);
		FollowCharacter = (WelriTec.Documents.FollowCharacterType)stream.ReadByte();
		IndentSave = (int)ReadUInt32(stream);
		SpaceAfter = (int)ReadUInt32(stream);
		int num2 = stream.ReadByte();
		int num3 = stream.ReadByte();
		RestartLimit = ReadUInt16(stream);
		CharacterFormat = new CharacterFormat2((FormatOwner)null);
		ParagraphProperties = new ContentProperties();
		// num3 is the paragraph length and num2 the character length, matching the byte order Save
		// writes and the block order that follows.
		ReadProperties(num3, stream, false);
		ReadProperties(num2, stream, true);
		NumberText = ReadString(stream);
	}

	private void ReadProperties(int length, Stream stream, bool isCharacter)
	{
		int offset = 0;
		if (length == 0)
		{
			return;
		}
		ByteReader properties = isCharacter ? CharacterFormat.GetProperties() : ParagraphProperties.GetProperties();
		byte[] data = new byte[length];
		stream.Read(data, 0, length);
		// Stops when one byte or less remains; if Parse throws, offset jumps to the end so the
		// loop exits, and the entry is still added.
		while (length - offset > 1)
		{
			PropertyEntry entry = new PropertyEntry();
			try
			{
				offset = entry.Parse(data, offset);
			}
			catch
			{
				offset = length;
			}
			properties.Add(entry);
		}
	}
}
