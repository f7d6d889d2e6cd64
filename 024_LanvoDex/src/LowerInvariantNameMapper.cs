/// <summary>
/// Maps an endpoint or a string source to the culture-invariant lower-case form of the string its
/// accessor returns.
/// </summary>
internal class LowerInvariantNameMapper: NameMapperBase
{
	public LowerInvariantNameMapper(string name) : base(name)
	{
	}

	protected override string __n5feceb66ffc86f38d952786c(Endpoint endpoint)
	{
		return endpoint.mor().ToLowerInvariant();
	}

	protected override string __n5feceb66ffc86f38d952786c(PdfStringSource source)
	{
		return source.tfb().ToLowerInvariant();
	}
}
