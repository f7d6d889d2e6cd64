/// <summary>
/// Holds a 4×4 float matrix applied to row vectors, plus a bit set recording which kinds of entries
/// differ from identity so transforms and products can take shorter paths. The full constructor,
/// RotateX, RotateY and most Multiply paths re-derive the bits through UpdateType, while
/// SetTranslation and one Multiply branch patch them directly. TransformVector picks its formula
/// from those bits and then divides by w, and TransformPoints applies it in place over an array.
/// Each transform uses the entries and bits current at that moment, so a matrix is built or rotated
/// before points are passed through it.
/// </summary>
internal class Matrix4 {
	/// <summary>
	/// The same bit values appear as literals in the methods: 1 translation, 2 diagonal scale, 4
	/// off-diagonal terms, 8 perspective column, 16 m33 not equal to 1.
	/// </summary>
	private const int TypeIdentity = 0;
	private const int TypeTranslation = 1;
	private const int TypeScale = 2;
	private const int TypeLinear = 4;
	private const int TypePerspective = 8;
	private const int TypeHomogeneous = 16;
	/// <summary>
	/// Entries are named m&lt;row&gt;&lt;column&gt;: row 3 (m30–m32) is added as translation, and
	/// column 3 (m03, m13, m23, m33) produces w in TransformVector.
	/// </summary>
	private float m00;
	private float m10;
	private float m20;
	private float m30;
	private float m01;
	private float m11;
	private float m21;
	private float m31;
	private float m02;
	private float m12;
	private float m22;
	private float m32;
	private float m03;
	private float m13;
	private float m23;
	private float m33;
	/// <summary>
	/// Bit set over the values listed above; it is 0 for identity, and a stale value makes
	/// TransformVector and Multiply skip terms.
	/// </summary>
	private int matrixType;
	/// <summary>
	/// Identity entries; matrixType keeps its default of 0, which matches identity without calling
	/// UpdateType.
	/// </summary>
	public Matrix4 () {
		this.m00 = 1f;
		this.m11 = 1f;
		this.m22 = 1f;
		this.m33 = 1f;
	}
	public Matrix4 (float m00, float m01, float m02, float m03, float m10, float m11, float m12, float m13, float m20, float m21, float m22, float m23, float m30, float m31, float m32, float m33) {
		this.m00 = m00;
		this.m01 = m01;
		this.m02 = m02;
		this.m03 = m03;
		this.m10 = m10;
		this.m11 = m11;
		this.m12 = m12;
		this.m13 = m13;
		this.m20 = m20;
		this.m21 = m21;
		this.m22 = m22;
		this.m23 = m23;
		this.m30 = m30;
		this.m31 = m31;
		this.m32 = m32;
		this.m33 = m33;
		this.UpdateType();
	}
	/// <summary>
	/// Result has m20 = x·s, m21 = y·s, m23 = s and m22 = 0, where s = 1/Z. For a position of (4,
	/// 6, 2), a zero offset and a point (1, 1, 2): s = 0.5, w = 2·0.5 + 1 = 2, x' = (1 + 2·2)/2 =
	/// 2.5, y' = (1 + 2·3)/2 = 3.5, z' = 0. A Z of 0 makes s infinite under float division.
	/// </summary>
	public static Matrix4 CreateViewMatrix (Position3 position, System.Drawing.PointF offset) {
		float x = offset.X + position.X();
		float y = offset.Y + position.Y();
		float scale = 1f / position.Z();
		return new Matrix4(1f, 0f, 0f, 0f, 0f, 1f, 0f, 0f, x * scale, y * scale, 0f, scale, 0f, 0f, 0f, 1f);
	}
	public static Matrix4 CreateFromAngle (float angle) {
		// The angle is passed through ByteConverter.aixw and subtracted from π. Halves of its
		// cosine and sine go into m20 and m21, so each point's z shifts x and y by those amounts,
		// and m22 = 0 makes z' zero.
		float radians = (float)(3.1415926535897931 - (double)ByteConverter.aixw(angle));
		float a = (float)System.Math.Cos((double)radians) / 2f;
		float b = (float)System.Math.Sin((double)radians) / 2f;
		return new Matrix4(1f, 0f, 0f, 0f, 0f, 1f, 0f, 0f, a, b, 0f, 0f, 0f, 0f, 0f, 1f);
	}
	public void SetTranslation (float x, float y, float z) {
		// If the translation bit is already set, the offsets accumulate onto the existing row 3;
		// otherwise they replace it. The bit is set even for (0, 0, 0), and UpdateType is not
		// called.
		if ((this.matrixType & 1) == 1) {
			this.m30 += x;
			this.m31 += y;
			this.m32 += z;
			return;
		}
		this.m30 = x;
		this.m31 = y;
		this.m32 = z;
		this.matrixType |= 1;
	}
	/// <summary>
	/// X is applied before Y, and the order matters because rotations do not commute; a zero angle
	/// skips its step entirely.
	/// </summary>
	public void RotateFromCenter (float angleX, float angleY) {
		if (angleX != 0f) {
			this.RotateX(angleX);
		}
		if (angleY != 0f) {
			this.RotateY(angleY);
		}
	}
	private void RotateX (float angle) {
		double radians = ByteConverter.aixw(angle);
		double sin = System.Math.Sin(radians);
		double cos = System.Math.Cos(radians);
		// An exact cosine of 1.0 leaves the matrix untouched and skips UpdateType. Columns 1 and 2
		// of every row are mixed, and each pair is read into temporaries first because both new
		// values depend on both old ones.
		if (cos != 1.0) {
			float first = this.m01;
			float second = this.m02;
			this.m01 = (float)(cos * (double)first - sin * (double)second);
			this.m02 = (float)(sin * (double)first + cos * (double)second);
			first = this.m11;
			second = this.m12;
			this.m11 = (float)(cos * (double)first - sin * (double)second);
			this.m12 = (float)(sin * (double)first + cos * (double)second);
			first = this.m21;
			second = this.m22;
			this.m21 = (float)(cos * (double)first - sin * (double)second);
			this.m22 = (float)(sin * (double)first + cos * (double)second);
			first = this.m31;
			second = this.m32;
			this.m31 = (float)(cos * (double)first - sin * (double)second);
			this.m32 = (float)(sin * (double)first + cos * (double)second);
			this.UpdateType();
		}
	}
	private void RotateY (float angle) {
		double radians = ByteConverter.aixw(angle);
		double sin = System.Math.Sin(radians);
		double cos = System.Math.Cos(radians);
		// Mixes columns 0 and 2 of each row with the opposite sign on sin compared to RotateX.
		// Arithmetic runs in double and is cast back to float per entry.
		if (cos != 1.0) {
			float first = this.m00;
			float second = this.m02;
			this.m00 = (float)(cos * (double)first + sin * (double)second);
			this.m02 = (float)(-sin * (double)first + cos * (double)second);
			first = this.m10;
			second = this.m12;
			this.m10 = (float)(cos * (double)first + sin * (double)second);
			this.m12 = (float)(-sin * (double)first + cos * (double)second);
			first = this.m20;
			second = this.m22;
			this.m20 = (float)(cos * (double)first + sin * (double)second);
			this.m22 = (float)(-sin * (double)first + cos * (double)second);
			first = this.m30;
			second = this.m32;
			this.m30 = (float)(cos * (double)first + sin * (double)second);
			this.m32 = (float)(-sin * (double)first + cos * (double)second);
			this.UpdateType();
		}
	}
	public void TransformPoints (Position3[] points, int start, int count) {
		// Only the end is clamped to the array length: a count running past the end is cut short,
		// but start is used as given.
		int end = start + count;
		if (end > points.Length) {
			end = points.Length;
		}
		for (int i = start; i < end; i++) {
			points[i] = this.TransformVector(points[i]);
		}
	}
	public Position3 TransformVector (Position3 vector) {
		Position3 result = new Position3(vector.X(), vector.Y(), vector.Z());
		int flags = this.matrixType;
		float x = result.X();
		float y = result.Y();
		float z = result.Z();
		float w;
		// w is computed only when bit 8 or 16 is set; otherwise the fourth column is taken as (0,
		// 0, 0, 1) and w is 1.
		if ((flags & 24) != 0) {
			w = x * this.m03 + y * this.m13 + z * this.m23 + this.m33;
		} else {
			w = 1f;
		}
		// A zero w returns a copy of the input coordinates untransformed instead of dividing by
		// zero.
		if (w == 0f) {
			return new Position3(x, y, z);
		}
		// The low three bits select which terms to include. For example, with only translation set
		// and m30 = 2, the point (1, 1, 1) becomes (3, 1, 1). Case 4 omits the diagonal because
		// UpdateType sets bit 4 alone only when m00, m11 and m22 are all 0.
		switch (flags & 7) {
		case 0:
			break;
		case 1:
			result = new Position3(x + this.m30, y + this.m31, z + this.m32);
			break;
		case 2:
			result = new Position3(x * this.m00, y * this.m11, z * this.m22);
			break;
		case 3:
			result = new Position3(x * this.m00 + this.m30, y * this.m11 + this.m31, z * this.m22 + this.m32);
			break;
		case 4:
			result = new Position3(y * this.m10 + z * this.m20, x * this.m01 + z * this.m21, x * this.m02 + y * this.m12);
			break;
		case 5:
			result = new Position3(y * this.m10 + z * this.m20 + this.m30, x * this.m01 + z * this.m21 + this.m31, x * this.m02 + y * this.m12 + this.m32);
			break;
		case 6:
			result = new Position3(x * this.m00 + y * this.m10 + z * this.m20, x * this.m01 + y * this.m11 + z * this.m21, x * this.m02 + y * this.m12 + z * this.m22);
			break;
		case 7:
			result = new Position3(x * this.m00 + y * this.m10 + z * this.m20 + this.m30, x * this.m01 + y * this.m11 + z * this.m21 + this.m31, x * this.m02 + y * this.m12 + z * this.m22 + this.m32);
			break;
		default:
			this.ThrowInvalidState();
			break;
		}
		result.X(result.X() / w);
		result.Y(result.Y() / w);
		result.Z(result.Z() / w);
		return result;
	}
	public void TransformPoints (Position3[] points) {
		this.TransformPoints(points, 0, points.Length);
	}
	/// <summary>
	/// Computes this = this × other in place; a null argument leaves the matrix unchanged.
	/// </summary>
	public void Multiply (Matrix4 other) {
		if (other == null) {
			return;
		}
		int flags = this.matrixType;
		int otherFlags = other.matrixType;
		// All of other's entries are copied to locals before any write, so passing this matrix
		// itself still multiplies by the original values.
		float b00 = other.m00;
		float b10 = other.m10;
		float b20 = other.m20;
		float b30 = other.m30;
		float b01 = other.m01;
		float b11 = other.m11;
		float b21 = other.m21;
		float b31 = other.m31;
		float b02 = other.m02;
		float b12 = other.m12;
		float b22 = other.m22;
		float b32 = other.m32;
		float b03 = other.m03;
		float b13 = other.m13;
		float b23 = other.m23;
		float b33 = other.m33;
		float r0;
		float r1;
		float r2;
		float r3;
		// Without bits 1 and 16, row 3 of this is taken as (0, 0, 0, 1), so the result's row 3 is
		// simply other's row 3.
		if ((flags & 17) == 0) {
			this.m30 = b30;
			this.m31 = b31;
			this.m32 = b32;
			this.m33 = b33;
		} else {
			r0 = this.m30;
			r1 = this.m31;
			r2 = this.m32;
			r3 = this.m33;
			this.m30 = r0 * b00 + r1 * b10 + r2 * b20 + r3 * b30;
			this.m31 = r0 * b01 + r1 * b11 + r2 * b21 + r3 * b31;
			this.m32 = r0 * b02 + r1 * b12 + r2 * b22 + r3 * b32;
			this.m33 = r0 * b03 + r1 * b13 + r2 * b23 + r3 * b33;
		}
		// Case 0 treats rows 0–2 of this as identity rows, copies other's rows and ORs in other's
		// bits, returning before UpdateType. Case 2 scales each of other's rows by the matching
		// diagonal entry. Cases 4 and 6 form full row-by-matrix sums, with case 4 leaving out the
		// zero diagonal.
		switch (flags & 6) {
		case 0:
			this.m00 = b00;
			this.m01 = b01;
			this.m02 = b02;
			this.m03 = b03;
			this.m10 = b10;
			this.m11 = b11;
			this.m12 = b12;
			this.m13 = b13;
			this.m20 = b20;
			this.m21 = b21;
			this.m22 = b22;
			this.m23 = b23;
			this.matrixType |= otherFlags;
			return;
		case 2:
			r0 = this.m00;
			this.m00 = r0 * b00;
			this.m01 = r0 * b01;
			this.m02 = r0 * b02;
			this.m03 = r0 * b03;
			r0 = this.m11;
			this.m10 = r0 * b10;
			this.m11 = r0 * b11;
			this.m12 = r0 * b12;
			this.m13 = r0 * b13;
			r0 = this.m22;
			this.m20 = r0 * b20;
			this.m21 = r0 * b21;
			this.m22 = r0 * b22;
			this.m23 = r0 * b23;
			break;
		case 4:
			r1 = this.m01;
			r2 = this.m02;
			this.m00 = r1 * b10 + r2 * b20;
			this.m01 = r1 * b11 + r2 * b21;
			this.m02 = r1 * b12 + r2 * b22;
			this.m03 = r1 * b13 + r2 * b23;
			r0 = this.m10;
			r2 = this.m12;
			this.m10 = r0 * b00 + r2 * b20;
			this.m11 = r0 * b01 + r2 * b21;
			this.m12 = r0 * b02 + r2 * b22;
			this.m13 = r0 * b03 + r2 * b23;
			r0 = this.m20;
			r1 = this.m21;
			this.m20 = r0 * b00 + r1 * b10;
			this.m21 = r0 * b01 + r1 * b11;
			this.m22 = r0 * b02 + r1 * b12;
			this.m23 = r0 * b03 + r1 * b13;
			break;
		case 6:
			r0 = this.m00;
			r1 = this.m01;
			r2 = this.m02;
			this.m00 = r0 * b00 + r1 * b10 + r2 * b20;
			this.m01 = r0 * b01 + r1 * b11 + r2 * b21;
			this.m02 = r0 * b02 + r1 * b12 + r2 * b22;
			this.m03 = r0 * b03 + r1 * b13 + r2 * b23;
			r0 = this.m10;
			r1 = this.m11;
			r2 = this.m12;
			this.m10 = r0 * b00 + r1 * b10 + r2 * b20;
			this.m11 = r0 * b01 + r1 * b11 + r2 * b21;
			this.m12 = r0 * b02 + r1 * b12 + r2 * b22;
			this.m13 = r0 * b03 + r1 * b13 + r2 * b23;
			r0 = this.m20;
			r1 = this.m21;
			r2 = this.m22;
			this.m20 = r0 * b00 + r1 * b10 + r2 * b20;
			this.m21 = r0 * b01 + r1 * b11 + r2 * b21;
			this.m22 = r0 * b02 + r1 * b12 + r2 * b22;
			this.m23 = r0 * b03 + r1 * b13 + r2 * b23;
			break;
		default:
			this.ThrowInvalidState();
			break;
		}
		this.UpdateType();
	}
	public Matrix4 Clone () {
		Matrix4 result = new Matrix4(this.m00, this.m01, this.m02, this.m03, this.m10, this.m11, this.m12, this.m13, this.m20, this.m21, this.m22, this.m23, this.m30, this.m31, this.m32, this.m33);
		// The bits are copied over the values the constructor derived, because bits set by
		// SetTranslation or Multiply can differ from what UpdateType would compute.
		result.matrixType = this.matrixType;
		return result;
	}
	/// <summary>
	/// Rebuilds the bits from the entries. For example, diagonal (2, 2, 2) with no other entries
	/// gives 2, off-diagonal terms with a nonzero diagonal give 6, off-diagonal terms with a zero
	/// diagonal give 4, and m33 = 0.5 adds 16.
	/// </summary>
	private void UpdateType () {
		this.matrixType = 0;
		if (this.m30 != 0f || this.m31 != 0f || this.m32 != 0f) {
			this.matrixType |= 1;
		}
		if (this.m03 != 0f || this.m13 != 0f || this.m23 != 0f) {
			this.matrixType |= 8;
		}
		if (this.m33 != 1f) {
			this.matrixType |= 16;
		}
		if (this.m10 != 0f || this.m20 != 0f || this.m01 != 0f || this.m21 != 0f || this.m02 != 0f || this.m12 != 0f) {
			if (this.m00 != 0f || this.m11 != 0f || this.m22 != 0f) {
				this.matrixType |= 6;
			} else {
				this.matrixType |= 4;
			}
		} else {
			if (this.m00 != 1f || this.m11 != 1f || this.m22 != 1f) {
				this.matrixType |= 2;
			}
		}
	}
	public void SetIdentity () {
		this.m00 = (this.m11 = (this.m22 = (this.m33 = 1f)));
		this.m10 = (this.m20 = (this.m30 = (this.m01 = (this.m21 = (this.m31 = (this.m02 = (this.m12 = (this.m32 = (this.m03 = (this.m13 = (this.m23 = 0f)))))))))));
		this.matrixType = 0;
	}
	/// <summary>
	/// Reached from the default branches of the switches in TransformVector and Multiply.
	/// </summary>
	private void ThrowInvalidState () {
		throw new System.ExecutionEngineException(LanvoDex.Actions.PdfNamedAction.b("AT9Ec&<i44ee5b0", 18));
	}
}
