/*
 * Describes a rotation, in degrees, about a centre point. The centre defaults to the origin when
 * only an angle is given.
 */
using System.Drawing.Drawing2D;

internal class RotationTransform : TransformBase
{
	private float angle;

	private float centerX;

	private float centerY;

	public RotationTransform(float angle)
	{
		SetAngle(angle);
	}

	public float GetAngle()
	{
		return angle;
	}

	public void SetAngle(float value)
	{
		angle = value;
	}

	public RotationTransform(float angle, float centerX, float centerY)
		: this(angle)
	{
		SetCenterX(centerX);
		SetCenterY(centerY);
	}

	public float GetCenterX()
	{
		return centerX;
	}

	public void SetCenterX(float value)
	{
		centerX = value;
	}

	public float GetCenterY()
	{
		return centerY;
	}

	public void SetCenterY(float value)
	{
		centerY = value;
	}

	/// <summary>
	/// Matrix methods prepend by default, so points are first shifted by minus the centre, then
	/// rotated, then shifted back. For example, 90 degrees about (1,1) takes (2,1) to (1,0), then
	/// to (0,1), then to (1,2). The caller owns and must dispose the returned Matrix.
	/// </summary>
	internal override Matrix CreateTransform()
	{
		Matrix matrix = new Matrix();
		matrix.Translate(GetCenterX(), GetCenterY());
		matrix.Rotate(GetAngle());
		matrix.Translate(0f - GetCenterX(), 0f - GetCenterY());
		return matrix;
	}
}
