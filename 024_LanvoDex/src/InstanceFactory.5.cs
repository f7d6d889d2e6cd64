/// <summary>
/// Produces fresh instances of itself through CreateInstance, returning them as IPrototype.
/// </summary>
internal class InstanceFactory : FactoryBase, IPrototype
{
    public override IPrototype CreateInstance()
    {
        return new InstanceFactory();
    }

    public InstanceFactory()
    {
    }
}
