/*
 * Holds a 4x4 float matrix that transforms PointNode values, plus a bit mask marking which entry
 * groups may be nonzero so cheaper formulas can be chosen. Matrices start as identity, as sixteen
 * column-ordered values, or from the two factory methods. They are then changed in place by
 * SetTranslation, Rotate and Multiply. TransformPoint reads the mask to pick a formula and to
 * decide whether w must be computed. Any edit to entries has to leave the mask covering each
 * nonzero group, either through UpdateType or by setting bits directly.
 */
using System;
using System.Drawing;

internal class Matrix4x4
{
	/// <summary>
	/// Bit flags for matrixType: Translate is m03, m13 or m23 nonzero; Shear is any off-diagonal of
	/// the upper-left 3x3 nonzero; Scale is a diagonal not all 1, or any nonzero diagonal alongside
	/// shear; Perspective is m30, m31 or m32 nonzero; NonUnitW is m33 other than 1.
	/// </summary>
	private const int TypeIdentity = 0;
	private const int TypeTranslate = 1;
	private const int TypeScale = 2;
	private const int TypeShear = 4;
	private const int TypePerspective = 8;
	private const int TypeNonUnitW = 16;

	/// <summary>
	/// Entries are named by row then column: TransformPoint multiplies row r by the input, so the
	/// fourth column is the translation and the fourth row produces w.
	/// </summary>
	private float m00;
	private float m01;
	private float m02;
	private float m03;
	private float m10;
	private float m11;
	private float m12;
	private float m13;
	private float m20;
	private float m21;
	private float m22;
	private float m23;
	private float m30;
	private float m31;
	private float m32;
	private float m33;
	/// <summary>
	/// A cached mask that must never leave a nonzero group unmarked, because TransformPoint and
	/// Multiply skip the terms of groups whose bit is clear.
	/// </summary>
	private int matrixType;

	public Matrix4x4()
	{
		// Identity, and the zero mask already matches it, so UpdateType is not needed here.
		this.m00 = m11 = m22 = m33 = 1f;
	}

	/// <summary>
	/// Arguments arrive column by column: A_0 to A_3 fill m00, m10, m20, m30, and A_12 to A_14
	/// become the translation m03, m13, m23.
	/// </summary>
	public Matrix4x4(float A_0, float A_1, float A_2, float A_3, float A_4, float A_5, float A_6, float A_7, float A_8, float A_9, float A_10, float A_11, float A_12, float A_13, float A_14, float A_15)
	{
		this.m00 = A_0;
		this.m10 = A_1;
		this.m20 = A_2;
		this.m30 = A_3;
		this.m01 = A_4;
		this.m11 = A_5;
		this.m21 = A_6;
		this.m31 = A_7;
		this.m02 = A_8;
		this.m12 = A_9;
		this.m22 = A_10;
		this.m32 = A_11;
		this.m03 = A_12;
		this.m13 = A_13;
		this.m23 = A_14;
		this.m33 = A_15;
		this.UpdateType();
	}

	/// <summary>
	/// Third column becomes (a*c, b*c, 0, c), with c the reciprocal of viewer's third value, so
	/// TransformPoint gives w = z*c + 1 and outputs x + z*a*c, y + z*b*c and 0 before dividing. A
	/// third value of 0 makes c float infinity rather than throwing.
	/// </summary>
	public static Matrix4x4 CreateProjection(PointNode viewer, PointF offset)
	{
		float a = offset.X + viewer.fas();
		float b = offset.Y + viewer.fat();
		float c = 1f / viewer.fau();
		return new Matrix4x4(1f, 0f, 0f, 0f, 0f, 1f, 0f, 0f, a * c, b * c, 0f, c, 0f, 0f, 0f, 1f);
	}

	/// <summary>
	/// Third column becomes (b, c, 0, 0), so the third input feeds the first two outputs and the
	/// third output is 0. Example: if wqb returns 0, b is -0.5 and c is nearly 0, giving (x - z/2,
	/// y, 0).
	/// </summary>
	public static Matrix4x4 CreateHalfAngleRotation(float angle)
	{
		float a = (float)(3.1415926535897931 - AngleMath.wqb(angle));
		float b = (float)Math.Cos(a) / 2f;
		float c = (float)Math.Sin(a) / 2f;
		return new Matrix4x4(1f, 0f, 0f, 0f, 0f, 1f, 0f, 0f, b, c, 0f, 0f, 0f, 0f, 0f, 1f);
	}

