/// <summary>
/// Wraps one colour value as a fill. Compute resolves Inner against the context, and Create wraps
/// that colour in a BorderSegment. Apply forwards to Inner, and Clone copies Inner into a new
/// proxy. Inner is created as a default NamedColorValue when it is null.
/// </summary>
internal class LazyStyleProxy : Fill2, IAbilityVisitor
{
    private CssValue inner;
    public LazyStyleProxy() { }
    public LazyStyleProxy(CssValue A_0)
    {
        this.inner = A_0;
    }

    public CssValue Inner
    {
        get
        {
            if (this.inner == null)
            {
                inner = new NamedColorValue();
            }
            return this.inner;
        }
        set
        {
            this.inner = value;
        }
    }

    public override sprᾪ Create(EvaluationContext A_0)
    {
        Color2 a = Compute(A_0);
        return new BorderSegment(a);
    }

    public override void Apply(CssValue A_0)
    {
        this.Inner.ᜅ(A_0);
    }

    void IAbilityVisitor.Apply(CssValue A_0)
    {
        ((Fill2)this).Apply(A_0);
    }

    public override Fill2 Clone()
    {
        LazyStyleProxy a = new LazyStyleProxy();
        a.Inner = Inner.Clone();
        return a;
    }

    public override Color2 Compute(EvaluationContext A_0)
    {
        return Inner.ᜀ(A_0.ᜈ(), A_0.ᜇ());
    }
}
