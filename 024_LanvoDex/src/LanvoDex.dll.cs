/*
 * Groups a colored 3D point that can report its unit direction from an origin, a builder that
 * fills two matrices from a stream of numbers, a reader that classifies and decodes bytes at a
 * buffer cursor, a writer that turns each decoded value into a call on its base class, and a byte
 * cipher driven by a 16-bit register. PsWriter creates PsObjectReader instances through
 * CreateValue and expects the same kind of reader back in WriteValue. There it asks for the object
 * type first and then reads a number or a name.
 */
using System;
internal class ColoredPoint3D : ColorSpace2, ColorModel2 {
	private float x;
	private float y;
	private float z;
	public ColoredPoint3D(float x, float y, float z, System.Drawing.Color color) : base(color) {
		this.x = x;
		this.y = y;
		this.z = z;
	}
	public override bool IsValid() {
		return false;
	}
	public virtual float X() {
		return x;
	}
	public virtual float Y() {
		return y;
	}
	public virtual float Z() {
		return z;
	}
	/// <summary>
	/// Writes the vector from the origin to this point into result[0..2], scaled to unit length, so
	/// result needs at least three elements; for point (3,4,0) and origin (0,0,0) the length is 5
	/// and the result is (0.6,0.8,0).
	/// </summary>
	public void DirectionTo(float originX, float originY, float originZ, float[] result) {
		float dx = x - originX;
		float dy = y - originY;
		float dz = z - originZ;
		float length = (float)Math.Sqrt(dx * dx + dy * dy + dz * dz);
		// When the point equals the origin the zero vector is written as is, which avoids dividing
		// by zero.
		if (length > 0f) {
			float scale = 1f / length;
			dx *= scale;
			dy *= scale;
			dz *= scale;
		}
		result[0] = dx;
		result[1] = dy;
		result[2] = dz;
	}
}
internal class PathBuilder {
	private bool finished;
	private double[][] firstMatrix;
	private double[][] secondMatrix;
	private int firstRowsLeft;
	private int secondRowsLeft;
	/// <summary>
	/// Column index within the current row; it goes back to 0 whenever a row ends.
	/// </summary>
	private int column;
	public PathBuilder() {
		finished = false;
	}
	public bool IsFinished() {
		return finished;
	}
	public double[][] GetSecondMatrix() {
		return secondMatrix;
	}
	public double[][] GetFirstMatrix() {
		return firstMatrix;
	}
	/// <summary>
	/// Clearing both matrices makes the next AddValue read a fresh first-matrix row count, whereas
	/// Reset clears only the flag and keeps the matrices.
	/// </summary>
	public void Finish() {
		finished = true;
		firstMatrix = null;
		secondMatrix = null;
	}
	public void Reset() {
		finished = false;
	}
	/// <summary>
	/// Takes one number per call in a fixed order: the first matrix's row count, its entries, the
	/// second matrix's row count, then its entries; values arriving after the second matrix is
	/// complete are ignored.
	/// </summary>
	public void AddValue(double value) {
		if (firstMatrix == null) {
			// The count is truncated toward zero, so 2.9 gives 2 rows.
			firstRowsLeft = (int)value;
			firstMatrix = new double[firstRowsLeft][];
			return;
		}
		if (firstRowsLeft > 0) {
			// The row index counts up as rows are used: with 3 rows, firstRowsLeft 3 targets row 0
			// and firstRowsLeft 1 targets row 2. Only the magnitude is stored.
			firstMatrix[firstMatrix.Length - firstRowsLeft][column] = Math.Abs(value);
			// A negative value marks the last entry of a row, so the next entry starts the
			// following row at column 0.
			if (value < 0.0) {
				firstRowsLeft--;
				column = 0;
			}
			return;
		}
		if (secondMatrix == null) {
			secondRowsLeft = (int)value;
			secondMatrix = new double[secondRowsLeft][];
			return;
		}
		if (secondRowsLeft > 0) {
			secondMatrix[secondMatrix.Length - secondRowsLeft][column] = Math.Abs(value);
			if (value < 0.0) {
				secondRowsLeft--;
				column = 0;
			}
		}
	}
}
internal class PsObjectReader : CffReaderBase {
	public PsObjectReader(SegmentedByteBuffer buffer) : base(buffer) {
	}
	/// <summary>
	/// Lead bytes 0 to 31 are reported as names and every other byte as an integer, and the cursor
	/// is not moved.
	/// </summary>
	public LanvoDex.General.Paper.Font.PostScript.Objects.PSObjectTypeEnum ReadObjectType() {
		byte b = ukk.aipk(ukl);
		if (b <= 31) {
			return LanvoDex.General.Paper.Font.PostScript.Objects.PSObjectTypeEnum.Name;
		}
		return LanvoDex.General.Paper.Font.PostScript.Objects.PSObjectTypeEnum.Int;
	}
	/// <summary>
	/// Decodes an integer from the lead byte at ukl and leaves ukl on the last trailing byte read.
	/// Bytes 32–246 give -107..107. Bytes 247–250 add one byte for 108..1131, so 248 then 10 gives
	/// 256+10+108 = 374. Bytes 251–254 give -108..-1131, and 255 reads four bytes as a big-endian
	/// 32-bit value.
	/// </summary>
	public int ReadNumber() {
		int num = 18;
		byte b = ukk.aipk(ukl);
		if (b <= 31) {
			// Lead bytes up to 31 are not numbers here and raise CffFormatException.
			throw new CffFormatException(LanvoDex.Actions.PdfNamedAction.b("檗樕槮桽橮桩柂", num));
		}
		if (b <= 246) {
			return b - 139;
		}
		if (b <= 250) {
			// If the trailing byte would lie at or past aipm(), 0 is returned and the cursor stays
			// put.
			if (ukl + 1 >= ukk.aipm()) {
				return 0;
			}
			int next = ukk.aipk(++ukl);
			return (b - 247) * 256 + next + 108;
		}
		if (b <= 254) {
			if (ukl + 1 >= ukk.aipm()) {
				return 0;
			}
			int next = ukk.aipk(++ukl);
			return -((b - 251) * 256) - next - 108;
		}
		if (ukl + 4 >= ukk.aipm()) {
			return 0;
		}
		int b1 = ukk.aipk(++ukl);
		int b2 = ukk.aipk(++ukl);
		int b3 = ukk.aipk(++ukl);
		int b4 = ukk.aipk(++ukl);
		return (b1 << 24) | (b2 << 16) | (b3 << 8) | b4;
	}
	public double ReadReal() {
		return 0.0;
	}
	/// <summary>
	/// Maps a lead byte of 0–31 to a string from PdfNamedAction.b, and bytes above 31 raise
	/// CffFormatException.
	/// </summary>
	public string ReadName() {
		int num = 6;
		byte b = ukk.aipk(ukl);
		if (b > 31) {
			throw new CffFormatException(LanvoDex.Actions.PdfNamedAction.b("檗樕槮桽橮桩柂", num));
		}
		switch (b) {
		case 1:
			return LanvoDex.Actions.PdfNamedAction.b("檗樕槮桽橮桩柂", num);
		case 3:
			return LanvoDex.Actions.PdfNamedAction.b("檗樕槮桽橮桩柂", num);
		case 4:
			return LanvoDex.Actions.PdfNamedAction.b("檗樕槮桽橮桩柂", num);
		case 5:
			return LanvoDex.Actions.PdfNamedAction.b("檗樕槮桽橮桩柂", num);
		case 6:
			return LanvoDex.Actions.PdfNamedAction.b("檗樕槮桽橮桩柂", num);
		case 7:
			return LanvoDex.Actions.PdfNamedAction.b("檗樕槮桽橮桩柂", num);
		case 8:
			return LanvoDex.Actions.PdfNamedAction.b("檗樕槮桽橮桩柂", num);
		case 9:
			return LanvoDex.Actions.PdfNamedAction.b("檗樕槮桽橮桩柂", num);
		case 10:
			return LanvoDex.Actions.PdfNamedAction.b("檗樕槮桽橮桩柂", num);
		case 11:
			return LanvoDex.Actions.PdfNamedAction.b("檗樕槮桽橮桩柂", num);
		// Byte 12 is an escape whose following byte picks the name, with the cursor advanced onto
		// it; if no byte follows, a fixed string is returned and the cursor stays.
		case 12:
			if (ukl + 1 >= ukk.aipm()) {
				return LanvoDex.Actions.PdfNamedAction.b("檗樕槮桽橮桩柂", num);
			}
			ukl++;
			int escaped = ukk.aipk(ukl);
			switch (escaped) {
			case 0:
				return LanvoDex.Actions.PdfNamedAction.b("檗樕槮桽橮桩柂", num);
			case 1:
				return LanvoDex.Actions.PdfNamedAction.b("檗樕槮桽橮桩柂", num);
			case 2:
				return LanvoDex.Actions.PdfNamedAction.b("檗樕槮桽橮桩柂", num);
			case 6:
				return LanvoDex.Actions.PdfNamedAction.b("檗樕槮桽橮桩柂", num);
			case 7:
				return LanvoDex.Actions.PdfNamedAction.b("檗樕槮桽橮桩柂", num);
			case 12:
				return LanvoDex.Actions.PdfNamedAction.b("檗樕槮桽橮桩柂", num);
			case 16:
				return LanvoDex.Actions.PdfNamedAction.b("檗樕槮桽橮桩柂", num);
			case 17:
				return LanvoDex.Actions.PdfNamedAction.b("檗樕槮桽橮桩柂", num);
			case 33:
				return LanvoDex.Actions.PdfNamedAction.b("檗樕槮桽橮桩柂", num);
			default:
				return LanvoDex.Actions.PdfNamedAction.b("檗樕槮桽橮桩柂", num);
			}
		case 13:
			return LanvoDex.Actions.PdfNamedAction.b("檗樕槮桽橮桩柂", num);
		case 14:
			return LanvoDex.Actions.PdfNamedAction.b("檗樕槮桽橮桩柂", num);
		case 21:
			return LanvoDex.Actions.PdfNamedAction.b("檗樕槮桽橮桩柂", num);
		case 22:
			return LanvoDex.Actions.PdfNamedAction.b("檗樕槮桽橮桩柂", num);
		case 30:
			return LanvoDex.Actions.PdfNamedAction.b("檗樕槮桽橮桩柂", num);
		case 31:
			return LanvoDex.Actions.PdfNamedAction.b("檗樕槮桽橮桩柂", num);
		default:
			return LanvoDex.Actions.PdfNamedAction.b("檗樕槮桽橮桩柂", num);
		}
	}
}
internal class PsWriter : ObjectWriterBase {
	public PsWriter() {
	}
	public PsWriter(OperatorContainer operators) : base(operators) {
	}
	/// <summary>
	/// The reader must be a PsObjectReader, as CreateValue makes, or the cast throws
	/// InvalidCastException.
	/// </summary>
	protected override void WriteValue(CffReaderBase reader) {
		string text = null;
		PsObjectReader obj = (PsObjectReader)reader;
		LanvoDex.General.Paper.Font.PostScript.Objects.PSObjectTypeEnum pSObjectTypeEnum = obj.ReadObjectType();
		switch (pSObjectTypeEnum) {
		case LanvoDex.General.Paper.Font.PostScript.Objects.PSObjectTypeEnum.Name:
			text = obj.ReadName();
			// A non-null name goes to the object returned by adjj(), and a null one goes to
			// __n2c624232cdd221771294dfbb.
			if (text != null) {
				base.adjj().__n3fdba35f04dc8c462986c992(text);
				return;
			}
			__n2c624232cdd221771294dfbb(text);
			return;
		case LanvoDex.General.Paper.Font.PostScript.Objects.PSObjectTypeEnum.Int:
			// Integers are widened to double and passed to adjc.amwu, the same call that takes
			// reals.
			adjc.amwu((double)obj.ReadNumber());
			return;
		case LanvoDex.General.Paper.Font.PostScript.Objects.PSObjectTypeEnum.Real:
			adjc.amwu(obj.ReadReal());
			return;
		}
	}
	protected override CffReaderBase CreateValue(SegmentedByteBuffer buffer) {
		return new PsObjectReader(buffer);
	}
}
/// <summary>
/// Each byte is XORed with the register's high byte, and then the register becomes (unencrypted
/// byte + register) * 52845 + 22719, masked to 16 bits. Eexec seeds 55665, Charstring seeds 4330,
/// and any other mode leaves 0. One instance keeps state for one stream, so bytes must be fed in
/// order.
/// </summary>
internal class Type1Encrypter {
	private const int Multiplier = 52845;
	private const int Increment = 22719;
	private int register;
	public Type1Encrypter(Type1Encrypter.Mode mode) {
		switch (mode) {
		default:
			break;
		case Type1Encrypter.Mode.Eexec:
			register = 55665;
			break;
		case Type1Encrypter.Mode.Charstring:
			register = 4330;
			break;
		}
	}
	public byte Encrypt(byte value) {
		byte b = (byte)(register >> 8);
		byte result = (byte)(value ^ b);
		// The product can pass int range, but unchecked wraparound keeps the low 16 bits the mask
		// retains.
		register = ((value + register) * Multiplier + Increment) & 0xFFFF;
		return result;
	}
	/// <summary>
	/// Both methods step the register with the unencrypted byte, so a decrypter seeded in the same
	/// mode as an encrypter gives back the original bytes.
	/// </summary>
	public byte Decrypt(byte value) {
		byte b = (byte)(register >> 8);
		byte result = (byte)(value ^ b);
		register = ((result + register) * Multiplier + Increment) & 0xFFFF;
		return result;
	}
	internal enum Mode {
		Eexec = 0,
		Charstring = 1
	}
}
