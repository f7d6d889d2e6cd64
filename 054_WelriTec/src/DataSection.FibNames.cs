// DataSection (an fc/lcb pair of the FIB, MS-DOC FcLcb: offset then size) under the names the FIB part records (FrameRecord, ObjectRecord, DopSerializer: spr㐽 with int_0/int_1, method_0/method_1) and FrameBinaryCodec (mtt/mtu) use.
global using spr㐽 = DataSection;

internal partial class DataSection
{
	internal int int_0
	{
		get { return first; }
		set { first = value; }
	}

	internal int int_1
	{
		get { return second; }
		set { second = value; }
	}

	internal int mtt
	{
		get { return first; }
	}

	internal int mtu
	{
		get { return second; }
	}

	internal void method_0(System.IO.BinaryReader reader)
	{
		Read(reader);
	}

	internal void method_1(System.IO.BinaryWriter writer)
	{
		Write(writer);
	}
}
