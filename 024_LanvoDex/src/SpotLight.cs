/*
 * Models a light placed at an origin and aimed at a target, and computes how strongly it lights a
 * given point. The constructor precomputes a unit aim direction and the cosine of the cone angle.
 * ComputeIntensity writes the unit vector from a point toward the light into a caller array and
 * returns a falloff value. WeightDirection scales that vector by the value, WriteIntensity stores
 * it in slot 3, and ComputeBatch applies WriteIntensity along a row of points stepped in x.
 */
using System;
using System.Drawing;

internal class SpotLight : sprỦ
{
	private float originX;

	private float originY;

	private float originZ;

	private float targetX;

	private float targetY;

	private float targetZ;

	private float exponent;

	private float coneAngle;

	private float cosConeAngle;

	private readonly float[] direction = new float[3];

	public SpotLight(float originX, float originY, float originZ, float targetX, float targetY, float targetZ, float exponent, float coneAngle, Color color)
		: base(color)
	{
		this.originX = originX;
		this.originY = originY;
		this.originZ = originZ;
		this.targetX = targetX;
		this.targetY = targetY;
		this.targetZ = targetZ;
		this.exponent = exponent;
		this.coneAngle = coneAngle;
		// coneAngle is in degrees and the constant converts it to radians, so 60 gives a cosine of
		// 0.5.
		cosConeAngle = (float)Math.Cos(0.017453292519943295 * (double)coneAngle);
		direction[0] = targetX - originX;
		direction[1] = targetY - originY;
		direction[2] = targetZ - originZ;
		float num = 1f / (float)Math.Sqrt(direction[0] * direction[0] + direction[1] * direction[1] + direction[2] * direction[2]);
		direction[0] *= num;
		direction[1] *= num;
		direction[2] *= num;
	}

	public float ComputeIntensity(float x, float y, float z, float[] result)
	{
		float num = originX - x;
		float num2 = originY - y;
		float num3 = originZ - z;
		float num4 = 1f / (float)Math.Sqrt((double)(num * num + num2 * num2 + num3 * num3));
		num *= num4;
		num2 *= num4;
		num3 *= num4;
		// The offset points from the point to the light, so its negated dot product with the aim
		// direction is the cosine of the angle off the beam axis.
		float value = -(num * direction[0] + num2 * direction[1] + num3 * direction[2]);
		result[0] = num;
		result[1] = num2;
		result[2] = num3;
		// Points on or outside the cone get zero, but result still holds the direction.
		if (value <= cosConeAngle)
		{
			return 0f;
		}
		// Six squarings raise the ratio to the 64th power, so the edge fades softly. A ratio of 1
		// at the rim gives 0, while 0.9 gives about 0.999.
		float num5 = cosConeAngle / value;
		num5 *= num5;
		num5 *= num5;
		num5 *= num5;
		num5 *= num5;
		num5 *= num5;
		num5 *= num5;
		num5 = 1f - num5;
		return num5 * (float)Math.Pow(value, exponent);
	}

	public override bool IsOmnidirectional()
	{
		return false;
	}

	public virtual float OriginX()
	{
		return originX;
	}

	public virtual float OriginY()
	{
		return originY;
	}

	public virtual float OriginZ()
	{
		return originZ;
	}

	public virtual float TargetX()
	{
		return targetX;
	}

	public virtual float TargetY()
	{
		return targetY;
	}

	public virtual float TargetZ()
	{
		return targetZ;
	}

	public virtual float Exponent()
	{
		return exponent;
	}

	public virtual float ConeAngle()
	{
		return coneAngle;
	}

	public void WeightDirection(float x, float y, float z, float[] result)
	{
		float num = ComputeIntensity(x, y, z, result);
		result[0] *= num;
		result[1] *= num;
		result[2] *= num;
	}

	public void WriteIntensity(float x, float y, float z, float[] result)
	{
		// result needs at least four slots, because slots 0 to 2 receive the direction.
		result[3] = ComputeIntensity(x, y, z, result);
	}

	public virtual float[][] ComputeBatch(float x, float y, float step, int count, float[][] heights, float[][] results)
	{
		float[][] array = results;
		if (array == null)
		{
			array = ArrayFactory.CreateJaggedArray(count, 4);
		}
		for (int i = 0; i < count; i++)
		{
			// y stays fixed for the row, and each point's z comes from slot 3 of its heights
			// entry.
			WriteIntensity(x, y, heights[i][3], array[i]);
			x += step;
		}
		return array;
	}
}
