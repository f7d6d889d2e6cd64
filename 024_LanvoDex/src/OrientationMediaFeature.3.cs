/*
 * Parses the value into an Orientation when built; a medium matches when its ᜂ() equals it.
 */
using LanvoDex.General.Paper.Css;

internal partial class OrientationMediaFeature : sprᰃ, sprễ
{
	public OrientationMediaFeature(aog name, aog value)
		: base(name, value)
	{
		mws = akf.ᜁ<Orientation>().ᜀ(value.ᜄ());
	}

	public override bool ᜀ(apd media)
	{
		return mws == media.ᜂ();
	}
}