	public void SetTranslation(float x, float y, float z)
	{
		// With the bit already set, offsets accumulate: two calls with x = 1 leave m03 at 2. They
		// are added to the fourth column as is, so they act after the linear part.
		if ((this.matrixType & TypeTranslate) == TypeTranslate)
		{
			this.m03 += x;
			this.m13 += y;
			this.m23 += z;
		}
		else
		{
			this.m03 = x;
			this.m13 = y;
			this.m23 = z;
			this.matrixType |= TypeTranslate;
		}
	}

	public void Rotate(float angleX, float angleY)
	{
		// Each turn left-multiplies the matrix, so points get the old transform, then the Y turn,
		// then the X turn.
		if (angleY != 0f)
		{
			this.RotateY(angleY);
		}
		if (angleX != 0f)
		{
			this.RotateX(angleX);
		}
	}

	private void RotateX(float angle)
	{
		double radians = AngleMath.wqb(angle);
		double sin = Math.Sin(radians);
		double cos = Math.Cos(radians);
		// A cosine of exactly 1 is treated as no turn, leaving entries and mask untouched.
		if (cos == 1.0)
		{
			return;
		}
		// For all four columns, rows 1 and 2 become cos*first - sin*second and sin*first +
		// cos*second; rows 0 and 3 stay. With cos 0 and sin 1, m10 becomes -m20 and m20 becomes
		// the old m10.
		float first = this.m10;
		float second = this.m20;
		this.m10 = (float)(cos * (double)first - sin * (double)second);
		this.m20 = (float)(sin * (double)first + cos * (double)second);
		first = this.m11;
		second = this.m21;
		this.m11 = (float)(cos * (double)first - sin * (double)second);
		this.m21 = (float)(sin * (double)first + cos * (double)second);
		first = this.m12;
		second = this.m22;
		this.m12 = (float)(cos * (double)first - sin * (double)second);
		this.m22 = (float)(sin * (double)first + cos * (double)second);
		first = this.m13;
		second = this.m23;
		this.m13 = (float)(cos * (double)first - sin * (double)second);
		this.m23 = (float)(sin * (double)first + cos * (double)second);
		this.UpdateType();
	}

	private void RotateY(float angle)
	{
		double radians = AngleMath.wqb(angle);
		double sin = Math.Sin(radians);
		double cos = Math.Cos(radians);
		if (cos == 1.0)
		{
			return;
		}
		// Same scheme on rows 0 and 2 with the sine's sign swapped, including the translation
		// column.
		float first = this.m00;
		float second = this.m20;
		this.m00 = (float)(cos * (double)first + sin * (double)second);
		this.m20 = (float)(-sin * (double)first + cos * (double)second);
		first = this.m01;
		second = this.m21;
		this.m01 = (float)(cos * (double)first + sin * (double)second);
		this.m21 = (float)(-sin * (double)first + cos * (double)second);
		first = this.m02;
		second = this.m22;
		this.m02 = (float)(cos * (double)first + sin * (double)second);
		this.m22 = (float)(-sin * (double)first + cos * (double)second);
		first = this.m03;
		second = this.m23;
		this.m03 = (float)(cos * (double)first + sin * (double)second);
		this.m23 = (float)(-sin * (double)first + cos * (double)second);
		this.UpdateType();
	}

	public void TransformPoints(PointNode[] points, int offset, int count)
	{
		// end is clamped to the array length: with 5 points, offset 3 and count 10, only indices 3
		// and 4 are replaced. A count of zero or less changes nothing.
		int end = offset + count;
		if (end > points.Length)
		{
			end = points.Length;
		}
		for (int i = offset; i < end; i++)
		{
			points[i] = this.TransformPoint(points[i]);
		}
	}

