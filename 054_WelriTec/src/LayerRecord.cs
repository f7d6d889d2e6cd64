/// <summary>
/// Holds one layer as 15 slot objects and copies them to and from a binary stream in index order 0
/// to 14, with ReadLayer and WriteLayer mirroring each other call for call. The IsLayer… methods
/// report a slot as set when its int_1 is above zero. SetLayerLeadValue places a number in int_0 of
/// Slot0. Only Slot1 and Slot6 are internal; other code reaches the rest through these methods.
/// </summary>
internal class LayerRecord
{
	private spr㐽 Slot0 = new spr㐽();

	internal spr㐽 Slot1 = new spr㐽();

	private spr㐽 Slot2 = new spr㐽();

	private spr㐽 Slot3 = new spr㐽();

	private spr㐽 Slot4 = new spr㐽();

	private spr㐽 Slot5 = new spr㐽();

	internal spr㐽 Slot6 = new spr㐽();

	private spr㐽 Slot7 = new spr㐽();

	private spr㐽 Slot8 = new spr㐽();

	private spr㐽 Slot9 = new spr㐽();

	private spr㐽 Slot10 = new spr㐽();

	private spr㐽 Slot11 = new spr㐽();

	private spr㐽 Slot12 = new spr㐽();

	private spr㐽 Slot13 = new spr㐽();

	private spr㐽 Slot14 = new spr㐽();

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsLayerSlot1Set()
	{
		return Slot1.int_1 > 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsLayerSlot3Set()
	{
		// Slot3, Slot4, Slot5 and Slot7 are private, so outside the class these tests are the only
		// way to read them.
		return Slot3.int_1 > 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsLayerSlot4Set()
	{
		return Slot4.int_1 > 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsLayerSlot5Set()
	{
		return Slot5.int_1 > 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsLayerSlot7Set()
	{
		return Slot7.int_1 > 0;
	}

	internal void ReadLayer(System.IO.BinaryReader reader)
	{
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
	}

	internal void WriteLayer(System.IO.BinaryWriter writer)
	{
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
	}

	internal void SetLayerLeadValue(int value)
	{
		// Only int_0 of Slot0 is assigned here, and WriteLayer emits Slot0 first, ahead of the
		// other fourteen slots.
		Slot0.int_0 = value;
	}
}
