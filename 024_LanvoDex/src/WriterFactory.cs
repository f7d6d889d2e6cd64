/// <summary>
/// Returns ImageWriter2 for DocumentStream sources and DefaultWriter for all others.
/// </summary>
internal class WriterFactory : IWriterProvider
{
	public IItemBinder __n5feceb66ffc86f38d952786c(StreamSource3 source)
	{
		if (source is DocumentStream)
		{
			return new ImageWriter2(source);
		}
		return new DefaultWriter(source);
	}
}