	public PointNode TransformPoint(PointNode point)
	{
		PointNode result = new PointNode(point.fas(), point.fat(), point.fau());
		int type = this.matrixType;
		float x = result.fas();
		float y = result.fat();
		float z = result.fau();
		float w;
		// Row 3 is only read when Perspective or NonUnitW is set; otherwise it is (0,0,0,1) and w
		// is 1.
		if ((type & (TypePerspective | TypeNonUnitW)) == 0)
		{
			w = 1f;
		}
		else
		{
			w = x * this.m30 + y * this.m31 + z * this.m32 + this.m33;
		}
		// A zero w would make the division give infinity or NaN, so the input values are returned
		// untransformed.
		if (w == 0f)
		{
			return new PointNode(x, y, z);
		}
		// Only the linear and translation bits pick the formula. The shear-only cases skip the
		// diagonal because UpdateType sets Shear without Scale only when m00, m11 and m22 are all
		// 0.
		type &= TypeTranslate | TypeScale | TypeShear;
		switch (type)
		{
		case TypeIdentity:
			break;
		case TypeTranslate:
			result = new PointNode(x + this.m03, y + this.m13, z + this.m23);
			break;
		case TypeScale:
			result = new PointNode(x * this.m00, y * this.m11, z * this.m22);
			break;
		case TypeScale | TypeTranslate:
			result = new PointNode(x * this.m00 + this.m03, y * this.m11 + this.m13, z * this.m22 + this.m23);
			break;
		case TypeShear:
			result = new PointNode(y * this.m01 + z * this.m02, x * this.m10 + z * this.m12, x * this.m20 + y * this.m21);
			break;
		case TypeShear | TypeTranslate:
			result = new PointNode(y * this.m01 + z * this.m02 + this.m03, x * this.m10 + z * this.m12 + this.m13, x * this.m20 + y * this.m21 + this.m23);
			break;
		case TypeShear | TypeScale:
			result = new PointNode(x * this.m00 + y * this.m01 + z * this.m02, x * this.m10 + y * this.m11 + z * this.m12, x * this.m20 + y * this.m21 + z * this.m22);
			break;
		case TypeShear | TypeScale | TypeTranslate:
			result = new PointNode(x * this.m00 + y * this.m01 + z * this.m02 + this.m03, x * this.m10 + y * this.m11 + z * this.m12 + this.m13, x * this.m20 + y * this.m21 + z * this.m22 + this.m23);
			break;
		default:
			this.ThrowUnsupportedType();
			break;
		}
		result.fas(result.fas() / w);
		result.fat(result.fat() / w);
		result.fav(result.fau() / w);
		return result;
	}

	public void TransformPoints(PointNode[] points)
	{
		this.TransformPoints(points, 0, points.Length);
	}

	public void Multiply(Matrix4x4 other)
	{
		if (other == null)
		{
			return;
		}
		int type = this.matrixType;
		int otherType = other.matrixType;
		// Copying other first keeps m.Multiply(m) reading original values. Each new entry is a row
		// of other times a column of this, so other acts after this, with terms the chosen case
		// treats as zero left out.
		float o00 = other.m00;
		float o01 = other.m01;
		float o02 = other.m02;
		float o03 = other.m03;
		float o10 = other.m10;
		float o11 = other.m11;
		float o12 = other.m12;
		float o13 = other.m13;
		float o20 = other.m20;
		float o21 = other.m21;
		float o22 = other.m22;
		float o23 = other.m23;
		float o30 = other.m30;
		float o31 = other.m31;
		float o32 = other.m32;
		float o33 = other.m33;
		float v0;
		float v1;
		float v2;
		float v3;

		// Without translation and with m33 at 1, this's fourth column is (0,0,0,1), so the
		// product's fourth column is simply other's.
		if ((type & (TypeTranslate | TypeNonUnitW)) == 0)
		{
			this.m03 = o03;
			this.m13 = o13;
			this.m23 = o23;
			this.m33 = o33;
		}
		else
		{
			v0 = this.m03;
			v1 = this.m13;
			v2 = this.m23;
			v3 = this.m33;
			this.m03 = v0 * o00 + v1 * o01 + v2 * o02 + v3 * o03;
			this.m13 = v0 * o10 + v1 * o11 + v2 * o12 + v3 * o13;
			this.m23 = v0 * o20 + v1 * o21 + v2 * o22 + v3 * o23;
			this.m33 = v0 * o30 + v1 * o31 + v2 * o32 + v3 * o33;
		}

		type &= TypeScale | TypeShear;
		switch (type)
		{
		// An identity upper-left block makes columns 0 to 2 equal other's. The mask is ORed rather
		// than recomputed, so it may mark zero groups, whose zero terms TransformPoint then just
		// includes.
		case TypeIdentity:
			this.m00 = o00;
			this.m10 = o10;
			this.m20 = o20;
			this.m30 = o30;
			this.m01 = o01;
			this.m11 = o11;
			this.m21 = o21;
			this.m31 = o31;
			this.m02 = o02;
			this.m12 = o12;
			this.m22 = o22;
			this.m32 = o32;
			this.matrixType |= otherType;
			return;
		// Diagonal-only this: product column c is other's column c scaled by this's diagonal entry
		// in that column.
		case TypeScale:
			v0 = this.m00;
			this.m00 = v0 * o00;
			this.m10 = v0 * o10;
			this.m20 = v0 * o20;
			this.m30 = v0 * o30;
			v0 = this.m11;
			this.m01 = v0 * o01;
			this.m11 = v0 * o11;
			this.m21 = v0 * o21;
			this.m31 = v0 * o31;
			v0 = this.m22;
			this.m02 = v0 * o02;
			this.m12 = v0 * o12;
			this.m22 = v0 * o22;
			this.m32 = v0 * o32;
			break;
		// A zero diagonal leaves two terms per column, e.g. new column 0 is other's column 1 times
		// m10 plus column 2 times m20.
		case TypeShear:
			v1 = this.m10;
			v2 = this.m20;
			this.m00 = v1 * o01 + v2 * o02;
			this.m10 = v1 * o11 + v2 * o12;
			this.m20 = v1 * o21 + v2 * o22;
			this.m30 = v1 * o31 + v2 * o32;
			v0 = this.m01;
			v2 = this.m21;
			this.m01 = v0 * o00 + v2 * o02;
			this.m11 = v0 * o10 + v2 * o12;
			this.m21 = v0 * o20 + v2 * o22;
			this.m31 = v0 * o30 + v2 * o32;
			v0 = this.m02;
			v1 = this.m12;
			this.m02 = v0 * o00 + v1 * o01;
			this.m12 = v0 * o10 + v1 * o11;
			this.m22 = v0 * o20 + v1 * o21;
			this.m32 = v0 * o30 + v1 * o31;
			break;
		case TypeShear | TypeScale:
			v0 = this.m00;
			v1 = this.m10;
			v2 = this.m20;
			this.m00 = v0 * o00 + v1 * o01 + v2 * o02;
			this.m10 = v0 * o10 + v1 * o11 + v2 * o12;
			this.m20 = v0 * o20 + v1 * o21 + v2 * o22;
			this.m30 = v0 * o30 + v1 * o31 + v2 * o32;
			v0 = this.m01;
			v1 = this.m11;
			v2 = this.m21;
			this.m01 = v0 * o00 + v1 * o01 + v2 * o02;
			this.m11 = v0 * o10 + v1 * o11 + v2 * o12;
			this.m21 = v0 * o20 + v1 * o21 + v2 * o22;
			this.m31 = v0 * o30 + v1 * o31 + v2 * o32;
			v0 = this.m02;
			v1 = this.m12;
			v2 = this.m22;
			this.m02 = v0 * o00 + v1 * o01 + v2 * o02;
			this.m12 = v0 * o10 + v1 * o11 + v2 * o12;
			this.m22 = v0 * o20 + v1 * o21 + v2 * o22;
			this.m32 = v0 * o30 + v1 * o31 + v2 * o32;
			break;
		default:
			this.ThrowUnsupportedType();
			break;
		}
		this.UpdateType();
	}

