/*
 * Parses the value into an Orientation and matches inputs whose ᜂ() equals it.
 */
using LanvoDex.General.Paper.Css;

internal partial class OrientationFeature : hz, sprỀ
{
	public OrientationFeature(aoi key, aoi value)
		: base(key, value)
	{
		mwg = akk.ᜁ<Orientation>().ᜀ(value.ᜄ());
	}

	public override bool ᜀ(sprὺ A_0)
	{
		return mwg == A_0.ᜂ();
	}
}
