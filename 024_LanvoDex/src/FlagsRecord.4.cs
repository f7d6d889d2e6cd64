/*
 * Packs four boolean flags and a 12-bit remainder into one 16-bit word, followed by two bytes that
 * reading skips and writing always emits as zero.
 */
using System.IO;

internal class FlagsRecord : RecordBase
{
	private bool isEnabled;

	private bool secondFlag;

	private bool thirdFlag;

	private bool fourthFlag;

	private ushort upperBits;

	public bool GetIsEnabled()
	{
		return isEnabled;
	}

	public void SetIsEnabled(bool value)
	{
		isEnabled = value;
	}

	protected override void ReadContent(BinaryReader reader)
	{
		ushort num = reader.ReadUInt16();
		// Bits 0 to 3 become the flags and the rest shift down; for example 0x0035 sets the
		// enabled and third flags and gives upperBits 3.
		isEnabled = (num & 1) == 1;
		secondFlag = (num & 2) == 2;
		thirdFlag = (num & 4) == 4;
		fourthFlag = (num & 8) == 8;
		upperBits = (ushort)(num >> 4);
		reader.ReadBytes(2);
	}

	protected override void WriteContent(BinaryWriter writer)
	{
		ushort value = (ushort)((upperBits << 4) | (isEnabled ? 1 : 0) | (secondFlag ? 2 : 0) | (thirdFlag ? 4 : 0) | (fourthFlag ? 8 : 0));
		writer.Write(value);
		writer.Write((ushort)0);
	}
}
