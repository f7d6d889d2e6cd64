/*
 * Holds a 4x4 float matrix in named fields, row-major with the fourth row (offsetX, offsetY,
 * offsetZ, m44) as translation, and applies it to ColorTriplet points as row vectors divided by w.
 * The matrixType bit flags record which parts differ from identity so TransformPoint and Multiply
 * can take shorter formulas. The constructor, rotations and Multiply rebuild the flags through
 * UpdateType, except that Translate, Clone and one Multiply path set them directly.
 */
using System;
using System.Drawing;
using System.Drawing.Design;

internal class TransformMatrix2
{
	/// <summary>
	/// TransformPoint switches on the low three flag bits (at most 7), while Perspective and
	/// Homogeneous only decide whether w is computed.
	/// </summary>
	private const int TypeIdentity = 0;

	private const int TypeTranslation = 1;

	private const int TypeScaling = 2;

	private const int TypeRotation = 4;

	private const int TypePerspective = 8;

	private const int TypeHomogeneous = 16;

	/// <summary>
	/// The first digit is the row and the second the column; the fourth row lives in offsetX,
	/// offsetY, offsetZ and m44.
	/// </summary>
	private float m11;

	private float m21;

	private float m31;

	private float offsetX;

	private float m12;

	private float m22;

	private float m32;

	private float offsetY;

	private float m13;

	private float m23;

	private float m33;

	private float offsetZ;

	private float m14;

	private float m24;

	private float m34;

	private float m44;

	private int matrixType;

	/// <summary>
	/// The other fields default to zero and matrixType to TypeIdentity, which already matches these
	/// values.
	/// </summary>
	public TransformMatrix2()
	{
		m11 = m22 = (m33 = (m44 = 1f));
	}

	public TransformMatrix2(float m11, float m12, float m13, float m14, float m21, float m22, float m23, float m24, float m31, float m32, float m33, float m34, float offsetX, float offsetY, float offsetZ, float m44)
	{
		this.m11 = m11;
		this.m12 = m12;
		this.m13 = m13;
		this.m14 = m14;
		this.m21 = m21;
		this.m22 = m22;
		this.m23 = m23;
		this.m24 = m24;
		this.m31 = m31;
		this.m32 = m32;
		this.m33 = m33;
		this.m34 = m34;
		this.offsetX = offsetX;
		this.offsetY = offsetY;
		this.offsetZ = offsetZ;
		this.m44 = m44;
		UpdateType();
	}

	/// <summary>
	/// Puts (x/z, y/z, 0, 1/z) in the third row, so an input's z both shifts it and sets w.
	/// Example: point (2,4,2) with offset (1,0) gives m31 1.5, m32 2 and m34 0.5, and input (0,0,2)
	/// then has w 2 and maps to (1.5, 2, 0). A zero Z gives infinite or NaN entries, not an
	/// exception.
	/// </summary>
	public static TransformMatrix2 CreatePointScale(ColorTriplet point, PointF offset)
	{
		float x = offset.X + point.X();
		float y = offset.Y + point.Y();
		float scale = 1f / point.Z();
		return new TransformMatrix2(1f, 0f, 0f, 0f, 0f, 1f, 0f, 0f, x * scale, y * scale, 0f, scale, 0f, 0f, 0f, 1f);
	}

	public static TransformMatrix2 CreateRotation(float angle)
	{
		// Because m33 is 0, the result maps (x, y, z) to (x + z·cos/2, y + z·sin/2, 0); if
		// ToRadians returns 0, radians is π and m31 is -0.5.
		float radians = (float)(Math.PI - MathUtil.ToRadians(angle));
		float cos = (float)Math.Cos(radians) / 2f;
		float sin = (float)Math.Sin(radians) / 2f;
		return new TransformMatrix2(1f, 0f, 0f, 0f, 0f, 1f, 0f, 0f, cos, sin, 0f, 0f, 0f, 0f, 0f, 1f);
	}

