/*
 * Holds an Orientation converted once from the condition's value, and matches a medium whose
 * reported orientation equals it.
 */
using LanvoDex.General.Paper.Css;

internal class OrientationCondition : sprᰀ, sprỆ
{
    private Orientation orientation;

    public OrientationCondition(aoi feature, aoi value) : base(feature, value)
    {
        orientation = aki.ᜁ<Orientation>().ᜀ(value.ᜄ());
    }
    public override bool ᜀ(sprᾁ media)
    {
        return orientation == media.ᜂ();
    }
}
