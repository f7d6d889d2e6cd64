/*
 * Divides one operand's value for a rectangle by the other's for the same rectangle, and prints
 * both operands joined.
 */
using System.Linq;

internal class ScaleRatioAction : NamedActionBase
{
    public ScaleRatioAction(mx next, mx prev) : base(next, prev)
    {
    }

    protected internal override double ComputeRatio(sprᦓ rectangleF)
    {
        return ᜁ().ᜀ(rectangleF) / ᜂ().ᜀ(rectangleF);
    }

    public override string ToString()
    {
        return string.Concat(ᜁ(), "", ᜂ());
    }
}
