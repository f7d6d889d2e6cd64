/*
 * Holds a fixed key, owner and kind for a twelve-unit-high entry, plus a revision that can be
 * changed and an eight-element slot array.
 */
using System.Runtime.CompilerServices;
internal partial class Descriptor : IMeasuredValue
{
	private readonly byte kind;
	private readonly ResponseCode owner;
	private readonly uint key;
	private ushort revision;
	/// <summary>
	/// Slots hands out this same array, so a caller's writes to it change the descriptor.
	/// </summary>
	private readonly HourCode[] slots = new HourCode[8];
	public Descriptor(uint key, ResponseCode owner, ushort revision)
	{
		// The kind is always 236, whatever the constructor arguments are.
		this.kind = 236;
		this.key = key;
		this.owner = owner;
		this.revision = revision;
	}
	[SpecialName]
	public HourCode[] Slots()
	{
		return this.slots;
	}
	[SpecialName]
	public PropertyTag Key()
	{
		return new PropertyTag(this.key);
	}
	[SpecialName]
	public ResponseCode Owner()
	{
		return this.owner;
	}
	[SpecialName]
	public byte Kind()
	{
		return this.kind;
	}
	[SpecialName]
	public ushort Revision()
	{
		return this.revision;
	}
	[SpecialName]
	public void SetRevision(ushort value)
	{
		this.revision = value;
	}
	[SpecialName]
	public int Height()
	{
		// The height is constant and does not depend on the slots or the revision.
		return 12;
	}
}
