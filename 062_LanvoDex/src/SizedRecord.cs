/*
 * Serializes a 16-bit size followed by a RecordData payload; on read, the size is handed to the
 * payload before it parses.
 */
using System.IO;

internal class SizedRecord : BinaryRecord
{
	#region Properties

	public RecordData Data
	{
		get
		{
			return data;
		}
		set
		{
			data = value;
		}
	}

	#endregion

	#region Methods

	protected override void ReadContent(BinaryReader reader)
	{
		size = reader.ReadUInt16();
		data.SetSize(size);
		data.ReadFrom(reader);
	}

	protected override void WriteContent(BinaryWriter writer)
	{
		// Writes the size as it was read; it is not recomputed from the data.
		writer.Write(size);
		data.WriteTo(writer);
	}

	#endregion

	#region  Variables

	private ushort size;
	private RecordData data = new RecordData();

	#endregion
}
