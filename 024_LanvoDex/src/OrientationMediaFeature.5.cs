/*
 * Media-query feature that parses its value into an Orientation once and matches when media.ᜂ()
 * equals it.
 */
using LanvoDex.General.Paper.Input;
using LanvoDex.General.Paper.Uof;
using LanvoDex.General.Replace;

internal partial class OrientationMediaFeature : ht, sprỂ
{
	public OrientationMediaFeature(aoa name, aoa value)
		: base(name, value)
	{
		mzq = aka.ᜁ<LanvoDex.General.Paper.Css.Orientation>().ᜀ(value.ᜄ());
	}

	public override bool ᜀ(sprὺ media)
	{
		return mzq == media.ᜂ();
	}
}
