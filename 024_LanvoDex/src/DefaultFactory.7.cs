/// <summary>
/// Factory whose Create returns a new instance of this same class.
/// </summary>
internal class DefaultFactory : ObjectFactoryBase {
    public override Product Create() {
        return new DefaultFactory();
    }
    public DefaultFactory() { }
}
