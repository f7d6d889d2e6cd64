/*
 * Reads and writes a fixed header of four 16-bit words followed by a flag field, splitting the
 * second and third words into a 4-bit part and a 12-bit part each. Read and write use the same
 * field order, so a change to one needs the same change in the other.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;


internal partial class HeaderBlock : SerializableBase
{
	[SpecialName]
	public ushort Id()
	{
		return this.id;
	}

	[SpecialName]
	public void Id(ushort A_0)
	{
		this.id = A_0;
	}

	[SpecialName]
	public ushort Version()
	{
		return this.version;
	}

	[SpecialName]
	public void Version(ushort A_0)
	{
		this.version = A_0;
	}

	[SpecialName]
	public ushort Depth()
	{
		return this.depth;
	}

	[SpecialName]
	public void Depth(ushort A_0)
	{
		this.depth = A_0;
	}

	[SpecialName]
	public ushort Kind()
	{
		return this.kind;
	}

	[SpecialName]
	public void Kind(ushort A_0)
	{
		this.kind = A_0;
	}

	[SpecialName]
	public ushort Level()
	{
		return this.level;
	}

	[SpecialName]
	public void Level(ushort A_0)
	{
		this.level = A_0;
	}

	[SpecialName]
	public ushort Count()
	{
		return this.count;
	}

	[SpecialName]
	public void Count(ushort A_0)
	{
		this.count = A_0;
	}

	[SpecialName]
	public FlagField Flags()
	{
		return this.flags;
	}

	[SpecialName]
	public void Flags(FlagField A_0)
	{
		this.flags = A_0;
	}

	protected override void SerializeBody(BinaryReader A_0)
	{
		ushort num = A_0.ReadUInt16();
		// Only the low 12 bits of the first word form the id.
		this.Id((ushort)(num & 4095));
		num = A_0.ReadUInt16();
		// Version and kind take the low 4 bits of their words, depth and level the upper 12.
		this.Version((ushort)(num & 15));
		this.Depth((ushort)(num >> 4));
		num = A_0.ReadUInt16();
		this.Kind((ushort)(num & 15));
		this.Level((ushort)(num >> 4));
		this.Count(A_0.ReadUInt16());
		this.Flags().Read(A_0);
	}

	protected override void SerializeBody(BinaryWriter A_0)
	{
		A_0.Write(this.Id());
		// Version must fit in 4 bits or it spills into depth, so version 3 and depth 2 give 0x23.
		ushort num = (ushort)(this.Version() | this.Depth() << 4);
		A_0.Write(num);
		num = (ushort)(this.Kind() | this.Level() << 4);
		A_0.Write(num);
		A_0.Write(this.Count());
		this.Flags().Write(A_0);
	}

	public HeaderBlock()
	{
		// Created here so reading can fill the flag field in place.
		this.flags = new FlagField();
	}
}
