/// <summary>
/// Plain data record with fifty directly accessed fields: Slot01 is an int, Slot48 is a
/// FormatRevision2, and the other forty-eight are strings. It has no logic, and the empty
/// constructor leaves Slot01 at 0 and every reference field null. Callers read and write the fields
/// directly, and nothing checks which fields have been filled or how they relate to one another.
/// </summary>
internal class SlotRecord
{
	#region Fields
	internal int Slot01;
	internal string Slot02;
	internal string Slot03;
	internal string Slot04;
	internal string Slot05;
	internal string Slot06;
	internal string Slot07;
	internal string Slot08;
	internal string Slot09;
	internal string Slot10;
	internal string Slot11;
	internal string Slot12;
	internal string Slot13;
	internal string Slot14;
	internal string Slot15;
	internal string Slot16;
	internal string Slot17;
	internal string Slot18;
	internal string Slot19;
	internal string Slot20;
	internal string Slot21;
	internal string Slot22;
	internal string Slot23;
	internal string Slot24;
	internal string Slot25;
	internal string Slot26;
	internal string Slot27;
	internal string Slot28;
	internal string Slot29;
	internal string Slot30;
	internal string Slot31;
	internal string Slot32;
	internal string Slot33;
	internal string Slot34;
	internal string Slot35;
	internal string Slot36;
	internal string Slot37;
	internal string Slot38;
	internal string Slot39;
	internal string Slot40;
	internal string Slot41;
	internal string Slot42;
	internal string Slot43;
	internal string Slot44;
	internal string Slot45;
	internal string Slot46;
	internal string Slot47;
	internal FormatRevision2 Slot48;
	internal string Slot49;
	internal string Slot50;
	#endregion

	public SlotRecord()
	{
	}
}
