/*
 * Reads and writes a fixed block: a list of Int64 values, then the entries, then a 16-bit count at
 * offset 511. Read seeks ahead to the count first. Write zero-pads so the count lands back at that
 * offset.
 */
using System;
using System.IO;
using System.Collections;

internal class EntryTable:BinaryRecord
{
	private readonly ArrayList entries = new ArrayList();

	private readonly ArrayList values = new ArrayList();

	internal ArrayList Entries()
    {
        return this.entries;
    }

	internal ArrayList Values()
    {
        return this.values;
    }
	private short flags;
    internal short Flags()
    {
        return this.flags;
    }
    internal void SetFlags(short A_0)
    {
        this.flags = A_0;
    }

    protected override void Read(BinaryReader A_0)
    {
        A_0.BaseStream.Position += 511;
        this.SetFlags(BinaryHelper.ReadInt16(A_0));
        A_0.BaseStream.Position -= 512;
        // The loop includes the count, so there is one more value than entries: a count of 3 gives
        // 4 values and 3 entries.
        for (short index = 0; index <= this.Flags(); index++)
        {
            this.Values().Add(BinaryHelper.ReadInt64(A_0));
        }
        for (short index = 0; index < this.Flags(); index++)
        {
            Entry entry = new Entry();
            entry.Load(A_0);
            this.Entries().Add(entry);
        }
    }

	protected override void Write(BinaryWriter A_0)
	{
		int code = 7;
		if (this.Values().Count - 1 != this.Entries().Count)
			throw new Exception(LanvoDex.Actions.PdfNamedAction.DecryptString("", code));
		if (this.Entries().Count != this.Flags())
			throw new Exception(LanvoDex.Actions.PdfNamedAction.DecryptString("", code));

		long start = A_0.BaseStream.Position;
		foreach (long value in this.Values())
		{
			BinaryHelper.Write(A_0, value);
		}
		foreach (Entry entry in this.Entries())
		{
			entry.Save(A_0);
		}

		short written = (short) (A_0.BaseStream.Position - start);
		// The payload must stay below 511 bytes so the padding length is positive and the count
		// ends up at offset 511.
		if (written >= 511)
			throw new Exception(LanvoDex.Actions.PdfNamedAction.DecryptString("", code));
		A_0.Write(new byte[511 - written]);
		BinaryHelper.Write(A_0, this.Flags());
	}
}
