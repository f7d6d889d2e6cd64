/// <summary>
/// Clone returns a new NoOpCloneable rather than copying anything from this one.
/// </summary>
internal class NoOpCloneable : FactoryBase, ICloneableValue {
    public override ICloneableValue Clone()
    {
        return new NoOpCloneable();
    }

    public NoOpCloneable()
    {
    }
}
