/// <summary>
/// Container record with an IntPair3 header and a flags value of 8.
/// </summary>
internal class VerticesRecord : ContainerRecord
{
	protected override SerializableBase CreateHeader()
	{
		return new IntPair3();
	}

	protected override ushort GetFlags()
	{
		return 8;
	}

	public VerticesRecord()
	{
	}
}
