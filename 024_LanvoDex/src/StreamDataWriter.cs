/// <summary>
/// Writes the count, offset size, offsets and data of a stream source.
/// </summary>
internal class StreamDataWriter
{
	private BinaryStreamWriter writer;

	public StreamDataWriter(BinaryStreamWriter writer)
	{
		this.writer = writer;
	}

	internal void WriteStreamData(StreamSource source, long position)
	{
		#region Write header
		writer.Seek(position);

		// Count.
		writer.WriteUInt16BigEndian((ushort)source.aqdh());

		#endregion

		if (source.aqdh() <= 0)
		{
			return;
		}

		// Offset size.
		writer.WriteRawByte(source.aqdg());

		// Offsets.
		for (int index = 0; index <= source.aqdh(); index++)
		{
			writer.WriteTruncated(source.aqdg(), source.aqde()[index]);
		}

		// Data.
		for (int index = 0; index < source.aqdi().Length; index++)
		{
			writer.WriteByte(source.aqdi()[index]);
		}
	}
}
