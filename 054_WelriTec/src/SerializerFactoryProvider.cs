/// <summary>
/// Makes ByteSerializerFactory the factory that the base provider uses.
/// </summary>
internal class SerializerFactoryProvider : SerializerProviderBase
{
	protected override SerializerFactory CreateFactory()
	{
		return new ByteSerializerFactory();
	}

	public SerializerFactoryProvider()
	{
	}
}
