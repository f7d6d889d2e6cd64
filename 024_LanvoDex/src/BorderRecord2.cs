/*
 * Holds a border's line width, style, color, spacing, shadow flag and frame flag. It converts them
 * to and from one packed 32-bit record payload, and into a BorderSpec.
 */
using System.IO;

internal partial class BorderRecord2 : RecordBase
{
	internal BorderRecord2()
	{
		vsw = new ColorInfo();
	}

	internal BorderRecord2(short lineWidth, short lineStyle, short color, byte spacing, bool shadow, bool frame)
	{
		vsw = new ColorInfo();
		vsu = lineWidth;
		vsv = lineStyle;
		vsw.qlh((byte)color);
		vsx = spacing;
		vsy = shadow;
		vsz = frame;
	}

	internal BorderRecord2(int packedValue)
	{
		vsw = new ColorInfo();
		ApplyPackedValue(packedValue);
	}

	internal short LineWidth
	{
		get { return vsu; }
		set { vsu = value; }
	}

	internal short LineStyle
	{
		get { return vsv; }
		set { vsv = value; }
	}

	internal ColorInfo Color
	{
		get { return vsw; }
		set { vsw = value; }
	}

	internal byte Spacing
	{
		get { return vsx; }
		set { vsx = value; }
	}

	internal bool Shadow
	{
		get { return vsy; }
		set { vsy = value; }
	}

	internal bool Frame
	{
		get { return vsz; }
		set { vsz = value; }
	}

	/// <summary>
	/// Bits 0–7 hold the width, 8–15 the style, 16–23 the color, 24–28 the spacing, 29 the shadow
	/// flag and 30 the frame flag. For example, 0x23010204 gives width 4, style 2, color 1, spacing
	/// 3, shadow true and frame false.
	/// </summary>
	private void ApplyPackedValue(int packedValue)
	{
		LineWidth = (short)(packedValue & 255);
		LineStyle = (short)(packedValue >> 8 & 255);
		Color.qlh((byte)(packedValue >> 16 & 255));
		Spacing = (byte)(packedValue >> 24 & 31);
		Shadow = (packedValue >> 29 & 1) == 1;
		Frame = (packedValue >> 30 & 1) == 1;
	}

	internal BorderSpec ToBorderSpec()
	{
		BorderSpec spec = new BorderSpec();
		spec.qlt(LineWidth);
		spec.qlt((BorderSpec.BrcType)(int)LineStyle);
		spec.qlt(Spacing);
		spec.qlt(Shadow);
		spec.qlw(Frame);
		spec.qlt(Color.qlh());
		return spec;
	}

	protected override void ReadPayload(BinaryReader reader)
	{
		ApplyPackedValue(reader.ReadInt32());
	}

	protected override void WritePayload(BinaryWriter writer)
	{
		// This builds the same bit layout that ApplyPackedValue reads, with the two flags as bits
		// 29 and 30.
		int packedValue = LineWidth
			| LineStyle << 8
			| Color.qlg() << 16
			| Spacing << 24
			| (Shadow ? 0x20000000 : 0)
			| (Frame ? 0x40000000 : 0);
		writer.Write(packedValue);
	}
}
