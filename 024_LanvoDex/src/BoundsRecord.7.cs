/*
 * Stores four integer edges, each behind a paired get and set method over its own field, and
 * serializes them as four consecutive 32-bit integers.
 */
using System.IO;

internal partial class BoundsRecord : SerializableBase
{
	[System.Runtime.CompilerServices.SpecialName]
	internal int Left()
	{
		return agef;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void Left(int value)
	{
		agef = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int Top()
	{
		return ageg;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void Top(int value)
	{
		ageg = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int Right()
	{
		return ageh;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void Right(int value)
	{
		ageh = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int Bottom()
	{
		return agei;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void Bottom(int value)
	{
		agei = value;
	}

	protected override void Read(System.IO.BinaryReader reader)
	{
		// The stream order is Top, Bottom, Right, Left, not the declaration order, and Write uses
		// the same sequence, so changing one without the other breaks round-trips.
		Top(reader.ReadInt32());
		Bottom(reader.ReadInt32());
		Right(reader.ReadInt32());
		Left(reader.ReadInt32());
	}

	protected override void Write(System.IO.BinaryWriter writer)
	{
		writer.Write(Top());
		writer.Write(Bottom());
		writer.Write(Right());
		writer.Write(Left());
	}
}
