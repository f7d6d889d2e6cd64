/*
 * Wraps another fill source: color resolution goes to the held Source with no color transform, and
 * falls back to an empty color when no Source is set.
 */
using System;

internal class FillReference : FillBase, FillHolder
{
    private FillSource source;

    public FillSource Source
    {
        get { return source; }
        set { source = value; }
    }

    protected override ArgbColor ResolveColor(RenderContext context)
    {
        if (Source != null)
        {
            return Source.ResolveColor(context, (ColorTransform)null);
        }
        return ArgbColor.Empty;
    }

    public override FillSource Clone()
    {
        // The copy gets its own cloned Source when one is set and stays null otherwise, then
        // receives the inherited FillBase state through CopyTo.
        FillReference copy = new FillReference();
        if (Source != null)
        {
            copy.Source = Source.Clone();
        }
        base.CopyTo((FillBase)copy);
        return copy;
    }

    public override void SetSource(FillSource value)
    {
        Source = value;
    }

    public FillReference()
    {
    }
}
