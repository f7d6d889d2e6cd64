/*
 * Reads and writes a record made of a marker byte that must be 2, a Value, and a SprmPayload that
 * is built from that Value before it reads or writes its own bytes.
 */
using System.IO;
using LanvoDex.Actions;

internal class ValuePayloadSprm : RecordBase
{
	private long value;

	private SprmPayload payload;

	internal long Value
	{
		get
		{
			return value;
		}
		set
		{
			this.value = value;
		}
	}

	internal SprmPayload Payload
	{
		get
		{
			return payload;
		}
		set
		{
			payload = value;
		}
	}

	public ValuePayloadSprm()
	{
		payload = new SprmPayload();
	}

	protected override void ReadFrom(BinaryReader reader)
	{
		int key = 10;
		if (2 != reader.ReadByte())
		{
			throw new System.Exception(PdfNamedAction.b("齞♀㙂▄㉆☈◊⍌␎㙐⥒☔♖␘♚☜♞Ⅰ⥢♦♨⑪❬␮", key));
		}
		Value = BinaryHelper.hxp(reader);
		// The payload is recreated with the Value just read before it reads, which replaces the
		// default payload from the constructor.
		Payload = new SprmPayload(Value);
		Payload.__n5feceb66ffc86f38d952786c(reader);
	}

	protected override void WriteTo(BinaryWriter writer)
	{
		int key = 3;
		if (Payload == null)
		{
			throw new System.Exception(PdfNamedAction.b("癜㙂♄㉆♈⥊⍌₎㙐☒⑔☖⍘␚♜☞ⅢⅦ♤⍦➨␪⑬㑮➰", key));
		}
		writer.Write((byte)2);
		BinaryHelper.hxo(writer, Value);
		Payload.__n06de973bb45531d52cdbd483(writer);
	}
}
