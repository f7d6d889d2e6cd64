/*
 * Models a light with one fixed direction, worked out once from azimuth and elevation in degrees.
 * Every direction query returns that same unit vector, whatever the sample point.
 */
using System;
using System.Drawing;

internal class DirectionalLight : ColorBase, IImageFilter
{
	private float azimuth;

	private float elevation;

	private float directionX;

	private float directionY;

	private float directionZ;

	public DirectionalLight(float azimuth, float elevation, Color color) : base(color)
	{
		this.azimuth = azimuth;
		this.elevation = elevation;
		// The constant converts degrees to radians (π/180). The vector has unit length because
		// cos²(el)·(cos²(az)+sin²(az))+sin²(el)=1. For example, azimuth 0 and elevation 90 give
		// about (0, 0, 1).
		this.directionX = (float)Math.Cos(0.017453292519943295 * (double)azimuth) * (float)Math.Cos(0.017453292519943295 * (double)elevation);
		this.directionY = (float)Math.Sin(0.017453292519943295 * (double)azimuth) * (float)Math.Cos(0.017453292519943295 * (double)elevation);
		this.directionZ = (float)Math.Sin(0.017453292519943295 * (double)elevation);
	}

	public override bool IsFlipped()
	{
		return true;
	}

	public virtual float HorizontalAngle()
	{
		return this.azimuth;
	}

	public virtual float VerticalAngle()
	{
		return this.elevation;
	}

	/// <summary>
	/// The position arguments are ignored, and result must hold at least three elements.
	/// </summary>
	public virtual void GetDirection(float x, float y, float z, float[] result)
	{
		result[0] = this.directionX;
		result[1] = this.directionY;
		result[2] = this.directionZ;
	}

	public override float[][] BuildDirections(float x, float y, float z, int count, float[][] normals, float[][] output)
	{
		float[][] result = output;
		// A supplied output is filled in place, so it needs at least count rows with three
		// elements each.
		if (result != null)
		{
			float dirX = this.directionX;
			float dirY = this.directionY;
			float dirZ = this.directionZ;
			for (int i = 0; i < count; i++)
			{
				result[i][0] = dirX;
				result[i][1] = dirY;
				result[i][2] = dirZ;
			}
			return result;
		}
		// Otherwise every row refers to the same three-element array, so writing to one row
		// changes all of them.
		result = new float[count][];
		float[] direction = new float[3];
		direction[0] = this.directionX;
		direction[1] = this.directionY;
		direction[2] = this.directionZ;
		for (int i = 0; i < count; i++)
		{
			result[i] = direction;
		}
		return result;
	}
}
