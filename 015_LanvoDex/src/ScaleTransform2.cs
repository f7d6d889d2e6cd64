/*
 * Describes a scale transform by separate X and Y factors, and the one-argument constructor uses
 * one factor for both axes. ComputeMatrix builds a new Matrix from the current factors on each
 * call, so setter changes show in the next matrix. The caller owns each disposable Matrix it
 * returns.
 */
using System.Drawing.Drawing2D;

internal class ScaleTransform2 : TransformBase
{
	private float scaleX;

	private float scaleY;

	public ScaleTransform2(float scale)
		: this(scale, scale)
	{
	}

	public ScaleTransform2(float scaleX, float scaleY)
	{
		this.scaleX = scaleX;
		this.scaleY = scaleY;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override Matrix ComputeMatrix()
	{
		Matrix matrix = new Matrix();
		// Scaling the identity matrix with factors 2 and 3 maps the point (1, 1) to (2, 3).
		matrix.Scale(GetScaleX(), GetScaleY());
		return matrix;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public float GetScaleX()
	{
		return scaleX;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetScaleX(float value)
	{
		scaleX = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public float GetScaleY()
	{
		return scaleY;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetScaleY(float value)
	{
		scaleY = value;
	}
}
