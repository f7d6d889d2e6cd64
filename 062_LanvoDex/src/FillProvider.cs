/// <summary>
/// Abstract source of a color and a brush for a chart element, whose default brush comes from
/// PsBrush.CreateDefault. DefaultStyleProvider instead asks the element's context to resolve a
/// provider and passes both lookups on to it.
/// </summary>
internal abstract class FillProvider : IPaintSink
{
    public abstract void Paint(IHierarchy A_0);
    public abstract FillProvider Clone();

    public abstract ArgbColor GetColor(ChartElement A_0);

    public virtual PsBrush GetBrush(ChartElement A_0)
    {
        return PsBrush.CreateDefault();
    }
}

internal class DefaultStyleProvider : FillProvider, IPaintSink
{
    public override PsBrush GetBrush(ChartElement A_0)
    {
        // The provider is resolved again on every call and is not cached.
        FillProvider fill = A_0.Context.ResolveBrush(A_0);
        return fill.GetBrush(A_0);
    }

    public override void Paint(IHierarchy A_0)
    {
    }

    void IPaintSink.Paint(IHierarchy A_0)
    {
        ((FillProvider)this).Paint(A_0);
    }

    public override FillProvider Clone()
    {
        // The clone carries no state, since the class has no fields.
        return new DefaultStyleProvider();
    }

    public override ArgbColor GetColor(ChartElement A_0)
    {
        FillProvider fill = A_0.Context.ResolveBrush(A_0);
        return fill.GetColor(A_0);
    }
}
