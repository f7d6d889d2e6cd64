/// <summary>
/// Visitor base whose Enter and Leave hooks for groups and axes, and Leave hook for titles, do
/// nothing until a subclass overrides them.
/// </summary>
internal class ChartVisitor
{
    public virtual void Enter(GroupNode2 node)
    {
    }
    public virtual void Leave(GroupNode2 node)
    {
    }
    public virtual void Enter(ChartAxis axis)
    {
    }
    public virtual void Leave(ChartAxis axis)
    {
    }
    public virtual void Leave(ChartTitle title)
    {
    }
}
