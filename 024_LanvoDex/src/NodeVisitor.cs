/// <summary>
/// Walks a node tree, exposing an untyped Data value, and descends only where Accept allows.
/// </summary>
internal class NodeVisitor: VisitorBase {
    public object Data {
        get {
            return data;
        }
        set {
            data=value;
        }
    }
    
    public override void  Visit(Node node) {
        // When Accept returns false, this node's entire subtree is skipped.
        if (node.Accept(this)) {
            base.VisitChildren(node);
        }
    }
    
    public NodeVisitor() {
    }
}
