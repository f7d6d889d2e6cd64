/*
 * Adds nothing to PathTransformBase except Clone, which returns a new PlainBuilder.
 */
using LanvoDex;
using Spire.License;
using LanvoDex.Xmp;

internal class PlainBuilder : PathTransformBase
{
	public override sprḧ Clone()
	{
		return new PlainBuilder();
	}
}
