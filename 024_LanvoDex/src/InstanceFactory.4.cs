/// <summary>
/// Factory whose creation method returns a new instance of this same type.
/// </summary>
internal class InstanceFactory : FactoryBase, IInstanceFactory
{
    /// <summary>
    /// Create a <see cref="T:InstanceFactory" /> class
    /// </summary>
    public override IInstanceFactory __n4e07408562bedb8b60ce05c1()
    {
        // Returns a fresh object on every call; instances are never shared.
        return new InstanceFactory();
    }
}
