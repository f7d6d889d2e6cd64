/*
 * Clone returns a brand-new ElementCloner rather than copying this instance.
 */
using LanvoDex.Graphics.Structure;

internal class ElementCloner : ElementBase
{
	public override sprᰭ Clone()
	{
		return new ElementCloner();
	}
}
