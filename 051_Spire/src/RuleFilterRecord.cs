/// <summary>
/// Plain BiffRecord subtype; its constructor passes all arguments unchanged to the base.
/// </summary>
internal class RuleFilterRecord : BiffRecord
{

    public RuleFilterRecord(DataSourceSession recordprovider, ushort recordtype, ushort dataLen, byte[] recorddata) 
		: base(recordprovider, recordtype, dataLen, recorddata)
	{
	}
}
