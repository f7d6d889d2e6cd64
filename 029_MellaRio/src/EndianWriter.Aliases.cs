// Rest of EndianWriter (src/RecordMetadata.cs), the big-endian writer under the names the font-file record StyleRecord
// writes with (the writer twin of EndianReader's afjr/afjs/afjt): afjm writes a uint, short or ushort, afjn flushes.
internal partial class EndianWriter
{
	internal void afjm(uint value)
	{
		WriteUInt(value);
	}

	internal void afjm(short value)
	{
		WriteShort(value);
	}

	internal void afjm(ushort value)
	{
		WriteUShort(value);
	}

	internal void afjn()
	{
		Flush();
	}
}
