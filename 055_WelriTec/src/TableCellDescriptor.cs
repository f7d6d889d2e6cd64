/// <summary>
/// Wraps a fixed-size table cell structure and exposes its packed Flags word as typed properties.
/// Each boolean takes one bit and each small number a bit range. Setters clear their bits with a
/// mask and then add the new value in. Parse and Save go through the base class, which is given the
/// structure via Structure. TextDirection is mapped onto three of the flag bits. The four border
/// colors are kept in fields apart from the structure.
/// </summary>
[System.CLSCompliant(false)]
internal class TableCellDescriptor : BinaryStreamHelper {
	internal TableCellStructure data = new TableCellStructure();

	/// <summary>
	/// 4278190080 is 0xFF000000, with only the top byte set. All four colors start at this value.
	/// </summary>
	private uint topColor = 4278190080u;

	private uint leftColor = 4278190080u;

	private uint bottomColor = 4278190080u;

	private uint rightColor = 4278190080u;

	/// <summary>
	/// Parses data.Size bytes starting at offset.
	/// </summary>
	internal TableCellDescriptor(byte[] buffer, int offset) {
		Parse(buffer, offset, data.Size);
	}

	internal TableCellDescriptor() {
	}

	internal override void Parse(byte[] buffer, int offset) {
		// Throws when the whole buffer is shorter than one structure, whatever the offset.
		if (buffer.Length < data.Size)
		{
			throw new System.ArgumentOutOfRangeException();
		}
		base.Parse(buffer, offset, data.Size);
	}

	internal override int Save(byte[] buffer, int offset) {
		int written = base.Save(buffer, offset);
		return written;
	}

	protected override RecordStructure Structure {
		get { return data; }
	}

	/// <summary>
	/// Computed from Vertical, Backward and RotateFont on each access; it has no storage of its
	/// own.
	/// </summary>
	internal WelriTec.Documents.TextDirection TextDirection {
		get { return GetTextDirection(); }
		set { SetTextDirection(value); }
	}

	internal bool FirstMerged {
		get
		{
			// Bit 0 of Flags.
			ushort bit = (ushort)(data.Flags & 0x1);
			return bit == 1;
		}
		set
		{
			ushort bit = (ushort)(value ? 1 : 0);
			// Clearing the bit first makes the addition act like an OR, so setting a bit that is
			// already set cannot carry into bit 1.
			data.Flags = (ushort)(data.Flags & 0xFFFE);
			data.Flags = (ushort)(data.Flags + bit);
		}
	}

	internal bool Merged {
		get
		{
			// Bit 1, shifted down to 0 or 1.
			ushort bit = (ushort)((data.Flags & 0x2) >> 1);
			return bit == 1;
		}
		set
		{
			ushort bit = (ushort)(value ? 1 : 0);
			data.Flags = (ushort)(data.Flags & 0xFFFD);
			data.Flags = (ushort)(data.Flags + (bit << 1));
		}
	}

	internal bool Vertical {
		get
		{
			ushort bit = (ushort)((data.Flags & 0x4) >> 2);
			return bit == 1;
		}
		set
		{
			ushort bit = (ushort)(value ? 1 : 0);
			data.Flags = (ushort)(data.Flags & 0xFFFB);
			data.Flags = (ushort)(data.Flags + (bit << 2));
		}
	}

	internal bool Backward {
		get
		{
			ushort bit = (ushort)((data.Flags & 0x8) >> 3);
			return bit == 1;
		}
		set
		{
			ushort bit = (ushort)(value ? 1 : 0);
			data.Flags = (ushort)(data.Flags & 0xFFF7);
			data.Flags = (ushort)(data.Flags + (bit << 3));
		}
	}

	internal bool RotateFont {
		get
		{
			ushort bit = (ushort)((data.Flags & 0x10) >> 4);
			return bit == 1;
		}
		set
		{
			ushort bit = (ushort)(value ? 1 : 0);
			data.Flags = (ushort)(data.Flags & 0xFFEF);
			data.Flags = (ushort)(data.Flags + (bit << 4));
		}
	}

	internal bool VerticalMerge {
		get
		{
			ushort bit = (ushort)((data.Flags & 0x20) >> 5);
			return bit == 1;
		}
		set
		{
			ushort bit = (ushort)(value ? 1 : 0);
			data.Flags = (ushort)(data.Flags & 0xFFDF);
			data.Flags = (ushort)(data.Flags + (bit << 5));
		}
	}

