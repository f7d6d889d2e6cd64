/// <summary>
/// Holds one frame as 92 slot objects plus two plain integers, and moves it to and from a binary
/// stream. ReadFrame and WriteFrame visit the slots in index order 0 to 91, with the two integers
/// placed between Slot86 and Slot87, so the order of those calls fixes the layout in the stream.
/// The IsFrame… methods test whether int_1 of one or more slots is above zero. SetFrameValue puts
/// one number into int_0 of four slots. The caller passes in the reader or writer, and nothing here
/// closes it.
/// </summary>
internal class FrameRecord
{
	/// <summary>
	/// Every slot field gets its own instance when the record is built, so ReadFrame and WriteFrame
	/// can call into each one without a null check.
	/// </summary>
	internal spr㐽 Slot0 = new spr㐽();

	internal spr㐽 Slot1 = new spr㐽();

	internal spr㐽 Slot2 = new spr㐽();

	internal spr㐽 Slot3 = new spr㐽();

	internal spr㐽 Slot4 = new spr㐽();

	internal spr㐽 Slot5 = new spr㐽();

	internal spr㐽 Slot6 = new spr㐽();

	/// <summary>
	/// Private slots can be reached from outside the class only through ReadFrame, WriteFrame,
	/// SetFrameValue and the IsFrame… tests.
	/// </summary>
	private spr㐽 Slot7 = new spr㐽();

	private spr㐽 Slot8 = new spr㐽();

	private spr㐽 Slot9 = new spr㐽();

	private spr㐽 Slot10 = new spr㐽();

	internal spr㐽 Slot11 = new spr㐽();

	internal spr㐽 Slot12 = new spr㐽();

	internal spr㐽 Slot13 = new spr㐽();

	internal spr㐽 Slot14 = new spr㐽();

	internal spr㐽 Slot15 = new spr㐽();

	internal spr㐽 Slot16 = new spr㐽();

	internal spr㐽 Slot17 = new spr㐽();

	internal spr㐽 Slot18 = new spr㐽();

	internal spr㐽 Slot19 = new spr㐽();

	private spr㐽 Slot20 = new spr㐽();

	internal spr㐽 Slot21 = new spr㐽();

	internal spr㐽 Slot22 = new spr㐽();

	internal spr㐽 Slot23 = new spr㐽();

	internal spr㐽 Slot24 = new spr㐽();

	private spr㐽 Slot25 = new spr㐽();

	private spr㐽 Slot26 = new spr㐽();

	private spr㐽 Slot27 = new spr㐽();

	internal spr㐽 Slot28 = new spr㐽();

	internal spr㐽 Slot29 = new spr㐽();

	private spr㐽 Slot30 = new spr㐽();

	internal spr㐽 Slot31 = new spr㐽();

	internal spr㐽 Slot32 = new spr㐽();

	internal spr㐽 Slot33 = new spr㐽();

	private spr㐽 Slot34 = new spr㐽();

	private spr㐽 Slot35 = new spr㐽();

	internal spr㐽 Slot36 = new spr㐽();

	internal spr㐽 Slot37 = new spr㐽();

	private spr㐽 Slot38 = new spr㐽();

	private spr㐽 Slot39 = new spr㐽();

	internal spr㐽 Slot40 = new spr㐽();

	internal spr㐽 Slot41 = new spr㐽();

	internal spr㐽 Slot42 = new spr㐽();

	internal spr㐽 Slot43 = new spr㐽();

	internal spr㐽 Slot44 = new spr㐽();

	internal spr㐽 Slot45 = new spr㐽();

	internal spr㐽 Slot46 = new spr㐽();

	internal spr㐽 Slot47 = new spr㐽();

	internal spr㐽 Slot48 = new spr㐽();

	private spr㐽 Slot49 = new spr㐽();

	internal spr㐽 Slot50 = new spr㐽();

	internal spr㐽 Slot51 = new spr㐽();

	private spr㐽 Slot52 = new spr㐽();

	private spr㐽 Slot53 = new spr㐽();

	internal spr㐽 Slot54 = new spr㐽();

