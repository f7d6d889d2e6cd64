/*
 * Reads and writes a record as a ushort followed by its payload set's own data.
 */
using System.IO;

internal partial class MessageEnvelope : RecordBase
{
	public PayloadSet Payload
	{
		get
		{
			return hmw;
		}
		set
		{
			hmw = value;
		}
	}

	protected override void Deserialize(BinaryReader r)
	{
		hmv = r.ReadUInt16();
		// The ushort just read goes to the payload before the payload reads its fields.
		hmw.addg(hmv);
		hmw.__n5feceb66ffc86f38d952786c(r);
	}

	protected override void Serialize(BinaryWriter w)
	{
		w.Write(hmv);
		hmw.__n353767b239099863e13ca954(w);
	}

	public MessageEnvelope()
	{
		hmw = new PayloadSet();
	}
}
