/*
 * An sprᮬ matches a node when its ᜂ() equals the Orientation parsed once from value.ᜄ() in the
 * constructor.
 */
using LanvoDex.General.Paper.Css;

internal partial class sprᮬ:sprᰂ, sprỆ
{
	public sprᮬ(aog owner, aog value):base(owner, value)
	{
		this.mtw = akf.ᜁ<Orientation>().ᜀ(value.ᜄ());
	}

	public override bool ᜀ(apd node)
	{
		return this.mtw == node.ᜂ();
	}
}
