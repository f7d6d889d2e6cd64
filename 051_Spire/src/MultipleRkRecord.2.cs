/*
 * Emits the entries of this record one at a time through a(), using qu as the count already
 * emitted. b() compares the end offset of the next entry with m().
 */
using System;
using System.Runtime.InteropServices;
using Spire.DataExport.CollectionEditors;

internal class MultipleRkRecord : sprgh
{
	[StructLayout(LayoutKind.Sequential, Pack=2)]
	private struct RkEntry
	{
		public ushort XfIndex;

		public int Value;

		public RkEntry(ushort xfIndex, int value)
		{
			XfIndex = xfIndex;
			Value = value;
		}
	}

	public MultipleRkRecord(spraz owner, ushort recordType, ushort length, byte[] data)
		: base(owner, recordType, length, data)
	{
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override bool b()
	{
		unsafe
		{
			// With Pack=2 each RkEntry is 6 bytes (2+4), so after the 4-byte header, qu=2 gives
			// 4+3*6=22.
			return 4 + (qu + 1) * sizeof(RkEntry) >= m();
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override unsafe sprdr a()
	{
		int messageId = 17;
		// Four header bytes plus one 6-byte entry.
		int size = 10;
		byte[] buffer = new byte[size];
		try
		{
			sprhx.a(buffer, 0, sprhx.b(ai(), 0));
			// The second header word is offset by qu, so it rises by one for each entry emitted.
			sprhx.a(buffer, 2, (ushort)(sprhx.b(ai(), 2) + qu));
			fixed (byte* source = &ai()[4 + qu * sizeof(RkEntry)])
			{
				RkEntry* sourceEntry = (RkEntry*)source;
				fixed (byte* target = &buffer[4])
				{
					RkEntry* targetEntry = (RkEntry*)target;
					*targetEntry = *sourceEntry;
				}
			}
			qu++;
			return new sprak(am(), 638, (ushort)size, buffer);
		}
		catch (Exception ex)
		{
			throw new Exception(ex.Message + HyperlinksCollectionEditor.b("", messageId));
		}
	}
}
