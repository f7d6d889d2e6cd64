/// <summary>
/// Plain BiffRecord subtype with no members; its constructor forwards every argument to the base.
/// </summary>
internal class RuleItemRecord : BiffRecord
{

    public RuleItemRecord(DataSourceSession recordprovider, ushort recordtype, ushort dataLen, byte[] recorddata) 
		: base(recordprovider, recordtype, dataLen, recorddata)
    {
    }
}
