/// <summary>
/// Every Apply and Reset overload here has an empty body, so calling them on this type changes
/// nothing unless a derived class overrides them.
/// </summary>
internal class ActionHandler
{
    public virtual void Apply(Request request)
    {
    }

    public virtual void Reset(Request request)
    {
    }

    public virtual void Reset(ElementNode3 node)
    {
    }

    public virtual void Apply(ElementNode3 node)
    {
    }

    public virtual void Apply(ActionNode node)
    {
    }
}
