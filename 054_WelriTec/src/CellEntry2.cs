/*
 * Holds one immutable cell entry: two integer keys, the cell side that owns it and an untyped
 * payload. All are fixed by the constructor and exposed only through read-only properties.
 */
using BorderSide = CellFlag; // the cell sides of the binary table sprms (CellFlag.cs)
class CellEntry2
{
	readonly int minorKey;
	readonly int majorKey;
	readonly BorderSide owner;
	readonly object payload;

	internal CellEntry2(int minorKey, int majorKey, BorderSide owner, object payload)
	{
		this.minorKey = minorKey;
		this.majorKey = majorKey;
		this.owner = owner;
		this.payload = payload;
	}

	internal int MinorKey
	{
		get
		{
			return minorKey;
		}
	}

	internal int MajorKey
	{
		get
		{
			return majorKey;
		}
	}

	internal BorderSide Owner
	{
		get
		{
			return owner;
		}
	}

	internal object Payload
	{
		get
		{
			return payload;
		}
	}
}
