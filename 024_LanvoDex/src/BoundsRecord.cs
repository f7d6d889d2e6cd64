/*
 * Holds a preamble record and six long values, and serializes them in a fixed order: the header
 * first, then Left, Top, Right, Bottom, Width and Height, each through BinaryHelper. ReadFields
 * and WriteFields must keep the same order, or a written record would read back with its fields
 * shifted.
 */
using System.IO;

internal class BoundsRecord : RecordBase {
	private PreambleRecord header;
	private long left;
	private long top;
	private long right;
	private long bottom;
	private long width;
	private long height;

	internal PreambleRecord Header {
		get { return header; }
	}

	public long Left {
		get { return left; }
		set { left = value; }
	}

	public long Top {
		get { return top; }
		set { top = value; }
	}

	public long Right {
		get { return right; }
		set { right = value; }
	}

	public long Bottom {
		get { return bottom; }
		set { bottom = value; }
	}

	public long Width {
		get { return width; }
		set { width = value; }
	}

	public long Height {
		get { return height; }
		set { height = value; }
	}

	/// <summary>
	/// The header is created here so that ReadFields can fill it in place, because Header has no
	/// setter.
	/// </summary>
	public BoundsRecord() {
		header = new PreambleRecord();
	}

	protected override void ReadFields(BinaryReader reader) {
		Header.__n5feceb66ffc86f38d952786c(reader);
		Left = BinaryHelper.hxp(reader);
		Top = BinaryHelper.hxp(reader);
		Right = BinaryHelper.hxp(reader);
		Bottom = BinaryHelper.hxp(reader);
		Width = BinaryHelper.hxp(reader);
		Height = BinaryHelper.hxp(reader);
	}

	protected override void WriteFields(BinaryWriter writer) {
		Header.__n06de973bb45531d52cdbd483(writer);
		BinaryHelper.hxo(writer, Left);
		BinaryHelper.hxo(writer, Top);
		BinaryHelper.hxo(writer, Right);
		BinaryHelper.hxo(writer, Bottom);
		BinaryHelper.hxo(writer, Width);
		BinaryHelper.hxo(writer, Height);
	}
}
