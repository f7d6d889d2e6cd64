/*
 * Builds a 20-byte record 4117 of canvas view settings. The X and Y offsets, height and width are
 * 4-byte values at 0, 4, 8 and 12, followed by option and flag bytes at 16 and 18 with preset
 * defaults.
 */
using System;
internal class ViewSettingsRecord : PacketBase
{
	internal ViewSettingsRecord(RecordContext context)
	{
		SetRecordType((short)4117);
		this.context = context;
		SetSize(20);
		data = new byte[20];
		data[16] = 3;
		data[17] = 1;
		data[18] = 31;
		data[0] = 103;
		data[1] = 13;
		data[4] = 251;
		data[5] = 5;
		data[8] = 24;
		data[9] = 2;
		data[12] = 94;
		data[13] = 2;
	}

	internal void ResetFlags()
	{
		data[16] = 7;
	}

	internal void WriteProperties(Canvas2 canvas)
	{
		System.Array.Copy(System.BitConverter.GetBytes(canvas.GetOffsetX()), 0, data, 0, 4);
		System.Array.Copy(System.BitConverter.GetBytes(canvas.GetOffsetY()), 0, data, 4, 4);
		int value = 0;
		// A zero raw height falls back to 532 when the queued flag is set, and otherwise stays 0.
		// Width does the same with 323.
		if (canvas.GetHeightRaw() != 0)
		{
			value = canvas.GetHeightRaw();
		}
		else if (canvas.IsQueuedFlag())
		{
			value = 532;
		}
		System.Array.Copy(System.BitConverter.GetBytes(value), 0, data, 8, 4);
		value = 0;
		if (canvas.GetWidthRaw() != 0)
		{
			value = canvas.GetWidthRaw();
		}
		else if (canvas.IsQueuedFlag())
		{
			value = 323;
		}
		System.Array.Copy(System.BitConverter.GetBytes(value), 0, data, 12, 4);
		if (!canvas.CanPresent())
		{
			// Overwrites the default flag byte 31 with 2, then ORs in 4 and 8 as they apply.
			data[18] = 2;
			data[16] = 7;
			if (canvas.IsPrimary())
			{
				data[18] |= 4;
			}
			if (canvas.IsSecondary())
			{
				data[18] |= 8;
			}
		}
		if (canvas.IsLocked())
		{
			data[18] |= 16;
		}
	}

	internal void SetOption(byte option)
	{
		data[16] = option;
		if (option == 0 || option == 2)
		{
			// The mask 239 clears only bit 16, the lock bit set by WriteProperties.
			data[18] &= 239;
		}
	}
}
