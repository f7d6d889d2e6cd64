/// <summary>
/// Builds a Color4 with only the third component changed, to `afsb(yan() * hyi().aezq())`, and
/// creates fresh instances of this transform.
/// </summary>
internal class ScaleTransform2 : TransformBase
{
	public override Color4 __n4e07408562bedb8b60ce05c1(Color4 A_0)
	{
		return new Color4(A_0.yal(), A_0.yam(), MathUtils.afsb(A_0.yan() * hyi().aezq()), A_0.yao());
	}

	protected override TransformBase __n4e07408562bedb8b60ce05c1()
	{
		return new ScaleTransform2();
	}
}
