/*
 * Holds two shear angles in degrees and turns them into a GDI+ shear matrix, using each angle's
 * tangent as the shear factor.
 */
using System;
using System.Drawing.Drawing2D;

internal class ShearTransform : TransformBase
{
	private float shearX;

	private float shearY;

	public ShearTransform(float A_0, float A_1)
	{
		SetShearX(A_0);
		SetShearY(A_1);
	}

	internal override Matrix ComputeMatrix()
	{
		Matrix matrix = new Matrix();
		double angle = GetShearX() / 180f * Math.PI;
		double angle2 = GetShearY() / 180f * Math.PI;
		// For example, a 45-degree X angle gives factor 1, so x shifts by one unit per unit of y.
		matrix.Shear((float)Math.Tan(angle), (float)Math.Tan(angle2));
		return matrix;
	}

	public float GetShearX()
	{
		return shearX;
	}

	public void SetShearX(float A_0)
	{
		shearX = A_0;
	}

	public float GetShearY()
	{
		return shearY;
	}

	public void SetShearY(float A_0)
	{
		shearY = A_0;
	}
}
