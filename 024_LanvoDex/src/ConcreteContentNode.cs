/// <summary>
/// Empty subclass of BaseContentNode with only a parameterless constructor and no members of its
/// own.
/// </summary>
internal class ConcreteContentNode:BaseContentNode {
    public ConcreteContentNode() {
    }
}
