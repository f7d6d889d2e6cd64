/*
 * Groups six SubRecord parts, each behind a get and set pair, and serializes them after a fixed
 * marker value of 24. Read checks the marker and then has each part read itself in the order
 * Header, Index, Table, Map, Data, Trailer. Write emits the marker and then the parts in that same
 * order. The constructor gives every part a fresh SubRecord, so Read and Write can call into each
 * one directly.
 */
using System;
using System.IO;

internal partial class ChunkedRecord : SerializableBase
{
	[System.Runtime.CompilerServices.SpecialName]
	internal SubRecord Header()
	{
		return agdf;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void Header(SubRecord value)
	{
		agdf = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal SubRecord Index()
	{
		return agdg;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void Index(SubRecord value)
	{
		agdg = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal SubRecord Table()
	{
		return agdh;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void Table(SubRecord value)
	{
		agdh = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal SubRecord Map()
	{
		return agdi;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void Map(SubRecord value)
	{
		agdi = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal SubRecord Data()
	{
		return agdj;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void Data(SubRecord value)
	{
		agdj = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal SubRecord Trailer()
	{
		return agdk;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void Trailer(SubRecord value)
	{
		agdk = value;
	}

	protected override void Read(System.IO.BinaryReader reader)
	{
		// Any marker other than 24 aborts before a single part is read, which leaves all six parts
		// untouched.
		if (BinaryHelpers.hnt(reader) != 24)
		{
			throw new Exception("ACTION_5724_INVALID_ACTION_WIN");
		}

		Header().__n5feceb66ffc86f38d952786c(reader);
		Index().__n5feceb66ffc86f38d952786c(reader);
		Table().__n5feceb66ffc86f38d952786c(reader);
		Map().__n5feceb66ffc86f38d952786c(reader);
		Data().__n5feceb66ffc86f38d952786c(reader);
		Trailer().__n5feceb66ffc86f38d952786c(reader);
	}

	protected override void Write(System.IO.BinaryWriter writer)
	{
		BinaryHelpers.hnt(writer, (short)24);

		Header().__n353767b239099863e13ca954(writer);
		Index().__n353767b239099863e13ca954(writer);
		Table().__n353767b239099863e13ca954(writer);
		Map().__n353767b239099863e13ca954(writer);
		Data().__n353767b239099863e13ca954(writer);
		Trailer().__n353767b239099863e13ca954(writer);
	}

	/// <summary>
	/// After construction no part is null, but assigning null through a setter would make the next
	/// Read or Write throw a NullReferenceException.
	/// </summary>
	public ChunkedRecord()
	{
		agdf = new SubRecord();
		agdg = new SubRecord();
		agdh = new SubRecord();
		agdi = new SubRecord();
		agdj = new SubRecord();
		agdk = new SubRecord();
	}
}
