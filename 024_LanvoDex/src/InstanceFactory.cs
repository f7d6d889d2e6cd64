/// <summary>
/// Overrides the base method so each call returns a new, separate InstanceFactory, typed as
/// INodeCollection.
/// </summary>
internal class InstanceFactory : FactoryBase, INodeCollection {
    public override INodeCollection __n4e07408562bedb8b60ce05c1() {
        return new InstanceFactory();
    }
    public InstanceFactory() {
    }
}
