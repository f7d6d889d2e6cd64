/// <summary>
/// Implements IFactory; each Create call returns a new DefaultFactory, never a shared instance.
/// </summary>
internal class DefaultFactory : FactoryBase, IFactory
{
    public override IFactory Create()
    {
        return new DefaultFactory();
    }

    public DefaultFactory()
    {
    }
}
