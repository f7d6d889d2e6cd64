/// <summary>
/// Builds a ConfigurableBuilder, applies DefaultOptions through wby, and returns it as the resolver
/// instance.
/// </summary>
internal class DefaultBuilderProvider : ProviderBase
{
    protected override ResolverInstance __n5feceb66ffc86f38d952786c()
    {
        ConfigurableBuilder builder = new ConfigurableBuilder();
        builder.wby(new DefaultOptions());
        return builder;
    }
}
