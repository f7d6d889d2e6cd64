/*
 * Serializes a Header2 then a Body, in that order for both reading and writing.
 */
using System.IO;

internal class StateRecord : RecordBase
{
	internal Header2 Header { get; set; }

	internal Body Body { get; set; }

	protected override void alwj(BinaryReader reader)
	{
		this.Header.__n5feceb66ffc86f38d952786c(reader);
		TaggedBinaryReader taggedReader = reader as TaggedBinaryReader;
		// Reading needs a TaggedBinaryReader whose Tag() holds a bool, which is set on Body before
		// Body reads.
		this.Body.qeo((bool)taggedReader.Tag());
		this.Body.__n5feceb66ffc86f38d952786c(reader);
	}

	protected override void alwj(BinaryWriter writer)
	{
		this.Header.__n06de973bb45531d52cdbd483(writer);
		this.Body.__n06de973bb45531d52cdbd483(writer);
	}

	public StateRecord()
	{
		this.Header = new Header2();
		this.Body = new Body();
	}
}
