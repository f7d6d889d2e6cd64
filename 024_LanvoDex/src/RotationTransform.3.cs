/*
 * Describes a rotation about a chosen center and turns it into a GDI+ Matrix.
 */
using System.Drawing.Drawing2D;

internal class RotationTransform : Transform2
{
	private float angle;

	private float centerX;

	private float centerY;

	/// <summary>
	/// With this constructor the center stays at (0, 0), the origin.
	/// </summary>
	public RotationTransform(float A_0)
	{
		SetAngle(A_0);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public float Angle()
	{
		return angle;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetAngle(float A_0)
	{
		angle = A_0;
	}

	public RotationTransform(float A_0, float A_1, float A_2)
		: this(A_0)
	{
		SetCenterX(A_1);
		SetCenterY(A_2);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public float CenterX()
	{
		return centerX;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetCenterX(float A_0)
	{
		centerX = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public float CenterY()
	{
		return centerY;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetCenterY(float A_0)
	{
		centerY = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override Matrix ToMatrix()
	{
		// Matrix calls prepend by default. A point is first shifted by minus the center, then
		// rotated by Angle degrees, then shifted back. For example, 90 degrees about (10, 0) maps
		// the point (20, 0) to (10, 10).
		Matrix matrix = new Matrix();
		matrix.Translate(CenterX(), CenterY());
		matrix.Rotate(Angle());
		matrix.Translate(0f - CenterX(), 0f - CenterY());
		return matrix;
	}
}
