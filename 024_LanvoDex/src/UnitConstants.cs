/// <summary>
/// Holds the points-per-inch factor; for example, 2 inches is 144 points.
/// </summary>
internal class UnitConstants {
	public const int PointsPerInch = 72;
}
