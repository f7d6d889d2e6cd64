/// <summary>
/// A ChildNode subtype whose two overrides return fixed results and whose four constructors forward
/// their arguments unchanged to the matching base constructors.
/// </summary>
internal class ActionEntry : ChildNode {
    [System.Runtime.CompilerServices.SpecialName]
    public override string ResolveName() {
        return "";
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override string BuildNamedAction() {
        // The key is a fixed constant, not taken from this node's name or value.
        int key = 8;

        return LanvoDex.Actions.PdfNamedAction.b("", key);
    }

    internal ActionEntry(string name, string value)
        : base(name, value) {
    }

    internal ActionEntry(string name, System.Enum value)
        : base(name, value) {
    }

    internal ActionEntry(string name)
        : base(name) {
    }

    internal ActionEntry(string name, ActionOwner owner)
        : base(name, owner) {
    }
}
