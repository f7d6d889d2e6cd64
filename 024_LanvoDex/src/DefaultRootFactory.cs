/// <summary>
/// Builds the default filter graph: a new filter chain with an ImageSource added through xyb.
/// </summary>
internal class DefaultRootFactory : FilterFactoryBase {
	protected override FilterGraph __n5feceb66ffc86f38d952786c() {
		FilterChain chain = new FilterChain();
		chain.xyb(new ImageSource());
		return chain;
	}
}
