/// <summary>
/// Holds one object as 28 slot objects, Slot0 to Slot27, and copies them to and from a binary
/// stream. ReadObject and WriteObject visit the slots in index order, so the stream layout is
/// exactly that sequence, and the two methods must change together. The IsObject… methods treat a
/// slot as set when its int_1 is above zero, and some of them check a group of adjacent slots. No
/// method here assigns a value. Slots 4, 6, 7, 9, 10, 18 and 19 are internal and open to other code
/// directly.
/// </summary>
internal class ObjectRecord
{
	private spr㐽 Slot0 = new spr㐽();

	private spr㐽 Slot1 = new spr㐽();

	private spr㐽 Slot2 = new spr㐽();

	private spr㐽 Slot3 = new spr㐽();

	internal spr㐽 Slot4 = new spr㐽();

	private spr㐽 Slot5 = new spr㐽();

	internal spr㐽 Slot6 = new spr㐽();

	internal spr㐽 Slot7 = new spr㐽();

	private spr㐽 Slot8 = new spr㐽();

	internal spr㐽 Slot9 = new spr㐽();

	internal spr㐽 Slot10 = new spr㐽();

	private spr㐽 Slot11 = new spr㐽();

	private spr㐽 Slot12 = new spr㐽();

	private spr㐽 Slot13 = new spr㐽();

	private spr㐽 Slot14 = new spr㐽();

	private spr㐽 Slot15 = new spr㐽();

	private spr㐽 Slot16 = new spr㐽();

	private spr㐽 Slot17 = new spr㐽();

	internal spr㐽 Slot18 = new spr㐽();

	internal spr㐽 Slot19 = new spr㐽();

	private spr㐽 Slot20 = new spr㐽();

	private spr㐽 Slot21 = new spr㐽();

	private spr㐽 Slot22 = new spr㐽();

	private spr㐽 Slot23 = new spr㐽();

	private spr㐽 Slot24 = new spr㐽();

	private spr㐽 Slot25 = new spr㐽();

	private spr㐽 Slot26 = new spr㐽();

	private spr㐽 Slot27 = new spr㐽();

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsObjectSlot8Set()
	{
		return Slot8.int_1 > 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsObjectSlot2Or3Set()
	{
		// Slot3 is checked before Slot2. With int_1 of 0 in Slot3 and 2 in Slot2 it still returns
		// true, because either slot being positive is enough.
		return Slot3.int_1 > 0 || Slot2.int_1 > 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsObjectSlot24Set()
	{
		return Slot24.int_1 > 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsObjectSlot15To17Set()
	{
		// For example, int_1 values of -1, 0 and 0 in Slot15 to Slot17 give false, because
		// negative values fail the > 0 test just as zero does.
		return Slot15.int_1 > 0 || Slot16.int_1 > 0 || Slot17.int_1 > 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsObjectSlot12To14Set()
	{
		return Slot12.int_1 > 0 || Slot13.int_1 > 0 || Slot14.int_1 > 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsObjectSlot5Set()
	{
		return Slot5.int_1 > 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsObjectSlot5Flagged()
	{
		// Runs the same Slot5 test as IsObjectSlot5Set, so the two return the same result.
		return Slot5.int_1 > 0;
	}

	internal void ReadObject(System.IO.BinaryReader reader)
	{
		// Slot0 to Slot27 receive the reader in sequence. If a read fails partway, the slots after
		// it are not touched by this call.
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
	}

	internal void WriteObject(System.IO.BinaryWriter writer)
	{
		// Uses the same order as ReadObject, so reading and then writing reproduces the slot
		// sequence in the stream.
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
	}
}
