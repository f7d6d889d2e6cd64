/*
 * Abstract base for entries that read and write themselves in binary form; it reports a variable
 * layout and zero weight, and keeps a size callers can change.
 */
using System.IO;

internal abstract class BinaryRecord2 : Entry
{
	private int size;

	internal
		abstract
		void Read(BinaryReader reader);

	internal
		abstract
		void Write(BinaryWriter writer);

	protected
		BinaryRecord2(int index,
				 int size)
		: base(index)
	{
		this.size = size;
	}

	internal override bool IsVariable
	{
		get
		{
			return true;
		}
	}

	internal override int Weight
	{
		get
		{
			return 0;
		}
	}

	internal int Size
	{
		get
		{
			return size;
		}
		set
		{
			size = value;
		}
	}
}
