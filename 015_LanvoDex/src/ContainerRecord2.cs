/*
 * Parses a container record from a binary stream: a header, then two runs of Sprm2 items, then a
 * sized byte payload. The header gives the byte length of each run, so the header must be read
 * first. Reading is one-way, because writing throws NotSupportedException.
 */
using System;
using System.Collections;
using System.IO;

internal partial class ContainerRecord2 : SerializableBase
{
	#region Properties

	public HeaderRecord Header
	{ get { return tri; } set { tri = value; } }

	public ArrayList Children
	{ get { return trj; } set { trj = value; } }

	public ArrayList Entries
	{ get { return trk; } set { trk = value; } } 

	public SizedBytesRecord Payload
	{
		get { return trl; }
		set { trl = value; }
	}

	#endregion

	#region Constructors

	public ContainerRecord2()
	{
		tri = new HeaderRecord();
		trj = new ArrayList();
		trk = new ArrayList();
		trl = new SizedBytesRecord();
	}

	#endregion

	#region Overrides
	protected override void ReadContent(BinaryReader reader)
	{
		tri.__n5feceb66ffc86f38d952786c(reader);
		// Children are read until the stream has moved past the byte count from GetMode(), not a
		// fixed item count. The loop tests position only, so an item that crosses the end still
		// finishes.
		long end = reader.BaseStream.Position + tri.GetMode();
		while (reader.BaseStream.Position < end)
		{
			Sprm2 child = new Sprm2();
			child.__n5feceb66ffc86f38d952786c(reader);
			trj.Add(child);
		}
		// The second run starts where the first stopped, and its byte length comes from
		// GetStatus().
		end = reader.BaseStream.Position + tri.GetStatus();
		while (reader.BaseStream.Position < end)
		{
			Sprm2 entry = new Sprm2();
			entry.__n5feceb66ffc86f38d952786c(reader);
			trk.Add(entry);
		}
		trl.__n5feceb66ffc86f38d952786c(reader);
	}

	protected override void WriteContent(BinaryWriter writer)
	{
		throw new NotSupportedException();
	}
	#endregion
}
