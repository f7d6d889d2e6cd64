/// <summary>
/// Each CreateNew call returns a fresh DefaultFactory as the Product.
/// </summary>
internal class DefaultFactory : FactoryBase {
    public override Product CreateNew() {
        return new DefaultFactory();
    }
    public DefaultFactory() {
    }
}
