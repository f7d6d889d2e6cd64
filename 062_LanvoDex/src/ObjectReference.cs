/*
 * Holds an object number and a generation, read and written as two 32-bit integers in that order.
 * Each record takes 8 bytes.
 */
using System.IO;

internal class ObjectReference : BinaryRecord
{
	private int objectNumber;

	private int generation;

	internal ObjectReference()
	{
	}

	internal ObjectReference(int objectNumber, int generation)
	{
		this.objectNumber = objectNumber;
		this.generation = generation;
	}

	internal int ObjectNumber
	{
		get { return this.objectNumber; }
		set { this.objectNumber = value; }
	}

	internal int Generation
	{
		get { return this.generation; }
		set { this.generation = value; }
	}

	protected override void ReadContent(BinaryReader reader)
	{
		this.ObjectNumber = reader.ReadInt32();
		this.Generation = reader.ReadInt32();
	}

	protected override void WriteContent(BinaryWriter writer)
	{
		writer.Write(this.ObjectNumber);
		writer.Write(this.Generation);
	}
}
