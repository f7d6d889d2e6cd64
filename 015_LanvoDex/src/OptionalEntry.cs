/*
 * Reads a 16-bit flag word and a descriptor, and when bit 0 is clear also reads a payload. The
 * type of that payload is chosen by a flag that a FlagPayload reads. Writing emits 1 when there is
 * no tail and 0 otherwise, so any other flag bits are lost.
 */
using System.IO;

internal class OptionalEntry : SerializableBase
{
	private bool hasTail;

	private PackedFlags descriptor;

	private ValueRecord payload;

	internal bool GetHasTail()
	{
		return hasTail;
	}

	internal void SetHasTail(bool value)
	{
		hasTail = value;
	}

	internal PackedFlags GetDescriptor()
	{
		return descriptor;
	}

	internal void SetDescriptor(PackedFlags value)
	{
		descriptor = value;
	}

	internal ValueRecord GetPayload()
	{
		return payload;
	}

	internal void SetPayload(ValueRecord value)
	{
		payload = value;
	}

	protected override void SerializeBody(BinaryReader reader)
	{
		int flags = BinaryHelper.ReadUInt16Value(reader);
		SetDescriptor(new PackedFlags());
		GetDescriptor().Read(reader);
		// With bit 0 set, hasTail keeps its previous value, which is false on a new instance.
		if ((flags & 1) == 1)
		{
			return;
		}
		SetHasTail(true);
		SetPayload(new FlagPayload());
		// If ReadFlag returns false, a FlaggedShortRecord replaces the FlagPayload before the full
		// payload is read.
		if (!((FlagPayload)GetPayload()).ReadFlag(reader))
		{
			SetPayload(new FlaggedShortRecord());
		}
		GetPayload().Read(reader);
	}

	protected override void SerializeBody(BinaryWriter writer)
	{
		int flags = 0;
		if (!GetHasTail())
		{
			flags = 1;
		}
		BinaryHelper.WriteInt16FromInt(writer, flags);
		// The descriptor is null until it is read or set, so writing before then throws.
		GetDescriptor().Write(writer);
		if (GetHasTail())
		{
			GetPayload().Write(writer);
		}
	}

	/// <summary>
	/// Only the Flagged() results are compared, and both descriptors must be non-null.
	/// </summary>
	public bool EqualsDescriptor(OptionalEntry other)
	{
		return GetDescriptor().Flagged() == other.GetDescriptor().Flagged();
	}

	public OptionalEntry()
	{
	}
}
