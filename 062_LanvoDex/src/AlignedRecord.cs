/*
 * Serializes a 16-bit header and then a nested content record, padding the content to an even
 * length so the data after it stays two-byte aligned.
 */
using System.IO;

internal class AlignedRecord : BinaryRecord
{
	#region  Methods 

	protected override void ReadContent(BinaryReader reader)
	{
		header = reader.ReadUInt16();

		long start = reader.BaseStream.Position;
		content.ReadFrom(reader);

		// If the content takes an odd number of bytes, such as 5, one pad byte is skipped here,
		// matching the zero byte that WriteContent adds.
		if ((reader.BaseStream.Position - start) % 2 != 0)
		{
			reader.ReadByte();
		}
	}

	protected override void WriteContent(BinaryWriter writer)
	{
		writer.Write(header);

		long start = writer.BaseStream.Position;
		content.WriteTo(writer);

		if ((writer.BaseStream.Position - start) % 2 != 0)
		{
			writer.Write((byte)0);
		}
	}

	#endregion

	#region Variables

	private ushort header;

	private RecordContent content = new RecordContent();

	#endregion
}
