/*
 * Font table tagged "prep" that holds raw instruction bytes. An unmodified table reuses the base
 * table's serialized output. A modified one writes its instruction bytes unchanged into a new
 * stream, and CompleteSerialization turns that stream into the data, checksum and length.
 */
using System.IO;

internal class PrepTable : FontTable
{
	public const string TableTag = "prep";

	public new const string Tag = "prep";

	internal byte[] instructions;

	public PrepTable(FontTableReader reader)
		: base(reader)
	{
	}

	public PrepTable(FontFile font, uint checksum, uint offset, uint length)
		: base(font, checksum, offset, length)
	{
	}

	internal override void Serialize(out byte[] data, out uint checksum, out uint length)
	{
		if (!IsModified())
		{
			base.Serialize(out data, out checksum, out length);
			return;
		}
		using MemoryStream memoryStream = new MemoryStream();
		using (BigEndianWriter writer = new BigEndianWriter(memoryStream, true))
		{
			// With no instructions the table body is written empty rather than raising an error.
			if (instructions != null)
			{
				writer.Write(instructions);
			}
			CompleteSerialization(writer, memoryStream, out data, out checksum, out length);
		}
	}
}
