/// <summary>
/// Gathers the Writer of each ObjectVisitor item it handles into the Context collection, then hands
/// every item, visitor or not, to the base __n5feceb66ffc86f38d952786c. Calling
/// __n0e17daca5f3e175f448bacac gives Context a fresh empty collection before base hqe runs, and
/// until that call or a set, Context is null.
/// </summary>
internal class ContentStreamHandler : ActionNode, IObjectParser
{
    private ObjectCollection context;

    public ObjectCollection Context
    {
        get
        {
            return context;
        }
        set
        {
            context = value;
        }
    }

    public ContentStreamHandler(ActionHost host)
        : base(host, null)
    {
        // The single child node is an ObjectVisitor that is given this handler.
        hpz(new ActionNode[] { new ObjectVisitor(host, this, true, true) });
        hpl = new byte[0][];
        hpk = new byte[0][];
    }

    public override void __n0e17daca5f3e175f448bacac()
    {
        Context = new ObjectCollection();
        base.hqe();
    }

    public override void HandleItem(object item)
    {
        ObjectVisitor visitor = item as ObjectVisitor;
        if (visitor != null)
        {
            Context.AddObject(visitor.Writer);
        }
        base.__n5feceb66ffc86f38d952786c(item);
    }

    protected override void SetLevel(int level)
    {
        base.hpz(level);
    }
}
