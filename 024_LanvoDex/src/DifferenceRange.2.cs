/*
 * Models a length equal to the first dimension minus the second, with both resolved against one
 * render context.
 */
using LanvoDex.Actions;

internal class DifferenceRange : LengthPairBase
{
    public DifferenceRange(Dimension first, Dimension second)
        : base(first, second)
    {
    }

    protected internal override double Compute(RenderContext context)
    {
        // The result may be negative, e.g. 4 minus 10 gives -6.
        return GetFirst().Resolve(context) - GetSecond().Resolve(context);
    }

    public override string ToString()
    {
        int num = 1;
        return GetFirst() + PdfNamedAction.b("聄", num) + GetSecond();
    }
}
