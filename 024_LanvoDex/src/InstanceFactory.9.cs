/// <summary>
/// Each Create call returns a fresh instance of this same factory class.
/// </summary>
internal class InstanceFactory : FactoryBase
{
    public InstanceFactory()
    {
    }

    public override FactoryProduct Create()
    {
        return new InstanceFactory();
    }
}
