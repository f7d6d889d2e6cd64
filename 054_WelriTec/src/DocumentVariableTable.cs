// Written from its callers (FileInformationBlock): the FIB's FibRgFcLcb2003 block (MS-DOC), 28 fc/lcb pairs read and written in order.
internal class DocumentVariableTable
{
	private readonly spr㐽[] slots = new spr㐽[28];

	internal DocumentVariableTable()
	{
		for (int i = 0; i < slots.Length; i++)
		{
			slots[i] = new spr㐽();
		}
	}

	internal void roq(System.IO.BinaryReader reader)
	{
		for (int i = 0; i < slots.Length; i++)
		{
			slots[i].method_0(reader);
		}
	}

	/// <summary>
	/// The writer makes none of the 2003 structures, so each pair is written empty (lcb 0) at the
	/// given table-stream offset.
	/// </summary>
	internal void roq(System.IO.BinaryWriter writer, int fc)
	{
		for (int i = 0; i < slots.Length; i++)
		{
			slots[i] = new spr㐽(fc, 0);
			slots[i].method_1(writer);
		}
	}
}
