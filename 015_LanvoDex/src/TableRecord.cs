/// <summary>
/// Holds a flag and two short values, all filled in by DecodeParameters.DecodeVectors from the
/// reader and kind.
/// </summary>
internal class TableRecord
{
	public bool Flag;

	public short FirstValue;

	public short SecondValue;

	public static TableRecord Read(BigEndianReader3 reader, byte kind)
	{
		TableRecord record = new TableRecord();
		DecodeParameters.DecodeVectors(reader, kind, record);
		return record;
	}
}
