/*
 * Adds nothing to PathTransformBase except Clone, which returns a new ShadowBuilder.
 */
using LanvoDex;
using Spire.License;
using LanvoDex.Xmp;

internal class ShadowBuilder : PathTransformBase
{
	public override sprḧ Clone()
	{
		return new ShadowBuilder();
	}
}
