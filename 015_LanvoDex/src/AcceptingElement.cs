/// <summary>
/// Calls handler.Handle on itself, then base Accept, then handler.Process.
/// </summary>
internal class AcceptingElement : ActionCollection
{
    public override void Apply(Handler handler)
    {
        handler.Handle(this);
        base.Accept(handler);
        handler.Process(this);
    }
}
