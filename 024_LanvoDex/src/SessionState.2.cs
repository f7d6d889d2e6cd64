internal partial class SessionState : SerializableBase
{
	/// <summary>
	/// Rebuilt with empty entries by ReadFields: one slot when the active flag is set, otherwise
	/// nine; WriteFields does not store slots.
	/// </summary>
	public StateSlot[] Slots
	{
		get { return aauf; }
	}

	public int Sequence
	{
		get { return aaty; }
		set { aaty = value; }
	}

	public uint Checksum
	{
		get { return aatz; }
		set { aatz = value; }
	}

	public short[] Levels
	{
		get { return aaua; }
		set { aaua = value; }
	}

	public bool IsActive
	{
		get { return aaub; }
		set { aaub = value; }
	}

	public bool IsHidden
	{
		get { return aaud; }
		set { aaud = value; }
	}

	protected override void ReadFields(System.IO.BinaryReader reader)
	{
		// Read order must match WriteFields: sequence, checksum, nine levels, a flag byte, then
		// aaue.
		aaty = reader.ReadInt32();
		aatz = reader.ReadUInt32();
		aaua = new short[9];
		for (int i = 0; i < aaua.Length; i++)
		{
			aaua[i] = reader.ReadInt16();
		}
		// Bit 1 means active, bit 4 sets aauc and bit 16 means hidden; e.g. 0x11 gives active and
		// hidden with aauc false.
		byte flags = reader.ReadByte();
		aaub = (flags & 1) == 1;
		if (aaub)
		{
			aauf = new StateSlot[1];
		}
		else
		{
			aauf = new StateSlot[9];
		}
		aauc = (flags & 4) == 4;
		aaud = (flags & 0x10) == 16;
		aaue = reader.ReadByte();
	}

	protected override void WriteFields(System.IO.BinaryWriter writer)
	{
		writer.Write(aaty);
		writer.Write(aatz);
		// ReadFields always reads nine levels, so Levels must hold exactly nine to read back
		// correctly.
		short[] levels = aaua;
		for (int i = 0; i < levels.Length; i++)
		{
			short value = levels[i];
			writer.Write(value);
		}
		// Any other flag bits read earlier are not kept.
		writer.Write((byte)((aaub ? 1 : 0) | (aauc ? 4 : 0) | (aaud ? 16 : 0)));
		writer.Write(aaue);
	}

	public SessionState()
	{
	}
}
