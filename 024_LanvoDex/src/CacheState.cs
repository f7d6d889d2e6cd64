/// <summary>
/// Reads and writes a fixed binary record in one order: a 32-bit revision, a 32-bit checksum, nine
/// 16-bit values, a flag byte and a trailing byte. Load also sizes the entries array from the
/// enabled bit but leaves its slots null.
/// </summary>
internal class CacheState : RecordBase
{
	private int revision;

	private uint checksum;

	private short[] values;

	private bool isEnabled;

	private bool optionFlag;

	private bool isLocked;

	private byte trailingByte;

	private StreamSection[] entries;

	public StreamSection[] GetEntries()
	{
		return entries;
	}

	public int GetRevision()
	{
		return revision;
	}

	public void SetRevision(int A_0)
	{
		revision = A_0;
	}

	public uint GetChecksum()
	{
		return checksum;
	}

	public void SetChecksum(uint A_0)
	{
		checksum = A_0;
	}

	public short[] GetValues()
	{
		return values;
	}

	public void SetValues(short[] A_0)
	{
		values = A_0;
	}

	public bool GetIsEnabled()
	{
		return isEnabled;
	}

	public void SetIsEnabled(bool A_0)
	{
		isEnabled = A_0;
	}

	public bool GetIsLocked()
	{
		return isLocked;
	}

	public void SetIsLocked(bool A_0)
	{
		isLocked = A_0;
	}

	protected override void Load(System.IO.BinaryReader A_0)
	{
		revision = A_0.ReadInt32();
		checksum = A_0.ReadUInt32();
		// Load always reads nine values, while Save writes as many as the array holds.
		values = new short[9];
		for (int i = 0; i < values.Length; i++)
		{
			values[i] = A_0.ReadInt16();
		}
		byte b = A_0.ReadByte();
		isEnabled = ((b & 1) == 1);
		// One entry slot when enabled, nine otherwise.
		if (isEnabled)
		{
			entries = new StreamSection[1];
		}
		else
		{
			entries = new StreamSection[9];
		}
		optionFlag = ((b & 4) == 4);
		isLocked = ((b & 0x10) == 0x10);
		trailingByte = A_0.ReadByte();
	}

	protected override void Save(System.IO.BinaryWriter A_0)
	{
		A_0.Write(revision);
		A_0.Write(checksum);
		short[] array = values;
		for (int i = 0; i < array.Length; i++)
		{
			short val = array[i];
			A_0.Write(val);
		}
		// Only bits 0, 2 and 4 are rebuilt, so a loaded 0x17 is written back as 0x15.
		A_0.Write((byte)((isEnabled ? 1 : 0) | (optionFlag ? 4 : 0) | (isLocked ? 16 : 0)));
		A_0.Write(trailingByte);
	}

	public CacheState()
	{
	}
}
