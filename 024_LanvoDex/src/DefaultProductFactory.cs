/// <summary>
/// Overrides CreateProduct so that each call returns a new DefaultProductFactory instance.
/// </summary>
internal class DefaultProductFactory : ProductFactoryBase
{
    public override sprᩜ CreateProduct()
    {
        return new DefaultProductFactory();
    }
}
