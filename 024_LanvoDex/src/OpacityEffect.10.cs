/// <summary>
/// Makes a point whose second component is raised by afue of 255 times ial().afbt(), keeping the
/// other three components.
/// </summary>
internal class OpacityEffect : TransformBase
{
	public override CoordinatePoint __n4e07408562bedb8b60ce05c1(CoordinatePoint A_0)
	{
		return new CoordinatePoint(A_0.yct(), A_0.ycu() + MathUtil.afue(255.0 * ial().afbt()), A_0.ycv(), A_0.ycw());
	}

	protected override TransformBase __n4e07408562bedb8b60ce05c1()
	{
		return new OpacityEffect();
	}
}
