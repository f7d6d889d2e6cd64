internal partial class ValueHolder : PathElementGroup {
    public ValueHolder() {
    }

    public object Value {
        get {
            return this.xrj;
        }
        set {
            this.xrj = value;
        }
    }

    /// <summary>
    /// Unlike SizedShape, calls base.hvg only when Visit returns true, and never calls
    /// dispatcher.Process.
    /// </summary>
    public override void Accept(Dispatcher dispatcher) {
        if (dispatcher.Visit(this)) {
            base.hvg(dispatcher);
        }
    }
}
