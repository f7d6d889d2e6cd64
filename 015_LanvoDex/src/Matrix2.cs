/// <summary>
/// Holds a 4x4 float matrix that transforms Vector3 points as row vectors, with the translation in
/// the fourth row and the fourth column giving the divisor w. A bit mask in matrixType records
/// which of translation, scale, rotation, perspective and non-unit m44 are present, and
/// TransformPoint and Multiply branch on it to skip terms known to be zero or one. The constructor,
/// the rotations and most of Multiply rebuild the mask through UpdateType, while Translate and the
/// identity branch of Multiply set bits directly, so any code that writes fields must leave the
/// mask matching them.
/// </summary>
internal class Matrix2
{
	/// <summary>
	/// Bit values combined in matrixType; translation, scale and rotation fill the low three bits,
	/// which TransformPoint switches on after masking with 7.
	/// </summary>
	private const int TypeIdentity = 0;
	private const int TypeTranslation = 1;
	private const int TypeScale = 2;
	private const int TypeRotation = 4;
	private const int TypePerspective = 8;
	private const int TypeNonUnitW = 16;
	private float m11;
	private float m21;
	private float m31;
	private float m41;
	private float m12;
	private float m22;
	private float m32;
	private float m42;
	private float m13;
	private float m23;
	private float m33;
	private float m43;
	private float m14;
	private float m24;
	private float m34;
	private float m44;
	private int matrixType;

	public Matrix2()
	{
		// The other fields stay zero and matrixType stays 0, so this is the identity.
		m11 = m22 = m33 = m44 = 1f;
	}

