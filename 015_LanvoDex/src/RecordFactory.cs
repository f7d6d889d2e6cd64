/// <summary>
/// Container record whose body is a PathOpcode and whose flags value is 2.
/// </summary>
internal class RecordFactory : ContainerRecord
{
	protected override SerializableBase CreateRecordBody()
	{
		return new PathOpcode();
	}

	protected override ushort GetFlags()
	{
		return 2;
	}
}
