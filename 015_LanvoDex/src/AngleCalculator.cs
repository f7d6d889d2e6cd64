using System;

internal class AngleCalculator : BinaryFunction
{
	/// <summary>
	/// 指定的一对浮点数的反正切值，该值是指点 x,y 与原点之间的线条和 X 轴之间的夹角。
	/// </summary>
	public double ComputeNormalizedAngle(double x, double y)
	{
		// Atan2 gives radians in the range -π to π, with the arguments ordered y then x.
		double temp = Math.Atan2(y, x);
		return UnitConverter.NormalizedUnitsToAngle(temp);
	}
}
