/*
 * A colored point light that casts no shadow and gives the unit direction from any point toward
 * itself.
 */
using System;

internal class PointLight : ColoredElement, ILightSource
{
	public PointLight (float x, float y, float z, System.Drawing.Color color) : base(color)
	{
		X = x;
		Y = y;
		Z = z;
	}
	
	public override bool CastsShadow
	{
		get { return false; }
	}
	
	public virtual float PositionX
	{
		get { return X; }
	}
	
	public virtual float PositionY
	{
		get { return Y; }
	}
	
	public virtual float PositionZ
	{
		get { return Z; }
	}

	public void GetDirectionTo(float pointX, float pointY, float pointZ, float[] ret)
	{
		float vecX = X - pointX;
		float vecY = Y - pointY;
		float vecZ = Z - pointZ;
		float vecLength = (float)Math.Sqrt((double)(vecX*vecX + vecY*vecY + vecZ*vecZ));
		// A point at the light's own position has zero length and gets (0,0,0); for example, a
		// light at (0,0,5) seen from the origin gives (0,0,1). The ret array needs at least three
		// elements.
		if (vecLength > 0f)
		{
			float invLength = 1/vecLength;
			vecX *= invLength;
			vecY *= invLength;
			vecZ *= invLength;
		}
		ret[0] = vecX;
		ret[1] = vecY;
		ret[2] = vecZ;
	}

	float X;
	float Y;
	float Z;
}
