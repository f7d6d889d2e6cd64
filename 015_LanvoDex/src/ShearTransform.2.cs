/*
 * Holds X and Y shear angles in degrees and turns them into a System.Drawing Matrix.
 */
using System.Drawing.Drawing2D;

internal class ShearTransform : TransformBase2
{
	private float shearAngleX;
	private float shearAngleY;
	public ShearTransform(float angleX, float angleY)
	{
		ShearAngleX = angleX;
		ShearAngleY = angleY;
	}
	internal override Matrix GetTransform
	{
		get
		{
			Matrix matrix = new Matrix();
			// Degrees become radians before Tan, so 45 gives a factor of 1 and x shifts by one
			// unit per unit of y.
			matrix.Shear((float)System.Math.Tan(ShearAngleX/180f*3.1415926535897931), (float)System.Math.Tan(ShearAngleY/180f*3.1415926535897931));
			return matrix;
		}
	}
	public float ShearAngleX
	{
		get
		{
			return shearAngleX;
		}
		set
		{
			shearAngleX=value;
		}
	}
	public float ShearAngleY
	{
		get
		{
			return shearAngleY;
		}
		set
		{
			shearAngleY=value;
		}
	}
}
