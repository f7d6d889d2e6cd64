/*
 * Builds the 17-byte record 170: a flag byte (read-only 1, enabled 2, tag present 4), Priority as
 * a double at offset 1, and Tag as a double at offset 9, left zero when Tag is null.
 */
using System;

internal class FlagWriter : BiffRecord
{
	internal FlagWriter()
	{
		this.recordId = 170;
	}

	internal void WriteFlags(ItemState state)
	{
		this.data = new byte[17];
		byte flags = 0;
		if (state.IsReadOnly)
		{
			flags |= 1;
		}
		if (state.IsEnabled)
		{
			flags |= 2;
		}
		if (state.Tag != null)
		{
			flags |= 4;
		}
		this.data[0] = flags;
		Array.Copy(BitConverter.GetBytes((double)state.Priority), 0, this.data, 1, 8);
		if (state.Tag != null)
		{
			Array.Copy(BitConverter.GetBytes((double)state.Tag), 0, this.data, 9, 8);
		}
	}
}
