/// <summary>
/// Element factory whose Create returns a new DefaultElementFactory.
/// </summary>
internal class DefaultElementFactory : ElementFactoryBase
{
    public override FactoryBase Create()
    {
        return new DefaultElementFactory();
    }

    public DefaultElementFactory()
    {
    }
}
