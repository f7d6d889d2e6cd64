/// <summary>
/// Overrides two base-class members to supply new DefaultProvider records and a fixed block size of
/// 8.
/// </summary>
internal class FixedBlockProvider : ProviderBase
{
	protected override RecordBase CreateRecord()
	{
		return new DefaultProvider();
	}

	protected override ushort GetBlockSize()
	{
		return 8;
	}
}