	public Matrix4x4 Clone()
	{
		// Arguments follow the constructor's column order. Copying the mask afterwards makes both
		// matrices choose the same formulas.
		Matrix4x4 result = new Matrix4x4(this.m00, this.m10, this.m20, this.m30, this.m01, this.m11, this.m21, this.m31, this.m02, this.m12, this.m22, this.m32, this.m03, this.m13, this.m23, this.m33);
		result.matrixType = this.matrixType;
		return result;
	}

	private void UpdateType()
	{
		this.matrixType = TypeIdentity;
		if (this.m03 != 0f || this.m13 != 0f || this.m23 != 0f)
		{
			this.matrixType |= TypeTranslate;
		}
		if (this.m30 != 0f || this.m31 != 0f || this.m32 != 0f)
		{
			this.matrixType |= TypePerspective;
		}
		if (this.m33 != 1f)
		{
			this.matrixType |= TypeNonUnitW;
		}
		// Example: m00 = 2 with m10 = 0.5 gives Scale|Shear; m10 = 0.5 with a zero diagonal gives
		// Shear alone; diagonal (2,1,1) with no off-diagonals gives Scale.
		if (this.m01 != 0f || this.m02 != 0f || this.m10 != 0f || this.m12 != 0f || this.m20 != 0f || this.m21 != 0f)
		{
			if (this.m00 != 0f || this.m11 != 0f || this.m22 != 0f)
			{
				this.matrixType |= TypeScale | TypeShear;
			}
			else
			{
				this.matrixType |= TypeShear;
			}
		}
		else if (this.m00 != 1f || this.m11 != 1f || this.m22 != 1f)
		{
			this.matrixType |= TypeScale;
		}
	}

	public void Reset()
	{
		this.m00 = (this.m11 = (this.m22 = (this.m33 = 1f)));
		this.m01 = (this.m02 = (this.m03 = (this.m10 = (this.m12 = (this.m13 = (this.m20 = (this.m21 = (this.m23 = (this.m30 = (this.m31 = (this.m32 = 0f)))))))))));
		this.matrixType = TypeIdentity;
	}

	private void ThrowUnsupportedType()
	{
		// Reached from the default branches of the switches in TransformPoint and Multiply; the
		// message text comes from PdfNamedAction.b.
		throw new ExecutionEngineException(LanvoDex.Actions.PdfNamedAction.b("", 14));
	}
}
