/// <summary>
/// Resolves nothing: both overloads return null, and the single-key overload forwards with null
/// sources.
/// </summary>
internal class NullResolver : ResolverBase
{
	public NullResolver()
	{
	}

	public FileSource __n5feceb66ffc86f38d952786c(ResolveKey key)
	{
		return __n5feceb66ffc86f38d952786c(null, key);
	}

	public FileSource __n5feceb66ffc86f38d952786c(EncodingSource[] sources, ResolveKey key)
	{
		return null;
	}
}
