/*
 * Holds a kind code and a payload record whose type that code picks. Reading and writing go only
 * to the payload.
 */
using System.IO;

internal partial class SwitchRecord : RecordBase
{
	internal  ushort Kind()
	{
		return this.kind;
	}
	
	internal  void Kind(ushort value)
	{
		// Setting the kind replaces any payload with a new empty record, so the kind must be set
		// before Deserialize. Kinds other than 1 to 4 leave the payload null, and then nothing is
		// read or written.
		this.kind = value;
		this.payload = null;
		switch (this.kind)
		{
		case 1:
			this.payload = new NamedRecord();
			break;
		case 2:
			this.payload = new PairRecord2();
			break;
		case 3:
			this.payload = new CompositeRecord();
			break;
		case 4:
			this.payload = new RepeatedBlock();
			break;
		}
	}
	
	internal  RecordBase Payload()
	{
		return this.payload;
	}
	
	protected override  void Deserialize(BinaryReader reader)
	{
		if (this.Payload() != null)
		{
			this.Payload().Read(reader);
		}
	}
	
	protected override  void Serialize(BinaryWriter writer)
	{
		if (this.Payload() != null)
		{
			this.Payload().Write(writer);
		}
	}
}
