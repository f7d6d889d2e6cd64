/// <summary>
/// Overrides CreateInstance to return a new ConcretePrototype built by its empty constructor.
/// </summary>
internal class ConcretePrototype : PrototypeBase {
    public override Prototype CreateInstance() {
        return new ConcretePrototype();
    }
    public ConcretePrototype() {
    }
}
