/// <summary>
/// Adds nothing to BiffRecord; the constructor passes all four arguments to the base unchanged.
/// </summary>
class ContextRecordTwo : BiffRecord
{
	public ContextRecordTwo(DataSourceSession code, ushort startOffset, ushort endOffset, byte[] data)
		:base(code, startOffset, endOffset, data)
	{
	}
}
