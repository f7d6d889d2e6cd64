/*
 * Reads and writes a value that is either a long or a nested MaskedValueRecord, with the field
 * length set to 4.
 */
using System.IO;

internal class SizedValue : RecordBase4
{
	public SizedValue(long A_0
		) : base(A_0
		)
	{
		this.SetLength(4);
	}

	protected override object ReadPrimitive(BinaryReader A_0)
	{
		return BinaryHelper.ReadLongValue(A_0);
	}

	protected override object ReadNested(BinaryReader A_0)
	{
		var pos = A_0.BaseStream.Position;

		var record = new MaskedValueRecord();
		record.Deserialize(A_0);

		// Seeks to the start plus the length, so the stream ends 4 bytes past the start, however
		// many bytes the record consumed.
		A_0.BaseStream.Position = pos + this.GetLength();
		return record;
	}

	protected override void WritePrimitive(BinaryWriter A_0,
                                                object A_1
                                               )
	{
		BinaryHelper.WriteValue(A_0, (long)A_1);
	}

	protected override void WriteNested(BinaryWriter A_0,
                                             object A_1
                                            )
	{
		var record = (MaskedValueRecord)A_1;
		record.Serialize(A_0);
	}
}