	internal bool VerticalRestart {
		get
		{
			ushort bit = (ushort)((data.Flags & 0x40) >> 6);
			return bit == 1;
		}
		set
		{
			ushort bit = (ushort)(value ? 1 : 0);
			data.Flags = (ushort)(data.Flags & 0xFFBF);
			data.Flags = (ushort)(data.Flags + (bit << 6));
		}
	}

	internal byte VerticalAlignment {
		get
		{
			// Bits 7 and 8 hold 0 to 3; for example, Flags 0x100 gives 2.
			ushort bits = (ushort)((data.Flags & 0x180) >> 7);
			return (byte)bits;
		}
		set
		{
			// Values are expected in 0 to 3. The value is added unmasked, so 4 becomes 0x200 and
			// lands in the WidthType bits.
			ushort bits = value;
			data.Flags = (ushort)(data.Flags & 0xFE7F);
			data.Flags = (ushort)(data.Flags + (bits << 7));
		}
	}

	internal byte WidthType {
		get
		{
			// Bits 9 to 11 hold 0 to 7; for example, Flags 0x600 gives 3.
			ushort bits = (ushort)((data.Flags & 0xE00) >> 9);
			return (byte)bits;
		}
		set
		{
			// Also added unmasked: 8 shifts to 0x1000, which is the FitText bit.
			ushort bits = value;
			data.Flags = (ushort)(data.Flags & 0xF1FF);
			data.Flags = (ushort)(data.Flags + (bits << 9));
		}
	}

	internal bool FitText {
		get
		{
			// Bit 12.
			ushort bit = (ushort)((data.Flags & 0x1000) >> 12);
			return bit == 1;
		}
		set
		{
			ushort bit = (ushort)(value ? 1 : 0);
			data.Flags = (ushort)(data.Flags & 0xEFFF);
			data.Flags = (ushort)(data.Flags + (bit << 12));
		}
	}

	/// <summary>
	/// Borders are stored in the structure, while the colors below are plain fields.
	/// </summary>
	internal BorderCode TopBorder {
		get { return data.TopBorder; }
		set { data.TopBorder = value; }
	}

	internal BorderCode LeftBorder {
		get { return data.LeftBorder; }
		set { data.LeftBorder = value; }
	}

	internal BorderCode BottomBorder {
		get { return data.BottomBorder; }
		set { data.BottomBorder = value; }
	}

	internal BorderCode RightBorder {
		get { return data.RightBorder; }
		set { data.RightBorder = value; }
	}

	internal uint TopColor {
		get { return topColor; }
		set { topColor = value; }
	}

	internal uint LeftColor {
		get { return leftColor; }
		set { leftColor = value; }
	}

	internal uint BottomColor {
		get { return bottomColor; }
		set { bottomColor = value; }
	}

	internal uint RightColor {
		get { return rightColor; }
		set { rightColor = value; }
	}

	/// <summary>
	/// Each case goes through the flag properties, so bits outside these three are left as they
	/// are. Directions not listed, LeftToRight among them, clear all three bits.
	/// </summary>
	private void SetTextDirection(WelriTec.Documents.TextDirection direction) {
		switch (direction)
		{
		case WelriTec.Documents.TextDirection.LeftToRightRotated:
			Vertical = true;
			Backward = true;
			RotateFont = false;
			break;
		case WelriTec.Documents.TextDirection.TopToBottomRotated:
			Vertical = false;
			Backward = false;
			RotateFont = true;
			break;
		case WelriTec.Documents.TextDirection.RightToLeft:
			Vertical = true;
			Backward = false;
			RotateFont = false;
			break;
		case WelriTec.Documents.TextDirection.RightToLeftRotated:
			Vertical = true;
			Backward = false;
			RotateFont = true;
			break;
		default:
			Vertical = false;
			Backward = false;
			RotateFont = false;
			break;
		}
	}

	/// <summary>
	/// Reverses SetTextDirection. Combinations it never produces, such as Backward without Vertical
	/// or all three set, read back as LeftToRight, and so does all clear.
	/// </summary>
	private WelriTec.Documents.TextDirection GetTextDirection() {
		bool vertical = Vertical;
		bool backward = Backward;
		bool rotateFont = RotateFont;
		if (!vertical && !backward && rotateFont)
		{
			return WelriTec.Documents.TextDirection.TopToBottomRotated;
		}
		if (vertical && !backward && rotateFont)
		{
			return WelriTec.Documents.TextDirection.RightToLeftRotated;
		}
		if (vertical && !backward && !rotateFont)
		{
			return WelriTec.Documents.TextDirection.RightToLeft;
		}
		if (vertical && backward && !rotateFont)
		{
			return WelriTec.Documents.TextDirection.LeftToRightRotated;
		}
		return WelriTec.Documents.TextDirection.LeftToRight;
	}
}
