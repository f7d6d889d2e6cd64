/*
 * Reads and writes one int framed by four fixed ints: 0 before it, then 64, 0 and 10 after it, and
 * Read throws if any fixed int differs.
 */
using System;
using System.IO;
using LanvoDex.Actions;

internal class ValueRecord : RecordBase
{
	private int storedValue;

	[System.Runtime.CompilerServices.SpecialName]
	internal int GetValue()
	{
		int result = this.storedValue;
		return result;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetValue(int value)
	{
		this.storedValue = value;
	}

	protected override void Read(BinaryReader rdr)
	{
		int messageId = 17;
		if (BinaryFieldIO.hsk(rdr) != 0)
		{
			throw new Exception(PdfNamedAction.b("", messageId));
		}
		// Assigned before the trailing checks, so a failure on 64, 0 or 10 still leaves the new
		// value stored.
		this.storedValue = BinaryFieldIO.hsk(rdr);
		if (BinaryFieldIO.hsk(rdr) != 64)
		{
			throw new Exception(PdfNamedAction.b("", messageId));
		}
		if (BinaryFieldIO.hsk(rdr) != 0)
		{
			throw new Exception(PdfNamedAction.b("", messageId));
		}
		if (BinaryFieldIO.hsk(rdr) != 10)
		{
			throw new Exception(PdfNamedAction.b("", messageId));
		}
	}

	protected override void Write(BinaryWriter wtr)
	{
		// Writes the same five ints in the order Read expects.
		BinaryFieldIO.hsi(wtr, 0);
		BinaryFieldIO.hsi(wtr, this.storedValue);
		BinaryFieldIO.hsi(wtr, 64);
		BinaryFieldIO.hsi(wtr, 0);
		BinaryFieldIO.hsi(wtr, 10);
	}
}
