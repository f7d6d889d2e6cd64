/*
 * A BinaryReader that carries an arbitrary tag object alongside its stream.
 */
using System.IO;

internal class TaggedBinaryReader : BinaryReader
{
	private object tag;

	internal TaggedBinaryReader(Stream A_0, object A_1)
		: base(A_0)
	{
		tag = A_1;
	}

	internal object Tag
	{
		get
		{
			return tag;
		}
		set
		{
			tag = value;
		}
	}
}
