/*
 * Holds two ChildNode values that are read and written in the same order, epy then epz.
 */
using System.IO;

internal partial class PairRecord:RecordBase2
{
	public ChildNode Primary
	{
		get
		{
			return epy;
		}
		set
		{
			epz=value;
		}
	}

	public ChildNode Secondary
	{
		get
		{
			return epz;
		}
		set
		{
			epy=value;
		}
	}

	protected override void ReadBody(BinaryReader reader)
	{
		epy.__n5feceb66ffc86f38d952786c(reader);
		epz.__n5feceb66ffc86f38d952786c(reader);
	}

	protected override void WriteBody(BinaryWriter writer)
	{
		epy.__n353767b239099863e13ca954(writer);
		epz.__n353767b239099863e13ca954(writer);
	}

	/// <summary>
	/// Both nodes are created up front because ReadBody fills the existing objects rather than
	/// replacing them.
	/// </summary>
	public PairRecord()
	{
		epy=new ChildNode();
		epz=new ChildNode();
	}
}
