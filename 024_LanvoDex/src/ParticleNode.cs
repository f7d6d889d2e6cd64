/// <summary>
/// Abstract node that subclasses make visitable, cloneable and resolvable to a Quad; Fallback
/// defaults to Result.Create().
/// </summary>
abstract class ParticleNode : Element2
{
    public abstract void Accept(Visitor visitor);

    public abstract ParticleNode Clone();

    public abstract Quad Resolve(Context context);

    public virtual Result Fallback(Context context)
    {
        return Result.Create();
    }
}
