/// <summary>
/// Base for visitable styles: subclasses implement Accept, and Clone returns a shallow memberwise
/// copy.
/// </summary>
internal abstract class VisitableStyle
{
    protected VisitableStyle()
    {
    }

    public abstract void Accept(Visitor visitor);

    public virtual VisitableStyle Clone()
    {
        return (VisitableStyle)this.MemberwiseClone();
    }
}
