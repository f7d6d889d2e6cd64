/*
 * Reads and writes a header, body and trailer in that fixed order through BinaryReader and
 * BinaryWriter. The constructor creates all three parts, so each one exists before either call
 * runs.
 */
using System.IO;

internal partial class CompositeBinaryRecord : RecordBase2
{
	internal RecordHeader Header
	{
		get { return abal; }
		set { abal = value; }
	}

	internal RecordBody Body
	{
		get { return abam; }
		set { abam = value; }
	}

	internal RecordTrailer Trailer
	{
		get { return aban; }
		set { aban = value; }
	}

	protected override void ReadFields(BinaryReader reader)
	{
		abal.__n5feceb66ffc86f38d952786c(reader);
		Body.__n5feceb66ffc86f38d952786c(reader);
		// The header must already be read at this point, because values taken from it configure
		// the trailer before the trailer reads its own bytes.
		Trailer.rdq(abal.wep().pxc());
		IBinarySerializable serializable = Trailer.rdq() as IBinarySerializable;
		serializable.__n5feceb66ffc86f38d952786c((short)abal.wep().pxe());
		Trailer.__n5feceb66ffc86f38d952786c(reader);
	}

	protected override void WriteFields(BinaryWriter writer)
	{
		abal.__n353767b239099863e13ca954(writer);
		Body.__n353767b239099863e13ca954(writer);
		Trailer.__n353767b239099863e13ca954(writer);
	}

	public CompositeBinaryRecord()
	{
		abal = new RecordHeader();
		abam = new RecordBody();
		aban = new RecordTrailer();
	}
}