	internal spr㐽 Slot55 = new spr㐽();

	internal spr㐽 Slot56 = new spr㐽();

	internal spr㐽 Slot57 = new spr㐽();

	internal spr㐽 Slot58 = new spr㐽();

	internal spr㐽 Slot59 = new spr㐽();

	internal spr㐽 Slot60 = new spr㐽();

	internal spr㐽 Slot61 = new spr㐽();

	private spr㐽 Slot62 = new spr㐽();

	private spr㐽 Slot63 = new spr㐽();

	private spr㐽 Slot64 = new spr㐽();

	private spr㐽 Slot65 = new spr㐽();

	private spr㐽 Slot66 = new spr㐽();

	private spr㐽 Slot67 = new spr㐽();

	private spr㐽 Slot68 = new spr㐽();

	private spr㐽 Slot69 = new spr㐽();

	internal spr㐽 Slot70 = new spr㐽();

	private spr㐽 Slot71 = new spr㐽();

	internal spr㐽 Slot72 = new spr㐽();

	internal spr㐽 Slot73 = new spr㐽();

	internal spr㐽 Slot74 = new spr㐽();

	internal spr㐽 Slot75 = new spr㐽();

	internal spr㐽 Slot76 = new spr㐽();

	private spr㐽 Slot77 = new spr㐽();

	private spr㐽 Slot78 = new spr㐽();

	private spr㐽 Slot79 = new spr㐽();

	private spr㐽 Slot80 = new spr㐽();

	private spr㐽 Slot81 = new spr㐽();

	private spr㐽 Slot82 = new spr㐽();

	private spr㐽 Slot83 = new spr㐽();

	private spr㐽 Slot84 = new spr㐽();

	private spr㐽 Slot85 = new spr㐽();

	private spr㐽 Slot86 = new spr㐽();

	private spr㐽 Slot87 = new spr㐽();

	private spr㐽 Slot88 = new spr㐽();

	internal spr㐽 Slot89 = new spr㐽();

	internal spr㐽 Slot90 = new spr㐽();

	internal spr㐽 Slot91 = new spr㐽();

	/// <summary>
	/// Two bare 32-bit integers that sit in the stream between Slot86 and Slot87. No member exposes
	/// them, so ReadFrame and WriteFrame are their only users.
	/// </summary>
	private int extraValue0;

