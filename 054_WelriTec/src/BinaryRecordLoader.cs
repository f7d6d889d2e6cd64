/// <summary>
/// Attach stores the target container and registers this reader with RecordRegistry over the
/// GetStart() to GetEnd() range, so it must run before Read. Read takes a one-byte index, builds a
/// CharacterGrpprl from it, adds it to the container for the given range, and always restores the
/// stream position.
/// </summary>
internal class BinaryRecordLoader : RecordBase, IRecordReader
{
	private RecordContainer container;

	internal static bool isInitialized;

	internal BinaryRecordLoader(System.IO.BinaryReader reader)
		: base(reader)
	{
	}

	internal void Attach(RecordContainer target)
	{
		container = target;
		RecordRegistry.Register(GetStart(), GetEnd(), this);
	}

	void IRecordReader.Read(System.IO.BinaryReader reader, int start, int end)
	{
		CharacterGrpprl grpprl;
		int index = reader.ReadByte();
		long position = reader.BaseStream.Position;
		try
		{
			// Index zero means no stored properties, so an empty grpprl is used and nothing else
			// is read.
			if (index == 0)
			{
				grpprl = new CharacterGrpprl();
			}
			else
			{
				// Entries are two bytes apart. With a data offset of 100, index 3 seeks to byte
				// 106.
				long offset = GetDataOffset() + index * 2;
				reader.BaseStream.Seek(offset, System.IO.SeekOrigin.Begin);
				grpprl = new CharacterGrpprl(reader, true);
			}
			container.AddFormat(start, end, grpprl);
		}
		finally
		{
			reader.BaseStream.Seek(position, System.IO.SeekOrigin.Begin);
		}
	}
}
