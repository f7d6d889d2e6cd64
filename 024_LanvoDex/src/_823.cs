/*
 * Holds an Orientation read from the second constructor argument, and matches inputs whose ᜂ()
 * result equals it.
 */
using LanvoDex.General.Paper.Css;

internal class sprᮨ : ht, sprể
{
    public sprᮨ(aok A_0, aok A_1) : base(A_0, A_1)
    {
        mxl = aki.ᜁ<Orientation>().ᜀ(A_1.ᜄ());
    }

    public override bool ᜀ(sprὼ A_0)
    {
        return mxl == A_0.ᜂ();
    }
}