	public void Translate(float x, float y, float z)
	{
		// Adding and overwriting agree while the flag is clear, because UpdateType and Reset leave
		// the offsets zero then; this path sets the flag without UpdateType, so Translate(0,0,0)
		// leaves it set with zero offsets.
		if ((matrixType & TypeTranslation) == TypeTranslation)
		{
			offsetX += x;
			offsetY += y;
			offsetZ += z;
			return;
		}
		offsetX = x;
		offsetY = y;
		offsetZ = z;
		matrixType |= TypeTranslation;
	}

	public void RotateScale(float angleX, float angleY)
	{
		// Y is applied before X, and rotations do not commute, so swapping these calls changes the
		// result.
		if (angleY != 0f)
		{
			RotateY(angleY);
		}
		if (angleX != 0f)
		{
			RotateX(angleX);
		}
	}

	private void RotateX(float angle)
	{
		double radians = MathUtil.ToRadians(angle);
		double sin = Math.Sin(radians);
		double cos = Math.Cos(radians);
		// A cosine of exactly 1.0 means no turn, so the matrix and flags stay as they are. Each
		// row's second and third entries are rotated as a pair through temporaries, because both
		// new values need both old ones; with cos 0 and sin 1, (a, b) becomes (-b, a).
		if (cos != 1.0)
		{
			float first = m12;
			float second = m13;
			m12 = (float)(cos * (double)first - sin * (double)second);
			m13 = (float)(sin * (double)first + cos * (double)second);
			first = m22;
			second = m23;
			m22 = (float)(cos * (double)first - sin * (double)second);
			m23 = (float)(sin * (double)first + cos * (double)second);
			first = m32;
			second = m33;
			m32 = (float)(cos * (double)first - sin * (double)second);
			m33 = (float)(sin * (double)first + cos * (double)second);
			first = offsetY;
			second = offsetZ;
			offsetY = (float)(cos * (double)first - sin * (double)second);
			offsetZ = (float)(sin * (double)first + cos * (double)second);
			UpdateType();
		}
	}

	private void RotateY(float angle)
	{
		double radians = MathUtil.ToRadians(angle);
		double sin = Math.Sin(radians);
		double cos = Math.Cos(radians);
		// Same pattern on the first and third entries with the sine sign reversed: with cos 0 and
		// sin 1, (a, b) becomes (b, -a).
		if (cos != 1.0)
		{
			float first = m11;
			float second = m13;
			m11 = (float)(cos * (double)first + sin * (double)second);
			m13 = (float)(0.0 - sin * (double)first + cos * (double)second);
			first = m21;
			second = m23;
			m21 = (float)(cos * (double)first + sin * (double)second);
			m23 = (float)(0.0 - sin * (double)first + cos * (double)second);
			first = m31;
			second = m33;
			m31 = (float)(cos * (double)first + sin * (double)second);
			m33 = (float)(0.0 - sin * (double)first + cos * (double)second);
			first = offsetX;
			second = offsetZ;
			offsetX = (float)(cos * (double)first + sin * (double)second);
			offsetZ = (float)(0.0 - sin * (double)first + cos * (double)second);
			UpdateType();
		}
	}

	public void TransformRange(ColorTriplet[] points, int start, int count)
	{
		// The end is clipped to the array length; a non-positive count does nothing, and a
		// negative start with a positive count throws IndexOutOfRangeException.
		int end = start + count;
		if (points.Length < end)
		{
			end = points.Length;
		}
		for (int i = start; i < end; i++)
		{
			points[i] = TransformPoint(points[i]);
		}
	}

