/// <summary>
/// Declares do-nothing virtual handlers for element starts, element ends and point nodes, so a
/// derived class overrides only the cases it needs.
/// </summary>
internal class Dispatcher
{
    public virtual void Process(ElementStart start)
    {
    }

    public virtual void Refresh(ElementStart start)
    {
    }

    public virtual void Refresh(ElementEnd end)
    {
    }

    public virtual void Process(ElementEnd end)
    {
    }

    public virtual void Process(PointNode point)
    {
    }
}
