/*
 * Converts the second operand's value into an Orientation once, then matches targets whose ᜂ()
 * equals it.
 */
using LanvoDex.General.Paper.Css;

internal class OrientationCondition : sprᰁ, sprể
{
    public OrientationCondition(aoo first, aoo second) : base(first, second)
    {
        var l_value = akn.ᜁ<Orientation>().ᜀ(second.ᜄ());

        this.muz = l_value;
    }

    public override bool ᜀ(apm target)
    {
        return muz == target.ᜂ();
    }
}
