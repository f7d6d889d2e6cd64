/*
 * Wraps a RecordData payload, created empty by the constructor; reading and writing delegate to
 * it, then reading skips two bytes and writing passes a zero short to BinaryHelper.idf.
 */
using System.IO;
using LanvoDex.General.Paper.Word.ToFlowDoucment;

internal partial class DataRecord : RecordBase
{
	internal RecordData GetPayload()
	{
		return payload;
	}


	internal void SetPayload(RecordData value)
	{
		payload = value;
	}

	protected override void ReadFields(System.IO.BinaryReader reader)
	{
		payload.__n5feceb66ffc86f38d952786c(reader);
		// ReadBytes returns fewer bytes rather than throwing if the stream ends early.
		reader.ReadBytes(2);
	}

	protected override void WriteFields(System.IO.BinaryWriter writer)
	{
		payload.__n06de973bb45531d52cdbd483(writer);
		BinaryHelper.idf(writer,(short)(0));
	}

	public DataRecord()
	{
		payload = new RecordData();
	}
}
