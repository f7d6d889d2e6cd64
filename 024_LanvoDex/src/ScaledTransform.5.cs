/*
 * Maps a Colour by scaling its matrix zae value by fun().yml(), then rebuilds the colour from
 * sjr() and zag(). It also creates fresh instances of itself.
 */
using System.Drawing.Drawing2D;

internal class ScaledTransform : PointMapper
{
	public override Colour __n5feceb66ffc86f38d952786c(Colour colour)
	{
		Matrix2D matrix = new Matrix2D(colour);
		matrix.zae(matrix.zae() * fun().yml());
		return new Colour(colour.sjr(), matrix.zag());
	}

	protected override PointMapper __n5feceb66ffc86f38d952786c()
	{
		return new ScaledTransform();
	}
}
