/// <summary>
/// Creates a new instance of this same factory type on each CreateInstance call.
/// </summary>
internal class DefaultInstanceFactory : FactoryBase, IInstanceFactory {
    public override IInstanceFactory CreateInstance() {
        // No instance is cached, so callers never share one.
        return new DefaultInstanceFactory();
    }
    public DefaultInstanceFactory() {
    }
}
