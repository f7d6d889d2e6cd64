/// <summary>
/// Factory whose only shown behaviour is creating copies of itself.
/// </summary>
internal class DefaultFactory : FactoryBase, IFactory {
    /// <summary>
    /// Each call returns a separate new instance; nothing is cached.
    /// </summary>
    public override IFactory __n4e07408562bedb8b60ce05c1() {
        return new DefaultFactory();
    }
    public DefaultFactory() {
    }
}
