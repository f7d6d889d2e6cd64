/// <summary>
/// Factory whose CreateInstance override returns a fresh InstanceFactory on every call.
/// </summary>
internal class InstanceFactory : FactoryBase {
    public override FactoryResult CreateInstance() {
        return new InstanceFactory();
    }
    public InstanceFactory() {
    }
}
