/*
 * Produces a new Color2 that keeps the input's zyb value but adds ije().ahma() to the value
 * adjusted through a BoundsAdjuster; cloning returns a fresh instance.
 */
using System.Runtime.CompilerServices;

internal class PaddedLayoutNode : EffectBase
{
	public override Color2 __n4e07408562bedb8b60ce05c1(Color2 A_0)
	{
		BoundsAdjuster spr = new BoundsAdjuster(A_0);
		spr.aiet(spr.aiev() + ije().ahma());
		return new Color2(A_0.zyb(), spr.aieu());
	}

	protected override EffectBase __n4e07408562bedb8b60ce05c1()
	{
		return new PaddedLayoutNode();
	}

	public PaddedLayoutNode()
	{
	}
}
