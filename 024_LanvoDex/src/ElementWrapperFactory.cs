/// <summary>
/// Returns PlainElementWrapper for options that implement IRenderTarget, and ElementWrapper2 for
/// all other options, null included.
/// </summary>
internal class ElementWrapperFactory : IConverter2
{
	public HandlerBase __n5feceb66ffc86f38d952786c(Options options)
	{
		if (options is IRenderTarget)
		{
			return new PlainElementWrapper(options);
		}
		return new ElementWrapper2(options);
	}
	public ElementWrapperFactory()
	{
	}
}