	/// <summary>
	/// Arguments come row by row (m11, m12, m13, m14, m21, ...), unlike the field declaration
	/// order.
	/// </summary>
	public Matrix2(float m11, float m12, float m13, float m14, float m21, float m22, float m23, float m24, float m31, float m32, float m33, float m34, float m41, float m42, float m43, float m44)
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
		this.m41 = m41;
		this.m42 = m42;
		this.m43 = m43;
		this.m44 = m44;
		UpdateType();
	}

	public static Matrix2 CreateScaledTranslation(Vector3 point, System.Drawing.PointF offset)
	{
		// Worked case: offset (10, 20) with point components 2, 3, 4 gives offsetX 12, offsetY 23,
		// scale 0.25, so m31 = 3, m32 = 5.75, m34 = 0.25 and the mask becomes 14 (scale, rotation,
		// perspective); a zero third component makes scale infinite.
		float offsetX = offset.X + point.ich();
		float offsetY = offset.Y + point.ici();
		float scale = 1f / point.icj();
		return new Matrix2(1f, 0f, 0f, 0f, 0f, 1f, 0f, 0f, offsetX * scale, offsetY * scale, 0f, scale, 0f, 0f, 0f, 1f);
	}

	public static Matrix2 CreateFromAngle(float angle)
	{
		float radians = (float)(System.Math.PI - MathHelper.afrx(angle));
		// Both halves are stored in the third row, so the input z feeds x and y while m33 = 0
		// drops z from the output.
		float cos = (float)System.Math.Cos(radians) / 2f;
		float sin = (float)System.Math.Sin(radians) / 2f;
		return new Matrix2(1f, 0f, 0f, 0f, 0f, 1f, 0f, 0f, cos, sin, 0f, 0f, 0f, 0f, 0f, 1f);
	}

	public void Translate(float x, float y, float z)
	{
		// A clear translation bit is taken to mean m41..m43 are zero, so they are overwritten;
		// adding to the fourth row matches multiplying by a translation only while m14, m24, m34
		// are zero and m44 is 1.
		if ((matrixType & 1) == 1)
		{
			m41 += x;
			m42 += y;
			m43 += z;
		}
		else
		{
			m41 = x;
			m42 = y;
			m43 = z;
			matrixType |= 1;
		}
	}

	public void RotateByAngles(float angleX, float angleY)
	{
		// Y is applied before X; rotations do not commute, so swapping these calls changes the
		// result.
		if (angleY != 0f)
		{
			RotateAroundY(angleY);
		}
		if (angleX != 0f)
		{
			RotateAroundX(angleX);
		}
	}

	private void RotateAroundX(float angle)
	{
		double radians = MathHelper.afrx(angle);
		double sin = System.Math.Sin(radians);
		double cos = System.Math.Cos(radians);
		// When cos is exactly 1 the matrix and its mask are left untouched.
		if (cos != 1.0)
		{
			// Each row's second and third entries are read into locals first so the new m12 does
			// not feed into m13; the math runs in double and rounds back to float per entry.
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
			first = m42;
			second = m43;
			m42 = (float)(cos * (double)first - sin * (double)second);
			m43 = (float)(sin * (double)first + cos * (double)second);
			UpdateType();
		}
	}

	private void RotateAroundY(float angle)
	{
		double radians = MathHelper.afrx(angle);
		double sin = System.Math.Sin(radians);
		double cos = System.Math.Cos(radians);
		if (cos != 1.0)
		{
			// Same pattern on the first and third columns, with the sine sign flipped relative to
			// the X rotation.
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
			first = m41;
			second = m43;
			m41 = (float)(cos * (double)first + sin * (double)second);
			m43 = (float)(0.0 - sin * (double)first + cos * (double)second);
			UpdateType();
		}
	}

	public void TransformPoints(Vector3[] points, int offset, int count)
	{
		// The end is clamped to the array length; a zero or negative count changes nothing.
		int end = offset + count;
		if (end > points.Length)
		{
			end = points.Length;
		}
		for (int i = offset; i < end; i++)
		{
			points[i] = TransformPoint(points[i]);
		}
	}

	public Vector3 TransformPoint(Vector3 point)
	{
		Vector3 result = new Vector3(point.ich(), point.ici(), point.icj());
		int type = matrixType;
		float x = result.ich();
		float y = result.ici();
		float z = result.icj();
		float w;
		// 0x18 is perspective or non-unit m44; without either, w is 1 and no divide changes the
		// result.
		if ((type & 0x18) != 0)
		{
			w = x * m14 + y * m24 + z * m34 + m44;
		}
		else
		{
			w = 1f;
		}
		// A zero divisor returns the input coordinates unchanged instead of dividing by zero.
		if (w == 0f)
		{
			return new Vector3(x, y, z);
		}
		// Cases 0 to 7 cover every value of the low three bits, so the default branch is never
		// reached. Example for case 3: (2, 3, 4) with m11 = m22 = m33 = 2 and m41 = 1 gives (5, 7,
		// 9).
		type &= 7;
		switch (type)
		{
		case 0:
			break;
		case 1:
			result = new Vector3(x + m41, y + m42, z + m43);
			break;
		case 2:
			result = new Vector3(x * m11, y * m22, z * m33);
			break;
		case 3:
			result = new Vector3(x * m11 + m41, y * m22 + m42, z * m33 + m43);
			break;
		case 4:
			// Rotation without the scale bit means UpdateType found m11, m22 and m33 all zero, so
			// the diagonal terms are dropped.
			result = new Vector3(y * m21 + z * m31, x * m12 + z * m32, x * m13 + y * m23);
			break;
		case 5:
			result = new Vector3(y * m21 + z * m31 + m41, x * m12 + z * m32 + m42, x * m13 + y * m23 + m43);
			break;
		case 6:
			result = new Vector3(x * m11 + y * m21 + z * m31, x * m12 + y * m22 + z * m32, x * m13 + y * m23 + z * m33);
			break;
		case 7:
			result = new Vector3(x * m11 + y * m21 + z * m31 + m41, x * m12 + y * m22 + z * m32 + m42, x * m13 + y * m23 + z * m33 + m43);
			break;
		default:
			throw new System.ExecutionEngineException();
		}
		result.ich(result.ich() / w);
		result.ici(result.ici() / w);
		result.ick(result.icj() / w);
		return result;
	}

	public void TransformAllPoints(Vector3[] points)
	{
		this.TransformPoints(points, 0, points.Length);
	}

	/// <summary>
	/// Replaces this matrix with this times other; a null argument leaves it unchanged.
	/// </summary>
	public void Multiply(Matrix2 other)
	{
		if (other == null)
		{
			return;
		}
		int thisType = matrixType;
		int otherType = other.matrixType;
		float o11 = other.m11;
		float o21 = other.m21;
		float o31 = other.m31;
		float o41 = other.m41;
		float o12 = other.m12;
		float o22 = other.m22;
		float o32 = other.m32;
		float o42 = other.m42;
		float o13 = other.m13;
		float o23 = other.m23;
		float o33 = other.m33;
		float o43 = other.m43;
		float o14 = other.m14;
		float o24 = other.m24;
		float o34 = other.m34;
		float o44 = other.m44;
		float c1;
		float c2;
		float c3;
		float c4;
		// Without translation or non-unit m44 the fourth row is (0, 0, 0, 1), so its product is
		// other's fourth row.
		if ((thisType & 17) != 0)
		{
			c1 = m41;
			c2 = m42;
			c3 = m43;
			c4 = m44;
			m41 = c1 * o11 + c2 * o21 + c3 * o31 + c4 * o41;
			m42 = c1 * o12 + c2 * o22 + c3 * o32 + c4 * o42;
			m43 = c1 * o13 + c2 * o23 + c3 * o33 + c4 * o43;
			m44 = c1 * o14 + c2 * o24 + c3 * o34 + c4 * o44;
		}
		else
		{
			m41 = o41;
			m42 = o42;
			m43 = o43;
			m44 = o44;
		}
		// Bit 4 alone means a zero diagonal, so those cases use only off-diagonal entries; other's
		// values were copied into locals before any field was written.
		switch (thisType & 6)
		{
		case 0:
			m11 = o11;
			m12 = o12;
			m13 = o13;
			m14 = o14;
			m21 = o21;
			m22 = o22;
			m23 = o23;
			m24 = o24;
			m31 = o31;
			m32 = o32;
			m33 = o33;
			m34 = o34;
			// The identity branch merges the masks and returns without UpdateType.
			matrixType |= otherType;
			return;
		case 2:
			c1 = m11;
			m11 = c1 * o11;
			m12 = c1 * o12;
			m13 = c1 * o13;
			m14 = c1 * o14;
			c1 = m22;
			m21 = c1 * o21;
			m22 = c1 * o22;
			m23 = c1 * o23;
			m24 = c1 * o24;
			c1 = m33;
			m31 = c1 * o31;
			m32 = c1 * o32;
			m33 = c1 * o33;
			m34 = c1 * o34;
			break;
		case 4:
			c2 = m12;
			c3 = m13;
			m11 = c2 * o21 + c3 * o31;
			m12 = c2 * o22 + c3 * o32;
			m13 = c2 * o23 + c3 * o33;
			m14 = c2 * o24 + c3 * o34;
			c1 = m21;
			c3 = m23;
			m21 = c1 * o11 + c3 * o31;
			m22 = c1 * o12 + c3 * o32;
			m23 = c1 * o13 + c3 * o33;
			m24 = c1 * o14 + c3 * o34;
			c1 = m31;
			c2 = m32;
			m31 = c1 * o11 + c2 * o21;
			m32 = c1 * o12 + c2 * o22;
			m33 = c1 * o13 + c2 * o23;
			m34 = c1 * o14 + c2 * o24;
			break;
		case 6:
			c1 = m11;
			c2 = m12;
			c3 = m13;
			m11 = c1 * o11 + c2 * o21 + c3 * o31;
			m12 = c1 * o12 + c2 * o22 + c3 * o32;
			m13 = c1 * o13 + c2 * o23 + c3 * o33;
			m14 = c1 * o14 + c2 * o24 + c3 * o34;
			c1 = m21;
			c2 = m22;
			c3 = m23;
			m21 = c1 * o11 + c2 * o21 + c3 * o31;
			m22 = c1 * o12 + c2 * o22 + c3 * o32;
			m23 = c1 * o13 + c2 * o23 + c3 * o33;
			m24 = c1 * o14 + c2 * o24 + c3 * o34;
			c1 = m31;
			c2 = m32;
			c3 = m33;
			m31 = c1 * o11 + c2 * o21 + c3 * o31;
			m32 = c1 * o12 + c2 * o22 + c3 * o32;
			m33 = c1 * o13 + c2 * o23 + c3 * o33;
			m34 = c1 * o14 + c2 * o24 + c3 * o34;
			break;
		default:
			throw new System.ExecutionEngineException();
		}
		UpdateType();
	}

	public Matrix2 Clone()
	{
		Matrix2 copy = new Matrix2(m11, m12, m13, m14, m21, m22, m23, m24, m31, m32, m33, m34, m41, m42, m43, m44);
		// Copies the mask as it stands, including bits set directly by Translate or Multiply,
		// instead of the rebuilt mask from the constructor.
		copy.matrixType = matrixType;
		return copy;
	}

	private void UpdateType()
	{
		matrixType = 0;
		if (m41 != 0f || m42 != 0f || m43 != 0f)
		{
			matrixType |= 1;
		}
		if (m14 != 0f || m24 != 0f || m34 != 0f)
		{
			matrixType |= 8;
		}
		if (m44 != 1f)
		{
			matrixType |= 16;
		}
		// Any off-diagonal entry sets the rotation bit; the scale bit joins it when any diagonal
		// entry is nonzero, even if all are 1.
		if (m21 != 0f || m31 != 0f || m12 != 0f || m32 != 0f || m13 != 0f || m23 != 0f)
		{
			if (m11 != 0f || m22 != 0f || m33 != 0f)
			{
				matrixType |= 6;
			}
			else
			{
				matrixType |= 4;
			}
		}
		else if (m11 != 1f || m22 != 1f || m33 != 1f)
		{
			matrixType |= 2;
		}
	}

	public void Reset()
	{
		// Restores the identity with mask 0, matching the parameterless constructor.
		m11 = m22 = m33 = m44 = 1f;
		m21 = m31 = m41 = m12 = m32 = m42 = m13 = m23 = m43 = m14 = m24 = m34 = 0f;
		matrixType = 0;
	}
}
