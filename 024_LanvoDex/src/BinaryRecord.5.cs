/*
 * Holds one record as a header block, an integer flag value and four data blocks, and moves it to
 * and from a binary stream. Read and Write handle the six parts in the same order, so a change to
 * one sequence must be made in the other.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;

internal partial class BinaryRecord : RecordBase
{
	/// <summary>
	/// Each same-named method pair acts as a property, returning or replacing one stored value with
	/// no checks.
	/// </summary>
	[SpecialName]
	internal HeaderBlock Header()
	{
		return headerValue;
	}

	[SpecialName]
	internal void Header(HeaderBlock value)
	{
		headerValue = value;
	}

	[SpecialName]
	internal int Flags()
	{
		return flagValue;
	}

	[SpecialName]
	internal void Flags(int value)
	{
		flagValue = value;
	}

	[SpecialName]
	internal DataBlock Payload()
	{
		return payloadValue;
	}

	[SpecialName]
	internal void Payload(DataBlock value)
	{
		payloadValue = value;
	}

	[SpecialName]
	internal DataBlock Footer()
	{
		return footerValue;
	}

	[SpecialName]
	internal void Footer(DataBlock value)
	{
		footerValue = value;
	}

	[SpecialName]
	internal DataBlock Index()
	{
		return indexValue;
	}

	[SpecialName]
	internal void Index(DataBlock value)
	{
		indexValue = value;
	}

	[SpecialName]
	internal DataBlock Trailer()
	{
		return trailerValue;
	}

	[SpecialName]
	internal void Trailer(DataBlock value)
	{
		trailerValue = value;
	}

	protected override void Read(BinaryReader reader)
	{
		// A new block is created before it reads, so values from an earlier Read are replaced
		// rather than refilled.
		Header(new HeaderBlock());
		Header().__n5feceb66ffc86f38d952786c(reader);
		Flags(BinaryHelper.pvh(reader));
		Payload(new DataBlock());
		Payload().__n5feceb66ffc86f38d952786c(reader);
		Footer(new DataBlock());
		Footer().__n5feceb66ffc86f38d952786c(reader);
		Index(new DataBlock());
		Index().__n5feceb66ffc86f38d952786c(reader);
		Trailer(new DataBlock());
		Trailer().__n5feceb66ffc86f38d952786c(reader);
	}

	protected override void Write(BinaryWriter writer)
	{
		// Write expects every block to be set; a null block makes its call throw
		// NullReferenceException.
		Header().__n353767b239099863e13ca954(writer);
		BinaryHelper.pvf(writer, Flags());
		Payload().__n353767b239099863e13ca954(writer);
		Footer().__n353767b239099863e13ca954(writer);
		Index().__n353767b239099863e13ca954(writer);
		Trailer().__n353767b239099863e13ca954(writer);
	}
}