	private int extraValue1;

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsFrameSlot52Or53Set()
	{
		// A slot counts as set only when int_1 is strictly positive, so zero and negative values
		// both read as absent. The || stops at the first slot that is positive.
		return Slot52.int_1 > 0 || Slot53.int_1 > 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsFrameSlot77To82Or91Set()
	{
		// Returns true if any of Slot77 to Slot82, or Slot91, is positive. Slot83 is not part of
		// this test, so a positive value there alone gives false.
		return Slot77.int_1 > 0 || Slot78.int_1 > 0 || Slot79.int_1 > 0 || Slot80.int_1 > 0 || Slot81.int_1 > 0 || Slot82.int_1 > 0 || Slot91.int_1 > 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsFrameSlot27To29Set()
	{
		// For example, int_1 values of 0, 0 and 3 in Slot27, Slot28 and Slot29 give true, while 0,
		// -1 and 0 give false.
		return Slot27.int_1 > 0 || Slot28.int_1 > 0 || Slot29.int_1 > 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsFrameSlot62Or84Or89Set()
	{
		// The three slots tested here are not neighbours in the layout. Slot62 and Slot84 are
		// private, so outside the class this is the only view of them apart from reading and
		// writing.
		return Slot62.int_1 > 0 || Slot84.int_1 > 0 || Slot89.int_1 > 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsFrameSlot30Set()
	{
		return Slot30.int_1 > 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsFrameSlot55Set()
	{
		// Slot55 is internal, so callers could read its int_1 directly. This wraps the same > 0
		// test.
		return Slot55.int_1 > 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsFrameSlot70Set()
	{
		return Slot70.int_1 > 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsFrameSlot88Set()
	{
		return Slot88.int_1 > 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsFrameSlot85Set()
	{
		return Slot85.int_1 > 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsFrameSlot71Set()
	{
		return Slot71.int_1 > 0;
	}

	internal void ReadFrame(System.IO.BinaryReader reader)
	{
		// This order must match WriteFrame call for call. Each slot's method_0 receives the reader
		// at its current position, so swapping two lines here without swapping them there would
		// shift every later field.
		Slot0.method_0(reader);
		Slot1.method_0(reader);
		Slot2.method_0(reader);
		Slot3.method_0(reader);
		Slot4.method_0(reader);
		Slot5.method_0(reader);
		Slot6.method_0(reader);
		Slot7.method_0(reader);
		Slot8.method_0(reader);
		Slot9.method_0(reader);
		Slot10.method_0(reader);
		Slot11.method_0(reader);
		Slot12.method_0(reader);
		Slot13.method_0(reader);
		Slot14.method_0(reader);
		Slot15.method_0(reader);
		Slot16.method_0(reader);
		Slot17.method_0(reader);
		Slot18.method_0(reader);
		Slot19.method_0(reader);
		Slot20.method_0(reader);
		Slot21.method_0(reader);
		Slot22.method_0(reader);
		Slot23.method_0(reader);
		Slot24.method_0(reader);
		Slot25.method_0(reader);
		Slot26.method_0(reader);
		Slot27.method_0(reader);
		Slot28.method_0(reader);
		Slot29.method_0(reader);
		Slot30.method_0(reader);
		Slot31.method_0(reader);
		Slot32.method_0(reader);
		Slot33.method_0(reader);
		Slot34.method_0(reader);
		Slot35.method_0(reader);
		Slot36.method_0(reader);
		Slot37.method_0(reader);
		Slot38.method_0(reader);
		Slot39.method_0(reader);
		Slot40.method_0(reader);
		Slot41.method_0(reader);
		Slot42.method_0(reader);
		Slot43.method_0(reader);
		Slot44.method_0(reader);
		Slot45.method_0(reader);
		Slot46.method_0(reader);
		Slot47.method_0(reader);
		Slot48.method_0(reader);
		Slot49.method_0(reader);
		Slot50.method_0(reader);
		Slot51.method_0(reader);
		Slot52.method_0(reader);
		Slot53.method_0(reader);
		Slot54.method_0(reader);
		Slot55.method_0(reader);
		Slot56.method_0(reader);
		Slot57.method_0(reader);
		Slot58.method_0(reader);
		Slot59.method_0(reader);
		Slot60.method_0(reader);
		Slot61.method_0(reader);
		Slot62.method_0(reader);
		Slot63.method_0(reader);
		Slot64.method_0(reader);
		Slot65.method_0(reader);
		Slot66.method_0(reader);
		Slot67.method_0(reader);
		Slot68.method_0(reader);
		Slot69.method_0(reader);
		Slot70.method_0(reader);
		Slot71.method_0(reader);
		Slot72.method_0(reader);
		Slot73.method_0(reader);
		Slot74.method_0(reader);
		Slot75.method_0(reader);
		Slot76.method_0(reader);
		Slot77.method_0(reader);
		Slot78.method_0(reader);
		Slot79.method_0(reader);
		Slot80.method_0(reader);
		Slot81.method_0(reader);
		Slot82.method_0(reader);
		Slot83.method_0(reader);
		Slot84.method_0(reader);
		Slot85.method_0(reader);
		Slot86.method_0(reader);
		// BinaryReader.ReadInt32 takes four little-endian bytes and throws EndOfStreamException if
		// fewer remain. Nothing in this method restores the slots already read before such a
		// failure.
		extraValue0 = reader.ReadInt32();
		extraValue1 = reader.ReadInt32();
		// Slot87 to Slot91 follow the two integers in the stream, even though their numbering
		// continues straight on from Slot86.
		Slot87.method_0(reader);
		Slot88.method_0(reader);
		Slot89.method_0(reader);
		Slot90.method_0(reader);
		Slot91.method_0(reader);
	}

	internal void WriteFrame(System.IO.BinaryWriter writer)
	{
		// Writes in the same order that ReadFrame reads, so a frame that is read and then written
		// keeps its layout. The writer is not flushed here, which leaves that to the caller.
		Slot0.method_1(writer);
		Slot1.method_1(writer);
		Slot2.method_1(writer);
		Slot3.method_1(writer);
		Slot4.method_1(writer);
		Slot5.method_1(writer);
		Slot6.method_1(writer);
		Slot7.method_1(writer);
		Slot8.method_1(writer);
		Slot9.method_1(writer);
		Slot10.method_1(writer);
		Slot11.method_1(writer);
		Slot12.method_1(writer);
		Slot13.method_1(writer);
		Slot14.method_1(writer);
		Slot15.method_1(writer);
		Slot16.method_1(writer);
		Slot17.method_1(writer);
		Slot18.method_1(writer);
		Slot19.method_1(writer);
		Slot20.method_1(writer);
		Slot21.method_1(writer);
		Slot22.method_1(writer);
		Slot23.method_1(writer);
		Slot24.method_1(writer);
		Slot25.method_1(writer);
		Slot26.method_1(writer);
		Slot27.method_1(writer);
		Slot28.method_1(writer);
		Slot29.method_1(writer);
		Slot30.method_1(writer);
		Slot31.method_1(writer);
		Slot32.method_1(writer);
		Slot33.method_1(writer);
		Slot34.method_1(writer);
		Slot35.method_1(writer);
		Slot36.method_1(writer);
		Slot37.method_1(writer);
		Slot38.method_1(writer);
		Slot39.method_1(writer);
		Slot40.method_1(writer);
		Slot41.method_1(writer);
		Slot42.method_1(writer);
		Slot43.method_1(writer);
		Slot44.method_1(writer);
		Slot45.method_1(writer);
		Slot46.method_1(writer);
		Slot47.method_1(writer);
		Slot48.method_1(writer);
		Slot49.method_1(writer);
		Slot50.method_1(writer);
		Slot51.method_1(writer);
		Slot52.method_1(writer);
		Slot53.method_1(writer);
		Slot54.method_1(writer);
		Slot55.method_1(writer);
		Slot56.method_1(writer);
		Slot57.method_1(writer);
		Slot58.method_1(writer);
		Slot59.method_1(writer);
		Slot60.method_1(writer);
		Slot61.method_1(writer);
		Slot62.method_1(writer);
		Slot63.method_1(writer);
		Slot64.method_1(writer);
		Slot65.method_1(writer);
		Slot66.method_1(writer);
		Slot67.method_1(writer);
		Slot68.method_1(writer);
		Slot69.method_1(writer);
		Slot70.method_1(writer);
		Slot71.method_1(writer);
		Slot72.method_1(writer);
		Slot73.method_1(writer);
		Slot74.method_1(writer);
		Slot75.method_1(writer);
		Slot76.method_1(writer);
		Slot77.method_1(writer);
		Slot78.method_1(writer);
		Slot79.method_1(writer);
		Slot80.method_1(writer);
		Slot81.method_1(writer);
		Slot82.method_1(writer);
		Slot83.method_1(writer);
		Slot84.method_1(writer);
		Slot85.method_1(writer);
		Slot86.method_1(writer);
		// BinaryWriter.Write(int) emits four little-endian bytes, which matches the two ReadInt32
		// calls in ReadFrame.
		writer.Write(extraValue0);
		writer.Write(extraValue1);
		Slot87.method_1(writer);
		Slot88.method_1(writer);
		Slot89.method_1(writer);
		Slot90.method_1(writer);
		Slot91.method_1(writer);
	}

	internal void SetFrameValue(int value)
	{
		// Gives Slot8, Slot14, Slot9 and Slot10 the same int_0; for example, a value of 7 leaves
		// all four at 7. The IsFrame… tests read int_1, while this method assigns int_0.
		Slot8.int_0 = value;
		Slot14.int_0 = value;
		Slot9.int_0 = value;
		Slot10.int_0 = value;
	}
}
