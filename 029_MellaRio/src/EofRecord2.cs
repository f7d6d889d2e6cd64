internal class EofRecord2 : RecordBase
{
	internal EofRecord2()
	{
		SetRecordType((short)10);
		SetSize(0);
	}
}
