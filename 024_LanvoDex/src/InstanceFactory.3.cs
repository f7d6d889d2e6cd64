/// <summary>
/// Its ICloneableValue override returns a new default-constructed InstanceFactory instead of
/// copying this instance's state.
/// </summary>
internal class InstanceFactory : FactoryBase, ICloneableValue
{
    public override ICloneableValue __n4e07408562bedb8b60ce05c1()
    {
        return new InstanceFactory();
    }

    public InstanceFactory()
    {
    }
}
