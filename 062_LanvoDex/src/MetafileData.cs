/// <summary>
/// Holds metafile bytes and builds the record once through the subclass's CreateRecord, caching it
/// for later GetRecord calls.
/// </summary>
internal abstract class MetafileData
{
	private readonly byte[] bytes;

	private sprᯩ record;

	protected abstract sprᯩ CreateRecord();

	protected MetafileData(byte[] bytes)
	{
		this.bytes = bytes;
	}

	public byte[] Bytes
	{
		get
		{
			return bytes;
		}
	}

	public sprᯩ GetRecord()
	{
		if (record == null)
		{
			record = CreateRecord();
		}
		return record;
	}
}
