/// <summary>
/// Node factory, constructed with 13, that creates a PaddedByteRecord for each requested kind.
/// </summary>
internal class RecordNodeFactory : NodeFactory
{
	internal RecordNodeFactory()
		: base(13)
	{
	}

	protected override
		object CreateNode(int kind)
	{
		return new PaddedByteRecord(kind);
	}
}
