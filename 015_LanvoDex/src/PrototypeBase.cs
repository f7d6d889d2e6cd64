/// <summary>
/// Abstract prototype applied to a Handler; Clone returns a shallow memberwise copy.
/// </summary>
internal abstract class PrototypeBase
{
    public abstract void Apply(Handler handler);

    public virtual PrototypeBase Clone()
    {
        return (PrototypeBase)this.MemberwiseClone();
    }

    protected PrototypeBase()
    {
    }
}
