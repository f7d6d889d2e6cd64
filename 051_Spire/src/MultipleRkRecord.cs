/*
 * The record counts as full once a 4-byte prefix plus one packed slot per index reaches the
 * record's Size.
 */
using System.Runtime.InteropServices;

internal class MultipleRkRecord : ItemNode
{
	[StructLayout(LayoutKind.Sequential, Pack = 2)]
	private struct Slot
	{
		public ushort id;

		public int offset;

		public Slot(ushort id, int offset)
		{
			this.id = id;
			this.offset = offset;
		}
	}

	public MultipleRkRecord(DataSourceSession session, ushort code, ushort length, byte[] data)
		: base(session, code, length, data)
	{
	}

	public override unsafe bool IsFull
	{
		get
		{
			// With Pack = 2, a Slot takes 6 bytes. For example, LastIndex 2 gives 4 + 3 * 6 = 22,
			// so the record is full when Size is 22 or less.
			return 4 + (LastIndex + 1) * sizeof(Slot) >= Size;
		}
	}
}
