/// <summary>
/// A factory whose Create override returns a new InstanceFactory on each call.
/// </summary>
internal class InstanceFactory : FactoryObjectBase {
    public override FactoryObject Create() {
        return new InstanceFactory();
    }

    public InstanceFactory() {
    }
}
