// Written from its callers (FileInformationBlock): the FIB's FibRgFcLcb2007 block (MS-DOC), 19 fc/lcb pairs read in order.
internal class ListTableStore
{
	private readonly spr㐽[] slots = new spr㐽[19];

	internal ListTableStore()
	{
		for (int i = 0; i < slots.Length; i++)
		{
			slots[i] = new spr㐽();
		}
	}

	internal void kqq(System.IO.BinaryReader reader)
	{
		for (int i = 0; i < slots.Length; i++)
		{
			slots[i].method_0(reader);
		}
	}
}
