/// <summary>
/// Holds one link: resolving hands the query to it, and cloning also clones it.
/// </summary>
internal class ChainNode : LinkBase, ILinkHolder {
    public Link GetLink() {
        return link;
    }

    public void AssignLink(Link value) {
        link = value;
    }

    protected override ResolvedValue Resolve(NodeQuery query) {
        if (GetLink() != null) {
            // Passes a null context, so the held link resolves without caller context.
            return GetLink().Resolve(query, (ResolveContext)null);
        }
        // With no link held, resolution gives the empty value.
        return ResolvedValue.Empty;
    }

    public override Link Clone() {
        ChainNode copy = new ChainNode();
        if (GetLink() != null) {
            copy.AssignLink(GetLink().Clone());
        }
        base.CopyTo(copy);
        return copy;
    }

    public override void SetLink(Link value) {
        AssignLink(value);
    }

    public ChainNode() {
    }
}
