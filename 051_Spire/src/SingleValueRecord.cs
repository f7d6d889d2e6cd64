/// <summary>
/// Record whose GetValue returns the ushort that sprhx.b reads at offset 0 of ai().
/// </summary>
internal class SingleValueRecord : sprg1
{
	public SingleValueRecord(spraz owner, ushort recordType, ushort length, byte[] data)
		: base(owner, recordType, length, data)
	{
	}

	[System.Runtime.CompilerServices.SpecialName]
	public ushort GetValue()
	{
		return sprhx.b(ai(), 0);
	}
}