	public ColorTriplet TransformPoint(ColorTriplet point)
	{
		ColorTriplet result = new ColorTriplet(point.X(), point.Y(), point.Z());
		int type = matrixType;
		float x = result.X();
		float y = result.Y();
		float z = result.Z();
		float w;
		// w is computed only when a perspective or homogeneous flag is set; a zero w returns the
		// input unchanged rather than dividing by zero.
		if ((type & (TypePerspective | TypeHomogeneous)) != 0)
		{
			w = x * m14 + y * m24 + z * m34 + m44;
		}
		else
		{
			w = 1f;
		}
		if (w == 0f)
		{
			return new ColorTriplet(x, y, z);
		}
		// A value of 0 matches no case and keeps the copied input. Case 4 omits the diagonal
		// because UpdateType sets Rotation alone only when m11, m22 and m33 are all zero.
		switch (type & 7)
		{
		case 1:
			result = new ColorTriplet(x + offsetX, y + offsetY, z + offsetZ);
			break;
		case 2:
			result = new ColorTriplet(x * m11, y * m22, z * m33);
			break;
		case 3:
			result = new ColorTriplet(x * m11 + offsetX, y * m22 + offsetY, z * m33 + offsetZ);
			break;
		case 4:
			result = new ColorTriplet(y * m21 + z * m31, x * m12 + z * m32, x * m13 + y * m23);
			break;
		case 5:
			result = new ColorTriplet(y * m21 + z * m31 + offsetX, x * m12 + z * m32 + offsetY, x * m13 + y * m23 + offsetZ);
			break;
		case 6:
			result = new ColorTriplet(x * m11 + y * m21 + z * m31, x * m12 + y * m22 + z * m32, x * m13 + y * m23 + z * m33);
			break;
		case 7:
			result = new ColorTriplet(x * m11 + y * m21 + z * m31 + offsetX, x * m12 + y * m22 + z * m32 + offsetY, x * m13 + y * m23 + z * m33 + offsetZ);
			break;
		}
		result.X(result.X() / w);
		result.Y(result.Y() / w);
		result.Z(result.Z() / w);
		return result;
	}

	public void TransformPoints(ColorTriplet[] points)
	{
		TransformRange(points, 0, points.Length);
	}

	public void Multiply(TransformMatrix2 other)
	{
		if (other == null)
		{
			return;
		}
		// Computes this × other, so a point passes through this first. Because all of other's
		// entries are copied first, m.Multiply(m) reads the original values. Example: this
		// translates by (1,0,0) and other scales by 2, so offsetX becomes 2 and (1,0,0) maps to 4.
		int type = matrixType;
		int otherType = other.matrixType;
		float b11 = other.m11;
		float b21 = other.m21;
		float b31 = other.m31;
		float b41 = other.offsetX;
		float b12 = other.m12;
		float b22 = other.m22;
		float b32 = other.m32;
		float b42 = other.offsetY;
		float b13 = other.m13;
		float b23 = other.m23;
		float b33 = other.m33;
		float b43 = other.offsetZ;
		float b14 = other.m14;
		float b24 = other.m24;
		float b34 = other.m34;
		float b44 = other.m44;
		// With neither flag, the fourth row is (0,0,0,1), so the product's fourth row is simply
		// other's.
		if ((type & (TypeTranslation | TypeHomogeneous)) == 0)
		{
			offsetX = b41;
			offsetY = b42;
			offsetZ = b43;
			m44 = b44;
		}
		else
		{
			float a1 = offsetX;
			float a2 = offsetY;
			float a3 = offsetZ;
			float a4 = m44;
			offsetX = a1 * b11 + a2 * b21 + a3 * b31 + a4 * b41;
			offsetY = a1 * b12 + a2 * b22 + a3 * b32 + a4 * b42;
			offsetZ = a1 * b13 + a2 * b23 + a3 * b33 + a4 * b43;
			m44 = a1 * b14 + a2 * b24 + a3 * b34 + a4 * b44;
		}
		// Each case uses only the entries its flags allow: 0 copies other's rows, 2 scales each
		// row of other by one diagonal entry, 4 combines other's rows through the off-diagonal
		// entries, and 6 forms the full 3x3 product. Case 0 merges in other's flags and returns
		// without UpdateType.
		switch (type & (TypeScaling | TypeRotation))
		{
		case 0:
			m11 = b11;
			m12 = b12;
			m13 = b13;
			m14 = b14;
			m21 = b21;
			m22 = b22;
			m23 = b23;
			m24 = b24;
			m31 = b31;
			m32 = b32;
			m33 = b33;
			m34 = b34;
			matrixType |= otherType;
			return;
		case 2:
		{
			float scale = m11;
			m11 = scale * b11;
			m12 = scale * b12;
			m13 = scale * b13;
			m14 = scale * b14;
			scale = m22;
			m21 = scale * b21;
			m22 = scale * b22;
			m23 = scale * b23;
			m24 = scale * b24;
			scale = m33;
			m31 = scale * b31;
			m32 = scale * b32;
			m33 = scale * b33;
			m34 = scale * b34;
			break;
		}
		case 4:
		{
			float a1 = m12;
			float a2 = m13;
			m11 = a1 * b21 + a2 * b31;
			m12 = a1 * b22 + a2 * b32;
			m13 = a1 * b23 + a2 * b33;
			m14 = a1 * b24 + a2 * b34;
			a1 = m21;
			a2 = m23;
			m21 = a1 * b11 + a2 * b31;
			m22 = a1 * b12 + a2 * b32;
			m23 = a1 * b13 + a2 * b33;
			m24 = a1 * b14 + a2 * b34;
			a1 = m31;
			a2 = m32;
			m31 = a1 * b11 + a2 * b21;
			m32 = a1 * b12 + a2 * b22;
			m33 = a1 * b13 + a2 * b23;
			m34 = a1 * b14 + a2 * b24;
			break;
		}
		case 6:
		{
			float a1 = m11;
			float a2 = m12;
			float a3 = m13;
			m11 = a1 * b11 + a2 * b21 + a3 * b31;
			m12 = a1 * b12 + a2 * b22 + a3 * b32;
			m13 = a1 * b13 + a2 * b23 + a3 * b33;
			m14 = a1 * b14 + a2 * b24 + a3 * b34;
			a1 = m21;
			a2 = m22;
			a3 = m23;
			m21 = a1 * b11 + a2 * b21 + a3 * b31;
			m22 = a1 * b12 + a2 * b22 + a3 * b32;
			m23 = a1 * b13 + a2 * b23 + a3 * b33;
			m24 = a1 * b14 + a2 * b24 + a3 * b34;
			a1 = m31;
			a2 = m32;
			a3 = m33;
			m31 = a1 * b11 + a2 * b21 + a3 * b31;
			m32 = a1 * b12 + a2 * b22 + a3 * b32;
			m33 = a1 * b13 + a2 * b23 + a3 * b33;
			m34 = a1 * b14 + a2 * b24 + a3 * b34;
			break;
		}
		}
		UpdateType();
	}

