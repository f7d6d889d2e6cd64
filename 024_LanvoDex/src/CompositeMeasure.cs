/*
 * Measures the same argument with the objects from ᜁ() and ᜂ() and sums both results; ToString
 * joins their texts.
 */
using LanvoDex.Actions;

class CompositeMeasure : sprả
{
    public CompositeMeasure(sprἤ A_0, sprἤ A_1) : base(A_0, A_1)
    {
    }

    protected internal override double Measure(sprỼ A_0)
    {
        return ᜁ().ᜀ(A_0) + ᜂ().ᜀ(A_0);
    }

    public override string ToString()
    {
        int seed = 13;
        return ᜁ() + PdfNamedAction.b("", seed) + ᜂ();
    }
}
