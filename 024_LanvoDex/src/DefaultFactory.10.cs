/// <summary>
/// A factory whose Create method returns a new instance of this same class as its product.
/// </summary>
internal class DefaultFactory : FactoryBase {
    public override Product Create() {
        // Each call builds a new instance, and nothing is cached between calls.
        return new DefaultFactory();
    }
    public DefaultFactory() {
    }
}