	public TransformMatrix2 Clone()
	{
		// The initializer replaces the flags that UpdateType derived in the constructor, so the
		// clone keeps any extra flag, such as Translation set by Translate(0,0,0).
		return new TransformMatrix2(m11, m12, m13, m14, m21, m22, m23, m24, m31, m32, m33, m34, offsetX, offsetY, offsetZ, m44)
		{
			matrixType = matrixType
		};
	}

	private void UpdateType()
	{
		// Rebuilds the flags with exact float comparisons, so a residue like 1e-16 counts as set.
		// Scaling alone needs zero off-diagonals and a diagonal entry other than 1; for example, a
		// diagonal of (2,1,1) gives the value 2.
		matrixType = TypeIdentity;
		if (offsetX != 0f || offsetY != 0f || offsetZ != 0f)
		{
			matrixType |= TypeTranslation;
		}
		if (m14 != 0f || m24 != 0f || m34 != 0f)
		{
			matrixType |= TypePerspective;
		}
		if (m44 != 1f)
		{
			matrixType |= TypeHomogeneous;
		}
		if (m21 != 0f || m31 != 0f || m12 != 0f || m32 != 0f || m13 != 0f || m23 != 0f)
		{
			if (m11 != 0f || m22 != 0f || m33 != 0f)
			{
				matrixType |= TypeScaling | TypeRotation;
			}
			else
			{
				matrixType |= TypeRotation;
			}
		}
		else if (m11 != 1f || m22 != 1f || m33 != 1f)
		{
			matrixType |= TypeScaling;
		}
	}

	public void Reset()
	{
		m11 = (m22 = (m33 = (m44 = 1f)));
		m21 = (m31 = (offsetX = (m12 = (m32 = (offsetY = (m13 = (m23 = (offsetZ = (m14 = (m24 = (m34 = 0f)))))))))));
		matrixType = TypeIdentity;
	}
}
