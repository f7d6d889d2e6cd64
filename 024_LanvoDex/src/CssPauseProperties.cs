/*
 * Exposes the pause-after and pause-before properties of a wrapped source, each read through the
 * base class by property type.
 */
using LanvoDex.General.Paper.Css.Model;

internal class CssPauseProperties : sprᴸ
{
	public sprỀ PauseAfter
	{
		get
		{
			return ᜀ<aem>(PropertyType.PauseAfter, aem.ᜁ()).ᜆ().ᜅ();
		}
	}

	public sprỀ PauseBefore
	{
		get
		{
			return ᜀ<spr᳘>(PropertyType.PauseBefore, spr᳘.ᜁ()).ᜆ().ᜅ();
		}
	}

	internal CssPauseProperties(sprᠬ source)
		: base(source)
	{
	}
}
