/// <summary>
/// Holds a list of items with an enabled flag and a priority, and takes part in visitor double
/// dispatch by passing itself to the visitor.
/// </summary>
internal class Element6 : IVisitor2 {
    private System.Collections.ArrayList items = new System.Collections.ArrayList();

    private bool enabled;

    private short priority;

    /// <summary>
    /// Returns the live list, so callers edit it in place.
    /// </summary>
    public System.Collections.ArrayList Items {
        get { return this.items; }
    }

    public bool Enabled {
        get { return this.enabled; }
        set { this.enabled = value; }
    }

    public short Priority {
        get { return this.priority; }
        set { this.priority = value; }
    }

    public void __n5feceb66ffc86f38d952786c(IVisitor visitor) {
        visitor.__n5feceb66ffc86f38d952786c(this);
    }
}
