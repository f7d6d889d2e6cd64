internal partial class CompositeNode : Node2 {
    /// <summary>
    /// Visits each child in insertion order and collects every returned item into one LayoutResult,
    /// then pops the context of the visitor's current node twice before returning.
    /// </summary>
    public override LayoutItem Accept(Visitor visitor) {
        LayoutResult result = new LayoutResult();
        System.Collections.IEnumerator enumerator = this.children.GetEnumerator();
        try {
            while (enumerator.MoveNext()) {
                Node2 child = ((Node2)(enumerator.Current));
                result.Add(child.Accept(visitor));
            }
        }
        finally { 
            // Disposes the enumerator only when it implements IDisposable, the same cleanup a
            // foreach loop would do.
            if ((enumerator is System.IDisposable)) {
                (enumerator as System.IDisposable).Dispose();
            }
        }
        visitor.CurrentNode().Context().Pop();
        visitor.CurrentNode().Context().Pop();
        return result;
    }
    
    /// <summary>
    /// Creates the context on the first call and returns that same instance on later calls.
    /// </summary>
    public override NodeContext Context() {
        if ((this.context == null)) {
            this.context = new NodeContext();
        }
        return this.context;
    }
    
    internal void AddChild(Node2 child) {
        this.children.Add(child);
    }
    
    /// <summary>
    /// Children start empty, so Accept on a fresh node returns an empty result.
    /// </summary>
    public CompositeNode() {
        this.children = new System.Collections.ArrayList();
    }
}
