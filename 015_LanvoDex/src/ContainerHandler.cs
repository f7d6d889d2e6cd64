/// <summary>
/// Hands a PageLayoutBuilder to a TableBuilder2 that is created anew on every Handle call, chained
/// to the handler given through Successor, so Successor must be called first for it to take effect.
/// The builder's rows are tried first, and if they are rejected a clone of the whole tree is tried.
/// Any other element returns false.
/// </summary>
internal class ContainerHandler : ElementHandler
{
    private ElementHandler successor;

    private TableBuilder2 tableBuilder;

    public ContainerHandler(LayoutContext2 context) : base(null, context)
    { }

    internal override bool Handle(LayoutElement element)
    {
        bool handled = false;
        tableBuilder = new TableBuilder2(this.successor, this.Context);
        PageLayoutBuilder builder = element as PageLayoutBuilder;
        if (builder != null)
        {
            ShapeWrapper2 rows = builder.BuildRows();
            rows.__n5feceb66ffc86f38d952786c().tnv(false);
            handled = this.tableBuilder.Handle(rows);
            if (!handled)
            {
                ElementList3 tree = LayoutEngine2.CloneTree(builder);
                handled = this.tableBuilder.Handle(tree);
            }
        }
        return handled;
    }

    internal void Successor(ElementHandler value)
    {
        successor = value;
    }
}
