/// <summary>
/// Abstract node that can copy itself and accept pen options.
/// </summary>
internal abstract class ClonableNode
{
    public abstract void Apply(PenOptions A_0);

    public abstract ClonableNode Clone();
}
