/// <summary>
/// Plain BiffRecord subtype; its constructor forwards each argument unchanged to the base.
/// </summary>
internal class RuleRecord : BiffRecord
{
	public RuleRecord(DataSourceSession recordProvider, ushort recordType, ushort dataLen, byte[] recordData) 
		: base(recordProvider, recordType, dataLen, recordData)
    {

    }
}
