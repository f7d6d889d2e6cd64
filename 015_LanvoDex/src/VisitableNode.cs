/// <summary>Collection node that notifies a handler before and after its children.</summary>
internal class VisitableNode : ActionCollection
{
    public VisitableNode()
    {
    }

    public override void Apply(Handler handler)
    {
        handler.Process(this);
        base.Accept(handler);
        handler.Handle(this);
    }
}
