/*
 * Abstract base holding an X,Y position; subclasses apply a point offset to a referenced BarLayer.
 */
using System.Drawing;
abstract class PositionedShape
{
	public	float	X;
	public	float	Y;
	public	abstract	void ApplyOffset(ref BarLayer A_0,
		PointF A_1);
	protected PositionedShape() {
	}
}
